using System;

/// <summary>
/// Read-only source of everything a match report shows: home and away teams, the player's and
/// opponent's views, per-inning batting, the result, the winner and margin, ratings and event
/// counts. Per-inning queries take an inning number. Player ratings and the man of the match share
/// Guid player IDs. Home/away members and player/opponent members describe the same match from two
/// angles.
/// </summary>
public interface IMatchReportDataProvider
{
    bool GetHomeBatFirst();
    Guid GetManOfTheMatch();
    TeamData GetHomeTeam();
    TeamData GetAwayTeam();
    /// <summary>
    /// IsHomeTeamBatting and IsAwayTeamBatting are separate members, so an implementer must keep
    /// their answers consistent for each inning.
    /// </summary>
    bool IsHomeTeamBatting(int inning);
    TeamData GetBattingTeam(int inning);
    bool IsAwayTeamBatting(int inning);
    TeamData GetPlayerTeam();
    TeamData GetOpponentTeam();
    SquadData GetPlayerSquad();
    bool GetIsHomeTeam();
    MatchResult GetMatchResult();
    MatchTimeLine HomePlayTime { get; }
    MatchTimeLine AwayPlayTime { get; }
    /// <summary>
    /// Takes a Guid of the same kind that GetManOfTheMatch returns.
    /// </summary>
    float GetPlayerMatchRating(Guid playerID);
    float PlayerAverageTrainingBonus { get; }
    float PlayerBestMatchRating { get; }
    int PlayerBowlOutCount { get; }
    int Player4PointersCount { get; }
    int Player6PointersCount { get; }
    int OpponentBowlOutCount { get; }
    int Opponent4PointersCount { get; }
    int Opponent6PointersCount { get; }
    int OpponentOutedBatsMenCount { get; }
    float TeamQualityDifference { get; }
    TeamData WinningTeam { get; }
	TeamData LosingTeam { get; }
	bool IsHomeWon { get; }
	string WonByText { get; }
	int WonByRuns { get; }
	int WonByWickets { get; }
}
