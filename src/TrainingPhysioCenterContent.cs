/*
 * Shows every squad player as a row, lets the user queue rest packs for single players or for the
 * whole team, and applies them through TrainingManager. Start wires the buttons, and OnEnable
 * builds the table, sorts it and subscribes to squad updates. Rows report pack changes and popup
 * closes back through the static Instance. The hire panel's confirm button and a rewarded video
 * both end in OnHireButtonPressed, which acts on the status last set by SetHireContentText.
 * WaitAndRefreshPlayerList then waits out TrainingManager.IsBusy behind a loader and rebuilds and
 * re-sorts the table, while Update ticks the rest countdown every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TrainingPhysioCenterContent : MonoBehaviour, IPlayerOverviewCaller
{
	/// <summary>
	/// The action the shared hire panel is offering. It is stored in selectedHire so
	/// OnHireButtonPressed knows which branch to run.
	/// </summary>
	private enum HireContentStatus
	{
		SpeedUpRest = 0,
		FullyRest = 1,
		SelectedRest = 2
	}

	/// <summary>
	/// The rewarded-video placement that is checked for availability and passed to ShowVideoAds.
	/// </summary>
	[SerializeField]
	private string AdsPlacement = "DefaultRewardedVideo";

	[SerializeField]
	private RectTransform tableContent;

	[SerializeField]
	private TrainingPhysioCenterNode physioCenterNode;

	[SerializeField]
	private List<SortingButton> tableButtonList;

	[SerializeField]
	private Button countDownButton;

	[SerializeField]
	private Image countDownRestBar;

	[SerializeField]
	private TMPro.TextMeshProUGUI countDownTimeText;

	[SerializeField]
	private Button currentTeamConditionButton;

	[SerializeField]
	private Image currentTeamConditionBar;

	[SerializeField]
	private TMPro.TextMeshProUGUI currentTeamConditionText;

	[SerializeField]
	private TMPro.TextMeshProUGUI fullyRestText;

	[SerializeField]
	private RectTransform hireContent;

	[SerializeField]
	private Button hireButton;

	[SerializeField]
	private Button hireCancelButton;

	[SerializeField]
	private TMPro.TextMeshProUGUI hireDescriptionText;

	[SerializeField]
	private TMPro.TextMeshProUGUI hireValueText;

	[SerializeField]
	private RectTransform mainPage;

	[SerializeField]
	private RectTransform physioCenterTutorial;

	[SerializeField]
	private Button VdoButton;

	/// <summary>
	/// Holds the tutorial instance spawned on the first OnTutorialButtonPress. While it is
	/// non-null, later presses do not spawn another.
	/// </summary>
	private RectTransform tutorial;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Rows call through it to report rest-pack changes and
	/// popup closes.
	/// </summary>
	public static TrainingPhysioCenterContent Instance;

	/// <summary>
	/// Set after each rebuild that resets sorting, and consumed by the next Update, which runs the
	/// pre-sort once.
	/// </summary>
	private bool isRequiredPreSorting;

	private HireContentStatus selectedHire;

	/// <summary>
	/// The column used by SortPlayer(SortButtonType) and reused on every rebuild. Header clicks
	/// through the SortingButton overload do not change it.
	/// </summary>
	private SortButtonType sortButtonType = SortButtonType.Condition;

	/// <summary>
	/// Rows in creation order, not display order. Sorting only moves their sibling indices.
	/// </summary>
	private List<TrainingPhysioCenterNode> playerNodes = new List<TrainingPhysioCenterNode>();

	/// <summary>
	/// Scratch list that both SortPlayer overloads clear and refill.
	/// </summary>
	private List<PlayerData> playerList = new List<PlayerData>();

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// The countdown and team-condition buttons open the same panel with different statuses.
	/// Confirming hides the panel before applying the action.
	/// </summary>
	private void Start()
	{
		countDownButton.onClick.AddListener(delegate
		{
			hireContent.gameObject.SetActive(true);
			SetHireContentText(HireContentStatus.SpeedUpRest);
		});
		currentTeamConditionButton.onClick.AddListener(delegate
		{
			hireContent.gameObject.SetActive(true);
			SetHireContentText(HireContentStatus.FullyRest);
		});
		hireButton.onClick.AddListener(delegate
		{
			hireContent.gameObject.SetActive(false);
			OnHireButtonPressed();
		});
		hireCancelButton.onClick.AddListener(ClearSelectedRestPacksAndHideHireContent);
		VdoButton.onClick.AddListener(OnWatchVideo);
		SetupSorting();
	}

	/// <summary>
	/// Rebinds only the row for the player whose popup closed. If the squad no longer has that ID,
	/// or no row matches it, the whole table is rebuilt instead.
	/// </summary>
	public void OnPlayerOverviewClosed(PlayerData playerData)
	{
		PlayerData updatedPlayerData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerData.ID);
		if (updatedPlayerData == null)
		{
			Debug.LogWarning("TrainingPhysioCenterContent: cannot refresh TrainingPhysioCenterNode display after playerViewPopup is closed because player id: " + playerData.ID + " might have been sold already.");
			StartCoroutine(WaitAndRefreshPlayerList());
			return;
		}
		for (int i = 0; i < playerNodes.Count; i++)
		{
			TrainingPhysioCenterNode trainingPhysioCenterNode = playerNodes[i];
			if (trainingPhysioCenterNode.Player.ID == updatedPlayerData.ID)
			{
				trainingPhysioCenterNode.SetPlayerData(updatedPlayerData);
				return;
			}
		}
		Debug.LogWarning("TrainingPhysioCenterContent: cannot find node for playerId: " + updatedPlayerData.ID + " to refresh data that might be changed from playerViewPopup operation.");
		StartCoroutine(WaitAndRefreshPlayerList());
	}

	public void ClearSelectedRestPacksAndHideHireContent()
	{
		hireContent.gameObject.SetActive(false);
		ClearSelectedRestPacks();
	}

	private void OnWatchVideo()
	{
		StartCoroutine(WatchVideoAndRecoverPlayerRoutine());
	}

	/// <summary>
	/// Exits after refreshing the video button's state when rewards or the placement are
	/// unavailable, or when ShowVideoAds returns false. Otherwise it waits for the completion
	/// callback. A null RewardNameFromLastVideo counts as no reward; any other value applies the
	/// selected hire through OnHireButtonPressed and hides the panel.
	/// </summary>
	private IEnumerator WatchVideoAndRecoverPlayerRoutine()
	{
		if (!VideoAdsManager.Instance.IsVideoRewardsAvailable || !VideoAdsManager.Instance.IsPlacementAvailable(AdsPlacement))
		{
			UpdateVideoAdsButtonStatus();
			yield break;
		}
		bool adFinished = false;
		if (!VideoAdsManager.Instance.ShowVideoAds(AdsPlacement, delegate
		{
			adFinished = true;
		}))
		{
			UpdateVideoAdsButtonStatus();
		}
		else
		{
			while (!adFinished)
			{
				// WaitUntil resumes only once the callback has set the flag, and the surrounding
				// loop re-checks that same flag.
				yield return new WaitUntil(() => adFinished);
			}
			if (VideoAdsManager.Instance.RewardNameFromLastVideo == null)
			{
				UpdateVideoAdsButtonStatus();
			}
			else
			{
				OnHireButtonPressed();
				AnalyticManager.Instance.WatchVideoAds(AnalyticManager.AdsRewardsBenefit.ConditionRestore);
				hireContent.gameObject.SetActive(false);
			}
		}
	}

	private void UpdateVideoAdsButtonStatus()
	{
		VdoButton.interactable = VideoAdsManager.Instance.IsVideoRewardsAvailable && VideoAdsManager.Instance.IsPlacementAvailable(AdsPlacement);
	}

	private void OnTutorialButtonPress()
	{
		if (tutorial == null)
		{
			tutorial = Object.Instantiate(physioCenterTutorial, UIManager.inst.canvas.GetComponent<Transform>());
			tutorial.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills the panel for the given status. The video button is shown only when exactly one pack
	/// is at stake. For example, two rows with one pack each give a total of 2, so the value reads
	/// "2" and the video button is hidden. selectedHire is recorded last so a later confirm runs
	/// the matching action.
	/// </summary>
	private void SetHireContentText(HireContentStatus status)
	{
		switch (status)
		{
		case HireContentStatus.SelectedRest:
		{
			hireDescriptionText.text = "Help speed up your players' rest period to reach perfect condition.";
			int totalSelected = TotalRestpackSelected();
			VdoButton.gameObject.SetActive(totalSelected == 1);
			SetHireButtonValue(totalSelected);
			break;
		}
		case HireContentStatus.FullyRest:
			hireDescriptionText.text = "Send your team for massage therapy so their condition is perfect.";
			// The full-recovery cost is computed twice here, once for the text and once for the
			// video check, both from the current squad data.
			hireValueText.text = Singleton<TrainingManager>.Instance.RestPacksNeededToFullyRecoverSquad(Singleton<UserManager>.Instance.SquadData).ToString();
			VdoButton.gameObject.SetActive(Singleton<TrainingManager>.Instance.RestPacksNeededToFullyRecoverSquad(Singleton<UserManager>.Instance.SquadData) == 1);
			break;
		case HireContentStatus.SpeedUpRest:
			hireDescriptionText.text = "Your players will gain 6% condition every 3 hours. Do you want to speed up the rest period for your entire team?";
			hireValueText.text = Singleton<TrainingManager>.Instance.RestPacksNeededToSpeedUpRest.ToString();
			VdoButton.gameObject.SetActive(Singleton<TrainingManager>.Instance.RestPacksNeededToSpeedUpRest == 1);
			break;
		default:
			break;
		}
		UpdateVideoAdsButtonStatus();
		selectedHire = status;
	}

	/// <summary>
	/// Called by a row after each plus or minus click. The panel stays open only while at least one
	/// pack is pending anywhere in the table.
	/// </summary>
	public void OnRestPackUsageUpdate(TrainingPhysioCenterNode playerNode)
	{
		hireContent.gameObject.SetActive(TotalRestpackSelected() > 0);
		if (TotalRestpackSelected() > 0)
		{
			SetHireContentText(HireContentStatus.SelectedRest);
		}
	}

	/// <summary>
	/// Adds up RestPackUsage across all rows, giving 0 when nothing is pending.
	/// </summary>
	private int TotalRestpackSelected()
	{
		int total = 0;
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			total += playerNode.RestPackUsage;
		}
		return total;
	}

	public void SetHireButtonValue(int restValue)
	{
		hireValueText.text = restValue.ToString();
	}

	/// <summary>
	/// Destroys and recreates every row from SquadData.Players, so pending selections on the old
	/// rows are dropped. The team condition is recomputed from the new rows.
	/// </summary>
	private void PopulatePlayerTable()
	{
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			Object.Destroy(playerNode.gameObject);
		}
		playerNodes.Clear();
		List<PlayerData> players = Singleton<UserManager>.Instance.SquadData.Players;
		foreach (PlayerData player in players)
		{
			TrainingPhysioCenterNode node = AddNewPlayer(player);
			playerNodes.Add(node);
		}
		SetCurrentTeamCondition();
	}

	/// <summary>
	/// Parents the row with worldPositionStays false, then resets local position and scale so it
	/// sits cleanly in the layout.
	/// </summary>
	private TrainingPhysioCenterNode AddNewPlayer(PlayerData playerData)
	{
		TrainingPhysioCenterNode trainingPhysioCenterNode = Object.Instantiate(physioCenterNode);
		trainingPhysioCenterNode.transform.SetParent(tableContent, false);
		trainingPhysioCenterNode.transform.localPosition = Vector3.zero;
		trainingPhysioCenterNode.transform.localScale = Vector3.one;
		trainingPhysioCenterNode.SetPlayerData(playerData);
		return trainingPhysioCenterNode;
	}

	/// <summary>
	/// The average is a 0–1 fraction. For conditions 80 and 90 it is 170 / (100 × 2) = 0.85, so the
	/// bar fills to 0.85 and the text shows 85%. Both panel-opening buttons are enabled only while
	/// packs are still needed for full recovery.
	/// </summary>
	private void SetCurrentTeamCondition()
	{
		float conditionSum = 0f;
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			conditionSum += (float)playerNode.Player.ConditionInt;
		}
		float averageCondition = conditionSum / (float)(100 * playerNodes.Count);
		currentTeamConditionBar.fillAmount = averageCondition;
		currentTeamConditionText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Train.overall_team_cond) + string.Format(" {0}%", Mathf.FloorToInt(averageCondition * 100f));
		currentTeamConditionButton.interactable = Singleton<TrainingManager>.Instance.RestPacksNeededToFullyRecoverSquad(Singleton<UserManager>.Instance.SquadData) > 0;
		countDownButton.interactable = currentTeamConditionButton.interactable;
	}

	/// <summary>
	/// Does nothing while TrainingManager is busy. The per-row branch clears the manager's queued
	/// packs, queues each row's positive count and then uses them. Every branch rebuilds the table
	/// afterwards.
	/// </summary>
	private void OnHireButtonPressed()
	{
		if (Singleton<TrainingManager>.Instance.IsBusy)
		{
			return;
		}
		if (selectedHire == HireContentStatus.FullyRest)
		{
			// The cost is read before FullyRestTeam so that analytics receive the pack count for
			// this request.
			int packsUsed = Singleton<TrainingManager>.Instance.RestPacksNeededToFullyRecoverSquad(Singleton<UserManager>.Instance.SquadData);
			Singleton<TrainingManager>.Instance.FullyRestTeam();
			StartCoroutine(WaitAndRefreshPlayerList());
			AnalyticManager.Instance.FullyRestSquad(Singleton<UserManager>.Instance.SquadData.AverageCondition, packsUsed);
		}
		else if (selectedHire == HireContentStatus.SpeedUpRest)
		{
			Singleton<TrainingManager>.Instance.SpeedUpRest();
			StartCoroutine(WaitAndRefreshPlayerList());
			AnalyticManager.Instance.SpeedUpRest(Singleton<UserManager>.Instance.SquadData.AverageCondition);
		}
		else
		{
			Singleton<TrainingManager>.Instance.ClearRestPacks();
			foreach (TrainingPhysioCenterNode playerNode in playerNodes)
			{
				if (playerNode.RestPackUsage > 0)
				{
					Singleton<TrainingManager>.Instance.AddRestPacks(playerNode.Player, playerNode.RestPackUsage);
				}
			}
			Singleton<TrainingManager>.Instance.UseRestPacks();
			StartCoroutine(WaitAndRefreshPlayerList());
		}
	}

	/// <summary>
	/// Zeroes rows with pending packs and redraws their bars at the real condition. Hiding the
	/// panel is left to the caller.
	/// </summary>
	private void ClearSelectedRestPacks()
	{
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			if (playerNode.RestPackUsage > 0)
			{
				playerNode.ResetRestPackUsage();
				playerNode.SetRestValue(0);
			}
		}
	}

	public void RefreshData()
	{
		StartCoroutine(WaitAndRefreshPlayerList());
	}

	/// <summary>
	/// Shows the loader unless it is already up, waits until the manager is idle, and rebuilds the
	/// table. With isResetResorting, the default, it also resets the headers, sorts ascending by
	/// sortButtonType and flags a pre-sort for the next Update.
	/// </summary>
	private IEnumerator WaitAndRefreshPlayerList(bool isResetResorting = true)
	{
		if (!LoaderPopup.IsShowing())
		{
			LoaderPopup.Show();
		}
		yield return new WaitWhile(() => Singleton<TrainingManager>.Instance.IsBusy);
		PopulatePlayerTable();
		LoaderPopup.Hide();
		if (isResetResorting)
		{
			tableButtonList.ForEach(delegate(SortingButton t)
			{
				t.ResetToNormal();
			});
			SortPlayer(sortButtonType);
			isRequiredPreSorting = true;
		}
	}

	/// <summary>
	/// The table is rebuilt before sorting so the sort sees the current rows. The squad-update
	/// listener added here is removed in OnDisable, so updates arrive only while the page is
	/// active.
	/// </summary>
	private void OnEnable()
	{
		TopMenu.Instance.SetBackTitleText("PHYSIO CENTER");
		TopMenu.Instance.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);
		PopulatePlayerTable();
		tableButtonList.ForEach(delegate(SortingButton t)
		{
			t.ResetToNormal();
		});
		Singleton<UserManager>.Instance.OnUpdateSquadData.AddListener(OnSquadDataUpdate);
		SortPlayer(sortButtonType);
		hireContent.gameObject.SetActive(false);
		isRequiredPreSorting = true;
	}

	private void OnDisable()
	{
		TopMenu.Instance.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);
		Singleton<UserManager>.Instance.OnUpdateSquadData.RemoveListener(OnSquadDataUpdate);
		isRequiredPreSorting = false;
	}

	/// <summary>
	/// Rebinds each existing node to fresh data, or rebuilds the table if GetPlayerData returns null
	/// for a player that has left the squad.
	/// </summary>
	private void OnSquadDataUpdate()
	{
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			// Returns on the first missing player, since the rebuild replaces every row anyway.
			PlayerData playerData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerNode.Player.ID);
			if (playerData == null)
			{
				StartCoroutine(WaitAndRefreshPlayerList());
				return;
			}
			playerNode.SetPlayerData(playerData);
		}
	}

	/// <summary>
	/// Returning hides this page and shows mainPage.
	/// </summary>
	private void OnBackButtonPressed()
	{
		TopMenu.Instance.SetSubtitleMode(false);
		base.gameObject.SetActive(false);
		mainPage.gameObject.SetActive(true);
	}

	/// <summary>
	/// The bar fills as the wait elapses. With a 10800 s maximum and 2700 s left, the fill is 1 −
	/// 2700/10800 = 0.75. The text uses only the hours, minutes and seconds parts of the TimeSpan.
	/// </summary>
	private void UpdateRestCountdown()
	{
		System.TimeSpan timeUntilNextConditionUpdate = Singleton<UserManager>.Instance.SquadData.TimeUntilNextConditionUpdate;
		countDownRestBar.fillAmount = 1f - (float)timeUntilNextConditionUpdate.TotalSeconds / Singleton<TrainingManager>.Instance.MaxRestCountdownTimeInSeconds;
		countDownTimeText.text = $"{timeUntilNextConditionUpdate.Hours:D2}:{timeUntilNextConditionUpdate.Minutes:D2}:{timeUntilNextConditionUpdate.Seconds:D2}";
	}

	private void Update()
	{
		UpdateRestCountdown();
		if (isRequiredPreSorting)
		{
			// Runs one frame after the flag is set, using the current sort type and header
			// buttons.
			PlayerData.PreSortTable(sortButtonType, tableButtonList, true);
			isRequiredPreSorting = false;
		}
	}

	/// <summary>
	/// Called once from Start. It subscribes the active SortingButtons under this object to the
	/// header-click sort.
	/// </summary>
	private void SetupSorting()
	{
		SortingButton[] componentsInChildren = GetComponentsInChildren<SortingButton>();
		foreach (SortingButton button in componentsInChildren)
		{
			button.OnSorting += SortPlayer;
		}
	}

	/// <summary>
	/// Sorts the players by the clicked button's type and direction, then moves each matching row
	/// to that sibling index. For example, a sorted list [B, A] places B's row at 0 and A's at 1.
	/// Every other header is reset so only the clicked one shows a sort state.
	/// </summary>
	private void SortPlayer(SortingButton sortButton)
	{
		playerList.Clear();
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			playerList.Add(playerNode.Player);
		}
		PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);
		for (int i = 0; i < playerList.Count; i++)
		{
			foreach (TrainingPhysioCenterNode playerNode2 in playerNodes)
			{
				if (playerNode2.Player.ID == playerList[i].ID)
				{
					playerNode2.transform.SetSiblingIndex(i);
					break;
				}
			}
		}
		SortingButton[] componentsInChildren = GetComponentsInChildren<SortingButton>();
		foreach (SortingButton sortingButton in componentsInChildren)
		{
			if (sortingButton != sortButton)
			{
				sortingButton.ResetToNormal();
			}
		}
	}

	/// <summary>
	/// Sorts in code rather than from a click. It records the type, always sorts ascending and
	/// leaves the header visuals as they are.
	/// </summary>
	private void SortPlayer(SortButtonType buttontype)
	{
		sortButtonType = buttontype;
		playerList.Clear();
		foreach (TrainingPhysioCenterNode playerNode in playerNodes)
		{
			playerList.Add(playerNode.Player);
		}
		PlayerData.SortUserPlayers(playerList, buttontype, desending: false);
		for (int i = 0; i < playerList.Count; i++)
		{
			foreach (TrainingPhysioCenterNode playerNode2 in playerNodes)
			{
				if (playerNode2.Player.ID == playerList[i].ID)
				{
					playerNode2.transform.SetSiblingIndex(i);
					break;
				}
			}
		}
	}
}
