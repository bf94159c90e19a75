/*
 * Sets up the environment and the engine, then runs a text-driven game session: it fills a content
 * directory variable if unset, seeds the random generator, registers and loads the menu scene, and
 * sends focus. Each non-blank, non-# line of standard input is then echoed and dispatched as a
 * command until input ends, after which the quit message goes out. Click relies on Scenes.Buttons,
 * which scene building fills, so buttons exist only for scenes already loaded.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The engine's part: registers the scenes, loads the menu and runs the frame loop with the
/// player's input, one command a line from standard input (see README.md).
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Only an absent variable is filled, so a value given by the caller wins; the default is a
        // "content" folder beside the executable.
        if (Environment.GetEnvironmentVariable("PLAYFAB_CONTENT_DIR") == null)
            Environment.SetEnvironmentVariable("PLAYFAB_CONTENT_DIR", Path.Combine(AppContext.BaseDirectory, "content"));
        // A fixed seed of 1 makes random choices repeat between runs, so one command script always
        // gives the same output.
        UnityEngine.Random.InitState(1);
        // Must run before LoadScene(0), since it registers index 0 with the menu builder.
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame(1f / 60);
        Host.SendToAll("OnApplicationFocus", true);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops repeated spaces, so "wait   2" gives ["wait", "2"]; a blank
            // line gives zero words and is skipped.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "press":
                    // The Jump button stays down from press until a later release.
                    CrossPlatformInputManager.SetButtonDown("Jump");
                    break;
                case "release":
                    CrossPlatformInputManager.SetButtonUp("Jump");
                    break;
                case "wait":
                    // InvariantCulture makes "0.5" parse the same under any system locale.
                    Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        Host.SendToAll("OnApplicationQuit");
    }

    /// <summary>Taps the scene's UI button of that name: its onClick runs only while it is on screen and interactable.</summary>
    static void Click(string name)
    {
        // A destroyed button compares equal to null under Unity's object equality, so a button
        // from an unloaded scene reports as not on screen.
        if (!Scenes.Buttons.TryGetValue(name, out var button))
            Console.WriteLine("no button " + name);
        else if (button == null || !button.gameObject.activeInHierarchy)
            Console.WriteLine(name + " is not on screen");
        else if (!button.interactable)
            Console.WriteLine(name + " is not interactable");
        else
            button.onClick.Invoke();
    }

    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // Only active Text components are listed.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
    }
}
