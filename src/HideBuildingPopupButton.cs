/*
 * Asks the open ground to hide its building popup automatically. If the ground is not open, only
 * an error is logged; this action never calls Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class HideBuildingPopupButton : FsmStateAction
{
    public HideBuildingPopupButton()
    {

    }

    public override void Reset()
    {

    }

    public override void OnEnter()
    {
        Ground ground = TopMenu.Instance.Menu.GetGround();

        if ( ground != null )
        {
            ground.AutoHidePopup();
        }
        else
        {
            UnityEngine.Debug.LogError( "ground == null, Open ground first" );
        }
    }

    public override void OnExit()
    {

    }
}
