/*
 * Moves the open ground view to the building of facilityType and finishes after startAnimDelay
 * plus animationTime seconds. Without an open ground, it logs an error and stays unfinished.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

public class GotoGroundBuilding : FsmStateAction
{
    public FacilityType facilityType;
    public float startAnimDelay;
    public float animationTime = 1;

    public GotoGroundBuilding()
    {

    }

    public override void Reset()
    {

    }

    public override void OnEnter()
    {
        Debug.Log("GotoGroundBuilding");
        Ground ground = TopMenu.Instance.Menu.GetGround();

        if ( ground != null)
        {
            // Passes true where the stadium action passes false for the same call.
            StartCoroutine(ground.GotoBuilding( facilityType, true, startAnimDelay, animationTime ) );
            // For example, a delay of 0.5 and a time of 1 finish the state 1.5 seconds after
            // entry.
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
