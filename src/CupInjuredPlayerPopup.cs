/*
 * Lists the lineup players who are still recovering and offers to heal all of them with health
 * packs before a cup match. Each enable rebuilds the table and totals the packs needed, and the
 * sorting buttons reorder the existing rows. Closing a player overview rebuilds the table when
 * that player was released or changed. The treat button runs the healing and then moves on to the
 * cup confirm popup, or moves on directly when nobody is injured; the squad button opens the squad
 * page instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupInjuredPlayerPopup : BasePopup, IPlayerOverviewCaller
{
    [SerializeField] private Button treatButton, squadButton;
    [SerializeField] private RectTransform tableContent;
    [SerializeField] private CupInjuredPlayerNode playerNode;
    [SerializeField] private TextMeshProUGUI healthPacksRequiredText;

    [Header("Text")]
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private TextMeshProUGUI treatText;
    [SerializeField] private TextMeshProUGUI squadText;
    [SerializeField] private TextMeshProUGUI squadButtonText;
    [SerializeField] private TextMeshProUGUI allSetText;

    private List<CupInjuredPlayerNode> playerNodes = new List<CupInjuredPlayerNode>();
    private List<PlayerData> playerList = new List<PlayerData>();
    
    /// <summary>
    /// Filled in Start. Unity calls OnEnable before Start on first activation, so the first table
    /// build can see this field as null.
    /// </summary>
    private SortingButton[]     cachedSortingButton;

    private int healthPackNeed;

    private void Start()
    {
        treatButton.onClick.AddListener(FullyHealPlayersInLineup);
        squadButton.onClick.AddListener(() => {
            TopMenu.Instance.Menu.OpenPage("squad");
            TopMenu.Instance.Menu.HideMainMenu();
            Deactivate();
        });
        SetupSorting();
    }

    private void OnEnable()
    {
        Localize();
        PopulatePlayerTable();
    }

    private void OnDisable()
    {
        if (cachedSortingButton == null || cachedSortingButton.Length == 0)
        {
            Debug.LogWarning($"CupInjuredPlayerPopup: cachedSortingButton is null or empty. Cannot reset sortingButton ascending and decending visual.");
            return;
        }

        foreach (var button in cachedSortingButton)
        {
            button.ResetToNormal();
        }
    }

    public void OnPlayerOverviewClosed(PlayerData playerData)
    {
        var playerInSquad = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerData.ID);

        // No squad entry for this ID means the player has left the squad, so the whole table is
        // rebuilt.
        if (playerInSquad == null)
        {
            // player has been relesed
            PopulatePlayerTable();
            return;
        }

        // refresh player node info if needed
        foreach (var node in playerNodes)
        {
            if (node.Player.ID != playerInSquad.ID)
            {
                continue;
            }

            // Only the matching node is checked. The table is rebuilt when that node's stored data
            // differs from the squad copy; otherwise the method returns without doing anything.
            if (node.Player.IsDetailDataChanged(playerInSquad))
            {
                PopulatePlayerTable();
                return;
            }

            // no data changes, just return
            return;
        }

        // Reached only when no node carries this player's ID.
        Debug.LogWarning($"CupInjuredPlayerPopup: cannot find node for playerId: {playerInSquad.ID} to refresh data that might be changed from playerViewPopup operation.");

    }

    private void PopulatePlayerTable()
    {

        // New rows arrive in lineup order, so every sort arrow is reset to match.
        if (cachedSortingButton != null)
        {
            foreach (var button in cachedSortingButton)
            {
                button.ResetToNormal();
            }
        }

        foreach (var node in playerNodes)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once so
            // that later code sees only the new nodes.
            Destroy(node.gameObject);
        }

        playerNodes.Clear();

        var squadData = Singleton<UserManager>.Instance.SquadData;

        var players = squadData.LineUpPlayers();

        healthPackNeed = 0;

        var injuredPlayers = new List<PlayerData>();

        foreach (var p in players)
        {
            // Players whose RecoveryRemain is zero or less count as fit and get no row.
            if(p.RecoveryRemain <= 0)
            {
                continue;
            }

            var node = AddNewPlayer(p);
            playerNodes.Add(node);

            injuredPlayers.Add(p);

            // Pack costs add up per player. If the settings return 2 and 3 for two injured
            // players, the button reads the uppercased treat text, then sprite 1, then 5.
            healthPackNeed += Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredHealthPackForInjury(p.RecoveryRemain);
        }

        // With nobody injured, the button shows the proceed text instead, and the all-set text is
        // the only status text left enabled.
        string text = injuredPlayers.Count > 0 ? LocalizationManager.Instance.GetText("treat").ToUpper() + " <sprite=1> " + healthPackNeed
            : LocalizationManager.Instance.GetText("proceed");

        healthPacksRequiredText.text = text;

        squadButton.gameObject.SetActive(injuredPlayers.Count > 0);
        squadText.enabled = injuredPlayers.Count > 0;
        treatText.enabled = injuredPlayers.Count > 0;
        allSetText.enabled = injuredPlayers.Count == 0;
    }

     private CupInjuredPlayerNode AddNewPlayer(PlayerData playerData)
    {
        var node = Instantiate(playerNode);
        node.transform.SetParent(tableContent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;

        node.SetPlayerData(playerData);

        return node;
    }

    private void SetupSorting()
    {
        cachedSortingButton = GetComponentsInChildren<SortingButton>();

        foreach( var button in cachedSortingButton)
        {
            button.OnSorting += SortPlayer;
        }
    }

    private void SortPlayer(SortingButton sortButton)
    {
        playerList.Clear();

        foreach (var node in playerNodes)
        {
            playerList.Add(node.Player);
        }

        PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);

        // Each sorted player is matched to its node by ID, and that node is moved to the same
        // sibling index, so the table's order follows the sort.
        for (int i = 0; i < playerList.Count; i++)
        {
            foreach (var node in playerNodes)
            {
                if (node.Player.ID != playerList[i].ID)
                {
                    continue;
                }

                node.transform.SetSiblingIndex(i);
                break;
            }
        }

        // Every other sorting button is reset, so only the pressed one shows a direction.
        var sortingButton = GetComponentsInChildren<SortingButton>();
        foreach (var button in sortingButton)
        {
            if (button == sortButton)
            {
                continue;
            }
                
            button.ResetToNormal();
        }

    }

    private void FullyHealPlayersInLineup()
    {
        // With no injured rows there is nothing to heal, so the popup closes and the cup confirm
        // popup opens right away.
        if (playerNodes.Count > 0)
        {
            StartCoroutine(FullyHealRoutine());
        }
        else
        {
            UIManager.inst.DespawnPopup("CupInjuredPlayerPopup");
            CupMatchesUI.ShowPopup("CupConfirmPopup", 0f);
        }
    }

    private IEnumerator FullyHealRoutine()
    {
        // If the user has fewer packs than needed, TrainingManager handles the shortage and the
        // popup stays open.
        if (healthPackNeed > Singleton<UserManager>.Instance.UserData.healthPacks)
        {
            Singleton<TrainingManager>.Instance.HandleNotEnoughHealthPack();
            yield break;
        }

        Singleton<TrainingManager>.Instance.FullyHealPlayersInLineup();

        // This wait uses real time and ignores Time.timeScale. The routine then polls until
        // TrainingManager is no longer busy, and only after that closes the popup and opens the
        // cup confirm popup.
        yield return new WaitForSecondsRealtime(0.5f);

        yield return new WaitWhile(() => Singleton<TrainingManager>.Instance.IsBusy);

        UIManager.inst.DespawnPopup("CupInjuredPlayerPopup");
        CupMatchesUI.ShowPopup("CupConfirmPopup", 0f);
        TopMenu.Instance.Menu.UpdateNotifications();

    }

    void Localize()
    {
        titleText.text = LocalizationManager.Instance.GetText("injured_players").ToUpper();
        descriptionText.text = LocalizationManager.Instance.GetText("cup_injured_player_info");
        treatText.text = LocalizationManager.Instance.GetText("treat_injured_players");
        squadText.text = LocalizationManager.Instance.GetText("swap_injured_player_out");
        allSetText.text = LocalizationManager.Instance.GetText("you_are_all_set");
        squadButtonText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.squad).ToUpper();
    }
}
