/*
 * Base class for the menu presenters, holding shared button actions: scene changes, a repeating
 * shop button pulse, a click sound and opening external pages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPresenter : MonoBehaviour {

    public SLayout shopGoButton;
    public GameObject fader;
    string MGlink;

    public void FadeToLevel(int levelIndex)
    {
        // This only starts the fade; LevelChanger loads levelToLoad when its OnFadeComplete runs,
        // so the index is set here beforehand.
        fader.GetComponent<Animator>().SetTrigger("FadeOut");
        fader.GetComponent<LevelChanger>().levelToLoad = levelIndex;
    }

    public void shopGoButtonAnimate()
    {
        // Shrinks to 0.8 and grows back to 1 in 0.5 s steps, then calls itself from the final
        // callback, so the pulse repeats until its animations are cancelled.
        shopGoButton.Animate(0.5f, 2f, () =>
        {
            shopGoButton.scale = 0.8f;
        }, () =>
        {
            shopGoButton.Animate(0.5f, () =>
            {
                shopGoButton.scale = 1f;
            }, () =>
            {
                shopGoButtonAnimate();
            });
        });
    }

    public void Click()
    {
        AudioManager.instance.PlaySound2D(AudioManager.instance.library.click);
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + GlobalController.instance.publish.androidAppID());
    }

    public void Information()
    {
        Application.OpenURL("http://studio.example/en/Privacy-Policy/");
    }

    void OnApplicationQuit()
    {
        // Deletes the stored MGLink entry when the application quits.
        if(PlayerPrefs.HasKey("MGLink"))
        {
            PlayerPrefs.DeleteKey("MGLink");
        }

    }

    public void Store()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
    }

    public void LoadScene(int i)
    {
        SceneManager.LoadScene(i);
    }
}
