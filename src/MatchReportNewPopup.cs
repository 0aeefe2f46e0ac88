/*
 * Shows a tabbed match report and fills its pages from match data. Each time the popup is enabled,
 * it resets to the overview tab, colours the tab labels, shows only the selected page, rewinds
 * every scroll view and localizes the tab labels. SetMatchData shows a loader and waits until the
 * data manager is idle. It then requests the report and passes the result to PopulateData, which
 * hands it to the overview, scoreboard, performance, highlights and stadium pages. Disabling the
 * popup destroys the nodes those pages created. Deactivate notifies the cup and rate-us helpers
 * and runs the close callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 618
using UnityEngine.Events;
#pragma warning restore 618
using UnityEngine.UI;

public class MatchReportNewPopup : BasePopup {
    [Header("Toggle")]
    [SerializeField] private ToggleGroup toggleGroup;
    [SerializeField] private Toggle overviewToggle;
    [SerializeField] private Toggle scoreboardToggle;
    [SerializeField] private Toggle performanceToggle;
    [SerializeField] private Toggle highlightsToggle;
    [SerializeField] private Toggle stadiumToggle;

    [SerializeField] private TMPro.TextMeshProUGUI leagueOrCupText;
    [SerializeField] private TMPro.TextMeshProUGUI overviewText;
    [SerializeField] private TMPro.TextMeshProUGUI scoreboardText;
    [SerializeField] private TMPro.TextMeshProUGUI performanceText;
    [SerializeField] private TMPro.TextMeshProUGUI highlightsText;
    [SerializeField] private TMPro.TextMeshProUGUI stadiumText;

    [SerializeField] private RectTransform overviewContent;
    [SerializeField] private RectTransform scoreboardContent;
    [SerializeField] private RectTransform performanceContent;
    [SerializeField] private RectTransform highlightsContent;
    [SerializeField] private RectTransform stadiumContent;

    [SerializeField] private Color enableFontColor;
    [SerializeField] private Color disableFontColor;

    [Header("PageContent")]
    [SerializeField] private MatchReportOverview matchReportOverview;
    [SerializeField] private MatchReportScoreboard matchReportScoreboard;
    [SerializeField] private MatchReportPerformance matchReportPerformance;
    [SerializeField] private MatchHighlightsContent matchHighlightsContent;
    [SerializeField] private MatchStadium matchStadium;

    /// <summary>
    /// Set through SetOnClosedCallback; Deactivate invokes it at most once and then clears it.
    /// </summary>
    private UnityEngine.Events.UnityAction closedCallback;
    /// <summary>
    /// Both flags are written only by PopulateData and read by Deactivate; when data arrives
    /// through SetMatchData they take PopulateData's default of false.
    /// </summary>
    private bool isCupMatch;
    private bool viewLiveMatch;

    /// <summary>
    /// An empty array means the scroll views have not been gathered yet; ResetAllScroll fills it on
    /// first use and reuses it afterwards.
    /// </summary>
    private ScrollRect[] allScrollRects = new ScrollRect[0];

    public MatchData matchData { get; private set; }

    private void Start() {
        matchReportOverview.SetStartValue();
        matchReportScoreboard.SetStartValue();
        matchReportPerformance.SetStartValue();
    }

    private void OnEnable() {

        // Every opening starts on the overview tab; these flags must be set before
        // SetTabContentStatus and SetSwitchContent, which read isOn.
        overviewToggle.isOn = true;
        scoreboardToggle.isOn = false;
        performanceToggle.isOn = false;
        highlightsToggle.isOn = false;
        stadiumToggle.isOn = false;

        SetTabContentStatus();
        SetSwitchContent();
        ResetAllScroll();

        overviewText.text = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.overview);
        scoreboardText.text = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.scorecard);
        performanceText.text = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.performance);
        highlightsText.text = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.highlights);
        stadiumText.text = LocalizationManager.Instance.GetText(LocalizationKeys.MatchReport.stadium);
    }

    private void OnDisable() {
        ClearAllData();
    }

    public override void Deactivate() {
        base.Deactivate();
        // The cup flow is told the report is finished only for cup matches not opened from the
        // live match view.
        if(isCupMatch && !viewLiveMatch) {
            CupMatchesUI.OnViewMatchReportFinished();
        }

        RateUsPopupUtil.OnMatchReportPopupHidden();

        if(closedCallback != null) {
            closedCallback();
            // Cleared after running so a later Deactivate cannot fire the same callback again.
            closedCallback = null;
        }
    }

    /// <summary>
    /// Each page's content object is active exactly when its toggle is on.
    /// </summary>
    public void SetSwitchContent() {
        overviewContent.gameObject.SetActive(overviewToggle.isOn);
        scoreboardContent.gameObject.SetActive(scoreboardToggle.isOn);
        performanceContent.gameObject.SetActive(performanceToggle.isOn);
        highlightsContent.gameObject.SetActive(highlightsToggle.isOn);
        stadiumContent.gameObject.SetActive(stadiumToggle.isOn);
    }

    public void SetTabContentStatus() {
        SetToggleState(overviewToggle);
        SetToggleState(scoreboardToggle);
        SetToggleState(performanceToggle);
        SetToggleState(highlightsToggle);
        SetToggleState(stadiumToggle);
    }

    private void SetToggleState(Toggle contentToggle) {
        if(contentToggle.isOn) {
            // Passing true lets the search include an inactive label; the first text component
            // found under the toggle is recoloured.
            contentToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).color = enableFontColor;
        } else {
            contentToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).color = disableFontColor;
        }
    }

    // Reset all scroll view positions
    private void ResetAllScroll() {
        if(allScrollRects.Length <= 0) {
            // The search includes inactive children, so scroll views on hidden tabs are cached
            // too.
            allScrollRects = GetComponentsInChildren<ScrollRect>(true);
        }
        foreach(ScrollRect sc in allScrollRects) {
            // A zero anchored position moves each scroll view's content back to its anchor origin.
            sc.content.anchoredPosition = new Vector2(0, 0);
        }
    }

    public void SetMatchData(MatchData data) {
        // Show loader popup
        LoaderPopup.Show();
        StartCoroutine(LoadMatchDataRoutine(data));
    }

    private IEnumerator LoadMatchDataRoutine(MatchData data) {
        // WaitWhile checks once per frame, so the report request starts only after any earlier
        // manager work has finished.
        yield return new WaitWhile(() => MatchDataManager.Instance.IsBusy);
        matchData = data;

        MatchDataManager.Instance.GetMatchReport(
            matchData.ID,
            (success, matchReportData, matchReward) => {
                // On failure the routine hides the loader and returns without populating the tabs.
                if(!success) {
                    LoaderPopup.Hide();
                    return;
                }
                // Passes the original argument, so the cup and live-view flags take their
                // defaults.
                PopulateData(data, matchReportData, matchReward);
                // Hide loader popup
                LoaderPopup.Hide();
            }
        );
    }

    public void PopulateData(MatchData matchData, MatchReportData matchReportData, MatchReward matchReward = null, bool isCupMatch = false, bool viewLiveMatch = false) {
        this.matchData = matchData;
        this.isCupMatch = isCupMatch;
        this.viewLiveMatch = viewLiveMatch;

        leagueOrCupText.text = matchData.LeagueType == CompetitiveType.Cup ? "CUP" : "LEAGUE";

        matchReportOverview.PopulateData(matchData, matchReportData, matchReward);
        matchReportScoreboard.PopulateData(matchReportData);
        matchReportPerformance.PopulateData(matchReportData);
        matchHighlightsContent.PopulateData(matchReportData);

        // A non-null reward is treated as the player's win. Only then does the stadium page get
        // the home club, the reward's fans and that club's capacity; otherwise the stadium tab is
        // hidden.
        var isPlayerWinningTeam = matchReward != null;
        if(isPlayerWinningTeam) {
            var winningTeam = matchReportData.homeTeam.Club;
            matchStadium.PopulateData(
                winningTeam,
                matchReward.Fans,
                winningTeam.StadiumCapacity
            );
        }

        stadiumToggle.gameObject.SetActive(isPlayerWinningTeam);

        var result = matchReportData.GetMatchResult();
        // WinNormal, WinBye and WinTie all count as a win for the rate-us prompt.
        RateUsPopupUtil.OnMatchReportPopupShown(
            matchData.LeagueType,
            result == MatchResult.WinNormal || result == MatchResult.WinBye || result == MatchResult.WinTie
        );
    }

    /// <summary>
    /// Destroys the nodes built by the page populate calls; the stadium page is not cleared here.
    /// </summary>
    public void ClearAllData() {
        matchReportOverview.ClearAllStickerNode();
        matchReportScoreboard.ClearAllScoreboardNodes();
        matchReportPerformance.ClearAllNodes();
        matchHighlightsContent.ClearAllHighlightsNodes();
    }

    /// <summary>
    /// Replaces any callback set earlier.
    /// </summary>
    public void SetOnClosedCallback(UnityEngine.Events.UnityAction callback) {
        this.closedCallback = callback;
    }
}
