/*
 * Holds a loaded match for playback: overs of ball data, both teams seen from the player's side,
 * the result and the aggregate stats. The home/away and winner/loser properties map PlayerTeam and
 * Opponent through IsHomeTeam and Result. The stat properties pick the home or away side of Stats
 * the same way. Overs is built through GetOrAddLiveOverData and ReplaceLiveOverData, which match
 * overs by timeline. It is then scanned by the play-time, match-length and ball-count queries. The
 * IMatchReportDataProvider region re-exposes these fields and derived teams through the interface.
 */
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Data for playback and visualization purposes. 
/// DO NOT STORE match simulate data here. 
/// All data related to match simulate should be transfered to <see cref="MatchRecord"/> object
/// </summary>
public class LiveMatchData : IMatchReportDataProvider
{
	/// <summary>
	/// Kept in insertion order: GetOrAddLiveOverData appends new overs at the end, and the
	/// play-time properties take the last matching entry in this order.
	/// </summary>
	public List<LiveOverData> Overs;
	public MatchData matchData;
	public TeamData PlayerTeam;
	public TeamData Opponent;
	/// <summary>
	/// True when PlayerTeam is the home side; every home/away and player/opponent property below
	/// switches on it.
	/// </summary>
	public bool IsHomeTeam;
	public bool HomeBatFirst;
	public MatchResult Result;
	public LiveStats Stats;
	public Guid ManOfTheMatch;
	public MatchReward matchReward;
	public MatchVisualizationData Visualization;
	public bool isFailToLoad;
	public bool isTutorialMatch;

	#region calculated properties for easy coding
	public SquadData PlayerSquad
	{
		get
		{
			return PlayerTeam.Squad;
		}
	}

	public TeamData HomeTeam
	{
		get
		{
			return IsHomeTeam ? PlayerTeam : Opponent;
		}
	}

	public TeamData AwayTeam
	{
		get
		{
			return !IsHomeTeam ? PlayerTeam : Opponent;
		}
	}

	/// <summary>
	/// Any Result other than Lose counts PlayerTeam as the winner.
	/// </summary>
	public TeamData WinningTeam
	{
		get
		{
			return Result == MatchResult.Lose ? Opponent : PlayerTeam;
		}
	}

	public TeamData LosingTeam
	{
		get
		{
			return Result == MatchResult.Lose ? PlayerTeam : Opponent;
		}
	}

	/// <summary>
	/// Compares club IDs, so the two clubs need distinct IDs for this to tell the sides apart.
	/// </summary>
	public bool IsHomeWon
	{
		get
		{
			return WinningTeam.Club.ID.Equals(HomeTeam.Club.ID);
		}
	}
	/// <summary>
	/// Winner's runs minus loser's runs, e.g. home 180, away 152 with home winning gives 28;
	/// WonByText uses it only when the winner batted first.
	/// </summary>
	public int WonByRuns
	{
		get
		{
			return IsHomeWon ? Stats.HomeStats.Runs - Stats.AwayStats.Runs : Stats.AwayStats.Runs - Stats.HomeStats.Runs;
		}
	}

	/// <summary>
	/// Ten minus the winner's wickets lost, e.g. 3 lost gives 7; this assumes ten wickets per
	/// innings.
	/// </summary>
	public int WonByWickets
	{
		get
		{
			return IsHomeWon ? 10 - Stats.HomeStats.WicketsLost : 10 - Stats.AwayStats.WicketsLost;
		}
	}

