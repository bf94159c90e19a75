// Stand-in for the Unity engine's Application, PlayerPrefs and Debug, written for this project:
// opened addresses and log lines go to standard output, preferences are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        // A folder for saved files; the host and tests may point it elsewhere (Unity's has no setter).
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BirdGame");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public static bool HasKey(string key) => keys.ContainsKey(key);
        public static void DeleteKey(string key) => keys.Remove(key);
        public static string GetString(string key, string defaultValue = "") => keys.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => keys[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
    }
}
