/*
 * Acts as a formation slot that holds a player shirt as its child and raises OnDrop when something
 * is dropped on it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PlayerFormationPosition : MonoBehaviour, IDropHandler {
    private readonly UnityEvent onDrop = new UnityEvent();

    public UnityEvent OnDrop {
        get { return onDrop; }
    }

    /// <summary>
    /// Clears any current occupant first; worldPositionStays false makes the shirt adopt the slot's
    /// local layout.
    /// </summary>
    public void SetPositionData(PlayerEntity playerEntityObject) {
        if (transform.childCount != 0) {
            ResetPositionData();
        }

        playerEntityObject.transform.SetParent(transform, false);
    }

    public void ResetPositionData() {
        foreach (Transform child in transform) {
            child.SetParent(null, false);
        }
    }

    /*IDropHandler*/
    void IDropHandler.OnDrop(PointerEventData eventData) {
        onDrop.Invoke();
    }
}
