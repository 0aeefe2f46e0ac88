/*
 * Sets the top menu's outside-click permission to the inverse of isForce: true blocks clicks
 * outside the menu, and false allows them again.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ForceToClickMainMenu : FsmStateAction
{
	public FsmBool isForce;
    
    public override void Reset()
    {
        isForce.Value = false;
    }

    public override void OnEnter()
    {
		TopMenu.Instance.Menu.isEnableToClickOutside = !isForce.Value;
    }
}
