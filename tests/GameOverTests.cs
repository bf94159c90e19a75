using System;
using System.IO;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameOverTests
{
    // A saved player and the run's score, then the game over screen as PlayerDeath opens it.
    static GameMenu GameOver(int level, int saved, int total, int berries, int feathers)
    {
        World.Start(1);
        var s = PlayerGameSettings.Instance;
        s.PlayerLevel = level; s.Feathers = saved; s.TotalBerries = total; s.SaveToDefaultPath();
        var gp = World.Find<GamePresenter>();
        gp.berries = berries; gp.feathers = feathers;
        Messenger.Broadcast("showGameOver");
        return World.Find<GameMenu>();
    }

    static PlayerGameSettings Saved()
    {
        World.NewStart();
        return PlayerGameSettings.Instance;
    }

    // Berries into the saved total, feathers into level progress, level 4 -> 5 with the evolution
    // screen, the leftover counted after it, the strip full at level 5, then Double Points and Play Again.
    [Fact]
    public void GameOverTalliesBerriesAndFeathersIntoALevelUp()
    {
        var menu = GameOver(4, 35, 100, 7, 8);
        for (int i = 0; i < 600 && PlayerGameSettings.Instance.PlayerLevel < 5; i++) Host.Frame(1f / 60);
        Assert.True(menu.evolutionCanvas.gameObject.activeSelf);
        Assert.False(menu.doublePointsButton.interactable);
        World.Run(8);
        Assert.Equal(new[] { "level4", "level5" }, menu.evoCharacter.GetComponent<Animator>().triggersSet);
        Assert.Equal(1f, menu.levelStrip.fillAmount);
        Assert.True(menu.doublePointsButton.interactable);
        Assert.True(menu.playAgainButton.GetComponent<Button>().interactable);
        var s = Saved();
        Assert.Equal(new[] { 107, 5, 3 }, new[] { s.TotalBerries, s.PlayerLevel, s.Feathers });
        Assert.Empty(Host.Errors);
    }

    // EvolutionFinish: feathers for two level-ups in one tally go up exactly two levels.
    [Fact]
    public void FeathersForTwoLevelsLevelUpTwiceAndSaveTheRest()
    {
        var menu = GameOver(1, 0, 0, 0, 35);
        World.Run(15);
        Assert.True(menu.playAgainButton.GetComponent<Button>().interactable);
        var s = Saved();
        Assert.Equal(new[] { 3, 5 }, new[] { s.PlayerLevel, s.Feathers });
        Assert.Empty(Host.Errors);
    }

    // The rewarded video, watched to the end, adds the run's berries once more and turns the button off.
    [Fact]
    public void DoublePointsVideoAddsTheBerriesAgain()
    {
        var menu = GameOver(1, 0, 100, 7, 0);
        World.Run(3);
        Assert.True(menu.doublePointsButton.interactable);
        menu.DoublePointsButton();
        Assert.Equal(107, PlayerGameSettings.Instance.TotalBerries); // nothing before the video ends
        World.Run(2);
        Assert.False(menu.doublePointsButton.interactable);
        Assert.Equal(114, Saved().TotalBerries);
        Assert.Empty(Host.Errors);
    }

    // Banner at the continue offer, hidden when it closes; interstitial on Continue; banner at game over.
    [Fact]
    public void BannerAtContinueAndGameOverInterstitialOnContinue()
    {
        World.Start(1);
        World.Run(0.05f);
        Assert.True(Appodeal.IsShowing(Appodeal.BANNER)); // shown once loaded
        World.PassIntro();
        Assert.False(Appodeal.IsShowing(Appodeal.BANNER)); // hidden after the intro
        var player = World.Find<PlayerController>();
        Object.Instantiate(World.Find<Spawner>().obstacles[0], player.transform.position, Quaternion.identity);
        var menu = World.Find<GameMenu>();
        var offer = menu.continuePanel.transform.parent.gameObject;
        for (int i = 0; i < 600 && !offer.activeSelf; i++) Host.Frame(1f / 60);
        Assert.True(offer.activeSelf);
        Assert.True(Appodeal.IsShowing(Appodeal.BANNER));
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            menu.ContinueButton();
            Assert.True(Appodeal.IsShowing(Appodeal.INTERSTITIAL));
            World.Run(1);
        }
        finally { Console.SetOut(console); }
        Assert.Contains("interstitial shown!", log.ToString());
        Assert.False(offer.activeSelf);
        Assert.False(Appodeal.IsShowing(Appodeal.BANNER));
        Messenger.Broadcast("showGameOver");
        Assert.True(Appodeal.IsShowing(Appodeal.BANNER));
        Assert.Empty(Host.Errors);
    }
}
