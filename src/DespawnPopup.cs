/*
 * Removes the popup with the given name through the UI manager on entering; this action does not
 * call Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class DespawnPopup : FsmStateAction
{
    public FsmString popupName;

    public override void Reset()
    {
        popupName.Value = string.Empty;
    }

    public override void OnEnter()
    {
        UIManager.inst.DespawnPopup( popupName.Value );
    }
}
