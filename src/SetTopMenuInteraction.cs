/*
 * Enables or disables the top menu's interaction from the FSM bool, then finishes at once so the
 * state can move on.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class SetTopMenuInteraction : FsmStateAction
{
    public FsmBool isEnable;

    public override void OnEnter()
    {
        var topMenu = TopMenu.Instance;
        topMenu.SetTopMenuInteraction(isEnable.Value);
        Finish();
    }
}
