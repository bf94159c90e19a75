/*
 * Drives the player character. Holding Jump adds upward force on each physics step and cycles flap
 * sprites faster the longer it is held, while x eases back to 0 and y stays inside the camera
 * zone. Trigger contacts on layers 9, 10, 11 and 14 choose either a hit reaction or a speed
 * potion; hits go through ObstacleHit, which removes controls, the animator and any potion and
 * switches to the DamagedPlayer layer. Recovery runs in coroutines: RespawnAnimation waits for the
 * next press, and the Delay methods called by other scripts restore controls, collider and layer.
 * The restrictMinVelocity, enableControls and respawning flags are shared across these paths.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;



public class PlayerController : MonoBehaviour
{
    public float vertForce;

    public float maxVelY;
    public float minVelY;

    public Sprite normalSprite;
    public Sprite[] flapSprite;

    public float maxFlapTime;
    public float minFlapTime;

    public float returnSpeed;

    public LayerMask obstaclesLayers;

    private float pressedTime;
    private Rigidbody2D rb;

    private bool pressed;
    [HideInInspector]
    public Animator anim;

    [HideInInspector]
    public bool enableControls = true;

    private float maxHeight;
    private float minHeight;
    private CameraMover camMov;

    private Coroutine flap;
    private SpriteRenderer rend;

    private PlayerCurveController curveController;

    [HideInInspector]
    public bool respawning = false;

    [HideInInspector]
    public bool restrictMinVelocity = true;
    private float velY;
    private Coroutine respawnCo;
    private float colRadius;

    [HideInInspector]
    public bool speeding = false;

    void Start()
    {
        curveController = GetComponent<PlayerCurveController>();
        rend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        colRadius = GetComponent<CircleCollider2D>().radius;

        camMov = FindObjectOfType<CameraMover>();

        // The height limits are half the camera zone on each side of zero.
        maxHeight = camMov.cameraZone.y / 2;
        minHeight = -maxHeight;

    }

    void Update()
    {
        if (enableControls)
        {

            //touch controls
            if (CrossPlatformInputManager.GetButton("Jump"))
            {

                pressed = true;
                // pressedTime grows while Jump is held and resets on release; Flap reads it to
                // shorten each frame.
                pressedTime += Time.deltaTime;
                
                if (flap == null)
                {
                    flap = StartCoroutine(Flap());
                }

            }
            else if (!CrossPlatformInputManager.GetButton("Jump"))
            {
                pressed = false;
                pressedTime = 0;

                // The flap sprites keep cycling after release while the player still moves up, and
                // they stop and reset once y velocity is zero or less.
                if (rb.velocity.y <= 0 && flap != null)
                {
                    StopCoroutine(flap);
                    rend.sprite = normalSprite;
                    flap = null;
                }
            }
        }

            // Runs even with controls disabled, so during hit reactions the player still drifts
            // back to x = 0 and stays clamped to the zone.
            if (transform.position.x != 0f)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(0f, transform.position.y, transform.position.z)
                    , returnSpeed * Time.deltaTime);
            }

            float yPosition = Mathf.Clamp(transform.position.y, minHeight, maxHeight);
            transform.position = new Vector2(transform.position.x, yPosition);

        
    }

    void FixedUpdate()
    {
       
        // pressed is set in Update and used here on each physics step, so the applied force
        // depends on the fixed step count rather than the frame rate.
        if (pressed)
        {
                rb.AddForce(Vector2.up * vertForce);
        }

        if (restrictMinVelocity)
        {
            // The clamp is lifted during bumps and bounces so that scripted velocities outside
            // minVelY..maxVelY are not cut off.
            velY = Mathf.Clamp(rb.velocity.y, minVelY, maxVelY);
            rb.velocity = new Vector2(rb.velocity.x, velY);
        }

        anim.SetFloat("VelocityY", rb.velocity.y);

        if (respawning)
        {
            // Zeroing after the clamp holds the player still while RespawnAnimation runs,
            // overriding any force added above.
            rb.velocity = Vector3.zero;
        }

    }


    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.layer == 9)
        {
            AudioManager.instance.PlaySound(AudioManager.instance.library.deathObstacle, transform.position);

            ObstacleHit();

            // RespawnAnimation keeps the player frozen until the next press; its handle is kept so
            // DelayStopRespawn can stop it.
            respawnCo = StartCoroutine(RespawnAnimation());

            curveController.CreateHitCruve();
        }
        else if(other.gameObject.layer == 10)
        {
            AudioManager.instance.PlaySound(AudioManager.instance.library.balZepObstacle, transform.position);

            ObstacleHit();
            restrictMinVelocity = false;

            curveController.CreateBumpCurve();

            // The obstacle's animator sits on a parent of the collider that was hit, hence
            // GetComponentInParent.
            other.GetComponentInParent<Animator>().SetTrigger("bump");

            Messenger.Broadcast("tapObstacle");

        }
        else if(other.gameObject.layer == 11)
        {
            AudioManager.instance.PlaySound(AudioManager.instance.library.fireLaserObstacle, transform.position);

            ObstacleHit();
            restrictMinVelocity = false;

            ChangeVertVelocity(-3f, 0.2f);
            ChangeRotation(-120f, 3f);

            Messenger.Broadcast("fireObstacle");
        }
        else if (other.gameObject.layer == 14)
        {
            AudioManager.instance.PlaySound(AudioManager.instance.library.collectBonus, transform.position);

            Destroy(other.gameObject);
            speeding = true;
            Messenger.Broadcast("speedPotion");
            // A new potion cancels the pending end, so the boost lasts the full time from the
            // latest pickup; CancelInvoke clears every pending Invoke on this component, and only
            // SpeedPotionEnd is invoked here.
            if (IsInvoking())
            {
                CancelInvoke();
            }
            Invoke("SpeedPotionEnd", GlobalController.instance.levelSettings.speedPotionIncreaseTime);
        }
    }

    void ObstacleHit()
    {

        // A hit ends an active potion at once and broadcasts speedPotionEnd, so moving objects
        // drop back to their base speed.
        if (speeding)
        {
            if (IsInvoking())
            {
                CancelInvoke();
            }
            SpeedPotionEnd();
        }

        if(flap != null)
        {
            StopCoroutine(flap);
        }

        flap = null;
		anim.enabled = false;
        pressed = false;
        enableControls = false;

        gameObject.layer = LayerMask.NameToLayer("DamagedPlayer");
    }

    void SpeedPotionEnd()
    {
        speeding = false;
        Messenger.Broadcast("speedPotionEnd");
    }

    IEnumerator Flap()
    {
        for(int i = 0; i < flapSprite.Length; i++)
        {
            rend.sprite = flapSprite[i];

            // Frame time shrinks by a third of the time held, e.g. maxFlapTime 0.3 held for 0.3 s
            // gives 0.2, then it is clamped to minFlapTime..maxFlapTime.
            float flaptime = maxFlapTime - pressedTime / 3;
            flaptime = Mathf.Clamp(flaptime, minFlapTime, maxFlapTime);
            yield return new WaitForSeconds(flaptime);
        }
        // After the last sprite a new Flap is started and stored in flap, so StopCoroutine(flap)
        // in Update targets the loop that is currently running.
        yield return flap = StartCoroutine(Flap());
    }

    IEnumerator RespawnAnimation()
    {
        // pressed stays false while controls are disabled, so this loops until controls are
        // re-enabled and Jump is pressed, or until DelayStopRespawn stops it.
        while (!pressed)
        {
            respawning = true;
            for (int i = 0; i < flapSprite.Length; i++)
            {
                rend.sprite = flapSprite[i];
                // Each respawn frame waits a third of minFlapTime plus maxFlapTime, e.g. 0.1 and
                // 0.2 give 0.1 s.
                yield return new WaitForSeconds((minFlapTime + maxFlapTime) / 3);
            }

            yield return new WaitForEndOfFrame();

        }

        respawning = false;
		anim.enabled = true;
        gameObject.layer = LayerMask.NameToLayer("Player");

    }

    IEnumerator _ChangeVertVelocity(float end, float duration)
    {
        float elapsed = 0f;
        float velocityY = rb.velocity.y;
        while (elapsed < duration)
        {
            // Lerps from the current value each frame, so the approach speeds up as elapsed nears
            // duration; the assignment after the loop lands exactly on end.
            velocityY = Mathf.Lerp(velocityY, end, elapsed / duration);
            rb.velocity = new Vector3(rb.velocity.x, velocityY);
            elapsed += Time.deltaTime;
            yield return null;
        }

        velocityY = end;
        rb.velocity = new Vector3(rb.velocity.x, velocityY);
    }

    public void ChangeVertVelocity(float end, float duration)
    {
        StartCoroutine(_ChangeVertVelocity(end, duration));
    }

    IEnumerator _ChangeRotation(float end, float duration)
    {
        float elapsed = 0f;
        float rotZ = transform.rotation.eulerAngles.z;
        while (elapsed < duration)
        {
            // rotZ starts from eulerAngles, which reports 0 to 360, and is eased toward end from
            // there.
            rotZ = Mathf.Lerp(rotZ, end, elapsed / duration);
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotZ);
            elapsed += Time.deltaTime;
            yield return null;
        }

        rotZ = end;
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotZ);
    }
    public void ChangeRotation(float end, float duration)
    {
        StartCoroutine(_ChangeRotation(end, duration));
    }

    IEnumerator _DelayEnableControls(float delay)
    {
        yield return new WaitForSeconds(delay);
        anim.enabled = true;
        enableControls = true;
    }
    public void DelayEnableControls(float delay)
    {
        StartCoroutine(_DelayEnableControls(delay));

    }
    IEnumerator _DelayStopRespawn(float f)
    {
        yield return new WaitForSeconds(f);
        // Requires respawnCo to have been set by a layer 9 hit; it then forces the same end state
        // that RespawnAnimation reaches when it exits by itself.
        StopCoroutine(respawnCo);

        respawning = false;
		anim.enabled = true;
        gameObject.layer = LayerMask.NameToLayer("Player");
    }
    public void DelayStopRespawn(float f)
    {
        StartCoroutine(_DelayStopRespawn(f));
    }
    IEnumerator _DelayEnableCollider(float f)
    {
        yield return new WaitForSeconds(f);
        restrictMinVelocity = true;
        // The collider stays off until nothing on obstaclesLayers lies within the collider radius
        // plus 0.2, so the player does not re-trigger an obstacle it is still overlapping.
        while (Physics2D.OverlapCircle(transform.position, colRadius + 0.2f, obstaclesLayers))
        {
            yield return null;
        }

            GetComponent<Collider2D>().enabled = true;
            gameObject.layer = LayerMask.NameToLayer("Player");
    }
    public void DelayEnableCollider(float f)
    {
        StartCoroutine(_DelayEnableCollider(f));
    }

    public void CreateStartCurve()
    {
        // Forwards to the PlayerSetAndAnim found in the scene.
        FindObjectOfType<PlayerSetAndAnim>().CreateStartCurve();
    }
}
