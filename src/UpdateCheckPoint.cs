/*
 * Saves a tutorial checkpoint through TutorialManager and reports it to AnalyticManager, then
 * finishes. A null or empty checkpoint only logs a warning and finishes, so neither manager is
 * called; otherwise the checkpoint is stored before it is reported.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = System.Object;

public class UpdateCheckPoint : FsmStateAction
{
    public FsmString checkPoint;
    
    public override void Reset()
    {
        checkPoint = string.Empty;
    }

    public override void OnEnter()
    {
        var tutorialMgr = TutorialManager.Instance;
        string checkPointToUpdate = checkPoint.Value;
        if (string.IsNullOrEmpty(checkPointToUpdate))
        {
            Debug.LogWarning("UpdateCheckPoint: checkPoint to update is null or empty. It will not be updated.");
            Finish();
            return;
        }
        TutorialManager.Instance.UpdateCheckPoint(checkPointToUpdate);
        
        var analyticMgr = AnalyticManager.Instance;
        analyticMgr.TutorialCheckpointReach(checkPointToUpdate);

        Finish();
    }
}
