/*
 * Runs the squad table of the squad screen. It builds one PlayerRow per squad player, pairing a
 * table node with a field entity, and reorders the rows by sibling index when a sort button is
 * pressed. A press, a long press or a quick drag to the right on a row enters the Manipulate
 * state. In that state the player can be dropped on another row to swap places, or on an empty
 * field position to move there. Lineup data lives in the SquadData singleton and is read for the
 * regular or the powerplay lineup, following Squad.Instance.ShowPowerplayLineup. InitTable must
 * run once before the table is used. Update then polls the scroll optimizer flags, drag detection,
 * the expand-button timer, field visibility and pending dropdown redirects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Linq;

/// <summary>
/// A single live instance is kept in the static instance field, set in Awake. PlayerRow code
/// reaches back through TablePage.Instance to place entities on the field, so Awake must run before
/// any row is created.
/// </summary>
public class TablePage : MonoBehaviour
{
    #region Members
    /// <summary>
    /// Scroll view whose horizontal flag is turned off in Manipulate and back on in Normal. It is
    /// also the view the scroll optimizer is built on, and the view GotoTop reads its starting
    /// position from.
    /// </summary>
    [SerializeField]
    private ScrollViewNested mainContent;

    [SerializeField]
    private SquadFieldContent squadField;

    [SerializeField]
    private RectTransform tableContent;

    [SerializeField]
    private ScrollViewNested scrollSquadContent;

    /// <summary>
    /// Its ScrollViewNested is enabled in OnEnable only once the tutorial is completed, so the
    /// table cannot be scrolled by hand during the tutorial.
    /// </summary>
    [SerializeField]
    public RectTransform tableViewport;

    [SerializeField]
    private SquadPlayerNode squadPlayerNode;

    [SerializeField]
    private GameObject generalBar;

    [SerializeField]
    private GameObject contractBar;

    [SerializeField]
    private GameObject formBar;

    [SerializeField]
    private GameObject statBar;

    [SerializeField]
    private GameObject fameBar;

    /// <summary>
    /// Instantiated once by SetShirtTemplate and kept hidden. It is shown with the held player's
    /// shirt number while a long press is active.
    /// </summary>
    [SerializeField]
    private ShirtTemplate shirtTemplatePrefab;

    /// <summary>
    /// Separators shown only while sorting by position. ChangeSorting moves just the first one, to
    /// sit after the eleven lineup rows. The others are only shown or hidden.
    /// </summary>
    [SerializeField]
    private Transform[] Spacing;

    [SerializeField]
    private PlayerEntity playerEntityPrefab;

    [SerializeField]
    private Button expandButton;

    /// <summary>
    /// Snapshot of the lineup taken in Start and in SaveFormationSetting, and restored by
    /// ReverseFormationSetting. Each entry is a new UnitLineUp holding the copied player id, role
    /// and both position names.
    /// </summary>
    [SerializeField]
    private List<UnitLineUp> originalLineUp = new List<UnitLineUp>();

    [SerializeField]
    private List<SortingButton> sortingButtonList;

    /// <summary>
    /// Material put on the shirt template's entity while the tutorial is not completed.
    /// </summary>
    [SerializeField]
    private Material highLightMaterial;

    // is TablePage initialized?
    private bool isInitialized;

    // A scroll rect component optimizer
    private readonly List<PlayerRow> playerRowList = new List<PlayerRow>(); 
    /// <summary>
    /// Created lazily on the first rebuild and then reused. Each rebuild clears its partitions and
    /// registers the current table children again.
    /// </summary>
    private ScrollRectOptimizer scrollRectOptimizer;
    /// <summary>
    /// When set, the next Update rebuilds the optimizer completely, which also clears the size
    /// flag. A change of row order or visibility should set this flag.
    /// </summary>
    private bool isScrollRectOrderUpdated;
    /// <summary>
    /// When set, the next Update only recalculates partition bounding boxes, without registering
    /// members again.
    /// </summary>
    private bool isScrollRectSizeUpdated;

    // latest sorting button
    private SortButtonType? lastestSortButtonType;
    /// <summary>
    /// Together with lastestSortButtonType, remembers the last sort so ShowLastestSorting can apply
    /// it again. Both are cleared in OnDisable.
    /// </summary>
    private SortType lastestSortType;

    // latest dropdown when select dropdown manually, this will be exclude from the variale
    private int? lastestSelectedDropdown;

    // when initializing, do not records _latestSelectedDropdown
    private bool isIgnoreRecordLastestSelectedDropdown;

    /// <summary>
    /// Pending dropdown index queued by ShowLatestDropDown. It is consumed on the next Update by
    /// RedirectToDropdownOptionIndex.
    /// </summary>
    private int? redirectToDropdownOptionIndex;
    /// <summary>
    /// Pending dropdown option text, matched exactly against option texts on the next Update. It is
    /// cleared once it is applied or not found.
    /// </summary>
    private string redirectToDropdownOptionText;

    private static TablePage instance;

    /// <summary>
    /// Multiplied by the screen diagonal to get the drag distance in pixels. On a 1920x1080 screen
    /// the diagonal is about 2202.9, which gives a threshold of about 8.8 pixels. The threshold is
    /// never allowed below 1 pixel.
    /// </summary>
    private float screenDiameterMultiplierForDragRight = 0.004f;

    /// <summary>
    /// A drag counts as rightward when its direction is within this many degrees of the positive x
    /// axis, measured either upward or downward.
    /// </summary>
    private float angleThreadholdForDragRight = 65f;

    /// <summary>
    /// Seconds after a row is pressed during which a rightward drag still turns into a long press.
    /// After that, detection stops.
    /// </summary>
    private float timeDurationForDragRight = 0.25f;

    /// <summary>
    /// A press and release of the expand button that lasts at most this many seconds toggles the
    /// expanded state. A longer hold only locks drag-expand again.
    /// </summary>
    private float timeThreadholdDeterminedAsClickExpandButton = 0.15f;

    /// <summary>
    /// Delay before each row's reveal animation. With 16 rows the whole reveal takes about 0.96
    /// seconds.
    /// </summary>
    private float secondWaitForDisplayingTableAnimation = 0.06f;

    /// <summary>
    /// All sorting buttons of type Quality. They are set up together so that every one of them
    /// shows the same sort direction.
    /// </summary>
    private readonly List<SortingButton> qualitySorting = new List<SortingButton>();

    private ShirtTemplate _template;
    /// <summary>
    /// Index into playerRowList of the row being held, which is the same as that row's ID. A value
    /// of -1 means no row is held, and the drop handler then swaps the sub-squad's current
    /// selection instead.
    /// </summary>
    private int selectedPlayerIndex;
    private State currentState;
    /// <summary>
    /// The button that produced the current sort, or null. ReverseFormationSetting uses it to sort
    /// again, and HandleSort uses it to reset the previous button.
    /// </summary>
    private SortingButton _currentSorting;

    public void ShowNewMatchEngineData(bool isShow)
    {
        squadField.ShowNewMatchEngineData(isShow);
    }

    public List<UnitLineUp> OriginalLineUp { get { return originalLineUp; } }

    public string RedirectToDropdownOptionText { get { return redirectToDropdownOptionText; } set { redirectToDropdownOptionText = value; } }
    public bool IsScrollRectOrderUpdated { get { return isScrollRectOrderUpdated; } set { isScrollRectOrderUpdated = value; } }
    public bool IsScrollRectSizeUpdated { get { return isScrollRectSizeUpdated; } set { isScrollRectSizeUpdated = value; } }

    public static TablePage Instance { get { return instance; } }

    public State CurrentState { get { return currentState; } }

    public PlayerData SelectedPlayer
    {
        // Row IDs are assigned from their list index when rows are created, so the selected index
        // can be used directly as a list index.
        get { return selectedPlayerIndex >= 0 ? playerRowList[selectedPlayerIndex].PlayerData : null; }
    }

    public void NullifySelectedPlayer()
    {
        selectedPlayerIndex = -1;
    }

    /// <summary>
    /// Puts the given player on the bowler position by swapping with whichever row currently holds
    /// it. Nothing happens if the player is already on a bowler position. The swap goes through row
    /// IDs, which equal list indices.
    /// </summary>
    public void SetBowler(PlayerData playerData)
    {
        // already standing at a bowler position
        if (!string.IsNullOrEmpty(CurrentLineupPosition(playerData))
            && Singleton<DataManager>.Instance.GetPositionDataByName(CurrentLineupPosition(playerData)).IsBowler())
            return;

        int playerIndex = playerRowList.Find(row => row.PlayerData == playerData).ID;
        int bowlerIndex = playerRowList.Find(row => !string.IsNullOrEmpty(CurrentLineupPosition(row.PlayerData))
            && Singleton<DataManager>.Instance.GetPositionDataByName(CurrentLineupPosition(row.PlayerData)).IsBowler()).ID;
        SwapPlayerPosition(playerIndex, bowlerIndex);
    }

    /// <summary>
    /// Runs after a swap and tells the sub-squad about the player's new position. A bowler position
    /// makes the player the first bowler, and a keeper position makes the player the wicket keeper.
    /// A player who is off the field is left alone.
    /// </summary>
    private void CheckSpecialPosition(PlayerData playerData)
    {
        string pos = CurrentLineupPosition(playerData);
        if (string.IsNullOrEmpty(pos))
            return;

        DataManager.PositionData posData = Singleton<DataManager>.Instance.GetPositionDataByName(pos);
        if (posData.IsBowler())
            Squad.Instance.SubSquad.SetFirstBowler(playerData);
        else if (posData.IsWicketKeeper())
            Squad.Instance.SubSquad.SetWicketKeeper(playerData.ID);
    }
    #endregion

    #region Enum
    /// <summary>
    /// Selects which column bar is shown and which page every node displays. ChangeSubTable maps a
    /// dropdown index to one of these through SquadTableDropdown.Mapping.
    /// </summary>
    public enum NodeType
    {
        General = 0,
        Contract = 1,
        Fame = 2,
        Stats = 3
    }

    /// <summary>
    /// Normal allows taps, scrolling and drag-to-expand. Manipulate is entered on a long press and
    /// lasts until release. While in Manipulate the click and press handlers do nothing, and only
    /// hover, drop and release handlers act.
    /// </summary>
    public enum State
    {
        Normal = 0,
        Manipulate = 1
    }
    #endregion

    #region Class
    [Serializable]
    class PlayerRow
    {
        public int ID;
        public PlayerData playerData;
        public SquadPlayerNode squadPlayerNode;
        public PlayerEntity playerEntity;

        // To identify if this playerRow should not be used in TablePage, eg. helds extra playerRow, which are useless.
        private bool isUseInList;

        /// <summary>
        /// Copies the references and maps the data at once. This shows the node data and shirt
        /// number and places the entity on the field. The constructor throws if the data is null.
        /// </summary>
        public PlayerRow(int id, PlayerData _playerData, SquadPlayerNode _playerNode, PlayerEntity _playerEntity)
        {
            ID = id;
            playerData = _playerData;
            squadPlayerNode = _playerNode;
            playerEntity = _playerEntity;

            isUseInList = true;

            MapPlayerData();
        }

        /// <summary>
        /// The row's current place in the table's visual order, which sorting changes without
        /// changing the ID.
        /// </summary>
        public int SquadPlayerNodeSiblingIndex { get { return squadPlayerNode.transform.GetSiblingIndex(); } }

        /// <summary>
        /// Reads the role from the live SquadData lineup, so it reflects swaps made since the row
        /// was created.
        /// </summary>
        public SquadRole GetRole()
        {
            SquadData squadData = Singleton<UserManager>.Instance.SquadData;
            return squadData.GetLineUp(playerData.ID).Role;
        }

        public PlayerData PlayerData 
        {
            get
            {
                return playerData;
            }

            // Assigning new data always remaps the node and entity, so a reused row shows the new
            // player at once.
            set
            {
                playerData = value;
                MapPlayerData();
            }
        }

        private void MapPlayerData()
        {
            // A null player is refused here, before any view is touched.
            if (PlayerData == null)
                throw new UnityException("Player data is empty!");

            squadPlayerNode.SetData(PlayerData);
            playerEntity.SetData(PlayerData.ShirtNumber);
            playerEntity.SetInjury(playerData.IsPlayerInjured);
            UpdatePlayerPosition();
        }

        public void UpdatePlayerPosition()
        {
            // Rows that are not in use keep whatever they last showed.
            if (isUseInList)
            {
                squadPlayerNode.SetData(PlayerData);
                // Only Lineup players get an entity on the field. It is placed at the position of
                // the lineup currently shown, regular or powerplay. All other roles have their
                // entity hidden.
                if (Singleton<UserManager>.Instance.SquadData.GetLineUp(PlayerData.ID).Role == SquadRole.Lineup)
                {
                    TablePage.Instance.squadField.PutOnField(playerEntity, TablePage.Instance.CurrentLineupPosition(PlayerData));
                    playerEntity.ShowPlayerEntity();
                }
                else
                {
                    playerEntity.HidePlayerEntity();
                }
            }
        }

        private string GetPositionText()
        {
            string pos = TablePage.Instance.CurrentLineupPosition(PlayerData);
            if (!string.IsNullOrEmpty(pos))
                return Singleton<DataManager>.Instance.GetPositionDataByName(pos).PositionKey;
            else
                return PlayerData.GetPositionText(null);
        }

        #region Hilight/Selection
        // hilight
        public void SetHilight()
        {
            squadPlayerNode.SetHilightBackground();
        }

        // selected hilight
        public void SetSelectedHilight()
        {
            squadPlayerNode.SetHilightBackground();
        }

        // default
        public void SetDefault()
        {
            squadPlayerNode.SetDefaultBackground();
        }

        /// <summary>
        /// Restores a row's background after a press, hover or drop. The row is darker when it
        /// belongs to the sub-squad list on show, or when it is the keeper while the bowlers list
        /// is shown. Otherwise it gets the default background.
        /// </summary>
        public void UpdateSubSquadHilight()
        {
            var subSquad = Squad.Instance.SubSquad;

            if ((subSquad.IsInBatmenList(playerData) && subSquad.IsShowingBatmenList())
                || (subSquad.IsInBowlerList(playerData) && subSquad.IsShowingBowlersList())
                || (IsWicketKeeper() && subSquad.IsShowingBowlersList())
                )
            {
                SetDarker();
            }
            else
            {
                SetDefault();
            }
        }

        public void SetDarker()
        {
            squadPlayerNode.SetDarkerBackground();
        }
        #endregion

        public void SetEnable(bool enable)
        {
            // The node follows the flag. The field entity is also active only when the player's
            // role is Lineup.
            squadPlayerNode.gameObject.SetActive(enable);
            playerEntity.gameObject.SetActive(enable && Singleton<UserManager>.Instance.SquadData.GetLineUp(PlayerData.ID).Role == SquadRole.Lineup);
        }

        public void SetUseInList(bool isUseInList)
        {
            this.isUseInList = isUseInList;
        }

        public bool IsUseInList()
        {
            return isUseInList;
        }

        /// <summary>
        /// True only for a row in use whose position in the currently shown lineup is a
        /// wicket-keeper position. An empty position gives false.
        /// </summary>
        public bool IsWicketKeeper()
        {
            if (!isUseInList)
                return false;

            string pos = Singleton<UserManager>.Instance.SquadData.GetLineUpPosition(playerData.ID, Squad.Instance.ShowPowerplayLineup);
            if (string.IsNullOrEmpty(pos))
                return false;

            // If the position is not wicket keeper, then return false
            var posData = Singleton<DataManager>.Instance.GetPositionDataByName(pos);
            if (!posData.IsWicketKeeper())
                return false;

            return true;
        }
    }
    #endregion

    #region Event Handler
    /// <summary>
    /// Null while the expand button is not held. OnExpandButtonDown sets it to 0, Update adds frame
    /// time, and OnExpandButtonUp reads it and then clears it.
    /// </summary>
    private float? timeCounterExpandButtonPressed;

    // To determine if pointer down in PlayerRow
    // I leave pressedPlayerRow used similar to mouse down(if pressedPlayerRow is not null) or not(if pressedPlayerRow is null)
    // for check if squad should be in manipulate state.
    private PlayerRow pressedPlayerRow;
    /// <summary>
    /// Pointer position when the row was pressed, the start point for the drag-right distance and
    /// angle.
    /// </summary>
    private Vector3 pressedPointerPos;
    private float dragRightThreadhold;
    /// <summary>
    /// Seconds left to detect a drag to the right. Null means detection is off, and Update skips
    /// it.
    /// </summary>
    private float? dragRightToSetManipulateTimeCounter;

    /// <summary>
    /// Pixel distance between pointer down and pointer up above which a row tap is not treated as a
    /// click. This keeps scrolls and drags from opening the player popup.
    /// </summary>
    private const float CLICK_DISTANCE_THRESHOLD = 5f;
    private Vector3 pointerDown;
    private Vector3 pointerUp;

    #region Static For Tutorial
    /// <summary>
    /// When set while drag detection is running, the next Update forces a long press whether or not
    /// the pointer moved. It is cleared in OnDisable.
    /// </summary>
    private bool isForceSetManipulateForTutorial;
    public bool IsForceSetManipulateForTutorial
    {
        get { return isForceSetManipulateForTutorial; }
        set { isForceSetManipulateForTutorial = value; }
    }
    #endregion

    private void StartDetectDragRightToSetManipulate(PlayerRow pressedPlayerRow)
    {
        // Remembers the pressed row and pointer, sizes the distance threshold from the screen
        // diagonal, and starts the countdown that Update reads.
        this.pressedPlayerRow = pressedPlayerRow;
        this.pressedPointerPos = Input.mousePosition;

        float screenDiameter = Vector2.Distance(new Vector2(Screen.width, 0), new Vector2(0, Screen.height));
        this.dragRightThreadhold = screenDiameter * screenDiameterMultiplierForDragRight;
        // Keeps the threshold at least 1 pixel on very small screens, so a tiny jitter cannot
        // count as a drag.
        if (this.dragRightThreadhold < 1f)
            this.dragRightThreadhold = 1f;
        this.dragRightToSetManipulateTimeCounter = timeDurationForDragRight;
    }

    private void StopDetectDragRightToSetManipulate()
    {
        // Clearing the counter is what switches detection off. The other fields are reset so stale
        // values are not reused.
        pressedPlayerRow = null;
        dragRightThreadhold = 0;
        this.pressedPointerPos = Vector3.zero;
        dragRightToSetManipulateTimeCounter = null;
    }

    /// <summary>
    /// Polled every frame. It waits while the text is empty or while Squad.Instance.CurrentPage
    /// equals 1, and keeps the text for a later frame in that case. Otherwise it expands the table
    /// and selects the first option whose text matches exactly. The choice is recorded as the
    /// latest dropdown unless recording is suppressed.
    /// </summary>
    private void RedirectToDropdownOption()
    {
        if (string.IsNullOrEmpty(redirectToDropdownOptionText))
            return;

        var squadPage = Squad.Instance;
        if (squadPage.CurrentPage == 1)
            return;

        var tableExpandPage = squadPage.TableExpandPage;
        tableExpandPage.ToExpand(true);
        int? newDropdownValue = null;
        var squadTableDropdown = SquadTableDropdown.Instance.Dropdown;
        for (int i = 0; i < squadTableDropdown.options.Count; ++i)
        {
            if (squadTableDropdown.options[i].text != redirectToDropdownOptionText)
                continue;
            newDropdownValue = i;
            break;
        }

        if (newDropdownValue == null)
        {
            Debug.LogWarning("TablePage: unable to redirect to dropdownOption using string: " + redirectToDropdownOptionText + " because it is not available in the drop down options.");
            // An unknown option text is dropped after a warning, so it is not searched for again
            // every frame.
            redirectToDropdownOptionText = null;
            return;
        }

        squadTableDropdown.value = newDropdownValue.Value;
        redirectToDropdownOptionText = null;

        if (!isIgnoreRecordLastestSelectedDropdown)
        {
            lastestSelectedDropdown = newDropdownValue;
        }
    }

    /// <summary>
    /// Applies a queued dropdown index. When the table is expanded, the dropdown is set and the
    /// index is recorded. When it is collapsed, the remembered dropdown is forgotten instead. In
    /// both cases the request is consumed.
    /// </summary>
    private void RedirectToDropdownOptionIndex()
    {
        if (redirectToDropdownOptionIndex == null)
            return;

        if (Squad.Instance.TableExpandPage.IsExpand)
        {
            SquadTableDropdown.Instance.Dropdown.value = redirectToDropdownOptionIndex.Value;

            if (!isIgnoreRecordLastestSelectedDropdown)
            {
                lastestSelectedDropdown = redirectToDropdownOptionIndex.Value;
            }
        }
        else
        {
            lastestSelectedDropdown = null;
        }
        redirectToDropdownOptionIndex = null;
    }
    #endregion

    #region Mono
    void Awake()
    {
        // Set in Awake so PlayerRow code and other scripts can reach this page through Instance
        // during their Start.
        instance = this;
    }

    void Start()
    {
        // Takes the baseline that ReverseFormationSetting restores later.
        CacheOriginalLineup();

        var tableExpand = Squad.Instance.TableExpandPage;
        tableExpand.onIsExpandValueChanged += OnDragIsExpandValueChanged;
    }

    private void OnDragIsExpandValueChanged(bool isExpand)
    {
        // The highlighting depends on whether the table is expanded, because
        // RefreshHighlightPlayers skips the sub-squad highlight while it is expanded.
        RefreshHighlightPlayers();
    }

    void OnEnable()
    {
        // Hand scrolling is allowed only after the tutorial. The content is reset to its origin,
        // and an optimizer rebuild is scheduled because the rows may have changed while the page
        // was hidden.
        tableViewport.GetComponent<ScrollViewNested>().enabled = TutorialManager.Instance.IsTutorialCompleted;
        tableContent.anchoredPosition = Vector3.zero;
        isScrollRectOrderUpdated = true;
    }

    /// <summary>
    /// Leaving the page drops highlights, drag detection, the remembered sort and dropdown, the
    /// tutorial force flag and any pending redirects, so the next visit starts fresh.
    /// </summary>
    void OnDisable()
    {
        UnhilightPlayers();

        isScrollRectOrderUpdated = false;
        isScrollRectSizeUpdated = false;

        StopDetectDragRightToSetManipulate();

        // when user start select setting in certain page. Then go to other page, previous setting will be discard.
        lastestSortButtonType = null;
        lastestSortType = SortType.None;
        lastestSelectedDropdown = null;
        isForceSetManipulateForTutorial = false;
        redirectToDropdownOptionText = null;
        redirectToDropdownOptionIndex = null;
    }

    public void SetScrollTable(float normalizeScroll)
    {
        // Sets the table viewport's scroll view directly, without animation. GotoTop animates a
        // vertical position toward 1 instead.
        tableViewport.GetComponent<ScrollViewNested>().verticalNormalizedPosition = normalizeScroll;
    }

    public string GetTutorialFirstReservePlayerIdFound()
    {
        var squadData = Singleton<UserManager>.Instance.SquadData;

        // Searches in list order, which is creation order and not the on-screen order.
        foreach (var pr in playerRowList)
        {
            UnitLineUp unitLineUp = squadData.GetLineUp(pr.playerData.ID);

            if (unitLineUp.Role == SquadRole.Reserve1)
            {
                return pr.playerData.ID.ToString();
            }
        }

        // When no Reserve1 player exists, the last row in the list is used after a warning.
        Debug.LogWarning("TablePage: unable to find playerRow which is SquadRole.Reserve1. The last playerRow will be used instead.");
        return playerRowList[playerRowList.Count - 1].playerData.ID.ToString();
    }

    // target - type: string - Player id.
    // tag as tutorialHilight
    public void SetTutorialTag(string targetPlayerId, string tag)
    {
        // Exactly the rows whose player id matches get the tag and the tutorial highlight. Every
        // other row is reset to Untagged with its highlight off, so a new call moves the tag.
        foreach (var playerRow in playerRowList)
        {
            if (playerRow.playerData.ID.ToString() == targetPlayerId)
            {
                playerRow.squadPlayerNode.gameObject.tag = tag;
                playerRow.squadPlayerNode.HilightTutorial.enabled = true;
            }
            else
            {
                playerRow.squadPlayerNode.gameObject.tag = "Untagged";
                playerRow.squadPlayerNode.HilightTutorial.enabled = false;
            }
        }
    }

    void ProcessScrollRectoptimizer()
    {
        RectTransform scrollSquadRectTransform = scrollSquadContent.GetComponent<RectTransform>();
        // The layout is rebuilt first so every child rect already has its final size when the
        // optimizer measures it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollSquadRectTransform);

        if (scrollRectOptimizer == null)
        {
            scrollRectOptimizer = new ScrollRectOptimizer(mainContent, 5);
        }

        scrollRectOptimizer.ClearPartitions();
        int childCount = tableContent.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = tableContent.GetChild(i);

            // Only active children that have children of their own are registered with the
            // optimizer.
            if (!child.gameObject.activeSelf || child.childCount == 0)
                continue;

            RectTransform childRectTransform = child.GetComponent<RectTransform>();
            scrollRectOptimizer.AddMember(childRectTransform);
        }

        scrollRectOptimizer.CalculatePartitionsBoundingBox();
    }

    void UpdateShowAndHideFieldContent()
    {
        // Hides the field when the table is stretched to full width and shows it again otherwise.
        // The activeSelf checks avoid calling SetActive on every frame.
        bool isAtMaxWidth = Squad.Instance.TableExpandPage.IsAtMaxWidth();
        if (isAtMaxWidth && this.squadField.gameObject.activeSelf)
        {
            this.squadField.gameObject.SetActive(false);
        }
        else if (!isAtMaxWidth && !this.squadField.gameObject.activeSelf)
        {
            this.squadField.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        // The order matters only in that the optimizer is handled before any input is polled. Each
        // step reads and clears its own state.
        UpdateScrollRectOptimizer();

        UpdateDetectDragRightToSetManipulate();

        UpdateTimeCounterExpandButtonPressed();

        UpdateShowAndHideFieldContent();

        UpdateRedirectToDropdownOption();
    }

    void UpdateScrollRectOptimizer()
    {
        // A full rebuild makes a pending size recalculation in the same frame unnecessary, so both
        // flags are cleared.
        if (isScrollRectOrderUpdated)
        {
            ProcessScrollRectoptimizer();
            isScrollRectOrderUpdated = false;
            isScrollRectSizeUpdated = false;
        }

        if (isScrollRectSizeUpdated && scrollRectOptimizer != null)
        {
            scrollRectOptimizer.CalculatePartitionsBoundingBox();
            isScrollRectSizeUpdated = false;
        }

        // Once bounding boxes exist, members are switched on or off every frame according to what
        // the scroll view can show.
        if (scrollRectOptimizer != null && scrollRectOptimizer.IsPartitionBoundingBoxCalculated)
        {
            scrollRectOptimizer.UpdateSetActiveOrInActiveMembers();
        }
    }

    void UpdateDetectDragRightToSetManipulate()
    {
        if (dragRightToSetManipulateTimeCounter == null)
            return;

        // Detection ends at once if a long press already switched to Manipulate, or if the left
        // button is no longer held.
        if (currentState == State.Manipulate || !Input.GetMouseButton((int)PointerEventData.InputButton.Left))
        {
            StopDetectDragRightToSetManipulate();
            return;
        }

        bool isReachedDragRight = false;

        Vector3 currentPointerPosition = Input.mousePosition;
        Vector3 differentVector3 = currentPointerPosition - pressedPointerPos;

        float offset = Vector3.Distance(pressedPointerPos, currentPointerPosition);
        // The zero check avoids normalizing a zero vector. For a move of (10, 5) pixels the
        // distance is 11.2 and the angle is about 26.6 degrees, so it counts. For a move of (2,
        // 10) pixels the angle is about 78.7 degrees, above 65, so it does not.
        if (differentVector3 != Vector3.zero &&
            offset >= dragRightThreadhold)
        {
            Vector3 normalizedVector3 = differentVector3.normalized;
            float angle = Vector3.Angle(Vector3.right, normalizedVector3);

            if (angle <= angleThreadholdForDragRight)
            {
                isReachedDragRight = true;
            }
        }

        if (isReachedDragRight
            || isForceSetManipulateForTutorial)
        {
            // A long press is forced on the row's LongPressEventTrigger, which runs
            // onLongPressHandler and enters Manipulate. Detection then stops so the long press is
            // forced only once.
            var longPressEvtTrigger = pressedPlayerRow.squadPlayerNode.GetComponent<LongPressEventTrigger>();
            longPressEvtTrigger.ForceLongPressOnce();
            StopDetectDragRightToSetManipulate();
            return;
        }

        float deltaTime = Time.deltaTime;
        // Counts down by frame time. Once the 0.25 seconds are used up, detection stops without a
        // long press.
        float newCounterValue = dragRightToSetManipulateTimeCounter.Value - deltaTime;
        if (newCounterValue <= 0)
        {
            StopDetectDragRightToSetManipulate();
            return;
        }
        this.dragRightToSetManipulateTimeCounter = newCounterValue;
    }

    void UpdateTimeCounterExpandButtonPressed()
    {
        if (timeCounterExpandButtonPressed == null)
            return;

        // Counts only while the button is held, because the counter is null otherwise.
        this.timeCounterExpandButtonPressed += Time.deltaTime;
    }

    void UpdateRedirectToDropdownOption()
    {
        RedirectToDropdownOption();
        RedirectToDropdownOptionIndex();
    }

    // Moved from OnLongPressHandler to a seperated function
    void SelectPlayer(PlayerRow player)
    {
        // The row ID doubles as the list index. The held entity is marked selected and the shirt
        // template shows the player's number.
        selectedPlayerIndex = player.ID;
        if (selectedPlayerIndex > -1)
            playerRowList[selectedPlayerIndex].playerEntity.SelectPlayerEntity();
        else
            Debug.LogError("SelectPlayer - selectedPlayer <= -1");
        ShowTemplate(player.PlayerData);
    }
    #endregion

    #region Player Row Handle
    /// <summary>
    /// Makes playerRowList cover the squad. Missing rows are created and fully wired to input,
    /// existing rows receive the player at the same index, and rows past the squad size are
    /// disabled and marked unused. Listeners are added only when a row is created, so each handler
    /// keeps its row, entity and index for the row's lifetime.
    /// </summary>
    public void UpdatePlayerRow()
    {
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        for (int i = 0; i < squadData.Players.Count; ++i)
        {
            PlayerData pdata = squadData.Players[i];
            if (i > playerRowList.Count - 1)
            {
                // The entity and node are created fresh for a new row. The node goes under the
                // table content without keeping its world position.
                PlayerEntity playerEntity = Instantiate(playerEntityPrefab);
                playerEntity.SetEnableGlow(false);

                var node = Instantiate(squadPlayerNode);
                node.transform.SetParent(tableContent, false);

                PlayerRow player = new PlayerRow(i, pdata, node, playerEntity);
                // A separate copy of the loop variable, so each handler sees its own row index.
                // Lambdas inside a C# for loop otherwise share the single loop variable.
                int index = i;
                var onClickHandler = new UnityEngine.Events.UnityAction(() =>
                {
                    // A tap opens the player popup only when the pointer moved at most 5 pixels,
                    // the state is Normal and the tutorial is completed.
                    float diff = Vector3.Distance(pointerDown, pointerUp);
                    if (diff > CLICK_DISTANCE_THRESHOLD)
                        return;

                    if (CurrentState == State.Manipulate)
                        return;

                    if (!TutorialManager.Instance.IsTutorialCompleted)
                        return;

                    // Cache id, because "index" is the local variable we are referencing in a lambda function.
                    int playerIndex = index;

                    var popup = UIManager.inst.SpawnPopup("PlayerViewPopup");
                    var playerViewPopup = popup.GetComponent<PlayerViewPopup>();
                    playerViewPopup.LoadPlayerData(playerIndex);
                });

                UnityEngine.Events.UnityAction onPointerDownHandler = () =>
                {
                    // The pointer position is stored even in Manipulate, so the click distance
                    // check always compares the latest down and up.
                    pointerDown = Input.mousePosition;

                    if (CurrentState == State.Manipulate)
                        return;

                    // Darkens the row as press feedback and starts the short window in which a
                    // drag to the right becomes a long press.
                    player.SetDarker();
                    playerEntity.SetEnableGlow(false);

                    StartDetectDragRightToSetManipulate(player);
                };

                UnityEngine.Events.UnityAction onPointerUpHandler = () =>
                {
                    pointerUp = Input.mousePosition;

                    if (CurrentState == State.Manipulate)
                        return;

                    // Restores the sub-squad background that pointer down replaced with the darker
                    // one.
                    player.UpdateSubSquadHilight();
                    playerEntity.SetEnableGlow(false);
                };

                UnityEngine.Events.UnityAction onLongPressHandler = () =>
                {
                    if (CurrentState == State.Manipulate)
                        return;

                    // Order matters. SelectPlayer sets selectedPlayerIndex before
                    // ForbidFieldPositions, because CanDropAtPos reads the selected row.
                    SelectPlayer(player);

                    ForbidFieldPositions();
                    SetManipulateState();

                    // when squad is manipulate, do not dragToExpand.
                    Squad.Instance.TableExpandPage.enabled = false;
                };

                UnityEngine.Events.UnityAction onHilightHandler = () =>
                {
                    // Hover feedback exists only in Manipulate, and the row being dragged is never
                    // highlighted as a target.
                    if (CurrentState == State.Normal)
                        return;

                    if (selectedPlayerIndex != index)
                    {
                        // Entities flagged isSpecial keep their glow state untouched on hover.
                        if (!playerEntity.isSpecial)
                            playerEntity.SetEnableGlow(true);
                        player.SetHilight();
                    }
                };

                UnityEngine.Events.UnityAction onUnHilightHandler = () =>
                {
                    if (CurrentState == State.Normal)
                        return;

                    if (selectedPlayerIndex != index)
                    {
                        if (!playerEntity.isSpecial)
                            playerEntity.SetEnableGlow(false);
                        player.UpdateSubSquadHilight();
                    }
                };

                UnityEngine.Events.UnityAction onReleaseHandler = () =>
                {
                    // Ends a long press. It returns to Normal, clears forbidden markers on the
                    // field and shows the entity again for Lineup players, because a long press
                    // started on the field hides it. It also puts down the held entity, allows
                    // drag-expand again once the tutorial is over, and schedules an optimizer
                    // rebuild because the table order may have changed.
                    SetNormalState();
                    player.UpdateSubSquadHilight();

                    playerEntity.SetEnableGlow(false);
                    squadField.FieldArea.SetForbidAllPosition(false);

                    if (player.GetRole() == SquadRole.Lineup)
                        playerEntity.gameObject.SetActive(true);

                    if (selectedPlayerIndex > -1)
                        playerRowList[selectedPlayerIndex].playerEntity.DropPlayerEntity();
                    else
                        Debug.LogError("onReleaseHandler - selectedPlayer <= -1");

                    // after stop pressing longpress, can drag to expand again
                    Squad.Instance.TableExpandPage.enabled = TutorialManager.Instance.IsTutorialCompleted;
                    this.isScrollRectOrderUpdated = true;
                };

                UnityEngine.Events.UnityAction onDropEvetHandler = () =>
                {
                    // The held entity is dropped even outside Manipulate.
                    if (selectedPlayerIndex > -1)
                        playerRowList[selectedPlayerIndex].playerEntity.DropPlayerEntity();

                    if (CurrentState == State.Normal)
                        return;

                    // resign the board
                    if (selectedPlayerIndex != index && selectedPlayerIndex > -1)
                    {
                        // Swaps the held row with this one, then updates first-bowler and keeper
                        // status for both. After the swap the same indices still name the same
                        // rows, with their positions exchanged.
                        SwapPlayerPosition(selectedPlayerIndex, index);
                        CheckSpecialPosition(playerRowList[selectedPlayerIndex].PlayerData);
                        CheckSpecialPosition(playerRowList[index].PlayerData);

                        // if on drop rearrangement player row, then turn on saveSquadPanel to allow to save squad.
                        SaveSquadPanel.ShowPanel();
                    }
                    else if (selectedPlayerIndex == -1)
                    {
                        // With no held row, set through NullifySelectedPlayer, the drop swaps the
                        // sub-squad's current selection with this player.
                        Squad.Instance.SubSquad.SwapCurrentSelectedWithPlayer(player.PlayerData);
                    }

                    player.UpdateSubSquadHilight();
                    playerEntity.SetEnableGlow(false);
                    Squad.Instance.TableExpandPage.enabled = TutorialManager.Instance.IsTutorialCompleted;
                };

                // The node and the field entity feed the same handlers, so dragging from the table
                // or from the field behaves the same.
                player.squadPlayerNode.OnClick.AddListener(onClickHandler);

                player.playerEntity.OnMoveOver.AddListener(onHilightHandler);
                player.playerEntity.OnMoveOut.AddListener(onUnHilightHandler);

                player.squadPlayerNode.OnPointerDown.AddListener(onPointerDownHandler);
                // The entity's OnPress has both the pointer-down and the pointer-up handler added,
                // and they run in the order they were added.
                player.playerEntity.OnPress.AddListener(onPointerDownHandler);

                player.squadPlayerNode.OnPointerUp.AddListener(onPointerUpHandler);
                player.playerEntity.OnPress.AddListener(onPointerUpHandler);

                player.squadPlayerNode.OnDropEvent.AddListener(onDropEvetHandler);
                player.playerEntity.OnDropEvent.AddListener(onDropEvetHandler);

                var longPressEvtTrigger = player.squadPlayerNode.GetComponent<LongPressEventTrigger>();
                longPressEvtTrigger.OnLongPress.AddListener(onLongPressHandler);
                // A long press that starts on the field entity hides that entity, with the shirt
                // template shown in its place, and then runs the shared long-press handler.
                playerEntity.OnLongPress.AddListener(() =>
                {
                    if (CurrentState == State.Manipulate)
                        return;

                    playerEntity.gameObject.SetActive(false);
                    onLongPressHandler();
                });
                longPressEvtTrigger.OnRelease.AddListener(onReleaseHandler);
                playerEntity.OnRelease.AddListener(onReleaseHandler);

                longPressEvtTrigger.OnMoveOut.AddListener(onUnHilightHandler);
                playerEntity.OnMoveOut.AddListener(onUnHilightHandler);

                player.SetUseInList(true);
                playerRowList.Add(player);
            }
            else
            {
                // Reusing a row: assigning the data remaps its views. The row is enabled and
                // marked in use again in case an earlier, smaller squad had disabled it.
                playerRowList[i].PlayerData = pdata;
                playerRowList[i].SetEnable(true);
                playerRowList[i].SetUseInList(true);
            }
        }

        // Surplus rows are kept but hidden and excluded, ready for a larger squad later.
        for (int i = squadData.Players.Count; i < playerRowList.Count; ++i)
        {
            playerRowList[i].SetEnable(false);
            playerRowList[i].SetUseInList(false);
        }
    }

    /// <summary>
    /// Matches by ID, so a newer PlayerData object for the same player replaces the old one and
    /// remaps its views. Nothing happens when no row matches.
    /// </summary>
    public void UpdatePlayerData(PlayerData playerData)
    {
        foreach (var player in playerRowList)
        {
            if (player.PlayerData.ID != playerData.ID)
                continue;
            player.PlayerData = playerData;
            break;
        }
    }

    /// <summary>
    /// Sorts again through the first Position button, which also makes it the current and
    /// remembered sort. Every entity is then placed again on the field.
    /// </summary>
    public void UpdateAllPlayerPosition()
    {
        foreach (var sort in sortingButtonList)
        {
            if (sort.buttontype == SortButtonType.Position)
            {
                HandleSort(sort);
                break;
            }
        }

        foreach (var player in playerRowList)
        {
            player.UpdatePlayerPosition();
        }
    }

    public void InitTable()
    {
        // Runs only once, because a second call would add every listener and the expand button's
        // EventTrigger again.
        if (isInitialized)
        {
            Debug.LogWarning("TablePage: already initialized! Do not call InitTable() again. Fix this problem!");
            return;
        }

        // Dropdown (player view data type)
        //   it should be set before UpdatePlayerRow()
        //   that's caused by ChangeSubTable use selectedPlayer, which is still is the value before that code executed.

        isIgnoreRecordLastestSelectedDropdown = true;
        ChangeSubTable(0);
        isIgnoreRecordLastestSelectedDropdown = false;

        // Table
        UpdatePlayerRow();

        // Get current player
        // Detect to switch player position
        squadField.FieldArea.OnPositionDrop.AddListener(
            (FieldPosition pos, string posID) =>
            {
                // on drop not at manipulate state. Then return immediately
                if (CurrentState == State.Normal)
                    return;

                // Only a valid drop onto an empty position that differs from the player's current
                // one moves the player. Drops onto an occupied position make no change here.
                SquadData squadData = Singleton<UserManager>.Instance.SquadData;
                if (!CanDropAtPos(squadData, posID))
                    return;

                bool isEmptyPosition = true;
                for (int i = 0; i < playerRowList.Count; ++i)
                {
                    if (playerRowList[i].IsUseInList() && playerRowList[i].PlayerData.CurrentLineupPosition == posID)
                    {
                        isEmptyPosition = false;
                    }
                }

                if (posID != CurrentLineupPosition(playerRowList[selectedPlayerIndex].PlayerData)
                    && isEmptyPosition
                   )
                {
                    // Writes the position for the lineup currently shown only, then moves the
                    // entity there and offers saving.
                    CurrentLineupPosition(playerRowList[selectedPlayerIndex].PlayerData, posID);
                    playerRowList[selectedPlayerIndex].UpdatePlayerPosition();

                    // if on drop placeholder position, then turn on saveSquadPanel to allow to save squad.
                    SaveSquadPanel.ShowPanel();
                }
            });

        // modify anchor ( begin enter )
        squadField.FieldArea.OnPositionEnter.AddListener((FieldPosition pos, string posID) =>
            {
                // Marks the hovered field position.
                pos.SetHit(true);
            });

        // modify anchor ( begin exit )
        squadField.FieldArea.OnPositionExit.AddListener((FieldPosition pos, string posID) =>
            {
                pos.SetHit(false);
                // On leaving a position, it is shown as forbidden only while the left button is
                // held and the held player could not be dropped there.
                pos.SetForbidPosition(Input.GetMouseButton((int)PointerEventData.InputButton.Left)
                                      && !CanDropAtPos(Singleton<UserManager>.Instance.SquadData, pos.Position.Name));
            });

        squadField.FieldArea.OnMoveOver.AddListener(() =>
            {
                if (CurrentState == State.Normal)
                    return;
            });

        squadField.FieldArea.OnMoveOut.AddListener(() =>
            {
                if (CurrentState == State.Normal)
                    return;
            });

        // The template must exist before any long press, because ShowTemplate and HideTemplate use
        // it without a null check.
        SetShirtTemplate();

        // The table's own auto-scroll entry starts off, and it is switched on only in Manipulate.
        // The global auto-scroll switch is turned on.
        AutoScrollArea.SetEnable(AutoScrollID.TablePage, false);
        AutoScrollArea.Enable = true;

        SetupSorting();

        // Down and up on the expand button are caught through an EventTrigger added at runtime, so
        // the press length can be measured.
        var expandButtonEventTrigger = expandButton.gameObject.AddComponent<EventTrigger>();
        var expandButtonPresseEventEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        expandButtonPresseEventEntry.callback.AddListener(OnExpandButtonDown);
        expandButtonEventTrigger.triggers.Add(expandButtonPresseEventEntry);

        var expandButtonPointerUpEventEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        expandButtonPointerUpEventEntry.callback.AddListener(OnExpandButtonUp);
        expandButtonEventTrigger.triggers.Add(expandButtonPointerUpEventEntry);

        gameObject.SetActive(true);
        isInitialized = true;
    }

    public void OnExpandButtonDown(BaseEventData baseEventData)
    {
        // Holding the button allows drag-expanding the table, and the press timer starts from
        // zero.
        Squad.Instance.TableExpandPage.isDragExpandLocked = false;
        timeCounterExpandButtonPressed = 0;
    }

    /// <summary>
    /// Pressing the expand button unlocks drag-expand and starts a timer. Releasing locks it again
    /// and, when released within the click time threshold, toggles the expanded state once. The
    /// null check stops a release without a matching press from toggling.
    /// </summary>
    public void OnExpandButtonUp(BaseEventData baseEventData)
    {
        var squadTableExpand = Squad.Instance.TableExpandPage;
        squadTableExpand.isDragExpandLocked = true;

        if (timeCounterExpandButtonPressed == null)
            return;

        bool isExpand = squadTableExpand.IsExpand;
        // A release after 0.1 seconds toggles the expanded state. A release after 0.3 seconds does
        // not, and any change made by dragging stays.
        if (timeCounterExpandButtonPressed.Value <= timeThreadholdDeterminedAsClickExpandButton)
            squadTableExpand.ToExpand(!isExpand);

        timeCounterExpandButtonPressed = null;
    }

    /// <summary>
    /// Decides whether the held player may be dropped on posID, so selectedPlayerIndex must name a
    /// valid row. An occupied position is always allowed. For an empty position it refuses three
    /// cases: a non-Lineup player when eleven players are already in the lineup, moving from a
    /// non-outfield position to an outfield one past the outfielder limit, and moving a player who
    /// currently holds a bowler or keeper position.
    /// </summary>
    private bool CanDropAtPos(SquadData squadData, string posID)
    {

        // should check this one first, else will check wicketkeeper callback twice!!!!
        bool isEmptyPosition = true;
        for (int i = 0; i < playerRowList.Count; ++i)
        {
            if (playerRowList[i].IsUseInList() && playerRowList[i].PlayerData.CurrentLineupPosition == posID)
            {
                isEmptyPosition = false;
            }
        }

        if (!isEmptyPosition)
            return true;

        // Counts only rows in use whose role is Lineup.
        int lineupCount = 0;
        for (int i = 0; i < playerRowList.Count; ++i)
        {
            if (playerRowList[i].IsUseInList() && squadData.GetLineUp(playerRowList[i].PlayerData.ID).Role == SquadRole.Lineup)
            {
                lineupCount += 1;
            }
        }


        // A reserve cannot take a free field slot while the lineup already holds 11 players.
        if (squadData.GetLineUp(playerRowList[selectedPlayerIndex].PlayerData.ID).Role != SquadRole.Lineup && lineupCount == 11)
        {
            return false;
        }


        // Detect OutFielder count
        string currentPosName = CurrentLineupPosition(playerRowList[selectedPlayerIndex].PlayerData);
        DataManager.PositionData currentPos = Singleton<DataManager>.Instance.GetPositionDataByName(currentPosName);
        DataManager.PositionData nextPos = Singleton<DataManager>.Instance.GetPositionDataByName(posID);

        // The limit is 2 outfielders for the powerplay lineup and 5 for the regular one. With 5
        // outfielders already in the regular lineup, moving an infield player to an outfield spot
        // is refused.
        if (nextPos.IsOutField() && !currentPos.IsOutField())
        {
            int outFieldersCount = squadData.OutFieldersCount(Squad.Instance.ShowPowerplayLineup);

            if ((outFieldersCount >= 2 && Squad.Instance.ShowPowerplayLineup)
            || (outFieldersCount >= 5 && !Squad.Instance.ShowPowerplayLineup))
            {
                return false;
            }
        }


        //check wicketkeeper
        // if emtpty and currrent is wicketkeeper
        if ((currentPos.IsBowler()
            || currentPos.IsWicketKeeper())
            && isEmptyPosition
           )
        {
            return false;
        }

        return true;
    }

    private void ForbidFieldPositions()
    {
        // Runs at the start of a long press and marks every field position where the held player
        // cannot be dropped.
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        var fieldPositionList = squadField.FieldArea.AllFieldPositions();
        foreach (var fieldPosition in fieldPositionList)
        {
            fieldPosition.SetForbidPosition(!CanDropAtPos(squadData, fieldPosition.Position.Name));
        }
    }

    public void ResetToDefault()
    {
        // The dropdown is reset under the ignore flag, which ChangeSubTable and the redirect
        // methods check before recording lastestSelectedDropdown.
        isIgnoreRecordLastestSelectedDropdown = true;
        SquadTableDropdown.Instance.Dropdown.value = 0;
        isIgnoreRecordLastestSelectedDropdown = false;

        // see the sorted as default
        ResetCurrentSortingSelection();
        // Clears the button states and sorts by position ascending. It does not set
        // _currentSorting or the remembered sort.
        ChangeSorting(SortButtonType.Position);

        // hide dropdown if exist (not sure if is truely opened)
        SquadTableDropdown.Instance.HideDropdown();

        // squadfield opened true
        this.squadField.ResetToDefault();
    }

    IEnumerator scrollCheckRoutine(bool isLeftSide)
    {
        bool first = true;
        while (true)
        {
            if (Input.touchCount == 0)
            {
                mainContent.horizontal = true;
                yield break;
            }
            else if (mainContent.horizontalNormalizedPosition < 0.001 && !isLeftSide && !first)
            {
                Debug.Log("Center to left");
                isLeftSide = true;
                first = true;
                mainContent.horizontal = false;
                mainContent.horizontalNormalizedPosition = 0;
                yield break;
            }
            else if (mainContent.horizontalNormalizedPosition > -0.001 && isLeftSide && !first)
            {
                Debug.Log("Center to right");
                isLeftSide = false;
                first = true;
                mainContent.horizontal = false;
                mainContent.horizontalNormalizedPosition = 0;
                yield break;
            }

            if (Mathf.Abs(mainContent.horizontalNormalizedPosition) >= 0.001)
            {
                first = false;
            }

            yield return null;
        }
    }

    public void SetManipulateState()
    {
        // Enables the table's auto-scroll area, locks horizontal scrolling, and tells the field
        // and the sub-squad about the new state.
        currentState = State.Manipulate;
        EnableTableScroll(false);
        mainContent.horizontal = false;

        // update squadfield squad state
        this.squadField.UpdateState(currentState);

        // update subsquad
        Squad.Instance.SubSquad.UpdateState(currentState);
    }

    public void SetNormalState()
    {
        // Reverses SetManipulateState and also hides the shirt template through UnselectPlayer.
        currentState = State.Normal;
        EnableTableScroll(true);
        mainContent.horizontal = true;
        UnselectPlayer();

        this.squadField.UpdateState(currentState);

        // update subsquad
        Squad.Instance.SubSquad.UpdateState(currentState);
    }

    #region Hilight/Selection
    /// <summary>
    /// Darkens the rows in use that are in the bowler list, and also the current keeper.
    /// </summary>
    public void HilightPlayersInBowlerList()
    {
        foreach (var player in playerRowList)
        {
            if (player.IsUseInList())
            {
                if (Squad.Instance.SubSquad.IsInBowlerList(player.playerData))
                {
                    player.SetDarker();
                }

                if (player.IsWicketKeeper())
                {
                    player.SetDarker();
                }
            }
        }
    }

    public void HilightPlayersBatmenList()
    {
        foreach (var player in playerRowList)
        {
            // Darkens each row whose player is in the batsmen list.
            if (Squad.Instance.SubSquad.IsInBatmenList(player.playerData))
                player.SetDarker();
        }
    }

    public void HilightSubsquadPlayers()
    {
        // When the batsmen list is on show it takes precedence, and nothing is darkened when
        // neither list is shown.
        if (Squad.Instance.SubSquad.IsShowingBatmenList())
            HilightPlayersBatmenList();
        else if (Squad.Instance.SubSquad.IsShowingBowlersList())
            HilightPlayersInBowlerList();
    }

    public void UnhilightPlayers()
    {
        // Resets every row, used or not, to the default background.
        foreach (var player in playerRowList)
        {
            player.SetDefault();
        }
    }

    #endregion

    private void EnableTableScroll(bool enable)
    {
        // Inverted on purpose: turning table scrolling on turns off the TablePage auto-scroll
        // area, and the other way round. The auto-scroll area is therefore active only in
        // Manipulate.
        AutoScrollArea.SetEnable(AutoScrollID.TablePage, !enable);
    }

    private void UnselectPlayer()
    {
        HideTemplate();
    }

    #region Shirt Template
    public void ShowTemplate(PlayerData playerInfo)
    {
        _ShowTemplate(playerInfo);
    }

    public void HideTemplate()
    {
        _HideTemplate();
    }

    private void _ShowTemplate(PlayerData playerInfo)
    {
        // The template shows the held player's shirt number.
        this._template.PlayerEntity.SetData(playerInfo.ShirtNumber);
        print("_ShowTemplate");
        this._template.Enable();

        // During the tutorial the highlight material is applied unless the entity is already
        // highlighted. After the tutorial any highlight is replaced by the default material.
        if (!TutorialManager.Instance.IsTutorialCompleted)
        {
            if (!_template.PlayerEntity.IsHighlightTutorial())
            {
                _template.PlayerEntity.SetMaterial(highLightMaterial);
            }
        }
        else
        {
            if (_template.PlayerEntity.IsHighlightTutorial())
            {
                _template.PlayerEntity.SetDefaultMaterial();
            }
        }
    }

    private void _HideTemplate()
    {
        this._template.Disable();
    }

    private void SetShirtTemplate()
    {
        // A single template is created here and reused for every long press.
        this._template = Instantiate(shirtTemplatePrefab);
        this._template.Disable();
    }
    #endregion


    #region Swap Player Position
    public void SwapPlayerPosition(int first, int second)
    {
        // Arguments are playerRowList indices, which equal row IDs. Equal indices are refused with
        // a warning.
        if (first == second)
        {
            Debug.LogWarning("TablePage (in Squad page): cannot SwapPlayerPosition using the same playerRow index. Operation cancelled.");
            return;
        }

        var playerRowA = playerRowList[first];
        var playerRowB = playerRowList[second];

        // If either player is the current wicket keeper, the keeper takes the other player's slot
        // in the bowler sub-squad before the swap. This keeps the new keeper out of the bowler list.
        Guid wicketKeeperID = Singleton<UserManager>.Instance.SquadData.CurrentWicketKeeper;
        if (playerRowA.PlayerData.ID == wicketKeeperID)
        {
            TryReplaceInBowlerSubSquad(playerRowB.playerData, playerRowA.playerData);
        }
        else if (playerRowB.PlayerData.ID == wicketKeeperID)
        {
            TryReplaceInBowlerSubSquad(playerRowA.playerData, playerRowB.playerData);
        }

        // The table order is swapped first, then sub-squad membership, lineup positions and roles.
        // After that both entities are placed again and the tutorial receives player_swapped.
        SwapPlayerRow(playerRowA, playerRowB);
        SwapPosition(playerRowA.PlayerData, playerRowB.PlayerData);

        // update
        playerRowA.UpdatePlayerPosition();
        playerRowB.UpdatePlayerPosition();

        TutorialManager.Instance.BroadcastFSMEvent("player_swapped");
    }

    private bool TryReplaceInBowlerSubSquad(PlayerData playerData, PlayerData keeper)
    {
        SubSquadContent subSquad = Squad.Instance.SubSquad;

        SubSquadItem subSquadItem;
        // Only a player who is in the bowler sub-squad is replaced, and the result reports whether
        // a replacement happened.
        bool isFound = subSquad.TryGetBowlerSubSquadItem(playerData.ID, out subSquadItem);
        if (!isFound)
            return false;

        subSquad.SwapBowler(playerData, keeper);
        return true;
    }

    public void SwapPlayerPosition(PlayerData firstPlayer, PlayerData secondPlayer)
    {
        // Refuses the same object. Otherwise it finds each player's row by ID, skipping rows
        // without data, and swaps by index.
        if (firstPlayer == secondPlayer)
        {
            Debug.LogWarning("TablePage (in Squad page): cannot SwapPlayerPosition using the same playerData. Operation cancelled.");
            return;
        }

        int first = -1;
        int second = -1;

        for (int i = 0; i < playerRowList.Count; i++)
        {
            if (playerRowList[i].PlayerData == null)
                continue;
            if (playerRowList[i].PlayerData.ID == firstPlayer.ID)
                first = i;
            else if (playerRowList[i].PlayerData.ID == secondPlayer.ID)
                second = i;
        }

        SwapPlayerPosition(first, second);
    }

    private void SwapPosition(PlayerData firstPlayer, PlayerData secondPlayer)
    {
        //solve swap batmen position.
        if (Squad.Instance.SubSquad.IsInBatmenList(firstPlayer)
            && string.IsNullOrEmpty(CurrentLineupPosition(secondPlayer)))
        {
            Squad.Instance.SubSquad.SwapBatman(firstPlayer, secondPlayer);
        }
        if (Squad.Instance.SubSquad.IsInBatmenList(secondPlayer)
            && string.IsNullOrEmpty(CurrentLineupPosition(firstPlayer)))
        {
            Squad.Instance.SubSquad.SwapBatman(secondPlayer, firstPlayer);
        }


        if (Squad.Instance.SubSquad.IsInBowlerList(firstPlayer)
            && string.IsNullOrEmpty(CurrentLineupPosition(secondPlayer)))
        {
            Squad.Instance.SubSquad.SwapBowler(firstPlayer, secondPlayer);
        }
        if (Squad.Instance.SubSquad.IsInBowlerList(secondPlayer)
            && string.IsNullOrEmpty(CurrentLineupPosition(firstPlayer)))
        {
            Squad.Instance.SubSquad.SwapBowler(secondPlayer, firstPlayer);
        }


        SwapLineupPosition(firstPlayer, secondPlayer);

        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        // Roles are swapped last. For example, a Lineup player swapped with a Reserve1 player who
        // has no position becomes Reserve1, and the reserve becomes Lineup.
        UnitLineUp first = squadData.GetLineUp(firstPlayer.ID);
        UnitLineUp second = squadData.GetLineUp(secondPlayer.ID);
        SquadRole role = first.Role;
        first.Role = second.Role;
        second.Role = role;
    }

    public string CurrentLineupPosition(PlayerData player)
    {
        // Returns the regular or the powerplay position name, following
        // Squad.Instance.ShowPowerplayLineup.
        return Singleton<UserManager>.Instance.SquadData.GetLineUpPosition(
            player.ID, Squad.Instance.ShowPowerplayLineup);
    }

    public void CurrentLineupPosition(PlayerData player, string pos)
    {
        // Writes only the lineup currently shown, and leaves the other lineup unchanged.
        Singleton<UserManager>.Instance.SquadData.SetLineupPosition(
            player.ID, pos, Squad.Instance.ShowPowerplayLineup);
    }

    public void SwapLineupPosition(PlayerData playerA, PlayerData playerB)
    {
        // Swaps the two players' lineup positions. When both have regular and powerplay positions
        // and neither currently holds a bowler or keeper slot, only the shown lineup is swapped.
        // For example, in the powerplay view A with P1 and B with P2 become P2 and P1, and regular
        // positions stay. Otherwise both regular and powerplay positions are exchanged together.
        UnitLineUp unita = Singleton<UserManager>.Instance.SquadData.GetLineUp(playerA.ID);
        UnitLineUp unitb = Singleton<UserManager>.Instance.SquadData.GetLineUp(playerB.ID);

        // A player without a current position gets a fresh PositionData instead of a lookup by an
        // empty name.
        DataManager.PositionData positionDataA = string.IsNullOrEmpty(CurrentLineupPosition(playerA)) ? new DataManager.PositionData() : Singleton<DataManager>.Instance.GetPositionDataByName(CurrentLineupPosition(playerA));
        DataManager.PositionData positionDataB = string.IsNullOrEmpty(CurrentLineupPosition(playerB)) ? new DataManager.PositionData() : Singleton<DataManager>.Instance.GetPositionDataByName(CurrentLineupPosition(playerB));

        // if reginal and powerplay position are not null
        // and they are not itself is keeper or bowler
        if (!string.IsNullOrEmpty(unita.PowerPlayLineUp)
            && !string.IsNullOrEmpty(unita.RegularLineUp)
            && !string.IsNullOrEmpty(unitb.PowerPlayLineUp)
            && !string.IsNullOrEmpty(unitb.RegularLineUp)
            && !positionDataA.IsBowler()
            && !positionDataA.IsWicketKeeper()
            && !positionDataB.IsBowler()
            && !positionDataB.IsWicketKeeper()
            )
        {
            // normal casee
            //here we use CurrentLineupPosition because it will automatically switch to the position according to current sort settings
            string temp = CurrentLineupPosition(playerA);
            // The temporary value keeps A's old position, because A is overwritten before B is
            // set.
            CurrentLineupPosition(playerA, CurrentLineupPosition(playerB));
            CurrentLineupPosition(playerB, temp);
        }
        else
        {
            // keeper, bowler case
            string regTemp = unita.RegularLineUp;
            string powTemp = unita.PowerPlayLineUp;
            unita.RegularLineUp = unitb.RegularLineUp;
            unita.PowerPlayLineUp = unitb.PowerPlayLineUp;
            unitb.RegularLineUp = regTemp;
            unitb.PowerPlayLineUp = powTemp;
        }
    }

    private void SwapPlayerRow(PlayerRow first, PlayerRow second)
    {
        // Only the visual order changes. Row IDs and list order stay the same.
        _SwapPrefabPosition(first.squadPlayerNode.transform, second.squadPlayerNode.transform);
    }

    private void _SwapPrefabPosition(Transform first, Transform second)
    {
        int firstIndex = first.GetSiblingIndex();
        int secondIndex = second.GetSiblingIndex();

        // Swapping indices 2 and 5 gives first at 5 and second at 2. Moving first shifts second
        // down to 4, and second is then moved to 2.
        first.SetSiblingIndex(secondIndex);
        second.SetSiblingIndex(firstIndex);
    }

    private void CacheOriginalLineup()
    {
        // The previous snapshot is discarded, and a new UnitLineUp is built for every current
        // lineup entry.
        originalLineUp.Clear();

        foreach (var original in Singleton<UserManager>.Instance.SquadData.LineUp)
        {
            UnitLineUp unitLineUp = new UnitLineUp();
            unitLineUp.PlayerID = original.PlayerID;
            unitLineUp.Role = original.Role;
            unitLineUp.PowerPlayLineUp = original.PowerPlayLineUp;
            unitLineUp.RegularLineUp = original.RegularLineUp;
            originalLineUp.Add(unitLineUp);
        }
    }

    public void ReverseFormationSetting()
    {
        // Restores role and both positions for each snapshot entry by PlayerID. Players missing
        // from either list are left as they are. Afterwards the page is refreshed, highlights are
        // reapplied, and the last sort is applied again, or position sort when none exists.
        List<UnitLineUp> lineUpList = Singleton<UserManager>.Instance.SquadData.LineUp;

        foreach (var original in originalLineUp)
        {
            foreach (var unitLineUp in lineUpList)
            {
                if (unitLineUp.PlayerID != original.PlayerID)
                    continue;

                unitLineUp.Role = original.Role;
                unitLineUp.PowerPlayLineUp = original.PowerPlayLineUp;
                unitLineUp.RegularLineUp = original.RegularLineUp;
                break;
            }
        }

        Squad.Instance.UpdateSquadPageContent();
        RefreshHighlightPlayers();

        if (_currentSorting == null)
            ChangeSorting(SortButtonType.Position);
        else
            ChangeSorting(_currentSorting.buttontype, _currentSorting.sortType == SortType.Descending);
    }

    public void SaveFormationSetting()
    {
        // The current lineup becomes the new baseline for ReverseFormationSetting.
        CacheOriginalLineup();
    }
    #endregion

    public void RefreshHighlightPlayers()
    {
        // Clears every highlight, then darkens the sub-squad list rows only while the sub-squad is
        // visible and the table is collapsed.
        UnhilightPlayers();

        var subsquad = SubSquadContent.Instance;
        if (subsquad != null
            && subsquad.gameObject.activeInHierarchy
            && !Squad.Instance.TableExpandPage.IsExpand)
            HilightSubsquadPlayers();
    }

    public void ChangeSubTable(int index)
    {
        // The dropdown index goes through the dropdown's mapping to a NodeType. All bars are
        // turned off, exactly one is turned on, and every node switches its displayed page.
        NodeType type = SquadTableDropdown.Instance.Mapping[index];

        generalBar.SetActive(false);
        formBar.SetActive(false);
        contractBar.SetActive(false);
        statBar.SetActive(false);
        fameBar.SetActive(false);

        switch (type)
        {
            case NodeType.General:
                generalBar.SetActive(true);
                break;
            case NodeType.Contract:
                contractBar.SetActive(true);
                break;
            case NodeType.Stats:
                statBar.SetActive(true);
                break;
            case NodeType.Fame:
                fameBar.SetActive(true);
                break;
            default:
                Debug.LogError("TablePage: not supported NodeType: " + type);
                break;
        }

        foreach (var player in playerRowList)
        {
            player.squadPlayerNode.SetShowCurrentPage(type);
        }

        // InitTable and ResetToDefault set the ignore flag, so their changes are not remembered as
        // the user's choice.
        if (!isIgnoreRecordLastestSelectedDropdown)
        {
            lastestSelectedDropdown = index;
        }
    }

    /// <summary>
    /// Buffer reused by every call, so the returned list is the same instance each time and is
    /// overwritten by the next call.
    /// </summary>
    private List<PlayerRowSiblingIndex> _tempSortedRowList;
    private struct PlayerRowSiblingIndex
    {
        public int SiblingIndex;
        public PlayerRow PlayerRow;
    }

    /// <summary>
    /// Insertion sort by sibling index, so rows come out in on-screen order. Equal indices keep
    /// their input order. For sibling indices 3, 1 and 2 the result is 1, 2, 3.
    /// </summary>
    List<PlayerRowSiblingIndex> GetSortedPlayerRowListUsingSiblingIndex(List<PlayerRow> unsortedList)
    {
        if (_tempSortedRowList == null)
        {
            _tempSortedRowList = new List<PlayerRowSiblingIndex>(20);
        }
        _tempSortedRowList.Clear();

        for (int i = 0; i < unsortedList.Count; ++i)
        {
            PlayerRow playerRow = unsortedList[i];
            PlayerRowSiblingIndex playerRowSiblingIndex = new PlayerRowSiblingIndex { SiblingIndex = playerRow.SquadPlayerNodeSiblingIndex, PlayerRow = playerRow };

            if (_tempSortedRowList.Count == 0)
            {
                _tempSortedRowList.Add(playerRowSiblingIndex);
                continue;
            }

            bool isInserted = false;
            for (int j = 0; j < _tempSortedRowList.Count; ++j)
            {
                if (playerRowSiblingIndex.SiblingIndex >= _tempSortedRowList[j].SiblingIndex)
                    continue;

                _tempSortedRowList.Insert(j, playerRowSiblingIndex);
                isInserted = true;
                break;
            }

            if (!isInserted)
                _tempSortedRowList.Add(playerRowSiblingIndex);
        }

        return _tempSortedRowList;
    }

    public void PlayTableAnimation()
    {
        // Scrolls to the top and reveals the rows one by one at the same time.
        GotoTop();
        StartCoroutine(PlayTableAnimationSequence());
    }

    public void GotoTop()
    {
        // iTween calls AnimateGotoTopCallback and OnAnimateGotoTopFinish by name, so renaming
        // either method stops the tween from reaching it. The tween starts from mainContent's
        // position, but the callbacks move scrollSquadContent.
        iTween.ValueTo(
            gameObject,
            iTween.Hash("from", mainContent.verticalNormalizedPosition,
                        "to", 1,
                        "time", 0.15f,
                        "easetype", iTween.EaseType.easeOutCubic,
                        "onupdate", "AnimateGotoTopCallback",
                        "onupdatetarget", gameObject,
                        "oncomplete", "OnAnimateGotoTopFinish",
                        "oncompletetarget", gameObject
            ));
    }

    private void AnimateGotoTopCallback(float n)
    {
        scrollSquadContent.verticalNormalizedPosition = n;
    }

    private void OnAnimateGotoTopFinish()
    {
        scrollSquadContent.verticalNormalizedPosition = 1f;
    }

    public IEnumerator PlayTableAnimationSequence()
    {
        // Takes only the first rows, one per squad player, which UpdatePlayerRow keeps as the rows
        // in use.
        var rowList = playerRowList.GetRange(0, Singleton<UserManager>.Instance.SquadData.Players.Count);

        foreach (var row in rowList)
        {
            row.squadPlayerNode.HideAnimation();
        }

        // Sort buttons are locked during the reveal so the order cannot change halfway. The rows
        // appear in on-screen order, one every 0.06 seconds.
        SetInteractableAllSortingButtons(false);
        var sortedRowList = GetSortedPlayerRowListUsingSiblingIndex(rowList);
        for (int i = 0; i < sortedRowList.Count; ++i)
        {
            yield return new WaitForSeconds(secondWaitForDisplayingTableAnimation);
            sortedRowList[i].PlayerRow.squadPlayerNode.PlayAnimation();
        }
        SetInteractableAllSortingButtons(true);

        // Ends at the top and schedules an optimizer rebuild for the revealed rows.
        mainContent.verticalNormalizedPosition = 1;
        this.isScrollRectOrderUpdated = true;
    }
    #endregion

    #region Sorting
    private void SetupSorting()
    {
        // Runs once from InitTable. Quality buttons are grouped and start descending, and every
        // button reports to HandleSort.
        for (int i = 0; i < sortingButtonList.Count; ++i)
        {
            var sortingButton = sortingButtonList[i];

            if (sortingButton.buttontype == SortButtonType.Quality)
            {
                qualitySorting.Add(sortingButton);
                sortingButton.isDefaultAsDescending = true;
            }

            sortingButton.OnSorting += HandleSort;
        }
    }

    private void SetInteractableAllSortingButtons(bool interactable)
    {
        for (int i = 0; i < sortingButtonList.Count; ++i)
        {

            var sortingButton = sortingButtonList[i];
            var button = sortingButton.Button;
            if (button == null)
            {
                // Falls back to the Button component when the sorting button holds no reference.
                button = sortingButton.GetComponent<Button>();
            }
            button.interactable = interactable;
        }
    }

    private void HandleSort(SortingButton sortButton)
    {
        // Pressing a different button resets the previous one first, so only one button shows a
        // direction.
        if (_currentSorting && _currentSorting != sortButton)
        {
            ResetCurrentSortingSelection();
        }

        if (sortButton.buttontype == SortButtonType.Quality)
        {
            // Every Quality button mirrors the pressed one's direction.
            SetQualitySorting(sortButton.sortType);
        }

        ChangeSorting(sortButton.buttontype, sortButton.sortType == SortType.Descending);

        _currentSorting = sortButton;

        // Remembered so that ShowLastestSorting can restore this sort later.
        lastestSortButtonType = sortButton.buttontype;
        lastestSortType = sortButton.sortType;

        this.isScrollRectOrderUpdated = true;
    }

    public void ShowLastestSorting()
    {
        // Finds the first button of the remembered type, restores its direction and runs
        // HandleSort again.
        if (lastestSortButtonType == null)
            return;
        SortButtonType sortButtonType = lastestSortButtonType.Value;
        foreach (var sortingButton in sortingButtonList)
        {
            if (sortingButton.buttontype != sortButtonType)
                continue;

            if (lastestSortType == SortType.Ascending)
                sortingButton.SetAscending();
            else if (lastestSortType == SortType.Descending)
                sortingButton.SetDescending();
            else
                sortingButton.ResetToNormal();
            HandleSort(sortingButton);

            return;
        }
    }

    public void ShowLatestDropDown()
    {
        // Only queues the index. The next Update applies it, and only while the table is expanded.
        if (lastestSelectedDropdown != null)
        {
            redirectToDropdownOptionIndex = lastestSelectedDropdown.Value;
        }
    }

    private void ResetCurrentSortingSelection()
    {
        if (_currentSorting)
        {
            // Quality buttons are reset as a group, and any other button resets itself.
            if (_currentSorting.buttontype == SortButtonType.Quality)
                SetQualitySorting(SortType.None);
            else
                _currentSorting.ResetToNormal();
        }
        _currentSorting = null;
    }

    private void SetQualitySorting(SortType sortType)
    {
        foreach (var button in qualitySorting)
        {
            switch (sortType)
            {
                case SortType.None:
                    button.ResetToNormal();
                    break;
                case SortType.Ascending:
                    button.SetAscending();
                    break;
                case SortType.Descending:
                    button.SetDescending();
                    break;
                default:
                    // Only None, Ascending and Descending are handled, and any other value throws.
                    throw new ArgumentOutOfRangeException("sortType", sortType, null);
            }
        }
    }

    public void ChangeSorting(SortButtonType type, bool isDescending = false)
    {
        // Sorts a copy of the rows in use and then writes their order back as sibling indices 0 to
        // N-1. List.Sort is not stable, so rows with equal keys may change order between sorts. A
        // type with no case keeps the copy's list order.
        var tempPlayerRowList = playerRowList.GetRange(0, Singleton<UserManager>.Instance.SquadData.Players.Count);
        switch (type)
        {
            case SortButtonType.Position:
                tempPlayerRowList.Sort(PositionCompare);
                break;
            case SortButtonType.Number:
                tempPlayerRowList.Sort(ShirtNumberCompare);
                break;
            case SortButtonType.Name:
                tempPlayerRowList.Sort(NameCompare);
                break;
            case SortButtonType.Role:
                tempPlayerRowList.Sort(RolesCompare);
                break;
            case SortButtonType.Speciality:
                tempPlayerRowList.Sort(SpecialityCompare);
                break;
            case SortButtonType.Condition:
                tempPlayerRowList.Sort(ConditionCompare);
                break;
            case SortButtonType.Age:
                tempPlayerRowList.Sort(AgeCompare);
                break;
            case SortButtonType.Morale:
                tempPlayerRowList.Sort(MoraleCompare);
                break;
            case SortButtonType.Quality:
                tempPlayerRowList.Sort(QualityCompare);
                break;
            case SortButtonType.MatchPlayed:
                tempPlayerRowList.Sort(MatchPlayedCompare);
                break;
            case SortButtonType.Runs:
                tempPlayerRowList.Sort(RunsCompare);
                break;
            case SortButtonType.WicketKeeper:
                tempPlayerRowList.Sort(WicketCompare);
                break;
            case SortButtonType.Batting:
                tempPlayerRowList.Sort(BattingCompare);
                break;
            case SortButtonType.Fielding:
                tempPlayerRowList.Sort(FieldingCompare);
                break;
            case SortButtonType.Physic:
                tempPlayerRowList.Sort(PhysicCompare);
                break;
            case SortButtonType.Years:
                tempPlayerRowList.Sort(YearCompare);
                break;
            case SortButtonType.Wage:
                tempPlayerRowList.Sort(WageCompare);
                break;
            case SortButtonType.Value:
                tempPlayerRowList.Sort(MarketValueCompare);
                break;
            case SortButtonType.PlayerFame:
                tempPlayerRowList.Sort(FameValueCompare);
                break;
            case SortButtonType.PlayerFameChanged:
                tempPlayerRowList.Sort(PlayerFameChangedValueCompare);
                break;
            case SortButtonType.Stat:
                tempPlayerRowList.Sort(StatCompare);
                break;

        }

        // Descending is the ascending result reversed, not a separate comparison.
        if (isDescending)
        {
            tempPlayerRowList.Reverse();
        }

        for (int i = 0; i < tempPlayerRowList.Count; i++)
        {
            SetPlayerRowOrder(tempPlayerRowList[i], i);
        }

        bool showSpacing = type == SortButtonType.Position;
        if (showSpacing)
        {
            // In the ascending position sort the eleven lineup rows come first, so the spacer sits
            // at index 11. Descending with 15 players puts it at 15 - 11 = 4.
            int idx = 11;
            if (isDescending)
                idx = Singleton<UserManager>.Instance.SquadData.Players.Count - idx;
            Spacing[0].SetSiblingIndex(idx);
        }

        foreach (var spacing in Spacing)
        {
            spacing.gameObject.SetActive(showSpacing);
        }
    }

    void SetPlayerRowOrder(PlayerRow row, int order)
    {
        row.squadPlayerNode.transform.SetSiblingIndex(order);
    }

    #region Comparer
    /// <summary>
    /// Orders rows for the position sort. Lineup rows come before other roles, and non-Lineup rows
    /// compare by role value. Within the lineup the keeper comes first, then bowlers, then the
    /// others by the first character of PositionKey and then the number after it. A2 comes before
    /// A10, where a plain string comparison would put A10 first.
    /// </summary>
    private int PositionCompare(PlayerRow x, PlayerRow y)
    {
        SquadRole role1 = Singleton<UserManager>.Instance.SquadData.GetLineUp(x.PlayerData.ID).Role;
        SquadRole role2 = Singleton<UserManager>.Instance.SquadData.GetLineUp(y.PlayerData.ID).Role;

        if (role1 != SquadRole.Lineup)
            return role1.CompareTo(role2);
        else if (role2 != SquadRole.Lineup)
            return -1;
        else if (role1 == SquadRole.Lineup && role2 == SquadRole.Lineup)
        {
            string pos1 = CurrentLineupPosition(x.PlayerData);
            string pos2 = CurrentLineupPosition(y.PlayerData);
            DataManager.PositionData pos1Data = Singleton<DataManager>.Instance.GetPositionDataByName(pos1);
            DataManager.PositionData pos2Data = Singleton<DataManager>.Instance.GetPositionDataByName(pos2);

            if (pos1Data.IsWicketKeeper())
                return pos2Data.IsWicketKeeper() ? 0 : -1;
            else if (pos1Data.IsBowler())
            {
                if (pos2Data.IsBowler())
                    return 0;
                else if (pos2Data.IsWicketKeeper())
                    return 1;
                else
                    return -1;
            }
            else
            {
                if (pos2Data.IsBowler() || pos2Data.IsWicketKeeper())
                    return 1;
                
                string posKey1 = pos1Data.PositionKey;
                string posKey2 = pos2Data.PositionKey;
                int firstAlphabetComparison = posKey1[0].CompareTo(posKey2[0]);

                // The part after the first character must parse as an integer, otherwise int.Parse
                // throws.
                return firstAlphabetComparison == 0 ?
                    int.Parse(posKey1.Substring(1)).CompareTo(int.Parse(posKey2.Substring(1)))
                    : firstAlphabetComparison;
            }
        }
        return -1;
    }

    private int ShirtNumberCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.ShirtNumber.CompareTo(y.PlayerData.ShirtNumber);
    }

    private int NameCompare(PlayerRow x, PlayerRow y)
    {
        // First and last names are joined without a separator and compared in the current culture,
        // ignoring case.
        return String.Compare(String.Format("{0}{1}", x.PlayerData.FirstName, x.PlayerData.LastName)
            , String.Format("{0}{1}", y.PlayerData.FirstName, y.PlayerData.LastName), System.StringComparison.CurrentCultureIgnoreCase);
    }

    private int RolesCompare(PlayerRow x, PlayerRow y)
    {
        // Role, speciality, quality and stat order come from static PlayerData comparers.
        return PlayerData.RoleComparer(x.PlayerData, y.playerData);
    }

    private int SpecialityCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.SpeciailtyComparer(x.playerData, y.playerData);
    }

    private int ConditionCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.ConditionInt.CompareTo(y.PlayerData.ConditionInt);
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

    private int BattingCompare(PlayerRow x, PlayerRow y)
    {
        // Batting, fielding and physical values are read from the node rather than from
        // PlayerData.
        return x.squadPlayerNode.Batting.CompareTo(y.squadPlayerNode.Batting);
    }

    private int FieldingCompare(PlayerRow x, PlayerRow y)
    {
        return x.squadPlayerNode.Fielding.CompareTo(y.squadPlayerNode.Fielding);
    }

    private int PhysicCompare(PlayerRow x, PlayerRow y)
    {
        return x.squadPlayerNode.Physical.CompareTo(y.squadPlayerNode.Physical);
    }

    private int YearCompare(PlayerRow x, PlayerRow y)
    {
        // Sorts by ContractDurationWithAge from PlayerData.
        return x.PlayerData.ContractDurationWithAge.CompareTo(y.PlayerData.ContractDurationWithAge);
    }

    private int WageCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.Wage.CompareTo(y.PlayerData.Wage);
    }

    private int MarketValueCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.MarketValue.CompareTo(y.PlayerData.MarketValue);
    }

    private int FameValueCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.PlayerFame.CompareTo(y.PlayerData.PlayerFame);
    }

    private int PlayerFameChangedValueCompare(PlayerRow x, PlayerRow y)
    {
        return x.PlayerData.PlayerFameChanged.CompareTo(y.PlayerData.PlayerFameChanged);
    }

    private int StatCompare(PlayerRow x, PlayerRow y)
    {
        return PlayerData.StatComparer(x.playerData, y.playerData);
    }
    #endregion
    #endregion
}
