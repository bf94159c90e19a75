/*
 * Turns this pickup into a berry when the player enters its trigger. It plays a sound and spawns a
 * destruction effect under this object. It then creates a faded, non-colliding, non-moving copy of
 * bonus and hands it to the player's FireBerries. Finally it hides and disables every sprite and
 * collider under this object, so the pickup cannot be collected twice while the effect plays.
 */
using UnityEngine;

public class FireController : MonoBehaviour {

    public GameObject destructionEffect;
    public GameObject bonus;
    private GameObject bonusObject;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            AudioManager.instance.PlaySound(AudioManager.instance.library.collectBonus, transform.position);

            FireBerries fb = other.GetComponent<FireBerries>();

            Instantiate(destructionEffect, transform);

            bonusObject = Instantiate(bonus);
            bonusObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.65f);
            bonusObject.GetComponent<Collider2D>().enabled = false;
            bonusObject.GetComponent<BallonMover>().enabled = false;

            // AddPosition must run before the last slot is read, and CenterPosition must run after
            // the berry is added, because centring shifts every slot, including the new one.
            fb.AddPosition();
            bonusObject.transform.position = other.transform.position + fb.berriesPosition[fb.berriesPosition.Count - 1];

            fb.fireBerries.Add(bonusObject);

            fb.CenterPosition();

            // Each pickup restarts the timer, so the group is judged timeToCheck seconds after the
            // latest berry.
            fb.StartTimer();

            foreach(SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
            {
                sr.enabled = false;
            }

            foreach(Collider2D col in GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            
        }
    }

}
