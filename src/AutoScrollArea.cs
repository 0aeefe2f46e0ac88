/*
 * Scrolls one or more ScrollRects automatically while the first touch is held inside this object's
 * RectTransform, moving them at a constant speed in the chosen direction. Scrolling runs in a
 * per-instance coroutine that ScrollDetect starts and Cancel stops. A static Enable flag and a
 * static event let any caller turn every instance on or off at once, or only the instances sharing
 * a groupID. Start must run before scrolling so the rect and camera are set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
[RequireComponent(typeof(RectTransform))]
public class AutoScrollArea : MonoBehaviour  {
    public enum Direction
    {
        Vertical, Horizontal
    }
    private delegate void EnableTrigger(bool enable, int groupID);
    /// <summary>
    /// Static, so one raise reaches every enabled instance; instances subscribe in OnEnable and
    /// unsubscribe in OnDisable, so disabled ones are skipped.
    /// </summary>
    private static event EnableTrigger EnableTriggerE;
    public float scrollSpeed = 1.0f;
    /// <summary>
    /// Per-instance switch changed only by group messages; ScrollDetect needs both it and the
    /// global Enable to be true.
    /// </summary>
    private bool _enableSelf = true;
    private static bool _Enable = false;
    public static bool Enable
    {
        get
        {
            return _Enable;
        }
        set {
            _Enable = value;
            if (EnableTriggerE != null)
                EnableTriggerE(value , -1);
        }
    }
    public static void SetEnable(int groupID, bool enable)
    {
        if (EnableTriggerE != null)
            EnableTriggerE(enable, groupID);
    }
    public int groupID;
    public List<ScrollRect> scrollRect;
    public Direction direction;
    [Tooltip("The Camera which is used to render the associated UI Canvas (if not specified, default will be main camera)")]
    public Camera cam;

    private RectTransform thisT;
    private IEnumerator _scrolling = null;
    // Use this for initialization.
    void Start () {
        thisT = GetComponent<RectTransform>();
        if (cam == null)
            cam = Camera.main;
	}

    IEnumerator Scroll()
    {
        while (true)
        {
            // Yields before the first check, so input is first read on the frame after the
            // coroutine starts; only touch 0 is looked at, and mouse input is ignored.
            yield return null;
            if (UnityEngine.Input.touchCount == 0)
                continue;
            Vector2 pos = Input.GetTouch(0).position;            
            if(CheckInputPos(pos))
                _Scroll();
        }
    }
    private void _Scroll()
    {
        // Normalized units per second: with scrollSpeed 1 and a 0.02 s frame, each list moves
        // 0.02, crossing its whole range in about one second; the clamp keeps it inside 0..1.
        float _speed = Time.deltaTime * scrollSpeed;
        if (direction == Direction.Horizontal)
        {
            foreach (ScrollRect sr in scrollRect)
            {
                sr.horizontalNormalizedPosition = Mathf.Clamp(sr.horizontalNormalizedPosition + _speed, 0, 1);
            }
        }
        else
        {
            foreach (ScrollRect sr in scrollRect)
            {
                sr.verticalNormalizedPosition = Mathf.Clamp(sr.verticalNormalizedPosition + _speed, 0, 1);
            }
        }
    }
    private bool CheckInputPos(Vector2 pos)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(thisT, pos, cam);
    }
    public void Cancel()
    {
        if (_scrolling != null)
        {
            StopCoroutine(_scrolling);
            _scrolling = null;
        }
    }
    public void ScrollDetect()
    {
        if (!Enable || !_enableSelf)
            return;
        // Guard against running two scroll loops at once on the same instance.
        if (_scrolling != null)
            return;
        _scrolling = Scroll();
        StartCoroutine(_scrolling);
    }
    void OnEnable()
    {
        EnableTriggerE += _EnableTrigger;
        // A non-null reference here means a loop existed before the object was disabled; it is
        // dropped so ScrollDetect passes its guard and starts a fresh loop.
        if (_scrolling != null)
        {
            _scrolling = null;
            ScrollDetect();
        }
    }
    void OnDisable()
    {
        EnableTriggerE -= _EnableTrigger;
    }
    void _EnableTrigger(bool enable, int groupID)
    {
        // Only a message for this exact group changes the local switch; a -1 broadcast starts or
        // stops scrolling but leaves _enableSelf as it was.
        if (groupID == this.groupID)
            _enableSelf = enable;
        if (groupID == this.groupID || groupID == -1)
        {
            if (enable)
                ScrollDetect();
            else
                Cancel();
        }
    }
    void OnValidate()
    {
        if (groupID < 0)
            groupID = 0;
    }
}
