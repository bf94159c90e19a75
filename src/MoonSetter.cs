/*
 * Places this object once, 3 units left of the viewport's right edge and 1.5 below the top of the
 * CameraMover's cameraZone.
 */
using UnityEngine;

public class MoonSetter : MonoBehaviour
{
    private CameraMover camMov;
    void Start()
    {
        camMov = Camera.main.GetComponent<CameraMover>();
        transform.position = new Vector3(Camera.main.ViewportToWorldPoint(Vector3.one).x - 3f, camMov.cameraZone.y / 2 - 1.5f, 0);
    }
}
