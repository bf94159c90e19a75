/*
 * Shows the main menu and its shop. Start records each shop graphic's color and hides it. OpenShop
 * replaces the main canvas with the shop, fades the panel back to its color, then fades each
 * graphic back to its recorded color. The inherited shop button pulse starts in Start and is
 * cancelled when the menu is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainMenu : UIPresenter {

    public GameObject mainCanvas;
    public GameObject shopCanvas;
    public SLayout shopPanel;
    public SLayout[] shopGraphicsSLayout;
    /// <summary>
    /// Colors captured in Start, kept in the same order as shopGraphicsSLayout.
    /// </summary>
    List<Color> shopColors = new List<Color>();

    void Start()
    {
        for(int i =0; i < shopGraphicsSLayout.Length; i++)
        {
            shopColors.Add(shopGraphicsSLayout[i].color);
            shopGraphicsSLayout[i].color = Color.clear;
        }
        shopGoButtonAnimate();
    }

    public void toggleShop()
    {
        if (shopCanvas.activeInHierarchy)
        {
            shopCanvas.SetActive(false);
        }
        else
        {
            shopCanvas.SetActive(true);
        }
    }

    public void toggleMain()
    {
        if (mainCanvas.activeInHierarchy)
        {
            mainCanvas.SetActive(false);
        }
        else
        {
            mainCanvas.SetActive(true);
        }
    }

    public void OpenShop()
    {
        mainCanvas.SetActive(false);

        var screenColor = shopPanel.color;
        shopPanel.color = Color.clear;
        shopCanvas.SetActive(true);

        shopPanel.Animate(0.3f, () =>
        {
            shopPanel.color = screenColor;
        }, ()=> 
        {
            for (int i = 0; i < shopGraphicsSLayout.Length; i++)
            {
                SLayout l = shopGraphicsSLayout[i];
                // A copy is taken on each pass because a C# for loop shares one variable across
                // closures; without it every callback would read the final i and index past the
                // list.
                int index = i;
                l.Animate(0.2f, () =>
                {
                    l.color = shopColors[index];
                }, null);
            }
        });
    }

    public void changeLevelSettings(LevelSettings level)
    {
        GlobalController.instance.levelSettings = level;
    }

    void OnDisable()
    {
        if(shopGoButton.isAnimating)
        {
            shopGoButton.CancelAnimations();
        }
    }
}
