using System.Collections.Generic;

/// <summary>
/// Unlike the other enums here, the default value 0 matches no member.
/// </summary>
public enum CupMatchType
{
    /// <summary>
    /// Undefined is -1, apart from the hour values. Each other value equals the match length in
    /// hours, for example FourHours = 4.
    /// </summary>
    Undefined = -1,

    OneHour = 1,
    TwoHours = 2,
    FourHours = 4,
}

public enum CupRewardType
{
    /// <summary>
    /// Values are explicit from 0, so an unset field reads as SmallDailyReward.
    /// </summary>
    SmallDailyReward = 0,
    BigDailyReward = 1,
}

/// <summary>
/// Match Result
/// To be parsed received from server
/// </summary>
public struct CupMatchResultData
{
    public MatchRecord MatchData;
    public List<DailyCupReward> DailyCupReward;
    public SquadData PlayerSquad;
    public int CupDailyWin;
}

public struct CupMatchReportData
{
    public MatchReportData MatchReportData;
    public List<DailyCupReward> DailyCupReward;
    public SquadData PlayerSquad;
    public int CupDailyWin;
}

/// <summary>
/// Match Lobby
/// To be parsed received from server
/// </summary>
public struct CupMatchingData
{
    public ClubEmblemData OpponentEmblem;
    public MatchData MatchInfo;
    public float PlayerCA;
    public float OpponentCA;
}
