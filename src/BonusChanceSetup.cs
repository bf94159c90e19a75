using UnityEngine;

/// <summary>
/// Per-bonus chance, listed and summed by DropChanceSetupHelper against a limit of 100.
/// </summary>
public class BonusChanceSetup : MonoBehaviour
{

    public int dropChance;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
