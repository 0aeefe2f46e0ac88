/*
 * Checks each frame whether the chosen object is ready, then finishes and sends the optional
 * event. Ready means the transfer scout content is not busy, or that the home match preview holds
 * a next match. None counts as ready at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class WaitForObjectToLoad : FsmStateAction
{
    [RequiredField]
    public ObjectToWait objectToWait;
    
    public FsmEvent finishEvent;

    private bool IsFinishLoading()
    {
        switch (objectToWait)
        {
            case ObjectToWait.TransferScoutContent:
                return !TransferScoutContent.Instance.IsBusy;
            case ObjectToWait.NextMatchPreview:
                return Home.Instance.MatchPreviewContent.IsMatchExist(); 
            
            case ObjectToWait.None:
                return true;

            // An unknown enum value is logged as an error but treated as loaded, so the action
            // still finishes and the FSM moves on.
            default:
                Debug.LogError("WaitForObjectToLoad: Undefine objectToWait enum type: " + objectToWait);
                return true;
        }
    }

    public override void OnEnter()
    {
        
    }

    public override void OnUpdate()
    {
        var isFinishLoading = IsFinishLoading();

        if (isFinishLoading == false)
        {
            return;
        }

        Finish();
        if (finishEvent != null)
        {
            Fsm.Event(finishEvent);
        }
    }
}
