/*
 * Shows a cup's leaderboard as a scrolling list of rows, one per participant, followed by blank
 * rows for rewarded ranks after the last participant. It also shows fixed copies of the viewer's
 * own row at the top or bottom when that row is scrolled past. PopulateData starts a coroutine
 * that clears the old rows, builds the new ones and then sets up a ScrollRectOptimizer. Update
 * uses that optimizer and toggles the fixed copies every frame. The refresh button requests the
 * board again for the stored cupId, and a separate coroutine counts down to a server time;
 * Deactivate stops both coroutines and clears the per-cup state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupLeaderBoardPopup : BasePopup
{
	[SerializeField]
	private CupLeaderBoardNode cupLeaderBoardNode;

	[SerializeField]
	private CupLeaderBoardNode cupLeaderBoardUpNode;

	[SerializeField]
	private CupLeaderBoardNode cupLeaderBoardDownNode;

	[SerializeField]
	private GameObject leaderBoard;

	[SerializeField]
	private Image refreshImage;

	[SerializeField]
	private Button refreshButton;

	[SerializeField]
	private TextMeshProUGUI titleText;

	[SerializeField]
	private GameObject timeCountDownGroup;

	[SerializeField]
	private TextMeshProUGUI secCountDownText;

	[SerializeField]
	private TextMeshProUGUI minCountDownText;

	[SerializeField]
	private TextMeshProUGUI hourCountDownText;

	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private RectTransform scrollRectContent;

	/// <summary>
	/// The scrolled row that holds the viewer's own club; it stays null when the club is not a
	/// participant, which keeps both fixed copies hidden.
	/// </summary>
	private CupLeaderBoardNode userNode;

	[SerializeField]
	private List<CupLeaderBoardNode> cupLeaderBoardNodes = new List<CupLeaderBoardNode>();

	private ScrollRectOptimizer scrollRectOptimizer;

	private Coroutine populateDataCoroutine;

	private Coroutine dateTimeCountDownCoroutine;

	/// <summary>
	/// Set by PopulateData, read by RefreshCupLeaderBoard, and reset to Guid.Empty on Deactivate.
	/// </summary>
	private Guid cupId;

	/// <summary>
	/// Lets only one leaderboard request run at a time; the callback clears it on both success and
	/// failure.
	/// </summary>
	private bool isBusy;

	private void Start()
	{
		refreshButton.onClick.AddListener(RefreshCupLeaderBoard);
	}

	/// <summary>
	/// The loader shown here is hidden at the end of PopulateDataCoroutine; pass false when the
	/// caller has already shown it, as RefreshCupLeaderBoard does.
	/// </summary>
	public void PopulateData(string cupName, Guid cupId, CupLeaderboard cupLeaderboard, bool triggerLoaderPopupShow = true)
	{
		if (triggerLoaderPopupShow)
		{
			LoaderPopup.Show();
		}
		titleText.text = cupName;
		this.cupId = cupId;
		populateDataCoroutine = StartCoroutine(PopulateDataCoroutine(cupLeaderboard));
	}

	private void PopulateRow(int rankNumber, string clubName, int? reward, Participant participant)
	{
		UserManager instance = Singleton<UserManager>.Instance;
		CupLeaderBoardNode component = UnityEngine.Object.Instantiate(this.cupLeaderBoardNode, scrollRectContent.transform);
		cupLeaderBoardNodes.Add(component);
		ClubPoints clubPoints = participant.ClubPoints;
		// The viewer's own club is drawn from local club data rather than the participant entry,
		// and the same values fill both fixed copies with the self highlight.
		if (participant.ClubId == instance.ClubData.ID)
		{
			userNode = component;
			ClubInfoData clubInfoData = instance.ClubData.GetClubInfoData();
			cupLeaderBoardUpNode.SetData(rankNumber, reward, clubInfoData.EmblemData, instance.ClubData.Name, isFriend: false, clubPoints.MP, clubPoints.W, clubPoints.L, clubPoints.Run, clubPoints.P, isSelf: true);
			cupLeaderBoardDownNode.SetData(rankNumber, reward, clubInfoData.EmblemData, instance.ClubData.Name, isFriend: false, clubPoints.MP, clubPoints.W, clubPoints.L, clubPoints.Run, clubPoints.P, isSelf: true);
			component.SetData(rankNumber, reward, clubInfoData.EmblemData, instance.ClubData.Name, isFriend: false, clubPoints.MP, clubPoints.W, clubPoints.L, clubPoints.Run, clubPoints.P, isSelf: true);
		}
		else
		{
			component.SetData(rankNumber, reward, participant.ClubEmblem, clubName, isFriend: false, clubPoints.MP, clubPoints.W, clubPoints.L, clubPoints.Run, clubPoints.P);
		}
	}

	/// <summary>
	/// Rewards are read by list position, so ranking must be at least 1: rank 3 with five rules
	/// reads PayoutRules[2], and a rank past the count gets null and shows no reward.
	/// </summary>
	private int? GetRankingReward(int ranking, PayoutSpecificationPerCup payout)
	{
		if (ranking > payout.PayoutRules.Count)
		{
			return null;
		}
		return payout.PayoutRules[ranking - 1].Reward;
	}

	private IEnumerator PopulateDataCoroutine(CupLeaderboard cupLeaderboard)
	{
		// Old rows are removed and the view is scrolled to the top before the one-frame yield, so
		// the new rows start in an empty container.
		ResetScrollRectNodes();
		yield return null;
		List<Participant> participants = cupLeaderboard.Participants;
		int ranking = 1;
		foreach (Participant item in participants)
		{
			int? rankingReward = GetRankingReward(ranking, cupLeaderboard.PayoutSpecificationPerCup);
			PopulateRow(ranking, item.ClubName, rankingReward, item);
			ranking++;
		}
		// ranking is now one past the last participant, so any blank rows follow straight after
		// it.
		PopulateRemainingRewardThatDoesNotHaveUsers(cupLeaderboard, ranking);
		// The layout is rebuilt at once, and the optimizer is set up only after a further 0.3 s
		// wait, once the rows have their laid-out positions.
		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.GetComponent<RectTransform>());
		yield return new WaitForSeconds(0.3f);
		ScrollRectOptimizer.InitializeScrollRectOptimizer(ref scrollRectOptimizer, scrollRect, scrollRectContent, isListVertical: false);
		populateDataCoroutine = null;
		LoaderPopup.Hide();
	}

	/// <summary>
	/// Adds blank rows for consecutive ranks that have a payout rule and stops at the first rank
	/// without one. With three participants and rules for ranks 1 to 5, it adds blank rows for
	/// ranks 4 and 5.
	/// </summary>
	private void PopulateRemainingRewardThatDoesNotHaveUsers(CupLeaderboard cupLeaderboard, int startFromRank)
	{
		int rank = startFromRank;
		while (TryGetReward(cupLeaderboard.PayoutSpecificationPerCup, rank, out var reward))
		{
			CupLeaderBoardNode component = UnityEngine.Object.Instantiate(this.cupLeaderBoardNode, scrollRectContent.transform);
			cupLeaderBoardNodes.Add(component);
			component.SetBlankData(rank, reward);
			rank++;
		}
	}

	/// <summary>
	/// Unlike GetRankingReward, this matches each rule's Rank field instead of its list position;
	/// when nothing matches it returns false and reward stays -1.
	/// </summary>
	private bool TryGetReward(PayoutSpecificationPerCup payOut, int rank, out int reward)
	{
		reward = -1;
		foreach (PayoutRule payoutRule in payOut.PayoutRules)
		{
			if (payoutRule.Rank == rank)
			{
				reward = payoutRule.Reward;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// DestroyImmediate removes the rows within this frame, so the rows built afterwards never
	/// share the container with old ones.
	/// </summary>
	private void ResetScrollRectNodes()
	{
		if (scrollRectOptimizer != null)
		{
			scrollRectOptimizer.ClearPartitions();
		}
		foreach (CupLeaderBoardNode cupLeaderBoardNode in cupLeaderBoardNodes)
		{
			UnityEngine.Object.DestroyImmediate(cupLeaderBoardNode.gameObject);
		}
		cupLeaderBoardNodes.Clear();
		scrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Rows are left in place here; the next PopulateDataCoroutine destroys them.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		if (scrollRectOptimizer != null)
		{
			scrollRectOptimizer.ClearPartitions();
		}
		if (populateDataCoroutine != null)
		{
			StopCoroutine(populateDataCoroutine);
			populateDataCoroutine = null;
		}
		if (dateTimeCountDownCoroutine != null)
		{
			StopCoroutine(dateTimeCountDownCoroutine);
			dateTimeCountDownCoroutine = null;
		}
		userNode = null;
		cupId = Guid.Empty;
	}

	/// <summary>
	/// On failure the loader is hidden and the current list is kept. On success PopulateData reuses
	/// the current title and cupId, and its coroutine hides the loader.
	/// </summary>
	private void RefreshCupLeaderBoard()
	{
		if (isBusy)
		{
			Debug.LogWarning("CupLeaderBoardPopup: cannot RefreshCupLeaderBoard() because still busy requesting.");
			return;
		}
		isBusy = true;
		LoaderPopup.Show();
		NetworkController.Instance.GetCupLeaderboard(cupId, delegate(bool success, JObject data)
		{
			Debug.Log(success);
			Debug.Log(data);
			if (!success)
			{
				LoaderPopup.Hide();
				isBusy = false;
				return;
			}
			CupLeaderboard leaderboard = NetworkResponseHelper.GetData<CupLeaderboard>(NetworkKeys.leaderboard, data);
			PopulateData(titleText.text, cupId, leaderboard, triggerLoaderPopupShow: false);
			isBusy = false;
		});
	}

	public void SetTitleText(string title)
	{
		titleText.text = title;
	}

	/// <summary>
	/// Any running countdown is stopped first, so only one coroutine writes the clock texts.
	/// </summary>
	public void SetDateTimeCountDown(DateTime dateTime)
	{
		if (dateTimeCountDownCoroutine != null)
		{
			StopCoroutine(dateTimeCountDownCoroutine);
			dateTimeCountDownCoroutine = null;
		}
		dateTimeCountDownCoroutine = StartCoroutine(RefreshTimeCountDownDisplayCoroutine(dateTime));
	}

	/// <summary>
	/// A fixed copy is shown when the user's row is at or above the upper copy's world y, or at or
	/// below the lower copy's, which means it has scrolled past that edge.
	/// </summary>
	private void RefreshUpAndDownNodesVisibility()
	{
		if (userNode == null)
		{
			SetGameobjectActive(cupLeaderBoardUpNode.gameObject, isActive: false);
			SetGameobjectActive(cupLeaderBoardDownNode.gameObject, isActive: false);
			return;
		}
		bool showUpNode = userNode.transform.position.y >= cupLeaderBoardUpNode.transform.position.y;
		SetGameobjectActive(cupLeaderBoardUpNode.gameObject, showUpNode);
		bool showDownNode = userNode.transform.position.y <= cupLeaderBoardDownNode.transform.position.y;
		SetGameobjectActive(cupLeaderBoardDownNode.gameObject, showDownNode);
	}

	/// <summary>
	/// Each field is rewritten only when its value changes, with two digits, so 5 shows "05". Hours
	/// come from TimeSpan.Hours, which leaves out whole days: 1 day 2 h 3 min shows "02" and "03".
	/// When server time reaches dateTime, all three fields show "00".
	/// </summary>
	private IEnumerator RefreshTimeCountDownDisplayCoroutine(DateTime dateTime)
	{
		string zeroTwoDigits = "00";
		int? recordedHour = null;
		int? recordedMin = null;
		int? secordedSec = null;
		while (dateTime > Singleton<DataManager>.Instance.ServerTime)
		{
			TimeSpan duration = dateTime - Singleton<DataManager>.Instance.ServerTime;
			int hour = duration.Hours;
			int min = duration.Minutes;
			int sec = duration.Seconds;
			if (!recordedHour.HasValue || recordedHour.Value != hour)
			{
				recordedHour = hour;
				hourCountDownText.text = hour.ToString(zeroTwoDigits);
			}
			if (!recordedMin.HasValue || recordedMin.Value != min)
			{
				recordedMin = min;
				minCountDownText.text = min.ToString(zeroTwoDigits);
			}
			if (!secordedSec.HasValue || secordedSec.Value != sec)
			{
				secordedSec = sec;
				secCountDownText.text = sec.ToString(zeroTwoDigits);
			}
			yield return new WaitForSeconds(1f);
		}
		hourCountDownText.text = zeroTwoDigits;
		minCountDownText.text = zeroTwoDigits;
		secCountDownText.text = zeroTwoDigits;
		dateTimeCountDownCoroutine = null;
	}

	/// <summary>
	/// Update calls this every frame, so SetActive is only called when the state actually changes.
	/// </summary>
	private void SetGameobjectActive(GameObject gameObject, bool isActive)
	{
		if (gameObject.activeSelf != isActive)
		{
			gameObject.SetActive(isActive);
		}
	}

	private void Update()
	{
		RefreshUpAndDownNodesVisibility();
		if (scrollRectOptimizer != null && scrollRectOptimizer.IsPartitionBoundingBoxCalculated)
		{
			scrollRectOptimizer.UpdateSetActiveOrInActiveMembers();
		}
	}
}
