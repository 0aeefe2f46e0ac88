/*
 * Hides the tutorial popup text and finishes right away.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class HideTutorialText : FsmStateAction
{
    public HideTutorialText()
    {

    }

    public override void OnEnter()
    {
        TutorialManager.Instance.HideTutorialPopup();
        Finish();
    }
}
