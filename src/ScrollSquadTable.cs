using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Switches the squad lineup table to its SUBS page on entering; this action does not call Finish.
/// </summary>
public class ScrollSquadTable : FsmStateAction
{
    [HutongGames.PlayMaker.Tooltip( "0 is Buttom 1 is TOP" )]
    [RequiredField]
    public FsmFloat scrollValue;

    public ScrollSquadTable()
    {
    }

    public override void OnEnter()
    {
        SquadContent.inst.SquadLineUpTable.SetPage( SquadLineUpTable.PAGE.SUBS );
    }
}
