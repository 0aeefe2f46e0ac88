/*
 * Fills the home-versus-away rows of a match statistics screen, each row showing two values and a
 * bar whose home part is the home share of the total. UpdateData reads two team stat records and
 * passes each figure to its own setter, which picks integer, rounded or two-decimal display and
 * whether a lower value counts as better. While the match is still running and past inning 1,
 * count stats of the side that batted first are scaled by the current over over the highest over
 * seen. SetMatchStart resets that state, and SetMatchTime supplies the timeline the scale reads.
 */
using static LiveStats;
using UnityEngine;
using UnityEngine.UI;

public class BaseMatchStatisticContent : MonoBehaviour
{
    [SerializeField]
    protected RectTransform statRuns;
    [SerializeField]
    protected RectTransform statBoundaryFour;
    [SerializeField]
    protected RectTransform statBoundarySix;
    [SerializeField]
    protected RectTransform statAvgBattingStrikeRate;
    [SerializeField]
    protected RectTransform statAvgEconomyRate;
    [SerializeField]
    protected RectTransform statWicketsTaken;
    [SerializeField]
    protected RectTransform statExtras;
    [SerializeField]
    protected RectTransform statThirties;
    [SerializeField]
    protected RectTransform statCenturies;
    [SerializeField]
    protected RectTransform statRunRate;

    protected MatchTimeLine currentTime;

    protected bool matchOver;
    protected bool homeBatFirst;
    /// <summary>
    /// Highest over number seen so far in this match; it only grows until the next match starts, so it is the denominator when the
    /// batting-first side's counts are scaled down.
    /// </summary>
    private int overCount;

    private Color homeColor;
    private Color awayColor;

    #region **** In
    /// <summary>
    /// The scaled value is a float, so this and the other scaled setters use the float overload of
    /// SetStatData, which rounds for display.
    /// </summary>
    public void SetStatRuns(int homePoint, int awayPoint)
    {
        SetStatData(statRuns, homePoint * HomePointScale(), awayPoint * AwayPointScale());
    }

    public void SetStatBoundaryFour(int homePoint, int awayPoint)
    {
        SetStatData(statBoundaryFour, homePoint * HomePointScale(), awayPoint * AwayPointScale());
    }

    public void SetStatBoundarySix(int homePoint, int awayPoint)
    {
        SetStatData(statBoundarySix, homePoint * HomePointScale(), awayPoint * AwayPointScale());
    }

    /// <summary>
    /// Strike rates are never scaled and arrive as ints, so this is the one caller of the integer
    /// overload.
    /// </summary>
    public void SetStatAvgBattingStrikeRates(int homePoint, int awayPoint)
    {
        SetStatData(statAvgBattingStrikeRate, homePoint, awayPoint);
    }
    #endregion

    #region Out
    public void SetStatAvgEconomyRate(float homePoint, float awayPoint)
    {
        // Passing lessIsBetter flips the bar so the side with the lower economy rate gets the
        // larger share.
        SetStatDataSpecial(statAvgEconomyRate, homePoint, awayPoint, lessIsBetter: true);
    }

    public void SetStatWicketsLost(int homePoint, int awayPoint)
    {
        // Wickets lost are drawn into the statWicketsTaken row, and lessIsBetter gives the larger
        // bar to the side that lost fewer.
        SetStatData(statWicketsTaken, homePoint * HomePointScale(), awayPoint * AwayPointScale(), lessIsBetter: true);
    }

    public void SetStatExtras(int homePoint, int awayPoint)
    {
        SetStatData(statExtras, homePoint * HomePointScale(), awayPoint * AwayPointScale());
    }
    #endregion

    public void SetStatThirties(int homePoint, int awayPoint)
    {
        SetStatData(statThirties, homePoint * HomePointScale(), awayPoint * AwayPointScale());
    }

    public void SetStatCenturies(int homePoint, int awayPoint)
    {
        SetStatData(statCenturies, homePoint * HomePointScale(), awayPoint * AwayPointScale());
    }

    public void SetStatRunRate(float homePoint, float awayPoint)
    {
        SetStatDataSpecial(statRunRate, homePoint, awayPoint);
    }

    public virtual void SetMatchTime(MatchTimeLine timeLine)
    {
        // overCount only ever rises here, so a later timeline with a smaller over number leaves
        // the highest over in place.
        currentTime = timeLine;

        if (currentTime.Over > overCount)
        {
            overCount = currentTime.Over;
        }
    }
    public virtual void SetMatchStart(bool isHomeBatFirst)
    {
        matchOver = false;
        homeBatFirst = isHomeBatFirst;
        // Zeroing overCount turns scaling off until SetMatchTime reports an over above zero,
        // because ShoudlScale needs a non-zero overCount.
        overCount = 0;
    }

    public virtual void SetMatchEnded()
    {
        matchOver = true;
    }

