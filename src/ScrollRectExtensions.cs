using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    /// <summary>
    /// Puts the view at the top and stops any glide.
    /// </summary>
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        scrollRect.velocity = Vector2.zero;
        scrollRect.verticalNormalizedPosition = 1f;
    }
}
