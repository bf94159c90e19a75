/*
 * Pins this object to the PlayerController's position and spins it about z each LateUpdate. It
 * copies the player's scale until a "startSpawn" message arrives, and after that the scale stays
 * as it was. The listener lives from OnEnable to OnDisable.
 */
using UnityEngine;

public class ShieldEnd : MonoBehaviour
{

    public float rotationSpeed;
    private Transform player;
    private bool startSpawn;

    void Start()
    {
        player = FindObjectOfType<PlayerController>().transform;
    }

    void LateUpdate()
    {
        // startSpawn never resets, so the scale stays frozen afterwards.
        if(!startSpawn)
            transform.localScale = player.localScale;
        transform.position = player.position;
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }

    public void DestroyShield()
    {
        Destroy(gameObject);
    }

    private void StartSpawn()
    {
        startSpawn = true;
    }

    void OnEnable()
    {
        Messenger.AddListener("startSpawn", StartSpawn);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("startSpawn", StartSpawn);
    }

}
