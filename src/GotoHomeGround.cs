/*
 * Sends the open ground view back to its home position with no start delay and finishes after
 * animationTime seconds. With no open ground, it logs an error and never finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

public class GotoHomeGround : FsmStateAction
{
    /// <summary>
    /// Defaults to 1 second; the same value drives both the ground move and the wait.
    /// </summary>
    public float animationTime = 1;

    public GotoHomeGround()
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
            // The camera move starts at once and takes animationTime, so the state finishes as it ends.
            StartCoroutine(ground.GotoHome( 0f, animationTime ));
            StartCoroutine( waitGroundAnime( animationTime ) );
        }
        else
        {
            UnityEngine.Debug.LogError( "ground == null, Open ground first" );
        }
    }

    IEnumerator waitGroundAnime(float second)
    {
        yield return new WaitForSeconds( second );
        Finish();
    }

    public override void OnExit()
    {

    }
}
