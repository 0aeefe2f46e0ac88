using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Turns off the squad scroll views, plays the tutorial's sample drag from objectFrom to objectTo
/// (found by tag or name), and finishes right away. The tutorial cursor is cleared when the state
/// exits.
/// </summary>
public class PlaySampleDragAnimation : FsmStateAction
{
    [RequiredField]
    public FsmString objectFrom;

    [RequiredField]
    public FsmString objectTo;
    public FsmBool findByTag;

    public PlaySampleDragAnimation()
    {
    }

    public override void OnEnter()
    {
        SquadContent.inst.SetEnabledScrollViews( false );
		if (findByTag.Value)
		{
		    TutorialManager.Instance.PlayDragSampleAnimationByTag( objectFrom.Value, objectTo.Value);
		}
		else
		{
		    TutorialManager.Instance.PlayDragSampleAnimationByName( objectFrom.Value, objectTo.Value);
		}
        Finish();
    }
    
    public override void OnExit()
    {
        TutorialManager.Instance.ClearCursor();
    }
}
