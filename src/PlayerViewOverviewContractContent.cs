/*
 * Shows a player's contract terms and lets the user sign them. Callers fill the labels through
 * SetPlayerData, SetButtonValue and SetContractContent, and SetButtonValue also caches the costs
 * that the sign button's click handler checks against the user's balances. A click that passes
 * those checks and the squad-size check shows the loader and requests the purchase. The reply
 * either reports the failure or closes the view and opens the signed popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewOverviewContractContent : MonoBehaviour
{
    [SerializeField]
    private Text marketValueText;
    [SerializeField]
    private Text seasonWageText;
    [SerializeField]
    private Button signButton;
    [SerializeField]
    private Text tokenValueText;
    [SerializeField]
    private Text cashValueText;
    [SerializeField]
    private RectTransform squadFullTextGroup;
    [SerializeField]
    private Text descriptionText;

    /// <summary>
    /// Costs are cached by SetButtonValue and read by HasEnoughCashAndTokens; until that call they
    /// stay zero.
    /// </summary>
    private int tokenCost;
    private decimal cashCost;

    public PlayerViewPopup playerViewPopup;

    public PlayerViewOverviewContractContent() { }

    /// <summary>
    /// A sold player loses the sign button and gets the already-signed text.
    /// </summary>
    public void SetContractContent(bool isSold)
    {
        signButton.gameObject.SetActive(!isSold);
        descriptionText.text = isSold ? "This player has already been signed." : "You may pay the designated price to sign a contract this player";
    }

    void Start()
    {
        // Balances are checked before squad space, so a user short on funds sees a shop popup even
        // when the squad is full.
        signButton.onClick.AddListener(() =>
        {
            if (!HasEnoughCashAndTokens())
                return;

            if(Singleton<UserManager>.Instance.SquadData.IsFull)
            {
                SetEnabledSquadFullText();
                return;
            }

            var playerData = playerViewPopup.GetPlayerData();
            LoaderPopup.Show();
            PlayerData.BuyPlayer(playerData.ID, success =>
            {
                // On failure the loader is hidden only once the list reload finishes, and the view
                // is closed if it is still open.
                if (!success)
                {
                    // The player was already bought
                    TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.already_purchased));
                    TopMenu.Instance.Menu.PlayShowBackDropPopup();
                    TransferScoutContent.Instance.PopulateList(() =>
                    {
                        LoaderPopup.Hide();
                    }, false);

                    if (playerViewPopup != null && playerViewPopup.isActiveAndEnabled)
                        UIManager.inst.DespawnPopup("PlayerViewPopup");

                    return;
                }

                // On success the view closes first; the signed popup opens inside the reload
                // callback, after the loader hides.
                UIManager.inst.DespawnPopup("PlayerViewPopup");

                if(TransferScoutContent.Instance != null)
                    TransferScoutContent.Instance.PopulateList(() =>
                    {
                        LoaderPopup.Hide();

                        var playerSignedPopup = (PlayerSignedPopup)UIManager.inst.SpawnPopup("PlayerSignedPopup");
                        playerSignedPopup.SetPlayerData(playerData);
                    }, false);
            });
            // These calls sit outside the purchase callback, so they are reached whether the
            // purchase succeeds or fails.
            LocalNotificationManager.Instance.SchedulePlayerContractExpire();
            AnalyticManager.Instance.SignPlayer(playerData);
        });
    } // Start

    private void OnDisable()
    {
        // Stopping coroutines here keeps a pending hide from running after disable, and the group
        // starts hidden when re-enabled.
        squadFullTextGroup.gameObject.SetActive(false);
        this.StopAllCoroutines();
    } // OnDisable

    public void SetPlayerData(decimal marketValue, decimal seasonWage)
    {
        marketValueText.text = marketValue.FormatNumberToMillions(false);
        seasonWageText.text = seasonWage.FormatNumberToMillions(false);
    } // SetPlayerData

    public void SetEnabledSquadFullText()
    {
        this.StartCoroutine(playSquadFullAnimation());    
    } // SetEnabledSquadFullText

    /// <summary>
    /// Each tap starts its own coroutine, and the earliest one hides the group. Taps at 0 s and 1 s
    /// leave the text visible until 1.5 s, not 2.5 s.
    /// </summary>
    private IEnumerator playSquadFullAnimation()
    {
        squadFullTextGroup.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        squadFullTextGroup.gameObject.SetActive(false);

    } // playSquadFullAnimation

    public void SetButtonValue(int tokenValue, decimal cashValue)
    {
        tokenCost = tokenValue;
        cashCost = cashValue;

        tokenValueText.text = tokenValue.ToString();
        cashValueText.text = cashValue.FormatNumberToMillions(false);
    } // SetButtonValue

    bool HasEnoughCashAndTokens()
    {
        // During the transfer-list tutorial both balance checks are skipped.
        if (TutorialManager.Instance.ShowTutorialTransferList)
            return true;   

        // Tokens are checked before cash, so a user short on both sees only the token pack popup.
        if(Singleton<UserManager>.Instance.UserData.goldCoin < tokenCost)
        {
            var packPopup = (TokenPackPopup)UIManager.inst.SpawnPopup("TokenPackPopup");
            packPopup.ShowWarningGroup();

            return false;
        }

        if(Singleton<UserManager>.Instance.UserData.money < cashCost)
        {
            var packPopup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
            packPopup.SetStartTab(ItemPackPopup.ItemPackType.Cash);
            packPopup.ShowWarningGroup();

            return false;
        }

        return true;
    } // HasEnoughCashAndTokens
} // PlayerViewOverviewContractContent
