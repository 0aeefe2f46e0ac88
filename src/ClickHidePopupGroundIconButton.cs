/*
 * Triggers the open ground's full-view button as if it were clicked. The ground must already be
 * open; otherwise only an error is logged, and this action never calls Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class ClickHidePopupGroundIconButton : FsmStateAction
{
    public ClickHidePopupGroundIconButton()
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
            ground.AutoClickFullViewButton();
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
