/*
 * Extends ScrollRect so other code can hook begin-drag, drag and end-drag by assigning callbacks.
 * Each override runs the base ScrollRect handling first, so a callback sees the scroll state
 * already updated for that event, then invokes the callback only when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollRectListenable : ScrollRect
{
    //Can listen for scroll rect events like onDrag, onBeginDrag and onEndDrag
    public UnityAction<PointerEventData> onBeginDragCallback;
    public UnityAction<PointerEventData> onDragCallback;
    public UnityAction<PointerEventData> onEndDragCallback;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (onBeginDragCallback != null)
            onBeginDragCallback(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (onDragCallback != null)
            onDragCallback(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (onEndDragCallback != null)
            onEndDragCallback(eventData);
    }



}
