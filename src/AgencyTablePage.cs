/*
 * Runs an agency screen that shows each squad player as a table row and lets the user carry
 * players into promotion slots, pay for a promotion, follow its countdown and cancel it.
 * UpdatePlayerRow builds rows from the squad the first time and reuses them afterwards. A long
 * press, or a quick rightward drag that forces one, stores a player in selectedPlayer, and a
 * slot's OnDrop consumes it. While a promotion runs, FixedUpdate drives UpdateTimer. When time is
 * up, the page fetches fresh promoter data, credits fame and reports the promoted names. OnEnable
 * rebuilds all state and asks for one deferred pre-sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AgencyTablePage : MonoBehaviour, IPlayerOverviewCaller
{
    /// <summary>
    /// Binds one squad player's data to its table node and to the page's shared player entity. ID
    /// is the squad index at creation time, which is also the row's index in playerRowList.
    /// </summary>
    [Serializable]
    private class PlayerRow
    {
        public int ID;
        public PlayerData playerData;
        public AgencyPlayerNode agencyPlayerNode;
        public PlayerEntity playerEntity;
        /// <summary>
        /// Copied from the promotion table's promoting flag. When it is true, SetColorSelected
        /// draws the row darker.
        /// </summary>
        public bool IsLock;

        /// <summary>
        /// Pushes the data to the node and entity at once, so both must be non-null and the data
        /// must not be null. Each new row starts selectable, with a fame cap of 1000 and a
        /// background picked from its lock and max-fame state.
        /// </summary>
        public PlayerRow(int id, PlayerData _playerData, AgencyPlayerNode _playerNode, PlayerEntity _playerEntity)
        {
            ID = id;
            playerData = _playerData;
            agencyPlayerNode = _playerNode;
            playerEntity = _playerEntity;
            IsLock = false;
            MapPlayerData();
            agencyPlayerNode.SetState(AgencyPlayerNode.STATE.CAN_SELECT);
            // Fame cap handed to the node. The node's IsMaxFame then greys the row and makes
            // CanPlayerBePromoted refuse it.
            const int maxFame = 1000;
            agencyPlayerNode.SetMaxFame(maxFame);
            SetColorSelected();
        }

        public PlayerData PlayerData
        {
            get { return playerData; }
            // Assigning a new value re-maps at once, so UpdatePlayerRow swapping in another player
            // also refreshes the node and the entity.
            set
            {
                playerData = value;
                MapPlayerData();
            }
        }

        /// <summary>
        /// Null data throws a UnityException before anything is written. The entity is shared by
        /// every row, so each call overwrites its shirt number and injury flag with this row's
        /// player.
        /// </summary>
        private void MapPlayerData()
        {
            if (PlayerData == null)
            {
                throw new UnityException("Player data is empty!");
            }

            agencyPlayerNode.SetData(PlayerData);
            playerEntity.SetData(PlayerData.ShirtNumber);
            playerEntity.SetInjury(playerData.IsPlayerInjured);
            UpdatePlayerPosition();
        }

        /// <summary>
        /// Sends the current data to the node again; there is no separate position logic here.
        /// </summary>
        public void UpdatePlayerPosition()
        {
            agencyPlayerNode.SetData(playerData);
        }

        /// <summary>
        /// Uses the key of the lineup position the player currently holds, looked up through
        /// DataManager. A player with no lineup position falls back to the data's own position
        /// text.
        /// </summary>
        private string GetPositionText()
        {
            string positionKey = PlayerData.CurrentLineupPosition;
            if (!string.IsNullOrEmpty(positionKey))
            {
                return Singleton<DataManager>.Instance.GetPositionDataByName(positionKey).PositionKey;
            }

            return PlayerData.GetPositionText();
        }

        /// <summary>
        /// Both switch branches apply the same rule: darker when the row is locked or at max fame,
        /// default otherwise. The node's state therefore does not change the colour chosen here.
        /// </summary>
        public void SetColorSelected()
        {
            switch (agencyPlayerNode.GetState())
            {
                case AgencyPlayerNode.STATE.CAN_SELECT:
                    if (IsLock || agencyPlayerNode.IsMaxFame())
                        agencyPlayerNode.SetDarkerBackground();
                    else
                        agencyPlayerNode.SetDefaultBackground();
                    break;
                default:
                    if (IsLock || agencyPlayerNode.IsMaxFame())
                        agencyPlayerNode.SetDarkerBackground();
                    else
                        agencyPlayerNode.SetDefaultBackground();
                    break;
            }
        }

        /// <summary>
        /// SetSelectedHilight below calls the same node method.
        /// </summary>
        public void SetHilight()
        {
            agencyPlayerNode.SetHilightBackground();
        }

        public void SetSelectedHilight()
        {
            agencyPlayerNode.SetHilightBackground();
        }

        public void SetDefault()
        {
            agencyPlayerNode.SetDefaultBackground();
        }

        public void SetDarker()
        {
            agencyPlayerNode.SetDarkerBackground();
        }

        /// <summary>
        /// Rows beyond the squad size are hidden this way rather than destroyed, so they are reused
        /// when the squad grows again.
        /// </summary>
        public void SetEnable(bool enable)
        {
            agencyPlayerNode.gameObject.SetActive(enable);
        }
    }

    [SerializeField] private Sprite[] roles;
    [SerializeField] private Sprite[] morales;

    /// <summary>
    /// Outer scroll view. Its horizontal scrolling is switched off during a long press and back on
    /// in SetNormalState.
    /// </summary>
    [SerializeField] private ScrollViewNested mainContent;

    /// <summary>
    /// Parent of every instantiated row node. Sibling order under it is the displayed order, which
    /// ChangeSorting rewrites.
    /// </summary>
    [SerializeField] private RectTransform tableContent;
    [SerializeField] private RectTransform tableViewport;

    /// <summary>
    /// Prefab cloned once per row. It must carry a LongPressEventTrigger, since UpdatePlayerRow
    /// fetches one from each clone.
    /// </summary>
    [SerializeField] private AgencyPlayerNode agencyPlayerNode;
    [SerializeField] private ShirtTemplate shirtTemplatePrefab;
    /// <summary>
    /// Separators shown only when sorting by position. The first one is moved to the sibling index
    /// that splits the first 11 rows from the rest.
    /// </summary>
    [SerializeField] private Transform[] Spacing;

    [SerializeField] private PlayerEntity playerEntityPrefab;

    [SerializeField] private List<SortingButton> sortingButtonList;
    private readonly List<AgencyPlayerNode> playerNodes = new List<AgencyPlayerNode>();


    /// <summary>
    /// Sort used by the deferred pre-sort in FixedUpdate.
    /// </summary>
    private SortButtonType sortButtonType = SortButtonType.PlayerFame;

    /// <summary>
    /// Rows are only ever appended here, so the list keeps as many rows as the largest squad seen.
    /// Index i holds the row built for squad index i.
    /// </summary>
    [SerializeField] private readonly List<PlayerRow> playerRowList = new List<PlayerRow>();

    [SerializeField] private PromotePlayerTable promotePlayerTable;
    /// <summary>
    /// Player picked by a long press and waiting for a slot drop. It is cleared on release, after
    /// any drop or removal, and after a promotion starts.
    /// </summary>
    [SerializeField] private PlayerData selectedPlayer;
    /// <summary>
    /// Mirrors whether a promotion is running. FixedUpdate polls the timer only while this is true.
    /// </summary>
    [SerializeField] private bool isWorking;

    /// <summary>
    /// One player entity shared by every row. It is created on the first enable that finds it
    /// missing.
    /// </summary>
    [SerializeField] private PlayerEntity entity;
    /// <summary>
    /// Blocks a second StartPromotion request while one is still pending.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// Set on enable and after the overview closes. FixedUpdate runs the pre-sort once and then
    /// clears it.
    /// </summary>
    private bool isRequiredPreSorting;
    /// <summary>
    /// Found in Start. Its vertical scrolling is locked during a long press.
    /// </summary>
    private ScrollViewNested agencyNodesScrollRect;
    /// <summary>
    /// Row and pointer position recorded when a press arms the drag-right detection.
    /// </summary>
    private PlayerRow pressedPlayerRow;
    private Vector3 pressedPointerPos;

    /// <summary>
    /// Tuning for the drag-right gesture: minimum distance as a fraction of the screen diagonal,
    /// maximum angle in degrees from straight right, and the time window in seconds.
    /// </summary>
    private float screenDiameterMultiplierForDragRight = 0.004f;
    private float angleThreadholdForDragRight = 65f;
    private float timeDurationForDragRight = 0.25f;

    private float dragRightThreadhold;
    /// <summary>
    /// Seconds left in the drag window. Null means detection is not armed.
    /// </summary>
    private float? dragRightToSetManipulateTimeCounter;

    /// <summary>
    /// Wires the first three slots' drop, remove and enter events, each with its own constant
    /// index. Unity calls OnEnable before Start, so the first InitData runs before these handlers
    /// and agencyNodesScrollRect exist.
    /// </summary>
    private void Start()
    {
        promotePlayerTable.PromoteSlots[0].OnDrop += () => dropOnSlot(0);
        promotePlayerTable.PromoteSlots[1].OnDrop += () => dropOnSlot(1);
        promotePlayerTable.PromoteSlots[2].OnDrop += () => dropOnSlot(2);

        promotePlayerTable.PromoteSlots[0].OnRemovePlayer += () => removePlayer(0);
        promotePlayerTable.PromoteSlots[1].OnRemovePlayer += () => removePlayer(1);
        promotePlayerTable.PromoteSlots[2].OnRemovePlayer += () => removePlayer(2);

        // A slot shows its hover state as true only while a player is being carried.
        promotePlayerTable.PromoteSlots[0].OnEnter +=
            () => promotePlayerTable.PromoteSlots[0].OverSlot(selectedPlayer != null);
        promotePlayerTable.PromoteSlots[1].OnEnter +=
            () => promotePlayerTable.PromoteSlots[1].OverSlot(selectedPlayer != null);
        promotePlayerTable.PromoteSlots[2].OnEnter +=
            () => promotePlayerTable.PromoteSlots[2].OverSlot(selectedPlayer != null);


        promotePlayerTable.OnStartPromote += () => startPromote();
        promotePlayerTable.OnCancelPromote += () => ShowCancelPopup();

        // Takes the first ScrollViewNested found on this object or its children.
        agencyNodesScrollRect = GetComponentInChildren<ScrollViewNested>();
    }

    /// <summary>
    /// Rebuilds rows and slots every time the page is shown. The sort waits for the next
    /// FixedUpdate through the flag.
    /// </summary>
    private void OnEnable()
    {
        InitData();

        isRequiredPreSorting = true;
    }

    /// <summary>
    /// Cancels any armed drag detection and empties filled slots. removePlayer does nothing while a
    /// promotion runs, so those slots keep their players.
    /// </summary>
    private void OnDisable()
    {
        StopDetectDragRightToSelectForPromote();
        DisposeData();

        isRequiredPreSorting = false;
    }

    private void DisposeData()
    {
        for (var i = 0; i < promotePlayerTable.PromoteSlots.Length; i++)
        {
            if (!promotePlayerTable.PromoteSlots[i].HasPlayer())
            {
                continue;
            }

            removePlayer(i);
        }
    }

    /// <summary>
    /// Creates the shared entity and shirt template only when the entity is missing; a long press
    /// on the entity hides it. It then clears the selection and locks each slot against the
    /// club-fame threshold for that index. SlotAvailable needs at least as many entries as there
    /// are slots. Last, it syncs rows, hooks the sort buttons and restores any running promotion.
    /// </summary>
    private void InitData()
    {
        if (entity == null)
        {
            entity = Instantiate(playerEntityPrefab);
            SetShirtTemplate();
            entity.OnLongPress.AddListener(() => { entity.gameObject.SetActive(false); });
        }

        selectedPlayer = null;
        isWorking = false;

        long clubFame = Singleton<UserManager>.Instance.ClubData.ClubFame;

        PromoteSlot[] slots = promotePlayerTable.PromoteSlots;
        for (int i = 0; i < slots.Length; i++)
        {
            // Each slot compares the club fame with the lower bound for its own index.
            slots[i].Lock(clubFame, Singleton<DataManager>.Instance.PromoterSettings.SlotAvailable[i].Lower);
        }

        UpdatePlayerRow();
        SetupSorting();
        LoadData();
    }

    /// <summary>
    /// When the stored promoter is working, the i-th promoted player goes into slot i with its fame
    /// difference and its row is marked selected. Each promoted ID must match a row, and there must
    /// be no more promoted players than slots.
    /// </summary>
    private void LoadData()
    {
        PromoterModel ClubPromoter = Singleton<UserManager>.Instance.ClubData.Promoter;

        isWorking = ClubPromoter.Working;
        if (ClubPromoter.Working)
        {
            for (var i = 0; i < ClubPromoter.Players.Count; i++)
            {
                PlayerRow data = GetPlayerRow(ClubPromoter.Players[i].PlayerID);
                PlayerData playerData = data.PlayerData;

                data.agencyPlayerNode.SetState(AgencyPlayerNode.STATE.IS_SELECT);
                promotePlayerTable.PromoteSlots[i].PromotingPlayer(playerData, ClubPromoter.GetFameDiff(playerData.ID));
            }

            UpdateTimer(ClubPromoter.PromoterStartDate, ClubPromoter.PromoterEndDate);
        }


        // Applied whether or not a promotion is running, so rows lock or unlock to match.
        updatePromotingTable(ClubPromoter.Working);
    }

    /// <summary>
    /// Runs at the physics rate, so the countdown refreshes on fixed steps. The pre-sort runs only
    /// once per request.
    /// </summary>
    private void FixedUpdate()
    {
        if (isWorking)
        {
            PromoterModel ClubPromoter = Singleton<UserManager>.Instance.ClubData.Promoter;
            UpdateTimer(ClubPromoter.PromoterStartDate, ClubPromoter.PromoterEndDate);
        }

        if (isRequiredPreSorting)
        {
            PlayerData.PreSortTable(sortButtonType, sortingButtonList);
            isRequiredPreSorting = false;
        }
    }

    /// <summary>
    /// Compares both ends with UtcNow so every value shares one base; Unspecified kinds are used as
    /// they are. Example: a 60-minute promotion with 15 minutes left gives (60 - 15) / 60 = 0.75.
    /// </summary>
    private void UpdateTimer(System.DateTime startDate, System.DateTime endDate)
    {
        if (startDate.Kind == DateTimeKind.Local)
        {
            startDate = startDate.ToUniversalTime();
        }

        if (endDate.Kind == DateTimeKind.Local)
        {
            endDate = endDate.ToUniversalTime();
        }

        TimeSpan totalTime = endDate - startDate;
        TimeSpan timeLeft = endDate - DateTime.UtcNow;

        float elapsedFraction = (float) ((totalTime.TotalMinutes - timeLeft.TotalMinutes) / totalTime.TotalMinutes);

        // Once the end has passed, the bar is forced full. isWorking is cleared before the
        // request, so FixedUpdate does not start a second fetch while this one is pending.
        if (timeLeft.TotalSeconds < 0)
        {
            promotePlayerTable.SetPromotingData(1, TimeSpan.Zero);
            print("Finished promoting");
            isWorking = false;

            LoaderPopup.Show();
            NetworkController.Instance.GetPromoterData((success, data) =>
            {
                Debug.Log(data);
                // On failure only the loader is hidden. isWorking stays false, so the timer is not
                // polled again until the data is reloaded.
                if (!success)
                {
                    LoaderPopup.Hide();
                    return;
                }

                Singleton<UserManager>.Instance.ClubData.Promoter =
                    NetworkResponseHelper.GetData<PromoterModel>(NetworkKeys.promoterData, data);

                PromoterModel clubPromoter =
                    NetworkResponseHelper.GetData<PromoterModel>(NetworkKeys.promoterData, data);
                Singleton<UserManager>.Instance.ClubData.Promoter = clubPromoter;

                // Raises each promoted player's fame and fame-change counter by OriginalFame from
                // the response. Players not found in the squad are logged and skipped.
                SquadData squadData = Singleton<UserManager>.Instance.SquadData;
                for (int i = 0; i < clubPromoter.Players.Count; i++)
                {
                    PromoterPlayer promoterPlayer = clubPromoter.Players[i];
                    PlayerData playerData = squadData.GetPlayerData(promoterPlayer.PlayerID);
                    if (playerData == null)
                    {
                        Debug.LogWarning(
                            $"AgencyHelper: unable to update playerFame after StartPromotion(), playerID: {promoterPlayer.PlayerID}");
                    }
                    else
                    {
                        playerData.PlayerFame += promoterPlayer.OriginalFame;
                        playerData.PlayerFameChanged += promoterPlayer.OriginalFame;
                    }
                }

                // Squad fame is replaced with the server's value, not adjusted.
                squadData.SquadFame = NetworkResponseHelper.GetData<long>(NetworkKeys.squadFame, data);

                if (ClubFameBadgeManager.Instance != null)
                {
                    ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
                }

                LoaderPopup.Hide();

                // Names come from filled slots in slot order. One name is used as it is, two
                // become "A & B", and three give "A, " + "B, " + "& C" = "A, B, & C".
                string playerResult = string.Empty;
                List<string> names = new List<string>();

                for (int i = 0; i < promotePlayerTable.PromoteSlots.Length; ++i)
                {
                    if (!promotePlayerTable.PromoteSlots[i].HasPlayer())
                        continue;

                    names.Add(PlayerUtils.FormatName(promotePlayerTable.PromoteSlots[i].Player.FirstName,
                        promotePlayerTable.PromoteSlots[i].Player.LastName));
                }

                if (names.Count == 1)
                {
                    playerResult = names[0];
                }
                else if (names.Count == 2)
                {
                    playerResult = $"{names[0]} & {names[1]}";
                }
                else if (names.Count > 2)
                {
                    for (int i = 0; i < names.Count; ++i)
                    {
                        if (i == names.Count - 1)
                            playerResult += $"& {names[i]}";
                        else
                            playerResult += $"{names[i]}, ";
                    }
                }

                // Every row is unlocked and made selectable again before the table shows the
                // finish result.
                isWorking = false;
                promotePlayerTable.SetPromoting(isWorking);
                foreach (PlayerRow row in playerRowList)
                {
                    row.IsLock = promotePlayerTable.IsPromoting();
                    row.agencyPlayerNode.SetState(AgencyPlayerNode.STATE.CAN_SELECT);
                    row.SetColorSelected();
                }

                promotePlayerTable.FinishPromote(playerResult);
            });
        }
        else
        {
            promotePlayerTable.SetPromotingData(elapsedFraction, timeLeft);
        }
    }

    /// <summary>
    /// Linear search by player ID over all rows, hidden ones included. List.Find returns null when
    /// nothing matches.
    /// </summary>
    private PlayerRow GetPlayerRow(Guid playerID)
    {
        return playerRowList.Find((PlayerRow row) => { return row.PlayerData.ID == playerID; });
    }


    /// <summary>
    /// Adds up, over filled slots only, the token price for each player's fame title and fame times
    /// that title's cash multiplier. Example: fame 200 with a multiplier of 1.5 adds 300 cash. A
    /// title missing from Price makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    private void GetPromoteCost(out int token, out decimal cash)
    {
        token = 0;
        cash = 0m;
        Dictionary<string, DataManager.PromoterConfig.PromotionCost> promotionCost =
            Singleton<DataManager>.Instance.PromoterSettings.Price;

        PromoteSlot[] slots = promotePlayerTable.PromoteSlots;
        for (int i = 0; i < slots.Length; i++)
        {
            PromoteSlot slot = slots[i];

            if (!slot.HasPlayer()) continue;

            PlayerData player = slot.Player;
            string fameTitle = slot.Player.PlayerFameTitle;
            DataManager.PromoterConfig.PromotionCost cost = promotionCost[fameTitle];

            token += cost.Token;
            cash += (decimal) (player.PlayerFame * cost.MultiplyCashBy);
        }
    }

    private void updatePayment()
    {
        int token;
        decimal cash;

        GetPromoteCost(out token, out cash);

        promotePlayerTable.SetPayment(token, cash);
    }

    /// <summary>
    /// Ignored while a promotion runs. Otherwise it frees the slot's player row, clears any carried
    /// player, empties the slot and refreshes cost and table. The slot must hold a player, because
    /// its data is read without a check.
    /// </summary>
    private void removePlayer(int iSlot)
    {
        if (!promotePlayerTable.IsPromoting())
        {
            PromoteSlot slot = promotePlayerTable.PromoteSlots[iSlot];
            PlayerData playerData = slot.Player;
            PlayerRow row = GetPlayerRow(playerData.ID);
            row.agencyPlayerNode.SetState(AgencyPlayerNode.STATE.CAN_SELECT);
            row.SetColorSelected();

            selectedPlayer = null;


            promotePlayerTable.PromoteSlots[iSlot].Reset();
            updatePayment();
            promotePlayerTable.UpdateTable();
        }
    }

    /// <summary>
    /// Needs a carried player and no running promotion. On an unlocked, occupied slot the previous
    /// occupant's row is freed before the slot takes the new player. A locked slot shows the
    /// club-fame notice instead. Either way the carried player is cleared afterwards.
    /// </summary>
    private void dropOnSlot(int iSlot)
    {
        if (selectedPlayer != null && !promotePlayerTable.IsPromoting())
        {
            if (promotePlayerTable.PromoteSlots[iSlot].IsUnLock())
            {
                if (promotePlayerTable.PromoteSlots[iSlot].HasPlayer())
                {
                    PromoteSlot slot = promotePlayerTable.PromoteSlots[iSlot];
                    PlayerData playerData = slot.Player;

                    PlayerRow row = GetPlayerRow(playerData.ID);
                    row.agencyPlayerNode.SetState(AgencyPlayerNode.STATE.CAN_SELECT);
                    row.SetColorSelected();

                    // An occupied slot goes through SwicthPlayer and then still receives
                    // DropPlayer below.
                    slot.SwicthPlayer(selectedPlayer);
                }


                promotePlayerTable.PromoteSlots[iSlot].DropPlayer(selectedPlayer);

                PlayerRow selectedPlayerInTable = GetPlayerRow(selectedPlayer.ID);
                selectedPlayerInTable.agencyPlayerNode.SetState(AgencyPlayerNode.STATE.IS_SELECT);
                selectedPlayerInTable.SetColorSelected();

                updatePayment();

                promotePlayerTable.UpdateTable();
            }
            else
            {
                promotePlayerTable.ShowBackDropUnlockClubFame();
            }

            selectedPlayer = null;
        }
    }

    /// <summary>
    /// Checks the summed cost against tokens first and then cash, and opens the matching shop popup
    /// when the user is short. Only when both are enough does it send the slotted IDs to the
    /// server.
    /// </summary>
    private void startPromote()
    {
        if (isBusy) return;

        int token;
        decimal cash;
        GetPromoteCost(out token, out cash);

        if (token > Singleton<UserManager>.Instance.UserData.goldCoin)
        {
            UIManager.inst.SpawnPopup("TokenPackPopup");
        }
        else if (cash > Singleton<UserManager>.Instance.UserData.money)
        {
            ItemPackPopup popup =
                (ItemPackPopup) UIManager.inst.SpawnPopup("ItemPackPopup");
            popup.SetStartTab(ItemPackPopup.ItemPackType.Cash);
        }
        else
        {
            List<Guid> playerIDList = new List<Guid>();
            foreach (PromoteSlot promoteSlot in promotePlayerTable.PromoteSlots)
            {
                if (promoteSlot.HasPlayer())
                    playerIDList.Add(promoteSlot.Player.ID);
            }

            LoaderPopup.Show();
            // Set before the request and cleared at the top of its callback, whatever the outcome.
            isBusy = true;
            AgencyHelper.StartPromotion(playerIDList,
                (PromoterModel result) =>
                {
                    isBusy = false;
                    LoaderPopup.Hide();
                    // A null result counts as failure: the table leaves the promoting state and
                    // nothing else changes.
                    if (result == null)
                    {
                        promotePlayerTable.SetPromoting(false);
                        promotePlayerTable.UpdateTable();
                        return;
                    }

                    foreach
 (PromoteSlot promoteSlot in promotePlayerTable.PromoteSlots)
                    {
                        // Each filled slot shows the fame difference the server returned for its
                        // player.
                        if (promoteSlot.HasPlayer())
                            promoteSlot.PromotingPlayer(promoteSlot.Player,
                                result.GetFameDiff(promoteSlot.Player.ID));
                    }

                    isWorking = result.Working;
                    updatePromotingTable(result.Working);
                    UpdateTimer(result.PromoterStartDate, result.PromoterEndDate);

                    selectedPlayer = null;
                    UpdatePlayerRow();

                    TopMenu.Instance.Menu.UpdateNotifications();
                });


            // Runs right after the request is sent, before the reply arrives. A null reply then
            // calls SetPromoting(false) above.
            promotePlayerTable.StartPromote();
        }
    }

    /// <summary>
    /// Reached only from the confirm branch of ShowCancelPopup. After the server stops the
    /// promotion, it unlocks and resets every row, notifies the table and resyncs rows from squad
    /// data.
    /// </summary>
    private void canclePromote()
    {
        LoaderPopup.Show();
        AgencyHelper.StopPromotion(() =>
        {
            LoaderPopup.Hide();

            isWorking = false;
            promotePlayerTable.SetPromoting(isWorking);
            foreach (PlayerRow row in playerRowList)
            {
                row.IsLock = promotePlayerTable.IsPromoting();
                row.agencyPlayerNode.SetState(AgencyPlayerNode.STATE.CAN_SELECT);
                row.SetColorSelected();
            }

            promotePlayerTable.CanclePromote();
            UpdatePlayerRow();

            TopMenu.Instance.Menu.UpdateNotifications();
        });
    }

    /// <summary>
    /// Bound to the table's cancel event. Any result other than Confirm leaves the promotion
    /// running.
    /// </summary>
    public void ShowCancelPopup()
    {
        var popup = (ConfirmPopup)UIManager.inst.SpawnPopup("ConfirmPopup");


        string title = "Are you sure?";
        string message = "Would you like to cancel promoting?";

        popup.SetPopup("NO", "YES");
        popup.ShowMessage(title, message, (ConfirmPopup.Result confirm) =>
        {
            if (confirm != ConfirmPopup.Result.Confirm) return;
            print("CanclePromote!");
            canclePromote();
        });
    }

    /// <summary>
    /// Unlike the finish and cancel paths, this leaves each node's state alone and only updates
    /// lock and background.
    /// </summary>
    private void updatePromotingTable(bool isPromoting)
    {
        promotePlayerTable.SetPromoting(isPromoting);
        foreach (PlayerRow row in playerRowList)
        {
            row.IsLock = promotePlayerTable.IsPromoting();
            row.SetColorSelected();
        }
    }

    /// <summary>
    /// Empties slots and rebuilds everything from stored data, as a re-enable would, then schedules
    /// the pre-sort. The playerData argument is not used.
    /// </summary>
    public void OnPlayerOverviewClosed(PlayerData playerData)
    {
        DisposeData();
        InitData();

        isRequiredPreSorting = true;
    }

    /// <summary>
    /// Records the row and press position, then arms the 0.25-second window that Update counts
    /// down. On a 1920x1080 screen the diagonal is about 2202.9 px, so the threshold is about 8.8
    /// px; it never drops below 1 px.
    /// </summary>
    private void StartDetectDragRightToSelectForPromote(PlayerRow pressedPlayerRow)
    {
        this.pressedPlayerRow = pressedPlayerRow;

        pressedPointerPos = Input.mousePosition;

        float screenDiagonalPixels = Vector2.Distance(new Vector2(Screen.width, 0f), new Vector2(0, Screen.height));
        dragRightThreadhold = screenDiagonalPixels * screenDiameterMultiplierForDragRight;
        if (dragRightThreadhold < 1f) dragRightThreadhold = 1f;

        dragRightToSetManipulateTimeCounter = timeDurationForDragRight;
    }

    /// <summary>
    /// Null counter and row disarm detection, so UpdateDetectDragRightToSetManipulate returns at
    /// once.
    /// </summary>
    private void StopDetectDragRightToSelectForPromote()
    {
        pressedPlayerRow = null;

        dragRightThreadhold = 0;
        pressedPointerPos = Vector3.zero;
        dragRightToSetManipulateTimeCounter = null;
    }

    /// <summary>
    /// Indexes playerRowList with the row's ID. This is safe because rows are appended in squad
    /// order, so ID equals list position.
    /// </summary>
    private bool CanPlayerBePromoted(int playerRowIndex)
    {
        AgencyPlayerNode playerNode = playerRowList[playerRowIndex].agencyPlayerNode;

        // If player is max fame
        if (playerNode.IsMaxFame()) return false;

        // If player is already selected
        if (playerNode.GetState() != AgencyPlayerNode.STATE.CAN_SELECT) return false;

        // If promoter is working
        if (promotePlayerTable.IsPromoting()) return false;

        return true;
    }

    /// <summary>
    /// Walks the squad by index. An index past the existing rows gets a new node and row with
    /// click, press, long-press and release handlers. An existing row is pointed at the player now
    /// at that index, relocked to the promoting flag and shown. Rows are matched by index, not by
    /// ID, so a reused row keeps its handlers while showing a different player.
    /// </summary>
    public void UpdatePlayerRow()
    {
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        for (int i = 0; i < squadData.Players.Count; i++)
        {
            PlayerData player = squadData.Players[i];

            if (i > playerRowList.Count - 1)
            {
                entity.SetEnableGlow(false);
                AgencyPlayerNode rowNode = Instantiate(agencyPlayerNode, tableContent);

                PlayerRow playerRow = new PlayerRow(i, player, rowNode, entity);

                // A for-loop variable is shared across iterations in C#, so this copy gives each
                // click lambda its own index.
                var playerRowIndex = i;
                UnityAction playerRowOnClickCallback = () =>
                {
                    if (!promotePlayerTable.IsPromoting())
                    {
                        var id = playerRowIndex;
                        // Opens the overview at the row's squad index. Closing it reloads the
                        // whole page.
                        var popup = UIManager.inst.SpawnPopup("PlayerViewPopup");

                        var playerViewPopup = popup.GetComponent<PlayerViewPopup>();
                        playerViewPopup.LoadPlayerData(id);
                        playerViewPopup.SetOnClosedCallback(() => { OnPlayerOverviewClosed(null); });
                    }
                };

                // Pointer down arms drag-right detection, but only for a row that can be promoted
                // now.
                UnityAction playerRowOnHoldCallback = () =>
                {
                    bool canPlayerBePromoted = CanPlayerBePromoted(playerRow.ID);
                    if (!canPlayerBePromoted) return;

                    StartDetectDragRightToSelectForPromote(playerRow);
                };

                // Selects the player and shows the shirt template only when the row can be
                // promoted. Table and outer scrolling are locked either way, and the release
                // handler restores them.
                UnityAction onLongPressHandler = () =>
                {
                    bool canPlayerBePromoted = CanPlayerBePromoted(playerRow.ID);
                    if (canPlayerBePromoted)
                    {
                        SelectPlayer(playerRow);

                        playerRow.SetSelectedHilight();
                    }

                    EnableTableScroll(false);

                    // Disable the table movement
                    mainContent.horizontal = false;
                    agencyNodesScrollRect.vertical = false;
                };

                // Restores scrolling, hides the template, redraws this row and drops the carried
                // player.
                UnityAction onReleaseHandler = () =>
                {
                    Debug.Log("RELEASE!!!!!");

                    SetNormalState();

                    playerRow.SetColorSelected();

                    selectedPlayer = null;
                };

                playerRow.agencyPlayerNode.OnClick.AddListener(playerRowOnClickCallback);
                playerRow.agencyPlayerNode.OnPointerDown.AddListener(playerRowOnHoldCallback);

                LongPressEventTrigger longPress = playerRow.agencyPlayerNode.GetComponent<LongPressEventTrigger>();
                longPress.OnLongPress.AddListener(onLongPressHandler);
                longPress.OnRelease.AddListener(onReleaseHandler);

                playerRowList.Add(playerRow);
            }
            else
            {
                playerRowList[i].PlayerData = player;
                playerRowList[i].IsLock = promotePlayerTable.IsPromoting();
                playerRowList[i].SetColorSelected();
                playerRowList[i].SetEnable(true);
            }
        }

        // Hides surplus rows left from a larger squad.
        for (int i = Singleton<UserManager>.Instance.SquadData.Players.Count; i < playerRowList.Count; ++i)
        {
            playerRowList[i].SetEnable(false);
        }
    }

    /// <summary>
    /// If the object was active, deactivating it runs OnDisable and reactivating it runs OnEnable,
    /// so a full InitData and pre-sort follow. Each call also creates a new shirt template.
    /// </summary>
    public void InitTable()
    {
        gameObject.SetActive(false);
        UpdatePlayerRow();
        SetShirtTemplate();

        AutoScrollArea.Enable = true;
        gameObject.SetActive(true);
    }

    //SORT===========================================================
    
    private void SetupSorting()
    {
        // Quality buttons are gathered into one group that shows a shared direction and defaults
        // to descending. Every button reports to HandleSort.
        foreach (SortingButton b in sortingButtonList)
        {
            if (b.buttontype == SortButtonType.Quality)
            {
                qualitySorting.Add(b);

                b.isDefaultAsDescending = true;
            }

            b.OnSorting += HandleSort;

        }
    }

    /// <summary>
    /// Last sort button pressed. When a different button is pressed, this one is reset so its
    /// header returns to normal.
    /// </summary>
    private SortingButton _currentSorting;

    private void HandleSort(SortingButton sortButton)
    {
        // The Unity object bool check also treats a destroyed button as absent.
        if (_currentSorting && _currentSorting != sortButton)
        {
            ResetCurrentSortingSelection();
        }
        
        // Pressing any quality button sets the direction on the whole quality group.
        if (sortButton.buttontype == SortButtonType.Quality)
        {
            SetQualitySorting(sortButton.sortType);
        }

        ChangeSorting(sortButton.buttontype, sortButton.sortType == SortType.Descending);
        
        _currentSorting = sortButton;
    }

    private void ResetCurrentSortingSelection()
    {
        if (_currentSorting)
        {
            if (_currentSorting.buttontype == SortButtonType.Quality)
            {
                SetQualitySorting(SortType.None);
            }
            else
            {
                _currentSorting.ResetToNormal();
            }
        }

        _currentSorting = null;
    }

    /// <summary>
    /// A sort type other than None, Ascending or Descending throws ArgumentOutOfRangeException.
    /// </summary>
    private void SetQualitySorting(SortType sortType)
    {
        foreach (var sortingButton in qualitySorting)
        {
            switch (sortType)
            {
                case SortType.None:
                    sortingButton.ResetToNormal();
                    break;
                case SortType.Ascending:
                    sortingButton.SetAscending();
                    break;
                case SortType.Descending:
                    sortingButton.SetDescending();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sortType), sortType, null);
            }
        }
    }

    private readonly List<SortingButton> qualitySorting =
        new List<SortingButton>();



    /// <summary>
    /// Sorts a copy of the first squad-count rows, so hidden surplus rows keep their places, then
    /// writes the order as sibling indices. Descending reverses the ascending result. Batting,
    /// Fielding and Physic leave rows in list order. List.Sort is unstable, so equal keys may come
    /// out in any order.
    /// </summary>
    public void ChangeSorting(SortButtonType type, bool isDescending = false)
    {
        List<PlayerRow> sortedRows =
            playerRowList.GetRange(0, Singleton<UserManager>.Instance.SquadData.Players.Count);

        switch (type)
        {
            case SortButtonType.Position:
                sortedRows.Sort(PositionCompare);
                break;
            case SortButtonType.Number:
                sortedRows.Sort(ShirtNumberCompare);
                break;
            case SortButtonType.Name:
                sortedRows.Sort(NameCompare);
                break;
            case SortButtonType.Role:
                sortedRows.Sort(RolesCompare);
                break;
            case SortButtonType.Speciality:
                sortedRows.Sort(SpecialityCompare);
                break;
            case SortButtonType.Condition:
                sortedRows.Sort(ConditionCompare);
                break;
            case SortButtonType.Age:
                sortedRows.Sort(AgeCompare);
                break;
            case SortButtonType.Morale:
                sortedRows.Sort(MoraleCompare);
                break;
            case SortButtonType.Quality:
                sortedRows.Sort(QualityCompare);
                break;
            case SortButtonType.MatchPlayed:
                sortedRows.Sort(MatchPlayedCompare);
                break;
            case SortButtonType.Runs:
                sortedRows.Sort(RunsCompare);
                break;
            case SortButtonType.WicketKeeper:
                sortedRows.Sort(WicketCompare);
                break;
            case SortButtonType.Batting:
                break;
            case SortButtonType.Fielding:
                break;
            case SortButtonType.Physic:
                break;
            case SortButtonType.Years:
                sortedRows.Sort(YearCompare);
                break;
            case SortButtonType.Wage:
                sortedRows.Sort(WageCompare);
                break;
            case SortButtonType.Value:
                sortedRows.Sort(MarketValueCompare);
                break;
            case SortButtonType.PlayerFame:
                sortedRows.Sort(PlayerFameCompare);
                break;
            default:
                break;
        }

        if (isDescending)
        {
            sortedRows.Reverse();
        }

        for (int i = 0; i < sortedRows.Count; i++)
        {
            SetPlayerRowOrder(sortedRows[i], i);
        }

        // Spacing must have at least one entry for a position sort. With 20 players sorted
        // descending, the separator goes to index 20 - 11 = 9.
        bool enableSeparator = type == SortButtonType.Position;
        if (enableSeparator)
        {
            const int startIndex = 11;
            int index = startIndex;

            if (isDescending)
            {
                index = Singleton<UserManager>.Instance.SquadData.Players.Count - startIndex;
            }

            Spacing[0].SetSiblingIndex(index);
        }

        foreach (Transform spaceTransform in Spacing)
        {
            spaceTransform.gameObject.SetActive(enableSeparator);
        }
    }

    private void SetPlayerRowOrder(PlayerRow row, int order)
    {
        row.agencyPlayerNode.transform.SetSiblingIndex(order);
    }

    /// <summary>
    /// Lineup players sort before the rest, and two non-lineup players order by their SquadRole
    /// value. Inside the lineup the wicketkeeper comes first, then bowlers, then others by the
    /// first character of the position key. Ties are broken by the key's remaining digits as a
    /// number, so X2 precedes X10. GetLineUp must return a value for both players.
    /// </summary>
    private int PositionCompare(PlayerRow x, PlayerRow y)
    {
        SquadRole xrole = Singleton<UserManager>.Instance.SquadData.GetLineUp(x.PlayerData.ID).Role;
        SquadRole yrole = Singleton<UserManager>.Instance.SquadData.GetLineUp(y.PlayerData.ID).Role;

        if (xrole != SquadRole.Lineup && yrole != SquadRole.Lineup) return xrole.CompareTo(yrole);
        if (xrole == SquadRole.Lineup && yrole != SquadRole.Lineup) return -1;
        if (xrole != SquadRole.Lineup && yrole == SquadRole.Lineup) return 1;

        string xPosKey = x.PlayerData.CurrentLineupPosition;
        string yPosKey = y.PlayerData.CurrentLineupPosition;

        DataManager.PositionData xData = Singleton<DataManager>.Instance.GetPositionDataByName(xPosKey);
        DataManager.PositionData yData = Singleton<DataManager>.Instance.GetPositionDataByName(yPosKey);

        if (xData.IsWicketKeeper())
        {
            return yData.IsWicketKeeper() ? 0 : -1;
        }

        if (xData.IsBowler())
        {
            if (yData.IsBowler())
            {
                return 0;
            }

            return yData.IsWicketKeeper() ? 1 : -1;
        }

        if (yData.IsBowler() || yData.IsWicketKeeper())
        {
            return 1;
        }

        var xKey = xData.PositionKey;
        var yKey = yData.PositionKey;

        int result = xKey[0].CompareTo(yKey[0]);
        if (result == 0)
        {
            // int.Parse throws FormatException if the text after the first character is not an
            // integer.
            return int.Parse(xKey.Substring(1)).CompareTo(int.Parse(yKey.Substring(1)));
        }

        return result;
    }

    private int ShirtNumberCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.ShirtNumber.CompareTo(y.PlayerData.ShirtNumber);
    }

    /// <summary>
    /// First and last names are joined with no separator and compared culture-aware and
    /// case-insensitive.
    /// </summary>
    private int NameCompare(PlayerRow x, PlayerRow y)
    {
        return String.Compare($"{x.PlayerData.FirstName}{x.PlayerData.LastName}",
            $"{y.PlayerData.FirstName}{y.PlayerData.LastName}", StringComparison.CurrentCultureIgnoreCase);
    }

    private int RolesCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.RoleComparer(x.PlayerData, y.playerData);
    }

    private int SpecialityCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.SpeciailtyComparer(x.PlayerData, y.playerData);
    }

    private int ConditionCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.ConditionComparer(x.playerData, y.playerData);
    }

    private int AgeCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.Age.CompareTo(y.PlayerData.Age);
    }

    private int MoraleCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.Morale.CompareTo(y.PlayerData.Morale);
    }

    private int QualityCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.QualityComparer(x.playerData, y.playerData);
    }

    private int MatchPlayedCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.MatchPlays.CompareTo(y.PlayerData.MatchPlays);
    }

    private int RunsCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.RunCounts.CompareTo(y.PlayerData.RunCounts);
    }

    private int WicketCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.WicketCounts.CompareTo(y.PlayerData.WicketCounts);
    }

    private int YearCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.ContractDuration.CompareTo(y.PlayerData.ContractDuration);
    }

    private int WageCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.Wage.CompareTo(y.PlayerData.Wage);
    }

    private int MarketValueCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.MarketValue.CompareTo(y.PlayerData.MarketValue);
    }

    private int PlayerFameCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.FameComparer(x.playerData, y.playerData);
    }

    //PAGE===========================================================

    private void EnableTableScroll(bool enable)
    {
        // Turns the table page's auto-scroll area on or off by its ID.
        AutoScrollArea.SetEnable(AutoScrollID.TablePage, enable);
    }

    /// <summary>
    /// Undoes a long press: auto-scroll, horizontal and vertical scrolling are re-enabled and the
    /// shirt template is hidden. It does not clear selectedPlayer.
    /// </summary>
    public void SetNormalState()
    {
        EnableTableScroll(true);

        // Enable the table movement
        mainContent.horizontal = true;
        agencyNodesScrollRect.vertical = true;

        UnselectPlayer();
    }


    //Player Actoin==========================================================


    private void SelectPlayer(PlayerRow player)
    {
        // Holds this player until a slot drop or a release, and shows the floating shirt with its
        // number.
        selectedPlayer = player.PlayerData;
        _ShowTemplate(player.PlayerData);
    }

    private void UnselectPlayer()
    {
        _HideTemplate();
    }

    private void _ShowTemplate(PlayerData playerInfo)
    {
        _template.PlayerEntity.SetData(playerInfo.ShirtNumber);
        _template.Enable();
    }

    private void _HideTemplate()
    {
        _template.Disable();
    }

    /// <summary>
    /// Created by SetShirtTemplate, which must have run before any long press uses it.
    /// </summary>
    private ShirtTemplate _template;

    private void SetShirtTemplate()
    {
        _template = Instantiate(shirtTemplatePrefab);
        _template.Disable();
    }

    /// <summary>
    /// Does nothing unless armed, and releasing the button disarms it. A move of at least the
    /// threshold within 65 degrees of straight right forces one long press on the row if it can
    /// still be promoted. For example, a move of (10, 10) is 45 degrees and counts, while (3, 10)
    /// is about 73 degrees and does not. Otherwise the window shrinks by frame time and expires at
    /// zero.
    /// </summary>
    private void UpdateDetectDragRightToSetManipulate()
    {
        if (dragRightToSetManipulateTimeCounter == null) return;

        if (!Input.GetMouseButton(0))
        {
            StopDetectDragRightToSelectForPromote();
            return;
        }

        bool isDragRight = false;

        Vector3 currentPointerPos = Input.mousePosition;

        Vector3 pointerMovement = currentPointerPos - pressedPointerPos;

        var dist = Vector3.Distance(pressedPointerPos, currentPointerPos);
        // The zero check keeps normalized from being taken of an empty vector.
        if (pointerMovement != Vector3.zero && dist >= dragRightThreadhold)
        {
            Vector3 currentMoveDir = pointerMovement.normalized;
            float dirAngleToRight = Vector3.Angle(Vector3.right, currentMoveDir);

            if (dirAngleToRight <= angleThreadholdForDragRight)
            {
                isDragRight = true;
            }
        }

        if (isDragRight)
        {
            if (CanPlayerBePromoted(pressedPlayerRow.ID))
            {
                LongPressEventTrigger longPress =
                    pressedPlayerRow.agencyPlayerNode.GetComponent<LongPressEventTrigger>();
                longPress.ForceLongPressOnce();
            }

            StopDetectDragRightToSelectForPromote();
            return;
        }

        float remain = dragRightToSetManipulateTimeCounter.Value - Time.deltaTime;
        if (remain <= 0)
        {
            StopDetectDragRightToSelectForPromote();
            return;
        }

        dragRightToSetManipulateTimeCounter = remain;
    }

    /// <summary>
    /// Per-frame driver for the drag-right gesture, which FixedUpdate's fixed steps would sample
    /// too coarsely.
    /// </summary>
    private void Update()
    {
        UpdateDetectDragRightToSetManipulate();
    }
}
