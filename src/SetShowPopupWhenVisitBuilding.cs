using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Tells the open ground, through isShow, whether to show a popup when a building is visited.
/// Without an open ground, it logs an error; this action never calls Finish.
/// </summary>
public class SetShowPopupWhenVisitBuilding : FsmStateAction
{
    public bool isShow;

    public SetShowPopupWhenVisitBuilding()
    {

    }

    public override void Reset()
    {

    }

    public override void OnEnter()
    {
        Ground ground = TopMenu.Instance.Menu.GetGround();

        if ( ground != null)
        {
            ground.SetShowPopupWhenVisitBuilding( isShow );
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
