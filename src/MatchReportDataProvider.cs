/*
 * Plain containers that the match report fills. ReportPerformanceData holds four card lists, each
 * starting empty, which PopuplatePerformanceData replaces side by side. Each ReportPlayerCardData
 * carries one player's line and the ReportComment list built by GetComment.
 */
using System.Collections.Generic;

public class ReportPerformanceData
{
    public List<ReportPlayerCardData> usersBatterList = new List<ReportPlayerCardData>();
    public List<ReportPlayerCardData> usersBowlerList = new List<ReportPlayerCardData>();
    public List<ReportPlayerCardData> opponentBatterList = new List<ReportPlayerCardData>();
    public List<ReportPlayerCardData> opponentBowlerList = new List<ReportPlayerCardData>();
}

public class ReportPlayerCardData
{
    public string firstName;
    public string lastName;
    public float rating;
    public int runs;
    public int runLosts;
    public int wicketTaken;
    public float strikeRate;
    public float economyRate;
    public bool isBat;
    /// <summary>
    /// Set to EXHAUST, INJURY or NONE by PopuplatePerformanceData.
    /// </summary>
    public ReportPerformanceNode.STATUS status;
    public bool isMvp = false;
    public List<ReportComment> comments;
    public int shirtNumber;
}

public class ReportComment
{
    public CommentDirection direction;
    public string comment;
}
