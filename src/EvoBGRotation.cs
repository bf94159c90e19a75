using UnityEngine;

public class EvoBGRotation : MonoBehaviour
{
    public float speed;
    private RectTransform rect;

    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // speed is in degrees per second about z and does not depend on frame rate.
        rect.Rotate(0, 0, speed * Time.deltaTime);
    }
}
