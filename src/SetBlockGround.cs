using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Sets the open ground's block state from isActive on entering. With no open ground, it only logs
/// an error; this action never calls Finish.
/// </summary>
public class SetBlockGround : FsmStateAction
{
    public bool isActive;

    public SetBlockGround()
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
            ground.SetBlockGround( isActive );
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
