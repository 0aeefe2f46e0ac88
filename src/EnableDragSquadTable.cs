using UnityEngine;
using HutongGames.PlayMaker;

public class EnableDragSquadTable : FsmStateAction
{
    public FsmBool isEnable;

    /// <summary>
    /// Enables or disables the scroll views according to the isEnable value.
    /// </summary>
    public override void OnEnter()
    {
        SquadContent.inst.SetEnabledScrollViews( isEnable.Value );
    }
}
