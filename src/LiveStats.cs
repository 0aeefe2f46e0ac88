using System;
using System.Collections.Generic;

/// <summary>
/// Running score of a live match, built ball by ball as Live plays the record back
/// (ProcessBallData). The report's stats (MatchReportData) come from the server in the same
/// TeamStats shape.
/// </summary>
public class LiveStats
{
	/// <summary>
	/// How a batter got out. OutEvent stays UNDEFIND while the batter is not out; AdditionalActors
	/// holds the event's ids separated by '|': batter, out maker, bowler.
	/// </summary>
	[Serializable]
	public struct OutReason
	{
		public MatchRecordEvent.Event OutEvent;
		public string AdditionalActors;
	}

	[Serializable]
	public class PlayerStats
	{
		public int BallBatted;
		public int BallBowled;
		public int CatchBallMidAir;
		public int RunsLost;
		public int ExtraLost;
		public int RunsScored;
		public int Scored4;
		public int Scored6;
		public int WicketsTaken;
		public float Economy;
		public float StrikeRate;
		public bool IsInjured;
		public OutReason OutReason;
	}

	/// <summary>
	/// One side: its batting (runs, wickets lost, extras received) and, in PlayersStats, its
	/// players' batting and bowling.
	/// </summary>
	[Serializable]
	public class TeamStats
	{
		public int Runs;
		public int Boundry4;
		public int Boundry6;
		public int WicketsLost;
		public int Extras;
		public int Thirties;
		public int Centuries;
		public int BowlOut;
		public float RunRate;
		public float AvgBattingStrikeRate;
		public float AvgEconomyRate;
		public MatchResult Result;
		public MatchTimeLine playTime;
		public Dictionary<Guid, PlayerStats> PlayersStats = new Dictionary<Guid, PlayerStats>();
	}

	public TeamStats HomeStats = new TeamStats();
	public TeamStats AwayStats = new TeamStats();

	private LiveMatchData liveMatchData;
	private TeamStats battingStats;
	private Guid lastBowler;

	/// <summary>
	/// Runs of the side that batted on the last ball processed.
	/// </summary>
	public int Runs
	{
		get { return battingStats == null ? 0 : battingStats.Runs; }
	}

	/// <summary>
	/// Wickets that the side batting on the last ball processed has lost.
	/// </summary>
	public int WicketsTaken
	{
		get { return battingStats == null ? 0 : battingStats.WicketsLost; }
	}

	/// <summary>
	/// Runs the side batting second still needs: the first innings' runs plus one, less its own.
	/// </summary>
	public int RunsToWin
	{
		get
		{
			bool homeBatFirst = liveMatchData != null && liveMatchData.HomeBatFirst;
			TeamStats first = homeBatFirst ? HomeStats : AwayStats;
			TeamStats second = homeBatFirst ? AwayStats : HomeStats;
			return first.Runs + 1 - second.Runs;
		}
	}

	public void SetLiveMatchData(LiveMatchData matchData)
	{
		liveMatchData = matchData;
	}

	/// <summary>
	/// The player's stats from either side; an empty PlayerStats for a player who has done nothing
	/// yet.
	/// </summary>
	public PlayerStats GetPlayerStats(Guid playerID)
	{
		PlayerStats stats;
		if (HomeStats.PlayersStats.TryGetValue(playerID, out stats) || AwayStats.PlayersStats.TryGetValue(playerID, out stats))
			return stats;
		return new PlayerStats();
	}

