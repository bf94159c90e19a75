/*
 * When the player collides with it, plays the hit animation and bounces the player. The player's
 * collider is turned off, its velocity is zeroed and eased up to 7 over 0.4 seconds, and its
 * controls and collider come back after 0.4 seconds.
 */
using UnityEngine;

public class Nest : MonoBehaviour {

    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            anim.SetTrigger("hit");
			other.gameObject.GetComponent<Collider2D>().enabled = false;
            other.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            // Lifting the clamp lets the bounce exceed maxVelY; DelayEnableCollider turns the
            // clamp back on.
            other.gameObject.GetComponent<PlayerController>().restrictMinVelocity = false;
            other.gameObject.GetComponent<PlayerController>().ChangeVertVelocity(7f, 0.4f);
            other.gameObject.GetComponent<PlayerController>().DelayEnableCollider(0.4f);
            other.gameObject.GetComponent<PlayerController>().DelayEnableControls(0.4f);
        }
    }

    public void DestroyNest()
    {
        Destroy(gameObject);
    }
}
