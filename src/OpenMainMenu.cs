using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Passes buttonName to the tutorial manager's OpenMainMenu on entering; this action does not call
/// Finish.
/// </summary>
public class OpenMainMenu : FsmStateAction
{
    public FsmString buttonName;

	public OpenMainMenu()
	{
	}

	public override void OnEnter()
	{
        TutorialManager.Instance.OpenMainMenu( buttonName.Value );
	}
}
