/*
 * Raises isReleaseEvent and then finishes, as soon as the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CheckBuild : FsmStateAction
{
	public FsmEvent isDebugEvent;
	public FsmEvent isReleaseEvent;

	public override void OnEnter()
	{
		Fsm.Event(isReleaseEvent);
		Finish();
	}
}
