using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Asks the match data manager to load the tutorial match; once the load callback runs, it raises
/// onLoadComplete and finishes.
/// </summary>
public class LoadTutorialMatch : FsmStateAction
{
	public FsmEvent onLoadComplete;
    public LoadTutorialMatch()
    {
    }

    public override void OnEnter()
    {
        Singleton<MatchDataManager>.Instance.LoadTutorialMatch(()=> {
            Fsm.Event( onLoadComplete );
            Finish();
        });
    }
}
