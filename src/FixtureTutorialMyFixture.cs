/*
 * Tutorial hooks that find the Fixtures object in the scene and switch its match layout between
 * tutorial mode and normal mode.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class FixtureTutorialMyFixture : TutorialBase
{
	
	public void RelocateMatchToTutorialMode()
	{
		Fixtures fixtureScene = FindObjectOfType( typeof( Fixtures ) ) as Fixtures;
		fixtureScene.relocateToMatchTutorial();
	}

	public void RelocateMatchToNormalMode()
	{
		Fixtures fixtureScene = FindObjectOfType( typeof( Fixtures ) ) as Fixtures;
		fixtureScene.relocateToNormal();
	}
}
