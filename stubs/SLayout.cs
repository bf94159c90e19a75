// Stands in for SLayout, a UI layout and animation helper for Unity (global namespace).
// A small replacement written for this project from its callers: Animate's action runs when the
// animation begins (after its delay), and the color and scale it sets then animate to their new values,
// on unscaled time, driven by the SLayout's own Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SLayout : MonoBehaviour
{
    class Track
    {
        public bool isScale, begun;
        public float start; // seconds after the animation's delay (AddDelay)
        public Color fromColor, toColor;
        public float fromScale, toScale;
    }

    class Anim
    {
        public float duration, delay, end, time;
        public bool begun;
        public Action anim, complete;
        public List<Track> tracks = new List<Track>();
    }

    [SerializeField] Color ownColor = Color.white; // used when the object has no Graphic
    [NonSerialized] List<Anim> anims;
    [NonSerialized] Anim recording;
    [NonSerialized] float recordDelay;

    public Color color
    {
        get { var g = GetComponent<Graphic>(); return g != null ? g.color : ownColor; }
        set { if (recording != null) Record(false).toColor = value; else SetColor(value); }
    }

    public float scale
    {
        get => transform.localScale.x;
        set { if (recording != null) Record(true).toScale = value; else SetScale(value); }
    }

    public bool isAnimating => anims != null && anims.Count > 0;

    public void Animate(float duration, Action anim) => Animate(duration, 0f, anim, null);

    public void Animate(float duration, Action anim, Action complete) => Animate(duration, 0f, anim, complete);

    public void Animate(float duration, float delay, Action anim, Action complete)
    {
        (anims ??= new List<Anim>()).Add(new Anim { duration = duration, delay = delay, anim = anim, complete = complete });
    }

    // Runs the action, recording the changes it sets.
    void Begin(Anim a)
    {
        a.begun = true;
        recording = a;
        recordDelay = 0;
        try { a.anim?.Invoke(); }
        finally
        {
            a.end = a.delay + recordDelay + a.duration;
            recording = null;
        }
    }

    // Stops every animation where it is; no completion runs.
    public void CancelAnimations() => anims?.Clear();

    // Inside an action: the changes recorded after it start this much later.
    public void AddDelay(float seconds)
    {
        if (recording != null) recordDelay += seconds;
    }

    Track Record(bool isScale)
    {
        var t = recording.tracks.Find(x => x.isScale == isScale && x.start == recordDelay);
        if (t == null) recording.tracks.Add(t = new Track { isScale = isScale, start = recordDelay });
        return t;
    }

    void SetColor(Color c)
    {
        var g = GetComponent<Graphic>();
        if (g != null) g.color = c; else ownColor = c;
    }

    void SetScale(float s) => transform.localScale = new Vector3(s, s, s);

    void Update()
    {
        if (anims == null || anims.Count == 0) return;
        float dt = Time.unscaledDeltaTime;
        foreach (var a in anims.ToArray())
        {
            if (!anims.Contains(a)) continue; // cancelled by a completion that ran before it
            a.time += dt;
            if (!a.begun)
            {
                if (a.time < a.delay) continue;
                Begin(a);
            }
            foreach (var t in a.tracks.ToArray())
            {
                float t0 = a.delay + t.start;
                if (a.time < t0) continue;
                if (!t.begun) Begin(t);
                float p = a.duration <= 0 ? 1f : Mathf.Clamp01((a.time - t0) / a.duration);
                if (t.isScale) SetScale(t.fromScale + (t.toScale - t.fromScale) * p);
                else SetColor(new Color(t.fromColor.r + (t.toColor.r - t.fromColor.r) * p,
                    t.fromColor.g + (t.toColor.g - t.fromColor.g) * p,
                    t.fromColor.b + (t.toColor.b - t.fromColor.b) * p,
                    t.fromColor.a + (t.toColor.a - t.fromColor.a) * p));
            }
            if (a.time >= a.end)
            {
                anims.Remove(a);
                a.complete?.Invoke(); // may start new animations here; they run from the next update
            }
        }
    }

    // A track takes its start value when it begins, and takes the property over from older tracks.
    void Begin(Track t)
    {
        t.begun = true;
        t.fromColor = color;
        t.fromScale = scale;
        foreach (var other in anims)
            other.tracks.RemoveAll(x => x != t && x.begun && x.isScale == t.isScale);
    }
}
