using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using BansheeGz.BGSpline.Components;

//player's setup and animation at start
public class PlayerSetAndAnim : MonoBehaviour
{
    public Animator startAnim; //start animation

    //canvas objects
    [Header("Canvas Setup")]
    public GameObject pointsCanvas;
    public GameObject iconsCanvas;
    public SLayout logo;
    public SLayout start;
    public SLayout info;

    //camera setup
    [Header("Camera setup")]
    public CameraMover camMover;
    public float offsetFromPlayer;
    public float startOrtSize;
    public float animSpeed;

    //player objects
    [Header("Player Setup")]
    public GameObject startJumpCurve;
    public AnimationCurve curveSpeed;
    public float timeToBreathe;
    public RuntimeAnimatorController gameAnimation;
    public Sprite level1NormalSprite;
    public Sprite[] level1FlapSprite;
    public Sprite level2NormalSprite;
    public Sprite[] level2FlapSprite;
    public Sprite level3NormalSprite;
    public Sprite[] level3FlapSprite;
    public Sprite level4NormalSprite;
    public Sprite[] level4FlapSprite;
    public Sprite level5NormalSprite;
    public Sprite[] level5FlapSprite;
    public PlayerController playerCon;
    public Animator anim;
      
    private GameObject curve;
    private bool firstPress;

    //default camera mover's setup
    private float camMoverSpeed;
    private float camMoverFreeZoneSpeed;
    private float camMoverSizeChangeSpeed;
    

