// Stand-in for the rendering part of the Unity engine (Camera, Renderer, SpriteRenderer, Sprite, Texture,
// Texture2D, TextureFormat, Animator, RuntimeAnimatorController, ParticleSystem, Gizmos), written for this
// project. Nothing is drawn: these keep the state the scripts set and read, the orthographic camera maps
// screen and viewport points to the world, the Animator sends the animation events the scenes attach to
// its triggers, and a ParticleSystem stops after its duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public float aspect => (float)Host.ScreenWidth / Host.ScreenHeight;

        // An orthographic camera looking along +z from its position: viewport (0,0) is the bottom left.
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x * 2 - 1) * orthographicSize * aspect, c.y + (p.y * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            ViewportToWorldPoint(new Vector3(p.x / Host.ScreenWidth, p.y / Host.ScreenHeight, p.z));
    }

    // Not a Behaviour, as in Unity: `enabled` is the renderer's own.
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public enum TextureFormat { RGBA32 = 4, DXT1 = 10 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }
    }

    public class RuntimeAnimatorController : Object { }

    // No clips are played. Host-side extra: AddEvent attaches an animation event to a trigger, as a
    // clip's event would be: `delay` seconds of scaled time after SetTrigger(trigger), while the animator
    // is enabled, `method` is sent to the animator's GameObject.
    public class Animator : Behaviour
    {
        [Serializable]
        class AnimEvent
        {
            public string trigger, method;
            public float delay;
        }

        public RuntimeAnimatorController runtimeAnimatorController;
        List<AnimEvent> events = new List<AnimEvent>();
        [NonSerialized] List<AnimEvent> pending;
        [NonSerialized] List<string> triggers;
        [NonSerialized] Dictionary<string, float> floats;
        [NonSerialized] bool playback;

        // Every trigger set on this animator, in order (for the host and tests).
        public List<string> triggersSet => triggers ??= new List<string>();
        public bool inPlayback => playback;

        public void AddEvent(string trigger, float delay, string method) =>
            events.Add(new AnimEvent { trigger = trigger, delay = delay, method = method });

        public void SetTrigger(string name)
        {
            triggersSet.Add(name);
            foreach (var e in events)
                if (e.trigger == name)
                    (pending ??= new List<AnimEvent>()).Add(new AnimEvent { trigger = name, delay = e.delay, method = e.method });
        }

        public void SetFloat(string name, float value) => (floats ??= new Dictionary<string, float>())[name] = value;
        public float GetFloat(string name) => floats != null && floats.TryGetValue(name, out float v) ? v : 0f;

        public void StartPlayback() => playback = true;
        public void StopPlayback() => playback = false;

        internal override void OnFrame()
        {
            if (pending == null || pending.Count == 0) return;
            var due = new List<string>();
            var waiting = new List<AnimEvent>();
            foreach (var e in pending)
            {
                e.delay -= Time.deltaTime;
                if (e.delay <= 0f) due.Add(e.method); else waiting.Add(e);
            }
            pending = waiting;
            foreach (var method in due)
                gameObject.SendMessage(method);
        }
    }

    public class ParticleSystem : Component
    {
        // Host-side: seconds of scaled time after which the system stops and sends OnParticleSystemStopped.
        public float duration = 1f;
        List<Sprite> sheetSprites = new List<Sprite>();
        [NonSerialized] float elapsed;
        [NonSerialized] bool stopped;

        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem system;
            internal TextureSheetAnimationModule(ParticleSystem system) { this.system = system; }

            public int spriteCount => system.sheetSprites.Count;
            public void AddSprite(Sprite sprite) => system.sheetSprites.Add(sprite);
        }

        internal override void OnFrame()
        {
            if (stopped) return;
            elapsed += Time.deltaTime;
            if (elapsed < duration) return;
            stopped = true;
            gameObject.SendMessage("OnParticleSystemStopped");
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
