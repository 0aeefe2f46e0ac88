/*
 * Tutorial hook that finds the Home object in the scene and resets its home page.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class HomeTutorial : TutorialBase
{
	public void ResetHomePage()
	{
		Home homeScene = FindObjectOfType( typeof( Home ) ) as Home;
		homeScene.ResetHome();
	}
}
