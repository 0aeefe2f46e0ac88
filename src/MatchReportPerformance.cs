/*
 * Builds and displays a match report's batting and bowling performance cards for the user's side
 * and the opponent, and animates switching between them. PopulateData converts each side's report
 * lists into cached BT and BL data arrays. SetPerformanceData then writes one array pair onto
 * pooled ReportPerformanceNode cards, instantiating a card whenever the pool is one short and
 * hiding surplus ones. The switch button drives a two-phase iTween: the viewports collapse from
 * the top, the other side's data is swapped in with the scroll reset, then they expand again.
 * isShowOpponent records which side is on screen and changes only when the second phase completes,
 * while the button stays disabled and blocking overlays stay up for the whole switch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchReportPerformance : MonoBehaviour
{
	#region Properties	

	[SerializeField] Button switchClubButton = null;
	[SerializeField] Image opponentIconButonImage = null;
	[SerializeField] Image flipIconButonImage = null;
	[SerializeField] CanvasGroup btCanvas = null;
	[SerializeField] CanvasGroup blCanvas = null;
	[SerializeField] CanvasGroup blockScreenBL;
	[SerializeField] CanvasGroup blockScreenBT;
	/// <summary>
	/// True while the opponent's cards are shown; set only by the end-of-animation handlers.
	/// </summary>
	[SerializeField] bool isShowOpponent = false;

	[Header("NodeContents")]

	[SerializeField] RectTransform BTContent = null;
	[SerializeField] RectTransform BLContent = null;
	[SerializeField] GridLayoutGroup BTGridLayout = null;
	[SerializeField] GridLayoutGroup BLGridLayout = null;
	[SerializeField] RectTransform tmpBTCard = null;
	[SerializeField] RectTransform tmpBLCard = null;
	[SerializeField] RectTransform BTViewPort = null;
	[SerializeField] RectTransform BLViewPort = null;

	[Header("Nodes")]

	[SerializeField] List<ReportPerformanceNode> BTNodes;
	[SerializeField] List<ReportPerformanceNode> BLNodes;

	[Header("InstanceNode")]

	[SerializeField] ReportPerformanceNode reportPerformanceNode = null;

	[Header("UIData")]

	[SerializeField] float viewPortLeftValue = 1800f;
	/// <summary>
	/// Top inset applied when the viewports are fully collapsed during a switch.
	/// </summary>
	[SerializeField] float viewPortTopValue = 370f;
	/// <summary>
	/// Per-side card data cached by SetData, so switching sides re-applies these arrays instead of
	/// rebuilding them from the report.
	/// </summary>
	[SerializeField] ReportPerformanceNode.BTData[] playerBTData;
	[SerializeField] ReportPerformanceNode.BLData[] playerBLData;
	[SerializeField] ReportPerformanceNode.BTData[] opponentBTData;
	[SerializeField] ReportPerformanceNode.BLData[] opponentBLData;
	#endregion Properties
	#region Main methods

	/// <summary>
	/// Both sides are converted before anything is shown, because a later switch reads the cached
	/// opponent arrays directly. If the flag starts true, AnimEndSwitchToPlayerData still runs,
	/// which re-enables the button, hides the blockers, clears the flag and shows the opponent
	/// icon, matching the player data just applied.
	/// </summary>
	public void PopulateData(MatchReportData matchData)
	{
		ReportPerformanceData reportPerformanceData = matchData.GetPerformanceData();
		SetData(matchData, reportPerformanceData.usersBatterList, reportPerformanceData.usersBowlerList, true);
		SetData(matchData, reportPerformanceData.opponentBatterList, reportPerformanceData.opponentBowlerList, false);
		
		SwitchToPlayerData();

		if (isShowOpponent)
		{
			SetIconSwitchClub(true, false);
			AnimEndSwitchToPlayerData();
		}
	}

	/// <summary>
	/// Converts one side's report lists into fresh arrays sized to the list counts, then stores
	/// them in the player or opponent fields chosen by isPlayer. For the player, GetIsHomeTeam true
	/// selects the home team; for the opponent the flag is inverted, so the same match gives the
	/// away team.
	/// </summary>
	void SetData(MatchReportData matchData, List<ReportPlayerCardData> batterList, List<ReportPlayerCardData> bowlerList, bool isPlayer)
	{
		ReportPerformanceNode.BTData[] btData = isPlayer ? playerBTData : opponentBTData;
		ReportPerformanceNode.BLData[] blData = isPlayer ? playerBLData : opponentBLData;

		btData = new ReportPerformanceNode.BTData[batterList.Count];
		blData = new ReportPerformanceNode.BLData[bowlerList.Count];

		int index = 0;
		bool isHome = isPlayer ? matchData.GetIsHomeTeam() : !matchData.GetIsHomeTeam();
		TeamData teamData = isHome ? matchData.homeTeam : matchData.awayTeam;

		foreach (var child in batterList)
		{
			btData[index] = new ReportPerformanceNode.BTData();
			// Every card of the side gets the club's active jersey; the lookup gives the same
			// result on each pass.
			ClubJerseyData clubJerseyData = teamData.Club.Jerseys[teamData.Club.ActiveJersey];
			// Comments are copied one by one into node-level Comment objects, keeping list order.
			ReportPerformanceNode.Comment[] comments = new ReportPerformanceNode.Comment[child.comments.Count];
			int indexComment = 0;

			foreach (var c in child.comments)
			{
				ReportPerformanceNode.Comment comment = new ReportPerformanceNode.Comment
				{
					direction = c.direction,
					comment = c.comment
				};

				comments[indexComment] = comment;
				indexComment++;
			}
			btData[index].SetData(clubJerseyData, child.firstName, child.lastName, 
				child.shirtNumber, child.isMvp, child.rating, child.runs, child.strikeRate, 
				child.isBat, child.status, comments);
			index++;
		}

		// The index restarts so bowler cards fill blData from position 0.
		index = 0;
		foreach (var child in bowlerList)
		{
			blData[index] = new ReportPerformanceNode.BLData();
			ClubJerseyData clubJerseyData = teamData.Club.Jerseys[teamData.Club.ActiveJersey];
			ReportPerformanceNode.Comment[] comments = new ReportPerformanceNode.Comment[child.comments.Count];
			int indexComment = 0;
			foreach (var c in child.comments)
			{
				ReportPerformanceNode.Comment comment = new ReportPerformanceNode.Comment
				{
					direction = c.direction,
					comment = c.comment
				};

				comments[indexComment] = comment;
				indexComment++;
			}

			blData[index].SetData(clubJerseyData, child.firstName, child.lastName,
				child.shirtNumber, child.isMvp, child.rating, child.runs, child.runLosts, child.wicketTaken, child.economyRate,
				child.status, comments);
			index++;
		}

		if (isPlayer)
		{
			playerBTData = btData;
			playerBLData = blData;
		}
		else
		{
			opponentBTData = btData;
			opponentBLData = blData;
		}
	}

	void SwitchToPlayerData()
	{
		SetPerformanceData(playerBTData, playerBLData);
	}

	void SwitchToOpponentData()
	{
		SetPerformanceData(opponentBTData, opponentBLData);
	}

	/// <summary>
	/// Cards are filled in ascending index order, which lets the node setters grow the pool one
	/// card at a time: i only equals the pool size when the pool is exactly one short.
	/// </summary>
	public void SetPerformanceData(ReportPerformanceNode.BTData[] btData, ReportPerformanceNode.BLData[] blData)
	{
		for (int i = 0; i < btData.Length; i++)
		{
			SetBTNodeData(i, btData[i]);
		}
		for (int i = 0; i < blData.Length; i++)
		{
			SetBLNodeData(i, blData[i]);
		}

		// Content width is both paddings plus one cell and one spacing per card, with the height
		// kept. With paddings of 10 and 10, cell width 200, spacing 20 and 5 cards, the width is
		// 20 + 220 * 5 = 1120.
		BTContent.sizeDelta = new Vector2(BTGridLayout.padding.left + BTGridLayout.padding.right + (BTGridLayout.cellSize.x + BTGridLayout.spacing.x) * btData.Length, BTContent.rect.height);
		BLContent.sizeDelta = new Vector2(BLGridLayout.padding.left + BLGridLayout.padding.right + (BLGridLayout.cellSize.x + BLGridLayout.spacing.x) * blData.Length, BLContent.rect.height);

		// Cards past the new data length stay in the pool but are deactivated, so a side with
		// fewer cards doesn't show the other side's leftovers.
		if (BTNodes.Count > btData.Length)
		{
			for (int i = btData.Length; i < BTNodes.Count; i++)
			{
				BTNodes[i].gameObject.SetActive(false);
			}
		}
		if (BLNodes.Count > blData.Length)
		{
			for (int i = blData.Length; i < BLNodes.Count; i++)
			{
				BLNodes[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetBTNodeData(int i, ReportPerformanceNode.BTData data)
	{
		SetBTNodeData(i, data.clubJerseyData, data.firstName, data.lastName, data.numShirt, data.isMVP, data.rating, data.runs,
			data.sr, data.isBat, data.status, data.comments);
	}

	public void SetBLNodeData(int i, ReportPerformanceNode.BLData data)
	{
		SetBLNodeData(i, data.clubJerseyData, data.firstName, data.lastName, data.numShirt, data.isMVP, data.rating, data.wicketTaken,
			data.runlost, data.econ, data.status, data.comments);
	}

	/// <summary>
	/// Reuses and reactivates the existing card at i, creates one when i equals the pool size, and
	/// only logs an error when i skips past the end, leaving that entry undisplayed.
	/// </summary>
	public void SetBTNodeData(int i, ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int runs, float sr, bool isBat, ReportPerformanceNode.STATUS status, ReportPerformanceNode.Comment[] comments)
	{
		if (i < BTNodes.Count)
		{
			BTNodes[i].SetBTData(clubJerseyData, firstName, lastName, numShirt, isMVP, rating, runs, sr, isBat, status);
			BTNodes[i].SetComments(comments);
			BTNodes[i].gameObject.SetActive(true);
		}
		else if (i == BTNodes.Count)
		{
			CreateBTNode(clubJerseyData, firstName, lastName, numShirt, isMVP, rating, runs, sr, isBat, status, comments);
		}
		else
		{
			Debug.LogError("(i > BTNodes.Count)");
		}
	}

	public void SetBLNodeData(int i, ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int wicketTaken, int runlost, float econ, ReportPerformanceNode.STATUS status, ReportPerformanceNode.Comment[] comments)
	{
		if (i < BLNodes.Count)
		{
			BLNodes[i].SetBLData(clubJerseyData, firstName, lastName, numShirt, isMVP, rating, wicketTaken, runlost, econ, status);
			BLNodes[i].SetComments(comments);
			BLNodes[i].gameObject.SetActive(true);
		}
		else if (i == BLNodes.Count)
		{
			CreateBLNode(clubJerseyData, firstName, lastName, numShirt, isMVP, rating, wicketTaken, runlost, econ, status, comments);
		}
		else
		{
			Debug.LogError("(i > BLNodes.Count)");
		}
	}

	/// <summary>
	/// Instantiates the card template under the BT content so the grid layout positions it, and
	/// appends it so its pool index equals the data index.
	/// </summary>
	private void CreateBTNode(ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int runs, float sr, bool isBat, ReportPerformanceNode.STATUS status, ReportPerformanceNode.Comment[] comments)
	{
		ReportPerformanceNode reportPerformanceNode = Instantiate(this.reportPerformanceNode, BTContent);
		reportPerformanceNode.SetBTData(clubJerseyData, firstName, lastName, numShirt, isMVP, rating, runs, sr, isBat, status);
		reportPerformanceNode.SetComments(comments);
		BTNodes.Add(reportPerformanceNode);
	}

	private void CreateBLNode(ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int wicketTaken, int runlost, float econ, ReportPerformanceNode.STATUS status, ReportPerformanceNode.Comment[] comments)
	{
		ReportPerformanceNode reportPerformanceNode = Instantiate(this.reportPerformanceNode, BLContent);
		reportPerformanceNode.SetBLData(clubJerseyData, firstName, lastName, numShirt, isMVP, rating, wicketTaken, runlost, econ, status);
		reportPerformanceNode.SetComments(comments);
		BLNodes.Add(reportPerformanceNode);
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, but the lists are emptied at once, so the next
	/// population instantiates new cards from index 0.
	/// </summary>
	public void ClearAllNodes()
	{
		BTNodes.ForEach(child => Destroy(child.gameObject));
		BTNodes.Clear();
		BLNodes.ForEach(child => Destroy(child.gameObject));
		BLNodes.Clear();
	}
	#endregion

	/// <summary>
	/// Hooks up the switch button and puts the viewports in their open state with the opponent icon
	/// showing.
	/// </summary>
	void Start () 
	{
		switchClubButton.onClick.AddListener(OnClickSwitchClub);
		SetStartValue();
	}

	public void SetStartValue()
	{
		SetIconSwitchClub(false, true);
		SetNodeViewPortsLeftSize(0f);
	}

	/// <summary>
	/// Both icons are hidden while the switch runs; the matching end handler shows the right one
	/// again.
	/// </summary>
	void OnClickSwitchClub()
	{
		SetIconSwitchClub(false, false);
		if (isShowOpponent)
			AnimStartSwitchToPlayerData();
		else 
			AnimStartSwitchToOpponentData();
	}

	void SetIconSwitchClub(bool showFlip, bool showOpponent)
	{
		opponentIconButonImage.gameObject.SetActive(showOpponent);
		flipIconButonImage.gameObject.SetActive(showFlip);
	}

	/// <summary>
	/// offsetMin sets the left inset and resets the bottom inset to 0.
	/// </summary>
	void SetNodeViewPortsLeftSize(float value)
	{
		BTViewPort.offsetMin = new Vector2(value, 0f);
		BLViewPort.offsetMin = new Vector2(value, 0f);
	}

	/// <summary>
	/// offsetMax takes the negated top inset and also forces the right inset to 0, so a positive
	/// value pushes the viewport's top edge down.
	/// </summary>
	void SetNodeViewPortsTopSize(float value)
	{
		BTViewPort.offsetMax = new Vector2(0f, -value);
		BLViewPort.offsetMax = new Vector2(0f, -value);
	}

	/// <summary>
	/// Locks input during the switch by disabling the button and showing the blocking overlays,
	/// while both canvas groups stay fully opaque.
	/// </summary>
	void SetObjectWhenStartAnimSwitch()
	{
		switchClubButton.interactable = false;
		btCanvas.alpha = 1f;
		blCanvas.alpha = 1f;
		blockScreenBT.gameObject.SetActive(true);
		blockScreenBL.gameObject.SetActive(true);
	}

	void SetObjectWhenEndAnimSwitch()
	{
		switchClubButton.interactable = true;
		btCanvas.alpha = 1f;
		blCanvas.alpha = 1f;
		blockScreenBT.gameObject.SetActive(false);
		blockScreenBL.gameObject.SetActive(false);
	}

	#region Anim

	/// <summary>
	/// First phase: tweens 1 to 0 over 0.3 seconds, feeding AnimPlaySwitchdata each frame. iTween
	/// finds the onupdate and oncomplete handlers by name on this GameObject, so renaming them
	/// breaks the sequence without a compile error.
	/// </summary>
	void AnimStartSwitchToPlayerData()
	{
		SetObjectWhenStartAnimSwitch();
		iTween.ValueTo
			(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlaySwitchdata", "oncomplete", "AnimSwitchToPlayerData", "oncompletetarget", gameObject));
	}

	void AnimStartSwitchToOpponentData()
	{
		SetObjectWhenStartAnimSwitch();
		iTween.ValueTo
			(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlaySwitchdata", "oncomplete", "AnimSwitchToOpponentData", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Maps the tween value to the top inset: values below 0.3 clamp to the full viewPortTopValue,
	/// and others give viewPortTopValue * (1 - value). With 370, a value of 1 gives 0, 0.5 gives
	/// 185, 0.3 gives 259 and 0.2 gives 370, so the viewport snaps shut for the last part of the
	/// collapse.
	/// </summary>
	void AnimPlaySwitchdata(float value)
	{
		if (value < 0.3f)
			SetNodeViewPortsTopSize(viewPortTopValue);
		else
			SetNodeViewPortsTopSize(viewPortTopValue * (1f - value));
	}

	/// <summary>
	/// Runs between the two phases: the data is swapped while the viewports are collapsed, and both
	/// contents scroll back to x = 0 before the 0 to 1 tween reopens them.
	/// </summary>
	void AnimSwitchToPlayerData()
	{
		SwitchToPlayerData();
		SetNodeViewPortsTopSize(viewPortTopValue);
		BTContent.anchoredPosition = new Vector2(0f, BTContent.anchoredPosition.y);
		BLContent.anchoredPosition = new Vector2(0f, BLContent.anchoredPosition.y);
		iTween.ValueTo
			(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlaySwitchdata", "oncomplete", "AnimEndSwitchToPlayerData", "oncompletetarget", gameObject));
	}

	void AnimSwitchToOpponentData()
	{
		SwitchToOpponentData();
		SetNodeViewPortsTopSize(viewPortTopValue);
		BTContent.anchoredPosition = new Vector2(0f, BTContent.anchoredPosition.y);
		BLContent.anchoredPosition = new Vector2(0f, BLContent.anchoredPosition.y);
		iTween.ValueTo
			(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlaySwitchdata", "oncomplete", "AnimEndSwitchToOpponentData", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Final step of a switch; only here does isShowOpponent change and the button become usable
	/// again.
	/// </summary>
	void AnimEndSwitchToPlayerData()
	{
		SetObjectWhenEndAnimSwitch();
		isShowOpponent = false;
		SetIconSwitchClub(false, true);
	}

	void AnimEndSwitchToOpponentData()
	{
		SetObjectWhenEndAnimSwitch();
		isShowOpponent = true;
		SetIconSwitchClub(true, false);
	}
	#endregion
}
