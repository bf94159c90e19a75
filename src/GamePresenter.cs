/*
 * Counts feathers and berries from "addFeather" and "addBerry" messages, broadcasting
 * "updateScore" after each; subscriptions follow enable and disable, so a disabled presenter stops
 * counting.
 */
using UnityEngine;

// The run's score: counts the feathers and berries that reach their counters.
public class GamePresenter : MonoBehaviour
{
    public int feathers;
    public int berries;

    void OnEnable()
    {
        Messenger.AddListener("addFeather", AddFeather);
        Messenger.AddListener("addBerry", AddBerry);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("addFeather", AddFeather);
        Messenger.RemoveListener("addBerry", AddBerry);
    }

    void AddFeather()
    {
        feathers++;
        Messenger.Broadcast("updateScore");
    }

    void AddBerry()
    {
        berries++;
        Messenger.Broadcast("updateScore");
    }
}
