// Stands in for Unity Standard Assets' CrossPlatformInput (UnityStandardAssets.CrossPlatformInput).
// A small replacement written for this project from its callers: virtual buttons that the host
// presses and releases between frames, read by the scripts during the frames.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();

        public static bool GetButton(string name) => held.Contains(name);

        // True only during the frame in which the button went down.
        public static bool GetButtonDown(string name) =>
            downFrame.TryGetValue(name, out int f) && f == Time.frameCount;

        // Host: called between frames, so the press is seen by the next frame that runs.
        public static void SetButtonDown(string name)
        {
            if (held.Add(name)) downFrame[name] = Time.frameCount + 1;
        }

        public static void SetButtonUp(string name) => held.Remove(name);

        internal static void ResetState()
        {
            held.Clear();
            downFrame.Clear();
        }
    }
}
