/*
 * Forwards the configured event name to TutorialManager's TriggerTutorialEvent on state entry and
 * finishes at once.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = System.Object;

public class TriggerTutorialEvent : FsmStateAction
{
    public FsmString eventName;

    public override void Reset()
    {
        eventName = string.Empty;
    }

    public override void OnEnter()
    {
        TutorialManager.Instance.TriggerTutorialEvent(eventName.Value);
        Finish();
    }
}
