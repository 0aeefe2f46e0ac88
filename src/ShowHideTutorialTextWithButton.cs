/*
 * Shows a localized tutorial bubble with a localized button. It waits for a button click or, in
 * any-key mode, a key press. It then hides the popup or only its bubble and sends the event half a
 * second later. Two flags coordinate input: sendingEvent blocks key presses for the first 0.5 s
 * and after one is accepted, while eventScheduled allows only one hide-and-send per state entry.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Object = System.Object;


public class ShowHideTutorialTextWithButton : FsmStateAction
{
    public FsmString textKey;
    public FsmString textKeyButton;
    public FsmBool isEnableBackdrop;
    public FsmFloat xPos;
    public FsmFloat yPos;
    public FsmBool isFullCharacter;
    /// <summary>
    /// Initialized to true; Reset leaves this field unchanged.
    /// </summary>
    public FsmBool useAnykey = true;
    public FsmBool isHideBubbleOnly;
    public FsmEvent sendEvent;

    /// <summary>
    /// Set on entry and after an accepted input; cleared 0.5 s after entry by delayAllowEvent.
    /// </summary>
    private bool sendingEvent;
    /// <summary>
    /// Reset on entry; once true, further clicks and key presses are ignored until the state is
    /// entered again.
    /// </summary>
    private bool eventScheduled;

    public override void Reset()
    {
        textKey = string.Empty;
        textKeyButton = string.Empty;
        xPos = 0;
        yPos = 0;
        isEnableBackdrop = true;
        isFullCharacter = false;
        sendEvent = null;
    }

    public override void OnEnter()
    {
        sendingEvent = true;
        eventScheduled = false;
        TutorialManager.Instance.ShowTutorial();
        TutorialManager.Instance.ShowTextWithButton(textKeyButton.Value, textKey.Value, xPos.Value, yPos.Value, isEnableBackdrop.Value, isFullCharacter.Value);
        // Clearing old listeners first means a click reaches only this action's OnClick, not
        // handlers added by earlier entries or other actions using the same button.
        TutorialManager.Instance.GetButton().onClick.RemoveAllListeners();
        TutorialManager.Instance.GetButton().onClick.AddListener(OnClick);
        StartCoroutine(delayAllowEvent(0.5F));
    }

    /// <summary>
    /// Unlike any-key input, a click is not gated by sendingEvent, but only one event is scheduled
    /// per state entry.
    /// </summary>
    public void OnClick()
    {
        Debug.Log("OnClick Tutorial Button");
        if (eventScheduled)
        {
            return;
        }
        eventScheduled = true;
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
        if (Input.anyKeyDown && useAnykey.Value && !sendingEvent && !eventScheduled)
        {
            eventScheduled = true;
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

    public override void OnExit()
    {
        if (!useAnykey.Value)
        {
            TutorialManager.Instance.HideTutorialPopup();
            Finish();
        }
    }
}
