/*
 * Shows the squad's bowlers in a fixed pool of five reusable slot instances under a scroll
 * content. PopulateData builds the pool once, hides every slot, then fills and shows one slot per
 * bowler id in list order with a 1-based order tag. The other members then find, update or restyle
 * those same slots in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadBowlerListTable : MonoBehaviour
{
	/// <summary>
	/// Pool size, and so the most bowlers PopulateData can show at once.
	/// </summary>
	private const int NUM_PLAYERS_BOWLER_LIST = 5;

	[Header("Content")]
	[SerializeField]
	private RectTransform content;

	[SerializeField]
	private int maxList;

	[Header("Instance node")]
	[SerializeField]
	private JerserPlayerSlotUI_OrderTag playerSlot;

	[HeaderAttribute("Scroll View")]
	[SerializeField]
	private ScrollRect scrollView;

	private JerserPlayerSlotUI_OrderTag[] players = new JerserPlayerSlotUI_OrderTag[NUM_PLAYERS_BOWLER_LIST];

	/// <summary>
	/// Set once the pool exists, so CreatePlayers instantiates slots only on the first
	/// PopulateData.
	/// </summary>
	private bool isCreateAllPlayer;

	public void PopulateData(List<Guid> bolwers)
	{
		Debug.LogWarning("SquadBowlerListTable.PopulateData");
		CreatePlayers();
		Reset();
		// Each id is looked up among the user's squad players. Slot i gets order i + 1, so the
		// first bowler is tagged 1.
		for (int i = 0; i < bolwers.Count; i++)
		{
			PlayerData newData = Singleton<UserManager>.Instance.SquadData.Players.Find((PlayerData p) => p.ID == bolwers[i]);
			JerserPlayerSlotUI_OrderTag jerserPlayerSlotUI_OrderTag = players[i];
			jerserPlayerSlotUI_OrderTag.transform.SetParent(content.transform, false);
			jerserPlayerSlotUI_OrderTag.SetData(newData);
			jerserPlayerSlotUI_OrderTag.SetOrder(i + 1);
			jerserPlayerSlotUI_OrderTag.SetTagBowler();
			jerserPlayerSlotUI_OrderTag.gameObject.SetActive(true);
		}
	}

	public void UpdatePlayerDetail(PlayerData newplayerdata)
	{
		foreach (JerserPlayerSlotUI_OrderTag jerserPlayerSlotUI_OrderTag in players)
		{
			JerseyPlayerUI jerseyUI = jerserPlayerSlotUI_OrderTag.GetJerseyUI();
			// Slots without data give a null id and never match. Only the first matching slot is
			// updated.
			if (jerseyUI.GetData()?.ID == newplayerdata.ID)
			{
				jerserPlayerSlotUI_OrderTag.SetData(newplayerdata);
				break;
			}
		}
	}

	/// <summary>
	/// Hides every pooled slot. The pool must already exist, which is why it runs after
	/// CreatePlayers.
	/// </summary>
	private void Reset()
	{
		int i = 0;
		while (true)
		{
			if (i >= players.Length)
			{
				return;
			}
			players[i].gameObject.SetActive(false);
			i++;
		}
	}

	public void SetEnabledScrollViews(bool enabled)
	{
		scrollView.vertical = enabled;
	}

	public int GetBowlerIndex(Guid playerId)
	{
		// Returns the child position under content, counting every child there, hidden slots
		// included, or -1 when no slot holds the player.
		for (int i = 0; i < content.transform.childCount; i++)
		{
			if (content.transform.GetChild(i).GetComponent<JerserPlayerSlotUI_OrderTag>().GetJerseyUI().GetData()
				?.ID == playerId)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// index is a child position under content, as returned by GetBowlerIndex.
	/// </summary>
	public void SetBowlerData(int index, PlayerData data)
	{
		JerserPlayerSlotUI_OrderTag component = content.transform.GetChild(index).GetComponent<JerserPlayerSlotUI_OrderTag>();
		component.SetData(data);
	}

	public void SwitchMode(JerseyPlayerUI.Mode mode)
	{
		for (int i = 0; i < content.transform.childCount; i++)
		{
			content.GetChild(i).GetComponent<JerserPlayerSlotUI_OrderTag>().SwitchMode(mode);
		}
	}

	private void CreatePlayers()
	{
		if (isCreateAllPlayer)
		{
			return;
		}
		for (int i = 0; i < players.Length; i++)
		{
			JerserPlayerSlotUI_OrderTag jerserPlayerSlotUI_OrderTag = UnityEngine.Object.Instantiate(playerSlot);
			jerserPlayerSlotUI_OrderTag.transform.SetParent(content.transform, false);
			players[i] = jerserPlayerSlotUI_OrderTag;
		}
		isCreateAllPlayer = true;
	}
}
