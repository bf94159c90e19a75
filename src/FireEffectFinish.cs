/*
 * When its particle system stops, destroys the parent object if there is one, otherwise this
 * object.
 */
using UnityEngine;

public class FireEffectFinish : MonoBehaviour
{
    void OnParticleSystemStopped()
    {
        if (transform.parent != null)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
