/*
 * Resizes a RectTransform's width between MinWidth and MaxWidth by mouse drag and then animates it
 * to one of the two ends. Update polls the primary mouse button every frame with no hit test, so a
 * press anywhere starts a drag. Press runs StartDrag, hold runs UpdateDrag, release runs StopDrag,
 * and every idle frame runs UpdateSnapSize. UpdateSnapSize moves toward the end chosen by a quick
 * flick or, failing that, by the midpoint threshold, setting IsExpand as it goes. When a snap ends
 * at MinWidth or MaxWidth after the size changed, TablePage.Instance.IsScrollRectSizeUpdated is
 * set once.
 */
using UnityEngine;
using UnityEngine.Events;

public class DragExpand : MonoBehaviour
{
    public bool isDraging
    {
        get;
        private set;
    }
    public enum DragAxis
    {
        None,
        Horizontal,
        Vertical
    }
    public float SnapSpeed = 0.1f;
    public float MinWidth;
    public float MaxWidth;
    public DragAxis Direction = DragAxis.Horizontal;

    private Rect sizeAtStartDrag;
    private Vector3 startDragPos;
    private bool isExpand;
    /// <summary>
    /// The callback fires only on an actual change, so the snap methods can assign it every frame.
    /// </summary>
    public bool IsExpand { get { return isExpand; } set { if (isExpand == value) return; isExpand = value; if (onIsExpandValueChanged != null) onIsExpandValueChanged(isExpand); } }
    public UnityAction<bool> onIsExpandValueChanged;
    /// <summary>
    /// While set, any drag in progress is ended and the panel keeps snapping toward an end.
    /// </summary>
    public bool isDragExpandLocked;

    private float dragTime;
    /// <summary>
    /// Mouse offset from the drag start as a fraction of screen width and height. It is not cleared
    /// on release, so a flick keeps driving UpdateSnapSize until the target end is reached.
    /// </summary>
    private Vector3 dragDelta;

    public bool IsDisabled;

    /// <summary>
    /// Stays None until the first movement is large enough; StopDrag sets it back to None.
    /// </summary>
    public DragAxis dragAxis { get; private set; }


    private bool isSizeChangedDuringDragged;
    /// <summary>
    /// Makes the snap that lands on an end report to TablePage once. It is set by StopDrag when the
    /// drag is released already at that end, and by each snap step that changes the width.
    /// </summary>
    private bool isNeededToReportScrollRectSizeChanged;