    private bool ShoudlScale()
    {
        // matchOver is tested first, so once the match has ended the timeline is not read at all.
        return !matchOver && currentTime.Inning != 1 && overCount != 0;
    }
    private float HomePointScale()
    {
        // For example, if the home side batted first and finished 50 overs with 200 runs, then at
        // over 20 of the next inning the scale is 20/50 = 0.4 and 80 runs are shown.
        return homeBatFirst && ShoudlScale() ? (float)currentTime.Over / (float)overCount : 1;
    }

    private float AwayPointScale()
    {
        return !homeBatFirst && ShoudlScale() ? (float)currentTime.Over / (float)overCount : 1;
    }

    private void SetStatData(RectTransform statGroup, int homePoint, int awayPoint, bool lessIsBetter = false)
    {
        // Equal values, zero against zero included, give an even 0.5 without dividing. Home 30 and
        // away 10 give 30/40 = 0.75.
        float pointFill = homePoint != awayPoint ? ((float)homePoint / (float)(homePoint + awayPoint)) : 0.5f;
        if(lessIsBetter)
        {
            pointFill = 1.0f - pointFill;
        }

        // The children are found by the names HomeText, AwayText, Bar and Bar/HomeBar, so the row
        // prefab must use exactly these names.
        statGroup.Find("HomeText").GetComponent<Text>().text = Mathf.Round(homePoint).ToString();
        statGroup.Find("AwayText").GetComponent<Text>().text = Mathf.Round(awayPoint).ToString();

        statGroup.Find("Bar/HomeBar").GetComponent<Image>().fillAmount = pointFill;
        // The colours are applied again on every update, so SetPrimaryColor must run before
        // UpdateData for the team colours to show.
        statGroup.Find("Bar/HomeBar").GetComponent<Image>().color = homeColor;
        statGroup.Find("Bar").GetComponent<Image>().color = awayColor;
    }

    private void SetStatData(RectTransform statGroup, float homePoint, float awayPoint, bool lessIsBetter = false)
    {
        // Mathf.Approximately is used in place of == so that float values which are nearly equal
        // still get an even 0.5 bar.
        float pointFill = !Mathf.Approximately(homePoint,awayPoint)  ? (homePoint / (homePoint + awayPoint)) : 0.5f;
        if (lessIsBetter)
        {
            pointFill = 1.0f - pointFill;
        }

        statGroup.Find("HomeText").GetComponent<Text>().text = Mathf.Round(homePoint).ToString();
        statGroup.Find("AwayText").GetComponent<Text>().text = Mathf.Round(awayPoint).ToString();

        statGroup.Find("Bar/HomeBar").GetComponent<Image>().fillAmount = pointFill;
        statGroup.Find("Bar/HomeBar").GetComponent<Image>().color = homeColor;
        statGroup.Find("Bar").GetComponent<Image>().color = awayColor;

    }

    private void SetStatDataSpecial(RectTransform statGroup, float homePoint, float awayPoint, bool lessIsBetter = false)
    {
        float pointFill = !Mathf.Approximately(homePoint, awayPoint) ? (homePoint / (homePoint + awayPoint)) : 0.5f;
        if (lessIsBetter)
        {
            pointFill = 1.0f - pointFill;
        }

        // The "n2" format shows two decimals with group separators, for example 1234.5 becomes
        // 1,234.50.
        statGroup.Find("HomeText").GetComponent<Text>().text = (homePoint).ToString("n2");
        statGroup.Find("AwayText").GetComponent<Text>().text = (awayPoint).ToString("n2");

        statGroup.Find("Bar/HomeBar").GetComponent<Image>().fillAmount = pointFill;
        statGroup.Find("Bar/HomeBar").GetComponent<Image>().color = homeColor;
        statGroup.Find("Bar").GetComponent<Image>().color = awayColor;
    }

    public void SetPrimaryColor(string home,string away)
    {
        // The return value of TryParseHtmlString is ignored, so a colour string that fails to
        // parse is not reported here.
        ColorUtility.TryParseHtmlString(home, out homeColor);
        ColorUtility.TryParseHtmlString(away, out awayColor);
    }

    public void UpdateData(LiveStats.TeamStats homeTeam,LiveStats.TeamStats awayTeam)
    {
        SetStatRuns(homeTeam.Runs, awayTeam.Runs);
        SetStatBoundaryFour(homeTeam.Boundry4, awayTeam.Boundry4);
        SetStatBoundarySix(homeTeam.Boundry6, awayTeam.Boundry6);
        SetStatWicketsLost(homeTeam.WicketsLost, awayTeam.WicketsLost);

        SetStatExtras(homeTeam.Extras, awayTeam.Extras);

        SetStatThirties(homeTeam.Thirties, awayTeam.Thirties);
        SetStatCenturies(homeTeam.Centuries, awayTeam.Centuries);
        SetStatRunRate(homeTeam.RunRate, awayTeam.RunRate);
        // Strike rates are floored, not rounded, before display, so 129.9 is shown as 129.
        SetStatAvgBattingStrikeRates(Mathf.FloorToInt(homeTeam.AvgBattingStrikeRate), Mathf.FloorToInt(awayTeam.AvgBattingStrikeRate));
        SetStatAvgEconomyRate(homeTeam.AvgEconomyRate, awayTeam.AvgEconomyRate);
    }
}
