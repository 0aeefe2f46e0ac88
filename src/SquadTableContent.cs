/*
 * Lists squad players as one instantiated row each under the table content, sorts the rows by
 * changing their sibling indices, and switches which column group every row shows. Sort buttons
 * call the button-based SortPlayer, which remembers the button so a rebuild or an update can apply
 * it again. The type-based overload gives the default ascending order used on start and after a
 * refresh. ChangeSubTable maps a dropdown index to a tab, shows that header bar and tells each row
 * to match it. A rebuild destroys and recreates all rows, then restores the last sort and page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadTableContent : MonoBehaviour {
    [SerializeField] SquadPlayerNode playerNode;
    [SerializeField] Transform tableContent;
    [SerializeField] List<SortingButton> tableButtonList;
    [SerializeField] GameObject generalBar;
    [SerializeField] GameObject contractBar;
    [SerializeField] GameObject formBar;
    [SerializeField] GameObject statBar;
    [SerializeField] GameObject fameBar;

    private bool isRequiredPreSorting = false;
    private List<SquadPlayerNode> playerNodes = new();
    private List<PlayerData> playerList = new();
    private SortButtonType sortButtonType = SortButtonType.Batting;
    private SortingButton prevSort = null;
    private int prevPage = 0;
    private bool isIgnoreRecordLastestSelectedDropdown = false;
    private int? lastestSelectedDropdown = null;

    /// <summary>
    /// The button pre-sort is not run here; the flag defers it to the next Update.
    /// </summary>
    void Start() {
        SetupSorting();
        SortPlayer(sortButtonType);
        isRequiredPreSorting = true;
    }

    public void ResetPage() {
        prevSort = null;
        prevPage = 0;
        if (SquadTableDropdown.Instance != null) {
            SquadTableDropdown.Instance.Dropdown.value = 0;
        }
    }

    /// <summary>
    /// Expects a row with this player's ID to exist. After the row is updated, the last clicked
    /// sort runs again so the row moves if its sort value changed.
    /// </summary>
    public void UpdatePlayerDetail(PlayerData player) {
        SquadPlayerNode node = playerNodes.Find((item) => item.playerdata.ID == player.ID);
        node.SetData(player);
        if (prevSort != null)
            SortPlayer(prevSort);
    }

    /// <summary>
    /// When no list is given, the table uses the squad data from SquadManager. Every old row is
    /// destroyed rather than reused.
    /// </summary>
    public void PopulatePlayerTable(List<PlayerData> players = null) {
        players ??= SquadManager.ManipulateSquadData.Players;

        foreach (var node in playerNodes) {
            Destroy(node.gameObject);
        }
        playerNodes.Clear();

        foreach (var player in players) {
            var node = AddNewPlayer(player);
            playerNodes.Add(node);
        }

        if (prevSort != null)
            SortPlayer(prevSort);

        ChangeSubTable(prevPage);
    }

    SquadPlayerNode AddNewPlayer(PlayerData player) {
        var squadNode = Instantiate(playerNode);
        squadNode.transform.SetParent(tableContent, false);
        squadNode.transform.localPosition = Vector3.zero;
        squadNode.transform.localScale = Vector3.one;
        squadNode.SetData(player);

        return squadNode;
    }

    /// <summary>
    /// Runs PreSortTable once for each request, then clears the flag.
    /// </summary>
    private void Update() {
        if (isRequiredPreSorting) {
            PlayerData.PreSortTable(sortButtonType, tableButtonList, true);
            isRequiredPreSorting = false;
        }
    }

    /// <summary>
    /// Without a dropdown instance nothing changes, not even the remembered page.
    /// </summary>
    public void ChangeSubTable(int index) {
        if (SquadTableDropdown.Instance == null) {
            return;
        }
        
        prevPage = index;
        var nodeType = SquadTableDropdown.Instance.Mapping[index];

        generalBar.SetActive(false);
        formBar.SetActive(false);
        contractBar.SetActive(false);
        statBar.SetActive(false);
        fameBar.SetActive(false);

        switch (nodeType) {
            case TablePage.NodeType.General: generalBar.SetActive(true); break;
            case TablePage.NodeType.Contract: contractBar.SetActive(true); break;
            case TablePage.NodeType.Stats: statBar.SetActive(true); break;
            case TablePage.NodeType.Fame: fameBar.SetActive(true); break;
            default:
                Debug.LogError("TablePage: not supported NodeType: " + nodeType);
                break;
        }

        foreach (var node in playerNodes) {
            node.SetShowCurrentPage(nodeType);
        }

        // Records the index as the latest selection unless the ignore flag is set.
        if (!isIgnoreRecordLastestSelectedDropdown) {
            lastestSelectedDropdown = index;
        }
    }

    /// <summary>
    /// Shows the loader if it is not already showing, waits until training is no longer busy,
    /// rebuilds the table and hides the loader. When isResetResorting is true, it also resets every
    /// sort button and applies the default sort again.
    /// </summary>
    private IEnumerator WaitAndRefreshPlayerList(bool isResetResorting = true) {
        if (!LoaderPopup.IsShowing()) {
            LoaderPopup.Show();
        }

        // wait until done
        yield return new WaitWhile(() => TrainingManager.Instance.IsBusy);

        // populate data
        PopulatePlayerTable(SquadManager.ManipulateSquadData.Players);

        // done
        LoaderPopup.Hide();

        if (!isResetResorting) {
            yield break;
        }

        // reset sorting
        tableButtonList.ForEach(t => t.ResetToNormal());

        // automate sorting
        SortPlayer(sortButtonType);
        isRequiredPreSorting = true;
    }

    void SetupSorting() {
        foreach (var button in tableButtonList)
            button.OnSorting += SortPlayer;
    }

    /// <summary>
    /// Rows are matched to the sorted list by ID and moved to sibling index i, so the row order
    /// follows the sort. All other sort buttons under this object are reset, so only the clicked
    /// button shows a sort state.
    /// </summary>
    private void SortPlayer(SortingButton sortButton) {
        playerList.Clear();
        foreach (var node in playerNodes)
            playerList.Add(node.playerdata);

        PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);
        for (var i = 0; i < playerList.Count; i++) {
            foreach (var node in playerNodes) {
                if (node.playerdata.ID != playerList[i].ID)
                    continue;

                node.transform.SetSiblingIndex(i);
                break;
            }
        }

        SortingButton[] btn = gameObject.GetComponentsInChildren<SortingButton>();
        foreach (SortingButton child in btn) {
            if (child != sortButton) {
                child.ResetToNormal();
            } 
        }

        prevSort = sortButton;
    }

    /// <summary>
    /// Always sorts ascending. It resets no buttons and does not update prevSort, so a later
    /// rebuild applies the last clicked button again, not this type.
    /// </summary>
    private void SortPlayer(SortButtonType buttontype) {
        sortButtonType = buttontype;
        playerList.Clear();
        foreach (var node in playerNodes)
            playerList.Add(node.playerdata);

        PlayerData.SortUserPlayers(playerList, buttontype, false);
        for (var i = 0; i < playerList.Count; i++) {
            foreach (var node in playerNodes) {
                if (node.playerdata.ID != playerList[i].ID)
                    continue;

                node.transform.SetSiblingIndex(i);
                break;
            }
        }
    }
}
