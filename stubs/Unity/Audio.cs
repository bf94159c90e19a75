// Stand-in for Unity's audio (AudioClip, AudioSource), written for this project. No sound is made: a
// source keeps what it plays (the public `played` list, for the host and tests) and plays a clip for the
// clip's length of real time, or until stopped when it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] public float time;
        [NonSerialized] List<AudioClip> log;

        // Every clip this source has played, by Play or PlayOneShot, in order.
        public List<AudioClip> played => log ??= new List<AudioClip>();
        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            time = 0f;
            played.Add(clip);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);

        // A short-lived "One shot audio" object that plays the clip and is destroyed after it.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        // Sound runs on real time, whatever the time scale.
        internal override void OnFrame()
        {
            if (!playing) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop) time %= Mathf.Max(clip.length, 1e-6f);
            else playing = false;
        }
    }
}