    //default setup
    private void Start()
    {
        //disable controls
        playerCon.enableControls = false;

        // A tiny duration is used in place of zero to halt scrolling and movement almost at once
        // before the intro.
        Messenger<float>.Broadcast("stopScrolling",0.0001f);
        Messenger<float>.Broadcast("stopMoving", 0.0001f);
        
        SetSpritesAndAnim();

        //disable canvas except settings
        pointsCanvas.SetActive(false);
        iconsCanvas.SetActive(false);

        //caching camera mover's variables
        camMoverSpeed = camMover.speed;
        camMoverFreeZoneSpeed = camMover.freeZoneSpeed;
        camMoverSizeChangeSpeed = camMover.sizeChangeSpeed;

        //change them to custom
        camMover.enabled = false;
        // The camera settings are cached before being replaced with the intro speed, and they are
        // restored after the jump wait.
        camMover.speed = animSpeed; //cust
        camMover.freeZoneSpeed = animSpeed; //cust
        camMover.sizeChangeSpeed = animSpeed; //cust

        //camera setup (orthographic size and position)
        Camera.main.orthographicSize = startOrtSize;
        // The camera is shifted right by its half-width minus the offset, so the player sits
        // offsetFromPlayer in from the left edge.
        Camera.main.transform.position = new Vector3(playerCon.transform.position.x + (startOrtSize * Camera.main.aspect - offsetFromPlayer),
            Camera.main.transform.position.y, -10);


        //set logo invisible and fade gradually
        logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, 0);
        start.color = new Color(start.color.r, start.color.g, start.color.b, 0);
        logo.Animate(7f, () => 
        logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, 1f));
        start.Animate(7f, () =>
        start.color = new Color(start.color.r, start.color.g, start.color.b, 1f));
    }

    //wait for first input
    private void Update()
    {
        // firstPress makes only the first Jump press start the intro.
        if (CrossPlatformInputManager.GetButtonDown("Jump") && !firstPress)
        {
            //start anim of set up and create curve controlled anim
            StartCoroutine(_StartJump(timeToBreathe));
            firstPress = true;
        }
    }

    private void SetSpritesAndAnim()
    {
       
        // Levels outside 1 to 5 leave the sprites and animator trigger unchanged.
        switch (PlayerGameSettings.Instance.PlayerLevel)
        {
            case 1:
                playerCon.normalSprite = level1NormalSprite;
                playerCon.flapSprite = level1FlapSprite;
                anim.SetTrigger("level1");
                break;
            case 2:
                playerCon.normalSprite = level2NormalSprite;
                playerCon.flapSprite = level2FlapSprite;
                anim.SetTrigger("level2");
                break;
            case 3:
                playerCon.normalSprite = level3NormalSprite;
                playerCon.flapSprite = level3FlapSprite;
                anim.SetTrigger("level3");
                break;
            case 4:
                playerCon.normalSprite = level4NormalSprite;
                playerCon.flapSprite = level4FlapSprite;
                anim.SetTrigger("level4");
                break;
            case 5:
                playerCon.normalSprite = level5NormalSprite;
                playerCon.flapSprite = level5FlapSprite;
                anim.SetTrigger("level5");
                break;
        }
        
        
    }

    #region curve animation
    IEnumerator _StartJump(float time)
    {
        camMover.enabled = true; //enable camera
        AudioManager.instance.PlayMusic(AudioManager.instance.library.mainTheme, time);

        SLayout[] iconSLayout = iconsCanvas.GetComponentsInChildren<SLayout>();
        SLayout[] pointSLayout = pointsCanvas.GetComponentsInChildren<SLayout>();
        

        //set canvas icons invisible
        foreach (var slayout in iconSLayout)
        {
            slayout.color = new Color(1, 1, 1, 0);
        }
        //set canvas points invisible
        foreach (var slayout in pointSLayout)
        {
            slayout.color = new Color(1, 1, 1, 0);
        }

        //activate canvases and start invisible
        iconsCanvas.SetActive(true);
        pointsCanvas.SetActive(true);

        // The children are queried again after the canvases are activated, since components on
        // inactive children are not returned.
        iconSLayout = iconsCanvas.GetComponentsInChildren<SLayout>();
        pointSLayout = pointsCanvas.GetComponentsInChildren<SLayout>();
        
        //set active and start color alhpa from 0 to 255 
        foreach (var layout in iconSLayout)
        {
            layout.Animate(time, () => layout.color = Color.white);
        }
        foreach (var layout in pointSLayout)
        {
            layout.Animate(time, () => layout.color = Color.white);
        }


        // The running fade-in is cancelled before the fade-out starts.
        if(start.isAnimating)
            start.CancelAnimations();
        //make start text gone
        start.Animate(time, () => 
        start.color = new Color(start.color.r, start.color.g, start.color.b, 0));

        if (logo.isAnimating)
            logo.CancelAnimations();
        //make logo text invisible
        logo.Animate(time, () =>
        logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, 0));

        //fade info
        info.Animate(time, () => info.color = new Color(1,1,1,0), () => info.gameObject.SetActive(false));

        startAnim.SetTrigger("start");
        
        //wait for some sec and move to next phase
        yield return new WaitForSeconds(time);

        //setup camera movement
        camMover.speed = camMoverSpeed;
        camMover.freeZoneSpeed = camMoverFreeZoneSpeed;
        camMover.sizeChangeSpeed = camMoverSizeChangeSpeed;

        //setup animator for free falling before curve
        anim.SetTrigger("start");

        GetComponent<AdsScriptAppodeal>().HideBanner();//hide banner
    }
    

    /// <summary>
    /// Start movement. Called with animation event
    /// </summary>
    public void StartMovement()
    {
        Messenger.Broadcast("startSpawn");
        Messenger.Broadcast("startScreenFinished");
        Messenger<float>.Broadcast("restoreScroll", 2f);
        Messenger<float>.Broadcast("startMoving", 2f);
    }

    /// <summary>
    /// Create curve after free falling. Called with animation event 
    /// </summary>
    public void CreateStartCurve()
    {
        StartMovement();

        //create curve, change speed by animation curve
        //set translate component to move player
        curve = Instantiate(startJumpCurve, 
            playerCon.transform.position, Quaternion.identity);
        StartCoroutine(changeCurveSpeed());
        curve.GetComponent<BGCcCursorObjectTranslate>().ObjectToManipulate
            = playerCon.transform;

        //subscribe to curve events
        curve.GetComponent<BGCcCursorChangeLinear>().PointReached 
            += CurveEvents;
    }

    /// <summary>
    /// Control curve speed with AnimationCurve
    /// </summary>
    /// <returns></returns>
    IEnumerator changeCurveSpeed()
    {
        float time = 0;
        // The speed curve is sampled over t from 0 to 1, which takes about one second of scaled
        // time, and the loop ends early if the curve is destroyed.
        while(time < 1 && curve != null)
        {
            curve.GetComponent<BGCcCursorChangeLinear>().Speed = curveSpeed.Evaluate(time);
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Change animator for gameplay,
    /// set player's sprite (in flying mode), enable controls and disable this script
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CurveEvents(object sender, System.EventArgs e)
    {
        // The player stays kinematic during the scripted curve, and physics takes over only when
        // the curve ends.
        playerCon.GetComponent<Rigidbody2D>().isKinematic = false;

        anim.StopPlayback();
        playerCon.GetComponent<SpriteRenderer>().sprite = playerCon.flapSprite[1];
        anim.runtimeAnimatorController = gameAnimation;
        anim.StartPlayback();

        //turn on controls
        playerCon.enableControls = true;

        //stop camMover lerping size
        camMover.stopLerpSize = true;

        // Turning this component off stops Update from polling for input.
        this.enabled = false;

        //destroy curve
        Destroy(curve);
    }
    #endregion
}
