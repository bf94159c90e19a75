/*
 * Drives the in-game HUD and the overlays that follow a run, each opened by a Messenger message
 * registered in OnEnable: a continue offer with a real-time countdown, a pulsing tap prompt, the
 * game-over screen and the evolution screen. Game over runs as a chain. ShowGameOver fades the
 * screen in, AnimateBerries moves the run's berries into the saved total, then AnimateFeathers
 * fills the level strip. When the strip fills, LevelUP saves the new level and the evolution
 * sequence plays, and AnimateFeathers then starts again for the leftover feathers. The berry and
 * feather passes each wait for a flag set by a message before counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : UIPresenter {

    [Header("HUD setup")]
    public Text featherText;
    public SLayout featherS;
    public Text berriesText;
    public SLayout berryS;
    public GameObject pointPanel;

    [Header("Continue setup")]
    public Image continueCountdown;
    public SLayout continuePanel;

    [Header("Game over setup")]
    public SLayout gameOverCanvas;
    public Image levelStrip;
    public SLayout featherIcon;
    public SLayout berryIcon;
    public GameObject featherEffect;
    public GameObject berryEffect;
    public Text gameOverBerryText;
    public Text gameOverTotalBerryText;
    /// <summary>
    /// Seconds each spawned effect takes to reach its target icon; this value is handed to every
    /// BonusMoverUI.
    /// </summary>
    public float oneTransferTime;
    /// <summary>
    /// Length in seconds of each counting pass (berries, feathers, double points) and of each run
    /// of spawned transfer effects.
    /// </summary>
    public float pointsAnimationTime;
    /// <summary>
    /// Points represented by one spawned transfer effect; it sets the spacing between spawns
    /// through transferEffectDelay.
    /// </summary>
    public int pointAmountForEffect;
    public Button doublePointsButton;
    public SLayout doublePointsButtonS;
    public SLayout playAgainButton;
    /// <summary>
    /// Seconds between spawned effects, shared by the berry and feather passes and recomputed
    /// before each one: e.g. 2 s × 5 / 50 berries = 0.2 s, which gives 10 effects.
    /// </summary>
    float transferEffectDelay;


    [Header("Icons")]
    public GameObject iconsCanvas;
    public GameObject nestIcon;
    public GameObject shieldIcon;
    public GameObject magnetIcon;
    public Text shieldAmountText;
    public Text magnetAmountText;
    public Text nestAmountText;


    [Header("Evolution")]
    public GameObject evoEffect;
    public SLayout evolutionCanvas;
    public SLayout evoPanel;
    public Image evoCharacter;
    public float timeToShowCurrentLevel;
    public float timeToShowEvo;
    [Header("Other")]
    public SLayout tapPanel;
    /// <summary>
    /// Seconds the continue offer stays open, read from the level settings in Start.
    /// </summary>
    float timeToContinue;
    GamePresenter gp;
    AdsScriptAppodeal _adsScriptAppodeal;

    /// <summary>
    /// Set by the AnimateFeather and AnimateBerry messages; the feather and berry passes wait on
    /// these flags before counting and clear them when they finish.
    /// </summary>
    bool animateF;
    bool animateB;

    void Start()
    {
        _adsScriptAppodeal = GetComponent<AdsScriptAppodeal>();
        timeToContinue = GlobalController.instance.levelSettings.timeToContinue;
        // gp must be found before UpdateScore reads its counts; the three icon calls then match
        // the power-up badges to the saved amounts.
        gp = FindObjectOfType<GamePresenter>();
        UpdateScore();
        NestIcon();
        ShieldIcon();
        MagnetIcon();
    }

    void UpdateScore()
    {
        featherText.text = gp.feathers.ToString();
        berriesText.text = gp.berries.ToString();
    }

    #region Continue interface presenter

    void Continue()
    {

        // The panel starts at zero scale with its parent shown, so it grows in over 0.2 s; the
        // countdown begins only once that grow-in finishes.
        continuePanel.scale = 0;
        continuePanel.gameObject.transform.parent.gameObject.SetActive(true);
        continuePanel.Animate(0.2f, () =>
        {
            continuePanel.scale = 1;
        }, () =>
        {
            // Started by name so ContinueButton can stop it with StopCoroutine(string), which only
            // stops coroutines that were started by name.
            StartCoroutine("ContinueCountDown");
        });

        _adsScriptAppodeal.ShowBanner();
    }

    IEnumerator ContinueCountDown()
    {
        var time = 0f;
        while(time <= 1f)
        {
            // Unscaled time keeps the countdown moving even while Time.timeScale is 0: e.g. with
            // timeToContinue 5, each real second adds 0.2, so the fill drains from 1 to 0 in about
            // 5 s.
            time += Time.unscaledDeltaTime / timeToContinue;
            continueCountdown.fillAmount = 1f - time;
            yield return new WaitForEndOfFrame();
        }
        // Reached only when the countdown runs out without the button being pressed.
        DisableContinuePanel("continueNotPressed");
    }

    public void ContinueButton()
    {
        StopCoroutine("ContinueCountDown");
        // An interstitial is shown before the panel closes with continuePressed.
        _adsScriptAppodeal.ShowInterstitial();
        DisableContinuePanel("continuePressed");
    }

    void DisableContinuePanel(string message)
    {
        _adsScriptAppodeal.HideBanner();

        continuePanel.Animate(0.2f, () =>
        {
            continuePanel.scale = 0;
        }, () =>
        {
            // Time scale returns to 1, and the result message goes out, only after the shrink has
            // finished.
            Time.timeScale = 1;
            continuePanel.gameObject.transform.parent.gameObject.SetActive(false);
            Messenger.Broadcast(message);
        });
    }

    #endregion

    #region Tap

    void TapObstacle()
    {
        tapPanel.scale = 0;
        tapPanel.gameObject.transform.parent.gameObject.SetActive(true);
        tapPanel.Animate(0.2f, () =>
        {
            tapPanel.scale = 1;
        }, () =>
        {
            // AnimateTap restarts itself from its own callbacks, so the pulse carries on until
            // DisableTap cancels it.
            StartCoroutine(AnimateTap());
        });
    }

    IEnumerator AnimateTap()
    {
        // One pulse takes 0.2 s down to 0.8 scale and 0.2 s back to 1, then starts a new pass; the
        // coroutine body itself yields only once.
        tapPanel.Animate(0.2f, () =>
        {
            tapPanel.scale = 0.8f;
        }, () =>
        {
            tapPanel.Animate(0.2f, () =>
            {
                tapPanel.scale = 1f;
            }, () =>
            {
                StartCoroutine(AnimateTap());
            });
        });
        yield return null;
    }

    void DisableTap()
    {
        // The pulse loop is stopped first, then the panel shrinks to 0 and its parent is hidden.
        tapPanel.CancelAnimations();
        tapPanel.Animate(0.2f, () =>
        {
            tapPanel.scale = 0;
        }, () =>
        {
            tapPanel.gameObject.transform.parent.gameObject.SetActive(false);
        });
    }

    #endregion

    #region Game over interface presenter

    void ShowGameOver()
    {
        Debug.Log("show game over");
        _adsScriptAppodeal.ShowBanner();
        iconsCanvas.SetActive(false);
        // GetComponentsInChildren includes the canvas's own SLayout, which is why it is singled
        // out: the canvas starts fully clear and the children start white with zero alpha, ready
        // to fade in.
        var layouts = gameOverCanvas.GetComponentsInChildren<SLayout>();
        foreach(var l in layouts)
        {
            if(l == gameOverCanvas)
            {
                l.color = Color.clear;
            }
            else
            {
                l.color = new Color(1, 1, 1, 0);
            }
        }

        gameOverCanvas.gameObject.SetActive(true);

        playAgainButton.scale = 0;

        // Kept off until the feather pass finishes; the play-again button also stays at zero scale
        // until then.
        doublePointsButton.interactable = false;

        gameOverTotalBerryText.text = PlayerGameSettings.Instance.TotalBerries.ToString();
        gameOverBerryText.text = 0.ToString();
        // At level 5 and above there is no next threshold, so the strip is shown full.
        if (PlayerGameSettings.Instance.PlayerLevel < 5)
        {
            levelStrip.fillAmount = (float)PlayerGameSettings.Instance.Feathers / GetFeathersToNextLevel();
        }
        else
        {
            levelStrip.fillAmount = 1;
        }

        // Darkens the backdrop to 70% black over 0.3 s, then fades every child to white and starts
        // the berry pass.
        gameOverCanvas.Animate(0.3f, () =>
        {
            gameOverCanvas.color = new Color(0, 0, 0, 0.7f);

        }, () =>
        {
            var layouts2 = gameOverCanvas.GetComponentsInChildren<SLayout>();
            for (int i = 0; i < layouts2.Length; i++)
            {
                var l = layouts2[i];
                if(l != gameOverCanvas)
                {
                    l.Animate(0.2f, () =>
                    {
                        l.color = Color.white;
                    }, null);
                }
                else if(l == doublePointsButtonS)
                {
                    l.color = new Color(doublePointsButtonS.color.r, doublePointsButtonS.color.g, doublePointsButtonS.color.b, 1f);
                }
            }
            gameOverCanvas.AddDelay(0.2f);
            StartCoroutine(AnimateBerries());
        });
    }

    IEnumerator AnimateBerries()
    {
        
        // initialPoints and finalPoints both hold the run's berries, and currentPoints counts from
        // 0 up to that value.
        float initialPoints = gp.berries;
        float finalPoints = initialPoints;
        float totalBerries = PlayerGameSettings.Instance.TotalBerries;

        float currentPoints = 0;

        transferEffectDelay = (pointsAnimationTime * pointAmountForEffect) / gp.berries;

        float time = 0f;
        if (gp.berries > 0)
        {
            var transferCo = StartCoroutine(_CreateTransferEffect(Camera.main.ScreenToWorldPoint(berryS.GetComponent<RectTransform>().position), berryEffect, berryIcon, "AnimateBerry"));

            // Counting starts only after AnimateB has set the flag.
            while (animateB == false)
            {
                yield return null;
            }

            while (time <= pointsAnimationTime)
            {
                time += Time.deltaTime;
                // Adds initialPoints / pointsAnimationTime per second: e.g. 50 berries over 2 s
                // adds 25 per second, so the game-over count rises to 50 while the HUD count falls
                // from 50 to 0.
                currentPoints += initialPoints / pointsAnimationTime * Time.deltaTime;
                gameOverBerryText.text = currentPoints.ToString("0");
                gameOverTotalBerryText.text = (totalBerries + currentPoints).ToString("0");
                berriesText.text = (finalPoints - currentPoints).ToString("0");
                yield return new WaitForEndOfFrame();
            }
            // The timed loop ends a step past pointsAnimationTime, so the exact totals are written
            // afterwards, before the berries are saved into TotalBerries.
            StopCoroutine(transferCo);
            animateB = false;
            gameOverBerryText.text = finalPoints.ToString();
            gameOverTotalBerryText.text = (totalBerries + finalPoints).ToString();
            berriesText.text = "0";
            PlayerGameSettings.Instance.TotalBerries += gp.berries;
            PlayerGameSettings.Instance.SaveToDefaultPath();
        }
        // Started by name even when there are no berries, so every path reaches the feather pass,
        // and that pass can be stopped by name during a level-up.
        StartCoroutine("AnimateFeathers");
    }

    public void DoublePointsButton()
    {
        string placement = "doublePoints";

        // This only shows the video; the reward itself is applied by DoublePoints when the
        // doublePoints message arrives.
        _adsScriptAppodeal.ShowNonSkippableVideo(placement);
    }

    void DoublePoints()
    {
        StartCoroutine(animateDoublePoints());
        doublePointsButton.interactable = false;
    }

    IEnumerator animateDoublePoints()
    {
        // The berries are added and saved before the animation, which then only replays the
        // change: e.g. 50 berries and a new total of 250 count the total from 200 to 250 while the
        // berry text falls from 50 to 0.
        PlayerGameSettings.Instance.TotalBerries += gp.berries;
        PlayerGameSettings.Instance.SaveToDefaultPath();
        float initialPoints = gp.berries;
        float currentPoints = PlayerGameSettings.Instance.TotalBerries - gp.berries;
        float startPoints = currentPoints;


        float time = 0f;
        while (time <= pointsAnimationTime)
        {
            time += Time.deltaTime;
            currentPoints += initialPoints / pointsAnimationTime * Time.deltaTime;
            gameOverBerryText.text = Mathf.Abs(initialPoints - (currentPoints - startPoints)).ToString("0");
            gameOverTotalBerryText.text = currentPoints.ToString("0");
            yield return new WaitForEndOfFrame();
        }
        gameOverBerryText.text = 0.ToString();
        gameOverTotalBerryText.text = PlayerGameSettings.Instance.TotalBerries.ToString();
    }

    IEnumerator AnimateFeathers()
    {
        // Saved feathers before this pass, used to work out how many of the run's feathers are
        // needed to reach the next level.
        int initialFeathers = PlayerGameSettings.Instance.Feathers;
        if (PlayerGameSettings.Instance.PlayerLevel < 5)
        {
            levelStrip.fillAmount = (float)PlayerGameSettings.Instance.Feathers / GetFeathersToNextLevel();
        }
        else
        {
            levelStrip.fillAmount = 1;
        }
        transferEffectDelay = (pointsAnimationTime * pointAmountForEffect) / gp.feathers;

        animateF = false;
        int initialPoints = gp.feathers;
        float currentPoints = initialPoints;
        float time = 0f;
        if (gp.feathers > 0)
        {
            Coroutine transferCo = StartCoroutine(_CreateTransferEffect(Camera.main.ScreenToWorldPoint(featherS.GetComponent<RectTransform>().position), featherEffect, featherIcon, "AnimateFeather"));

            while (animateF == false)
            {
                yield return null;
            }
            while (time <= pointsAnimationTime)
            {
                time += Time.deltaTime;
                // Each frame adds the same feather share to the strip, divided by the current
                // threshold; the strip starts at saved feathers / threshold, e.g. 80 / 100 = 0.8.
                levelStrip.fillAmount += (initialPoints / pointsAnimationTime * Time.deltaTime) / GetFeathersToNextLevel();
                currentPoints -= initialPoints / pointsAnimationTime * Time.deltaTime;
                featherText.text = currentPoints.ToString("0");
                // A level-up happens when the strip is full, the run's feathers cover the gap to
                // the threshold and the level is below 5: e.g. a threshold of 100 with 80 saved
                // and 50 earned needs 20, which leaves 30 in gp.feathers for the next pass.
                if(levelStrip.fillAmount >= 1 && gp.feathers >= GetFeathersToNextLevel() - initialFeathers && PlayerGameSettings.Instance.PlayerLevel < 5)
                {
                    StopCoroutine(transferCo);
                    animateF = false;
                    featherText.text = (initialPoints - (GetFeathersToNextLevel() - initialFeathers)).ToString();
                    gp.feathers = initialPoints - (GetFeathersToNextLevel() - initialFeathers);
                    // Every pass is started by name, so this stops it at its next yield;
                    // EvolutionFinish later starts a new pass.
                    StopCoroutine("AnimateFeathers");
                    LevelUP();
                }

                yield return new WaitForEndOfFrame();
            }
            StopCoroutine(transferCo);
            animateF = false;
            // Whatever remains of the run's feathers is added to the saved count; after a level-up
            // this is the leftover from the restarted pass.
            PlayerGameSettings.Instance.Feathers += gp.feathers;
            featherText.text = 0.ToString();
            PlayerGameSettings.Instance.SaveToDefaultPath();
        }
        // Both end-screen buttons become usable here, after all berry and feather counting is
        // done.
        doublePointsButton.interactable = true;
        playAgainButton.Animate(0.2f, () =>
        {
            playAgainButton.scale = 1;
        }, () =>
        {
            playAgainButton.GetComponent<Button>().interactable = true;
        });
    }

    #endregion

    #region Level Up

    void LevelUP()
    {
        Debug.Log("LevelUP");
        // Feathers are zeroed because the surplus is already held in gp.feathers and is added by
        // the next feather pass.
        PlayerGameSettings.Instance.Feathers = 0;
        PlayerGameSettings.Instance.PlayerLevel += 1;
        PlayerGameSettings.Instance.SaveToDefaultPath();
        EvolutionStart();
    }

    /// <summary>
    /// Returns the threshold for the current level 1 to 4; any other level returns 0, and the strip
    /// code treats level 5 and above as full.
    /// </summary>
    int GetFeathersToNextLevel()
    {
        switch (PlayerGameSettings.Instance.PlayerLevel)
        {
            case 1:
                return GlobalController.instance.levelSettings.feathersToLevelTwo;
            case 2:
                return GlobalController.instance.levelSettings.feathersToLevelThree;
            case 3:
                return GlobalController.instance.levelSettings.feathersToLevelFour;
            case 4:
                return GlobalController.instance.levelSettings.feathersToLevelFive;
            default:
                return 0;
        }
    }

    #endregion

    #region Point transfer effect 

    /// <summary>
    /// Spawns one effect every transferEffectDelay seconds of scaled time until the summed delays
    /// reach pointsAnimationTime: e.g. 0.2 s steps over 2 s give 10 effects. Callers stop it once
    /// their count finishes.
    /// </summary>
    IEnumerator _CreateTransferEffect(Vector3 UIstartPosition, GameObject effectObject, SLayout targetS, string message)
    {
        float time = 0f;
        while(time < pointsAnimationTime)
        {
            CreateTransferEffect(UIstartPosition, effectObject, targetS, message);
            time += transferEffectDelay;
            yield return new WaitForSeconds(transferEffectDelay);
        }
    }

    void CreateTransferEffect(Vector3 UIstartPosition, GameObject effectObject,SLayout targetS, string message)
    {
        // The caller has already turned the HUD counter's screen position into world space; z is
        // zeroed here before spawning.
        var UIPosition = new Vector3(UIstartPosition.x, UIstartPosition.y, 0);
        var bonusMover = Instantiate(effectObject, UIPosition, Quaternion.identity).GetComponent<BonusMoverUI>();
        bonusMover.timeToMove = oneTransferTime;
        bonusMover.targetS = targetS;
        // Each mover carries the message name (AnimateBerry or AnimateFeather) that this menu
        // registers a handler for.
        bonusMover.message = message;
        bonusMover.Move();
    }

    void AnimateF()
    {
        animateF = true;
    }

    void AnimateB()
    {
        animateB = true;
    }
    #endregion

    /// <summary>
    /// The badge shows only when there is at least one nest; the magnet and shield badges below
    /// follow the same rule.
    /// </summary>
    void NestIcon()
    {
        if (PlayerGameSettings.Instance.NestAmount > 0)
        {
            nestIcon.SetActive(true);
            nestAmountText.text = PlayerGameSettings.Instance.NestAmount.ToString();
        }
        else
        {
            nestIcon.SetActive(false);
        }
    }

    void MagnetIcon()
    {
        if (PlayerGameSettings.Instance.MagnetAmount > 0)
        {
            magnetIcon.SetActive(true);
            magnetAmountText.text = PlayerGameSettings.Instance.MagnetAmount.ToString();
        }
        else
        {
            magnetIcon.SetActive(false);
        }
    }

    void ShieldIcon()
    {
        if (PlayerGameSettings.Instance.ShieldAmount > 0)
        {
            shieldIcon.SetActive(true);
            shieldAmountText.text = PlayerGameSettings.Instance.ShieldAmount.ToString();
        }
        else
        {
            shieldIcon.SetActive(false);
        }
    }

    #region Evolution

    void EvolutionStart()
    {
        // Fades out the HUD point panel and every game-over child before the evolution panel
        // appears, cancelling any animation still running on them.
        var layouts = pointPanel.GetComponentsInChildren<SLayout>();
        for (int i = 0; i < layouts.Length; i++)
        {
            var l = layouts[i];
            if (l.isAnimating)
            {
                l.CancelAnimations();
            }
            l.Animate(0.2f, 0.7f, () =>
            {
                l.color = new Color(1, 1, 1, 0);
            }, null);
        }

        var layouts2 = gameOverCanvas.GetComponentsInChildren<SLayout>();
        for (int i = 0; i < layouts2.Length; i++)
        {
            var l = layouts2[i];
            if (l != gameOverCanvas)
            {
                if (l.isAnimating)
                {
                    l.CancelAnimations();
                }
                l.Animate(0.2f, 0.7f, () =>
                {
                    l.color = new Color(1, 1, 1, 0);
                }, null);
            }
        }

        evolutionCanvas.gameObject.SetActive(true);
        // LevelUP has already raised the level, so the previous form plays first: at new level 3
        // the trigger is level2.
        evoCharacter.GetComponent<Animator>().SetTrigger(GetCharacterAnimation());
        evoPanel.scale = 0;
        // The evolution sequence starts only after this grow-in finishes.
        evoPanel.Animate(0.5f, 0.9f, () =>
        {
            evoPanel.scale = 1;
        }, () =>
        {
            StartCoroutine(Evolution());
        });
    }

    string GetCharacterAnimation()
    {
        switch(PlayerGameSettings.Instance.PlayerLevel)
        {
            case 2:
                return "level1";
            case 3:
                return "level2";
            case 4:
                return "level3";
            case 5:
                return "level4";
            default:
                Debug.Log("character level error");
                return null;
        }
    }

    /// <summary>
    /// Trigger for the form at the new level, played once the evolution effect has appeared.
    /// </summary>
    string GetNextLevelCharacterAnimation()
    {
        switch (PlayerGameSettings.Instance.PlayerLevel)
        {
            case 2:
                return "level2";
            case 3:
                return "level3";
            case 4:
                return "level4";
            case 5:
                return "level5";
            default:
                Debug.Log("character level error");
                return null;
        }
    }

    IEnumerator Evolution()
    {
        // Shows the old form for timeToShowCurrentLevel, spawns the effect on the character, then
        // switches form 0.35 s later.
        yield return new WaitForSeconds(timeToShowCurrentLevel);

        Instantiate(evoEffect, evoCharacter.transform);
        yield return new WaitForSeconds(0.35f);

        evoCharacter.GetComponent<Animator>().SetTrigger(GetNextLevelCharacterAnimation());

        StartCoroutine(EvolutionFinish());
    }

    IEnumerator EvolutionFinish()
    {
        yield return new WaitForSeconds(timeToShowEvo);

        // Below level 5 the strip restarts empty for the new threshold; at level 5 it is left as
        // it is.
        if (PlayerGameSettings.Instance.PlayerLevel < 5)
        {
            levelStrip.fillAmount = 0f;
        }

        evoPanel.Animate(0.5f, () =>
        {
            evoPanel.scale = 0;
        }, () =>
        {
            evoPanel.gameObject.transform.parent.gameObject.SetActive(false);
            berryIcon.scale = 1;
            featherIcon.scale = 1;

            var layouts = gameOverCanvas.GetComponentsInChildren<SLayout>();
            for (int i = 0; i < layouts.Length; i++)
            {
                var l = layouts[i];
                if (l != gameOverCanvas)
                {
                    l.Animate(0.2f, () =>
                    {
                        l.color = Color.white;
                    }, null);
                }
            }

            var layouts2 = pointPanel.GetComponentsInChildren<SLayout>();
            for (int i = 0; i < layouts2.Length; i++)
            {
                var l = layouts2[i];
                if (l != gameOverCanvas)
                {
                    l.Animate(0.2f, () =>
                    {
                        l.color = Color.white;
                    }, null);
                }
            }
            evoPanel.AddDelay(0.5f);
            // Restarted by name for the leftover feathers in gp.feathers, so the pass can level up
            // again if they cover the next threshold.
            StartCoroutine("AnimateFeathers");
        });
    }

    #endregion

    void OnEnable()
    {
        Messenger.AddListener("showContinue", Continue);
        Messenger.AddListener("tapObstacle", TapObstacle);
        // Both obstacle messages open the same tap prompt.
        Messenger.AddListener("fireObstacle", TapObstacle);
        Messenger.AddListener("disableTap", DisableTap);
        Messenger.AddListener("showGameOver", ShowGameOver);
        Messenger.AddListener("updateScore", UpdateScore);
        Messenger.AddListener("AnimateFeather", AnimateF);
        Messenger.AddListener("AnimateBerry", AnimateB);
        Messenger.AddListener("doublePoints", DoublePoints);
        Messenger.AddListener("updateNestIcon", NestIcon);
        Messenger.AddListener("updateShield", ShieldIcon);
        Messenger.AddListener("updateMagnetIcon", MagnetIcon);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("showContinue", Continue);
        Messenger.RemoveListener("tapObstacle", TapObstacle);
        Messenger.RemoveListener("fireObstacle", TapObstacle);
        Messenger.RemoveListener("disableTap", DisableTap);
        Messenger.RemoveListener("showGameOver", ShowGameOver);
        Messenger.RemoveListener("updateScore", UpdateScore);
        Messenger.RemoveListener("AnimateFeather", AnimateF);
        Messenger.RemoveListener("AnimateBerry", AnimateB);
        Messenger.RemoveListener("doublePoints", DoublePoints);
        Messenger.RemoveListener("updateNestIcon", NestIcon);
        Messenger.RemoveListener("updateShield", ShieldIcon);
        Messenger.RemoveListener("updateMagnetIcon", MagnetIcon);
        // Stops animations on every SLayout in the scene, not only those under this menu.
        foreach (var l in FindObjectsOfType<SLayout>())
        {
            l.CancelAnimations();
        }
    }

}
