/*
 * Shakes a transform, the object's own by default, by easing it each frame toward random x/y
 * jitter while shaketrue is set. The z coordinate stays at the saved resting position. When the
 * time runs out, the shake stops. If returnToPosition is set, the transform then eases back to
 * that saved resting point. ShakeCamera starts a shake and SavePosition moves the resting point.
 */
using UnityEngine;

public class CamShake : MonoBehaviour
{
    public float shakeAmount = 0.7f;
    public Transform camTransform;
    private Vector3 originalPosition;
    public float shakeDuration;
    public bool shaketrue;
    private float originalShakeDuration;
    public bool returnToPosition;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = transform;
        }

        // Read from camTransform, the transform that is shaken. SavePosition re-reads it.
        originalPosition = camTransform.position;
    }

    void OnEnable()
    {
        // Keeps the Inspector duration so a finished shake can restore it.
        originalShakeDuration = shakeDuration;
    }

    void Update()
    {
        if (shaketrue)
        {

            if (shakeDuration > 0)
            {                
                // Moves Time.deltaTime*3 of the way toward a point up to shakeAmount away on x and
                // y, using separate random samples for each axis.
                camTransform.position = Vector3.Lerp(camTransform.position, new Vector3(camTransform.position.x + Random.insideUnitSphere.x * shakeAmount,
                    camTransform.position.y + Random.insideUnitSphere.y * shakeAmount, originalPosition.z), Time.deltaTime * 3);

                shakeDuration -= Time.deltaTime;
            }

            else
            {
                shakeDuration = originalShakeDuration;                
                shaketrue = false;
            }

        }
        else if (camTransform.position != originalPosition && returnToPosition)
        {
            // Eases back by the same factor each frame, so it approaches the resting position
            // without snapping to it.
            camTransform.position = Vector3.Lerp(camTransform.position, originalPosition, Time.deltaTime * 3);
        }
    }

    public void ShakeCamera(float _shakeDuration)
    {
        shaketrue = true;
        shakeDuration = _shakeDuration;
    }

    public void SavePosition()
    {
        originalPosition = camTransform.position;
    }
}
