/*
 * Serializable cache content written by MatchReportHandler: the club it belongs to, the league it
 * was filled under, and report/reward pairs keyed by match ID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MatchReportSaveData
{
    public Guid clubID;
    public Guid leagueCompetitiveID;
    public Dictionary<Guid, ReportAndReward> matchReportsAndRewards;

    public MatchReportSaveData()
    {
        // Stamped with the current club at creation; LoadFile discards files whose stamp differs.
        clubID = Singleton<UserManager>.Instance.ClubData.ID;
        matchReportsAndRewards = new Dictionary<Guid, ReportAndReward>();
    }

    public bool IsEmpty => matchReportsAndRewards.Count == 0;

    public void Add(Guid matchID, MatchReportData matchReport, MatchReward matchReward)
    {
        var clubData = Singleton<UserManager>.Instance.ClubData;
        // The league ID is captured only when the first entry goes in, which ties the whole cache
        // to the league current at that moment. TryGetValue leaves it empty when the club has no
        // league.
        if (matchReportsAndRewards.Count == 0)
        {
            bool success = clubData.Competitives.TryGetValue(CompetitiveType.League, out leagueCompetitiveID);
        }
        var reportAndReward = new ReportAndReward
        {
            matchReport = matchReport,
            matchReward = matchReward,
        };
        // Dictionary.Add throws on a duplicate match ID.
        matchReportsAndRewards.Add(matchID, reportAndReward);
    }

    public void Remove(Guid matchID)
    {
        matchReportsAndRewards.Remove(matchID);
    }

    public void Clear()
    {
        // The league ID is reset too, so the next Add captures it afresh.
        leagueCompetitiveID = Guid.Empty;
        matchReportsAndRewards.Clear();
    }
}
