/*
 * Moves its object each frame at a horizontal speed taken from the level settings plus a random
 * vertical drift. It destroys the object once it passes 4 units beyond the left edge, or beyond
 * the top or bottom of the camera zone. Horizontal speed follows Messenger events: the
 * speed-potion events switch between the normal and boosted value, and the stop and start events
 * ease it to zero or back over a given duration. Listeners are added in OnEnable and removed in
 * OnDisable, so a disabled object gets no events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallonMover : MonoBehaviour {

    public float minVertSpeed;
    public float maxVertSpeed;

    private float horSpeed;
    private float vertSpeed;

    private float maxY;
    private float minY;
    private float leftEdgeOfScreen;

    private float increaseSpeed;
    private float speed;

    private bool stopMove = false;

    private PlayerController playerCon;

    void Start()
    {
        StartMethod();
    }

    /// <summary>
    /// Runs from both Start and OnEnable, re-reading settings and picking a new random vertical
    /// speed; an object spawned while the player has a speed potion starts at the boosted speed.
    /// </summary>
    void StartMethod()
    {
        playerCon = FindObjectOfType<PlayerController>();
        horSpeed = GlobalController.instance.levelSettings.objectHorSpeed;

        increaseSpeed = horSpeed + GlobalController.instance.levelSettings.speedPotionIncreaseSpeed;
        if (!playerCon.speeding)
        {
            speed = horSpeed;
        }
        else
        {
            speed = increaseSpeed;
        }


        vertSpeed = Random.Range(minVertSpeed, maxVertSpeed);
        // The vertical bounds are half the camera zone height on each side of zero, e.g. a zone
        // height of 10 gives -5 to 5.
        maxY = FindObjectOfType<CameraMover>().cameraZone.y / 2;
        minY = -maxY;
        leftEdgeOfScreen = -GlobalController.instance.levelSettings.playerOffset;
    }

    void Update()
    {
        if (!stopMove)
        {
            transform.Translate(new Vector3(speed * Time.deltaTime, vertSpeed * Time.deltaTime, 0));
        }

        // The 4-unit margin lets the object leave the view before it is destroyed; there is no
        // check against the right edge.
        if (transform.position.x < leftEdgeOfScreen - 4f || transform.position.y > maxY + 4f || transform.position.y < minY - 4f)
        {
            Destroy(gameObject);
        }
    }

    void IncreaseSpeed()
    {
        speed = increaseSpeed;
    }

    void SpeedPotionEnd()
    {
        speed = horSpeed;
    }

    void StopMoving(float duration)
    {
        ChangeSpeed(0f, duration);
    }
    
    void StartMoving(float duration)
    {
        // Returns to horSpeed, not the boosted speed, even while a potion is active.
        ChangeSpeed(horSpeed, duration);
    }

    void ChangeSpeed(float end, float duration)
    {
        // Stopping running coroutines first means a new stop or start cancels any ramp in
        // progress, so two ramps never write to speed at once.
        StopAllCoroutines();
        StartCoroutine(_ChangeSpeed(end, duration));
    }

    IEnumerator _ChangeSpeed(float end, float duration)
    {
        float elapsed = 0f;

        while(elapsed < duration)
        {
            // Lerps from the current speed rather than the starting one, so each frame closes a
            // growing fraction of the remaining gap; a zero duration skips the loop and sets end
            // at once.
            speed = Mathf.Lerp(speed, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        speed = end;
    }

    void OnEnable()
    {
        StartMethod();
        Messenger.AddListener("speedPotion", IncreaseSpeed);
        Messenger.AddListener("speedPotionEnd", SpeedPotionEnd);
        Messenger<float>.AddListener("stopMoving", StopMoving);
        Messenger<float>.AddListener("startMoving", StartMoving);
    }


    void OnDisable()
    {
        Messenger.RemoveListener("speedPotion", IncreaseSpeed);
        Messenger.RemoveListener("speedPotionEnd", SpeedPotionEnd);
        Messenger<float>.RemoveListener("stopMoving", StopMoving);
        Messenger<float>.RemoveListener("startMoving", StartMoving);
    }

}
