/*
 * A panel that slides in from one screen edge and slides back out, moved by pointer drags or by
 * Open, Close and SnapBack calls. Start runs Init to work out the open and hidden anchored
 * positions from the panel's size and side, then adds a DragDispatcher whose begin, move and end
 * callbacks drag the panel and, on release, either finish the transition or snap back. Moves are
 * tweened with iTween, which calls OnFinish and NotifyDistance by name. canDrag is false from each
 * tween's start until OnFinish, so drag callbacks do nothing while a tween plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class SlidePanelBehavior : MonoBehaviour {
    /// <summary>
    /// Invoked by TweenAnimation with the target state at the start of every tween, snap-backs
    /// included; the overlay toggle listens here.
    /// </summary>
    [SerializeField]
    OnTransition m_OnStartTransition;
    public OnTransition OnStartTransition {
        get { return m_OnStartTransition; }
    }
    /// <summary>
    /// Invoked by OnFinish once the tween completes.
    /// </summary>
    [SerializeField]
    OnTransition m_OnFinishTransition;
    public OnTransition OnFinishTransition {
        get { return m_OnFinishTransition; }
    }
    /// <summary>
    /// Invoked when a drag begins, with the panel's current state and the pointer data.
    /// </summary>
    [SerializeField]
    OnStartMovingEvent m_OnStartMoving;
    public OnStartMovingEvent OnStartMoving {
        get { return m_OnStartMoving; }
    }
    /// <summary>
    /// Receives the distance of the panel from its hidden position, during drags and on every tween
    /// update.
    /// </summary>
    [SerializeField]
    OnMovingEvent m_OnMoving;
    public OnMovingEvent OnMoving {
        get { return m_OnMoving; }
    }
    /// <summary>
    /// Both of these fire from the drag move callback when the new position reaches the hidden or
    /// open position within a small tolerance.
    /// </summary>
    [SerializeField]
    UnityEvent m_OnHidePos;
    public UnityEvent OnHidePosition {
        get { return m_OnHidePos; }
    }
    [SerializeField]
    UnityEvent m_OnOpenPos;
    public UnityEvent OnOpenPosition {
        get { return m_OnOpenPos; }
    }

    #region Gameplay Variables
    [Tooltip("Specify which side this element is attached to.")]
    public Side SideDirection;
    [Tooltip("If true, this element will use the swipe hand as the only swipable area.\n(on the other hand, if this is false, but the hand is the child of this element, both will be swipable)")]
    public bool UseSwipeHandOnly;
    [Tooltip("Target RectTransform to be used as swipable hand.\nIf it is empty, UseSwipeHandOnly will be ignored.")]
    public RectTransform SwipeHandRect;
    [Tooltip("If there is any outside Rect (not a child of this element) to use as swipable area, you can specify here.\n(If UseSwipeHandOnly is enable, this list will be ignored)")]
    public List<RectTransform> ExtraArea;
    /// <summary>
    /// Init shifts the open position inward by this amount, and the hidden position with it; for
    /// example, Left with Offset 20 and width 300 gives open x=20 and hidden x=-280.
    /// </summary>
    [Tooltip("Offset in pixel unit. Used when we want to use elastic easing type for tweening")]
    public float Offset;
    [Tooltip("If true, this will include fading effect when close or open (it will use canvasGroup component to handle that)")]
    public bool HasFadeInOut;
    /// <summary>
    /// Used when Transition gets a speed of zero or less, and as the lowest speed for a released
    /// drag.
    /// </summary>
    [Tooltip("Speed in pixel per sec unit, which will determine how fast this element change it state (Open/Close)")]
    public float DefaultSpeed = 600;
    [Tooltip("Speed in pixel per sec unit, which will determine how fast this element snap back")]
    public float SnapBackSpeed = 100;
    public iTween.EaseType OpenTransition = iTween.EaseType.linear;
    public iTween.EaseType CloseTransition = iTween.EaseType.linear;
    public iTween.EaseType SnapBackTransition = iTween.EaseType.linear;
    [Tooltip("Specify this if we use different camera than main for rendering these element")]
    public Camera cam;
    /// <summary>
    /// Fraction of totalDistance that an open panel must be dragged before release closes it;
    /// OpenSnapThreshold is the same for a closed panel.
    /// </summary>
    [Range(0f, 1f)]
    public float CloseSnapThreshold = .5f;
    [Range(0f, 1f)]
    public float OpenSnapThreshold = .5f;
    /// <summary>
    /// Shown or hidden at the start of each tween to match the target state; clicking it closes the
    /// panel.
    /// </summary>
    public Image Overlay;

    RectTransform rect;
    float w;
    float h;
    Vector2 anchorPos;
    /// <summary>
    /// Anchored positions for the hidden and open states, set by Init.
    /// </summary>
    Vector3 localHidePos;
    Vector3 localOriginalPos;
    /// <summary>
    /// Init sets this to zero; it is added to both end positions in the drag clamps and in the
    /// distance checks.
    /// </summary>
    Vector3 anchorOffset;

    /// <summary>
    /// Squared and per-axis distance between open and hidden; a 300-wide side panel gives 90000 and
    /// 300.
    /// </summary>
    float totalDistanceSqr;
    float totalDistance;
    /// <summary>
    /// Axis distance already dragged from the current state's position, set on release and zeroed
    /// by Open and Close; Fade uses it to shorten the fade.
    /// </summary>
    float currentDistance;

    CanvasGroup canvasGroup;
    bool canDrag = true;
    bool _enable = true;
    /// <summary>
    /// Starting state from the inspector; Start puts the panel at the matching position.
    /// </summary>
    [SerializeField]
    bool isOpen = false;
    /// <summary>
    /// When false, drag callbacks ignore input, but Open, Close and SnapBack still run.
    /// </summary>
    public bool Enable {
        get {
            return _enable;
        }
        set {
            _enable = value;
        }
    }
    public bool IsOpen {
        get { return isOpen; }
        // Jumps straight to the position with no tween or events, and relies on Init having set
        // the positions.
        set {
            isOpen = value;
            rect.anchoredPosition = isOpen ? localOriginalPos : localHidePos;
        }
    }
    public enum TransitionState {
        Open, Close
    }
    public enum Side {
        Left, Right, Top, Bottom
    }
    #endregion

    #region Unity Methods
    void Awake() {
        rect = GetComponent<RectTransform>();
        // Needs an object tagged MainCanvas with a Canvas; its scaleFactor turns screen-pixel drag
        // deltas into anchored units.
        mainCanvas = GameObject.FindWithTag("MainCanvas").GetComponent<Canvas>();
        //get camera
        if (!cam) { 
            cam = Camera.main;
        }
    }
    /// <summary>
    /// Setting the pivot to the attached edge makes an axis position of zero line that edge up with
    /// the anchor; the hidden position is then one panel size further outward. For example, Right
    /// with width 300 and Offset 0 gives open x=0 and hidden x=300.
    /// </summary>
    void Init() {
        w = rect.rect.width;
        h = rect.rect.height;
        Vector3 offset = -GetDirection() * Offset;
        Vector3 pos = GetDirection() * (IsHorizontal() ? w : h);

        localOriginalPos = rect.anchoredPosition;
        if (IsHorizontal()) {
            rect.pivot = new Vector2(SideDirection == Side.Left ? 0 : 1, .5f);
            localOriginalPos.x = 0;
        }
        else {
            rect.pivot = new Vector2(.5f, SideDirection == Side.Top ? 1f : 0f);
            localOriginalPos.y = 0;
        }
        localOriginalPos = localOriginalPos + offset;
        localHidePos = localOriginalPos + pos;
        anchorOffset = Vector3.zero;

        Vector3 newAnchor = new Vector2(localOriginalPos.x, localOriginalPos.y) - rect.rect.center;

        rect.anchoredPosition = localOriginalPos;

        totalDistanceSqr = Mathf.Abs((localHidePos - localOriginalPos).sqrMagnitude);
        totalDistance = Mathf.Abs(IsHorizontal() ? (localHidePos - localOriginalPos).x : (localHidePos - localOriginalPos).y);

        // Fading needs a CanvasGroup, so one is added if missing, with alpha set to match the
        // starting state.
        if (HasFadeInOut) {
            canvasGroup = GetComponent<CanvasGroup>();
            if (!canvasGroup) {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.alpha = isOpen ? 1f : 0f;
            canvasGroup.ignoreParentGroups = true;
        }
    }
    /// <summary>
    /// Unit vector pointing outward, from the open position toward the hidden one.
    /// </summary>
    Vector2 GetDirection() {
        switch (SideDirection) {
            case Side.Left:
                return Vector2.left;

            case Side.Right:
                return Vector2.right;

            case Side.Top:
                return Vector2.up;

            case Side.Bottom:
                return Vector2.down;
        }
        // Reached only for a value outside the four sides.
        throw new Exception("Wrong Enum value!");
    }
    bool IsHorizontal() {
        return SideDirection == Side.Left || SideDirection == Side.Right;
    }
    void Start() {
        Init();
        rect.anchoredPosition = isOpen ? localOriginalPos : localHidePos;

        // Without a swipe hand, the drag handler goes on the panel itself.
        if (!SwipeHandRect) {
            UseSwipeHandOnly = false;
        }
        //Swipe - drag
        DragDispatcher dispatcher = UseSwipeHandOnly ? SwipeHandRect.gameObject.AddComponent<DragDispatcher>() : rect.gameObject.AddComponent<DragDispatcher>();
        // Every callback returns early while a tween plays or while Enable is false.
        dispatcher.OnBegin += data => {
            if (!canDrag || !_enable) {
                return;
            }
            OnStartMoving.Invoke(isOpen ? TransitionState.Open : TransitionState.Close, data);
        };
        dispatcher.OnMove += data => {
            if (!canDrag || !_enable) {
                return;
            }
            // Moves by the pointer delta divided by the canvas scale, clamped between the open and
            // hidden positions; with scaleFactor 2, a delta of 10 moves 5 units.
            Vector2 newPos = rect.anchoredPosition;
            if (IsHorizontal()) {
                newPos.x += data.delta.x / mainCanvas.scaleFactor;
                newPos.x = Mathf.Clamp(newPos.x, Mathf.Min(localOriginalPos.x, localHidePos.x) + anchorOffset.x, Mathf.Max(localOriginalPos.x, localHidePos.x) + anchorOffset.x);
            } else {
                newPos.y += data.delta.y / mainCanvas.scaleFactor;
                newPos.y = Mathf.Clamp(newPos.y, Mathf.Min(localOriginalPos.y, localHidePos.y) + anchorOffset.y, Mathf.Max(localOriginalPos.y, localHidePos.y) + anchorOffset.y);
            }

            // Both checks test the position before this move: isAtEnd means the panel sits at the
            // open position, isAtStart means it sits at the hidden one.
            float dEnd = Mathf.Abs((rect.anchoredPosition - (Vector2)(localHidePos + anchorOffset)).sqrMagnitude);
            bool isAtEnd = totalDistanceSqr - dEnd < .0001f;
            bool isAtStart = Math.Abs(dEnd) < .0001f;

            // Moving and position events fire only when the panel starts the step strictly between
            // the two ends.
            if (!isAtEnd && !isAtStart) {
                Vector2 diff = (newPos - (Vector2)(localHidePos + anchorOffset));
                OnMoving.Invoke(Math.Abs(diff.magnitude));

                if (diff.sqrMagnitude < .0001f) {
                    Debug.Log("OnHide");
                    OnHidePosition.Invoke();
                }
                else if (totalDistanceSqr - diff.sqrMagnitude < .0001f) {
                    Debug.Log("OnOpen");
                    OnOpenPosition.Invoke();
                }
            }
            // At the open position the move is applied only if the pointer is over a drag area; at
            // any other position it is applied anyway.
            bool isSwipeHandArea = IsInDragArea(data.position, cam);
            bool isSnappingBack = !isAtEnd;
            if (isSwipeHandArea || isSnappingBack) {
                rect.anchoredPosition = newPos;
            }
        };
        dispatcher.OnEnd += data => {
            if (!canDrag || !_enable) {
                return;
            }
            UpdateCurrentDistance();

            // An open panel uses the close threshold; for example, totalDistance 300 at 0.5 means
            // a drag of more than 150 closes it, and anything less snaps back.
            float snapThreshold = (isOpen ? CloseSnapThreshold : OpenSnapThreshold) * totalDistance;

            if (currentDistance > snapThreshold) {
                // The speed is the greater of DefaultSpeed and the release velocity; a last delta
                // of 20 pixels over 0.016 s gives 1250.
                float speed = Mathf.Max(DefaultSpeed, Mathf.Abs((IsHorizontal() ? data.delta.x : data.delta.y) / Time.deltaTime));
                easetype = iTween.EaseType.linear;
                Transition(speed, !isOpen);
            } else {
                SnapBack();
            }
        };
        // Overlay state follows every transition start and is set once now to match the starting
        // state.
        if (Overlay) {
            OverlayElement overlayBehaviour = Overlay.gameObject.AddComponent<OverlayElement>();
            overlayBehaviour.OnClick += a => Close();

            OnStartTransition.AddListener(a => ToggleOverlay());
            ToggleOverlay();
        }

        // Extra areas get their own dispatchers that feed into the main dispatcher's handlers, so
        // drags there run the same callbacks.
        if (!UseSwipeHandOnly) {
            foreach (RectTransform area in ExtraArea) {
                DragDispatcher d = area.gameObject.AddComponent<DragDispatcher>();
                d.OnBegin += dispatcher.OnBeginDrag;
                d.OnMove += dispatcher.OnDrag;
                d.OnEnd += dispatcher.OnEndDrag;
            }
        }
    }
    #endregion
    #region Gameplay Methods
    /// <summary>
    /// Checks the panel, the swipe hand, the panel's direct children, and each extra area with its
    /// direct children.
    /// </summary>
    bool IsInDragArea(Vector2 pos, Camera cam) {
        if (RectTransformUtility.RectangleContainsScreenPoint(rect, pos, cam)) {
            return true;
        }
        if (SwipeHandRect && RectTransformUtility.RectangleContainsScreenPoint(SwipeHandRect, pos, cam)) {
            return true;
        }
        foreach (RectTransform item in rect) {
            if (RectTransformUtility.RectangleContainsScreenPoint(item, pos, cam)) {
                return true;
            }
        }
        foreach (RectTransform e in ExtraArea) {
            foreach (RectTransform i in e) {
                if (RectTransformUtility.RectangleContainsScreenPoint(i, pos, cam)) {
                    return true;
                }
            }
            if (RectTransformUtility.RectangleContainsScreenPoint(e, pos, cam)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measured from the position of the state the drag started in; an open panel at x=0 dragged to
    /// x=120 gives 120.
    /// </summary>
    void UpdateCurrentDistance() {
        Vector2 newPos = rect.anchoredPosition;
        Vector2 diff = newPos - (Vector2)(isOpen ? localOriginalPos : localHidePos);
        currentDistance = Mathf.Abs(IsHorizontal() ? diff.x : diff.y);
    }
    /// <summary>
    /// Runs after Transition has set isOpen to the target, so the overlay appears as opening starts
    /// and disappears as closing starts.
    /// </summary>
    void ToggleOverlay() {
        if (isOpen) {
            Overlay.gameObject.SetActive(true);
        } else {
            Overlay.gameObject.SetActive(false);
        }
    }
    float _speed;
    iTween.EaseType easetype;
    /// <summary>
    /// isOpen is set before tweening so TweenAnimation aims for the new state.
    /// </summary>
    public void Transition(float speed, bool isOpen) {
        canDrag = false;
        this.isOpen = isOpen;
        _speed = speed > 0 ? speed : DefaultSpeed;
        TweenAnimation();
        if (HasFadeInOut) {
            Fade();
        }
    }
    public void Open() {
        easetype = OpenTransition;
        currentDistance = 0;
        Transition(0, true);
    }
    public void Close() {
        easetype = CloseTransition;
        currentDistance = 0;
        Transition(0, false);
    }
    /// <summary>
    /// Keeps isOpen and tweens back to the current state's position without fading.
    /// </summary>
    public void SnapBack() {
        canDrag = false;
        _speed = SnapBackSpeed;
        easetype = SnapBackTransition;
        TweenAnimation();
    }

    /// <summary>
    /// iTween moves localPosition, so the anchored target is turned into local space by adding its
    /// offset from the current anchored position; local x=50 and anchored x=120 with target 0 gives
    /// local -70. The callbacks are found by name, so renaming OnFinish or NotifyDistance stops
    /// them.
    /// </summary>
    private void TweenAnimation() {
        m_OnStartTransition.Invoke(isOpen ? TransitionState.Open : TransitionState.Close);

        iTween.MoveTo(gameObject, iTween.Hash(
            "position", rect.localPosition + (isOpen ? localOriginalPos : localHidePos) - (Vector3)rect.anchoredPosition,
            "islocal", true,

            "speed", _speed,
            "easetype", easetype,
            "oncomplete", "OnFinish",
            "oncompletetarget", gameObject,
            "onupdate", "NotifyDistance",
            "onupdatetarget", gameObject
        ));
    }
    /// <summary>
    /// Fade time is the remaining travel divided by speed; totalDistance 300, currentDistance 150,
    /// width 300 and speed 600 give 150 units over 0.25 s.
    /// </summary>
    void Fade() {
        float dTravel = (totalDistance - currentDistance) / totalDistance * (IsHorizontal() ? w : h);
        float time = dTravel / _speed;
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", canvasGroup.alpha,
            "to", isOpen ? 1f : 0f,
            "time", time,
            "easetype", iTween.EaseType.linear,
            "onupdate", "Fading",
            "onupdatetarget", gameObject
        ));
    }
    /// <summary>
    /// Called by iTween on each update of the fade value.
    /// </summary>
    void Fading(float n) {
        canvasGroup.alpha = n;
    }
    /// <summary>
    /// Lets drags through again, then reports the final state and distance.
    /// </summary>
    private void OnFinish() {
        canDrag = true;
        m_OnFinishTransition.Invoke(isOpen ? TransitionState.Open : TransitionState.Close);
        NotifyDistance();
    }
    private void NotifyDistance() {
        Vector2 diff = rect.anchoredPosition - (Vector2)(localHidePos + anchorOffset);
        OnMoving.Invoke(Math.Abs(diff.magnitude));
    }
    #endregion
    #region OnEvents Stuff
    /// <summary>
    /// Serializable so these events can be wired up in the inspector.
    /// </summary>
    [Serializable]
    public class OnTransition : UnityEvent<TransitionState> { }
    [Serializable]
    public class OnMovingEvent : UnityEvent<float> { }
    [Serializable]
    public class OnStartMovingEvent : UnityEvent<TransitionState, PointerEventData> { }
    #endregion

    #region Drag dispatcher
    /// <summary>
    /// Passes pointer clicks on the overlay on to OnClick.
    /// </summary>
    private class OverlayElement : MonoBehaviour, IPointerClickHandler {
        public event Action<PointerEventData> OnClick;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
            if (OnClick != null) {
                OnClick(eventData);
            }
        }
    }
    /// <summary>
    /// Raises its own event, then passes the same pointer event up the parent hierarchy so parents
    /// still receive the drag; the object must have a parent.
    /// </summary>
    private class DragDispatcher : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        public event Action<PointerEventData> OnBegin;
        public event Action<PointerEventData> OnMove;
        public event Action<PointerEventData> OnEnd;

        public void OnBeginDrag(PointerEventData eventData) {
            if (OnBegin != null) {
                OnBegin(eventData);
            }
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.beginDragHandler);

        }
        public void OnDrag(PointerEventData eventData) {
            if (OnMove != null) {
                OnMove(eventData);
            }
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.dragHandler);
        }
        public void OnEndDrag(PointerEventData eventData) {
            if (OnEnd != null) {
                OnEnd(eventData);
            }
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.endDragHandler);
        }
    }
    #endregion
    Canvas mainCanvas;
}
