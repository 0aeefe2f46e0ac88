/*
 * Fades the tutorial block screen in or out over `time` seconds, then finishes the state once that
 * time has passed. The wait also runs when no tutorial manager exists, so the state still finishes
 * in that case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

public class AnimBlockScreen : FsmStateAction
{
	public float time;
	public BlockScreen.AnimeType anime;

	public AnimBlockScreen()
	{
	}
	
	public override void Reset()
	{
	}
	
	public override void OnEnter()
	{
		if (TutorialManager.Instance != null)
		{
			switch (anime)
			{
			    case BlockScreen.AnimeType.FadeIn:
				    TutorialManager.Instance.blockScreen.FadeIn( time );
				    break;
			    case BlockScreen.AnimeType.FadeOUT:
				    TutorialManager.Instance.blockScreen.FadeOut( time );
				    break;
			}
		}
		else
        {
			Debug.Log( "TutorialManager.Instance != null" );
        }
		
		// The wait equals the fade length, so the next state starts only after the fade ends.
		StartCoroutine( WaitThenFinish( time ) );
	}
	
	IEnumerator WaitThenFinish( float second )
    {
        yield return new WaitForSeconds( second );
        Finish();
    }
}
