/*
 * Preview of one match: MatchPreviewData carries the match ID, competition type and time, plus one
 * MatchPreviewClubData for each side. The club struct bundles identity, emblem and jersey, the
 * regular and powerplay formations, rating figures, manager details, standout players and past
 * results.
 */
using System;
using System.Collections.Generic;

public struct MatchPreviewClubData
{
    public Guid ClubID;
    public string ClubName;
    public ClubEmblemData EmblemData;
    public ClubJerseyData JerseyData;
    public List<string> FormationRegular;
    /// <summary>
    /// Kept separate from FormationRegular, so each club carries two formation lists.
    /// </summary>
    public List<string> FormationPowerplay;
    public float ClubCA;
    public float ClubNetRR;
    public float AverageCAFromBatsmans;
    public float AverageCAFromFielders;
    public string Nationality;
    public int ManagerLevel;
    public string ManagerName;
    public string ManagerFacebookID;
    public float BestBowlerStrikeRate;
    public float TopPlayerRating;
    public PlayerData BestQualityPlayer;
    public PlayerData BestQualityBatsman;
    public PlayerData TopRatedPlayer;
    /// <summary>
    /// Past outcomes as MatchResult values; a default struct leaves this list null.
    /// </summary>
    public List<MatchResult> MatchHistories;
    public long ClubFame;
    /// <summary>
    /// ClubFame and WorldRanking are long, unlike the float rating fields above.
    /// </summary>
    public long WorldRanking;
}

public struct MatchPreviewData
{
    public Guid MatchID;
    public CompetitiveType MatchType;
    public DateTime Time;
    public MatchPreviewClubData HomeClub;
    public MatchPreviewClubData AwayClub;
}
