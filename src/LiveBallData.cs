using System;
using System.Collections.Generic;

/// <summary>
/// One ball of a live match: every server event recorded at the same inning, over and ball, in
/// record order. Runs holds all runs of the ball, extras included.
/// </summary>
[Serializable]
public class LiveBallData
{
	public enum OutReason
	{
		None,
		BowlOut,
		CatchOut,
		RunOut,
		StompOut,
		LbwOut
	}

	public MatchTimeLine Timeline;
	public List<LiveActionData> Actions = new List<LiveActionData>();
	public OutReason Out;
	public int Runs;
	public bool Show;

	/// <summary>
	/// The first action of that event type, or null.
	/// </summary>
	public LiveActionData GetAction(MatchRecordEvent.Event eventID)
	{
		return Actions.Find(action => action.EventID == eventID);
	}

	public bool HasAction(MatchRecordEvent.Event eventID)
	{
		return GetAction(eventID) != null;
	}

	/// <summary>
	/// Looks the action up by its commentary ID, e.g. "BatmanOutBowl".
	/// </summary>
	public bool HasAction(string actionID)
	{
		return Actions.Exists(action => action.ID == actionID);
	}
}
