/*
 * Overview panel listing the selected players and drills before training, with sortable columns
 * and a condition-cost readout. Each time it is enabled, it rebuilds the player rows from
 * TrainingManager and fills the fixed drill slots. It also registers a back-button handler and
 * flags a pre-sort that Update applies on the next frame. Rows call back through
 * IPlayerOverviewCaller when a player popup closes, which rebuilds the table again. mainContent is
 * read while the table is built in OnEnable, so it must be assigned before the panel is first
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.UI.Extensions;

public class TrainingOverviewContent : MonoBehaviour, IPlayerOverviewCaller {

    public TrainingMainContent mainContent;

    // for training condition risk
    [SerializeField] private TextMeshProUGUI conditionDropText;
    [SerializeField] private Button startTrainingButton;
    [SerializeField] private List<TrainingSelectDrillsNode> drillsNodeList;

    [SerializeField] private List<SortingButton> sortButtonList;
    [SerializeField] private RectTransform tableContent;
    [SerializeField] private TrainingOverviewNode playerNode;
    List<TrainingOverviewNode> playerNodes = new List<TrainingOverviewNode>();
    List<PlayerData> playerList = new List<PlayerData>();

    SortButtonType sortButtonType = SortButtonType.Batting;

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the panel's first Start.
    /// </summary>
    static TrainingOverviewContent instance;
    public static TrainingOverviewContent Instance { get { return instance; } }

    /// <summary>
    /// Consumed once by Update, which defers the pre-sort until the rebuilt rows exist.
    /// </summary>
    bool isRequiredPreSorting;

    // Use this for initialization
    void Start() {
        instance = this;

        SetupSorting();

        startTrainingButton.onClick.AddListener(delegate {
            mainContent.StartTrain();
        });

        foreach (TrainingSelectDrillsNode node in drillsNodeList) {
            // Each drill slot's parent button leads back to drill selection through the hub.
            node.transform.parent.GetComponent<Button>().onClick.AddListener(delegate {
                mainContent.ShowSelectDrills();
            });
        }
    }

    void OnDestroy() {
        instance = null;
    }

    void OnEnable() {
        // Paired with the unregister in OnDisable, so the callback is only active while this panel
        // shows.
        TopMenu.Instance.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);

        PopulatePlayerTable();

        TopMenu.Instance.SetBackTitleText("OVERVIEW");

        isRequiredPreSorting = true;
    }

    void OnDisable() {
        TopMenu.Instance.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);

        isRequiredPreSorting = false;
    }

    /// <summary>
    /// Returning to the hub reactivates it, and its OnEnable refreshes counts and hides all panels.
    /// </summary>
    void OnBackButtonPressed() {
        TopMenu.Instance.SetSubtitleMode(false);
        gameObject.SetActive(false);
        mainContent.gameObject.SetActive(true);
    }

    public void OnPlayerOverviewClosed(PlayerData playerData) {
        PopulatePlayerTable();

        // Resort the table to update the UI.
        isRequiredPreSorting = true;
    }

    /// <summary>
    /// Rebuilds from scratch: old rows are destroyed first, and deleted or stale players are pruned
    /// from the selection before reading it.
    /// </summary>
    private void PopulatePlayerTable() {

        foreach (TrainingOverviewNode node in playerNodes) {
            Destroy(node.gameObject);
        } playerNodes.Clear();

        TrainingManager.Instance.RemoveDeletedAndUpdateSquadSelectedPlayers();

        // add selected players and set data
        var selectedPlayers = TrainingManager.Instance.SelectedPlayers();
        // Stays true unless at least one selected player needs no rest packs. With no players
        // selected, the start button therefore stays disabled.
        bool needRest = true;

        foreach (var player in selectedPlayers) {
            TrainingOverviewNode nextPlayerNode = AddNewPlayer(player);
            playerNodes.Add(nextPlayerNode);
        }

        foreach (var player in selectedPlayers) {
            if(TrainingManager.Instance.RestPackRequiredToTrainFromCondition(player.ConditionInt) <= 0) {
                needRest = false;
                break;
            }
        }

        startTrainingButton.interactable = !needRest;

        // add selected drill nodes and data
        SetAvailableDrillNode(TrainingManager.Instance.SelectedDrillsCount());
        var drillsContent = mainContent.SelectDrillsContent;
        var index = 0;
        // Fills slots in order, so the selected drills must not outnumber drillsNodeList, or index
        // runs past the list.
        foreach (string drill in TrainingManager.Instance.SelectedDrills()) {
            var type = drillsContent.GetDrillTypeFromName(drill);
            drillsNodeList[index].SetName(drill);
            drillsNodeList[index].SetType(type);
            var image = drillsContent.GetDrillImageFromName(drill);
            drillsNodeList[index].SetImage(image);
            index++;
        }
        var conditionRequired = drillsContent.GetConditionRequired();
        SetConditionDropPercent(conditionRequired);

        // update 'scroll to top'.. maybe a hack.
        ScrollRectExtensions.ScrollToTop(GetComponentInChildren<ScrollRect>());
        // Passing true also resets sort buttons on inactive objects.
        var sortButtons = GetComponentsInChildren<SortingButton>(true);
        foreach (var button in sortButtons) {
            button.ResetToNormal();
        }

    }

    private void SetupSorting() {
        var sortButtons = GetComponentsInChildren<SortingButton>();
        foreach (var button in sortButtons) {
            button.OnSorting += SortPlayer;
        }
    }

    /// <summary>
    /// Sorts a copy of the rows' players, then moves each row to sibling index i by matching player
    /// IDs. Every other sort button is reset, so only the pressed one shows a direction.
    /// </summary>
    private void SortPlayer(SortingButton sortButton) {
        playerList.Clear();
        foreach (var node in playerNodes) {
            playerList.Add(node.Player);
        }

        PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);

        for (int i = 0; i < playerList.Count; i++) {
            foreach (var node in playerNodes) {
                if (node.Player.ID == playerList[i].ID) {
                    node.transform.SetSiblingIndex(i);
                    break;
                }
            }
        }

        var sortButtons = GetComponentsInChildren<SortingButton>();
        foreach (var button in sortButtons) {
            if(button != sortButton) {
                button.ResetToNormal();
            }
        }
    }

    private TrainingOverviewNode AddNewPlayer(PlayerData playerData) {
        TrainingOverviewNode newNode = Instantiate(playerNode);
        // worldPositionStays is false, so the row takes the table's local layout; position and
        // scale are then reset explicitly.
        newNode.transform.SetParent(tableContent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        newNode.SetPlayerData(playerData, this);
        return newNode;
    }

    void Update() {
        if (isRequiredPreSorting) {
            PlayerData.PreSortTable(sortButtonType, sortButtonList, true);
            isRequiredPreSorting = false;
        }
    }

    /// <summary>
    /// Shows the first amount slots and hides the rest; for example, 2 shows slots 0 and 1.
    /// </summary>
    public void SetAvailableDrillNode(int amount) {
        for (int i = 0; i < drillsNodeList.Count; i++) {
            drillsNodeList[i].gameObject.SetActive(i < amount);
        }
    }

    public void SetConditionDropPercent(float percent) {
        // The "G" format prints the float compactly, so 12.5 becomes "12.5%" and 20 becomes "20%".
        conditionDropText.text = string.Format("{0:G}%", percent);
    }
}
