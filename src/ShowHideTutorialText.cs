/*
 * Shows a localized tutorial bubble at the given position. In any-key mode it waits for a key
 * press, hides the popup or only its bubble, and sends the event half a second later. The
 * sendingEvent flag gates input: it is set on entry, cleared by a coroutine after 0.5 s so an
 * early press is ignored, and set again once a press is accepted.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;
using Object = System.Object;


public class ShowHideTutorialText : FsmStateAction
{
    public FsmString textKey;
    public FsmBool isEnableBackdrop;
    public FsmFloat xPos;
    public FsmFloat yPos;
    public FsmBool isFullCharacter;
    public FsmBool useAnykey;
    public FsmBool isHideBubbleOnly;
    public FsmEvent sendEvent;

    /// <summary>
    /// True while key presses must be ignored: during the first 0.5 s after entry and after a press
    /// has been accepted.
    /// </summary>
    private bool sendingEvent;

    public override void Reset()
    {
        textKey = string.Empty;
        xPos = 0;
        yPos = 0;
        isEnableBackdrop = true;
        isFullCharacter = false;
        sendEvent = null;
    }

    public override void OnEnter()
    {
        sendingEvent = true;
        TutorialManager.Instance.ShowTutorial();
        TutorialManager.Instance.ShowText(textKey.Value, xPos.Value, yPos.Value, isEnableBackdrop.Value, isFullCharacter.Value);
        StartCoroutine(delayAllowEvent(0.5F));
    }

    private IEnumerator delayAllowEvent(float second)
    {
        yield return new WaitForSeconds(second);
        sendingEvent = false;
    }

    private IEnumerator delayFireEvent(float second)
    {
        yield return new WaitForSeconds(second);
        Fsm.Event(sendEvent);
    }
    public override void OnUpdate()
    {
        if (Input.anyKeyDown && useAnykey.Value && !sendingEvent)
        {
            sendingEvent = true;
            
            if (!isHideBubbleOnly.Value)
            {
                TutorialManager.Instance.HideTutorialPopup();
            }
            else
            {
                TutorialManager.Instance.HideBubblePopup();
            }

            StartCoroutine(delayFireEvent(0.5F));
        }
    }

    /// <summary>
    /// Outside any-key mode nothing waits for input, so the popup is hidden here as the state is
    /// left.
    /// </summary>
    public override void OnExit()
    {
        if (!useAnykey.Value)
        {
            TutorialManager.Instance.HideTutorialPopup();
            Finish();
        }
    }
}
