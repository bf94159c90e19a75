/*
 * Drives the main menu, the audio manager and the ad slots through the World harness and checks
 * what a player would see or hear: which canvases are active, which links open, which clips play,
 * which scene loads and which ad sprites fill. Lines swaps Console.Out for a StringWriter while an
 * action runs, so opened links and log lines can be asserted as an array. Each test begins with
 * World.Start for a fresh save folder and seeded random, and ends by asserting that Host.Errors is
 * empty. The ad test also clears ServerInfo's private static strings and points the content
 * directory at a partial copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MenuTests
{
    // The console lines (log, opened addresses) written while `act` runs.
    static string[] Lines(Action act)
    {
        var old = Console.Out; var log = new StringWriter();
        Console.SetOut(log);
        // Restoring the old writer in finally keeps later output on the real console even when act
        // throws.
        try { act(); } finally { Console.SetOut(old); }
        // RemoveEmptyEntries drops the empty piece after the final newline, so "a\nb\n" yields two
        // lines.
        return log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    // Shop, toggles, links, click sound, character pose, shop button pulse, level settings into the game.
    [Fact]
    public void MainMenuButtonsWork()
    {
        World.Start(0);
        // The level is saved, then NewStart drops the cached settings and scene 0 is loaded again,
        // so the menu character reads level 3 from the file and sets exactly the one trigger
        // "level3".
        PlayerGameSettings.Instance.PlayerLevel = 3;
        PlayerGameSettings.Instance.SaveToDefaultPath();
        World.NewStart();
        SceneManager.LoadScene(0);
        Host.Frame(1f / 60);
        Assert.Equal(new[] { "level3" }, World.Find<MainMenuCharacter>().character.triggersSet);

        var menu = World.Find<MainMenu>();
        var button = menu.shopGoButton;
        // After 2.3 s the shop button's pulse is running, and its scale sits between 0.8 and 0.99.
        World.Run(2.3f);
        Assert.True(button.isAnimating);
        Assert.InRange(button.scale, 0.8f, 0.99f);

        menu.OpenShop();
        Assert.False(menu.mainCanvas.activeSelf);
        Assert.True(menu.shopCanvas.activeSelf);
        // The shop's layout graphics start fully transparent and take their three colours within
        // 0.6 s.
        Assert.All(menu.shopGraphicsSLayout, l => Assert.Equal(Color.clear, l.color));
        World.Run(0.6f);
        Assert.Equal(new[] { new Color(0.8f, 0.6f, 0.2f, 1f), new Color(0.2f, 0.6f, 0.9f, 1f), new Color(0.9f, 0.2f, 0.2f, 1f) },
            menu.shopGraphicsSLayout.Select(l => l.color));
        menu.toggleShop();
        Assert.False(menu.shopCanvas.activeSelf);
        menu.toggleShop();
        Assert.True(menu.shopCanvas.activeSelf);
        menu.toggleMain();
        Assert.True(menu.mainCanvas.activeSelf);

        // Rate, Store and Information each write one OpenURL line, in call order.
        Assert.Equal(new[] { "OpenURL: https://play.google.com/store/apps/details?id=com.example.birdgame",
            "OpenURL: https://play.google.com/store/apps/developer?id=Sample+Studio", "OpenURL: http://studio.example/en/Privacy-Policy/" },
            Lines(() => { menu.Rate(); menu.Store(); menu.Information(); }));
        menu.Click();
        Assert.Equal(new[] { AudioManager.instance.library.click }, AudioManager.instance.GetComponent<AudioSource>().played);

        // Disabling the menu stops the pulse and leaves the scale where it was; three more seconds
        // change nothing.
        Assert.True(button.isAnimating);
        menu.enabled = false;
        float scale = button.scale;
        World.Run(3f);
        Assert.False(button.isAnimating);
        Assert.Equal(scale, button.scale);

        // The settings are chosen before the fade, and after 1.1 s scene 1 holds exactly one
        // GlobalController that carries that same settings object.
        menu.changeLevelSettings(Scenes.Hard);
        menu.FadeToLevel(1);
        World.Run(1.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(Scenes.Hard, Assert.Single(UnityEngine.Object.FindObjectsOfType<GlobalController>()).levelSettings);
        Assert.Empty(Host.Errors);
    }

    // The menu theme after every scene load, the main theme at the intro.
    [Fact]
    public void MenuThemeAfterSceneLoadsMainThemeAtIntro()
    {
        World.Start(0);
        var audio = AudioManager.instance;
        var lib = audio.library;
        var sources = audio.GetComponents<AudioSource>();
        // Counts plays of a clip over all of the manager's sources, since the themes may play on
        // different ones.
        int Played(AudioClip c) => sources.Sum(s => s.played.Count(p => p == c));
        AudioClip[] Playing() => sources.Where(s => s.isPlaying).Select(s => s.clip).ToArray();
        Assert.Equal(1, Played(lib.menuTheme));

        World.Find<MainMenu>().FadeToLevel(1);
        World.Run(1.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(audio, AudioManager.instance);
        // The audio manager survives the scene load, and the menu theme keeps playing; it is not
        // started again.
        Assert.Equal(new[] { lib.menuTheme }, Playing()); // already playing: it goes on

        // Pressing and releasing Jump passes the intro, which switches the music to the main
        // theme.
        CrossPlatformInputManager.SetButtonDown("Jump");
        World.Run(0.1f);
        CrossPlatformInputManager.SetButtonUp("Jump");
        World.Run(1.5f);
        Assert.Equal(new[] { lib.mainTheme }, Playing());

        World.Find<GameMenu>().LoadScene(1); // play again
        World.Run(0.5f);
        // Loading scene 1 again plays the menu theme a second time.
        Assert.Equal(2, Played(lib.menuTheme));
        Assert.Equal(new[] { lib.menuTheme }, Playing());
        Assert.Empty(Host.Errors);
    }

    // Ad images and links from the game server; the promoted link kept until quit; a missing key is logged.
    [Fact]
    public void ServerAdsFillSlotsAndOpenLinks()
    {
        // Static fields outlive a test, so ServerInfo's private static strings are nulled first so
        // that nothing from an earlier run carries over into this start.
        foreach (var f in typeof(ServerInfo).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType == typeof(string)))
            f.SetValue(null, null);
        World.Start(0);
        World.Run(0.1f);
        var ads = World.Find<NativeAdScript>();
        (int, int) Size(GameObject slot) { var s = slot.GetComponent<Image>().sprite; return s == null ? (0, 0) : (s.texture.width, s.texture.height); }
        // The slot sizes come from the images in the content directory; a slot without a sprite
        // reads as (0, 0).
        Assert.Equal(new[] { (30, 20), (40, 25), (50, 30) }, new[] { ads.App1, ads.App2, ads.App3 }.Select(Size));
        var server = World.Find<ServerInfo>();
        // Clicks 1 to 3 open the three ad links, and click 4 opens the promoted link, which is
        // also kept in PlayerPrefs under "MGLink" until OnApplicationQuit removes it.
        Assert.Equal(new[] { "https://ads.example/app1", "https://ads.example/app2", "https://ads.example/app3", "https://games.example/promoted" }
            .Select(u => "OpenURL: " + u), Lines(() => { for (int i = 1; i <= 4; i++) server.Click(i); }));
        Assert.Equal("https://games.example/promoted", PlayerPrefs.GetString("MGLink"));
        Host.SendToAll("OnApplicationQuit");
        Assert.False(PlayerPrefs.HasKey("MGLink"));

        string content = Environment.GetEnvironmentVariable("PLAYFAB_CONTENT_DIR");
        // The copy leaves out localad2.png, so reloading scene 0 logs an error naming that file
        // and leaves App2 empty, while slots 1 and 3 still load.
        string copy = Path.Combine(Path.GetTempPath(), "menu-ads-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(copy, "localads"));
        foreach (var file in new[] { "cloudscript.json", "localads/localad1.png", "localads/localad3.png" })
            File.Copy(Path.Combine(content, file), Path.Combine(copy, file));
        Environment.SetEnvironmentVariable("PLAYFAB_CONTENT_DIR", copy);
        try
        {
            var log = Lines(() => { SceneManager.LoadScene(0); World.Run(0.1f); });
            Assert.Contains(log, l => l.StartsWith("PlayFab error") && l.Contains("localads/localad2.png"));
            ads = World.Find<NativeAdScript>();
            Assert.Equal(new[] { (30, 20), (0, 0), (50, 30) }, new[] { ads.App1, ads.App2, ads.App3 }.Select(Size));
        }
        finally
        {
            // The content directory is restored and the copy deleted even when an assertion fails.
            Environment.SetEnvironmentVariable("PLAYFAB_CONTENT_DIR", content);
            Directory.Delete(copy, true);
        }
        Assert.Empty(Host.Errors);
    }
}
