using UnityEngine;

public class PlayerShield : MonoBehaviour
{
    public GameObject shield;
    private GameObject shieldObject;
    private Collider2D col;

    //update amount and create shield at start
    private void Start()
    {
        col = GetComponent<Collider2D>();
        // The trigger stays off unless a shield is actually created.
        col.enabled = false;
        CreateShield();   
    }

    /// <summary>
    /// Update shield bounty amount and create shield object (child)
    /// </summary>
    public void CreateShield()
    {
        // A shield is only created when there is stock and no shield already exists, so one is
        // never stacked on another. If neither holds, this component removes itself.
        if(PlayerGameSettings.Instance.ShieldAmount > 0 && shieldObject == null)
        {
            PlayerGameSettings.Instance.ShieldAmount--;
            PlayerGameSettings.Instance.SaveToDefaultPath();

            Messenger.Broadcast("updateShield");

            //change player layer mask to shield to colliide with not obstacle and non block objects
            transform.parent.gameObject.layer = LayerMask.NameToLayer("ShieldedPlayer");
            //spawn shield
            shieldObject = Instantiate(shield);
            col.enabled = true;
        }
        else Destroy(this);     
    }

    /// <summary>
    /// If collide with anything - destory shield except ground
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
       //start animation of shield destroying
       if(shieldObject != null)
        shieldObject.GetComponent<Animator>().SetTrigger("shieldEnd");

        //disable all colliders of the collided object
        foreach(var col in other.GetComponents<Collider2D>())
        {
            // The struck object's colliders are disabled so it cannot hit the player again after
            // the shield absorbs the hit.
            col.enabled = false;
        }
        //change player's layer mask to original
        transform.parent.gameObject.layer = LayerMask.NameToLayer("Player");
        //disable own collider
        col.enabled = false;
        
    }

    
}
