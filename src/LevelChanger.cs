/*
 * Loads the scene at the build index stored in levelToLoad when OnFadeComplete is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelChanger : MonoBehaviour {

    [HideInInspector]
    public int levelToLoad;

    public void OnFadeComplete()
    {
        SceneManager.LoadScene(levelToLoad);
    }

}
