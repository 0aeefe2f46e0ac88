using UnityEngine;

public static class RectTransformExtensions
{
    private static readonly Vector3[] corners = new Vector3[4];

    /// <summary>
    /// The world-space box around the rect's four corners.
    /// </summary>
    public static Rect GetWorldRect(this RectTransform rectTransform)
    {
        rectTransform.GetWorldCorners(corners);
        return BoundingRect(corners, null);
    }

    /// <summary>
    /// True when the two rects share any world area; touching edges count.
    /// </summary>
    public static bool OverlapsRect(this RectTransform rectTransform, RectTransform other)
    {
        return Overlaps(rectTransform.GetWorldRect(), other.GetWorldRect());
    }

    public static bool Overlaps(Rect a, Rect b)
    {
        return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
    }

    /// <summary>
    /// The box around the points, taken into space's local coordinates when space is given.
    /// </summary>
    public static Rect BoundingRect(Vector3[] points, Transform space)
    {
        Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 max = new Vector2(float.MinValue, float.MinValue);
        foreach (Vector3 worldPoint in points)
        {
            Vector3 point = space != null ? space.InverseTransformPoint(worldPoint) : worldPoint;
            min = new Vector2(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y));
            max = new Vector2(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y));
        }
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
