using UnityEngine;

public class PlayerMagnet : MonoBehaviour
{
    private float magnetSpeed;
    public GameObject magnet;

    //magnet wave active at start
    private void Start()
    {
        magnetSpeed = GlobalController.instance.levelSettings.magnetSpeed;

        // Each level start uses up one magnet from saved stock; with no stock this object removes
        // itself.
        if (PlayerGameSettings.Instance.MagnetAmount > 0)
        {
            PlayerGameSettings.Instance.MagnetAmount--;
            PlayerGameSettings.Instance.SaveToDefaultPath();

            Instantiate(magnet);

            Messenger.Broadcast("updateMagnetIcon");
        }
        else Destroy(gameObject);
    }


    #region collider events
    //disable ballon mover so it won't move
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Every collider entering the trigger must carry BallonMover, because GetComponent is used
        // without a null check.
        other.GetComponent<BallonMover>().enabled = false;
    }

    //move corresponding ballons to player
    private void OnTriggerStay2D(Collider2D other)
    {
        // Trigger callbacks run on the physics step, so the distance moved is scaled by the fixed
        // delta time.
        other.transform.position = Vector3.MoveTowards(other.transform.position, transform.position,
            magnetSpeed * Time.fixedDeltaTime);
    }

    //enable ballon mover so it will move
    private void OnTriggerExit2D(Collider2D other)
    {
        other.GetComponent<BallonMover>().enabled = true;
    }
    #endregion
}
