/*
 * Lists the players selected for training whose condition is below the level training needs, and
 * offers three ways forward: spend rest packs to recover them and train, train without them, or
 * watch a rewarded video to recover them. The table is rebuilt from TrainingManager each time the
 * popup is enabled, while closing a player's overview refreshes only that player's row. Sorting
 * buttons reorder rows by sibling index without rebuilding them. Their direction visuals are reset
 * whenever the table is rebuilt or the popup is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TiredPlayerPopup : BasePopup, IPlayerOverviewCaller {


    [SerializeField]
    private Button hireButton;

    [SerializeField]
    private Button startTrainingButton;
    [SerializeField]
    private Button vdoButton;

    [SerializeField]
    private RectTransform tableContent;

    [SerializeField]
    private TrainingTiredPlayerNode playerNode;

    [SerializeField]
    private Text restPacksRequiredText;

    public TrainingMainContent mainContent;
    /// <summary>
    /// Filled in Start; OnEnable runs before Start on first show, so code that reads it checks for
    /// null.
    /// </summary>
    private SortingButton[] cachedSortingButton;

    [SerializeField]
    private string AdsPlacement = "DefaultRewardedVideo";
    
    /// <summary>
    /// Rows currently shown, in creation order; sorting changes only their sibling order under
    /// tableContent.
    /// </summary>
    private List<TrainingTiredPlayerNode> playerNodes = new List<TrainingTiredPlayerNode>();
    /// <summary>
    /// Scratch list reused by SortPlayer.
    /// </summary>
    private List<PlayerData> playerList = new List<PlayerData>();

    private void Start()
    {
        hireButton.onClick.AddListener(RecoverPlayers);
        // Drops the tired players from the training selection and starts training with the rest.
        startTrainingButton.onClick.AddListener( ()=> {
            Singleton<TrainingManager>.Instance.RemoveTiredPlayers();
            mainContent.StartTrain(true);
            UIManager.inst.DespawnPopup("TiredPlayerPopup");
        });
        vdoButton.onClick.AddListener(OnWatchVideo);

        SetupSorting();
    }

    private void OnEnable()
    {
        PopulatePlayerTable();
    }

    private void OnDisable()
    {
        // Warns and returns when there are no sorting buttons; otherwise each is reset so the
        // popup reopens unsorted.
        if (cachedSortingButton == null || cachedSortingButton.Length == 0)
        {
            Debug.LogWarning("TiredPlayerPopup: cachedSortingButton is null or empty. Cannot reset sortingButton ascending and decending visual.");
            return;
        }
        foreach (var button in cachedSortingButton)
        {
            button.ResetToNormal();
        }
    }

    public void OnPlayerOverviewClosed(PlayerData playerData)
    {
        // The training overview is notified only while it is active in the hierarchy.
        var overviewContent = TrainingOverviewContent.Instance;
        if(overviewContent != null && overviewContent.gameObject.activeInHierarchy)
        {
            overviewContent.OnPlayerOverviewClosed(playerData);
        }

        PlayerData updatePlayerData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerData.ID);
        // A player no longer in the squad cannot be refreshed in place, so the whole table is
        // rebuilt.
        if (updatePlayerData == null)
        {
            PopulatePlayerTable();
            return;
        }

        //Must not reorder the list here.
        for (int i = 0; i < playerNodes.Count; i++)
        {
            TrainingTiredPlayerNode currentNode = playerNodes[i];
            if (currentNode.Player.ID != updatePlayerData.ID)
            {
                continue;
            }

            currentNode.SetPlayerData(updatePlayerData, this);
            return;
        }
        Debug.LogWarning("TiredPlayerPopup: cannot find node for playerId: " + updatePlayerData.ID + " to refresh data that might be changed from playerViewPopup operation.");
        PopulatePlayerTable();
    }

    private void PopulatePlayerTable()
    {
        if(cachedSortingButton != null)
        {
            foreach (var button in cachedSortingButton)
            {
                button.ResetToNormal();
            }
        }

        foreach (var node in playerNodes)
        {
            Destroy(node.gameObject);
        }
        playerNodes.Clear();
        // The selection is pruned and updated before it is read, so removed players never get a
        // row.
        Singleton<TrainingManager>.Instance.RemoveDeletedAndUpdateSquadSelectedPlayers();
        IEnumerable<PlayerData> squadSelectedPlayerList = Singleton<TrainingManager>.Instance.SelectedPlayers();
        
        foreach (var playerData in squadSelectedPlayerList)
        {
            // Players at or above the training threshold are not tired and get no row.
            if (playerData.ConditionInt >= Singleton<TrainingManager>.Instance.ConditionNeededToTrain)
            {
                continue;
            }
            TrainingTiredPlayerNode newPlayerNode = AddNewPlayer(playerData);
            playerNodes.Add(newPlayerNode);
        }

        int restPacksNeeded = Singleton<TrainingManager>.Instance.RestPacksNeededToTrainSelectedPlayers();
        // The video option is offered only when exactly one rest pack is needed.
        vdoButton.gameObject.SetActive(restPacksNeeded == 1);
        //Also used in WatchVideoAndRecoverPlayerRoutine after watching VDO
        UpdateVideoAdsButtonStatus();

        restPacksRequiredText.text = restPacksNeeded.ToString();

        // Training stays enabled while at least one selected player needs no rest pack; with an
        // empty selection the flag stays true and the button is disabled.
        bool allPlayersNeedRest = true;
        foreach (var playerdata in squadSelectedPlayerList)
        {
            if (Singleton<TrainingManager>.Instance.RestPackRequiredToTrainFromCondition(playerdata.ConditionInt) > 0)
            {
                continue;
            }
            allPlayersNeedRest = false;
            break;
        }
        startTrainingButton.interactable = !allPlayersNeedRest;
    }

    private TrainingTiredPlayerNode AddNewPlayer(PlayerData playerData)
    {
        // Cloned from the playerNode template and placed under tableContent with position reset to
        // zero and scale to one.
        TrainingTiredPlayerNode playerNode = Instantiate(this.playerNode);
        playerNode.transform.SetParent(tableContent, false);
        playerNode.transform.localPosition = Vector3.zero;
        playerNode.transform.localScale = Vector3.one;
        playerNode.SetPlayerData(playerData, this);
        return playerNode;
    }

    /// <summary>
    /// Without enough rest packs, TrainingManager handles the shortfall and the popup stays open;
    /// otherwise players rest and train and the popup closes. No yield comes before these calls, so
    /// they run within StartCoroutine.
    /// </summary>
    IEnumerator UseRestPacksAndTrainRoutine()
    {
        bool hasEnoughRestPacks = Singleton<TrainingManager>.Instance.HasEnoughRestPacksToRestSelectedPlayerForTraining();
        if (!hasEnoughRestPacks)
        {
            Singleton<TrainingManager>.Instance.HandleNotEnoughRestPack();
            yield break;
        }

        mainContent.RestAndTrain();
        UIManager.inst.DespawnPopup("TiredPlayerPopup");
    }
    
    private void SetupSorting()
    {
        cachedSortingButton = GetComponentsInChildren<SortingButton>();
        foreach (var button in cachedSortingButton)
        {
            button.OnSorting += SortPlayer;
        }
    }

    private void SortPlayer(SortingButton sortButton)
    {
        // Players are sorted, then each node is moved to the sibling index of its player in the
        // sorted list; playerNodes itself keeps its order.
        playerList.Clear();
        foreach (var player in playerNodes)
        {
            playerList.Add(player.Player);
        }
        PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);

        //index from playerList, the Sortedlist is in order
        //Just have to set sibling the same order
        for (int i = 0; i < playerList.Count; i++)
        {
            foreach (var node in playerNodes)
            {
                if(node.Player.ID != playerList[i].ID)
                {
                    continue;
                }
                node.transform.SetSiblingIndex(i);
                break;
            }
        }
        // Every other sorting button is reset so only the pressed one shows a direction.
        foreach (SortingButton button in GetComponentsInChildren<SortingButton>())
            if (button != sortButton)
                button.ResetToNormal();
    }

    private void RecoverPlayers()
    {
        StartCoroutine(UseRestPacksAndTrainRoutine());
    }

    private void UpdateVideoAdsButtonStatus()
    {
        vdoButton.interactable = VideoAdsManager.Instance.IsVideoRewardsAvailable && VideoAdsManager.Instance.IsPlacementAvailable(AdsPlacement);
    }

    private void OnWatchVideo()
    {
        StartCoroutine(WatchVideoAndRecoverPlayerRoutine());
    }

    IEnumerator WatchVideoAndRecoverPlayerRoutine()
    {
        // An unavailable ad only refreshes the button state.
        if (!VideoAdsManager.Instance.IsVideoRewardsAvailable || !VideoAdsManager.Instance.IsPlacementAvailable(AdsPlacement))
        {
            UpdateVideoAdsButtonStatus();
            yield break;
        }

        // Set by the finish callback; the coroutine waits on it before checking the reward.
        bool adFinished = false;
        bool adsStarted = VideoAdsManager.Instance.ShowVideoAds(AdsPlacement, () => {
            adFinished = true;
        }, null);

        if (!adsStarted)
        {
            UpdateVideoAdsButtonStatus();
            yield break;
        }

        yield return new WaitUntil(() => adFinished);

        // A null reward name ends the routine with only a button refresh; otherwise players are
        // recovered through the same rest pack path as the hire button.
        if (VideoAdsManager.Instance.RewardNameFromLastVideo == null)
        {
            UpdateVideoAdsButtonStatus();
            yield break;
        }

        RecoverPlayers();
        AnalyticManager.Instance.WatchVideoAds(AnalyticManager.AdsRewardsBenefit.ConditionRestore);
    }
}
