/*
 * A collectible bonus that cycles through its sprites until the Player touches it. On contact it
 * plays a sound, hides itself, and flies a particle effect to a HUD counter. targetType selects
 * GameMenu's featherS or berryS as the counter. On arrival it broadcasts addFeather or addBerry
 * and pulses the counter's scale. It destroys itself only after the pulse ends. MoveBonus can also
 * be called directly to collect it without a touch.
 */
using UnityEngine;
using System.Collections;

public class bonusEffect : MonoBehaviour
{

    public Sprite[] sprites;
    public float frameTime;
    public float timeToMove;
    public GameObject effect;
    public TargetType targetType;
    /// <summary>
    /// Chooses both the HUD target in FindTarget and the message broadcast when the flight ends.
    /// </summary>
    public enum TargetType
    {
        feather,
        star
    }
    private SLayout target;
    private Vector3 targetPosition;
    private SpriteRenderer rend;

    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
        StartCoroutine(Animate());
    }

    public void FindTarget()
    {
        switch (targetType)
        {
            case TargetType.feather:
                target = FindObjectOfType<GameMenu>().featherS;
                break;
            case TargetType.star:
                target = FindObjectOfType<GameMenu>().berryS;
                break;
        }
    }

    /// <summary>
    /// Loops forever while there are sprites. Each pass shows every sprite for frameTime seconds,
    /// then the next pass begins.
    /// </summary>
    IEnumerator Animate()
    {
        while (sprites.Length > 0)
        {
            for(int i = 0; i < sprites.Length; i++)
            {
                rend.sprite = sprites[i];
                yield return new WaitForSeconds(frameTime);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The Player check is by tag; any object with that tag collects the bonus.
        if(other.gameObject.tag == "Player")
        {
            AudioManager.instance.PlaySound(AudioManager.instance.library.collectBonus, transform.position);
            MoveBonus();
        }
    }

    public void MoveBonus()
    {
        // Colliders are disabled first so the pickup can't fire again mid-flight; the renderer and
        // BallonMover are turned off so only the particle effect is seen moving.
        GetComponentInChildren<BoxCollider2D>().enabled = false;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<BallonMover>().enabled = false;
        SetParticleSystem();
        StartCoroutine(Move());
    }

    void SetParticleSystem()
    {
        var p = Instantiate(effect, transform).GetComponent<ParticleSystem>();
        var s = p.textureSheetAnimation;
        // Every animation frame is added to the particles so they show the same sprites.
        for (int i = 0; i < sprites.Length; i++)
        {
            s.AddSprite(sprites[i]);
        }
    }

    IEnumerator Move()
    {
        // The target is looked up only at collection time, so a GameMenu must exist then.
        FindTarget();
        Camera cam = Camera.main;
        float elapsedTime = 0f;
        Vector3 startingPos = transform.position;
        RectTransform targetRect = target.GetComponent<RectTransform>();
        while (elapsedTime < timeToMove)
        {
            // The target point is recomputed each frame, so the flight follows the counter as the
            // camera moves.
            targetPosition = cam.ScreenToWorldPoint(targetRect.position);
            Vector3 moveDirection = targetPosition - transform.position;
            if (moveDirection != Vector3.zero)
            {
                float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
            // Interpolates from the fixed start toward the current target; with timeToMove 1 and
            // elapsed 0.25 it sits a quarter of the way.
            transform.position = Vector3.Lerp(startingPos, targetPosition, (elapsedTime / timeToMove));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        switch (targetType)
        {
            case TargetType.feather:
                Messenger.Broadcast("addFeather");
                break;
            case TargetType.star:
                Messenger.Broadcast("addBerry");
                break;
        }
        // A pulse still running from an earlier bonus is cancelled so this one starts afresh.
        if (target.isAnimating)
            target.CancelAnimations();
        target.Animate(0.2f, () =>
        {
            target.scale = 1.5f;
        }, () =>
                {
                    target.Animate(0.2f, () =>
                    {
                        target.scale = 1f;
                    }, () =>
                    {
                        // Destroying here keeps the object, and this coroutine, alive until the
                        // pulse finishes.
                        Destroy(gameObject);
                    });
                }
        );
    }
}
