using System.Collections;
using UnityEngine;

// Plays sounds and music for every scene; lives across scene loads.
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public SoundLibrary library;

    AudioSource sfxSource;
    // Two music sources: the new track fades in on one while the old fades out on the other.
    AudioSource[] musicSources;
    int activeMusic;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        if (library == null)
        {
            library = GetComponent<SoundLibrary>();
        }
        sfxSource = gameObject.AddComponent<AudioSource>();
        musicSources = new AudioSource[2];
        for (int i = 0; i < musicSources.Length; i++)
        {
            musicSources[i] = gameObject.AddComponent<AudioSource>();
            musicSources[i].loop = true;
        }
    }

    public void PlaySound(AudioClip clip, Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clip, position);
    }

    public void PlaySound2D(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }

    public void PlayMusic(AudioClip clip, float fadeDuration)
    {
        // The menu theme is asked for after every scene load; if it already plays, it goes on.
        if (musicSources[activeMusic].clip == clip)
        {
            return;
        }
        // A fade still running is cut: the old track fades out from where it stands.
        StopAllCoroutines();
        activeMusic = 1 - activeMusic;
        AudioSource source = musicSources[activeMusic];
        source.clip = clip;
        source.volume = 0f;
        source.Play();
        StartCoroutine(CrossFade(source, musicSources[1 - activeMusic], fadeDuration));
    }

    // Unscaled time: the music changes while the game runs in slow motion.
    IEnumerator CrossFade(AudioSource fadeIn, AudioSource fadeOut, float duration)
    {
        float startVolume = fadeOut.volume;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            fadeIn.volume = t / duration;
            fadeOut.volume = startVolume * (1f - t / duration);
            yield return null;
        }
        fadeIn.volume = 1f;
        fadeOut.volume = 0f;
        fadeOut.Stop();
    }
}
