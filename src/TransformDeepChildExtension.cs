/*
 * Checks direct children with Find first, then recurses into each child in order. A direct child
 * therefore wins; otherwise the first match in depth-first order is returned, or null when none is
 * found.
 */
using UnityEngine;

/// <summary>
/// Recursive search for a child by name
/// https://forum.unity3d.com/threads/how-do-i-find-a-deep-child-recursive-function.138340/#post-2925842
/// </summary>
public static class TransformDeepChildExtension
{
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        var result = aParent.Find(aName);
        if (result != null) return result;
        foreach(Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null) return result;
        }
        return null;
    }
}
