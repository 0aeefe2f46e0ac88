using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Triggers the open ground's zoom-out button as if it were clicked. The ground must already be
/// open; otherwise only an error is logged, and this action never calls Finish.
/// </summary>
public class ClickZoomOutGroundIconButton : FsmStateAction
{
    public ClickZoomOutGroundIconButton()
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
            ground.AutoClickZoomOutButton();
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
