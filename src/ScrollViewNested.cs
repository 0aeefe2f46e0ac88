using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A ScrollRect inside another scroll view. A drag that starts mostly along the axis this view does
/// not scroll goes to the parent hierarchy instead, so a vertical list can sit on a horizontal pager.
/// </summary>
public class ScrollViewNested : ScrollRect
{
    private bool routeToParent;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        bool mostlyHorizontal = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
        routeToParent = transform.parent != null && (mostlyHorizontal ? !horizontal : !vertical);

        if (routeToParent)
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.beginDragHandler);
        else
            base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (routeToParent)
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.dragHandler);
        else
            base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (routeToParent)
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.endDragHandler);
        else
            base.OnEndDrag(eventData);
        routeToParent = false;
    }
}
