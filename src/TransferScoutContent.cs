/*
 * Shows the transfer scout list: on each enable it resets the sort state and requests transfer
 * players, and a coroutine rebuilds one TransferScoutNode per player under tableContent, spreading
 * destroy and instantiate work over frames. isBusy blocks overlapping loads, and the loader flag
 * lets OnDisable hide the popup if a load is cut off. After loading, the sort the user last picked
 * is reapplied; sort buttons call SortPlayer, which reorders row siblings and remembers the choice
 * for the next reload. Outside a league season and outside the tutorial, rows are removed and a
 * preseason panel shows instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TransferScoutContent : MonoBehaviour
{
    [SerializeField] private List<SortingButton> sortButtonList;

    [SerializeField] private RectTransform tableContent;
    [SerializeField] private TransferScoutNode node;
    [SerializeField] private ScrollRect tableScroll;

    [SerializeField] private RectTransform preSeasonContent;
    [SerializeField] private TMPro.TextMeshProUGUI preSeasonContent_text;

    private List<TransferPlayerData> soldPlayers;

    private List<TransferScoutNode> playerNodes = new List<TransferScoutNode>();
    private List<PlayerData> playerList = new List<PlayerData>();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no instance exists.
    /// </summary>
    public static TransferScoutContent Instance;

    [SerializeField] private RectTransform scoutTutorial;
    RectTransform tutorial;

    private bool isBusy;
    public bool IsBusy { get { return isBusy; } }

    /// <summary>
    /// Remembered sort choice, reset on every enable and updated by SortPlayer;
    /// PreSortAfterGetTransferPlayers reapplies it after each load.
    /// </summary>
    private bool isBlueArrowSortButtonShown = false;
    private bool isDecending = false;
    private SortButtonType currentSortButtonType = SortButtonType.TokenPrice;

    /// <summary>
    /// True only while a loader this script showed is up, so OnDisable hides exactly that popup.
    /// </summary>
    private bool isShowingLoaderPopup = false;

    private void OnTutorialButtonPress()
    {
        // Unity's overloaded null check treats a destroyed tutorial as null, so a new one can be
        // spawned on the canvas once the old one is gone, but never a second live copy.
        if (tutorial == null)
        {
            tutorial = Instantiate(scoutTutorial, UIManager.inst.canvas.GetComponent<Transform>());
            tutorial.gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        SetupSorting();
    }

    private void OnEnable()
    {
        // Enable transfer searching after done tutorial
        tableScroll.enabled = TutorialManager.Instance.IsTutorialCompleted;

        isBlueArrowSortButtonShown = false;
        isDecending = false;
        currentSortButtonType = SortButtonType.TokenPrice;

        // Hides old rows until the coroutine reactivates the scroll view after clearing them, so
        // stale players are not shown during the reload.
        if (this.playerNodes.Count > 0)
        {
            this.tableScroll.gameObject.SetActive(false);
        }
        // The preseason panel stays hidden during a league season or the transfer tutorial.
        OpenSeason(IsUserDuringSeason() || TutorialManager.Instance.ShowTutorialTransferList);
        PopulateList(null);
    }

    private bool IsUserDuringSeason()
    {
        var clubData = Singleton<UserManager>.Instance.ClubData;
        // True only with a League entry in Competitives; that entry's value is the competitive id
        // sent in PopulateList.
        return clubData.Competitives != null && clubData.Competitives.ContainsKey(CompetitiveType.League);
    }

    private void ClearBlueArrowSortButton()
    {
        for (int i = 0; i < this.sortButtonList.Count; ++i)
        {
            this.sortButtonList[i].ResetToNormal();
        }
    }

    private void PreSortAfterGetTransferPlayers()
    {
        // Sets the remembered direction on the matching button and reorders rows; the arrow is
        // drawn only after the user has sorted since the last enable, otherwise
        // OperationSortPlayer's reset leaves every button normal.
        var found = PlayerData.TryFindButtonType(this.currentSortButtonType, this.sortButtonList, out var sortButton);
        if (isDecending)
        {
            sortButton.sortType = SortType.Descending;
        }
        else
        {
            sortButton.sortType = SortType.Ascending;
        }
        this.OperationSortPlayer(sortButton);

        if (!isBlueArrowSortButtonShown)
        {
            return;
        }

        if (isDecending)
        {
            sortButton.SetDescending();
        }
        else
        {
            sortButton.SetAscending();
        }
    }

    public void PopulateList(UnityAction onFinished, bool showLoaderPopup = true)
    {
        // Like IsUserDuringSeason, this allows a null Competitives map.
        bool canCreateTransferList =
            IsUserDuringSeason()
            || TutorialManager.Instance.ShowTutorialTransferList;

        // When a load is running or the player is neither in season nor in the tutorial, existing
        // rows are destroyed and the method returns without showing a loader or calling
        // onFinished.
        if (isBusy || !canCreateTransferList)
        {
            foreach (TransferScoutNode player in this.playerNodes)
            {
                Destroy(player.gameObject);
            }

            this.playerNodes.Clear();
            return;
        }

        if (showLoaderPopup)
        {
            LoaderPopup.Show();
            isShowingLoaderPopup = true;
        }

        ClearBlueArrowSortButton();

        // Set before the request and cleared in FinishPopulateList or OnDisable, so a second call
        // in between only clears the rows.
        isBusy = true;

        // Outside a season this point is reached only through the tutorial, which then sends
        // Guid.Empty.
        var competitiveId = IsUserDuringSeason()
            ? Singleton<UserManager>.Instance.ClubData.Competitives[CompetitiveType.League]
            : Guid.Empty;
        
        // The response is handled in a coroutine so the rebuild can be spread over frames.
        NetworkController.Instance.GetTransferPlayers(
            competitiveId
            , TutorialManager.Instance.ShowTutorialTransferList
            , (success, data) =>
                 StartCoroutine(PopulateListAfterGetTransferPlayersCoroutine(onFinished, showLoaderPopup, success, data)));
    }

    private IEnumerator PopulateListAfterGetTransferPlayersCoroutine(UnityAction onFinished, bool showLoaderPopup, bool success, JObject data)
    {
        // Moves all handling to the frame after the response arrives.
        yield return null;

        if (!success || data == null)
        {
            FinishPopulateList(onFinished, showLoaderPopup);
            yield break;

        }

        // Frame budget: a destroy costs 2 and an instantiate 3 against 12 per frame, so six
        // destroys or four instantiates fit in a frame. The score carries from the destroy loop
        // into the instantiate loop: five destroys leave 10, and the first instantiate reaches 13
        // and yields.
        int currentActionScore = 0;
        int maximumActionScorePerFrame = 12;
        int scoreForDestroy = 2;
        int scoreForInstantiate = 3;

        Debug.Log(data);
        var transferPlayers = NetworkResponseHelper.GetData<List<PlayerData>>(NetworkKeys.transferPlayers, data);
        // The tutorial list treats no player as sold.
        soldPlayers = TutorialManager.Instance.ShowTutorialTransferList
            ? new List<TransferPlayerData>()
            : NetworkResponseHelper.GetData<List<TransferPlayerData>>(NetworkKeys.soldPlayers, data);
        
        yield return null;

        foreach (TransferScoutNode player in playerNodes)
        {
            Destroy(player.gameObject);

            currentActionScore += scoreForDestroy;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0;
            }
        }
        // Turns the scroll view back on after OnEnable hid it.
        if (!tableScroll.gameObject.activeSelf) tableScroll.gameObject.SetActive(true);
        playerNodes.Clear();

        if (!TutorialManager.Instance.ShowTutorialTransferList)
        {
            // Outside the tutorial the list goes to PlayerData.SortUserPlayers by token price with
            // the flag true; the tutorial list keeps server order with the first player's price
            // and market value overwritten.
            PlayerData.SortUserPlayers(transferPlayers, SortButtonType.TokenPrice, true);
        }
        else
        {
            transferPlayers[0].TokenPrice = 29;
            transferPlayers[0].MarketValue = (decimal)812.5;
        }

        yield return null;

        // Populate all players
        foreach (PlayerData playerData in transferPlayers)
        {
            // Sold status comes from matching PlayerID in soldPlayers to the player's ID; unsold
            // players get the default TransferPlayerData.
            bool isSold = soldPlayers.Any(p => p.PlayerID == playerData.ID);
            TransferPlayerData dataTransferPlayer = isSold ? soldPlayers.Find(p => p.PlayerID == playerData.ID) : default(TransferPlayerData);
            var newPlayer = AddNewPlayer(playerData, isSold, dataTransferPlayer);
            playerNodes.Add(newPlayer);

            currentActionScore += scoreForInstantiate;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0;
            }
        }

        // Clear tag from prev tutorial object
        foreach(RectTransform child in tableContent){
            child.gameObject.tag = "Untagged";
        }

        // Set tag for tutorial object
        if(tableContent.GetChildCount() > 0){
            // Object.Destroy finishes at the end of a frame and the coroutine has yielded since
            // the destroy loop, so the row tagged ScoutNodeTutorial here is a newly created one.
            tableContent.GetChild(0).gameObject.tag = "ScoutNodeTutorial";
        }

        // onFinished runs before the remembered sort is reapplied one frame later, so at that
        // point rows are still in load order.
        FinishPopulateList(onFinished, showLoaderPopup);

        // The tutorial list is never re-sorted here.
        if (TutorialManager.Instance.ShowTutorialTransferList)
        {
            yield break;
        }

        yield return null;
        PreSortAfterGetTransferPlayers();
    }

    /// <summary>
    /// Ends a list load, loaded or failed: hides the loader it showed, clears isBusy (OnDisable
    /// also clears it when the coroutine is stopped there) and calls onFinished.
    /// </summary>
    private void FinishPopulateList(UnityAction onFinished, bool showLoaderPopup)
    {
        if (showLoaderPopup)
        {
            LoaderPopup.Hide();
            isShowingLoaderPopup = false;
        }
        isBusy = false;

        if (onFinished != null)
        {
            onFinished.Invoke();
        }
    }

    private TransferScoutNode AddNewPlayer(PlayerData playerData, bool isSold, TransferPlayerData transferPlayerData)
    {
        TransferScoutNode transfer = Instantiate(node);
        // Parenting with worldPositionStays false keeps the prefab's local values; position and
        // scale are then set to zero and one.
        transfer.transform.SetParent(tableContent, false);
        transfer.transform.localPosition = Vector3.zero;
        transfer.transform.localScale = Vector3.one;

        transfer.SetPlayerData(playerData, isSold, transferPlayerData);

        return transfer;
    }

    private void SetupSorting()
    {
        SortingButton[] sortingButton = transform.GetComponentsInChildren<SortingButton>();

        foreach (SortingButton button in sortingButton)
        {
            // Subscribes only buttons that are children at Start, and only once, since Start runs
            // once per component.
            button.OnSorting += SortPlayer;
        }
    }

    private void SortPlayer(SortingButton sortButton)
    {
        // Sorts with the sortType the button already holds, then stores type and direction so
        // later reloads keep this order and arrow.
        OperationSortPlayer(sortButton);

        currentSortButtonType = sortButton.buttontype;
        isDecending = sortButton.sortType == SortType.Descending;
        isBlueArrowSortButtonShown = true;
    }

    private void OperationSortPlayer(SortingButton sortButton)
    {
        // Rebuilt from the nodes' current Player values on every sort.
        playerList.Clear();

        foreach (TransferScoutNode players in this.playerNodes)
        {
            playerList.Add(players.Player);
        }

        if (sortButton.buttontype == SortButtonType.TokenPrice)
        {
            // Token price uses CustomTokenPriceComparer, which orders low to high, and the list is
            // reversed when sortType is Ascending; other types go to PlayerData.SortUserPlayers
            // with a descending flag.
            playerList.Sort(CustomTokenPriceComparer);
            if (sortButton.sortType == SortType.Ascending)
            {
                playerList.Reverse();
            }
        }
        else
        {
            PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);
        }

        // Each sorted player's node, found by matching ID, moves to sibling index i, so row order
        // follows playerList; every player scans all nodes.
        for (int i = 0; i < playerList.Count; ++i)
        {
            var player = playerList[i];
            foreach (TransferScoutNode trans in this.playerNodes)
            {
                if (trans.Player.ID != player.ID)
                    continue;
                trans.transform.SetSiblingIndex(i);
                break;
            }
        }

        // Every other child sort button is reset, so only the pressed one keeps its arrow.
        SortingButton[] sortingButton = transform.GetComponentsInChildren<SortingButton>();
        foreach (SortingButton button in sortingButton)
        {
            if (button != sortButton)
            {
                button.ResetToNormal();
            }
        }

        ScrollRect scroll = this.GetComponentInChildren<ScrollRect>();

        // Returns to the first row after reordering.
        scroll.ScrollToTop();
    }

    private void OnDisable()
    {
        // Stopping the coroutine mid-load means onFinished is never called for that load; isBusy
        // and the loader are cleared here so the next enable can load again.
        StopAllCoroutines();
        isBusy = false;
        if (isShowingLoaderPopup)
        {
            LoaderPopup.Hide();
            isShowingLoaderPopup = false;
        }
    }

    /// <summary>
    /// Orders by token price, then by market value on ties. Example: prices 10 and 12 give -1;
    /// equal prices of 10 with market values 5.0 and 7.5 also give -1, so playerA sorts first.
    /// </summary>
    public int CustomTokenPriceComparer(PlayerData playerA, PlayerData playerB)
    {
        // Compare prices first.
        int myTokenPrice = playerA.TokenPrice, otherTokenPrice = playerB.TokenPrice;
        if (myTokenPrice != otherTokenPrice)
        {
            return myTokenPrice.CompareTo(otherTokenPrice);
        }
        else
        {
            // Compare market values.
            decimal myMarketValue = playerA.MarketValue, otherMarketValue = playerB.MarketValue;
            return myMarketValue.CompareTo(otherMarketValue);
        }
    }

    #region Reset Scout Screen

    public void ResetScout()
    {
        // 1 is the top of the vertical scroll range.
        tableScroll.verticalNormalizedPosition = 1f;
    }

    #endregion Reset Scout Screen

    public void OpenSeason(bool start)
    {
        // start true hides the preseason panel; the localized text is set on every call either
        // way.
        preSeasonContent.gameObject.SetActive(!start);
        preSeasonContent_text.text = Singleton<LocalizationManager>.Instance.GetText("preseason_text_transfers");
    }
}
