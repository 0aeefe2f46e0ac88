using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pages a ScrollRect on the same object: each active child of its content is one page. A drag snaps
/// to the nearest page when it ends, or turns one page when it moved far but stayed on the same page.
/// The axis is vertical when the ScrollRect scrolls only vertically, else horizontal; page 0 is the
/// left or top end.
/// </summary>
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Tooltip("Index of the page ResetPageToDefault goes to")]
    public int startingPage;
    public int _currentPage;
    public int _pageCount;

    /// <summary>
    /// Raised with the page index when a page is opened or a drag has settled on one.
    /// </summary>
    public event Action<int> OnPage;

    [Tooltip("How fast the view glides to a page; higher is faster")]
    [SerializeField] private float snapSpeed = 10f;
    [Tooltip("Pointer travel in pixels that turns a page even when the view stays nearest the old one")]
    [SerializeField] private float swipeThreshold = 50f;

    private ScrollRect scrollRect;
    private bool isDragging;
    private bool isGliding;
    private float targetPosition;
    private Vector2 dragStartPosition;

    private ScrollRect Scroll
    {
        get
        {
            if (scrollRect == null)
                scrollRect = GetComponent<ScrollRect>();
            return scrollRect;
        }
    }

    private bool IsVertical { get { return Scroll.vertical && !Scroll.horizontal; } }

    private float Position
    {
        get { return IsVertical ? Scroll.verticalNormalizedPosition : Scroll.horizontalNormalizedPosition; }
        set
        {
            if (IsVertical)
                Scroll.verticalNormalizedPosition = value;
            else
                Scroll.horizontalNormalizedPosition = value;
        }
    }

    /// <summary>
    /// Recounts the pages and puts the view on _currentPage at once, without raising OnPage.
    /// </summary>
    public void UpdateScrollRectSnap()
    {
        _pageCount = 0;
        RectTransform content = Scroll.content;
        if (content != null)
        {
            for (int i = 0; i < content.childCount; i++)
            {
                if (content.GetChild(i).gameObject.activeSelf)
                    _pageCount++;
            }
        }

        _currentPage = ClampPage(_currentPage);
        isGliding = false;
        Position = PageToPosition(_currentPage);
    }

    public void ResetPageToDefault()
    {
        _currentPage = ClampPage(startingPage);
        isGliding = false;
        Position = PageToPosition(_currentPage);
        RaiseOnPage();
    }

    /// <summary>
    /// Waits for the frame's layout, then glides to the page and raises OnPage.
    /// </summary>
    public IEnumerator OpenPage(int page)
    {
        yield return new WaitForEndOfFrame();
        UpdateScrollRectSnap();
        GoToPage(page);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        isGliding = false;
        dragStartPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        isDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
        if (_pageCount == 0)
            return;

        int page = PositionToPage(Position);
        Vector2 travel = eventData.position - dragStartPosition;
        // Dragging left (or up in a vertical list) brings the next page in.
        float towardsNext = IsVertical ? travel.y : -travel.x;
        if (page == _currentPage && Mathf.Abs(towardsNext) >= swipeThreshold)
            page += towardsNext > 0 ? 1 : -1;

        GoToPage(page);
    }

    void Update()
    {
        if (!isGliding || isDragging)
            return;

        float position = Mathf.Lerp(Position, targetPosition, Mathf.Clamp01(snapSpeed * Time.unscaledDeltaTime));
        if (Mathf.Abs(position - targetPosition) < 0.001f)
        {
            position = targetPosition;
            isGliding = false;
        }
        Position = position;
    }

    private void GoToPage(int page)
    {
        _currentPage = ClampPage(page);
        targetPosition = PageToPosition(_currentPage);
        isGliding = true;
        RaiseOnPage();
    }

    private void RaiseOnPage()
    {
        if (OnPage != null)
            OnPage(_currentPage);
    }

    private int ClampPage(int page)
    {
        return Mathf.Clamp(page, 0, Mathf.Max(0, _pageCount - 1));
    }

    private float PageToPosition(int page)
    {
        float fraction = _pageCount > 1 ? (float)page / (_pageCount - 1) : 0f;
        return IsVertical ? 1f - fraction : fraction;
    }

    private int PositionToPage(float position)
    {
        float fraction = IsVertical ? 1f - position : position;
        return ClampPage(Mathf.RoundToInt(fraction * (_pageCount - 1)));
    }
}
