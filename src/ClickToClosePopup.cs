/*
 * Passes this state's popup name and close flag to UIManager when the state is entered.
 */
using HutongGames.PlayMaker;

public class ClickToClosePopup : FsmStateAction
{
    public FsmBool isClose;
    public FsmString popupName;

    public override void OnEnter()
    {
        UIManager.inst.SetIsClick(popupName.Value, isClose.Value);
    }
}
