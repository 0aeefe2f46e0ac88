/*
 * Evaluates straight-line, quadratic and cubic Bezier curves at parameter t, and can place and
 * rotate a RectTransform along a line or cubic curve. t is not clamped: 0 gives the first point
 * and 1 the last.
 */
using UnityEngine;

public class BezierCurve
{

    public static Vector2 GetPoint(Vector2 p0, Vector2 p1, float t)
    {
        return p0 + (p1 - p0) * t;
    }

    public static Vector2 GetPoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        return Mathf.Pow(1 - t, 3) * p0 + 3 * Mathf.Pow((1 - t), 2) * t * p1 + 3 * (1 - t) * Mathf.Pow(t, 2) * p2 + Mathf.Pow(t, 3) * p3;
    }
    public static Vector2 GetPoint(Vector2 p0, Vector2 p1, Vector2 p2, float t)
    {
        return Mathf.Pow(1 - t, 2) * p0 + 2 * (1 - t) * t * p1 + Mathf.Pow(t, 2) * p2;
    }


    public static void GetPoint(Vector2 p0, Vector2 p1, float t, RectTransform rect)
    {
        rect.anchoredPosition = p0 + (p1 - p0) * t;
        rect.localRotation = Quaternion.Euler(0, 0, (Mathf.Atan2((p1 - p0).y, (p1 - p0).x) * 180 / Mathf.PI));
       
    }

    /// <summary>
    /// Heading comes from a forward difference, the point at t + step minus the point at t,
    /// converted from radians to degrees for the Z rotation.
    /// </summary>
    public static void GetPoint(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t, float step, RectTransform rect)
    {
        rect.anchoredPosition = GetPoint(p0, p1, p2, p3, t);
        Vector2 pos1 = GetPoint(p0, p1, p2, p3, t + step);
        rect.localRotation = Quaternion.Euler(0, 0, (Mathf.Atan2(pos1.y - rect.anchoredPosition.y, pos1.x - rect.anchoredPosition.x) * 180 / Mathf.PI));

    }

}