	/// <summary>
	/// Adds one ball: its runs, boundaries, extras and wicket to the batting side and its players,
	/// the runs conceded, wickets and catches to the bowling side and its players.
	/// </summary>
	public void ProcessBallData(LiveBallData ballData, bool isHomeTeamBatting)
	{
		TeamStats batting = isHomeTeamBatting ? HomeStats : AwayStats;
		TeamStats bowling = isHomeTeamBatting ? AwayStats : HomeStats;
		battingStats = batting;
		batting.playTime = ballData.Timeline;
		batting.Runs += ballData.Runs;

		Guid striker = Guid.Empty;
		Guid bowler = Guid.Empty;
		foreach (LiveActionData action in ballData.Actions)
		{
			if (action.EventID == MatchRecordEvent.Event.ASSIGN_BOWLER || action.EventID == MatchRecordEvent.Event.BOWLER_THROW_BALL)
				lastBowler = action.GetIDParam(MatchDataManager.actorKey);
			if (bowler == Guid.Empty)
				bowler = action.GetIDParam(MatchDataManager.bowlerKey);
			if (striker == Guid.Empty && IsBatsmanEvent(action.EventID))
				striker = action.GetIDParam(MatchDataManager.actorKey);
		}
		if (bowler == Guid.Empty)
			bowler = lastBowler;
		lastBowler = bowler;

		PlayerStats bowlerStats = GetOrAddPlayerStats(bowling, bowler);
		if (striker != Guid.Empty)
		{
			GetOrAddPlayerStats(batting, striker).BallBatted++;
			bowlerStats.BallBowled++;
		}

		foreach (LiveActionData action in ballData.Actions)
		{
			Guid actor = action.GetIDParam(MatchDataManager.actorKey);
			int score = action.GetNumberParam(MatchDataManager.scoreKey);
			switch (action.EventID)
			{
				case MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_ATK_EXTRA:
					batting.Extras += score;
					bowlerStats.ExtraLost += score;
					break;
				case MatchRecordEvent.Event.BALL_HIT_BOUNDARY:
				case MatchRecordEvent.Event.BALL_OUT_OF_FIELD:
				case MatchRecordEvent.Event.BATSMAN_DO_1_RUN:
				case MatchRecordEvent.Event.BATSMAN_DO_2_RUN:
				case MatchRecordEvent.Event.BATSMAN_DO_3_RUN:
				case MatchRecordEvent.Event.BATSMAN_DO_MORE_THAN_3_RUN:
					PlayerStats batter = GetOrAddPlayerStats(batting, actor);
					if (batter.RunsScored < 30 && batter.RunsScored + score >= 30)
						batting.Thirties++;
					if (batter.RunsScored < 100 && batter.RunsScored + score >= 100)
						batting.Centuries++;
					batter.RunsScored += score;
					GetOrAddPlayerStats(bowling, action.GetIDParam(MatchDataManager.bowlerKey), bowlerStats).RunsLost += score;
					if (action.EventID == MatchRecordEvent.Event.BALL_HIT_BOUNDARY)
					{
						batting.Boundry4++;
						batter.Scored4++;
					}
					else if (action.EventID == MatchRecordEvent.Event.BALL_OUT_OF_FIELD)
					{
						batting.Boundry6++;
						batter.Scored6++;
					}
					break;
				case MatchRecordEvent.Event.BATSMAN_INJURIES:
					GetOrAddPlayerStats(batting, actor).IsInjured = true;
					break;
				case MatchRecordEvent.Event.BOWLER_INJURIES:
				case MatchRecordEvent.Event.FIELDER_INJURIES:
					GetOrAddPlayerStats(bowling, actor).IsInjured = true;
					break;
				case MatchRecordEvent.Event.TEAM_RESULT:
					SetResults();
					break;
			}

			if (MatchDataManager.IsMatchOutReasonEvent(action.EventID))
			{
				Guid outMaker = action.GetIDParam(MatchDataManager.outMakerKey);
				Guid outBowler = action.GetIDParam(MatchDataManager.bowlerKey);
				batting.WicketsLost++;
				if (action.EventID == MatchRecordEvent.Event.BATSMAN_OUT_BOWL)
					batting.BowlOut++;
				if (action.EventID == MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT)
					GetOrAddPlayerStats(bowling, outMaker).CatchBallMidAir++;
				// A run out is the fielder's, not the bowler's wicket.
				if (action.EventID != MatchRecordEvent.Event.BATSMAN_OUT_RUN)
					GetOrAddPlayerStats(bowling, outBowler, bowlerStats).WicketsTaken++;
				GetOrAddPlayerStats(batting, actor).OutReason = new OutReason
				{
					OutEvent = action.EventID,
					AdditionalActors = string.Join("|", actor, outMaker, outBowler)
				};
			}
		}

		UpdateRates(batting);
		UpdateRates(bowling);
	}

