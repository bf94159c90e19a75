using UnityEngine;

// Holds the chosen level settings and the store identity across scene loads.
public class GlobalController : MonoBehaviour
{
    public static GlobalController instance;

    public LevelSettings levelSettings;
    public Publish publish;

    void Awake()
    {
        // Reloading the menu brings a new copy; the first one stays (a destroyed one compares null).
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