	/// <summary>
	/// Each player/opponent counter below reads the home or away side of Stats according to
	/// IsHomeTeam.
	/// </summary>
	public int PlayerBowlOutCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.HomeStats.BowlOut : Stats.AwayStats.BowlOut;
		}
	}

	public int OpponentBowlOutCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.AwayStats.BowlOut : Stats.HomeStats.BowlOut;
		}
	}

	public int Opponent4PointersCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.AwayStats.Boundry4 : Stats.HomeStats.Boundry4;
		}
	}

	public int Opponent6PointersCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.AwayStats.Boundry6 : Stats.HomeStats.Boundry6;
		}
	}

	public int Player4PointersCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.HomeStats.Boundry4 : Stats.AwayStats.Boundry4;
		}
	}
	public int Player6PointersCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.HomeStats.Boundry6 : Stats.AwayStats.Boundry6;
		}
	}

	public int OpponentOutedBatsMenCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.AwayStats.WicketsLost : Stats.HomeStats.WicketsLost;
		}
	}

	public int PlayerOutedBatsMenCount
	{
		get
		{
			return (IsHomeTeam) ? Stats.HomeStats.WicketsLost : Stats.AwayStats.WicketsLost;
		}
	}

	/// <summary>
	/// Positive when the player's squad has the higher CAScore.
	/// </summary>
	public float TeamQualityDifference
	{
		get
		{
			return PlayerSquad.CAScore - Opponent.Squad.CAScore;
		}
	}

	public MatchResult GetMatchResult()
	{
		return Result;
	}

	public float PlayerAverageTrainingBonus
	{
		get
		{
			return GetPlayerAverageTrainingBonus(PlayerTeam);
		}
	}

	/// <summary>
	/// Mean of all TrainBonus values. With an empty dictionary the float division is 0/0 and yields
	/// NaN, and a null TrainBonus throws when enumerated.
	/// </summary>
	public static float GetPlayerAverageTrainingBonus(TeamData team)
	{
		Dictionary<string, int> trainingBonus = team.TrainBonus;
		float totalTrainBonus = 0.0f;
		foreach (var data in trainingBonus)
		{
			totalTrainBonus += data.Value;
		}

		return totalTrainBonus / trainingBonus.Count;
	}

	public float PlayerBestMatchRating
	{
		get
		{
			return GetPlayerBestMatchRating(PlayerTeam);
		}
	}

	/// <summary>
	/// Highest value in MatchRating, starting from 0, so an empty dictionary or all-negative
	/// ratings return 0.
	/// </summary>
	public static float GetPlayerBestMatchRating(TeamData team)
	{
		Dictionary<Guid, float> matchRatingDict = team.MatchRating;
		float bestMatchRating = 0.0f;
		foreach (var data in matchRatingDict)
		{
			if(bestMatchRating < data.Value)
				bestMatchRating = data.Value;
		}

		return bestMatchRating;
	}
	/// <summary>
	/// Timeline of the last ball of the home side's innings: innings 1 if home batted first, else
	/// 2. This requires an over for that innings holding at least one ball.
	/// </summary>
	public MatchTimeLine HomePlayTime
	{
		get
		{
			int inning = 1;
			if (!HomeBatFirst)
				inning = 2;

			LiveOverData over = Overs.FindLast(delegate (LiveOverData data)
			   {
				   return data.Timeline.Inning == inning;
			   });

			return over.Balls[over.Balls.Count - 1].Timeline;
		}
	}

	public MatchTimeLine AwayPlayTime
	{
		get
		{
			int inning = 1;
			if (HomeBatFirst)
				inning = 2;

			LiveOverData over = Overs.FindLast(delegate (LiveOverData data)
			   {
				   return data.Timeline.Inning == inning;
			   });

			return over.Balls[over.Balls.Count - 1].Timeline;
		}
	}

	public string WonByText
	{
		get
		{
			// The side batting first can only win on runs and the chaser on wickets, so equal
			// HomeBatFirst and IsHomeWon (home batted first and won, or away batted first and won)
			// selects runs. The text is formatted with the winning club name first and the margin
			// second.
			string key = HomeBatFirst == IsHomeWon ? LocalizationKeys.Match.won_by_runs : LocalizationKeys.Match.won_by_wickets;
			int wonBy = HomeBatFirst == IsHomeWon ? WonByRuns : WonByWickets;
			return string.Format(Singleton<LocalizationManager>.Instance.GetText(key), WinningTeam.Club.Name, wonBy);
		}
	}
	#endregion

	#region public functions

	/// <summary>
	/// Innings 1 goes to the side batting first; any other innings number goes to the other side.
	/// </summary>
	public TeamData GetBattingTeam(int Inning)
	{
		if (HomeBatFirst)
			return Inning == 1 ? HomeTeam : AwayTeam;
		else
			return Inning == 1 ? AwayTeam : HomeTeam;
	}

	public bool IsHomeTeamBatting(int inning)
	{
		return GetBattingTeam(inning).Club.ID == HomeTeam.Club.ID;
	}

	public bool IsAwayTeamBatting(int inning)
	{
		return !IsHomeTeamBatting(inning);
	}
	/// <summary>
	/// Method will retrun LiveOverData which is kept in Team match data. If given pair of Inning and Over does't match with any present balls
	/// then we create <see cref="LiveOverData"/> object and retrun the same
	/// </summary>
	public LiveOverData GetOrAddLiveOverData(int inning, int over)
	{
		// Ball stays 0, so only stored overs whose Timeline also has Ball 0 match; an over stored
		// with any other Ball value is never found, and a second entry is appended.
		MatchTimeLine timeline = new MatchTimeLine { Inning = inning, Over = over };
		LiveOverData overData = new LiveOverData { Timeline = timeline };
		bool shouldCreateNew = true;
		foreach (var tempOver in Overs)
		{
			if (tempOver.Timeline != timeline)
				continue;

			overData = tempOver;
			shouldCreateNew = false;
			break;
		}

		// New overs get an empty ball list and are appended, so later calls with the same innings
		// and over return this same object.
		if (shouldCreateNew)
		{
			overData.Balls = new List<LiveBallData>();
			Overs.Add(overData);
		}
		
		return overData;
	}

	/// <summary>
	/// Replaces the first over with an equal timeline; when none matches, Overs is left unchanged
	/// and overData is not added.
	/// </summary>
	public void ReplaceLiveOverData(LiveOverData overData)
	{
		for (int i = 0; i < Overs.Count; i++)
		{
			if (Overs[i].Timeline != overData.Timeline)
				continue;

			Overs[i] = overData;
			break;
		}
	}

	public int BallsToShow()
	{
		int count = 0;
		foreach (var over in Overs)
		{
			foreach (var ball in over.Balls)
			{
				if (ball.Show)
					count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Builds one "timeline : action ID" line per action across all balls and logs them in a single
	/// Debug.Log call.
	/// </summary>
	public void LogData()
	{
		StringBuilder str = new StringBuilder();
		foreach (var over in Overs)
		{
			foreach (var ball in over.Balls)
			{
				foreach (var action in ball.Actions)
				{
					str.Append(string.Format("{0} : {1}\n", ball.Timeline, action.ID));
				}
			}
		}

		UnityEngine.Debug.Log(str);
	}

	/// <summary>
	/// Returns the last (latest) timeline available inside loaded match
	/// </summary>
	public MatchTimeLine GetMatchLength()
	{
		// Starts at I0.O0.B0, which is returned when there are no balls; each later ball in
		// CompareTo order replaces it, so list order does not matter.
		MatchTimeLine timeLine = new MatchTimeLine();

		for (int i = 0; i < Overs.Count; i++)
		{
			var over = Overs[i];
			for (int j = 0; j < over.Balls.Count; j++)
			{
				var ball = over.Balls[j];
				if (ball.Timeline > timeLine)
					timeLine = ball.Timeline;
			}
		}

		return timeLine;
	}

	/// <summary>
	/// Searches home ratings before away ratings; an unknown ID returns 0, the same as a real
	/// rating of 0.
	/// </summary>
	public float GetPlayerMatchRating(Guid playerID)
	{
		foreach (var data in HomeTeam.MatchRating)
		{
			if (data.Key == playerID)
				return data.Value;
		}

		foreach (var data in AwayTeam.MatchRating)
		{
			if (data.Key == playerID)
				return data.Value;
		}
		return 0.0f;
	}
	#endregion

	#region IMatchReportDataProvider
	/// <summary>
	/// Capacity always comes from the home club, whichever side the player is.
	/// </summary>
	public int StadiumCapacity
	{
		get { return HomeTeam.Club.StadiumCapacity; }
	}
	public int FansAttendance
	{
		// 0 when no reward is attached.
		get { return matchReward == null ? 0 : matchReward.Fans; }
	}
	public bool GetHomeBatFirst()
	{
		return HomeBatFirst;
	}

	public Guid GetManOfTheMatch()
	{
		return ManOfTheMatch;
	}
	public TeamData GetHomeTeam()
	{
		return HomeTeam;
	}

	public TeamData GetAwayTeam()
	{
		return AwayTeam;
	}

	public TeamData GetPlayerTeam()
	{
		return PlayerTeam;
	}

	public TeamData GetOpponentTeam()
	{
		return Opponent;
	}

	public SquadData GetPlayerSquad()
	{
		return GetPlayerTeam().Squad;
	}

	public bool GetIsHomeTeam()
	{
		return IsHomeTeam;
	}
	#endregion
}
