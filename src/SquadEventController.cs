/*
 * Routes drag-and-drop and click events for the squad lineup between table slots and field
 * positions. OnStartDrag records the source and disables scroll views. OnDragEnter and OnDragExit
 * track the current target and toggle its highlight. OnDrop performs the swap for the active page
 * and then resets all state. The calls depend on this order, because the shared static fields
 * carry source and target between them. Drops update the slot visuals and record each change
 * through SquadManager, while clicks open a player popup once the tutorial is complete and refresh
 * the affected views when it closes.
 */
using System;
using UnityEngine;

public static class SquadEventController
{
    /// <summary>
    /// Caps on players in the outer field: 2 in powerplay and 5 in regular mode. A field drag that
    /// starts at the cap forbids outer positions.
    /// </summary>
    const int MAX_OUTTER_PLAYER_POWERPLAY_MODE = 2;
    const int MAX_OUTTER_PLAYER_REGULAR_MODE = 5;
    const string BOWLER_POS_NAME = "Bowler A-Left";
    /// <summary>
    /// Compared with a field position's game object name to recognize the wicket keeper.
    /// </summary>
    const string WICKET_KEEPER_POS_NAME = "Wicket Keeper";

    /// <summary>
    /// Drag source captured by OnStartDrag; its page takes precedence over the target's page when
    /// it is not UNDEFINED.
    /// </summary>
    private static UnityEngine.Object srcObj = null;
    private static SquadLineUpTable.PAGE srcPage = SquadLineUpTable.PAGE.UNDEFINED;
    private static SquadSubsTable.ROLE srcRole = SquadSubsTable.ROLE.UNDEFINED;

    /// <summary>
    /// Current drop target: set on drag enter and cleared on drag exit. OnDrop acts only while it
    /// is non-null.
    /// </summary>
    private static UnityEngine.Object desObj = null;
    private static SquadLineUpTable.PAGE desPage = SquadLineUpTable.PAGE.UNDEFINED;
    private static SquadSubsTable.ROLE desRole = SquadSubsTable.ROLE.UNDEFINED;

    /// <summary>
    /// Returned by GetShirtNumber when an object carries no player data.
    /// </summary>
    private const int UNDEFINED_SHIRT_NUMBER = 0;

    /// <summary>
    /// Clears source and target, turns the auto-scroll areas off, hides the drag icon and
    /// re-enables the scroll views; OnDrop ends with it.
    /// </summary>
    public static void Reset()
    {
        srcObj = null;
        srcPage = SquadLineUpTable.PAGE.UNDEFINED;
        srcRole = SquadSubsTable.ROLE.UNDEFINED;
        desObj = null;
        desPage = SquadLineUpTable.PAGE.UNDEFINED;
        desRole = SquadSubsTable.ROLE.UNDEFINED;
        AutoScrollArea.SetEnable(-1, false);

        HideMovingIcon();
        SetEnableScrollViews(true);
    }

    /// <summary>
    /// Clicks are ignored until the tutorial is completed.
    /// </summary>
    public static void OnClicked(UnityEngine.Object srcObj, SquadLineUpTable.PAGE srcPage, SquadSubsTable.ROLE srcRole)
    {
        if (!TutorialManager.Instance.IsTutorialCompleted)
        {
            return;
        }
        DoClicked(srcObj, srcPage, srcRole);
    }

    /// <summary>
    /// A source without player data (an empty field position, or an object that is neither a field
    /// position nor a table slot) cancels the long press and starts nothing, leaving the static
    /// source unset.
    /// </summary>
    public static void OnStartDrag(UnityEngine.Object srcObj, SquadLineUpTable.PAGE srcPage, SquadSubsTable.ROLE srcRole)
    {
        PlayerData playerData = GetPlayerData(srcObj);
        if (playerData == null)
        {
            SquadEventHandler.ResetLongPress();
            return;
        }

        // Table slots are shown as selected while dragged; OnDrop clears the selection.
        if (IsPlayerInTable(srcObj))
        {
            (srcObj as JerserPlayerSlotUI).SetSelect(true);
        }

        Debug.Log("OnStartDrag: obj (" + GetPlayerData(srcObj).ShirtNumber + "), page (" + srcPage + "), role (" + srcRole + ")");
        DoStartDrag(srcObj, srcPage, srcRole);
        SetEnableScrollViews(false);

        // Stored after DoStartDrag, so the later enter, exit and drop calls know the source.
        SquadEventController.srcObj = srcObj;
        SquadEventController.srcPage = srcPage;
        SquadEventController.srcRole = srcRole;
    }

