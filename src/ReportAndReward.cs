/*
 * Pairs a cached match report with its reward. The pair counts as valid only when both exist and
 * each passes its own validity check; MatchReportHandler drops invalid pairs on startup.
 */
using System;

[Serializable]
public class ReportAndReward
{
    public MatchReportData matchReport;
    public MatchReward matchReward;

    public bool IsDataValid()
    {
        if (matchReport == null || matchReward == null
            || !matchReport.IsDataValid() || !matchReward.IsDataValid())
        {
            return false;
        }

        return true;
    }
}
