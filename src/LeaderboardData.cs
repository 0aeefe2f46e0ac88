/*
 * One leaderboard row: club and manager identity, fame, league level, standings, emblem and a bot
 * flag.
 */
using System;

public class LeaderboardData {
    public Guid UserID;
    public Guid ClubID;
    public long ClubFame;
    public string TeamName;
    public string ManagerName;
    public int LeagueLevel;
    public int RankingState;
    public int CurrentStanding;
    public int LastTimeStanding;
    public ClubEmblemData Emblem;
    public bool IsBot;
}
