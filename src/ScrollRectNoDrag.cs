/*
 * Passes every drag and scroll event it receives on to a ScrollRect, so a child that catches
 * pointer events still moves the enclosing scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectNoDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    public ScrollRect MainScroll;

    public void Start()
    {
        // When none is set in the Inspector, GetComponentInParent checks this object first and
        // then its ancestors, and takes the nearest ScrollRect.
        if (MainScroll == null)
        {
            MainScroll = transform.GetComponentInParent<ScrollRect>();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        MainScroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        MainScroll.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        MainScroll.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData data)
    {
        MainScroll.OnScroll(data);
    }
}
