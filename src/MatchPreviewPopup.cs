/*
 * Shows a pre-match preview popup with an overview tab for both clubs and an opponent tab that
 * appears only when the user's club plays in the match. ShowMatchPreview spawns the popup if
 * needed, records whether the user's club plays, shows a loading state and requests preview data
 * from NetworkController. The response goes to OnRequestComplete, which either despawns the popup
 * or fills the overview and opponent content and then switches to the show state. ShowMatchPreview
 * uses the static instance right after SpawnPopup, so it relies on the spawned popup's Awake
 * having already set that field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class MatchPreviewPopup : BasePopup
{
	private enum Tab
	{
		Overview,
		Opponent,
	}

	#region Serialized Fields
	[SerializeField] private Toggle overviewTab;
	[SerializeField] private Toggle opponentTab;

	[SerializeField] private OverviewPreviewContent overviewContent;
	[SerializeField] private OpponentPreviewContent opponentContent;

	[SerializeField] private RectTransform TabBar;
	[SerializeField] private RectTransform LoadingAnimation;

	[SerializeField] Color enableTabColor;
	[SerializeField] Color disableTabColor;
	#endregion

	/// <summary>
	/// Static access point, assigned in Awake, that the static ShowMatchPreview uses.
	/// </summary>
	public static MatchPreviewPopup Instance { get { return instance; } }
	#region Singleton instance
	private static MatchPreviewPopup instance;
	#endregion

	#region Private Fields
	private Tab currentTab;
	/// <summary>
	/// Written by ShowMatchPreview before the request and read later by OnRequestComplete and
	/// SetShowState.
	/// </summary>
	bool isMyMatch = false;
	#endregion

	#region MonoBehaviour API
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
	}

	/// <summary>
	/// Drops the opponent panel's player button delegates whenever the popup is disabled, before
	/// the next preview sets new ones.
	/// </summary>
	private void OnDisable()
	{
		opponentContent.RemoveAllPlayerButtonsDelegate();
	}
	#endregion

	#region Public API
	public static void ShowMatchPreview(MatchData match)
	{
		// The !instance test uses Unity's object truth check. A spawn happens when there is no
		// instance or the existing one is not active.
		if (!instance || !instance.popupActive) {
			UIManager.inst.SpawnPopup("MatchPreviewPopup");
		}
		// The match counts as the user's when either the home or the away club ID equals the
		// user's club ID.
		instance.isMyMatch = match.HomeClub.ID == UserManager.Instance.ClubData.ID ||
			match.AwayClub.ID == UserManager.Instance.ClubData.ID;
		instance.SetLoadingState();
		// The competition ID comes from the user's club data, keyed by the match's league type.
		Guid competitionId = UserManager.Instance.ClubData.Competitives[match.LeagueType];
		// The callback goes through the static instance rather than a captured popup.
		NetworkController.Instance.GetMatchPreview(match.ID, competitionId, (isSuccess, data) => {
			instance.OnRequestComplete(isSuccess, data);
		});
	}

	private void OnRequestComplete(bool isSuccess, MatchPreviewData data)
	{
		// On failure the popup is removed and nothing is filled.
		if (!isSuccess) {
			UIManager.inst.DespawnPopup("MatchPreviewPopup");
			return;
		}
		//Current Match
		overviewContent.SetMatchData(data.Time,data.MatchType);

		//Setup Home team
		string[] managerName = data.HomeClub.ManagerName.Split(' ');
		// The first word of the manager name becomes the first name and the second word the last
		// name. For example, "A B C" gives "A" and "B", "A" gives "A" and an empty last name, and
		// an empty name gives two empty strings.
		overviewContent.SetHomeTeamData(
			data.HomeClub.EmblemData,
			data.HomeClub.ClubCA,
			managerName[0],
			managerName.Length > 1 ? managerName[1] : string.Empty,
			data.HomeClub.ManagerFacebookID,
			data.HomeClub.ClubName);
		overviewContent.SetHomeHistory(data.HomeClub.MatchHistories);
		overviewContent.ResetHomeButton();
		// The button is reset first, and a compare action is added only when this club is not the
		// user's own.
		if (data.HomeClub.ClubID != UserManager.Instance.ClubData.ID) {
			overviewContent.SetHomeClubCompareButton(UserManager.Instance.ClubData.ID, data.HomeClub.ClubID);
		}
		overviewContent.SetHomeClubFameData(data.HomeClub.ClubFame, data.HomeClub.WorldRanking);

		//Setup away team
		managerName = data.AwayClub.ManagerName.Split(' ');
		overviewContent.SetAwayTeamData(
			data.AwayClub.EmblemData,
			data.AwayClub.ClubCA,
			managerName[0],
			managerName.Length > 1 ? managerName[1] : string.Empty,
			data.AwayClub.ManagerFacebookID,
			data.AwayClub.ClubName);
		overviewContent.SetAwayHistory(data.AwayClub.MatchHistories);
		overviewContent.ResetAwayButton();
		if (data.AwayClub.ClubID != UserManager.Instance.ClubData.ID) {
			overviewContent.SetAwayClubCompareButton(UserManager.Instance.ClubData.ID, data.AwayClub.ClubID);
		}
		overviewContent.SetAwayClubFameData(data.AwayClub.ClubFame, data.AwayClub.WorldRanking);
		
		//Setup color
		string homeColor = data.HomeClub.JerseyData.TeamPrimaryColor;
		string awayColor = data.AwayClub.JerseyData.TeamPrimaryColor;
		string secondaryColor = data.AwayClub.JerseyData.TeamSecondaryColer;
		// When both primary colours are equal, the away side uses its secondary colour so the two
		// sides are drawn differently.
		overviewContent.SetPrimaryColor(homeColor, homeColor == awayColor ? secondaryColor : awayColor);

		//Setup stats
		overviewContent.SetStatData(
			data.HomeClub.ClubNetRR,
			data.HomeClub.AverageCAFromBatsmans,
			data.HomeClub.AverageCAFromFielders,
			data.AwayClub.ClubNetRR,
			data.AwayClub.AverageCAFromBatsmans,
			data.AwayClub.AverageCAFromFielders
			);

		//Setup Opponents
		if (isMyMatch) {
			//Get opponent data
			MatchPreviewClubData opponentClub = data.HomeClub.ClubID == UserManager.Instance.ClubData.ID ? data.AwayClub : data.HomeClub;
			// The opponent is whichever club is not the user's. A strike rate above 1 is divided
			// by 10 to the power of its integer digit count, which puts it in [0.1, 1). For
			// example, 23.5 gives floor(1.371 + 1) = 2, so 23.5 / 100 = 0.235, and 100 gives 3, so
			// 0.1. Values of 1 or less are left unchanged, and the economy is always passed as 0.
			float bestBowlerStrikeRate = opponentClub.BestBowlerStrikeRate;
			float bestBowlerEconomy = 0;
			if (bestBowlerStrikeRate > 1) {
				float pow = Mathf.Floor(Mathf.Log10(bestBowlerStrikeRate) + 1);
				bestBowlerStrikeRate = bestBowlerStrikeRate / Mathf.Pow(10f, pow);
			}

			opponentContent.SetData(
				opponentClub.EmblemData,
				opponentClub.Nationality,
				opponentClub.ManagerLevel,
				opponentClub.ClubName,
				opponentClub.ClubNetRR,
				bestBowlerStrikeRate,
				bestBowlerEconomy
				);

			//Setup Player Feature button
			PlayerData batsman = opponentClub.BestQualityBatsman;
			opponentContent.SetBestBatsmanButton(batsman, opponentClub.JerseyData, opponentClub.ClubID, opponentClub.AverageCAFromBatsmans);

			PlayerData topRatedPlayer = opponentClub.TopRatedPlayer;
			opponentContent.SetTopRatedButton(topRatedPlayer, opponentClub.JerseyData, opponentClub.ClubID, opponentClub.TopPlayerRating);

			opponentContent.SetStarPlayerButton(opponentClub.BestQualityPlayer, opponentClub.JerseyData, opponentClub.ClubID, opponentClub.BestQualityPlayer.CA);
			opponentContent.SetClubFame(opponentClub.ClubFame, opponentClub.WorldRanking);
		}

		//setup formation
		overviewContent.SetFieldPosition(data.HomeClub.FormationRegular, data.HomeClub.FormationPowerplay,
			data.AwayClub.FormationRegular, data.AwayClub.FormationPowerplay);
		// The show state is applied before the field positions are refreshed.
		SetShowState();

		overviewContent.RefreshDisplayedPlayersOnFieldPositions(false);
	}

	/// <summary>
	/// Forces the overview panel visible and selected and the opponent panel hidden. The label
	/// colours are read from the toggle states before isOn is changed.
	/// </summary>
	public void ResetState()
	{
		overviewContent.gameObject.SetActive(true);
		overviewTab.GetComponentInChildren<Text>(true).color = overviewTab.isOn ? enableTabColor : disableTabColor;
		overviewTab.isOn = true;

		opponentContent.gameObject.SetActive(false);
		opponentTab.GetComponentInChildren<Text>(true).color = opponentTab.isOn ? enableTabColor : disableTabColor;
		opponentTab.isOn = false;
	}

	public void SetSwitchContent()
	{
		overviewContent.gameObject.SetActive(overviewTab.isOn);
		overviewTab.GetComponentInChildren<Text>(true).color = overviewTab.isOn ? enableTabColor : disableTabColor;

		opponentContent.gameObject.SetActive(opponentTab.isOn);
		opponentTab.GetComponentInChildren<Text>(true).color = opponentTab.isOn ? enableTabColor : disableTabColor;
	}
	#endregion

	#region Private API
	/// <summary>
	/// Hides the tab bar and both panels behind the loading animation until OnRequestComplete runs.
	/// </summary>
	private void SetLoadingState()
	{
		LoadingAnimation.gameObject.SetActive(true);
		overviewContent.gameObject.SetActive(false);
		opponentContent.gameObject.SetActive(false);
		TabBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Ends with the overview tab selected, whatever tab was open before the request.
	/// </summary>
	private void SetShowState()
	{
		LoadingAnimation.gameObject.SetActive(false);
		SetSwitchContent();
		ResetState();
		overviewContent.SetInitState();

		TabBar.gameObject.SetActive(true);
		//The opponent tab is for preview my league opponent only and will display when preview my own match.
		//Match between opponent club will not display opponent tab.
		opponentTab.gameObject.SetActive(instance.isMyMatch);
	}
	#endregion
}
