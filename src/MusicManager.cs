/*
 * Calls PlayMusic with the menu theme and 0.25 after every scene load; it subscribes while enabled
 * and unsubscribes when disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        AudioManager.instance.PlayMusic(AudioManager.instance.library.menuTheme, 0.25f);
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
}
