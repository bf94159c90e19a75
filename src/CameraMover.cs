/*
 * Follows the Player-tagged object vertically and eases the camera's x toward an offset taken from
 * the visible width, keeping y inside cameraZone. The orthographic size grows as the camera nears
 * the zone's centre and shrinks near its edges, clamped to minSize..maxSize. While the player is
 * inactive, the camera only clamps y and keeps its size.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    private float offset;
    public Vector2 freeZone;
    public float freeZoneSpeed;
    public float speed;
    public Vector2 cameraZone;
    public float minSize;
    public float maxSize;
    public float sizeChangeSpeed;
    private Transform player;
    private Vector3 startPos;
    private float posY;
    private float minY;
    private float maxY;
    private float aspect;
    private float ortSize;
    private float playerOffset;
    private Camera cam;
    [HideInInspector]
    public bool stopLerpSize;



    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        startPos = transform.position;
        aspect = Camera.main.aspect;
        cam = GetComponent<Camera>();
        playerOffset = GlobalController.instance.levelSettings.playerOffset;
        // Keeps the camera centre at least minSize inside the zone's half-height; cameraZone.y 20
        // and minSize 4 give -6..6.
        minY = -cameraZone.y / 2 + minSize;
        maxY = cameraZone.y / 2 - minSize;
        ChangeSize();
    }

    void LateUpdate()
    {
        posY = transform.position.y;
        // Half the target view width (ortSize is a half-height) minus playerOffset; ortSize comes
        // from the previous ChangeSize call.
        offset = ortSize * aspect - playerOffset;

        if (player.gameObject.activeInHierarchy)
        {
            Lerping();
            ChangeSize();
        }
        else
        {
            posY = Mathf.Clamp(transform.position.y, minY, maxY);
            transform.position = new Vector3(transform.position.x, posY, startPos.z);
        }
    }

    void ChangeSize()
    {
        // ortSize is the distance from camera y to the nearer zone edge; with cameraZone.y 20, y 3
        // gives 7 and y -3 also gives 7.
        if (transform.position.y > 0)
        {
            ortSize = Mathf.Abs(-transform.position.y + cameraZone.y / 2);
        }
        else
        {
            ortSize = Mathf.Abs(-transform.position.y - cameraZone.y / 2);
        }
        ortSize = Mathf.Clamp(ortSize, minSize, maxSize);
        // stopLerpSize snaps the size instead of easing it.
        if (!stopLerpSize)
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, ortSize, sizeChangeSpeed * Time.deltaTime);
        else
            cam.orthographicSize = ortSize;
    }

    void Lerping()
    {
        // Inside the freeZone band the camera follows at freeZoneSpeed, outside it at speed.
        if (player.position.y <= transform.position.y + freeZone.y / 2 && player.position.y >= transform.position.y - freeZone.y / 2)
            posY = Mathf.Lerp(posY, player.position.y, freeZoneSpeed * Time.deltaTime);
        else
        {
            if (player.position.y != transform.position.y)
                posY = Mathf.Lerp(posY, player.position.y, speed * Time.deltaTime);
        }
        posY = Mathf.Clamp(posY, minY, maxY);
        // x eases toward offset regardless of the player's x.
        float x = Mathf.Lerp(transform.position.x, offset, speed * Time.deltaTime);
        transform.position = new Vector3(x, posY, startPos.z);
    }

    void OnDrawGizmosSelected()
    {
        // White box is freeZone, red box is cameraZone, both centred on the camera.
        Gizmos.DrawWireCube(transform.position, freeZone);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, cameraZone);
    }
}
