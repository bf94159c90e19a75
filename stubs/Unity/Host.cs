// Stand-in for the Unity engine's player loop, written for this project: the host's handles (scenes,
// frames, prefabs, screen size, layer names) and the frame order Unity follows: Start, FixedUpdate and
// the physics step, Update, coroutines, Invoke, the stand-ins' own frame work, LateUpdate, end of frame
// coroutines, then the destroys and the scene load asked for during the frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static int ScreenWidth = 1920, ScreenHeight = 1080;
        public static readonly Dictionary<string, int> LayerNames = new Dictionary<string, int>();
        // Exceptions thrown by scripts; like Unity, the loop logs them (standard error) and goes on.
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> held = new List<GameObject>();
        internal static int hold;
        internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static List<Action> later = new List<Action>();
        static int? pendingScene;
        static bool inFrame;
        static double fixedTime;

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        // An asset GameObject: never found, never ticked, no messages; its children are assets too.
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        internal static void NextFrame(Action action) => later.Add(action);

        public static void Run(float seconds, float fps = 60)
        {
            int frames = (int)Math.Round(seconds * fps);
            for (int i = 0; i < frames; i++) Frame(1f / fps);
        }

        public static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.now += Time.deltaTime;

                for (bool any = true; any;)
                {
                    any = false;
                    foreach (var mb in Behaviours())
                        if (mb.awoken && !mb.started && Ready(mb)) { mb.started = any = true; Message(mb, "Start"); }
                }

                fixedTime += Time.deltaTime;
                float frameDelta = Time.deltaTime, step = Time.fixedDeltaTime;
                while (fixedTime >= step - 1e-6)
                {
                    fixedTime -= step;
                    Time.deltaTime = step;
                    Call("FixedUpdate");
                    Guard(() => Physics2D.FixedStep(step));
                }
                Time.deltaTime = frameDelta;

                Call("Update");
                var actions = later;
                later = new List<Action>();
                foreach (var a in actions) Guard(a);
                Routines.Tick(false);
                foreach (var i in invokes.ToArray())
                    if (i.at <= Time.now && invokes.Remove(i) && !i.owner.destroyed) Message(i.owner, i.method);
                foreach (var go in objects.ToArray())
                    if (go.Live)
                        foreach (var c in go.components.ToArray())
                            if (!c.destroyed && (c is not Behaviour b || b.enabled)) Guard(c.OnFrame);
                Call("LateUpdate");
                Routines.Tick(true);

                DestroyDue();
                if (pendingScene is int index)
                {
                    pendingScene = null;
                    LoadNow(index);
                }
            }
            finally { inFrame = false; }
        }

        // Sends a message to every MonoBehaviour on the active scene objects (OnApplicationFocus, OnApplicationQuit).
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
                if (!mb.destroyed && mb.gameObject.Live) Message(mb, message, arg);
        }

        public static void Reset()
        {
            var roots = objects.FindAll(g => !g.destroyed && g.tr.parentT is null);
            Kill(roots);
            objects.Clear();
            held.Clear();
            hold = 0;
            doomed.Clear();
            invokes.Clear();
            later.Clear();
            Routines.all.Clear();
            scenes.Clear();
            LayerNames.Clear();
            PlayerPrefs.keys.Clear();
            Errors.Clear();
            pendingScene = null;
            fixedTime = 0;
            SceneManager.ResetState();
            Time.ResetState();
            Physics2D.ResetState();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetState();
            AppodealAds.Unity.Api.Appodeal.ResetState();
            PlayFab.PlayFabClientAPI.ResetState();
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.Live;

        // Enabled MonoBehaviours of live objects, in the order the objects were made.
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects)
                if (go.Live)
                    foreach (var c in go.components)
                        if (c is MonoBehaviour mb && mb.enabled) list.Add(mb);
            return list;
        }

        static void Call(string message)
        {
            foreach (var mb in Behaviours())
                if (mb.started && Ready(mb)) Message(mb, message);
        }

        static readonly Dictionary<(Type, string), (MethodInfo info, int args)> methods = new Dictionary<(Type, string), (MethodInfo, int)>();

        // A message method of a script: found by name at any visibility, with 0 or 1 parameter.
        internal static (MethodInfo info, int args) Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found.info is null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = (m, m.GetParameters().Length); break; }
            return methods[(type, name)] = found;
        }

        internal static void Message(MonoBehaviour mb, string name, object arg = null)
        {
            var (info, args) = Method(mb.GetType(), name);
            if (info is null) return;
            try
            {
                if (info.Invoke(mb, args == 0 ? null : new[] { arg }) is System.Collections.IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e is TargetInvocationException t ? t.InnerException : e); }
        }

        // Activity changed under this object: bring its components and its children's in line.
        internal static void Refresh(GameObject go)
        {
            foreach (var c in go.components.ToArray()) c.Sync(go.Live);
            foreach (var child in go.tr.children.ToArray()) Refresh(child.go);
        }

        // Objects made while a scene was built or a copy made come alive: Awake and OnEnable, in order.
        internal static void Release()
        {
            var list = held.ToArray();
            held.Clear();
            foreach (var go in list) go.held = false;
            foreach (var go in list)
                foreach (var c in go.components.ToArray()) c.Sync(go.Live);
        }

        static void DestroyDue()
        {
            var due = doomed.FindAll(d => d.at <= Time.now);
            doomed.RemoveAll(d => d.at <= Time.now);
            foreach (var (obj, _) in due)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go) Kill(new List<GameObject> { go });
                else if (obj is Component c && c is not Transform)
                {
                    c.Sync(false);
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
                }
                else if (obj is not Component) obj.destroyed = true;
            }
        }

        // Destroys these objects and their children: OnDisable for all first, then they are gone.
        static void Kill(List<GameObject> roots)
        {
            var all = new List<GameObject>();
            void Collect(GameObject g) { all.Add(g); foreach (var t in g.tr.children) Collect(t.go); }
            foreach (var root in roots) Collect(root);
            foreach (var go in all)
                foreach (var c in go.components.ToArray()) c.Sync(false);
            foreach (var go in all)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            foreach (var root in roots) root.tr.parentT?.children.Remove(root.tr);
            invokes.RemoveAll(i => i.owner.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void LoadScene(int buildIndex)
        {
            if (inFrame) pendingScene = buildIndex;
            else LoadNow(buildIndex);
        }

        // Unloads every scene object not kept with DontDestroyOnLoad, builds the scene, wakes its objects,
        // raises sceneLoaded and carries out the destroys asked for meanwhile (a second GlobalController);
        // Start follows before their first Update.
        static void LoadNow(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out var scene))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded");
                return;
            }
            Kill(objects.FindAll(g => !g.destroyed && !g.asset && !g.keep && g.tr.parentT is null));
            SceneManager.active = new Scene(scene.name, buildIndex);
            hold++;
            try { scene.build(); }
            finally { hold--; }
            if (hold == 0) Release();
            SceneManager.RaiseLoaded();
            DestroyDue();
        }
    }
}
