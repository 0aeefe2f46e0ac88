/*
 * Looks up a popup by name through UIManager and sets the interactable flag of each named Button
 * under it when the state is entered.
 */
using System;
using HutongGames.PlayMaker;

public class SetInteractableButton : FsmStateAction
{
    public string popupName;
    public bool interactable;

    [ArrayEditor(VariableType.String)]
    public FsmArray buttonNameArray;

    public override void OnEnter()
    {
        UIManager uiMgr = UIManager.inst;
        BasePopup popup = uiMgr.GetPopup(popupName);
        if (buttonNameArray == null)
        {
            return;
        }

        // Each name is searched recursively with FindDeepChild, so a button may sit at any depth
        // in the popup's hierarchy.
        foreach (string buttonName in buttonNameArray.Values)
        {
            var target = popup.transform.FindDeepChild(buttonName);
            var targetButton = target.GetComponent<UnityEngine.UI.Button>();
            targetButton.interactable = interactable;
        }
    }
}
