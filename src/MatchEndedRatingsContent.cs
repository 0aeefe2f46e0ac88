/*
 * Rebuilds the post-match ratings table: old rows are destroyed, lineup players who are neither
 * reserves nor substitutes are sorted by position, and one MatchEndedRatingsNode clone per player
 * is appended under tableContent with its match rating and a man-of-the-match flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchEndedRatingsContent : MonoBehaviour {

	[SerializeField] private RectTransform tableContent;
	[SerializeField] private MatchEndedRatingsNode ratingsNode;

	private List<MatchEndedRatingsNode> ratingsNodes = new List<MatchEndedRatingsNode>();
	/// <summary>
	/// Scratch list reused between calls; emptied at the end of SetMatchData.
	/// </summary>
	List<PlayerData> tempPlayerList = new List<PlayerData>();

	public void SetMatchData(LiveMatchData liveMatchData)
	{
		foreach (var liveDataPanel in ratingsNodes)
		{
			Destroy(liveDataPanel.gameObject);
		}
		ratingsNodes.Clear();
		
		// Compared with each player's ID to flag that player's row.
		var manId = liveMatchData.ManOfTheMatch;
		var squad = liveMatchData.PlayerSquad;
		foreach (var lineup in squad.LineUp)
		{
			var player = squad.GetPlayerData(lineup.PlayerID);
			var role = squad.GetLineUp(player.ID).Role;
			if (SquadData.IsReserve(role) || SquadData.IsSubstitute(role)) {
				continue;
			}
			tempPlayerList.Add(player);
			
		}
	
		// Sorting is given the user's own squad data from UserManager, not the match squad.
		PlayerData.SortPosition(tempPlayerList, SortButtonType.Position, false, UserManager.Instance.SquadData);
		for (int i = 0; i < tempPlayerList.Count; i++) {
			var player = tempPlayerList[i];
			var node = AddPlayer(squad, player, liveMatchData.GetPlayerMatchRating(player.ID), manId == player.ID);
			ratingsNodes.Add(node);
		}
		
		tempPlayerList.Clear();
	}

	private MatchEndedRatingsNode AddPlayer(
		SquadData squad,
		PlayerData playerData,
		float matchRating,
		bool manOfTheMatch
	)
	{
		var node = Instantiate(ratingsNode);
		node.transform.SetParent(tableContent, false);
		node.transform.localPosition = Vector3.zero;
		node.transform.localScale = Vector3.one;
		node.SetPlayerData(squad, playerData, matchRating, manOfTheMatch);
		return node;
	}
}
