/*
 * Holds the serialized result of one finished match and answers the report's queries from it. Most
 * queries first decide which side is the user's by comparing each team's club ID with
 * UserManager.Instance.ClubData, then read the matching homeStats or awayStats; when neither side
 * matches, they log an error and return a default. GetPerformanceData builds player cards by
 * running PopuplatePerformanceData for the user's side and then for the opponent's. Each card's
 * comments come from GetComment, which uses the squad's Bolwers and Batters lists to choose
 * between bowling and batting checks. TryGetHilightNodeData looks up the highlight for one
 * delivery by inning, over and ball.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MatchReportData : IMatchReportDataProvider
{
	public bool isNewMatchReport;
	public bool homeBatFirst;
	public Guid manOfMatch;
	public Guid matchID;
	public TeamData homeTeam;
	public TeamData awayTeam;
	public int SeasonDay;
	public List<HilightNodeData> hilightData;
	public LiveStats.TeamStats homeStats;
	public LiveStats.TeamStats awayStats;

	// Achievement
	public List<ReportAchievement> HomeAchievementProgress;
	public List<ReportAchievement> AwayAchievementProgress;

	/// <summary>
	/// True only when both IDs are non-empty Guids, both teams pass their own IsDataValid, and
	/// hilightData, homeStats and awayStats are non-null; an empty hilightData list still counts as
	/// valid.
	/// </summary>
	public bool IsDataValid()
	{
		if (manOfMatch == Guid.Empty || matchID == Guid.Empty
		||  homeTeam.IsDataValid() == false || awayTeam.IsDataValid() == false
		||  hilightData == null || homeStats == null || awayStats == null)
		{
			return false;
		}

        return true;
    }

	public bool GetHomeBatFirst()
	{
		return homeBatFirst;
	}

    public Guid GetManOfTheMatch()
    {
        return manOfMatch;
    }

    public TeamData GetHomeTeam()
    {
        return homeTeam;
    }

    public TeamData GetAwayTeam()
    {
        return awayTeam;
    }

    public bool IsHomeTeamBatting(int inning)
    {
		// Compares club IDs rather than TeamData references, so the answer depends only on the
		// club of the team GetBattingTeam picks.
		return (GetBattingTeam(inning).Club.ID == homeTeam.Club.ID);
	}

	/// <summary>
	/// Inning 1 goes to the side that batted first, and every other value, including 0 or 3, goes
	/// to the other side; for example, with homeBatFirst false, inning 2 returns homeTeam.
	/// </summary>
	public TeamData GetBattingTeam(int inning)
	{
		if(homeBatFirst)
		{
			return inning == 1 ? homeTeam : awayTeam;
		}
		else
		{
			return inning == 1 ? awayTeam : homeTeam;
		}
	}

    public bool IsAwayTeamBatting(int inning)
    {
		return IsHomeTeamBatting(inning) == false;
	}

    /// <summary>
    /// Returns the side whose club ID equals the user's club; home is checked first, and when
    /// neither side matches it logs an error and returns default(TeamData).
    /// </summary>
    public TeamData GetPlayerTeam()
    {
		ClubData userClub = UserManager.Instance.ClubData;

		if (homeTeam.Club.ID == userClub.ID) // home team is player team
        {
            return homeTeam;
        }
        else if (awayTeam.Club.ID == userClub.ID)
        {
            return awayTeam;
        }

        UnityEngine.Debug.LogError("MatchReportData: unable to get playerTeam.");
        return default(TeamData);
    }

    /// <summary>
    /// Mirror of GetPlayerTeam: returns the side that is not the user's, with the same home-first
    /// check and the same logged default when neither club matches.
    /// </summary>
    public TeamData GetOpponentTeam()
    {
		ClubData userClub = UserManager.Instance.ClubData;

        if (homeTeam.Club.ID == userClub.ID) // home team is player team
        {
            return awayTeam;
        }
        else if (awayTeam.Club.ID == userClub.ID)
        {
            return homeTeam;
        }

        UnityEngine.Debug.LogError("MatchReportData: unable to get opponentTeam.");
        return default(TeamData);
    }

    public SquadData GetPlayerSquad()
    {
        return GetPlayerTeam().Squad;
    }

    /// <summary>
    /// Checks only the home side, so it also returns false when the user's club is on neither team.
    /// </summary>
    public bool GetIsHomeTeam()
	{
		return homeTeam.Club.ID == UserManager.Instance.ClubData.ID;
	}

    /// <summary>
    /// Reads the result from the user's side's stats, so it is from the user's point of view; when
    /// no side is the user's, it logs an error and falls back to MatchResult.WinNormal.
    /// </summary>
    public MatchResult GetMatchResult()
    {
        ClubData userClub = UserManager.Instance.ClubData;

        if (homeTeam.Club.ID == userClub.ID) // home team is player team
        {
            return homeStats.Result;
        }
        else if (awayTeam.Club.ID == userClub.ID)
        {
            return awayStats.Result;
        }

        UnityEngine.Debug.LogError("MatchReportData: unable to get Result.");
        return MatchResult.WinNormal;
	}
	
	public MatchTimeLine HomePlayTime {
		get {
			return homeStats.playTime;
		}
	}
	
	public MatchTimeLine AwayPlayTime {
		get {
			return awayStats.playTime;
		}
	}

    public float PlayerAverageTrainingBonus
    {
        get {
            return LiveMatchData.GetPlayerAverageTrainingBonus(GetPlayerTeam());
        }
    }

    public float PlayerBestMatchRating
    {
        get {
            return LiveMatchData.GetPlayerBestMatchRating(GetPlayerTeam());
        }
    }

    /// <summary>
    /// Each Player count reads the user's side's stats and each Opponent count reads the other
    /// side's, chosen by GetIsHomeTeam, so a user on neither side is treated as the away team.
    /// </summary>
    public int PlayerBowlOutCount {
        get {
            return (GetIsHomeTeam() == true) ? homeStats.BowlOut : awayStats.BowlOut;
        }
    }

    public int Player4PointersCount {
        get {
            return (GetIsHomeTeam() == true) ? homeStats.Boundry4 : awayStats.Boundry4;
        }
    }

    public int Player6PointersCount {
        get {
            return (GetIsHomeTeam() == true) ? homeStats.Boundry6 : awayStats.Boundry6;
        }
    }
    
    public int OpponentBowlOutCount {
        get {
            return (GetIsHomeTeam() == true) ? awayStats.BowlOut : homeStats.BowlOut;
        }
    }

    public int Opponent4PointersCount {
        get {
            return (GetIsHomeTeam() == true) ? awayStats.Boundry4 : homeStats.Boundry4;
        }
    }

    public int Opponent6PointersCount {
        get {
            return (GetIsHomeTeam() == true) ? awayStats.Boundry6 : homeStats.Boundry6;
        }
    }

    public int OpponentOutedBatsMenCount {
        get {
            return (GetIsHomeTeam() == true) ? awayStats.WicketsLost : homeStats.WicketsLost;
        }
    }

    /// <summary>
    /// Positive when the user's squad has the higher CAScore; for example, 72 against 68 gives 4.
    /// </summary>
    public float TeamQualityDifference {
        get {
            return GetPlayerSquad().CAScore - GetOpponentTeam().Squad.CAScore;
        }
    }

    /// <summary>
    /// Any result other than MatchResult.Lose makes the user's team the winner; LosingTeam below is
    /// its mirror.
    /// </summary>
    public TeamData WinningTeam {
        get {
            return (GetMatchResult() == MatchResult.Lose) ? GetOpponentTeam() : GetPlayerTeam();
        }
    }

    public TeamData LosingTeam {
        get {
            return (GetMatchResult() == MatchResult.Lose) ? GetPlayerTeam() : GetOpponentTeam();
        }
    }

    public bool IsHomeWon {
        get {
            return WinningTeam.Club.ID == GetHomeTeam().Club.ID;
        }
    }

    /// <summary>
    /// homeBatFirst == IsHomeWon is true exactly when the winner batted first, which selects the
    /// runs text and WonByRuns; otherwise it selects the wickets text and WonByWickets. The format
    /// gets the winner's club name as {0} and the margin as {1}.
    /// </summary>
    public string WonByText {
        get {
            string locaKey = (homeBatFirst == IsHomeWon)
                            ? LocalizationKeys.Match.won_by_runs
                            : LocalizationKeys.Match.won_by_wickets;

            int scoreWonBy = (homeBatFirst == IsHomeWon) ? WonByRuns : WonByWickets;

            return string.Format(LocalizationManager.Instance.GetText(locaKey), WinningTeam.Club.Name, scoreWonBy);
        }
    }

    /// <summary>
    /// Winner's runs minus loser's runs; for example, home 182 and away 150 with home winning gives
    /// 32.
    /// </summary>
    public int WonByRuns {
        get {
            return (IsHomeWon) ? homeStats.Runs - awayStats.Runs : awayStats.Runs - homeStats.Runs;
        }
    }

    /// <summary>
    /// Ten minus the winner's wickets lost; a winner that lost 3 wickets gives 7.
    /// </summary>
    public int WonByWickets {
        get {
            return (IsHomeWon) ? 10 - homeStats.WicketsLost : 10 - awayStats.WicketsLost;
        }
    }

    /// <summary>
    /// Scans home ratings before away ratings and returns the first matching key; a player found in
    /// neither returns 0, which looks the same as a rating of 0.
    /// </summary>
    public float GetPlayerMatchRating(Guid playerID)
    {
        foreach (KeyValuePair<Guid, float> kv in homeTeam.MatchRating)
        {
            if (kv.Key == playerID)
            {
                return kv.Value;
            }
        }

        foreach (KeyValuePair<Guid, float> kv in awayTeam.MatchRating)
        {
            if (kv.Key == playerID)
            {
                return kv.Value;
            }
        }

        return 0;
    }

    /// <summary>
    /// Both passes write into the same object: the first sets the user's lists and the second sets
    /// the opponent's, so neither overwrites the other.
    /// </summary>
    public ReportPerformanceData GetPerformanceData()
    {
        ReportPerformanceData performanceData = new ReportPerformanceData();

        performanceData = PopuplatePerformanceData(performanceData, true);
        performanceData = PopuplatePerformanceData(performanceData, false);

        return performanceData;
    }

    ReportPerformanceData PopuplatePerformanceData(ReportPerformanceData data, bool forPlayer)
    {
        List<ReportPlayerCardData> bowlers = new List<ReportPlayerCardData>();
        List<ReportPlayerCardData> batters = new List<ReportPlayerCardData>();

        // forPlayer true selects the user's side and false selects the other side, using
        // GetIsHomeTeam for both.
        bool isHome = (forPlayer) ? GetIsHomeTeam() : (GetIsHomeTeam() == false);
        var team = (isHome) ? homeTeam : awayTeam;
        var teamStats = (isHome) ? homeStats : awayStats;

        // Bowlers are added first and Union then appends only the batters not already present, so
        // a player in both lists gets one card.
        var playersToDisplay = new List<Guid>();
        playersToDisplay.AddRange(team.Squad.Bolwers);
        playersToDisplay = playersToDisplay.Union(team.Squad.Batters).ToList<Guid>();

        foreach (Guid playerID in playersToDisplay)
        {
            PlayerData playerData = team.Squad.Players.Find(p => p.ID == playerID);
            LiveStats.PlayerStats playerStats = teamStats.PlayersStats[playerData.ID];

            // Condition below 30 marks the card EXHAUST, and injury then overrides that; for
            // example, condition 25 and injured gives INJURY, while condition 40 and fit gives
            // NONE.
            ReportPerformanceNode.STATUS playerStatus = (playerData.Condition < 30) ? ReportPerformanceNode.STATUS.EXHAUST : ReportPerformanceNode.STATUS.NONE;
            playerStatus = (playerStats.IsInjured) ? ReportPerformanceNode.STATUS.INJURY : playerStatus;

            ReportPlayerCardData card = new ReportPlayerCardData
            {
                status = playerStatus,
                isMvp = (manOfMatch == playerData.ID),
                firstName = playerData.FirstName,
                lastName = playerData.LastName,
                rating = team.MatchRating[playerData.ID],
                runs = playerStats.RunsScored,
                strikeRate = playerStats.StrikeRate,
                economyRate = playerStats.Economy,
                runLosts = playerStats.RunsLost,
                isBat = playerStats.BallBatted > 0,
                wicketTaken = playerStats.WicketsTaken,
                comments = GetComment(playerData.ID, playerStats, playerData, teamStats, isHome),
                shirtNumber = playerData.ShirtNumber,
            };

            // Bowler membership wins, so a player in both lists goes only to bowlers; each ID came
            // from one of the two lists, so every card lands in one of them.
            if (IsBowler(playerData.ID, isHome))
            {
                bowlers.Add(card);
            }
            else if (IsBatsmen(playerData.ID, isHome))
            {
                batters.Add(card);
            }
        }

        if (forPlayer)
        {
            data.usersBatterList = batters;
            data.usersBowlerList = bowlers;
        }
        else
        {
            data.opponentBatterList = batters;
            data.opponentBowlerList = bowlers;
        }

        return data;
    }

    /// <summary>
    /// Bowlers are checked first, so a player in both lists gets only bowling comments. The injury
    /// comment is appended for every player except a batter who faced no ball, who returns early
    /// with only the neutral comment.
    /// </summary>
    List<ReportComment> GetComment(Guid playerID, LiveStats.PlayerStats playerStats, PlayerData playerData, LiveStats.TeamStats teamStats, bool isHome)
    {
        List<ReportComment> comments = new List<ReportComment>();

        if (IsBowler(playerID, isHome))
        {
            if (playerStats.WicketsTaken >= 2)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = string.Format(LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.steal_wickets), playerStats.WicketsTaken),
                };
                comments.Add(c);
            }

            // The baseline is the player's stored economy rate, or teamStats.AvgEconomyRate when
            // that is 0.
            float economyRate = (playerData.Stats.EconomyRate != 0) ? playerData.Stats.EconomyRate : teamStats.AvgEconomyRate;
            // A band of 0.5 on either side: with a baseline of 6.0, an economy of 5.4 earns this
            // positive comment, 6.6 earns the negative one below, and 6.3 earns neither.
            if (playerStats.Economy < economyRate - 0.5f)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.better_economy_rate),
                };
                comments.Add(c);
            }

            // More than 2 means at least 3 catches.
            if (playerStats.CatchBallMidAir > 2)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.assists_wickets),
                };
                comments.Add(c);
            }

            if (playerStats.Economy > economyRate + 0.5f)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Negative,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.lower_economy_rate),
                };
                comments.Add(c);
            }
        }
        else if (IsBatsmen(playerID, isHome))
        {
            // A batter who faced no ball gets only the neutral comment; returning here skips every
            // check below, injury included.
            if (playerStats.BallBatted == 0)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Neutral,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.didnt_batt),
                };
                comments.Add(c);

                return comments;
            }

            if (playerStats.RunsScored >= 100)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.score_century),
                };
                comments.Add(c);
            }

            // Given only when the batter is at index 0 or 1 of Squad.Batters and their OutReason
            // event is still UNDEFIND.
            if (IsFirstOrSecondBatsmen(playerID, isHome) && playerStats.OutReason.OutEvent == MatchRecordEvent.Event.UNDEFIND)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.survives_full_inning),
                };
                comments.Add(c);
            }

            // Same baseline rule as economy but with a band of 10: against a baseline of 120, a
            // strike rate of 131 is better, 109 is lower, and 125 is neither.
            float strikeRate = (playerData.Stats.StrikeRate != 0) ? playerData.Stats.StrikeRate : teamStats.AvgBattingStrikeRate;
            if (playerStats.StrikeRate > strikeRate + 10.0f)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.better_strike_rate),
                };
                comments.Add(c);
            }

            if (playerStats.CatchBallMidAir > 2)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Positive,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.assists_wickets),
                };
                comments.Add(c);
            }

            if (playerStats.StrikeRate < strikeRate - 10.0f)
            {
                ReportComment c = new ReportComment
                {
                    direction = CommentDirection.Negative,
                    comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.lower_strike_rate),
                };
                comments.Add(c);
            }
        }

        if (playerStats.IsInjured)
        {
            ReportComment c = new ReportComment
            {
                direction = CommentDirection.Negative,
                comment = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.players_injured),
            };
            comments.Add(c);
        }
        return comments;
    }

    bool IsBowler(Guid playerID, bool isHome)
    {
        return (isHome) ? homeTeam.Squad.Bolwers.Contains(playerID) : awayTeam.Squad.Bolwers.Contains(playerID);
    }

    bool IsBatsmen(Guid playerID, bool isHome)
    {
        return (isHome) ? homeTeam.Squad.Batters.Contains(playerID) : awayTeam.Squad.Batters.Contains(playerID);
    }

    /// <summary>
    /// Callers reach this only after IsBatsmen is true, so the index is 0 or more, and only indexes
    /// 0 and 1 pass.
    /// </summary>
    bool IsFirstOrSecondBatsmen(Guid playerID, bool isHome)
    {
        var batters = (isHome) ? homeTeam.Squad.Batters : awayTeam.Squad.Batters;

        int batterLocation = batters.FindIndex(batter => batter == playerID);

        return batterLocation < 2; // first and second.
    }

    bool IsWicketKeeper(Guid playerID, bool isHome)
    {
        return (isHome) ? homeTeam.Squad.WicketKeepers.Contains(playerID) : awayTeam.Squad.WicketKeepers.Contains(playerID);
    }

    /// <summary>
    /// Scans linearly from startSearchingIndex, or from 0 when it is null, and returns the first
    /// node whose inning, over and ball all match. nodeResult is null when nothing matches,
    /// including when the start index is at or past the end.
    /// </summary>
    public bool TryGetHilightNodeData(int inning, int over, int ball, out HilightNodeData nodeResult, int? startSearchingIndex = null)
    {
        int startIndex = 0;
        if (startSearchingIndex != null)
        {
            startIndex = (int) startSearchingIndex;
        }

        int nodeCount = hilightData.Count;

        // search for the action
        for (int i = startIndex; i < nodeCount; i++)
        {
            HilightNodeData nodeData = hilightData[i];
            if (nodeData.ball == ball &&
                nodeData.over == over &&
                nodeData.inning == inning)
            {
                nodeResult = nodeData;
                return true;
            }
        }
        nodeResult = null;
        return false;
    }

    
}

/// <summary>
/// Plain serialized record held by HomeAchievementProgress and AwayAchievementProgress; this class
/// reads none of its fields.
/// </summary>
[Serializable]
public class ReportAchievement
{
    public int AchievementID;
    public AchievementStatus Status;
    public int BeforeMatch;
    public int Progress;
}

/// <summary>
/// One highlight entry, matched by inning, over and ball in TryGetHilightNodeData; additionalActors
/// starts as an empty dictionary rather than null.
/// </summary>
[Serializable]
public class HilightNodeData
{
    public int inning;
    public int over;
    public int ball;
    public int score;
    public Guid mainActor;
    public MatchRecordEvent.Event eventType;
    public Dictionary<string, string> additionalActors = new Dictionary<string, string>();
}
