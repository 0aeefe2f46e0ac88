/*
 * Shows the batting order as a list of up to 11 numbered jersey slots. The slots are instantiated
 * once and reused on every PopulateData. Each call hides all slots, then fills and shows the first
 * batters.Count slots in list order, numbered from 1 with the batsman tag. UpdatePlayerDetail
 * refreshes the one slot bound to a given player ID. SwitchMode passes the view mode to every slot
 * under the content transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadBattingOrderTable : MonoBehaviour
{
    private const int NUM_PLAYERS_BATSMAN_LIST = 11;

    [Header("Content")]
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private int maxList;
    [Header("Instance node")]
    [SerializeField]
    private JerserPlayerSlotUI_OrderTag playerSlot;
    [Header("Scroll View")]
    [SerializeField]
    private ScrollRect scrollView;

    private bool isCreateAllPlayer = false;
    /// <summary>
    /// This is the fixed pool size, so PopulateData needs batters.Count to be 11 or fewer; a
    /// twelfth entry would index past the array.
    /// </summary>
    private JerserPlayerSlotUI_OrderTag[] players = new JerserPlayerSlotUI_OrderTag[NUM_PLAYERS_BATSMAN_LIST];
    public void PopulateData(List<Guid> batters)
    {
        Debug.LogWarning("SquadBattingOrderTable.PopulateData");
        CreatePlayers();
        // Every slot is hidden first, so slots left over from a longer earlier list do not stay
        // visible.
        Reset();

        for (int i = 0; i < batters.Count; i++)
        {
            // List.Find returns null when no squad player has this ID. The slot is then still
            // shown, and the jersey stores null without redrawing.
            var data = Singleton<UserManager>.Instance.SquadData.Players.Find(p => p.ID == batters[i]);
            var slot = players[i];
            slot.transform.SetParent(content.transform, false);
            slot.SetData(data);
            // Order is one-based: the first batter in the list is shown as 1.
            slot.SetOrder(i + 1);
            slot.SetTagBatman();
            slot.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Slots that hold no data are skipped.
    /// </summary>
    public void UpdatePlayerDetail(PlayerData newplayerdata)
    {
        // Hidden slots are checked too, and the loop stops at the first ID match. The pool must
        // already exist, so PopulateData has to run first.
        foreach (var player in players)
        {
            var jpui = player.GetJerseyUI();
            var data = jpui.GetData();
            if (data != null && data.ID == newplayerdata.ID)
            {
                player.SetData(newplayerdata);
                break;
            }
        }
    }
    private void Reset()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.SetActive(false);
        }
    }

    public void SetEnabledScrollViews(bool enabled)
    {
        scrollView.vertical = enabled;
    }

    public void SwitchMode(JerseyPlayerUI.Mode mode)
    {
        // Every child of content is expected to carry JerserPlayerSlotUI_OrderTag, because
        // GetComponent is used without a null check.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            content.transform.GetChild(i).GetComponent<JerserPlayerSlotUI_OrderTag>().SwitchMode(mode);
        }
    }

    private void CreatePlayers()
    {
        // The flag makes repeated PopulateData calls reuse the same 11 instances instead of
        // creating more.
        if (isCreateAllPlayer)
        {
            return;
        }

        for (int i = 0; i < players.Length; i++)
        {
            var player = UnityEngine.Object.Instantiate(playerSlot);
            player.transform.SetParent(content.transform, false);
            players[i] = player;
        }

        isCreateAllPlayer = true;
    }
}
