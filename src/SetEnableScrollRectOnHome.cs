using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Enables or disables the home page scroll rect from isEnable, and is skipped when no Home
/// instance exists.
/// </summary>
public class SetEnableScrollRectOnHome : FsmStateAction
{
	public FsmBool isEnable;

	public override void OnEnter()
	{
		if( Home.Instance != null)
        {
			Home.Instance.SetScrollRectEnable( isEnable.Value );
        }
	}
}
