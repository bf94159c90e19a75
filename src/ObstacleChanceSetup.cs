using UnityEngine;

/// <summary>
/// Per-obstacle chance data, summed by DropChanceSetupHelper. Which field counts depends on
/// withDelayed.
/// </summary>
public class ObstacleChanceSetup : MonoBehaviour
{
    public int dropChance;
    public int withDelayedDropChance;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
