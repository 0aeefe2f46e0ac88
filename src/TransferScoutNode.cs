/*
 * Fills one scout-list row from a PlayerData and its transfer record: name, age, flag, quality
 * stars, wage, value, role and spec widgets, and either a token price or the auction group when
 * sold. Clicking the row opens a PlayerViewPopup for the stored player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TransferScoutNode : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI ageText;
    [SerializeField] private Image countryImage;
    [SerializeField] private QualityStarGroup qualityLevel;
    [SerializeField] private TextMeshProUGUI wageText;
    [SerializeField] private TextMeshProUGUI valueText;
    [SerializeField] private RectTransform priceGroup;
    [SerializeField] private RectTransform auctionGroup;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private Button playerButton;

    [SerializeField] private UINodeRole uiRole;
    [SerializeField] private UINodeSpec uiSpec;

    public PlayerData Player;
    public bool Sold;

    /// <summary>
    /// Copied from the transfer record in SetPlayerData and read by the click handler.
    /// </summary>
    private string teamOwner;
    private ClubJerseyData jersey;

    // Trim last name length
    private int trimLastNameIfExceed = 18;

    public void SetPlayerData(PlayerData playerData, bool isSold, TransferPlayerData transferPlayerData)
    {
        this.Player = playerData;
        this.Sold = isSold;
        this.teamOwner = transferPlayerData.ClubName;
        this.jersey = transferPlayerData.Jersey;

        // Player was just set to playerData, so Player.Age and playerData.Age are the same value.
        SetPlayerData(
            playerData.FirstName,
            playerData.LastName,
            Player.Age,
            Player.Nationality,
            playerData.CA,
            playerData.Wage,
            playerData.MarketValue);

        this.uiRole.Set(playerData);
        this.uiSpec.Set(playerData);
        SetupOnSelectPlayer();

        // Sold rows hide the price and show the auction group; unsold rows show TokenPrice.
        if (isSold)
        {
            SetAuction();
        }
        else
        {
            SetPrice(playerData.TokenPrice);
        }
    }

    /// <summary>
    /// Can be called on its own to fill only the text, flag and quality widgets; wage and value are
    /// formatted with FormatNumberToMillions.
    /// </summary>
    public void SetPlayerData(string firstName, string lastName, int age, string nationality, float CA, decimal wage, decimal value)
    {
        // Passes the limit of 18 to PlayerUtils.FormatName along with both names.
        this.nameText.text = PlayerUtils.FormatName(firstName, lastName, trimLastNameIfExceed);
        this.ageText.text = age.ToString();
        this.countryImage.sprite = FlagManager.GetFlag(nationality);
        this.qualityLevel.SetQuality(CA);
        this.wageText.text = wage.FormatNumberToMillions();
        this.valueText.text = value.FormatNumberToMillions();
    }

    /// <summary>
    /// SetPrice and SetAuction each activate one group and deactivate the other, so a reused row
    /// switches between them.
    /// </summary>
    public void SetPrice(int tokenPriceAmount)
    {
        this.priceGroup.gameObject.SetActive(true);
        this.auctionGroup.gameObject.SetActive(false);

        this.priceText.text = tokenPriceAmount.ToString();
    }

    public void SetAuction()
    {
        this.priceGroup.gameObject.SetActive(false);
        this.auctionGroup.gameObject.SetActive(true);
    }
    
    private void SetupOnSelectPlayer()
    {
        // Uses the Button on this object; RemoveAllListeners keeps a reused row from opening
        // several popups per click.
        Button button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        // Reads Player, teamOwner and jersey at click time, so later SetPlayerData calls change
        // what opens; sold players open as not for sale, under their owner.
        button.onClick.AddListener(() =>
        {
            PlayerViewPopup playerView = UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>();
            playerView.LoadPlayerData(
                Player,
                UserManager.Instance.ClubData.ID,
                transferView:true,
                canBuy: !this.Sold,
                jerseyData:jersey, teamName:teamOwner);
        });
    }
}