	private static bool IsBatsmanEvent(MatchRecordEvent.Event eventID)
	{
		switch (eventID)
		{
			case MatchRecordEvent.Event.BATSMAN_BATS:
			case MatchRecordEvent.Event.BATSMAN_HIT_BALL:
			case MatchRecordEvent.Event.BATSMAN_NOT_HIT_BALL:
			case MatchRecordEvent.Event.BATSMAN_DO_0_RUN:
			case MatchRecordEvent.Event.BATSMAN_DO_1_RUN:
			case MatchRecordEvent.Event.BATSMAN_DO_2_RUN:
			case MatchRecordEvent.Event.BATSMAN_DO_3_RUN:
			case MatchRecordEvent.Event.BATSMAN_DO_MORE_THAN_3_RUN:
			case MatchRecordEvent.Event.BALL_HIT_BOUNDARY:
			case MatchRecordEvent.Event.BALL_OUT_OF_FIELD:
				return true;
			default:
				return MatchDataManager.IsMatchOutReasonEvent(eventID);
		}
	}

	/// <summary>
	/// A player missing from the side is added; Guid.Empty gives fallback (a throwaway when null).
	/// </summary>
	private static PlayerStats GetOrAddPlayerStats(TeamStats team, Guid playerID, PlayerStats fallback = null)
	{
		if (playerID == Guid.Empty)
			return fallback ?? new PlayerStats();

		PlayerStats stats;
		if (!team.PlayersStats.TryGetValue(playerID, out stats))
		{
			stats = new PlayerStats();
			team.PlayersStats.Add(playerID, stats);
		}
		return stats;
	}

	/// <summary>
	/// Strike rate is runs per 100 balls faced, economy runs (extras included) per six balls
	/// bowled, run rate runs per over of the side's innings so far.
	/// </summary>
	private static void UpdateRates(TeamStats team)
	{
		float overs = team.playTime.OverAsFloat;
		team.RunRate = overs > 0f ? team.Runs / overs : 0f;

		float strikeRates = 0f, economies = 0f;
		int batters = 0, bowlers = 0;
		foreach (PlayerStats player in team.PlayersStats.Values)
		{
			player.StrikeRate = player.BallBatted > 0 ? player.RunsScored * 100f / player.BallBatted : 0f;
			player.Economy = player.BallBowled > 0 ? (player.RunsLost + player.ExtraLost) * 6f / player.BallBowled : 0f;
			if (player.BallBatted > 0)
			{
				strikeRates += player.StrikeRate;
				batters++;
			}
			if (player.BallBowled > 0)
			{
				economies += player.Economy;
				bowlers++;
			}
		}
		team.AvgBattingStrikeRate = batters > 0 ? strikeRates / batters : 0f;
		team.AvgEconomyRate = bowlers > 0 ? economies / bowlers : 0f;
	}

	/// <summary>
	/// LiveMatchData.Result is the user's side; the other side gets the opposite.
	/// </summary>
	private void SetResults()
	{
		if (liveMatchData == null)
			return;

		MatchResult result = liveMatchData.Result;
		MatchResult opposite = result == MatchResult.Lose ? MatchResult.WinNormal : result == MatchResult.Draw ? MatchResult.Draw : MatchResult.Lose;
		HomeStats.Result = liveMatchData.IsHomeTeam ? result : opposite;
		AwayStats.Result = liveMatchData.IsHomeTeam ? opposite : result;
	}
}
