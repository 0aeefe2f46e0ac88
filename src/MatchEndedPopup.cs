/*
 * Shows the end-of-match popup with overview, rewards and ratings tabs, filled from the current
 * live match data each time the popup is enabled. OnEnable selects only the overview tab, pushes
 * the result, reward and rating data into the components on each content panel, turns off the top
 * menu's live mode, and tells RateUsPopupUtil whether the match was won. Start localizes the title
 * and tab labels and colours the labels by toggle state. Deactivate fires and clears a one-shot
 * close callback, then reports the hide to RateUsPopupUtil.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class MatchEndedPopup : BasePopup
{
	#region Serialized Field
	[SerializeField] private Toggle overviewToggle;
	[SerializeField] private Toggle rewardsToggle;
	[SerializeField] private Toggle ratingsToggle;

	[SerializeField] private RectTransform overviewContent;
	[SerializeField] private RectTransform rewardsContent;
	[SerializeField] private RectTransform ratingsContent;

	[SerializeField] private Color disableFontColor;
	[SerializeField] private Color enableFontColor;

	[SerializeField] private Text matchEndedTitle;

	[SerializeField] private GameObject confettiPrefab;
	#endregion

	#region Private Field
	/// <summary>
	/// One-shot callback: it is set by SetOnClosedCallback and cleared by Deactivate after it runs.
	/// </summary>
	private UnityAction closedCallback;
	#endregion

	private void Start()
	{
		// Unity calls OnEnable before Start, so on the first show these label colours already
		// reflect the overview-only selection made in OnEnable.
		SetTabContentStatus();
		SetSwitchContent();
		matchEndedTitle.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.match_ended).ToUpper();
		Text tabLabel;
		tabLabel = overviewToggle.GetComponentInChildren<Text>();
		tabLabel.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.overview).ToUpper();
		tabLabel = rewardsToggle.GetComponentInChildren<Text>();
		tabLabel.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.rewards).ToUpper();
		tabLabel = ratingsToggle.GetComponentInChildren<Text>();
		tabLabel.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.ratings).ToUpper();
	}

	/// <summary>
	/// Runs on every show, so the tab selection and all three panels are rebuilt from whatever
	/// match Live currently holds.
	/// </summary>
	private void OnEnable()
	{
		//Setup all tab to default
		overviewToggle.isOn = true;
		rewardsToggle.isOn = false;
		ratingsToggle.isOn = false;
		// The toggles are set before this call so that only the overview panel ends up active.
		SetSwitchContent();

		//Setup content
		LiveMatchData data = Live.Instance.CurrentLiveMatchData;
		SetMatchResult(data.Result);
		SetMatchReward(data.matchReward, data.Result);
		SetMatchRating(data);

		TopMenu.Instance.SetEnableLiveMode(false);

		//the popup can be suppressed depend on the match result and league type
		RateUsPopupUtil.OnMatchEndedPopupShown(
			data.matchData.LeagueType, 
			data.Result == MatchResult.WinNormal || data.Result == MatchResult.WinBye || data.Result == MatchResult.WinTie
		);
	}

	/// <summary>
	/// The callback is nulled after it runs, so each SetOnClosedCallback fires at most once.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		if (closedCallback != null) {
			closedCallback();
			closedCallback = null;
		}

		RateUsPopupUtil.OnMatchEndedPopupHidden();
	}

	#region Tab Control
	/// <summary>
	/// Each panel is active exactly when its toggle is on.
	/// </summary>
	public void SetSwitchContent()
	{
		overviewContent.gameObject.SetActive(overviewToggle.isOn);
		rewardsContent.gameObject.SetActive(rewardsToggle.isOn);
		ratingsContent.gameObject.SetActive(ratingsToggle.isOn);
	}

	public void SetTabContentStatus()
	{
		SetToggleState(overviewToggle);
		SetToggleState(rewardsToggle);
		SetToggleState(ratingsToggle);
	}

	/// <summary>
	/// Colours the toggle's first child Text with the enabled or disabled font colour.
	/// </summary>
	private void SetToggleState(Toggle contentToggle)
	{
		if (contentToggle.isOn)
			contentToggle.GetComponentInChildren<Text>().color = enableFontColor;
		else
			contentToggle.GetComponentInChildren<Text>().color = disableFontColor;
	}
	#endregion

	#region Setup Overivew Tab
	/// <summary>
	/// WinNormal, WinTie and WinBye share the won text and show the confetti, while Draw and Lose
	/// hide it. Any other result leaves the text empty and the confetti untouched. The chosen text
	/// is then formatted with the user's club name as its argument.
	/// </summary>
	public void SetMatchResult(MatchResult matchResult)
	{
		// The local variable shadows the field, so the field is reached through this.
		MatchEndedOverviewContent overviewContent = this.overviewContent.GetComponent<MatchEndedOverviewContent>();
		string content = string.Empty;

		switch (matchResult) {
			case MatchResult.WinNormal:
			case MatchResult.WinTie:
			case MatchResult.WinBye:
				content = LocalizationManager.Instance.GetText(LocalizationKeys.Match.team_won);
				confettiPrefab.SetActive(true);
				break;
			case MatchResult.Draw:
				content = LocalizationManager.Instance.GetText(LocalizationKeys.Match.team_tied);
				confettiPrefab.SetActive(false);
				break;
			case MatchResult.Lose:
				content = LocalizationManager.Instance.GetText(LocalizationKeys.Match.team_lost);
				confettiPrefab.SetActive(false);
				break;
		}
		overviewContent.SetOverviewData(string.Format(content, UserManager.Instance.ClubData.Name), matchResult);
	}
	#endregion

	#region Setup Rewards Tab
	public void SetMatchReward(MatchReward rewardData, MatchResult matchResult)
	{
		// The rewards tab is hidden when there is no reward, and the content panel is then left as
		// it was.
		rewardsToggle.gameObject.SetActive(rewardData != null);
		if (rewardData == null) {
			return;
		}

		MatchEndedRewardsContent rewardsContent = this.rewardsContent.GetComponent<MatchEndedRewardsContent>();
		rewardsContent.SetData(0, rewardData.Money, 0, rewardData.HealthPack, rewardData.RestPack, rewardData.MoralePack, rewardData.TokenForWinMatch, 0, rewardData.TokenForPlayedMatch, rewardData.TokenForHomeTeam, matchResult);
	}
	#endregion

	#region Setup Ratings Tab
	public void SetMatchRating(LiveMatchData matchData)
	{
		MatchEndedRatingsContent ratings = this.ratingsContent.GetComponent<MatchEndedRatingsContent>();
		ratings.SetMatchData(matchData);
	}
	#endregion

	/// <summary>
	/// Replaces any callback that is already stored.
	/// </summary>
	public void SetOnClosedCallback(UnityAction callback)
	{
		closedCallback = callback;
	}
}
