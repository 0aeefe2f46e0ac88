/*
 * Runs the training player picker: one node per squad player, pre-checked from TrainingManager's
 * current selection, sortable by header buttons, and committed back to TrainingManager by the top
 * menu's done button. Each enable rebuilds the table and flags a default sort that Update runs
 * once. Back restores the toggles from TrainingManager without saving. RefreshData rebuilds while
 * keeping checked players, the last sort and the scroll position. The static Instance points at
 * whichever copy last ran Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TrainingSelectPlayerContent : MonoBehaviour {

    #region SERIALIZABLES
    [SerializeField]
    List<SortingButton> sortButtonList;

    [SerializeField]
    RectTransform playerTableContent;
    [SerializeField]
    TrainingSelectPlayerNode playerNode;
    [SerializeField]
    Toggle selectAllToggle;
    [SerializeField]
    ToggleGroup selectedGroup;
    [SerializeField]
    Button finishedButton;
    [SerializeField]
    RectTransform mainPage;
    [SerializeField]
    RectTransform selectPlayerTutorial;
    #endregion

    #region VARIABLES
    RectTransform tutorial;
    List<TrainingSelectPlayerNode> playerNodes = new List<TrainingSelectPlayerNode>();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; it is null whenever no copy is alive.
    /// </summary>
    public static TrainingSelectPlayerContent Instance;

    /// <summary>
    /// Set on enable and consumed by the first Update afterwards, so the default batting sort runs
    /// one frame after the table is rebuilt.
    /// </summary>
    bool isRequiredPreSorting;

    List<PlayerData> playerList = new List<PlayerData>();

    SortingButton[] sortingButtons;
    /// <summary>
    /// Last sort button and direction, kept so RefreshData can reapply them after the rebuild
    /// resets every button.
    /// </summary>
    SortingButton recentSelectedSortButton;
    SortType recentSelectedSortType;

    SortButtonType defaultSortButtonType = SortButtonType.Batting;

    /// <summary>
    /// Scratch list that RefreshData fills and always clears before it returns.
    /// </summary>
    List<Guid> memorizedSelectedPlayers = new List<Guid>();

    #endregion

    #region UNITY FUNCTIONS
    private void Awake() {
        Instance = this;
    }

    private void OnDestroy() {
        Instance = null;
    }

    // Start is called before the first frame update
    void Start() {
        TopMenu.Instance.SetBackTitleText("SELECT PLAYERS");

        selectAllToggle.isOn = false;

        // The serialized button is replaced by the top menu's shared done button; its old
        // listeners are removed so a press runs only this screen's handler.
        finishedButton = TopMenu.Instance.GetTrainingDoneButton();

        finishedButton.onClick.RemoveAllListeners();

        finishedButton.onClick.AddListener(() => {
            OnFinishedSelection();

            gameObject.SetActive(false);
            mainPage.gameObject.SetActive(true);
        });

        SetupSorting();
    }

    /// <summary>
    /// Every visible player toggle gets the state of the select-all toggle; the hidden toggles of
    /// injured players are skipped, so injured players are never selected.
    /// </summary>
    public void SetSelectAllToggle() {
        var playerToggle = playerTableContent.GetComponentsInChildren<Toggle>();

        foreach (var toggle in playerToggle) {
            toggle.isOn = selectAllToggle.isOn;
        }
    }
    #endregion

    #region CUSTOM FUNCTIONS
    void PopulatePlayerTable() {
        // On the first enable this can still be null, because OnEnable runs before Start and
        // SetupSorting.
        if (sortingButtons == null) {
            sortingButtons = GetComponentsInChildren<SortingButton>();
        }

        foreach (SortingButton sortingButton in sortingButtons) {
            sortingButton.ResetToNormal();
        }

        //Destroy all player nodes
        foreach (var node in playerNodes) {
            Destroy(node.gameObject);
        }

        playerNodes.Clear();

        List<PlayerData> players = UserManager.Instance.SquadData.Players;

        foreach (PlayerData p in players) {
            var newNode = AddNewPlayer(p);

            playerNodes.Add(newNode);
        }

        // TrainingManager is pruned first so the count below compares against current squad
        // members only.
        TrainingManager.Instance.RemoveDeletedAndUpdateSquadSelectedPlayers();

        // Checked only when every squad player is selected, e.g. 15 of 15; 14 of 15 leaves it off.
        selectAllToggle.isOn = TrainingManager.Instance.SelectedPlayersCount() == players.Count;

        // Each selected player is matched to its node by ID; setting a toggle on fires its
        // onValueChanged and so OnSelectPlayer.
        foreach (PlayerData p in TrainingManager.Instance.SelectedPlayers()) {
            foreach (var node in playerNodes) {
                if (node.Player.ID != p.ID) { continue; }

                node.selectToggle.isOn = true;
                break;
            }
        }

        // Disabled after the pre-checking above, which had enabled it through OnSelectPlayer; only
        // a later user change enables it again.
        finishedButton.interactable = false;

        GetComponentInChildren<ScrollRect>().ScrollToTop();
    }

    /// <summary>
    /// Returns the first button whose type matches, or null when none does.
    /// </summary>
    SortingButton GetSortingButton(SortButtonType sortType) {
        foreach (SortingButton button in sortingButtons) {
            if (button.buttontype == sortType) {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds a new player node for the player data to the Table Content.
    /// </summary>
    TrainingSelectPlayerNode AddNewPlayer(PlayerData playerData) {
        var node = Instantiate<TrainingSelectPlayerNode>(playerNode);
        // Parented without keeping world position, then position and scale are reset so the prefab
        // lays out inside the table.
        node.transform.SetParent(playerTableContent, false);

        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;

        node.SetPlayerData(playerData);

        // Cleared before the listener is added, so this reset does not enable the done button.
        node.selectToggle.isOn = false;

        node.selectToggle.onValueChanged.AddListener(OnSelectPlayer);

        return node;
    }

    /// <summary>
    /// Lazy sequence in playerNodes order, which is creation order; sorting changes only sibling
    /// indexes, not this list.
    /// </summary>
    public IEnumerable<PlayerData> SelectedPlayers() {
        foreach (var node in playerNodes) {
            if (node.selectToggle.isOn) {
                yield return node.Player;
            }
        }
    }

    /// <summary>
    /// Any toggle change enables the button, whether it was checked or unchecked.
    /// </summary>
    void OnSelectPlayer(bool select) {
        finishedButton.interactable = true;
    }

    void OnFinishedSelection() {

        Debug.Log("finish select players for training");

        // Clearing first makes TrainingManager hold exactly the checked players afterwards.
        TrainingManager.Instance.ClearSelectedPlayers();

        foreach (PlayerData p in SelectedPlayers()) {
            TrainingManager.Instance.SelectPlayer(p);
        }
    }

    void OnTutorialButtonPress() {
        // Only one tutorial instance exists at a time; while it is alive further presses do
        // nothing.
        if (tutorial == null) {
            tutorial = Instantiate(selectPlayerTutorial, UIManager.inst.canvas.GetComponent<Transform>());
            tutorial.gameObject.SetActive(true);
        }
    }

    private void OnEnable() {
        TopMenu.Instance.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);
        PopulatePlayerTable();

        TopMenu.Instance.GetTrainingDoneButton().gameObject.SetActive(true);

        isRequiredPreSorting = true;
        TopMenu.Instance.SetBackTitleText("SELECT PLAYERS");
    }

    private void OnDisable() {
        TopMenu.Instance.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);
        TopMenu.Instance.GetTrainingDoneButton().gameObject.SetActive(false);

        isRequiredPreSorting = false;
    }

    /// <summary>
    /// Unsaved toggle changes are discarded by reading each player's state back from
    /// TrainingManager.
    /// </summary>
    private void OnBackButtonPressed() {
        foreach (var node in playerNodes) {
            node.selectToggle.isOn = TrainingManager.Instance.IsPlayerSelected(node.Player.ID);
        }
        TopMenu.Instance.SetSubtitleMode(false);

        gameObject.SetActive(false);
        mainPage.gameObject.SetActive(true);
    }

    void SetupSorting() {
        sortingButtons = GetComponentsInChildren<SortingButton>();

        foreach (SortingButton button in sortingButtons) {
            // Subscribed once from Start; subscribing again would run SortPlayer twice per press.
            button.OnSorting += new SortingButton.OnSortingCallback(SortPlayer);
        }
    }

    /// <summary>
    /// Copies the players out of the nodes, sorts the copy, then moves each matching node to the
    /// sorted position; for example, if the sort puts player C first, C's node gets sibling index 0
    /// and is drawn at the top.
    /// </summary>
    void SortPlayer(SortingButton sortButton) {

        playerList.Clear();
        foreach (TrainingSelectPlayerNode node in playerNodes) {
            playerList.Add(node.Player);
        }

        PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);

        for (int i = 0; i < playerList.Count; ++i) {
            foreach (var node in playerNodes) {
                if (node.Player.ID != playerList[i].ID) {
                    continue;
                }

                node.transform.SetSiblingIndex(i);

                break;
            }
        }

        if (sortingButtons == null) {
            sortingButtons = GetComponentsInChildren<SortingButton>();
        }

        foreach (SortingButton button in sortingButtons) {
            // Only the pressed button keeps its arrow state; all others return to normal.
            if (button != sortButton) {
                button.ResetToNormal();
            }
        }

        recentSelectedSortButton = sortButton;
        recentSelectedSortType = sortButton.sortType;
    }

    void Update() {
        if (isRequiredPreSorting) {
            // Default sort is by batting, applied once per enable.
            PlayerData.PreSortTable(defaultSortButtonType, sortButtonList, true);
            isRequiredPreSorting = false;
        }
    }

    public void RefreshData(bool maintainSelectedPlayers = true) {
        ScrollRect currentScrollRect = GetComponentInChildren<ScrollRect>();
        // Saved because PopulatePlayerTable scrolls to the top.
        float scrollValue = currentScrollRect.verticalNormalizedPosition;

        if (maintainSelectedPlayers) {
            foreach (var node in playerNodes) {
                if (node.selectToggle.isOn) {
                    memorizedSelectedPlayers.Add(node.Player.ID);
                }
            }
        }

        PopulatePlayerTable();

        SquadData squadData = UserManager.Instance.SquadData;

        if (maintainSelectedPlayers) {
            foreach (var node in playerNodes) {
                // With maintainSelectedPlayers false the memorized list stays empty, so the checks
                // come from TrainingManager as set by the rebuild.
                node.selectToggle.isOn = memorizedSelectedPlayers.Contains(node.Player.ID);
            }
        }

        // IDs no longer in the squad, or without a node, are skipped.
        foreach (Guid memorizedID in memorizedSelectedPlayers) {
            PlayerData memorizedPlayer = squadData.GetPlayerData(memorizedID);

            if (memorizedPlayer == null) {
                continue;
            }

            TrainingSelectPlayerNode playerNode;
            bool success = TryGetSelectedPlayerNode(memorizedID, out playerNode);

            if (!success) {
                continue;
            }

            playerNode.selectToggle.isOn = true;
        }

        memorizedSelectedPlayers.Clear();

        // The rebuild reset every sort button, so the remembered direction is restored on the
        // button before sorting again.
        if (recentSelectedSortButton != null) {
            if (recentSelectedSortType == SortType.Ascending) {
                recentSelectedSortButton.SetAscending();
            }
            else if (recentSelectedSortType == SortType.Descending) {
                recentSelectedSortButton.SetDescending();
            }

            SortPlayer(recentSelectedSortButton);
        }

        currentScrollRect.verticalNormalizedPosition = scrollValue;
    }

    /// <summary>
    /// Linear search by player ID over the current nodes; playerNode is null when nothing matches.
    /// </summary>
    bool TryGetSelectedPlayerNode(Guid id, out TrainingSelectPlayerNode playerNode) {
        for (int i = 0; i < playerNodes.Count; ++i) {
            if (playerNodes[i].Player.ID == id) {
                playerNode = playerNodes[i];
                return true;
            }
        }

        playerNode = null;
        return false;
    }
    #endregion
}
