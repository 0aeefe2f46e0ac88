/*
 * Moves the open ground view toward the stadium area and finishes after startAnimDelay plus
 * animationTime seconds. Without an open ground, it logs an error and the state stays unfinished.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

public class GotoStadiamArea : FsmStateAction
{
    public float startAnimDelay;
    public float animationTime = 1;

    public GotoStadiamArea()
    {

    }

    public override void Reset()
    {

    }

    public override void OnEnter()
    {
        Debug.Log("GotoStadiamArea");
        Ground ground = TopMenu.Instance.Menu.GetGround();

        if ( ground != null)
        {
            // Passes false where GotoGroundBuilding passes true for the same call.
            StartCoroutine(ground.GotoBuilding( FacilityType.Stadium, false, startAnimDelay, animationTime ) );
            // For example, a delay of 0 and a time of 1 finish the state one second after entry.
            StartCoroutine( waitGroundAnime( startAnimDelay + animationTime ) );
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
