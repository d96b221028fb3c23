/*
 * Sets MouseOver on every physics step by converting the mouse position into local coordinates of
 * the cursor canvas and testing that point against this object's 2D collider.
 */
using UnityEngine;
public class ColliderDetectMouseover : MonoBehaviour
{
    Collider2D myCollider;
    RectTransform rectTransform; 
    public bool MouseOver;
    private void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }
    private void FixedUpdate()
    {
        MouseOver = isMouseOver();
    }
    public bool isMouseOver()
    {
        Vector2 localPoint;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            Main.main.CanvasCursor.transform as RectTransform,
            Input.mousePosition,
            Main.main.CanvasCursor.worldCamera,
            out localPoint);

        // Without a collider, the result is always false.
        return myCollider && myCollider.OverlapPoint(localPoint);
    }

}
