/*
 * Base for one highlight row in the match report: subclasses fill in their own widgets and set the
 * protected status and wicketdowncase, and GetHeight returns the height of the row's RectTransform
 * rect.
 */
using UnityEngine;

public class HighlightEventNode : MonoBehaviour
{
    [SerializeField]
    private RectTransform rect;

    [SerializeField]
    public STATUS status { get; protected set; }

    [SerializeField]
    public WICKETDOWNCASE wicketdowncase { get; protected set; }

    public float GetHeight()
    {
        return rect.rect.height;
    }

    public enum STATUS
    {
        INJURY,
        SUBSTITION,
        GETSCORE,
        WICKETDOWN,
    }

    public enum ACHIEVED
    {
        NONE,
        THIRTY,
        FIFTY,
        CENTURY,
    }

    public enum WICKETDOWNCASE
    {
        NONE,
        BOWLED_OUT,
        BOWLER,
        CATCH_OUT,
        RUN_OUT,
        LEG_BEFORE_WICKET,
        STUMPED_OUT
    }
}
