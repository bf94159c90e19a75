using System.Collections;
using UnityEngine;

/// <summary>
/// Class to break apart the player and make instances and falling grave
/// </summary>
public class PlayerDeath : MonoBehaviour
{
    public GameObject explosionPrefab;
    public GameObject grave;

    public float graveSpeed;

    public GameObject nest;

    private GameObject graveObject;

    private Vector3 contactPos;
    private GameObject collisionObject;

    #region collider
    /// <summary>
    /// Check collider and eat FireBerries object if it's active
    /// </summary>
    /// <param name="collision">Collider object setup</param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        //get collision object and it'sposition
        collisionObject = collision.gameObject;
        // Only the first contact point is used to place the nest, explosion and grave.
        contactPos = collision.contacts[0].point;

        // With nest stock left, a collision costs one nest instead of killing the player, and the
        // stock change is saved at once.
        if (PlayerGameSettings.Instance.NestAmount <= 0)
        {
            Death();
        }
        else Nest();
        
    }

    private void Nest()
    {
        Messenger.Broadcast("disableTap");
        //instantiate nest blood
        Instantiate(nest, contactPos, nest.transform.rotation);

        AudioManager.instance.PlaySound(AudioManager.instance.library.nest, transform.position);

        PlayerGameSettings.Instance.NestAmount--;
        PlayerGameSettings.Instance.SaveToDefaultPath();

        Messenger.Broadcast("updateNestIcon");
    }

    //if player hit ground
    private void Death()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.library.ground, transform.position);

        Messenger.Broadcast("disableTap");
        Messenger<float>.Broadcast("stopScrolling", 1f);
        Messenger<float>.Broadcast("stopMoving", 1f);

        //instantiate explosion, make player destroyed
        Instantiate(explosionPrefab, contactPos, explosionPrefab.transform.rotation, transform);

        //instantiate grave object
        graveObject = Instantiate(grave, transform, true);
        // The grave keeps its own spawn height and takes only the contact's x and z, then rises
        // toward the contact point in MoveGrave.
        graveObject.transform.position = new Vector3(contactPos.x, graveObject.transform.position.y, contactPos.z);


        //start coroutine to move grave
        StartCoroutine(MoveGrave());

        //eat berries
        collisionObject.GetComponent<FireBerries>().MoveBerries();
        collisionObject.SetActive(false);

        // Every shield in the scene is told to play its end animation.
        foreach(ShieldEnd shield in FindObjectsOfType<ShieldEnd>())
        {
            shield.GetComponent<Animator>().SetTrigger("shieldEnd");
        }

        AudioManager.instance.PlayMusic(AudioManager.instance.library.menuTheme, 0.5f);
    }
    #endregion

    /// <summary>
    /// Moving grave to collider point (contact point)
    /// </summary>
    private IEnumerator MoveGrave()
    {
        var shake = FindObjectOfType<CamShake>();
        shake.SavePosition();
        shake.returnToPosition = true;

        //if position of grave object is less than contact point
        while (graveObject.transform.position.y < contactPos.y)
        {
            //shake the camera
            shake.ShakeCamera(0.1f);

            //move grave
            graveObject.transform.Translate(Vector3.up * graveSpeed * Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }

        Messenger.Broadcast("showGameOver"); //after grave have reached the collision point

    }


}
