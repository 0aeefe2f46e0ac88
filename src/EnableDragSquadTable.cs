using UnityEngine;
using HutongGames.PlayMaker;

public class EnableDragSquadTable : FsmStateAction
{
    public FsmBool isEnable;

    /// <summary>
    /// Always disables the scroll views; the isEnable value is ignored.
    /// </summary>
    public override void OnEnter()
    {
        SquadContent.inst.SetEnabledScrollViews( false );
    }
}
