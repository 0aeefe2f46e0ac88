/*
 * Holds the anchor points of one daily reward track section. It gives read and write access to its
 * own position, its node positions and the y of its start and end continuation points.
 */
using UnityEngine;

public class CupDailyRewardField : MonoBehaviour
{
    [Header("Setting")]
    [SerializeField]
    private RectTransform start_points;
    [SerializeField]
    private RectTransform end_points;
    [SerializeField]
    private RectTransform[] points;

    [SerializeField]
    private RectTransform rect;

    void Start()
    {
        // Replaces the serialized rect with this object's own RectTransform once Start has run;
        // calls made before then use the serialized reference.
        rect = GetComponent<RectTransform>();
    }
    public RectTransform GetNode(int i)
    {
        // An out-of-range index gives null here, and Vector2.zero in GetPoint, instead of
        // throwing.
        if (i >= 0 && i < points.Length)
            return points[i];
        return null;
    }

    public Vector2 GetPoint(int i)
    {
        if (i >= 0 && i < points.Length)
            return points[i].anchoredPosition;
        return Vector2.zero;
    }

    public float GetWidth()
    {
        return rect.sizeDelta.x; ;
    }

    public void SetPosX(float posX)
    {
        rect.anchoredPosition = new Vector2(posX, rect.anchoredPosition.y);
    }

    public float GetPosX()
    {
        return rect.anchoredPosition.x;
    }

    public RectTransform GetRect()
    {
        return rect;
    }

    public void SetPosYPreContinueNode(float posY)
    {
        start_points.anchoredPosition = new Vector2(start_points.anchoredPosition.x, posY);
    }

    public void SetPosYNextContinueNode(float posY)
    {
        end_points.anchoredPosition = new Vector2(end_points.anchoredPosition.x, posY);
    }

    public float GetPosYPreContinueNode()
    {
        return start_points.anchoredPosition.y;
    }

    public float GetPosYNextContinueNode()
    {
        return end_points.anchoredPosition.y;
    }

    /// <summary>
    /// Unlike GetNode, these index points directly and throw when the array is empty.
    /// </summary>
    public float GetPosYStartNode()
    {
        return points[0].anchoredPosition.y;
    }

    public float GetPosYEndNode()
    {
        return points[(points.Length - 1)].anchoredPosition.y;
    }

    public int GetMaxNode()
    {
        return points.Length;
    }
}
