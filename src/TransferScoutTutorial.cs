/*
 * Tutorial step that finds the scene's TransferScoutContent and resets its scout state on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferScoutTutorial : TutorialBase  {

	public TransferScoutTutorial() {
	}
    
    public void ResetScout()
    {
        var content = FindObjectOfType(typeof(TransferScoutContent)) as TransferScoutContent;
        content.ResetScout();
    }
}