    /// <summary>
    /// Jumps to MinWidth without changing IsExpand or the report flags.
    /// </summary>
    public void InstantClose()
    {
        var rectTransform = (RectTransform)transform;
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MinWidth);

    }

    private void OnDisable()
    {
        isSizeChangedDuringDragged = false;
        isNeededToReportScrollRectSizeChanged = false;
    }

    private void Update()
    {
        if (isDragExpandLocked)
        {
            if (isDraging)
            {
                StopDrag();
            }
            else
            {
                UpdateSnapSize();
            }

            return;
        }

        if (Input.GetMouseButton(0) && !IsDisabled)
        {
            if (!isDraging)
            {
                StartDrag();
            }
            else
            {
                UpdateDrag();
            }
        }
        else if (!Input.GetMouseButton(0) || IsDisabled)
        {
            if (isDraging)
            {
                StopDrag();
            }
            else
            {
                UpdateSnapSize();
            }
        }
    }

    private void StartDrag()
    {
        isDraging = true;
        dragTime = 0f;
        dragDelta = Vector3.zero;
        startDragPos = Input.mousePosition;
        // New widths are this start width plus the pixel offset, not accumulated frame by frame.
        sizeAtStartDrag = ((RectTransform)transform).rect;
    }

    private void StopDrag()
    {
        isDraging = false;
        dragAxis = DragAxis.None;

        RectTransform rectTransform = (RectTransform)transform;
        // A width above the midpoint will snap to max, otherwise to min. The report is armed here
        // only when the drag already left the width at that end, since a snap that still has to
        // move arms it itself.
        if (rectTransform.rect.width > SnapThreshold())
        {
            if (isSizeChangedDuringDragged)
            {
                if (rectTransform.rect.width >= MaxWidth)
                {
                    isNeededToReportScrollRectSizeChanged = true;
                }
            }
        }
        else
        {
            if (isSizeChangedDuringDragged)
            {
                if (rectTransform.rect.width <= MinWidth)
                {
                    isNeededToReportScrollRectSizeChanged = true;
                }
            }
        }

        isSizeChangedDuringDragged = false;
    }

    private void UpdateDrag()
    {
        dragDelta = DragDelta();
        dragDelta.x /= Screen.width;
        dragDelta.y /= Screen.height;
        dragTime += Time.unscaledDeltaTime;

        if (dragAxis == DragAxis.None)
        {
            // The frames before an axis is chosen do not resize.
            dragAxis = DetermineDragDirection();
            return;
        }

        // A gesture along the other axis is ignored until release.
        if (dragAxis != Direction)
        {
            return;
        }

        RectTransform.Axis axis = dragAxis == DragAxis.Vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal;
        // Resizing uses the raw pixel offset; the normalized dragDelta is only for axis and flick
        // detection.
        float delta = axis == RectTransform.Axis.Vertical ? DragDelta().y : DragDelta().x;

        if (!delta.Equals(0))
        {
            isSizeChangedDuringDragged = true;
        }

        RectTransform rectTransform = (RectTransform)transform;

        // Example: start width 300 with the mouse 120 px right, Min 200 and Max 600 gives 420; 450
        // px right clamps to 600.
        rectTransform.SetSizeWithCurrentAnchors(axis, Mathf.Clamp(sizeAtStartDrag.width + delta, MinWidth, MaxWidth));
    }

    private DragAxis DetermineDragDirection()
    {
        // 0.005 is a squared screen fraction, about 0.07 of a screen dimension, so on a 1920 px
        // wide screen a purely horizontal move needs about 136 px. Equal x and y give Vertical.
        if (dragDelta.sqrMagnitude < 0.005f)
        {
            return DragAxis.None;
        }
        else
        {
            float x = Mathf.Abs(dragDelta.x);
            float y = Mathf.Abs(dragDelta.y);

            return x > y ? DragAxis.Horizontal : DragAxis.Vertical;
        }
    }

    private int HorizontalFlickDirection()
    {
        // A flick is a horizontal move of more than 10% of the screen width within 0.5 s of
        // unscaled time. dragTime only grows during a drag, so the result stays the same after
        // release.
        if (Direction == DragAxis.Horizontal && dragTime < 0.5f && Mathf.Abs(dragDelta.x) > 0.1f)
        {
            return dragDelta.x > 0 ? 1 : -1;
        }

        return 0;
    }

    public bool IsAtMaxWidth()
    {
        RectTransform rectTransform = (RectTransform)transform;
        if (rectTransform.rect.width >= MaxWidth)
        {
            return true;
        }
        return false;
    }


    private void UpdateSnapSize()
    {
        // A flick overrides the midpoint: flicking right expands even from below the threshold.
        int flickDirection = HorizontalFlickDirection();
        if (flickDirection == 1)
        {
            SnapToMaxSize();
            if (IsAtMaxWidth())
            {
                // Clearing dragDelta ends the flick, so later frames use the threshold.
                dragDelta = Vector3.zero;
            }
            return;
        }
        else if (flickDirection == -1)
        {
            SnapToMinSize();
            if (((RectTransform)transform).rect.width <= MinWidth)
            {
                dragDelta = Vector3.zero;
            }
            return;
        }

        RectTransform rectTransform = (RectTransform)transform;
        if (rectTransform.rect.width > SnapThreshold())
        {
            SnapToMaxSize();
        }
        else
        {
            SnapToMinSize();
        }
    }

    private void SnapToMaxSize()
    {
        // Set on every call; subscribers are notified only on the first change.
        IsExpand = true;
        RectTransform rectTransform = (RectTransform)transform;
        var rect = rectTransform.rect;
        if (rect.width >= MaxWidth)
        {
            if (isNeededToReportScrollRectSizeChanged)
            {
                // The report waits until the width sits at MaxWidth, then is sent once and
                // disarmed.
                if (TablePage.Instance != null)
                {
                    TablePage.Instance.IsScrollRectSizeUpdated = true;
                }

                isNeededToReportScrollRectSizeChanged = false;
            }
            return;
        }

        isNeededToReportScrollRectSizeChanged = true;

        // Grows by one SnapDelta per frame, clamped to the range.
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Clamp(rect.width + SnapDelta(), MinWidth, MaxWidth));
        if (rect.width >= MaxWidth)
        {
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MaxWidth);
        }
    }

    private void SnapToMinSize()
    {
        IsExpand = false;
        RectTransform rectTransform = (RectTransform)transform;
        Rect rect = rectTransform.rect;
        if (rect.width <= MinWidth)
        {
            if (isNeededToReportScrollRectSizeChanged)
            {
                if (TablePage.Instance != null)
                {
                    TablePage.Instance.IsScrollRectSizeUpdated = true;
                }

                isNeededToReportScrollRectSizeChanged = false;
            }
            return;
        }

        isNeededToReportScrollRectSizeChanged = true;

        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Clamp(rect.width - SnapDelta(), MinWidth, MaxWidth));
        if (rect.width <= MinWidth)
        {
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MinWidth);
        }
    }

    private Vector3 DragDelta()
    {
        return Input.mousePosition - startDragPos;
    }

    private float SnapDelta()
    {
        // Snap speed is a fraction of screen width per second: with SnapSpeed 0.1 on a 1920 px
        // screen that is 192 px per second, about 3.2 px per frame at 60 frames per second.
        return Screen.width * SnapSpeed * Time.deltaTime;
    }

    private float SnapThreshold()
    {
        // Midpoint of the range: Min 200 and Max 600 give 400, and a width of exactly 400 snaps to
        // min.
        return MinWidth + ((MaxWidth - MinWidth) * 0.5f);
    }

    /// <summary>
    /// Jumps straight to the end without animation and without arming the TablePage report.
    /// </summary>
    public void ToExpand(bool isExpandOrNot)
    {
        IsExpand = isExpandOrNot;
        if (isExpand)
        {
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MaxWidth);
        }
        else
        {
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MinWidth);
        }
    }

    public void ResetSetting()
    {
        // Only the drag flag and flick offset are cleared; dragAxis and the report flags keep
        // their values.
        isDraging = false;
        dragDelta = new Vector3();
    }
}
