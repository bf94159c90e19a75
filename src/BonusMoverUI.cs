/*
 * Flies a UI object from its own position to an SLayout target's RectTransform over timeToMove
 * seconds, then broadcasts message and pulses the target's scale. Callers set targetS, timeToMove
 * and message, which are hidden from the Inspector, before calling Move. When effect is assigned,
 * Start adds a particle child that carries sprite, and the object turns to face its target while
 * flying.
 */
using UnityEngine;
using System.Collections;

public class BonusMoverUI : MonoBehaviour
{
    public Sprite sprite;
    [HideInInspector]
    public float timeToMove;
    public GameObject effect;
    [HideInInspector]
    public SLayout targetS;
    [HideInInspector]
    public string message;

    // Use this for initialization
    void Start()
    {
        if (effect != null)
        {
            SetParticleSystem();
        }
    }

    void SetParticleSystem()
    {
        // The particle instance is parented to this object, so it travels with it; AddSprite
        // appends sprite to the texture sheet animation frames.
        var p = Instantiate(effect, transform).GetComponent<ParticleSystem>();
        var s = p.textureSheetAnimation;
        s.AddSprite(sprite);
    }

    public void Move()
    {
        StartCoroutine(_Move());
    }

    IEnumerator _Move()
    {
        float elapsedTime = 0f;
        Vector3 startingPos = transform.position;
        Vector3 targetPos = targetS.GetComponent<RectTransform>().position;
        while (elapsedTime < timeToMove)
        {
            if (effect != null)
            {
                Vector3 moveDirection = targetPos - transform.position;
                // The object only turns when an effect exists, and turning is skipped once it sits
                // exactly on the target.
                if (moveDirection != Vector3.zero)
                {
                    float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                }
            }
            // t = elapsedTime / timeToMove runs from 0 toward 1; with timeToMove 0.5, elapsedTime
            // 0.25 gives the midpoint.
            transform.position = Vector3.Lerp(startingPos, targetPos, (elapsedTime / timeToMove));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Destroy is deferred to the end of the frame, so the broadcast and pulse below still run.
        if (effect == null)
            Destroy(gameObject);
        Messenger.Broadcast(message);
        // The second Animate is started from the last lambda of the first, so the scale goes to
        // 1.5 and then back to 1, each over 0.2.
        targetS.Animate(0.2f, () =>
        {
            targetS.scale = 1.5f;
        }, () =>
        {
            targetS.Animate(0.2f, () =>
            {
                targetS.scale = 1f;
            }, null);
        });
    }
}
