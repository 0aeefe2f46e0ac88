/*
 * Lets the player review and change the win bonus and ticket price stored for league, champions
 * league and friendly matches, one competition at a time. Enabling the panel selects the league
 * tab and calls SetSwitchContent, which loads that competition's stored values through SetData and
 * rebinds the step, cancel and confirm buttons to it through SetButtonSetting. The four step
 * buttons move working copies away from the stored defaults, and checkButton shows the
 * cancel/confirm group only while the copies differ. Confirm passes the copies to Save, which
 * writes them into ClubData, sends them over the network and restores the old values if the
 * request fails.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;

public class FinanceTicketBonusContent : MonoBehaviour {

    [SerializeField] private Toggle leagueTab;
    [SerializeField] private Toggle championsLeagueTab;
    [SerializeField] private Toggle friendlyTab;
    [SerializeField] private RectTransform buttonGroup;

    [SerializeField] private Image leagueIcon;
    [SerializeField] private Image championLeagueIcon;
    [SerializeField] private Image friendlyIcon;

    [SerializeField] private TextMeshProUGUI titlePreviewText;
    [SerializeField] private TextMeshProUGUI winBonusDetailText;
    [SerializeField] private TextMeshProUGUI ticketPriceDetailText;
    [SerializeField] private TextMeshProUGUI winBonusPreviewText;
    [SerializeField] private TextMeshProUGUI ticketPricePreviewText;
    [SerializeField] private TextMeshProUGUI stadiumNameText;
    [SerializeField] private TextMeshProUGUI locationText;
    [SerializeField] private TextMeshProUGUI tabLeagueText;
    [SerializeField] private TextMeshProUGUI tabChampionLeagueText;
    [SerializeField] private TextMeshProUGUI tabFriendlyText;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button decreaseWinBonus;
    [SerializeField] private Button increaseWinBonus;
    [SerializeField] private Button decreaseTicketPrice;
    [SerializeField] private Button increaseTicketPrice;

    [SerializeField] private Color titleLeagueColor;
    [SerializeField] private Color titleChampionLeagueColor;
    [SerializeField] private Color titleFriendlyLeague;
    [SerializeField] private Color tabEnableColor;
    [SerializeField] private Color tabDisableColor;
    [SerializeField] private Material grayScale;

    /// <summary>
    /// Working values changed by the step buttons; every SetData call resets them to the defaults,
    /// so cancel and a successful save both discard pending edits.
    /// </summary>
    private int newWinBonus;
    private int newTicketPrices;
    /// <summary>
    /// Stored values for the shown competition, read in SetData; checkButton compares the working
    /// values against these to decide whether cancel/confirm appear.
    /// </summary>
    private int defaultWinBonus;
    private int defaultTicketPrices;

    /// <summary>
    /// Forces the league tab on before loading, so the panel reopens on league whichever tab was
    /// left selected.
    /// </summary>
    private void OnEnable() {
        leagueTab.isOn = true;
        championsLeagueTab.isOn = false;
        friendlyTab.isOn = false;
        SetSwitchContent();
    }

    /// <summary>
    /// Shows the stored bonus and price as both the editable detail and the preview; the win bonus
    /// goes through DataManager.GetWinBonusValue before formatting, so the text is that lookup's
    /// result rather than the stored step. Hiding buttonGroup first and calling checkButton last
    /// leaves cancel/confirm hidden, because the working values now equal the defaults.
    /// </summary>
    public void SetData(FinanceTicketBonusType type) {
        ClubData clubData = UserManager.Instance.ClubData;
        buttonGroup.gameObject.SetActive(false);
        stadiumNameText.text = clubData.StadiumName;
        locationText.text = string.Format("{0}, {1}", clubData.City, Util.NationUtil.Instance.FindNation(clubData.Country));

        // A type outside these three cases leaves the defaults from the previous call in place.
        switch (type) {
            case FinanceTicketBonusType.League:
                defaultWinBonus = clubData.WinBonus[CompetitiveType.League];
                defaultTicketPrices = clubData.TicketPrice[CompetitiveType.League];
            break;
            case FinanceTicketBonusType.ChampionsLeague:
                defaultWinBonus = clubData.WinBonus[CompetitiveType.ChampionLeague];
                defaultTicketPrices = clubData.TicketPrice[CompetitiveType.ChampionLeague];
            break;
            case FinanceTicketBonusType.Friendly:
                defaultWinBonus = clubData.WinBonus[CompetitiveType.Friendly];
                defaultTicketPrices = clubData.TicketPrice[CompetitiveType.Friendly];
            break;
       }

        newWinBonus = defaultWinBonus;
        newTicketPrices = defaultTicketPrices;
        winBonusDetailText.text = DataManager.Instance.GetWinBonusValue(newWinBonus).FormatNumberToMillions();
        ticketPriceDetailText.text = newTicketPrices.ToString();
        winBonusPreviewText.text = DataManager.Instance.GetWinBonusValue(defaultWinBonus).FormatNumberToMillions();
        ticketPricePreviewText.text = defaultTicketPrices.ToString();
        checkButton();
    }

    /// <summary>
    /// Runs on enable and on each tab toggle's change; if no tab is on, nothing is reloaded and the
    /// previous values and listeners remain.
    /// </summary>
    public void SetSwitchContent() {
        // Each tab's icon and label colour follow its own toggle, so they update even when no tab
        // is on.
        leagueIcon.gameObject.SetActive(leagueTab.isOn);
        tabLeagueText.color = leagueTab.isOn ? tabEnableColor : tabDisableColor ;
        championLeagueIcon.gameObject.SetActive(championsLeagueTab.isOn);
        tabChampionLeagueText.color = championsLeagueTab.isOn ? tabEnableColor : tabDisableColor ; 
        friendlyIcon.gameObject.SetActive(friendlyTab.isOn);
        tabFriendlyText.color = friendlyTab.isOn ? tabEnableColor : tabDisableColor ; 

        // Only the first tab found on is loaded, checked in league, champions league, friendly
        // order.
        if (leagueTab.isOn) {
            titlePreviewText.text = "League";
            titlePreviewText.color = titleLeagueColor;
            SetData(FinanceTicketBonusType.League);
            SetButtonSetting(FinanceTicketBonusType.League);
        } else if (championsLeagueTab.isOn) {
            titlePreviewText.text = "Champions League";
            titlePreviewText.color = titleChampionLeagueColor;
            SetData(FinanceTicketBonusType.ChampionsLeague);
            SetButtonSetting(FinanceTicketBonusType.ChampionsLeague);
        } else if (friendlyTab.isOn) {
            titlePreviewText.text = "Friendly";
            titlePreviewText.color = titleFriendlyLeague;
            SetData(FinanceTicketBonusType.Friendly);
            SetButtonSetting(FinanceTicketBonusType.Friendly);
        }
    }

    /// <summary>
    /// Clears and re-adds every listener so each button acts on the competition passed here;
    /// without RemoveAllListeners, switching tabs would stack handlers and one click would step or
    /// save several times. The step handlers read the fields at click time, while cancel and
    /// confirm capture type.
    /// </summary>
    public void SetButtonSetting(FinanceTicketBonusType type) {

        increaseWinBonus.onClick.RemoveAllListeners();
        // Each step changes its working value by one, refreshes only the detail text and reruns
        // checkButton so the limits and the cancel/confirm group follow; preview texts keep
        // showing the stored values.
        increaseWinBonus.onClick.AddListener( () => {
            newWinBonus++;
            winBonusDetailText.text = DataManager.Instance.GetWinBonusValue(newWinBonus).FormatNumberToMillions();
            checkButton();
        });

        increaseTicketPrice.onClick.RemoveAllListeners();
        increaseTicketPrice.onClick.AddListener( () => {
            newTicketPrices++;
            ticketPriceDetailText.text = newTicketPrices.ToString();
            checkButton();
        });

        decreaseWinBonus.onClick.RemoveAllListeners();
        decreaseWinBonus.onClick.AddListener( () => {
            newWinBonus--;
            winBonusDetailText.text = DataManager.Instance.GetWinBonusValue(newWinBonus).FormatNumberToMillions();
            checkButton();
        });

        decreaseTicketPrice.onClick.RemoveAllListeners();
        decreaseTicketPrice.onClick.AddListener( () => {
            newTicketPrices--;
            ticketPriceDetailText.text = newTicketPrices.ToString();
            checkButton();
        });

        // Cancel reloads from ClubData, which resets the working values and hides the group again.
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener( () => {
            SetData(type);
        });

        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener( () => {
            Save(type, newWinBonus, newTicketPrices);
        });
    }

    /// <summary>
    /// Keeps the step buttons within 0 to 4 for the win bonus and 0 to 70 for the ticket price by
    /// disabling the button at each end and giving it the grayScale material. For example,
    /// increasing a win bonus of 3 gives 4, newWinBonus &lt; 4 is then false and the increase
    /// button turns grey. Only the buttons are limited; a stored value outside these ranges is
    /// shown as it is.
    /// </summary>
    private void checkButton() {
        buttonGroup.gameObject.SetActive(newWinBonus != defaultWinBonus || newTicketPrices != defaultTicketPrices);
        increaseWinBonus.interactable = newWinBonus < 4;
        increaseWinBonus.image.material = increaseWinBonus.interactable ? null : grayScale;
        increaseTicketPrice.interactable = newTicketPrices < 70;
        increaseTicketPrice.image.material = increaseTicketPrice.interactable ? null : grayScale;
        decreaseWinBonus.interactable = newWinBonus > 0;
        decreaseWinBonus.image.material = decreaseWinBonus.interactable ? null : grayScale;
        decreaseTicketPrice.interactable = newTicketPrices > 0;
        decreaseTicketPrice.image.material = decreaseTicketPrice.interactable ? null : grayScale;
    }

    /// <summary>
    /// Maps the panel's competition type to the CompetitiveType key used by ClubData's
    /// dictionaries, with League as the fallback.
    /// </summary>
    public void Save(FinanceTicketBonusType type, int winBonus, int ticketPrice) {
        LoaderPopup.Show();
        CompetitiveType competitiveType = CompetitiveType.League;
        switch (type) {
            case FinanceTicketBonusType.League:
                competitiveType = CompetitiveType.League;
                break;

            case FinanceTicketBonusType.ChampionsLeague:
                competitiveType = CompetitiveType.ChampionLeague;
                break;

            case FinanceTicketBonusType.Friendly:
                competitiveType = CompetitiveType.Friendly;
                break;

            default:
                break;
        }

        var clubData = UserManager.Instance.ClubData;
        // A request is sent only when the price or bonus differs from what ClubData holds for this
        // competition.
        if(ticketPrice != clubData.TicketPrice[competitiveType] || winBonus != clubData.WinBonus[competitiveType]) {
            // ClubData is changed before the request and rolled back if the request fails; only a
            // successful save reloads the tab from these local values.
            int previousTicketPrice = clubData.TicketPrice[competitiveType];
            int previousWinBonus = clubData.WinBonus[competitiveType];
            clubData.TicketPrice[competitiveType] = ticketPrice;
            clubData.WinBonus[competitiveType] = winBonus;
            // The whole TicketPrice and WinBonus collections are sent, so the stored values of the
            // other competitions go with the edited entry.
            NetworkController.Instance.SetTicketPrice(clubData.TicketPrice, clubData.WinBonus, (bool success, JObject data) => {
                Debug.Log(data);
                LoaderPopup.Hide();
                // On failure the tab is not reloaded, so the player's edits and the cancel/confirm
                // group stay on screen.
                if (!success) {
                    clubData.TicketPrice[competitiveType] = previousTicketPrice;
                    clubData.WinBonus[competitiveType] = previousWinBonus;
                    return;
                }
                // SetData reads the now-updated ClubData, so the saved values become the new
                // defaults and the group hides.
                SetData(type);
                TopMenu.Instance.Menu.SetBackDropPopupText("Ticket details has been updated");
                TopMenu.Instance.Menu.PlayShowBackDropPopup();
            });
        }
    }
}
