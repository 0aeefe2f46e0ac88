/*
 * Defines the serializable simulation record. MatchRecordEvent stores one event with its actor,
 * type, innings/over/ball position and raw detail text. MatchRecord gathers a match's teams, event
 * list, selected timelines, man of the match and per-ball visualization data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct MatchRecordEvent
{
	/// <summary>
	/// Values are not in declaration order, and IsSystemEvent classifies by numeric value, so
	/// changing a number can move an event between the system and non-system groups.
	/// </summary>
	public enum Event
	{
		ASSIGN_WICKETKEEPER = 1,
		ASSIGN_BOWLER = 2,
		ASSIGN_BATSMAN_A = 4,
		ASSIGN_BATSMAN_B = 3,
		TEAM_RESULT = 5,
		TEAM_BATS_FIRST = 6,

		PLAYER_EXCHANGE = 16,
		BATSMAN_BATS = 17,
		PLAYER_OUT = 18,
		PLAYER_IN = 19,

		BATSMAN_LEAVE = 10,
		FILDER_MISSED_BALL = 14,

		ILLEGAL_BOWLED_BALL_ATK_EXTRA = 8,
		ILLEGAL_BOWLED_BALL_DEF_EXTRA = 7,

		BATSMAN_NOT_HIT_BALL = 21,

		BATSMAN_HIT_BALL = 22,

		FILDER_CATCH_BALL_ON_GROUND = 23,
		FIELDER_THROW_BALL_BACK = 25,
		WICKETKEEPER_CATCH_BALL = 26,

		BOWLER_THROW_BALL = 30,
		BATSMAN_DO_0_RUN = 31,
		BATSMAN_DO_1_RUN = 33,
		BATSMAN_DO_2_RUN = 35,
		ILLEGAL_BOWLED_BALL_WD = 40,

		BATSMAN_DO_3_RUN = 50,
		BATSMAN_DO_MORE_THAN_3_RUN = 60,
		BALL_HIT_BOUNDARY = 70,
		BALL_OUT_OF_FIELD = 80,

		ILLEGAL_BOWLED_BALL_NB = 45,

		BATSMAN_OUT_RUN = 101,
		BATSMAN_OUT_CAUGHT = 102,
		BATSMAN_OUT_BOWL = 103,
		BATSMAN_OUT_STUMPED = 100,
		BATSMAN_OUT_LBW = 104,

		FIELDER_INJURIES = 90,
		BOWLER_INJURIES = 91,
		BATSMAN_INJURIES = 92,

		TIE_BREAKER = 111,

		END_GAME_PLAYED_ALL_OVER = 112,
		END_GAME_BATSMEN_OUT = 113,
		END_GAME_MORE_SCORE = 114,
		UNDEFIND = 0,
	}

	public enum MatchResult
	{
		WIN_NORMAL,
		WIN_TIE,
		WIN_BYE,
		DRAW,
		LOSE
	}

	public Guid MainActor;
	public Event EventType;
	public int Inning;
	public int Over;
	public int Ball;
	public string eventRawDetail;

	/// <summary>
	/// Values below 21 are system events: the assignments, team result and bats-first, player
	/// exchange/bats/out/in, batsman leave, missed ball, the two extras and UNDEFIND.
	/// BATSMAN_NOT_HIT_BALL (21) and everything above are not.
	/// </summary>
	public static bool IsSystemEvent(Event matchEvent)
	{
		return (int)matchEvent < 21;
	}
}

/// <summary>
/// Data object containing all the information related to match simulation.
/// </summary>
[Serializable]
public class MatchRecord
{
	#region members
	public Guid MatchID;
	public TeamData HomeTeam;
	public TeamData AwayTeam;
	public List<MatchRecordEvent> Events;
	public List<MatchTimeLine> SelectedEvents;
	public Guid ManOfMatch;
	/// <summary>
	/// Initialized to an empty list, unlike Events and SelectedEvents, which start null.
	/// </summary>
	public List<BallVisualizationData> BallVisualizationData = new List<BallVisualizationData>();
	#endregion
}
