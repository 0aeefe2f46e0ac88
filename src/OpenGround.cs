using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Asks the top menu to go to the ground at facilityType, inside or outside, and finishes after
/// startAnimDelay plus animationTime seconds.
/// </summary>
public class OpenGround : FsmStateAction
{
    public FacilityType facilityType;
    public bool isInside;
	public float startAnimDelay;
	public float animationTime = 1;

    public OpenGround()
    {

    }

	public override void Reset()
	{

	}

	public override void OnEnter()
	{
        TopMenu.Instance.Menu.GotoGround( facilityType, isInside, startAnimDelay, animationTime );
		// For example, a delay of 0.25 and a time of 1 finish the state 1.25 seconds after entry.
		float _time = startAnimDelay + animationTime;
		StartCoroutine( waitGroundAnime( _time ) );
	}

    IEnumerator waitGroundAnime( float second )
    {
        yield return new WaitForSeconds( second );
        Finish();
    }

    public override void OnExit()
    {

    }
}
