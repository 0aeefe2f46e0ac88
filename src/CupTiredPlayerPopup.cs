/*
 * Before a cup match, lists the line-up players whose condition is below TrainingManager's
 * training threshold and offers two choices: spend rest packs to recover them, or play anyway.
 * Either choice leads to the injured-player popup or the cup confirmation popup. Every OnEnable
 * rebuilds the table and hands the tired players to TrainingManager as its selection; the
 * rest-and-play coroutines consume that selection, and it is cleared on deactivate or when nobody
 * is tired. Sorting buttons found under the popup reorder the node objects. Closing a player
 * overview rebuilds the table if that player's data changed. The static skipTiredPlayer flag
 * records the play-anyway choice.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TMPro;

using UnityEngine.Events;
using UnityEngine.UI;

using Newtonsoft.Json.Linq;

public class CupTiredPlayerPopup : BasePopup, IPlayerOverviewCaller {

    [SerializeField] Button hireButton;
    [SerializeField] Button proceedButton;

    [SerializeField] RectTransform tableContent;
    [SerializeField] TrainingTiredPlayerNode playerNode;
    [SerializeField] TextMeshProUGUI restPackRequiredText;

    [Header("Text")]
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] TextMeshProUGUI descriptionText;
    [SerializeField] TextMeshProUGUI hireText;
    [SerializeField] TextMeshProUGUI proceedText;
    [SerializeField] TextMeshProUGUI proceedButtonText;
    [SerializeField] TextMeshProUGUI allSetText;

    private List<TrainingTiredPlayerNode> playerNodes = new List<TrainingTiredPlayerNode>();
    private SortingButton[] cachedSortingButton;
    private List<PlayerData> playerList = new List<PlayerData>();
    private bool isRequiredDeactivate;
    /// <summary>
    /// Set to true only by the play-anyway button; it is reset to false by OnEnable and by
    /// RecoverPlayers.
    /// </summary>
    public static bool skipTiredPlayer = false;

    void Start () 
    {
        hireButton.onClick.AddListener (RecoverPlayers);
        proceedButton.onClick.AddListener(() =>
        {
            UnityEngine.Debug.Log("Play anyway");
            skipTiredPlayer = true;

            if ( CupMatchesUI.HasInjuredPlayer() )
            {               
                CupMatchesUI.ShowPopup("CupInjuredPlayerPopup");
            }
            else
            {
                CupMatchesUI.ShowPopup("CupConfirmPopup");
            }
        });
        // Start runs after the first OnEnable, so the first PopulatePlayerTable call finds
        // cachedSortingButton still null. That is why it null-checks before resetting the buttons.
        SetupSorting ();
    }

    private void OnEnable()
    {
        Localize();
        PopulatePlayerTable();
        skipTiredPlayer = false;
    }

    private void OnDisable()
    {
        // This warning path is hit when the popup is disabled before Start has cached the buttons.
        if (cachedSortingButton == null || cachedSortingButton.Length == 0)
        {
            Debug.LogWarning("CupTiredPlayerPopup: cachedSortingButton is null or empty. Cannot reset sortingButton ascending and decending visual.");
            return;
        }

        foreach (SortingButton sortButton in cachedSortingButton)
        {
            sortButton.ResetToNormal();
        }
    }

    private void PopulatePlayerTable()
    {
        if (cachedSortingButton != null)
        {
            foreach (SortingButton sortButton in cachedSortingButton)
            {
                sortButton.ResetToNormal();
            }
        }

        // Destroy only removes the objects at the end of the frame, but the list is emptied now,
        // so the new nodes are the only ones tracked.
        foreach (var node in this.playerNodes)
        {
            Destroy(node.gameObject);
        }
        this.playerNodes.Clear();

        var players = Singleton<UserManager>.Instance.SquadData.LineUpPlayers();
        var tiredPlayers = new List<PlayerData>();
        foreach (var player in players)
        {
            // A player is listed only if their condition is strictly below the threshold. With a
            // threshold of 70, a condition of 65 is listed and a condition of 70 is skipped.
            if (player.ConditionInt >= Singleton<TrainingManager>.Instance.ConditionNeededToTrain)
                continue;

            var node = AddNewPlayer(player);
            this.playerNodes.Add(node);
            tiredPlayers.Add(player);
        }

        // This selection is what HasEnoughRestPacksToRestSelectedPlayerForTraining and
        // RestPlayerToTrain act on later.
        Singleton<TrainingManager>.Instance.SelectPlayers(tiredPlayers);

        int numOfRestNeeded = Singleton<TrainingManager>.Instance.RestPacksNeededToTrain(tiredPlayers);
        // With tired players the label is the uppercased "hire" text, a sprite tag and the pack
        // count, for example "HIRE <sprite=4> 3". With none it is the localized "proceed" text.
        string textContent = tiredPlayers.Count > 0 ? Singleton<LocalizationManager>.Instance.GetText("hire").ToUpper() + " <sprite=4> " + numOfRestNeeded : Singleton<LocalizationManager>.Instance.GetText("proceed");
        restPackRequiredText.text = textContent;
        // With nobody tired, the play-anyway button is hidden and the hire button alone moves on,
        // through the else branch in RecoverPlayers.
        proceedButton.gameObject.SetActive(tiredPlayers.Count > 0);
        proceedText.enabled = tiredPlayers.Count > 0;
        hireText.enabled = tiredPlayers.Count > 0;
        allSetText.enabled = tiredPlayers.Count == 0;
        if (tiredPlayers.Count == 0)
        {
            Singleton<TrainingManager>.Instance.ClearSelectedPlayers();
        }
    }

    public void OnPlayerOverviewClosed(PlayerData playerData)
    {
        // Re-reads the player from the squad by ID. A null result means the player is no longer in
        // the squad, so the whole table is rebuilt.
        var playerToUpdate = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerData.ID);
        if (playerToUpdate == null)
        {
            this.PopulatePlayerTable();
            return;
        }

        foreach (var node in this.playerNodes)
        {
            if (node.Player.ID != playerToUpdate.ID)
                continue;

            // Only the first node with a matching ID is compared; if its details are unchanged,
            // nothing is rebuilt.
            if (!node.Player.IsDetailDataChanged(playerToUpdate))
                return;

            this.PopulatePlayerTable();
            return;
        }

        // Reached when no node has the ID, for example when the overview was opened for a player
        // who is not listed here.
        Debug.LogWarning("CupTiredPlayerPopup: cannot find node for playerId: " + playerToUpdate.ID + " to refresh data that might be changed from playerViewPopup operation.");
    }

    public override void Deactivate ()
	{
        base.Deactivate();
        Singleton<TrainingManager>.Instance.ClearSelectedPlayers();
        isRequiredDeactivate = false;
    }

    private TrainingTiredPlayerNode AddNewPlayer(PlayerData playerData)
    {
        // The node is cloned from the serialized template and parented with worldPositionStays
        // false; its local position and scale are then reset so nothing carries over from the
        // template's placement.
        var node = UnityEngine.Object.Instantiate(this.playerNode);
        node.transform.SetParent(tableContent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;
        // Passes this popup, which implements IPlayerOverviewCaller, along with the player data.
        node.SetPlayerData(playerData, this);

        return node;
    }

    private IEnumerator UseRestPacksAndProceed()
    {
        // If there are too few packs, TrainingManager handles the shortfall and the popup stays
        // open unchanged.
        if (!Singleton<TrainingManager>.Instance.HasEnoughRestPacksToRestSelectedPlayerForTraining())
        {
            Singleton<TrainingManager>.Instance.HandleNotEnoughRestPack();
            yield break;
        }

        // The resting runs in its own coroutine; this one ends right after starting it.
        StartCoroutine(RestAndPlayCupRoutine());
        Debug.Log("Proceed after use rest pack");
    }

    private void SetupSorting()
    {
        cachedSortingButton = GetComponentsInChildren<SortingButton>();
        foreach (SortingButton sortButton in cachedSortingButton)
        {
            sortButton.OnSorting += SortPlayer;
        }
    }

    private void SortPlayer(SortingButton sortButton)
    {
        // playerList is a scratch list refilled from the current nodes on every sort. The sorted
        // order is applied by matching each node by ID and setting its sibling index under
        // tableContent.
        this.playerList.Clear();
        foreach (var node in this.playerNodes)
        {
            this.playerList.Add(node.Player);
        }

        PlayerData.SortUserPlayers(this.playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);

        for (int i = 0; i < this.playerList.Count; i++)
        {
            foreach (var node in this.playerNodes)
            {
                if (node.Player.ID != this.playerList[i].ID)
                {
                    continue;
                }

                node.transform.SetSiblingIndex(i);
                break;
            }
        }
        
        //Reset all sort button except the current one
        SortingButton[] sortList = GetComponentsInChildren<SortingButton>();
        foreach( SortingButton btn in sortList)
        {
            if(btn != sortButton)
            {
                btn.ResetToNormal();
            }
        }
    }

    private void RecoverPlayers()
    {
        // playerNodes holds one node per tired player, so a count of zero means nobody needs
        // resting.
        if (playerNodes.Count > 0)
        { 
            skipTiredPlayer = false;
            StartCoroutine(UseRestPacksAndProceed());
        }
        else
        {
            if (CupMatchesUI.HasInjuredPlayer())
            {               
                CupMatchesUI.ShowPopup("CupInjuredPlayerPopup");
            }
            else
            {
                CupMatchesUI.ShowPopup("CupConfirmPopup");
            }
        }            
    }

    private IEnumerator RestAndPlayCupRoutine()
    {
        LoaderPopup.Show();
        Singleton<TrainingManager>.Instance.RestPlayerToTrain();
        // WaitWhile re-checks IsBusy every frame and continues once the rest request has finished.
        yield return new UnityEngine.WaitWhile(() => { return Singleton<TrainingManager>.Instance.IsBusy; });
        Singleton<TrainingManager>.Instance.ClearSelectedPlayers();
        LoaderPopup.Hide();

        // If training is still unavailable after resting, the loader hides, the popup stays open
        // and the table is not rebuilt.
        if(Singleton<TrainingManager>.Instance.TrainingAvailable)
        {
            UIManager.inst.DespawnPopup("CupTiredPlayerPopup");

            if (CupMatchesUI.HasInjuredPlayer())
            {               
                CupMatchesUI.ShowPopup("CupInjuredPlayerPopup");
            }
            else
            {
                CupMatchesUI.ShowPopup("CupConfirmPopup");
            }

            Debug.Log("play cup");
        }
    }

    private void Update()
    {
        if (isRequiredDeactivate)
        {
            this.Deactivate();
            isRequiredDeactivate = false;
        }
    }

    /// <summary>
    /// Runs on every enable, so the texts follow the current language each time the popup opens.
    /// </summary>
    private void Localize()
    {
        titleText.text = Singleton<LocalizationManager>.Instance.GetText( "tired_players").ToUpper();
        descriptionText.text = Singleton<LocalizationManager>.Instance.GetText( "cup_tired_player_info");
        hireText.text = Singleton<LocalizationManager>.Instance.GetText( "recover_tired_players");
        proceedText.text = Singleton<LocalizationManager>.Instance.GetText( "play_anyway");
        allSetText.text = Singleton<LocalizationManager>.Instance.GetText( "you_are_all_set");
        proceedButtonText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.proceed).ToUpper();
    }
}
