/*
 * Exposes drop, pointer enter, click, down and up on this object as UnityEvents, so listeners can
 * be added through the read-only properties without implementing the event interfaces themselves.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// RequireComponent makes Unity add a LongPressEventTrigger alongside this component when it is
/// added in the editor, so long presses are handled on the same object.
/// </summary>
[RequireComponent(typeof(LongPressEventTrigger))]
public class PlayerNode : MonoBehaviour,
    IDropHandler, IPointerEnterHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {
    private readonly UnityEvent onDropEvent = new UnityEvent();

    public UnityEvent OnDropEvent {
        get { return onDropEvent; }
    }

    private readonly UnityEvent onMoveOver = new UnityEvent();

    public UnityEvent OnMoveOver {
        get { return onMoveOver; }
    }

    private readonly UnityEvent onClick = new UnityEvent();

    public UnityEvent OnClick {
        get { return onClick; }
    }

    private readonly UnityEvent onPointerDown = new UnityEvent();

    public UnityEvent OnPointerDown {
        get { return onPointerDown; }
    }

    private readonly UnityEvent onPointerUp = new UnityEvent();

    public UnityEvent OnPointerUp {
        get { return onPointerUp; }
    }

    /*IPointerDownHandler*/
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
        // Down and up are raised for every press, including ones released elsewhere, whereas click
        // needs the release to happen over this object.
        onPointerDown.Invoke();
    }

    /*IPointerUpHandler*/
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
        onPointerUp.Invoke();
    }

    /*IPointerClickHandler*/
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
        onClick.Invoke();
    }

    /*IPointerEnterHandler*/
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        onMoveOver.Invoke();
    }

    /*IDropHandler*/
    void IDropHandler.OnDrop(PointerEventData eventData) {
        onDropEvent.Invoke();
    }
}
