// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour, written for this project:
// a component's life (Awake, OnEnable, OnDisable as its object comes alive, is (de)activated or
// destroyed), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started, on;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        // Called each frame after the coroutines and Invokes, while the object is active (and a Behaviour enabled).
        internal virtual void OnFrame() { }

        // Brings the component in line with its object: Awake once alive, OnEnable / OnDisable as it changes.
        internal void Sync(bool live)
        {
            if (destroyed) return;
            var mb = this as MonoBehaviour;
            if (live && !awoken)
            {
                awoken = true;
                if (mb is not null) Host.Message(mb, "Awake");
                live = go.Live && !destroyed;
            }
            bool want = live && (this is not Behaviour b || b.enabled);
            if (want != on)
            {
                on = want;
                if (mb is not null) Host.Message(mb, want ? "OnEnable" : "OnDisable");
            }
            if (!live) mb?.StopAllCoroutines();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go is not null) Sync(go.Live);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> routines;

        public Coroutine StartCoroutine(IEnumerator routine) => Routines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.Method(GetType(), methodName);
            if (m.info is null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Routines.Start(this, (IEnumerator)m.info.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && routine.owner == this) Routines.Finish(routine, false);
        }

        // Stops only the coroutines started by name with this name.
        public void StopCoroutine(string methodName)
        {
            if (routines is null) return;
            foreach (var co in routines.ToArray())
                if (co.method == methodName) Routines.Finish(co, false);
        }

        public void StopAllCoroutines()
        {
            if (routines is null) return;
            foreach (var co in routines.ToArray()) Routines.Finish(co, false);
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.now + time));
        public bool IsInvoking() => Host.invokes.Exists(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke() => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        public static void print(object message) => Debug.Log(message);
    }
}
