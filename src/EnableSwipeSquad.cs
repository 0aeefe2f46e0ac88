/*
 * Turns horizontal scrolling of the squad content's nested scroll view on or off, following
 * isEnable.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class EnableSwipeSquad : FsmStateAction
{
    public FsmBool isEnable;

    public override void OnEnter()
    {
        SquadContent.inst.gameObject.GetComponent<ScrollViewNested>().horizontal = isEnable.Value;
    }
}
