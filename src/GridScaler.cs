/*
 * Makes square cells a third of the parent's width minus one horizontal spacing; width 330 and
 * spacing 30 give 100x100, set once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridScaler : MonoBehaviour
{
    GridLayoutGroup grid;
    float panelWidth;

    void Start()
    {
        grid = GetComponent<GridLayoutGroup>();
        panelWidth = transform.parent.GetComponent<RectTransform>().rect.width;
        grid.cellSize = new Vector2((panelWidth - grid.spacing.x) / 3, (panelWidth - grid.spacing.x) / 3);
    }
}
