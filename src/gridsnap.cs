/*
 * Snaps a horizontally scrolled grid to whole cell steps and enlarges the child at the snapped
 * position. touchDown halts snapping and touchUp picks the nearest step as the target. While
 * scroll speed is under 800, Update eases the content toward that target each frame; above that
 * speed it picks the target again.
 */
using UnityEngine;
using UnityEngine.UI;

public class gridsnap : MonoBehaviour
{
    GridLayoutGroup grid;
    RectTransform rect;
    ScrollRect scrollRect;
    Vector2 targetPos;
    bool done;
    float t;
    // Use this for initialization
    void Start()
    {
        grid = GetComponent<GridLayoutGroup>();
        rect = GetComponent<RectTransform>();
        scrollRect = GetComponentInParent<ScrollRect>();
        // With 5 children, a cell width of 100 and spacing of 10, the width is 7 * 100 + 4 * 10 =
        // 740.
        rect.sizeDelta = new Vector2((transform.childCount + 2) * grid.cellSize.x + ((transform.childCount - 1) * grid.spacing.x), rect.sizeDelta.y);
    }
    // Update is called once per frame
    public void Update()
    {
        // At 60 frames per second t is about 0.25, so each frame covers roughly a quarter of the
        // remaining gap; the clamp stops a long frame from overshooting.
        t = Time.deltaTime * 15f;

        if (t>1) t = 1;
        if (Mathf.Abs(scrollRect.velocity.x) > 800 && !done)
        {
            touchUp();
        }
        if (!done)
        {            
            if (Mathf.Abs(scrollRect.velocity.x) < 800)
            {
                rect.localPosition = Vector2.Lerp(rect.localPosition, targetPos, t);
                if (Vector3.Distance(rect.localPosition, targetPos) < 0.001f)
                {
                    rect.localPosition = targetPos;
                    done = true;
                }
            }
        }

        // Content at x -220 with a step of 110 rounds to -2 steps, giving 220, so only the child
        // whose local x is exactly 220 grows to 1.5.
        var posX = Mathf.Round(rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x) * -1;
        var cur = new Vector2(posX, 0);
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.localPosition.x == cur.x)
            {
                child.localScale = Vector3.Lerp(child.localScale, new Vector3(1.5f, 1.5f, 1), t);
            }
            else
            {
                child.localScale = Vector3.Lerp(child.localScale, new Vector3(1, 1, 1), t);
            }
        }
    }

    public void touchDown()
    {
        done = true;
    }
    public void touchUp()
    {
        float _targetPos =
            Mathf.Round(rect.localPosition.x / (grid.cellSize.x + grid.spacing.x))
            * (grid.cellSize.x + grid.spacing.x);

        // Keeps the sign but caps the distance at half the content width minus the viewport width,
        // so content 740 wide in a 300 viewport is capped at 220.
        _targetPos = Mathf.Sign(_targetPos) * Mathf.Min(Mathf.Abs(_targetPos), (rect.rect.width - scrollRect.GetComponent<RectTransform>().rect.width) / 2);

        targetPos = new Vector2(_targetPos, 0);
        done = false;
    }
}
