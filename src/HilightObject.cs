using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Highlights one UI object found by name or tag and points the tutorial arrow at it from the
/// chosen direction after delayShowArrow. It then registers the object's rect transform as the
/// block highlight. If isAutoDisableHilightWhenExit is true, the highlight is cleared on exit;
/// otherwise it remains for a later state to clear.
/// </summary>
public class HilightObject : FsmStateAction
{
    public FsmString nameOrTag;

    public FsmBool findByTag;

    public Direction direction = Direction.Right;
    /// <summary>
    /// Recomputed from direction every time the state is entered.
    /// </summary>
    private int pointerAngle = 0;

    [Title( "Delay arrow" )]
    public float delayShowArrow = 0;

    /// <summary>
    /// Set this to false to keep the highlight after the state ends, for example when a following
    /// state should still show it.
    /// </summary>
    public bool isAutoDisableHilightWhenExit = true;

    [Title( "alphaCut:0.2f, 0.462f" )]
    [HasFloatSlider( 0f, 1f )]
    public FsmFloat alphaCut = 0.462f;

    public enum Direction
    {
        Right,
        Top,
        Left,
        Down,
        None,
    };

    public override void Reset()
    {
        nameOrTag = string.Empty;
        findByTag = false;
        direction = Direction.Right;
    }

    public override void OnEnter()
    {
        // Right, Top, Left and Down map to 0, 90, 180 and 270; None maps to 22, the value
        // HilightMultipleObject passes for all its objects.
        switch (direction)
        {
            case Direction.Right: pointerAngle = 0; break;
            case Direction.Top: pointerAngle = 90; break;
            case Direction.Left: pointerAngle = 180; break;
            case Direction.Down: pointerAngle = 270; break;
            case Direction.None: pointerAngle = 22; break;
        }

        GameObject go;
        string lookupKind;
        if (findByTag.Value)
        {
            TutorialManager.Instance.HilightObjectByTag(nameOrTag.Value, pointerAngle, delayShowArrow, alphaCut.Value);
            go = GameObject.FindWithTag(nameOrTag.Value);
            lookupKind = "tag";
        }
        else
        {
            TutorialManager.Instance.HilightObjectByName(nameOrTag.Value, pointerAngle, delayShowArrow, alphaCut.Value);
            go = GameObject.Find(nameOrTag.Value);
            lookupKind = "name";
        }

        // The manager is asked to highlight before this check, so a missing object only skips the
        // block-highlight step and logs a warning.
        if (go == null)
        {
            Debug.LogWarning( "HilightObject: unable to hilight object(because it is null) using " + lookupKind + ": " + nameOrTag.Value );
            return;
        }

        TutorialManager.Instance.BlockHighLight( go.GetComponent<RectTransform>() );
    }

    public override void OnExit()
    {
        if (isAutoDisableHilightWhenExit)
        {
            TutorialManager.Instance.DisableHilightedObjects();
        }
    }
}
