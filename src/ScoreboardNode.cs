/*
 * Base for scoreboard rows: it holds the row type that subclasses set, and reports its preferred
 * height from the LayoutElement.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(LayoutElement))]
public class ScoreboardNode : MonoBehaviour
{
    public enum SCORETYPE
    {
        INNING,
        PLAYER,
        SUMMARY
    }

    [SerializeField] private LayoutElement layout;

    [field: SerializeField] public SCORETYPE scoreType { get; protected set; }

    public float GetHeight()
    {
        return layout.preferredHeight;
    }
}
