/*
 * Tracks a single pointer press on a UI element and classifies it. On pointer down, a coroutine
 * started on the current EventSystem polls every frame. Letting go of the mouse button raises
 * OnUnpress, and moving more than 20 pixels raises OnMoveOut. Holding past 0.2 seconds raises
 * OnLongPress, then OnRelease once the button comes up. OnPress fires at the start of each press.
 * ForceLongPressOnce pushes the tracked press straight into the long-press branch, and
 * CancelLongPress stops the coroutine. pressing is non-null only while a press is being tracked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/* Usage - drag this class to a GameObject that has Button component. */
public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler
{
    private const float MOUSE_MOVE_THRESHOLD = 20f;
    private const float DURATION_THRESHOLD = 0.2f;

    private bool isLongPressTriggered = false;
    private Vector3 clickPosition;
    private bool isForceLongPressOnce = false;

    private IEnumerator pressing;



    private readonly UnityEvent onLongPress = new UnityEvent();
    private readonly UnityEvent onRelease = new UnityEvent();
    private readonly UnityEvent onMoveOut = new UnityEvent();
    private readonly UnityEvent onPress = new UnityEvent();
    private readonly UnityEvent onUnpress = new UnityEvent();

    public UnityEvent OnLongPress
    {
        get
        {
            return onLongPress;
        }
    }

    public UnityEvent OnRelease
    {
        get
        {
            return onRelease;
        }
    }

    public UnityEvent OnMoveOut
    {
        get
        {
            return onMoveOut;
        }
    }

    public UnityEvent OnPress
    {
        get
        {
            return onPress;
        }
    }

    public UnityEvent OnUnpress
    {
        get
        {
            return onUnpress;
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        clickPosition = Input.mousePosition;
        isForceLongPressOnce = false;
        isLongPressTriggered = false;
        pressing = _LongPress();
        // The coroutine runs on the EventSystem rather than on this object, so CancelLongPress
        // must stop it there as well.
        EventSystem.current.StartCoroutine(pressing);
    }

    private bool PointerMoved()
    {
        return Vector3.Distance(clickPosition, Input.mousePosition) > MOUSE_MOVE_THRESHOLD;
    }

    public void ForceLongPressOnce()
    {
        if (pressing == null)
        {
            Debug.LogWarning("LongPressEventTrigger: cannot ForceLongPressOnce() because user is not pressing right now.");
            return;
        }
        isForceLongPressOnce = true;
    }
    
    private IEnumerator _LongPress()
    {
        onPress.Invoke();
        // Starting at minus deltaTime cancels the increment made in the same frame as the press,
        // so timing counts from the next frame.
        float duration = -Time.deltaTime;
        while (true)
        {
            if (!Input.GetMouseButton(0) && !isForceLongPressOnce)
            {
                onUnpress.Invoke();
                CancelLongPress();
                pressing = null;
                yield break;
            }

            // Movement is measured from the position recorded at pointer down, in screen pixels.
            if (PointerMoved() && !isForceLongPressOnce)
            {
                onMoveOut.Invoke();
                CancelLongPress();
                pressing = null;
                yield break;
            }

            duration += Time.deltaTime;
            // With 0.03 s frames, the long press fires on the seventh frame after the press,
            // because 0.21 > 0.2.
            if (duration > DURATION_THRESHOLD || isForceLongPressOnce)
            {
                isForceLongPressOnce = false;
                isLongPressTriggered = true;
                onLongPress.Invoke();
                // Once the long press has fired, only releasing the button ends tracking; pointer
                // movement is ignored.
                while (Input.GetMouseButton(0))
                {
                    yield return null;
                }
                OnRelease.Invoke();
                isLongPressTriggered = false;
                pressing = null;
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// When no press is tracked, this only clears the force flag.
    /// </summary>
    public void CancelLongPress()
    {
        isForceLongPressOnce = false;
        if (pressing == null)
            return;

        EventSystem.current.StopCoroutine(pressing);
        pressing = null;
    }
}
