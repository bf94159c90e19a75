/*
 * Raises this RectTransform by one local unit once, at Start.
 */
using UnityEngine;

public class CanvasMover : MonoBehaviour
{
    void Start()
    {
        var rect = GetComponent<RectTransform>();
        rect.localPosition += Vector3.up;
    }


}