    public static void OnDragEnter(UnityEngine.Object desObj, SquadLineUpTable.PAGE desPage, SquadSubsTable.ROLE desRole)
    {
        Debug.Log("OnDragEnter: obj (" + desObj.name+ "), page (" + desPage + "), role (" + desRole + ")");

        // The source's page wins when it is known. Example: a field position dragged with page
        // UNDEFINED onto a BOWLERLIST slot is handled as BOWLERLIST.
        SquadLineUpTable.PAGE page = srcPage != SquadLineUpTable.PAGE.UNDEFINED ? srcPage : desPage;
        DoDragEnter(srcObj, desObj, page, srcRole, desRole);

        SquadEventController.desObj = desObj;
        SquadEventController.desPage = desPage;
        SquadEventController.desRole = desRole;
    }

    public static void OnDragExit(UnityEngine.Object desObj, SquadLineUpTable.PAGE desPage, SquadSubsTable.ROLE desRole)
    {
        Debug.Log("OnDragExit: obj (" + desObj.name + "), page (" + desPage + "), role (" + desRole + ")");

        SquadLineUpTable.PAGE page = srcPage != SquadLineUpTable.PAGE.UNDEFINED ? srcPage : desPage;
        DoDragExit(srcObj, desObj, page, srcRole, desRole);
        // Clearing the target means that a drop made after leaving every slot only runs the
        // cleanup.
        SquadEventController.desObj = null;
        SquadEventController.desPage = SquadLineUpTable.PAGE.UNDEFINED;
        SquadEventController.desRole = SquadSubsTable.ROLE.UNDEFINED;
    }

    /// <summary>
    /// Clears the source selection and swaps only if a target is still set. It then removes
    /// grayscale, the dragging flag and the hidden-position state from the lineup views before
    /// resetting.
    /// </summary>
    public static void OnDrop()
    {
        if (IsPlayerInTable(srcObj))
        {
            (srcObj as JerserPlayerSlotUI).SetSelect(false);
        }

        if (desObj != null)
        {
            Debug.Log("OnDrop: obj (" + desObj.name + "), page (" + desPage + "), role (" + desRole + ")");

            SquadLineUpTable.PAGE page = srcPage != SquadLineUpTable.PAGE.UNDEFINED ? srcPage : desPage;
            DoDrop(srcObj, desObj, page, srcRole, desRole);
        }

        SquadContent.inst.SquadLineUpTable.SetGrayScaleFilter(false);
        SquadContent.inst.SquadLineUpField.SetGrayScaleFilter(false);
        SquadContent.inst.SquadLineUpField.SetDragingPlayer(false);
        SquadContent.inst.SquadLineUpField.HideAllFieldPositions(false);
        SquadContent.inst.SquadLineUpField.SetActivePlayers(true);
        Reset();
    }

    /// <summary>
    /// Opens the player popup for the clicked player with the club's ID; when the popup closes,
    /// that player is rechecked against the squad data.
    /// </summary>
    private static void DoClicked(UnityEngine.Object obj, SquadLineUpTable.PAGE page, SquadSubsTable.ROLE role)
    {
        BasePopup basePopup = UIManager.inst.SpawnPopup("PlayerViewPopup");
        PlayerViewPopup playerPopup = basePopup.GetComponent<PlayerViewPopup>();
        var data = GetPlayerData(obj);
        playerPopup.LoadPlayerData(data, Singleton<UserManager>.Instance.ClubData.ID, false, false, false, true, null, null);
        playerPopup.SetOnClosedCallback(() => CheckPlayerDataDetail(data));
    }

