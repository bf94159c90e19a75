using System;
using System.IO;
using System.Linq;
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
        if (Environment.GetEnvironmentVariable("PLAYFAB_CONTENT_DIR") == null)
            Environment.SetEnvironmentVariable("PLAYFAB_CONTENT_DIR", Path.Combine(AppContext.BaseDirectory, "content"));
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame(1f / 60);
        Host.SendToAll("OnApplicationFocus", true);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "press":
                    CrossPlatformInputManager.SetButtonDown("Jump");
                    break;
                case "release":
                    CrossPlatformInputManager.SetButtonUp("Jump");
                    break;
                case "wait":
                    Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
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

    /// <summary>Calls a UI button's method on the scene's object that has it, as its OnClick would.</summary>
    public static void Click(string method, string argument)
    {
        object[] args = argument == null ? new object[0]
            : new[] { int.TryParse(argument, out int number) ? number : (object)Scenes.Assets[argument] };
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            var target = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == method
                && m.GetParameters().Length == args.Length
                && (args.Length == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])));
            if (target != null)
            {
                target.Invoke(behaviour, args);
                return;
            }
        }
        Console.WriteLine("no object has " + method);
    }

    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
    }
}
