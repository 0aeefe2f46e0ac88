using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Tutorial hooks that find the player view popup in the scene and turn its click-to-quit behaviour
/// off or on through SetClickBlackToQuit.
/// </summary>
public class PlayerViewPopupTutorial : TutorialBase
{
	public void SetClosePopupDisable()
	{
		PlayerViewPopup playerViewPopup = FindObjectOfType(typeof( PlayerViewPopup )) as PlayerViewPopup;
		playerViewPopup.SetClickBlackToQuit( false );
	}

	public void SetClosePopupEnable()
	{
		PlayerViewPopup playerViewPopup = FindObjectOfType(typeof( PlayerViewPopup )) as PlayerViewPopup;
		playerViewPopup.SetClickBlackToQuit( true );
	}
}
