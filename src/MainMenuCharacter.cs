/*
 * Sets the menu character's animator trigger at start from the saved player level, level1 to
 * level5 for levels 1 to 5.
 */
using UnityEngine;

public class MainMenuCharacter : MonoBehaviour {

    public Animator character;

	// Use this for initialization
	void Start () {
        character.SetTrigger(GetCharacterAnimation());
    }

    string GetCharacterAnimation()
    {
        switch (PlayerGameSettings.Instance.PlayerLevel)
        {
            case 1:
                return "level1";
            case 2:
                return "level2";
            case 3:
                return "level3";
            case 4:
                return "level4";
            case 5:
                return "level5";
            // Any other level logs an error and passes null to SetTrigger.
            default:
                Debug.Log("character level error");
                return null;
        }
    }
}
