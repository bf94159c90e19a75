using UnityEngine;

// One difficulty level, an asset chosen in the menu (MainMenu.changeLevelSettings).
public class LevelSettings : ScriptableObject
{
    public float objectHorSpeed;
    public float speedPotionIncreaseSpeed;
    public float speedPotionIncreaseTime;
    public float playerOffset;
    public float magnetSpeed;

    public float timeToContinue;
    public float timeToSpawnMore;

    // Percentages, like the drop chances.
    public int bonusChance;
    public int obstacleChance;

    // Feathers needed to leave level 1, 2, 3 and 4.
    public int feathersToLevelTwo;
    public int feathersToLevelThree;
    public int feathersToLevelFour;
    public int feathersToLevelFive;
}
