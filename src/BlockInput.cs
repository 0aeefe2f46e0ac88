/*
 * Passes isEnable to the tutorial manager's input block on entering; this action never calls
 * Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class BlockInput : FsmStateAction
{
	[HutongGames.PlayMaker.Tooltip( "Are you gonna block input? if yes, then ctick it" )]
	public FsmBool isEnable;
	
	public override void OnEnter()
	{
		TutorialManager.Instance.BlockInput( isEnable.Value );
	}
}
