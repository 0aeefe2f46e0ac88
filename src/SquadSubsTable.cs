/*
 * Shows the lineup's substitutes and reserves in two scroll lists, backed by a fixed pool of 4
 * substitute and 10 reserve slot widgets. The pool is instantiated once, on the first
 * PopulateData, and each later call hides every slot and reuses the slots from index 0.
 * PopulateData looks up each squad player's role in the given lineup, sorts each list by role
 * value and fills the slots in that order. UpdatePlayerDetail refreshes one player by ID, while
 * SwitchMode and SetEnabledScrollViews change how both lists behave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadSubsTable : MonoBehaviour {
    private const int NUM_PLAYERS_SUBSTITUTE_LIST = 4;
    private const int NUM_PLAYERS_RESERVE_LIST = 10;

    [Header("Content")]
    [SerializeField] RectTransform subsContent;
    [SerializeField] RectTransform resContent;

    [Header("Instance node")]
    [SerializeField] JerserPlayerSlotUI_OrderTag subsSlot;
    [SerializeField] JerserPlayerSlotUI resSlot;

    [Header("Scroll View")]
    [SerializeField] ScrollRect substitueScrollView;
    [SerializeField] ScrollRect reserveScrollView;

    JerserPlayerSlotUI_OrderTag[] substitutePlayers = new JerserPlayerSlotUI_OrderTag[NUM_PLAYERS_SUBSTITUTE_LIST];
    JerserPlayerSlotUI[] reservePlayers = new JerserPlayerSlotUI[NUM_PLAYERS_RESERVE_LIST];
    private bool isCreateAllPlayer = false;

    /// <summary>
    /// Turns off auto-scroll for the reserves area and leaves the global auto-scroll switch on.
    /// </summary>
    void Start() {
        AutoScrollArea.SetEnable(AutoScrollID.Reserves, false);
        AutoScrollArea.Enable = true;
    }

    public void PopulateData(List<UnitLineUp> lineUp) {
        Debug.LogWarning("SquadSubsTable.PopulateData");
        CreatePlayers();

        // Reset reads the pool, so it must run after CreatePlayers; until the first creation the
        // arrays hold only nulls.
        Reset();

        SquadData squad = UserManager.Instance.SquadData;

        List<KeyValuePair<PlayerData, SquadRole>> listSubstitutePairs = new();
        List<KeyValuePair<PlayerData, SquadRole>> listReservePairs = new();

        for (int i = 0; i < squad.Players.Count; i++) {
            PlayerData data = squad.Players[i];
            // The role comes from the lineup entry with the same player ID. Players whose role is
            // neither substitute nor reserve are left out of both lists.
            UnitLineUp unit = lineUp.Find((l) => l.PlayerID == data.ID);
            SquadRole role = unit.Role;

            if (SquadData.IsSubstitute(role)) {
                listSubstitutePairs.Add(new KeyValuePair<PlayerData, SquadRole>(data, role));
            } else if (SquadData.IsReserve(role)) {
                listReservePairs.Add(new KeyValuePair<PlayerData, SquadRole>(data, role));
            }
        }

        var subsSlotIndex = 0;
        var resslotIndex = 0;

        // Subtracting the enum values sorts in ascending role order, so a lower role value takes
        // an earlier slot.
        listSubstitutePairs.Sort((a,b) => (int)a.Value - (int)b.Value);
        for (int i = 0; i < listSubstitutePairs.Count; i++) {
            PlayerData substitutedata = listSubstitutePairs[i].Key;
            JerserPlayerSlotUI_OrderTag slotUI = substitutePlayers[subsSlotIndex];

            // set parent and default scale
            slotUI.transform.SetParent(subsContent.transform, false);
            slotUI.SetData(substitutedata);
            // Order numbers start at 1: the first sorted substitute shows 1 and the second shows
            // 2.
            slotUI.SetOrder(subsSlotIndex + 1);
            slotUI.SetTagSubs();
            slotUI.gameObject.SetActive(true);
            subsSlotIndex++;
        }

        listReservePairs.Sort((a, b) => (int)a.Value - (int)b.Value);
        for (int i = 0; i < listReservePairs.Count; i++) {
            PlayerData reservedata = listReservePairs[i].Key;
            JerserPlayerSlotUI slotUI = reservePlayers[resslotIndex];

            // set parent and default scale
            slotUI.transform.SetParent(resContent.transform, false);
            slotUI.SetData(reservedata);
            slotUI.gameObject.SetActive(true);
            resslotIndex++;
        }
    }

    /// <summary>
    /// Checks every pooled slot, including hidden ones; slots without data are skipped.

    /// </summary>
    public void UpdatePlayerDetail(PlayerData newplayerdata) {
        // Each list stops at its first ID match, and a match among the substitutes does not skip
        // the search through the reserves.
        foreach(var slot in substitutePlayers) {
            var pui = slot.GetJerseyUI();
            if(pui.GetData() != null && pui.GetData().ID == newplayerdata.ID) {
                slot.SetData(newplayerdata);
                break;
            }
        }
        for (int i = 0; i < reservePlayers.Length; i++) {
            var pui = reservePlayers[i].GetJerseyUI();
            if(pui.GetData() != null && pui.GetData().ID == newplayerdata.ID) {

                reservePlayers[i].SetData(newplayerdata);
                break;
            }
        }
    }

    private void Reset() {
        for (int i = 0; i < substitutePlayers.Length; i++) {
            substitutePlayers[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < reservePlayers.Length; i++) {
            reservePlayers[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Substitute scrolling is always off, and reserve scrolling follows the argument only after
    /// the tutorial is completed.
    /// </summary>
    public void SetEnabledScrollViews(bool enabled) {
        substitueScrollView.vertical = false;

        if (!TutorialManager.Instance.IsTutorialCompleted) {
            reserveScrollView.vertical = false;
        } else {
            reserveScrollView.vertical = enabled;
        }
    }

    /// <summary>
    /// Walks the content children instead of the arrays, so it reaches every pooled slot, hidden or
    /// shown, and expects each child to carry the matching slot component.
    /// </summary>
    public void SwitchMode(JerseyPlayerUI.Mode mode) {
        // SubstituteList
        for (int i = 0; i < subsContent.transform.childCount; i++) {
            subsContent.transform.GetChild(i).GetComponent<JerserPlayerSlotUI_OrderTag>().SwitchMode(mode);
        } 

        // ReserveList
        for (int i = 0; i < resContent.transform.childCount; i++) {
            resContent.transform.GetChild(i).GetComponent<JerserPlayerSlotUI>().SwitchMode(mode);
        } 
    }

    public enum ROLE {
        UNDEFINED,
        SUBSTITUTE,
        RESERVE,
    }

    /// <summary>
    /// The flag makes the pool build only once. Each slot is parented to its content when it is
    /// created, which is what SwitchMode relies on.
    /// </summary>
    private void CreatePlayers() {
        if (isCreateAllPlayer)
            return;

        for (int i = 0; i < substitutePlayers.Length; i++) {
            var result = Instantiate(subsSlot);
            result.transform.SetParent(subsContent.transform, false);
            substitutePlayers[i] = result;
        }

        for (int i = 0; i < reservePlayers.Length; i++) {
            var result = Instantiate(resSlot);
            result.transform.SetParent(resContent.transform, false);
            reservePlayers[i] = result;
        }

        isCreateAllPlayer = true;
    }

    /// <summary>
    /// Returns the jersey UI of reserve slot 0 whether or not that slot is shown. The pool must
    /// already exist, so call this only after the first PopulateData.
    /// </summary>
    public JerseyPlayerUI GetFirstReservePlayer() {
        return reservePlayers[0].GetJerseyUI();
    }
}
