/*
 * Shows the milestone-finished popup through TutorialManager with the configured text, confetti
 * and click-to-close options. It then polls each frame until the manager reports the popup closed,
 * and sends the chosen event.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = System.Object;

public class ShowFinishedMilestone : FsmStateAction
{
    public FsmString descText;
    public FsmString buttonText;
    public FsmBool isConfettiEnable;
    public FsmBool isClickCloseEnable;
    public FsmEvent sendEvent;

    public override void Reset()
    {
        descText = string.Empty;
        buttonText = string.Empty;
        isConfettiEnable = true;
        sendEvent = null;
    }

    public override void OnEnter()
    {
        TutorialManager.Instance.ShowFinishMileStone(descText.Value, buttonText.Value, isConfettiEnable.Value, isClickCloseEnable.Value);
    }

    public override void OnUpdate()
    {
        // Polled every frame while the state is active; the action never calls Finish, so this
        // event is what moves the FSM on.
        if (TutorialManager.Instance.GetFinishedClose())
            Fsm.Event(sendEvent);
    }
}
