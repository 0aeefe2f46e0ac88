using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Sets the tutorial manager's live-match pause flag from pause, then finishes at once.
/// </summary>
public class PauseLiveMatch : FsmStateAction
{
    public FsmBool pause;

    public PauseLiveMatch()
    {

    }

    public override void OnEnter()
    {
        TutorialManager.Instance.PauseLiveMatch = pause.Value;
        Finish();

    }
}
