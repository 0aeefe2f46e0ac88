/*
 * Shows the tutorial and places a localized text bubble at the given anchored position, with
 * backdrop and full-character options. It neither waits for input nor calls Finish, and never
 * hides the bubble itself.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = System.Object;

public class ShowTutorialText : FsmStateAction
{
    public FsmString textKey;
    public FsmBool isEnableBackdrop;
    public FsmFloat xPos;
    public FsmFloat yPos;
    public FsmBool isFullCharacter;

    public override void Reset()
    {
        textKey = string.Empty;
        xPos = 0;
        yPos = 0;
        isEnableBackdrop = true;
        isFullCharacter = false;
    }

    public override void OnEnter()
    {
        TutorialManager.Instance.ShowTutorial();
        TutorialManager.Instance.ShowText(textKey.Value,xPos.Value,yPos.Value,isEnableBackdrop.Value, isFullCharacter.Value);
    }
}
