/*
 * Manages two fixed lists of slot items, one for the batting order and one for bowlers, and wires
 * each slot's press, drag, hover and drop events to handlers that insert, swap, move or remove
 * players while the TablePage is in its manipulate state. Init runs once after user data loads: it
 * hooks the events, fills the slots from SquadData through UpdateData and shows the active list.
 * Slot edits stay local until SaveSubSquadSetting writes the non-empty slots back into SquadData,
 * and ReverseSubSquadSetting reloads them instead. Removing a player shifts the later players up
 * so that filled slots stay packed at the top. Changes that touch the first bowler slot can also
 * swap players' field positions on the TablePage.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SubSquadContent : MonoBehaviour
{
    // Squad's sub pages, in Squad.OpenPage's order: expanded table, collapsed table, powerplay.
    public enum SQUADCONTENT_SUBPAGE { LIST, LINEUP, POWERPLAY }

    [SerializeField] ScrollRect battingScrollRect = null;
    [SerializeField] RectTransform fielderGroup = null;
    [SerializeField] RectTransform batmenGroup = null;
    [SerializeField] RectTransform batmenContent = null;

    [SerializeField] List<SubSquadItem> batmenList = null;
    [SerializeField] List<SubSquadItem> bowlerList = null;
    /// <summary>
    /// Only stored here: it is returned by GetCurrentWicketKeeper and written back on save, while
    /// the swap checks read SquadData.CurrentWicketKeeper instead.
    /// </summary>
    Guid wicketKeeper;
    /// <summary>
    /// Background images, batting slots first and then bowler slots: the bowler at list position i
    /// uses bgList[batmenList.Count + i], so the list needs at least batmenList.Count +
    /// bowlerList.Count entries.
    /// </summary>
    [SerializeField] List<Image> bgList = null;

    [SerializeField] Material hilightMaterial = null;
    [SerializeField] Material shadowMaterial = null;

    [SerializeField] Color activeColor = default(Color);
    [SerializeField] Color inactiveColor = default(Color);

    [SerializeField] Color bgNormalColor = new Color(0f, 0f, 0f, 0.5f);
    [SerializeField] Color bgHilightColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    TablePage tablePage;
    /// <summary>
    /// Slot that was long-pressed to start a drag. It is set by the long-press handler, cleared on
    /// release, and used as the source of two-slot swaps.
    /// </summary>
    SubSquadItem currentSelectedItem;
    /// <summary>
    /// Background currently tinted by a hover during a drag; SetNormalState puts its colour back so
    /// that no tint is left over after the drag ends.
    /// </summary>
    Image currentHoverBG = null;

    /// <summary>
    /// Captured in InitPrefab; SwitchSubSquadContent scrolls the batting list back to it every time
    /// the lists switch.
    /// </summary>
    Vector3 batmenContentDefaultPosition;

    [SerializeField] Toggle bowlersToggle = null;
    [SerializeField] Toggle batsmenToggle = null;

    /// <summary>
    /// Guards Init, because a second run would add another listener to every slot event and each
    /// action would then be handled twice.
    /// </summary>
    bool isInitialized = false;

    /// <summary>
    /// Holds the last instance whose Awake ran.
    /// </summary>
    static SubSquadContent instance;
    public static SubSquadContent Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Puts the player into the first bowler slot. If the player already sits in another bowler
    /// slot, the two slots trade players; field positions are left alone because
    /// isIgnoreSwapPlayerPosition is true.
    /// </summary>
    public void SetFirstBowler(PlayerData playerData)
    {
        InsertOrSwapSubSquad(bowlerList[0], playerData, isIgnoreSwapPlayerPosition: true);
    }

    public void SetWicketKeeper(Guid wicketKeeper)
    {
        this.wicketKeeper = wicketKeeper;
    }

    public void UpdateState(TablePage.State state)
    {
        // Does nothing while the object is inactive, so the scroll and auto-scroll settings stay
        // as they were until the next call made while it is active.
        if (!gameObject.activeInHierarchy)
            return;

        if (state == TablePage.State.Manipulate)
            SetManipulateState();
        else
            SetNormalState();
    }

    /// <summary>
    /// Toggle button List, swap current selected item with Node player.
    /// </summary>
    /// <param name="playerData"></param>
    public void SwapCurrentSelectedWithPlayer(PlayerData playerData)
    {
        if (currentSelectedItem == null)
            return;

        SquadData squadData = Singleton<UserManager>.Instance.SquadData;

        // if playerData is in the field, skip. cannot swap!
        if (!SquadData.IsSubstitute(squadData.GetLineUp(playerData.ID).Role))
            return;

        // cannot swap wicketkeeper
        if (currentSelectedItem.type == SubSqaudTypes.BOWLER_LIST && playerData.ID == squadData.CurrentWicketKeeper)
            return;

		// Positions are not ignored here, so putting a player into the first bowler slot also
		// swaps field positions on the TablePage.
		InsertOrSwapSubSquad(currentSelectedItem, playerData);
    }

    public void SwapBatman(PlayerData currentBatman, PlayerData newBatman)
    {
        // Matches by player ID and stops at the first slot found. If currentBatman is in no slot
        // nothing changes; if newBatman already holds another batting slot, the two slots trade.
        foreach (SubSquadItem batmanitem in batmenList)
        {
            if (batmanitem.PlayerData == null || batmanitem.PlayerData.ID != currentBatman.ID)
                continue;

            InsertOrSwapSubSquad(batmanitem, newBatman, isIgnoreSwapPlayerPosition: true);
            break;
        }
    }

    public void SwapBowler(PlayerData currentBowler, PlayerData newBowler)
    {
        // Same lookup as SwapBatman, but over the bowler slots; field positions are left
        // untouched.
        foreach (SubSquadItem bowleritem in bowlerList)
        {
            if (bowleritem.PlayerData == null || bowleritem.PlayerData.ID != currentBowler.ID)
                continue;

            InsertOrSwapSubSquad(bowleritem, newBowler, isIgnoreSwapPlayerPosition: true);
            break;
        }
    }

    bool CheckFisrtBowler(SubSquadItem item)
    {
        // Index is one-based (set in InitPrefab), so Index 1 is the head of the bowler list.
        return item.type == SubSqaudTypes.BOWLER_LIST && item.Index == 1;
    }

    void SetManipulateState()
    {
        // While dragging, manual vertical scrolling of the batting list is off and the BatterList
        // auto-scroll area is enabled.
        battingScrollRect.vertical = false;
        AutoScrollArea.SetEnable(AutoScrollID.BatterList, true);
    }

    void SetNormalState()
    {
        // Turns manual scrolling back on, turns auto-scroll off, and clears any hover tint left
        // from the drag.
        battingScrollRect.vertical = true;
        AutoScrollArea.SetEnable(AutoScrollID.BatterList, false);

        if (currentHoverBG)
        {
            currentHoverBG.color = bgNormalColor;
            currentHoverBG = null;
        }
    }

    /// <summary>
    /// Use this to initialize after load user data. 
    /// </summary>
    public void Init()
    {
        if (isInitialized)
        {
            Debug.LogWarning("SubSquadContent: already called Init() if you are calling this again find a way to fix it.");
            return;
        }

        // Every event handler reads tablePage, so Init stops with an exception rather than
        // continuing without it.
        tablePage = Squad.Instance.TablePage;

        if (!tablePage)
            throw new UnityException("SubSquadContent needs existence of tablePage script, or else we will need to rely on scene setting up instead to reduce code and script dependency.");

        // InitPrefab must run first: it records the batting list's default position, which
        // SwitchSubSquadContent restores, and gives each slot the Index and type that later edits
        // rely on.
        InitPrefab();
        UpdateData();

        SwitchSubSquadContent();

        LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;

        // The toggle labels are set only here, in upper case, so they are not refreshed when the
        // language changes.
        TMPro.TextMeshProUGUI bowlersText = bowlersToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        bowlersText.text = localizationManager.GetText(LocalizationKeys.Sqaud.bowlers).ToUpper();

        TMPro.TextMeshProUGUI batsmenText = batsmenToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        batsmenText.text = localizationManager.GetText(LocalizationKeys.Sqaud.batsmen).ToUpper();

        isInitialized = true;
    }

    /// <summary>
    /// Prefabs that are already instantiated will be updated with the new data.
    /// </summary>
    public void UpdateData()
    {
        // Slot i gets the i-th ID from SquadData and the rest are emptied without shifting and
        // without showing the save panel. For example, 3 saved bowlers and 6 slots fill slots 1 to
        // 3 and empty slots 4 to 6. The SquadData lists must not be longer than the slot lists, or
        // the indexer throws.
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;

        // Bowler List
        for (int i = 0; i < squadData.Bolwers.Count; i++)
        {
            bowlerList[i].PlayerData = squadData.GetPlayerData(squadData.Bolwers[i]);
        }

        for (int i = squadData.Bolwers.Count; i < bowlerList.Count; i++)
        {
            RemoveSubSquad(bowlerList[i], false, false);
        }

        // Batters List
        for (int i = 0; i < squadData.Batters.Count; i++)
        {
            batmenList[i].PlayerData = squadData.GetPlayerData(squadData.Batters[i]);
        }

        for (int i = squadData.Batters.Count; i < batmenList.Count; i++)
        {
            RemoveSubSquad(batmenList[i], false, false);
        }

        // Reloading also replaces any keeper set through SetWicketKeeper that has not been saved.
        wicketKeeper = squadData.CurrentWicketKeeper;
    }

    /// <summary>
    /// Hook all prefab items to the TablePageNode.
    /// </summary>
    void InitPrefab()
    {
        batmenContentDefaultPosition = batmenContent.anchoredPosition;

        // Starts a drag from a filled slot: the TablePage enters its manipulate state, its
        // selected player is cleared, a template of this player is shown, and this slot becomes
        // the swap source. It is ignored on an empty slot or while a drag is already running.
        UnityEngine.Events.UnityAction<SubSquadItem> onLongPressHandler = (item) =>
        {
            if (tablePage.CurrentState == TablePage.State.Manipulate)
                return;

            if (item.PlayerData == null)
                return;

            tablePage.SetManipulateState();
            tablePage.NullifySelectedPlayer();
            tablePage.ShowTemplate(item.PlayerData);
            currentSelectedItem = item;
            Debug.Log("SubSquadContent: currentSelectedItem is set to " + currentSelectedItem.PlayerData);
        };

        // Ends a drag: the TablePage returns to normal, the template and this slot's highlight are
        // removed, the swap source is cleared, and the TablePage is flagged to update its
        // scroll-rect order.
        UnityEngine.Events.UnityAction<SubSquadItem> onReleaseHandler = (item) =>
        {
            if (tablePage.CurrentState == TablePage.State.Normal)
				return;

            tablePage.SetNormalState();
            tablePage.HideTemplate();
            item.SetBackgroundMaterial(null);

            currentSelectedItem = null; // set to null
            Debug.Log("SubSquadContent: currentSelectedItem is set to NULL.");

            if (TablePage.Instance != null)
            {
                TablePage.Instance.IsScrollRectOrderUpdated = true;
            }
        };

        // Press and unpress only shade the slot outside a drag; during a drag the hover handlers
        // control the background.
        UnityEngine.Events.UnityAction<SubSquadItem> onPressHandler = (item) =>
        {
            if (tablePage.CurrentState == TablePage.State.Manipulate)
                return;

            item.SetBackgroundMaterial(shadowMaterial);
        };

        UnityEngine.Events.UnityAction<SubSquadItem> onUnpressHandler = (item) =>
        {
            if (tablePage.CurrentState == TablePage.State.Manipulate)
                return;

            item.SetBackgroundMaterial(null);
        };

        // During a drag, a TablePage player who is in the lineup (not a substitute) marks the slot
        // as unable to swap. Otherwise the slot can swap and, unless it is the drag source, is
        // highlighted.
        UnityEngine.Events.UnityAction<SubSquadItem> onMoveOverHandler = (item) =>
        {
            if (tablePage.CurrentState == TablePage.State.Normal)
                return;

            // show highlight
            if (tablePage.SelectedPlayer != null && !SquadData.IsSubstitute(Singleton<UserManager>.Instance.SquadData.GetLineUp(tablePage.SelectedPlayer.ID).Role))
            {
                item.SetCanSwap(false);
                return;
            }

            item.SetCanSwap(true);

            if (currentSelectedItem != item)
            {
                item.SetBackgroundMaterial(hilightMaterial);
            }
        };

        UnityEngine.Events.UnityAction<SubSquadItem> onMoveOutHandler = (item) =>
        {
            // Outside a drag, leaving a slot only clears its background, for example the shade
            // left from a press.
            if (tablePage.CurrentState == TablePage.State.Normal)
            {
                item.SetBackgroundMaterial(null);
                return;
            }
            // hide highlight

            item.SetCanSwap(true);

            if (currentSelectedItem != item)
            {
                item.SetBackgroundMaterial(null);
            }
        };

        UnityEngine.Events.UnityAction<SubSquadItem> onDropHandler = (item) =>
        {
            if (tablePage.CurrentState == TablePage.State.Normal)
                return;

            // ignore if it is an empty bowlers first item and "selected" is the player on this FIRST BOWLER ITEM
            if (item.type == SubSqaudTypes.BOWLER_LIST && item.PlayerData == null && tablePage.SelectedPlayer == bowlerList[0].PlayerData)
                return;

            // when "selected" item is in the lineup. DO NOT ALLOW SWAP
            if (tablePage.SelectedPlayer != null && 
                !SquadData.IsSubstitute(Singleton<UserManager>.Instance.SquadData.GetLineUp(tablePage.SelectedPlayer.ID).Role))
            {
                TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Sqaud.cannot_swap));
                TopMenu.Instance.Menu.PlayShowBackDropPopup();
                return;
            }

            // to prevent item.PlayerData == NULL
            if (item.PlayerData == null)
            {
                // A drop on an empty slot is redirected to the first empty slot of the same list,
                // so filled slots stay packed at the top. For example, with bowler slots 1 and 2
                // filled, a drop on slot 5 lands in slot 3.
                SubSquadItem nextAvailable = null;
                if (item.type == SubSqaudTypes.BATMEN_LIST)
                {
                    nextAvailable = GetNextAvailableBatmenSlot();
                }
                else if (item.type == SubSqaudTypes.BOWLER_LIST)
                {
                    nextAvailable = GetNextAvailableBowlerSlot();
                }

                item = nextAvailable;
            }

            // when "selected" player is in the subsquad
            if (tablePage.SelectedPlayer != null)
            {
                // ignore if already in the list
                if (item.PlayerData == null && IsAlreadyInSubSquad(tablePage.SelectedPlayer, item.type))
                    return;

                // cannot swap wicketkeeper
                if (item.type == SubSqaudTypes.BOWLER_LIST && tablePage.SelectedPlayer.ID == Singleton<UserManager>.Instance.SquadData.CurrentWicketKeeper)
                    return;

                // Either puts the table player into the slot or, if that player already holds a
                // slot in this list, trades the two slots.
                InsertOrSwapSubSquad(item, tablePage.SelectedPlayer);

                // to make sure a player can always bowl,
                // when the player is not in the squad and become a bowler then we also auto set him as a bowler.
                DataManager.PositionData newPositionData = string.IsNullOrEmpty(tablePage.CurrentLineupPosition(tablePage.SelectedPlayer)) ? new DataManager.PositionData() : Singleton<DataManager>.Instance.GetPositionDataByName(tablePage.CurrentLineupPosition(tablePage.SelectedPlayer));

                // The first bowler slot is excluded; only the other slots register the player as a
                // bowler on the TablePage when their position is a bowling one.
                if (!CheckFisrtBowler(item) && newPositionData.IsBowler())
                {
                    tablePage.SetBowler(item.PlayerData);
                }
            }
            else // handle 2 item swap
            {
                if (item.PlayerData == null)
                {
                    // swap with blank item. batmen to batmen. bowler to bowler
                    if (IsBatmanOrBowler(item)
                        && IsBatmanOrBowler(currentSelectedItem)
                        && currentSelectedItem != item
                        && currentSelectedItem.PlayerData != null)
                    {
                        // The player moves into the blank slot, and the source list is then packed
                        // upward from the slot that was vacated.
                        SwapItemThatHasPlayerWithBlankItem(currentSelectedItem, item);
                        return;
                    }
                    // ignore if already in the list
                    else if (IsAlreadyInSubSquad(currentSelectedItem.PlayerData, item.type))
                        return;
                }

                // Otherwise the two slots trade players. They may be in different lists, as long as
                // neither list ends up holding a player twice and the wicket-keeper stays out of the bowlers.
                if (currentSelectedItem.type != item.type)
                {
                    // toBowlers is whichever player would end up in the bowler list. For example,
                    // dragging a batter onto a bowler slot makes it that batter, who must not be
                    // the wicket-keeper.
                    PlayerData toBowlers = item.type == SubSqaudTypes.BOWLER_LIST ? currentSelectedItem.PlayerData : item.PlayerData;
                    if ((currentSelectedItem.PlayerData != null && IsAlreadyInSubSquad(currentSelectedItem.PlayerData, item.type))
                        || (item.PlayerData != null && IsAlreadyInSubSquad(item.PlayerData, currentSelectedItem.type))
                        || (toBowlers != null && toBowlers.ID == Singleton<UserManager>.Instance.SquadData.CurrentWicketKeeper))
                        return;
                }
                // Positions are not ignored here, so SwapSubSquad decides from the two slot types
                // whether field positions also change.
                SwapSubSquad(currentSelectedItem, item);
            }

            // item may be the redirected slot, not the one the drop landed on.
            item.SetBackgroundMaterial(null);
        };

        // The remove button uses the same path as the public RemoveSubSquadItem: empty the slot,
        // pack the list and refresh highlights.
        UnityEngine.Events.UnityAction<SubSquadItem> onRemoveHandler = RemoveSubSquadItem;

        // Background hover tint applies only during a drag; it also records the tinted image so
        // that SetNormalState can reset it.
        System.Action<Image> onMoveOverBg = (bg) =>
        {
            if (tablePage.CurrentState == TablePage.State.Normal)
                return;

            bg.color = bgHilightColor;
            currentHoverBG = bg;
        };

        System.Action<Image> onMoveOutBg = (bg) =>
        {
            if (tablePage.CurrentState == TablePage.State.Normal)
                return;

            bg.color = bgNormalColor;
            currentHoverBG = null;
        };

        // Batmen List hook
        for (int i = 0; i < batmenList.Count; i++)
        {
            SubSquadItem batmen = batmenList[i];
            Image bg = bgList[i];
            batmen.Index = i + 1;
            batmen.type = SubSqaudTypes.BATMEN_LIST;
            batmen.OnDropEvent.AddListener(() => onDropHandler(batmen));
            batmen.OnLongPress.AddListener(() => onLongPressHandler(batmen));
            batmen.OnRelease.AddListener(() => onReleaseHandler(batmen));
            batmen.OnMoveOverEvent.AddListener(() => { onMoveOverHandler(batmen); onMoveOverBg(bg); });
            batmen.OnMoveOutEvent.AddListener(() => { onMoveOutHandler(batmen); onMoveOutBg(bg); });
            batmen.OnRemoveButtonClickEvent.AddListener(() => onRemoveHandler(batmen));
            batmen.OnPress.AddListener(() => onPressHandler(batmen));
            batmen.OnUnpress.AddListener(() => onUnpressHandler(batmen));
        }

        // Bowler List hook
        for (int i = 0; i < bowlerList.Count; i++)
        {
            SubSquadItem bowler = bowlerList[i];
            Image bg = bgList[batmenList.Count + i];
            bowler.Index = i + 1;
            bowler.type = SubSqaudTypes.BOWLER_LIST;
            bowler.OnDropEvent.AddListener(() => onDropHandler(bowler));
            bowler.OnMoveOverEvent.AddListener(() => { onMoveOverHandler(bowler); onMoveOverBg(bg); });
            bowler.OnMoveOutEvent.AddListener(() => { onMoveOutHandler(bowler); onMoveOutBg(bg); });
            bowler.OnLongPress.AddListener(() => onLongPressHandler(bowler));
            bowler.OnRelease.AddListener(() => onReleaseHandler(bowler));
            bowler.OnPress.AddListener(() => onPressHandler(bowler));
            bowler.OnUnpress.AddListener(() => onUnpressHandler(bowler));
            bowler.OnRemoveButtonClickEvent.AddListener(() => onRemoveHandler(bowler));
            // With the close button hidden, the first bowler slot cannot be emptied through the
            // remove button.
            bowler.SetCloseButtonVisible(i != 0); // prevent the first slot in bowler to be removed
        }
    }

    /// <summary>
    /// Remove the item and the rest of the list move up to fill the empty slot.
    /// </summary>
    /// <param name="item"></param>
    public void RemoveSubSquadItem(SubSquadItem item)
    {
        // After emptying and packing, the highlight is refreshed to match whichever list is
        // showing.
        RemoveSubSquad(item);
        SaveSquadPanel.ShowPanel();
        UpdatePlayersHilight();
    }

    bool IsBatmanOrBowler(SubSquadItem item)
    {
        if (item.type == SubSqaudTypes.BATMEN_LIST || item.type == SubSqaudTypes.BOWLER_LIST)
            return true;

        return false;
    }

    SubSquadItem GetNextAvailableBatmenSlot()
    {
        // Returns the first empty slot in list order, or null when every slot is filled.
        foreach (SubSquadItem item in batmenList)
        {
            if (item.PlayerData == null)
            {
                return item;
            }
        }

        return null;
    }

    SubSquadItem GetNextAvailableBowlerSlot()
    {
        foreach (SubSquadItem item in bowlerList)
        {
            if (item.PlayerData == null)
            {
                return item;
            }
        }

        return null;
    }

    public bool IsInBatmenList(PlayerData player)
    {
        foreach (SubSquadItem item in batmenList)
        {
            // Compares by player ID, not by object, and skips empty slots.
            if (item.PlayerData != null && item.PlayerData.ID == player.ID)
                return true;
        }

        return false;
    }

    public bool IsInBowlerList(PlayerData player)
    {
        foreach (SubSquadItem item in bowlerList)
        {
            if (item.PlayerData != null && item.PlayerData.ID == player.ID)
                return true;
        }

        return false;
    }

    bool IsAlreadyInSubSquad(PlayerData player, SubSqaudTypes type)
    {
        // Returns false for any other type, such as WICKET_KEEPER.
        return (type == SubSqaudTypes.BATMEN_LIST && IsInBatmenList(player)) || (type == SubSqaudTypes.BOWLER_LIST && IsInBowlerList(player));
    }

    /// <summary>
    /// If the playerData already exist in the subsquad list this method will swap.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="playerData"></param>
    /// <param name="isIgnoreSwapPlayerPosition"></param>
    void InsertOrSwapSubSquad(SubSquadItem item, PlayerData playerData, bool isIgnoreSwapPlayerPosition = false)
    {
        // This compares object references, so a different PlayerData object with the same ID goes
        // on to the lookup by ID.
        if (item.PlayerData == playerData)
            return;

        // If the player already holds another slot in the same list, the two slots trade.
        // Otherwise the slot's current player is replaced and drops out of the list.
        SubSquadItem targetItemWithPlayer = GetSubSquad(playerData.ID, item.type);

        if (targetItemWithPlayer != null)
        {
            SwapSubSquad(item, targetItemWithPlayer, isIgnoreSwapPlayerPosition);
        }
        else
        {
            // Replacing the head of the bowler list also swaps field positions on the TablePage
            // between the outgoing and the incoming player, unless the caller asked to ignore
            // positions.
            if (IsThisItemTheFirstBowlerList(item) && !isIgnoreSwapPlayerPosition)
                TablePage.Instance.SwapPlayerPosition(item.PlayerData, playerData);

            item.PlayerData = playerData;
        }

        SaveSquadPanel.ShowPanel();
        TutorialManager.Instance.BroadcastFSMEvent("subsquad_swapped");

        // The subsquad highlights are rebuilt from scratch after every insert or swap.
        tablePage.UnhilightPlayers();
        tablePage.HilightSubsquadPlayers();
    }

    /// <summary>
    /// Will nullify the data and remove the item from the list.
    /// </summary>
    /// <param name="item"></param>
    void RemoveSubSquad(SubSquadItem item, bool autoMoveTheRestUp = true, bool triggerSavePanel = true)
    {
        item.PlayerData = null;

        if (autoMoveTheRestUp)
        {
            // Converts the one-based Index to a list position. For example, removing batting slot
            // 2 from [A,B,C,-] first gives [A,-,C,-], and packing from position 1 gives [A,C,-,-].
            int index = item.Index - 1;

            if (item.type == SubSqaudTypes.BATMEN_LIST)
            {
                MoveSubSquadItemUpRecursively(batmenList, index);
            }
            if (item.type == SubSqaudTypes.BOWLER_LIST)
            {
                MoveSubSquadItemUpRecursively(bowlerList, index);
            }

            tablePage.UnhilightPlayers();
            tablePage.HilightSubsquadPlayers();
        }

        if (triggerSavePanel)
        {
            SaveSquadPanel.ShowPanel();
        }
    }

    /// <summary>
    /// Walks from fromListIndex to the end of the list: each empty slot takes the player from the
    /// next filled slot, which moves the gap further down for the next step. It stops at the last
    /// slot or when no filled slot remains below. Tracing [A,-,-,D,E] from position 1: D moves to
    /// 1, then E moves to 2, giving [A,D,E,-,-].
    /// </summary>
    void MoveSubSquadItemUpRecursively(List<SubSquadItem> list, int fromListIndex)
    {
        SubSquadItem fromItem = list[fromListIndex];

        int nextListIndex = fromListIndex + 1;

        // The last slot has nothing below it, so the walk ends before it is examined.
        if (nextListIndex == list.Count)
            return;

        if (fromItem.PlayerData == null)
        {
            int nextListIndexThatHasPlayer;
            bool foundItemThatHasPlayer = TryGetNextItemIndexThatHasPlayerData(list, nextListIndex, out nextListIndexThatHasPlayer);
			
			if (!foundItemThatHasPlayer)
				return;

			fromItem.PlayerData = list[nextListIndexThatHasPlayer].PlayerData;
			list[nextListIndexThatHasPlayer].PlayerData = null;
        }

        MoveSubSquadItemUpRecursively(list, nextListIndex);
    }

    bool TryGetNextItemIndexThatHasPlayerData(List<SubSquadItem> list, int fromListIndex, out int resultIndex)
    {
        // Returns the first filled position at or after fromListIndex, or false with -1 when there
        // is none.
        for (int i = fromListIndex; i < list.Count; i++)
        {
            if (list[i].PlayerData == null)
                continue;

            resultIndex = i;
            return true;
        }

        resultIndex = -1;
        return false;
    }

    /// <summary>
    /// Will move player data from A to B. Blank item must be totally new and empty.
    /// </summary>
    /// <param name="hasPlayerItem"></param>
    /// <param name="blankItem"></param>
    void SwapItemThatHasPlayerWithBlankItem(SubSquadItem hasPlayerItem, SubSquadItem blankItem)
    {
        // For example, dragging A onto slot 3 of bowlers [A,B,-] gives [-,B,A], which packs to
        // [B,A,-]. The blank slot may therefore end up empty again, and the player may land higher
        // than the drop slot.
        PlayerData hasPlayerItemPlayerData = hasPlayerItem.PlayerData;
        blankItem.PlayerData = hasPlayerItemPlayerData;
        hasPlayerItem.PlayerData = null;

        if (hasPlayerItem.type == SubSqaudTypes.BATMEN_LIST)
            MoveSubSquadItemUpRecursively(batmenList, hasPlayerItem.Index - 1);
        else if (hasPlayerItem.type == SubSqaudTypes.BOWLER_LIST)
            MoveSubSquadItemUpRecursively(bowlerList, hasPlayerItem.Index - 1);

        // In that example the head slot now holds B instead of A, so B and A swap field positions.
        if (IsThisItemTheFirstBowlerList(hasPlayerItem) && hasPlayerItem.PlayerData != hasPlayerItemPlayerData)
            TablePage.Instance.SwapPlayerPosition(hasPlayerItem.PlayerData, hasPlayerItemPlayerData);
        
        SaveSquadPanel.ShowPanel();

        tablePage.UnhilightPlayers();
        tablePage.HilightSubsquadPlayers();
    }

    bool IsThisItemTheFirstBowlerList(SubSquadItem item)
    {
        if (item.type == SubSqaudTypes.BOWLER_LIST && item.Index == 1)
            return true;

        return false;
    }

    void SwapSubSquad(SubSquadItem firstItem, SubSquadItem secondItem, bool isIgnoreSwapPlayerPosition = false)
    {
        // Trades the two slots' players. When neither slot is the head of the bowlers, a swap
        // between two bowler slots, or one involving a batting slot, only shows the save panel.
        // Field positions are swapped only when the head bowler slot takes part, or when neither
        // slot is a batting or bowler slot, and the caller did not ask to ignore them.
        if (firstItem == secondItem)
            return;

        // swap
        PlayerData temp = firstItem.PlayerData;
        firstItem.PlayerData = secondItem.PlayerData;
        secondItem.PlayerData = temp;

        // if the firstItem is the head of the bowlers and we are ignoring the swaping position it will cause a mismatch between slot and the decided bowling position.
        if (!(IsThisItemTheFirstBowlerList(firstItem) || IsThisItemTheFirstBowlerList(secondItem)))
        {
            if (firstItem.type == SubSqaudTypes.BOWLER_LIST && secondItem.type == SubSqaudTypes.BOWLER_LIST)
            {
                SaveSquadPanel.ShowPanel();
                return;
            }
            else if (firstItem.type == SubSqaudTypes.BATMEN_LIST || secondItem.type == SubSqaudTypes.BATMEN_LIST)
            {
                SaveSquadPanel.ShowPanel();
                return;
            }
        }

        if (!isIgnoreSwapPlayerPosition)
            TablePage.Instance.SwapPlayerPosition(firstItem.PlayerData, secondItem.PlayerData);

        SaveSquadPanel.ShowPanel();
    }

    SubSquadItem GetSubSquad(Guid playerID, SubSqaudTypes type)
    {
        // Finds the first slot in the given list that holds this player ID. Wicket-keeper lookups
        // always return null, and any other type throws.
        switch (type)
        {
            case SubSqaudTypes.BATMEN_LIST:
                return batmenList.FirstOrDefault(item => {
                    if (item.PlayerData == null)
                        return false;
                    return item.PlayerData.ID == playerID;
                });

            case SubSqaudTypes.BOWLER_LIST:
                return bowlerList.FirstOrDefault(item => {
                    if (item.PlayerData == null)
                        return false;
                    return item.PlayerData.ID == playerID;
                });

            case SubSqaudTypes.WICKET_KEEPER:
                return null;
        }

        throw new UnityException("Sub Squad type is wrong!");
    }

    void OnEnable()
    {
        // Chooses the visible list from the field's starting mode; any other mode leaves the
        // toggles as they were.
        if (SquadFieldContent.StartingMode == SquadFieldContent.StartMode.SetBatmen)
            ShowBatmenList();
        else if (SquadFieldContent.StartingMode == SquadFieldContent.StartMode.SetBowlers || SquadFieldContent.StartingMode == SquadFieldContent.StartMode.Default)
            ShowBowlersList();
    }

    /// <summary>
    /// Turn on the Bowlers List
    /// </summary>
    public void ShowBowlersList()
    {
        bowlersToggle.isOn = true;
        batsmenToggle.isOn = false;

        SwitchSubSquadContent();
    }

    /// <summary>
    /// Turn on the Batters List
    /// </summary>
    public void ShowBatmenList()
    {
        batsmenToggle.isOn = true;
        bowlersToggle.isOn = false;

        SwitchSubSquadContent();
    }

    public bool IsShowingBowlersList()
    {
        // Also requires the toggle to be active in the hierarchy, so both checks return false
        // while the panel is hidden.
        return bowlersToggle.gameObject.activeInHierarchy && bowlersToggle.isOn;
    }

    public bool IsShowingBatmenList()
    {
        return batsmenToggle.gameObject.activeInHierarchy && batsmenToggle.isOn;
    }
    
    /// <summary>
    /// Reads the toggles' current isOn values, so it must run after they change; ShowBowlersList
    /// and ShowBatmenList set them first. It also scrolls the batting list back to the position
    /// recorded in InitPrefab.
    /// </summary>
    public void SwitchSubSquadContent()
    {
        bowlersToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = (bowlersToggle.isOn ? activeColor : inactiveColor);
        batsmenToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = (batsmenToggle.isOn ? activeColor : inactiveColor);

        batmenGroup.gameObject.SetActive(batsmenToggle.isOn);
        fielderGroup.gameObject.SetActive(bowlersToggle.isOn);

        batmenContent.anchoredPosition = batmenContentDefaultPosition;
        UpdatePlayersHilight();
    }

    private void UpdatePlayersHilight()
    {
        // If neither list is showing, all players stay unhighlighted.
        tablePage.UnhilightPlayers();
        if (IsShowingBatmenList())
            tablePage.HilightPlayersBatmenList();
        else if (IsShowingBowlersList())
            tablePage.HilightPlayersInBowlerList();
    }

    public List<Guid> GetCurrentBattingList()
    {
        // Returns IDs in slot order and skips empty slots. Because removals pack the list, this is
        // normally the batting order from the top.
        List<Guid> result = new List<Guid>();
        foreach (SubSquadItem item in batmenList)
        {
            if (item.PlayerData == null)
                continue;

            result.Add(item.PlayerData.ID);
        }
        return result;
    }

    public List<Guid> GetCurrentBowlerList()
    {
        List<Guid> result = new List<Guid>();
        foreach (SubSquadItem item in bowlerList)
        {
            if (item.PlayerData == null)
                continue;

            result.Add(item.PlayerData.ID);
        }
        return result;
    }

    /// <summary>
    /// Get the bowler subsquad item if playerid is a bowler. Otherwise false will be returned.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="subSquadItem"></param>
    /// <returns></returns>
    public bool TryGetBowlerSubSquadItem(Guid id, out SubSquadItem subSquadItem)
    {
        subSquadItem = null;

        // Matches by ID and skips empty slots; subSquadItem stays null when the player is not a
        // bowler.
        for (int i = 0; i < bowlerList.Count; i++)
        {
            SubSquadItem item = bowlerList[i];

            if (item.PlayerData == null)
                continue;

            if (item.PlayerData.ID == id)
            {
                subSquadItem = item;
                return true;
            }
        }

        return false;
    }

    public Guid GetCurrentWicketKeeper()
    {
        return wicketKeeper;
    }

    public Dictionary<string, List<Guid>> GetCurrentSubSquadSetting()
    {
        // The wicket-keeper list is empty when no keeper is set (Guid.Empty) and otherwise holds
        // one ID.
        List<Guid> keepers = new List<Guid>();

        Guid wicketKeeper = GetCurrentWicketKeeper();
        
        if (wicketKeeper != Guid.Empty)
        {
            keepers.Add(wicketKeeper);
        }

        Dictionary<string, List<Guid>> currentSetting = new Dictionary<string, List<Guid>>()
        {
            { "BattingList",        GetCurrentBattingList() },
            { "BowlerList",         GetCurrentBowlerList() },
            { "WicketKeeperList",   keepers }
        };

        return currentSetting;
    }

    public void ReverseSubSquadSetting()
    {
        // Discards unsaved slot edits by loading the slots again from SquadData.
        UpdateData();
    }

    public void SaveSubSquadSetting()
    {
        // Each SquadData list is cleared and rebuilt from the non-empty slots in slot order, so
        // SquadData matches the slots exactly after saving. The wicket-keeper list ends up with at
        // most the one stored keeper.
        Singleton<UserManager>.Instance.SquadData.Batters.Clear();

        foreach (SubSquadItem batter in batmenList)
        {
            if (batter.PlayerData == null)
                continue;

            Singleton<UserManager>.Instance.SquadData.Batters.Add(batter.PlayerData.ID);
        }

        Singleton<UserManager>.Instance.SquadData.Bolwers.Clear();

        foreach (SubSquadItem bowler in bowlerList)
        {
            if (bowler.PlayerData == null)
                continue;

            Singleton<UserManager>.Instance.SquadData.Bolwers.Add(bowler.PlayerData.ID);
        }

        Singleton<UserManager>.Instance.SquadData.WicketKeepers.Clear();

        if (wicketKeeper != Guid.Empty)
        {
            Singleton<UserManager>.Instance.SquadData.WicketKeepers.Add(wicketKeeper);
        }
    }
}