    /// <summary>
    /// Compares the popup's copy with the squad data after the popup closes. If the player is no
    /// longer in the squad, pending changes are reversed. If the details changed, every lineup view
    /// that exists is updated and the squad manager receives the new data.
    /// </summary>
    public static void CheckPlayerDataDetail(PlayerData data)
    {
        var newData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(data.ID);
        if (newData == null)
        {
            SquadManager.ReverseChange();
            return;
        }
        if (data.IsDetailDataChanged(newData))
        {
            // The Squad layout has no SquadContent; the popup updates its table itself when it closes.
            if (SquadContent.inst != null)
            {
                SquadContent.inst.SquadTableContent.UpdatePlayerDetail(newData);
                SquadContent.inst.SquadLineUpTable.battingOrderTable.UpdatePlayerDetail(newData);
                SquadContent.inst.SquadLineUpTable.bowlerListTable.UpdatePlayerDetail(newData);
                SquadContent.inst.SquadLineUpTable.subTable.UpdatePlayerDetail(newData);
                SquadContent.inst.SquadLineUpField.UpdatePlayerDetail(newData);
            }
            SquadManager.UpdatePlayerData(newData);
        }
    }

    /// <summary>
    /// Makes all positions visible and flags dragging. An inner special position may not be left
    /// empty. For other inner positions, when the outer field is at the cap (e.g. 2 of 2 in
    /// powerplay), outer positions are forbidden, so the move cannot exceed the cap. The dragged
    /// jersey is hidden while the moving icon stands in for it.
    /// </summary>
    private static void DoStartDragPlayerInField(FieldPosition fieldPosition)
    {
        SquadContent.inst.SquadLineUpField.ShowAllFieldPositions();
        FieldArea fieldArea = SquadContent.inst.SquadLineUpField.fieldArea;
        SquadContent.inst.SquadLineUpField.SetDragingPlayer(true);

        bool isOuterFieldPosition = fieldArea.CheckOuterFieldPosition(fieldPosition);
        if (!isOuterFieldPosition)
        {
            bool isSpecialPosition = fieldArea.CheckSpecialPosition(fieldPosition);
            if (isSpecialPosition)
            {
                SquadContent.inst.SquadLineUpField.fieldArea.SetForbidEmptyPosition(true); // Forbid player to remove special position
            }
            else
            {
                int numPlayerInOuterField = fieldArea.GetNumPlayerInOuterField();
                bool isPowerPlayModeEnabling = SquadContent.inst.SquadLineUpField.IsPowerPlay;
                int maxPlayerNum = isPowerPlayModeEnabling ? MAX_OUTTER_PLAYER_POWERPLAY_MODE : MAX_OUTTER_PLAYER_REGULAR_MODE;
                if (numPlayerInOuterField == maxPlayerNum)
                {
                    SquadContent.inst.SquadLineUpField.fieldArea.SetForbidOuterPosition(true); // Forbid player to move outer field
                }
            }
        }

        fieldPosition.JerseyPlayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Grays out one side during the drag. In BATTING_ORDER this is the table when dragging from
    /// the field and the field when dragging from the table. In BOWLERLIST the table is grayed only
    /// for the wicket keeper, which DoDrop never moves into the list. SUBS grays nothing.
    /// </summary>
    private static void DoStartDrag(UnityEngine.Object obj, SquadLineUpTable.PAGE page, SquadSubsTable.ROLE role)
    {
        ShowMovingIcon(obj);
        bool isSrcInField = IsPlayerInField(obj);
        bool isSrcInTable = IsPlayerInTable(obj);
        if (isSrcInField)
        {
            DoStartDragPlayerInField((FieldPosition)obj);
        }

        // Turns auto-scroll areas on for the drag; Reset turns them off.
        AutoScrollArea.SetEnable(-1, true);

        switch (page)
        {
            case SquadLineUpTable.PAGE.BATTING_ORDER:
                if (isSrcInField)
                {
                    SquadContent.inst.SquadLineUpTable.SetGrayScaleFilter(true);
                }
                else if (isSrcInTable)
                {
                    SquadContent.inst.SquadLineUpField.SetGrayScaleFilter(true);
                }
                break;
            case SquadLineUpTable.PAGE.BOWLERLIST:
                if (isSrcInField)
                {
                    if (obj.name == WICKET_KEEPER_POS_NAME)
                    {
                        SquadContent.inst.SquadLineUpTable.SetGrayScaleFilter(true);
                    }
                }
                else if (isSrcInTable)
                {
                    SquadContent.inst.SquadLineUpField.SetGrayScaleFilter(true);
                }
                break;
            case SquadLineUpTable.PAGE.SUBS:
                break;
        }
    }

    /// <summary>
    /// Hovering over the same player (same ID) does nothing. Field-to-field hovers are highlighted
    /// on any page. Table-to-table hovers are highlighted in batting order and bowler list.
    /// Field-to-table hovers are highlighted only in BOWLERLIST, and SUBS highlights any other
    /// table or field target.
    /// </summary>
    private static void DoDragEnter(UnityEngine.Object srcObj, UnityEngine.Object desObj, SquadLineUpTable.PAGE page, SquadSubsTable.ROLE srcRole, SquadSubsTable.ROLE desRole)
    {

        PlayerData srcPlayerData = GetPlayerData(srcObj);
        PlayerData desPlayerData = GetPlayerData(desObj);
        if (srcPlayerData != null && desPlayerData != null)
        {
            if (srcPlayerData.ID == desPlayerData.ID)
            {
                return;
            }
        }

        bool isSrcInField = IsPlayerInField(srcObj);
        bool isSrcInTable = IsPlayerInTable(srcObj);
        bool isDesInField = IsPlayerInField(desObj);
        bool isDesInTable = IsPlayerInTable(desObj);

        if (isSrcInField && isDesInField)
        {
            DoDragEnterBetweenPlayerInField((FieldPosition)srcObj, (FieldPosition)desObj);
        }

        switch (page)
        {
            case SquadLineUpTable.PAGE.BATTING_ORDER:
                if (isSrcInTable && isDesInTable && srcObj != desObj)
                {
                    (desObj as JerserPlayerSlotUI).SetHilight(true);
                }
                break;
            case SquadLineUpTable.PAGE.BOWLERLIST:
                if (isSrcInTable && isDesInTable)
                {
                    if (srcObj != desObj)
                    {
                        (desObj as JerserPlayerSlotUI).SetHilight(true);
                    }
                }
                else if (isSrcInField && isDesInTable)
                {
                    (desObj as JerserPlayerSlotUI).SetHilight(true);
                }
                break;
            case SquadLineUpTable.PAGE.SUBS:
                if (srcObj != desObj)
                {
                    if (isDesInTable)
                    {
                        (desObj as JerserPlayerSlotUI).SetHilight(true);
                    }
                    else if (isDesInField)
                    {
                        (desObj as FieldPosition).SetHilight(true); 
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Removes the target's highlight on every page, so no highlight set on enter remains.
    /// </summary>
    private static void DoDragExit(UnityEngine.Object srcObj, UnityEngine.Object desObj, SquadLineUpTable.PAGE page, SquadSubsTable.ROLE srcRole, SquadSubsTable.ROLE desRole)
    {
        bool isSrcInField = IsPlayerInField(srcObj);
        bool isSrcInTable = IsPlayerInTable(srcObj);
        bool isDesInField = IsPlayerInField(desObj);
        bool isDesInTable = IsPlayerInTable(desObj);

        if (isSrcInField && isDesInField)
        {
            DoDragExitBetweenPlayerInField((FieldPosition)srcObj, (FieldPosition)desObj);
        }

        if (isDesInTable)
        {
            (desObj as JerserPlayerSlotUI).SetHilight(false);
        }
        else if (isDesInField)
        {
            (desObj as FieldPosition).SetHilight(false);
        }
    }

    /// <summary>
    /// A drop onto itself does nothing. Field-to-field drops swap or move regardless of page, and
    /// then the page decides the table swaps. Slot visuals are exchanged before SquadManager
    /// records the change.
    /// </summary>
    private static void DoDrop(UnityEngine.Object srcObj, UnityEngine.Object desObj, SquadLineUpTable.PAGE page, SquadSubsTable.ROLE srcRole, SquadSubsTable.ROLE desRole)
    {
        bool isSrcInField = IsPlayerInField(srcObj);
        bool isSrcInTable = IsPlayerInTable(srcObj);
        bool isDesInField = IsPlayerInField(desObj);
        bool isDesInTable = IsPlayerInTable(desObj);

        if (srcObj == desObj)
        {
            return;
        }

        if (isSrcInField && isDesInField)
        {
            DoDropBetweenPlayerInField((FieldPosition)srcObj, (FieldPosition)desObj);
        }

        PlayerData srcPlayer = GetPlayerData(srcObj);
        PlayerData desPlayer = GetPlayerData(desObj);


        if (isDesInField)
        {
            (desObj as FieldPosition).SetHilight(false);
        }
        else if (isDesInTable)
        {
            (desObj as JerserPlayerSlotUI).SetHilight(false);
        }

        switch (page)
        {
            case SquadLineUpTable.PAGE.BATTING_ORDER:
                if (isSrcInTable && isDesInTable)
                {
                    (srcObj as JerserPlayerSlotUI).SetData(desPlayer);
                    (desObj as JerserPlayerSlotUI).SetData(srcPlayer);
                    SquadManager.SwapBattingOrder(srcPlayer.ID, desPlayer.ID);
                }
                break;
            case SquadLineUpTable.PAGE.BOWLERLIST:
                if (isSrcInTable && isDesInTable)
                {
                    (srcObj as JerserPlayerSlotUI).SetData(desPlayer);
                    (desObj as JerserPlayerSlotUI).SetData(srcPlayer);
                    SquadManager.SwapBowlerOrder(srcPlayer.ID, desPlayer.ID);
                }
                else if (isSrcInField && isDesInTable)
                {
                    // The wicket keeper cannot swap into the bowler list; other field players
                    // change bowler order, and the list is redrawn from it.
                    if(srcObj.name != WICKET_KEEPER_POS_NAME)
                    {
                        SquadManager.SwapBowlerOrder(srcPlayer.ID, desPlayer.ID);
                        SquadContent.inst.PopulateBowlersTable();
                    }
                }
                break;
            case SquadLineUpTable.PAGE.SUBS:
                bool isPowerPlay = SquadContent.inst.SquadLineUpField.IsPowerPlay;

                if (isSrcInTable && isDesInTable)
                {
                    (srcObj as JerserPlayerSlotUI).SetData(desPlayer);
                    (desObj as JerserPlayerSlotUI).SetData(srcPlayer);
                    SquadManager.SwapPlayerRole(srcPlayer.ID, desPlayer.ID);
                }
                else if (isSrcInTable && isDesInField)
                {
                    (srcObj as JerserPlayerSlotUI).SetData(desPlayer);
                    (desObj as FieldPosition).JerseyPlayer.SetData(srcPlayer);
                    SquadManager.SwapFieldAndSubsPosition(srcPlayer.ID, desPlayer.ID);
                    // Only table-to-field swaps in SUBS send this event to the tutorial state
                    // machine.
                    TutorialManager.Instance.BroadcastFSMEvent("player_swapped");
                }
                else if (isSrcInField && isDesInTable)
                {
                    (srcObj as FieldPosition).JerseyPlayer.SetData(desPlayer);
                    (desObj as JerserPlayerSlotUI).SetData(srcPlayer);
                    SquadManager.SwapFieldAndSubsPosition(srcPlayer.ID, desPlayer.ID);
                }
                break;
        }
    }

    private static void DoDragEnterBetweenPlayerInField(FieldPosition srcFieldPosition, FieldPosition desFieldPosition)
    {
        if (srcFieldPosition != desFieldPosition)
        {
            desFieldPosition.SetHilight(true);
        }
    }

    private static void DoDragExitBetweenPlayerInField(FieldPosition srcFieldPosition, FieldPosition desFieldPosition)
    {
        desFieldPosition.SetHilight(false);
    }

    /// <summary>
    /// Swaps two field players, or moves the source into an empty target position by its name. Both
    /// paths pass the current powerplay flag to SquadManager.
    /// </summary>
    private static void DoDropBetweenPlayerInField(FieldPosition srcFieldPosition, FieldPosition desFieldPosition)
    {
        if (srcFieldPosition == desFieldPosition)
        {
            return;
        }

        PlayerData srcPlayer = GetPlayerData(srcFieldPosition);
        PlayerData desPlayer = GetPlayerData(desFieldPosition);
        bool isPowerPlayModeEnabling = SquadContent.inst.SquadLineUpField.IsPowerPlay;

        if (desPlayer != null)
        {
            srcFieldPosition.JerseyPlayer.SetData(desPlayer);
            desFieldPosition.JerseyPlayer.SetData(srcPlayer);
            SquadManager.SwapRegularFieldPosition(isPowerPlayModeEnabling, srcPlayer.ID, desPlayer.ID);
        }
        else
        {
            SquadContent.inst.SquadLineUpField.MoveToEmptyPos(srcFieldPosition, desFieldPosition);
            SquadManager.MoveRegularFieldPosition(isPowerPlayModeEnabling, srcPlayer.ID, desFieldPosition.name);
        }
    }

    /// <summary>
    /// Swaps the field positions of two players found by ID, using the field-to-field drop logic;
    /// if both IDs resolve to the same position, nothing happens.
    /// </summary>
    public static void SwapBowlerOnField(Guid playerA, Guid playerB)
    {
        FieldPosition playerAPos = SquadContent.inst.SquadLineUpField.fieldArea.GetPositionByPlayerId(playerA);
        FieldPosition playerBPos = SquadContent.inst.SquadLineUpField.fieldArea.GetPositionByPlayerId(playerB);

        DoDropBetweenPlayerInField(playerAPos, playerBPos);
    }

    /// <summary>
    /// Field positions yield their jersey's data, or null when they have no jersey; table slots
    /// read their jersey UI; any other object yields null.
    /// </summary>
    private static PlayerData GetPlayerData(UnityEngine.Object obj)
    {
        if (IsPlayerInField(obj))
        {
            return ((FieldPosition)obj).JerseyPlayer != null ? ((FieldPosition)obj).JerseyPlayer.GetData() : null;
        }
        else if (IsPlayerInTable(obj))
        {
            var sqaudPlayerSlot = (JerserPlayerSlotUI)obj;
            return sqaudPlayerSlot.GetJerseyUI().GetData();
        }
        return null;
    }

    private static int GetShirtNumber(UnityEngine.Object obj)
    {
        PlayerData data = GetPlayerData(obj);
        return data != null ? data.ShirtNumber : UNDEFINED_SHIRT_NUMBER;
    }

    /// <summary>
    /// Null is neither a field position nor a table slot.
    /// </summary>
    private static bool IsPlayerInField(UnityEngine.Object obj)
    {
        return obj != null && obj is FieldPosition;
    }

    private static bool IsPlayerInTable(UnityEngine.Object obj)
    {
        return obj != null && obj is JerserPlayerSlotUI;
    }

    /// <summary>
    /// Shows the drag template only for objects that carry a player.
    /// </summary>
    private static void ShowMovingIcon(UnityEngine.Object obj)
    {
        PlayerData data = GetPlayerData(obj);
        if (data != null)
        {
            SquadContent.inst.ShowTemplate(data);
        }
    }

    private static void HideMovingIcon()
    {
        SquadContent.inst.HideTemplate();
    }

    private static void SetEnableScrollViews(bool enabled)
    {
        SquadContent.inst.SetEnabledScrollViews(enabled);
    }
}
