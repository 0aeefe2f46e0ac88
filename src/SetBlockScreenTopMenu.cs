using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Shows or hides the top menu's block screen from isEnable, and does nothing when no top menu
/// instance exists.
/// </summary>
public class SetBlockScreenTopMenu : FsmStateAction
{
	[HutongGames.PlayMaker.Tooltip( "Are you gonna block input? if yes, then ctick it" )]
	public FsmBool isEnable;
	
	public override void OnEnter()
	{
		if (TopMenu.Instance != null)
		{
			TopMenu.Instance.SetActiveBlockScreen( isEnable.Value );
		}
	}
}
