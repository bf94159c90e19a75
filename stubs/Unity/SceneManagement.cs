// Stand-in for the Unity engine's scene management (SceneManager, Scene, LoadSceneMode) and
// UnityEngine.Events.UnityAction, written for this project. The scenes are built in code by the host
// (Host.RegisterScene); LoadScene takes effect at the end of the frame.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // At the end of the current frame; at once when called between frames.
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);

        internal static void RaiseLoaded()
        {
            if (sceneLoaded is null) return;
            foreach (UnityAction<Scene, LoadSceneMode> listener in sceneLoaded.GetInvocationList())
                Host.Guard(() => listener(active, LoadSceneMode.Single));
        }

        internal static void ResetState()
        {
            active = default;
            sceneLoaded = null;
        }
    }
}
