using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from an empty world: a fresh save folder, a new player, seeded random.</summary>
static class World
{
    public static void Start(int scene)
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "birdgame-tests", Guid.NewGuid().ToString("N"));
        NewStart();
        Environment.SetEnvironmentVariable("PLAYFAB_CONTENT_DIR", Path.Combine(AppContext.BaseDirectory, "content"));
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Frame(1f / 60);
    }

    /// <summary>Drops the loaded settings, as the next start of the game would.</summary>
    public static void NewStart()
    {
        typeof(PlayerGameSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static void Run(float seconds)
    {
        Host.Run(seconds);
    }

    /// <summary>The first press, then the intro until controls are on and spawning has started.</summary>
    public static void PassIntro()
    {
        CrossPlatformInputManager.SetButtonDown("Jump");
        Host.Run(0.1f);
        CrossPlatformInputManager.SetButtonUp("Jump");
        Host.Run(3f);
    }
}
