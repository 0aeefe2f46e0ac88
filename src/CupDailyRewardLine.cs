/*
 * Lays out two rows of segment images along cubic curves that lead from the current node toward
 * the previous and next nodes, positioning and rotating each segment.
 */
using UnityEngine;

public class CupDailyRewardLine : MonoBehaviour
{
    [SerializeField]
    public RectTransform prePos_rect;
    [SerializeField]
    public RectTransform nextPos_rect;
    [SerializeField]
    public RectTransform currentPos_rect;

    public Vector2 prePos;
    public Vector2 nextPos;
    public Vector2 currentPos;

    [SerializeField]
    RectTransform[] lLines;
    [SerializeField]
    RectTransform[] rLines;

    [SerializeField]
    int lineSteps;

    [SerializeField]
    Vector2 cp1_nx;
    [SerializeField]
    Vector2 cp2_nx;
    [SerializeField]
    Vector2 cp1_pr;
    [SerializeField]
    Vector2 cp2_pr;
    

    [SerializeField]
    float step;
    
    // Start is called before the first frame update
    void Start()
    {
        nextPos = nextPos_rect.anchoredPosition;
        currentPos = currentPos_rect.anchoredPosition;

        DrawLine();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Control points (dx/2, 0) and (dx/2, dy) make an S-shaped curve from zero to the offset that
    /// leaves and arrives horizontally, so segment positions are offsets from currentPos.
    /// </summary>
    public void DrawLine()
    {
        lineSteps = rLines.Length;
        prePos = prePos_rect.anchoredPosition;
        nextPos = nextPos_rect.anchoredPosition;
        currentPos = currentPos_rect.anchoredPosition;

        Vector2 pos_nx = nextPos - currentPos;
        Vector2 pos_pr = prePos - currentPos;
        cp1_nx = new Vector2(pos_nx.x / 2, 0);
        cp2_nx = new Vector2(pos_nx.x / 2, pos_nx.y);

        cp1_pr = new Vector2(pos_pr.x / 2, 0);
        cp2_pr = new Vector2(pos_pr.x / 2, pos_pr.y);

        // Segments sample only the first half of each curve: with four segments step is 0.125 and
        // t runs 0.03125, 0.15625, 0.28125, 0.40625. With no segments the division gives infinity
        // but the loop body never runs.
        step = 0.5f / lineSteps;


        // Mismatched array lengths skip all drawing, because one index serves both rows.
        if (rLines.Length == lLines.Length)
        {
            for (int i = 0; i < lineSteps; i++)
            {
                BezierCurve.GetPoint(Vector2.zero, cp1_nx, cp2_nx, pos_nx, step * (i + 0.25f), step, rLines[i]); ;
                BezierCurve.GetPoint(Vector2.zero, cp1_pr, cp2_pr, pos_pr, step * (i + 0.25f), step, lLines[i]);
            }
        }

        
    }
}
