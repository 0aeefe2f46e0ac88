/*
 * Turns the TutorialManager block screen on or off when the state is entered, or logs a message
 * when no manager instance exists.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class ShowBlockScreen : FsmStateAction
{
    public bool isEnable;

    public override void Reset()
    {
    }

    public override void OnEnter()
    {
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.blockScreen.SetActive(isEnable);
        }
        else
        {
            Debug.Log("TutorialManager.Instance != null");
        }
    }

    public override void OnExit()
    {
        // The action finishes only as the state is left, not on entry.
        Finish();
    }
}
