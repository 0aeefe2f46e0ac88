/*
 * Shows a post-match report popup with up to six tabs: overview, highlights, statistics, tactics,
 * ratings and fans. SetMatchData shows the loader and sets the badges and compare buttons at once,
 * then starts a coroutine that waits until MatchDataManager is idle and requests the report. The
 * request's callback passes the result to SetMatchReportData, which fills each tab's content
 * component, and the loader is hidden on both success and failure. Activate resets the selection
 * to overview, and OnDisable restores the overview tab and resets the highlight and ratings views.
 * Deactivate fires a one-shot close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Collections;

public class MatchReportPopup : BasePopup
{
	#region Serialized Fields
	[SerializeField] private Button sendThankButton;

	[SerializeField] private Toggle overviewToggle;
	[SerializeField] private Toggle hilightToggle;
	[SerializeField] private Toggle statisticToggle;
	[SerializeField] private Toggle tacticsToggle;
	[SerializeField] private Toggle ratingsToggle;
	[SerializeField] private Toggle fansToggle;

	[SerializeField] private RectTransform overviewReportContent;
	[SerializeField] private RectTransform hilightsReportContent;
	[SerializeField] private RectTransform statisticsReportContent;
	[SerializeField] private RectTransform tacticsReportContent;
	[SerializeField] private RectTransform ratingsReportContent;
	[SerializeField] private RectTransform fansReportContent;

	[SerializeField] private Color disableFontColor;
	[SerializeField] private Color enableFontColor;

	[SerializeField]
	private List<SetEmblemTemplate> homeBadgeList;

	[SerializeField]
	private List<SetEmblemTemplate> awayBadgeList;

	[SerializeField]
	private Button awayHilightBadgeButton;

	[SerializeField]
	private Button awayStatisticBadgeButton;

	[SerializeField]
	private RectTransform matchVisualizer;
	#endregion

	#region Private fields
	private UnityAction onClosedCallback;

	/// <summary>
	/// These content components stay null until SetMatchReportData first runs with a report, which
	/// is why OnDisable checks them for null.
	/// </summary>
	private HilightsReportContent hilightReport;
	private StatisticsReportContent statsReport;
	private OverviewReportContent overviewReport;
	private TacticsReportContent tacticsReport;
	private RatingsReportContent ratingsReport;
	private FanContent fanReport;

	/// <summary>
	/// Localization keys for the six tab labels, read by RefreshLocalizationDisplayedTexts.
	/// </summary>
	private string overviewText = "match_overview_tab";
	private string highlightKeyText = "highlights";
	private string statisticsKeyText = "statistics";
	private string tacticsKeyText = "tactics";
	private string ratingsKeyText = "ratings";
	private string fanKeyText = "fan";
	#endregion

	#region Public properties
	/// <summary>
	/// Assigned both in LoadMatchDataRoutine before the request and in SetMatchReportData after it.
	/// </summary>
	public MatchData matchData { get; private set; }
	#endregion

	#region Private Functions
	/// <summary>
	/// Called only from Start, so the labels are localized once per popup instance.
	/// </summary>
	private void RefreshLocalizationDisplayedTexts()
	{
		RefreshDisplayedTextInChild(overviewToggle.transform, overviewText);
		RefreshDisplayedTextInChild(hilightToggle.transform, highlightKeyText);
		RefreshDisplayedTextInChild(statisticToggle.transform, statisticsKeyText);
		RefreshDisplayedTextInChild(tacticsToggle.transform, tacticsKeyText);
		RefreshDisplayedTextInChild(ratingsToggle.transform, ratingsKeyText);
		RefreshDisplayedTextInChild(fansToggle.transform, fanKeyText);
	}

	private void RefreshDisplayedTextInChild(Transform trans, string keyText)
	{
		// Passing true makes the lookup include inactive children, so labels on hidden objects are
		// still found.
		var textComponent = trans.GetComponentInChildren<Text>(true);
		textComponent.text = LocalizationManager.Instance.GetText(keyText);
	}

	#endregion

	#region Public Functions
	public void SetOnClosedCallback(UnityAction callback)
	{
		onClosedCallback = callback;
	}

	/// <summary>
	/// The callback is nulled after it runs, so each SetOnClosedCallback fires at most once.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		if (onClosedCallback != null) {
			onClosedCallback();
			onClosedCallback = null;
		}
	}

	/// <summary>
	/// Applies the same emblem to every template in the list. An empty list changes nothing.
	/// </summary>
	public void SetHomeTeamBadge(ClubEmblemData teamEmblemData)
	{
		for (int i = 0; i < homeBadgeList.Count; i++) {
			homeBadgeList[i].SetEmblemPattern(teamEmblemData);
		}
	}

	public void SetAwayTeamBadge(ClubEmblemData teamEmblemData)
	{
		for (int i = 0; i < awayBadgeList.Count; i++) {
			awayBadgeList[i].SetEmblemPattern(teamEmblemData);
		}
	}

	/// <summary>
	/// Removing the listeners first keeps repeated calls from stacking actions. Both away badge
	/// buttons compare the same two clubs.
	/// </summary>
	public void SetClubCompareButton(Guid homeClubID,Guid awayClubID)
	{
		awayHilightBadgeButton.onClick.RemoveAllListeners();
		awayHilightBadgeButton.onClick.AddListener(() => {
			ClubCompareData.CompareClubs(homeClubID, awayClubID);
		});

		awayStatisticBadgeButton.onClick.RemoveAllListeners();
		awayStatisticBadgeButton.onClick.AddListener(() => {
			ClubCompareData.CompareClubs(homeClubID, awayClubID);
		});
	}

	/// <summary>
	/// The badges and compare buttons come straight from MatchData and do not wait for the report.
	/// The loader shown here is hidden by the coroutine's callback.
	/// </summary>
	public void SetMatchData(MatchData data)
	{
		LoaderPopup.Show();
		StartCoroutine(LoadMatchDataRoutine(data));

		SetHomeTeamBadge(data.HomeClub.EmblemData);
		SetAwayTeamBadge(data.AwayClub.EmblemData);
		SetClubCompareButton(data.HomeClub.ID, data.AwayClub.ID);
	}

	public void SetMatchReportData(MatchData matchData,MatchReportData matchReportData, MatchReward matchReward)
	{
		// With no report the method returns, leaving every tab with its previous content.
		if (matchReportData == null) {
			Debug.LogWarning("MatchReportPopup: matchReportData is null, fail to LoadMatchDataRoutine(). MatchReportPopup will be displayed without any data.");
			return;
		}

		if (matchReward == null) {
			// A missing reward is replaced by a default MatchReward, so the overview and fans code
			// below always has an object.
			matchReward = new MatchReward();
		}

		this.matchData = matchData;
		//Hilight load data
		hilightReport = hilightsReportContent.GetComponent<HilightsReportContent>();
		hilightReport.SetSuperOverEnabled(false);
		hilightReport.SetHilightInfoProvider(matchReportData);
		// Existing highlights are cleared before the loop re-adds them, so a reused popup does not
		// show the previous match's entries.
		hilightReport.ClearHilights();

		//Stats load data
		statsReport = statisticsReportContent.GetComponent<StatisticsReportContent>();
		statsReport.SetMatchStart(matchReportData.homeBatFirst);
		// Each highlight is added to the highlights list, and its inning, over and ball are also
		// passed to the statistics panel as a timeline point.
		for (int i = 0; i < matchReportData.hilightData.Count; i++) {
			HilightNodeData hilightData = matchReportData.hilightData[i];
			hilightReport.AddHilight(hilightData);

			MatchTimeLine time = new MatchTimeLine();
			time.Ball = hilightData.ball;
			time.Inning = hilightData.inning;
			time.Over = hilightData.over;
			statsReport.SetMatchTime(time);
		}

		//use as first time showing, load only first inning.
		hilightReport.ShowDataForInning(1);
		hilightReport.EnableSecondInning(true);
		statsReport.SetMatchEnded();

		//Detect club with similar color
		string homeColor = matchReportData.homeTeam.Club.Jerseys[matchReportData.homeTeam.Club.ActiveJersey].TeamPrimaryColor;
		string awayColor = matchReportData.awayTeam.Club.Jerseys[matchReportData.awayTeam.Club.ActiveJersey].TeamPrimaryColor;
		string secondaryColour = matchReportData.awayTeam.Club.Jerseys[matchReportData.awayTeam.Club.ActiveJersey].TeamSecondaryColer;
		statsReport.SetPrimaryColor(homeColor, homeColor == awayColor ? secondaryColour : awayColor);
		statsReport.UpdateData(matchReportData.homeStats, matchReportData.awayStats);
		statsReport.SetClubData(matchReportData.homeTeam, matchReportData.awayTeam);

		//Overview
		overviewReport = overviewReportContent.GetComponent<OverviewReportContent>();
		overviewReport.LoadMatchData(matchReportData, matchData, matchReward);

		//Tactics
		tacticsReport = tacticsReportContent.GetComponent<TacticsReportContent>();
		tacticsReport.LoadMatchData(matchReportData);

		//Data
		LiveStats.TeamStats homeStats = matchReportData.homeStats;
		LiveStats.TeamStats awayStats = matchReportData.awayStats;
		MatchTimeLine homePT = matchReportData.homeStats.playTime;
		MatchTimeLine awayPT = matchReportData.awayStats.playTime;
		// Each team header gets its own runs, then the opponent's runs, then its own wickets and
		// play time.
		hilightReport.SetHomeTeamHeader(matchReportData.GetHomeTeam().Club.Name, homeStats.Runs, awayStats.Runs, homeStats.WicketsLost, homePT.Over, homePT.Ball, homePT.Inning);
		hilightReport.SetAwayTeamHeader(matchReportData.GetAwayTeam().Club.Name, awayStats.Runs, homeStats.Runs, awayStats.WicketsLost, awayPT.Over, awayPT.Ball, awayPT.Inning);
		hilightReport.SetHeaderData(matchData.LeagueType.ToString(), matchData.LeagueType, matchReportData.WonByText);
		hilightReport.SetScore(homeStats.Runs, awayStats.Runs);

		//Ratings
		ratingsReport = ratingsReportContent.GetComponent<RatingsReportContent>();
		ratingsReport.SetMatchData(matchReportData);

		//Fans
		bool enableFans = matchReportData.GetIsHomeTeam() && matchReward.Fans > 0;
		fansToggle.gameObject.SetActive(enableFans);
		if (enableFans) {
			fanReport = fansReportContent.GetComponent<FanContent>();
			fanReport.SetAttendenceFinal(null, matchReward.Fans, matchReportData.homeTeam.Club.StadiumCapacity);
		}
	}

	/// <summary>
	/// If the overview tab is hidden while it is selected, the highlights tab is selected instead
	/// so that a visible tab stays selected.
	/// </summary>
	public void SetActiveOverviewReport(bool isActive)
	{
		if (!isActive && overviewToggle.isOn) {
			//Overview tab will be hide, so need to select another tab
			overviewToggle.isOn = false;
			hilightToggle.isOn = true;
		}
		overviewToggle.gameObject.SetActive(isActive);
	}

	private IEnumerator LoadMatchDataRoutine(MatchData data)
	{
		// WaitWhile checks IsBusy once per frame, so the request is sent only after
		// MatchDataManager is idle.
		yield return new WaitWhile(() => {
			return MatchDataManager.Instance.IsBusy;
		});
		matchData = data;
		MatchDataManager.Instance.GetMatchReport(matchData.ID, delegate(bool success, MatchReportData matchReportData, MatchReward matchReward) {
			// On failure the loader is hidden and the popup stays without data.
			if (!success) {
				Debug.LogWarning("MatchReportPopup: GetMatchReport failed, MatchReportPopup will be displayed without any data.");
				LoaderPopup.Hide();
				return;
			}
			// Passes the coroutine's data argument together with the report and the reward from
			// the callback.
			SetMatchReportData(data, matchReportData, matchReward);
			
			LoaderPopup.Hide();
		});
	}
	#endregion
	#region MonoBehaviours
	void Start()
	{
		SetTabContentStatus();
		SetSwitchContent();

		// Start runs once, so this listener is added only once per popup.
		sendThankButton.onClick.AddListener(() => {
			UIManager.inst.SpawnPopup("SendThanksPopup");
		});

		RefreshLocalizationDisplayedTexts();
	}
	#endregion
	#region UI Related
	/// <summary>
	/// Every activation reselects only the overview tab, then syncs the panels and the label
	/// colours to it.
	/// </summary>
	public override void Activate()
	{
		base.Activate();
		overviewToggle.isOn = true;
		hilightToggle.isOn = false;
		statisticToggle.isOn = false;
		tacticsToggle.isOn = false;
		ratingsToggle.isOn = false;
		fansToggle.isOn = false;
		SetSwitchContent();
		SetTabContentStatus();
	}

	/// <summary>
	/// Each report panel is active exactly when its toggle is on.
	/// </summary>
	public void SetSwitchContent()
	{
		overviewReportContent.gameObject.SetActive(overviewToggle.isOn);
		hilightsReportContent.gameObject.SetActive(hilightToggle.isOn);
		statisticsReportContent.gameObject.SetActive(statisticToggle.isOn);
		tacticsReportContent.gameObject.SetActive(tacticsToggle.isOn);
		ratingsReportContent.gameObject.SetActive(ratingsToggle.isOn);
		fansReportContent.gameObject.SetActive(fansToggle.isOn);
	}

	public void SetTabContentStatus()
	{
		SetToggleState(overviewToggle);
		SetToggleState(hilightToggle);
		SetToggleState(statisticToggle);
		SetToggleState(tacticsToggle);
		SetToggleState(ratingsToggle);
		SetToggleState(fansToggle);
	}

	private void SetToggleState(Toggle contentToggle)
	{
		if (contentToggle.isOn)
			contentToggle.GetComponentInChildren<Text>(true).color = enableFontColor;
		else
			contentToggle.GetComponentInChildren<Text>(true).color = disableFontColor;
	}

	public void SetEnableSendThanksButton(bool isEnable)
	{
		sendThankButton.gameObject.SetActive(isEnable);
	}

	/// <summary>
	/// Restores the overview tab in case SetActiveOverviewReport hid it, so the next showing starts
	/// with the overview available and selected.
	/// </summary>
	void OnDisable()
	{
		overviewToggle.gameObject.SetActive(true);
		overviewToggle.isOn = true;

		if (hilightReport != null) {
			hilightReport.ScrollToTop();
			hilightReport.ResetToggle();
		}
		if (ratingsReport != null) {
			ratingsReport.ScrollToTop();
		}
	}
	#endregion
}
