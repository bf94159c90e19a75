/*
 * Runs in the editor and in play mode, and every frame rewrites a Text report of drop chances. The
 * report lists the level's bonus and obstacle chances, each bonus and obstacle entry, and their
 * sums. Any sum above 100 is wrapped in exclamation marks in the report and logged as an error on
 * every frame. withDelayed switches the obstacle section to the combined obstacle arrays and their
 * withDelayedDropChance values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DropChanceSetupHelper : MonoBehaviour
{
    public Text text;
    public LevelSettings levelSettings;

    public ObstacleChanceSetup[] obstacles;
    public ObstacleChanceSetup[] delayedObstacles;
    public BonusChanceSetup[] bonuses;
    public bool withDelayed;
    private float sum;
    private float bonusSum;
    private float obstacleSum;
    private string attention;
    private string bonusAttention;
    private string obstacleAttention;

    private void Update()
    {
        // Sums restart from zero because the whole report is rebuilt each frame.
        bonusSum = 0;
        obstacleSum = 0;
        sum = 0;
        sum += levelSettings.bonusChance;
        sum += levelSettings.obstacleChance;
        // Only strictly above 100 is flagged; bonusChance 30 and obstacleChance 75 give 105, shown
        // as "!!!!!!!105!!!!!!!".
        if (sum > 100)
        {
            attention = "!!!!!!!";
            Debug.LogError("Overall Sum is greater than 100");
        }
        else
            attention = null;

        // A null attention concatenates as an empty string, so a valid sum prints bare.
        text.text = "Bonus Chance: " + levelSettings.bonusChance +
                "\nObstacle Chance: " + levelSettings.obstacleChance +
                "\nSum: " + attention + sum + attention +
                "\n---------Bonus Setup---------\n";
        // Each bonus adds a "name: chance" line and its dropChance to bonusSum.
        foreach (var item in bonuses)
        {
            text.text += item.gameObject.name + ": " + item.dropChance.ToString() + "\n";
            bonusSum += item.dropChance;
        }
        if (bonusSum > 100)
        {
            bonusAttention = "!!!!!!!";
            Debug.LogError("Bonus Sum is greater than 100");
        }
        else
            bonusAttention = null;
        text.text += "Sum: " + bonusAttention + bonusSum + bonusAttention + "\n";
        // Without withDelayed, only obstacles and their dropChance are listed; delayedObstacles
        // are left out.
        if (!withDelayed)
        {
            text.text += "---------Obstacle Setup---------\n";
            foreach (var item in obstacles)
            {
                text.text += item.gameObject.name + ": " + item.dropChance.ToString() + "\n";
                obstacleSum += item.dropChance;
            }
            if (obstacleSum > 100)
            {
                obstacleAttention = "!!!!!!!";
                Debug.LogError("Obstacle Sum is greater than 100");
            }
            else
                obstacleAttention = null;
            text.text += "Sum: " + obstacleAttention + obstacleSum + obstacleAttention + "\n";
        }
        else
        {
            // Concat lists obstacles first, then delayedObstacles; every entry contributes
            // withDelayedDropChance.
            var obst = obstacles.Concat(delayedObstacles).ToArray();
            text.text += "---------Obstacle Setup with Delayed---------\n";
            foreach (var item in obst)
            {
                text.text += item.gameObject.name + ": " + item.withDelayedDropChance.ToString() + "\n";
                obstacleSum += item.withDelayedDropChance;
            }
            if (obstacleSum > 100)
            {
                obstacleAttention = "!!!!!!!";
                Debug.LogError("Obstacle with Delayed Sum is greater than 100");
            }
            else
                obstacleAttention = null;
            text.text += "Sum: " + obstacleAttention + obstacleSum + obstacleAttention + "\n";
        }
    }
}
