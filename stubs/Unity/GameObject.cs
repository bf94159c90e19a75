// Stand-in for the Unity engine's GameObject, written for this project: name, tag, layer, activity,
// the component list (AddComponent, the GetComponent forms), FindGameObjectWithTag and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfField = true;
        internal bool held;   // made while a scene is built or a copy is made: no messages yet
        internal bool asset;  // a prefab made by Host.Prefab (set on its root)
        internal bool keep;   // DontDestroyOnLoad (set on a root)

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            held = Host.hold > 0;
            Host.objects.Add(this);
            if (held) Host.held.Add(this);
            tr = new Transform { go = this };
            components.Add(tr);
        }

        public Transform transform => tr;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (tr.parentT is null || tr.parentT.go.activeInHierarchy);
        internal bool IsAsset => tr.Root.go.asset;
        internal bool InScene => !destroyed && !IsAsset;
        // Live objects get messages, updates and coroutines.
        internal bool Live => !held && InScene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component Add(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform))
            {
                if (tr is RectTransform existing) return existing;
                var rect = new RectTransform { go = this, localPosition = tr.localPosition, localRotation = tr.localRotation, localScale = tr.localScale };
                rect.parentT = tr.parentT;
                if (rect.parentT is not null) rect.parentT.children[rect.parentT.children.IndexOf(tr)] = rect;
                rect.children.AddRange(tr.children);
                foreach (var child in rect.children) child.parentT = rect;
                tr.destroyed = true;
                components[0] = tr = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            c.Sync(Live);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        // This object and its children, depth first; inactive objects are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Gather(found, includeInactive);
            return found.ToArray();
        }

        void Gather<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t) found.Add(t);
            foreach (var child in tr.children)
                child.go.Gather(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = tr; t is not null; t = t.parentT)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.components)
                        if (c is T found) return found;
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Host.objects)
                if (go.tag == tag && go.InScene && go.activeInHierarchy) return go;
            return null;
        }

        // Calls the method on every MonoBehaviour of this object, enabled or not; nothing when none has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Host.Message(mb, methodName, value);
        }
    }
}
