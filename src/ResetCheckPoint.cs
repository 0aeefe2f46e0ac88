using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Sets the tutorial checkpoint to an empty string and finishes; CompareCheckPoint treats that
/// empty value the same as null.
/// </summary>
public class ResetCheckPoint : FsmStateAction
{
    public ResetCheckPoint()
    {

    }

    public override void OnEnter()
    {
        TutorialManager.Instance.UpdateCheckPoint(string.Empty);
		Finish();
    }
}
