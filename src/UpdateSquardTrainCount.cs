/*
 * Asks TutorialManager to adjust the squad training count to meet the reward requirement. It skips
 * the call when no manager exists and finishes on entry either way.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = System.Object;

public class UpdateSquardTrainCount: FsmStateAction
{
    public override void Reset()
    {
    }

    public override void OnEnter()
    {
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.UpdateSquadTrainingCountToFitWithRewardRequirement();
        }
        
        Finish();
    }
}
