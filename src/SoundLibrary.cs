/*
 * Holds the music and sound-effect clips assigned in the Inspector under two headers; other
 * scripts read these fields by name, and nothing here plays them.
 */
using UnityEngine;

public class SoundLibrary : MonoBehaviour
{
    //Music
    [Header("music")]
    public AudioClip mainTheme;
    public AudioClip menuTheme;

    //SoundEffect
    [Header("SFX")]
    public AudioClip click;
    public AudioClip buy;
    public AudioClip notEnough;
    public AudioClip collectBonus;
    public AudioClip ground;
    public AudioClip deathObstacle;
    public AudioClip balZepObstacle;
    public AudioClip fireLaserObstacle;
    public AudioClip nest;
}
