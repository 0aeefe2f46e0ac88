/*
 * Drives a horizontal ScrollRect whose children are treated as equal-width nodes. The arrow
 * buttons move the content one node width left or right, and the edge shadows and arrows are shown
 * or hidden by scroll position. Start wires the arrows to SnapToLeft and SnapToRight, and wires
 * every scroll change to UpdateUI. A snap stores start and target and sets isMoving; Update then
 * calls ToTarget each frame, which moves anchoredPosition over endtime seconds and refreshes the
 * shadows on arrival. Node width is recomputed as content width divided by child count in UpdateUI
 * and in each snap, and SetShowShadow reads the last computed value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlUIHorizentalScroll : MonoBehaviour
{
    [SerializeField] Button arrowLeft;
    [SerializeField] Button arrowRight;
    [SerializeField] RectTransform shadowLeft;
    [SerializeField] RectTransform shadowRight;

    [Header("Content")]
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] RectTransform content;
    [SerializeField] RectTransform view;
    [SerializeField] float widthNode;
    [SerializeField] int numNode;
    /// <summary>
    /// Number of nodes that fit in the view. The furthest scroll position is minus (content width -
    /// widthNode * maxNode), and UpdateUI hides all shadows and arrows when there are this many
    /// nodes or fewer.
    /// </summary>
    [SerializeField] int maxNode = 3;
    [SerializeField] int iCurrentNode;
    [SerializeField] float currentPos;
    [SerializeField] float nextPos;
    [SerializeField] float nextValue;
    [SerializeField] bool isShowArrowButton = false;
    [SerializeField] float scroll_value;

    //snap
    [SerializeField] bool isMoving;
    /// <summary>
    /// Seconds elapsed in the current snap; ToTarget resets it to 0 only when the target is
    /// reached.
    /// </summary>
    [SerializeField] float time;
    [SerializeField] Vector2 start;
    [SerializeField] Vector2 target;
    [SerializeField] float endtime = 0.3f;

    private void Start()
    {
        arrowLeft.onClick.AddListener(SnapToLeft);
        arrowRight.onClick.AddListener(SnapToRight);
        scrollRect.onValueChanged.AddListener((a) => { UpdateUI(); });
    }

    private void OnEnable()
    {
        isMoving = false;
        // Each enable cancels any snap in progress and puts the content back at the left end,
        // keeping its vertical position.
        content.anchoredPosition = new Vector2(0, content.anchoredPosition.y);

    }

    private void Update()
    {
        if (isMoving)
        {
            if (ToTarget(start, target))
            {
                isMoving = false;
            }
        }
    }

    void UpdateUI()
    {
        numNode = content.childCount;
        // With no children this float division gives infinity (or NaN for zero width) rather than
        // throwing; numNode > maxNode is then false and everything is hidden.
        widthNode = content.rect.width / numNode;
        // Example: with view 600 and content 1000 holding 5 children, widthNode is 200; 1000 > 700
        // and 5 > 3, so the edge state is shown.
        if (content.rect.width > view.rect.width + widthNode / 2f && numNode > maxNode)
        {
          SetShowShadow();
        }
        else
        {
            shadowLeft.gameObject.SetActive(false);
            arrowLeft.gameObject.SetActive(false);
            shadowRight.gameObject.SetActive(false);
            arrowRight.gameObject.SetActive(false);
        }
    }

    public bool ToTarget(Vector2 start, Vector2 target)
    {
        time += Time.deltaTime;
        if (time >= endtime)
        {
            content.anchoredPosition = target;
            time = 0;
            SetShowShadow();
            return true;
        }
        else
        {
            // Linear move: start -200, target -400, endtime 0.3 and time 0.15 place x at -300.
            content.anchoredPosition = start + ((target - start) * (time / endtime));
            return false;
        }
    }

    void SnapToRight()
    {


        numNode = content.childCount;
        widthNode = content.rect.width / numNode;
        currentPos = content.anchoredPosition.x;
        // The cast truncates toward zero, so a partly scrolled position counts as the node nearer
        // to 0: x = -250 with widthNode 200 gives -1.25, then -1.
        iCurrentNode = (int)(currentPos / widthNode);
        nextPos = iCurrentNode * widthNode - widthNode;

        // Moving right means a more negative x. With content 1000, widthNode 200 and maxNode 3 the
        // limit is -400, so from -250 the computed -400 is set at once without animation, while
        // from -50 the target -200 is animated.
        if (nextPos <= -(content.rect.width - (widthNode * maxNode)))
        {
            content.anchoredPosition = new Vector2(-(content.rect.width - (widthNode * maxNode)), content.anchoredPosition.y);
            SetShowShadow();
            return;

        }


        start = new Vector2(currentPos, content.anchoredPosition.y);
        target = new Vector2(nextPos, content.anchoredPosition.y);
        isMoving = true;
        // Shadows are refreshed from the position before the move starts; ToTarget refreshes them
        // again when it arrives.
        SetShowShadow();
    }

    void SnapToLeft()
    {
        numNode = content.childCount;
        widthNode = content.rect.width / numNode;
        currentPos = content.anchoredPosition.x;
        iCurrentNode = (int)(currentPos / widthNode);
        
         nextPos = iCurrentNode * widthNode + widthNode;
        

        // Only true when iCurrentNode is 0 or more, that is x above -widthNode; the content then
        // jumps to 0. From -250 (node -1) the target is 0 and is animated; from -400 (node -2) it
        // is -200.
        if (nextPos >= widthNode)
        {
            content.anchoredPosition = new Vector2(0, content.anchoredPosition.y);
            SetShowShadow();
            return;

        }
        

        start = new Vector2(currentPos, content.anchoredPosition.y);
        target = new Vector2(nextPos, content.anchoredPosition.y);
        isMoving = true;
        SetShowShadow();
    }

    public void SetShowShadow()
    {
        // Left end: x at 0 or beyond, or a normalized position below 0. Arrows appear only when
        // isShowArrowButton is set, while shadows do not depend on it.
        if (scrollRect.horizontalNormalizedPosition < 0 || content.anchoredPosition.x >= 0)
        {
            shadowLeft.gameObject.SetActive(false);
            arrowLeft.gameObject.SetActive(false);
            shadowRight.gameObject.SetActive(true);
            arrowRight.gameObject.SetActive(isShowArrowButton);
        }
        else if (scrollRect.horizontalNormalizedPosition > 1 || content.anchoredPosition.x <= -(content.rect.width - (widthNode * maxNode)))
        {
            // Right end, using the same limit as SnapToRight and the widthNode from the last
            // UpdateUI or snap.
            shadowLeft.gameObject.SetActive(true);
            arrowLeft.gameObject.SetActive(isShowArrowButton);
            shadowRight.gameObject.SetActive(false);
            arrowRight.gameObject.SetActive(false);
        }
        else
        {
            shadowLeft.gameObject.SetActive(true);
            arrowLeft.gameObject.SetActive(isShowArrowButton);
            shadowRight.gameObject.SetActive(true);
            arrowRight.gameObject.SetActive(isShowArrowButton);
        }
    }

}
