/*
 * Fills an opponent preview panel. SetData writes nationality, flag, manager level, club name,
 * emblem and three rate stats, and its longer overload also sets the fame badge from a given tier.
 * SetClubFame derives the tier from a numeric fame value and also prints that value. Each of the
 * three player buttons either shows a name and opens a PlayerViewPopup for that player, or shows
 * "-" and is disabled when its gating value is not positive. The filled branch only adds a
 * listener, so RemoveAllPlayerButtonsDelegate should run before the buttons are filled again;
 * otherwise one click opens one popup per stacked listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Globalization;

public class OpponentPreviewContent : MonoBehaviour
{
    [SerializeField] private Image managerImage;
    [SerializeField] private TextMeshProUGUI nationalityText;
    [SerializeField] private TextMeshProUGUI managerLevelText;
    [SerializeField] private TextMeshProUGUI clubFameText;
    [SerializeField] private TextMeshProUGUI teamNameText;
    [SerializeField] private SetEmblemTemplate teamBadgeImage;

    [SerializeField] private Text NRRTitleText;
    [SerializeField] private TextMeshProUGUI NRRText;
    [SerializeField] private TextMeshProUGUI strikeRateText;
    [SerializeField] private TextMeshProUGUI economyRateText;

    [SerializeField] private Button starPlayerButton;
    [SerializeField] private TextMeshProUGUI starPlayerNameText;
    [SerializeField] private QualityStarGroup starPlayerStarGroup;

    [SerializeField] private Button bestBatsmanButton;
    [SerializeField] private TextMeshProUGUI bestBatsmanNameText;
    [SerializeField] private TextMeshProUGUI bestBatsmanStrikeRate;

    [SerializeField] private Button topRatedButton;
    [SerializeField] private TextMeshProUGUI topRatedNameText;
    [SerializeField] private TextMeshProUGUI topRatedStrikeRate;

    [SerializeField] private Image nationalityFlag;

    [SerializeField] private ClubFameBadge clubFameBadge;

    public void SetData(ClubEmblemData emblemData, string nationality, int managerLevel, string clubName, float NRR, float strikeRate, float economyRate)
    {
        // FindNation resolves the raw nationality to a nation value that FormatName turns into
        // display text, while the flag lookup is keyed on the raw nationality string itself.
        string nation = Util.NationUtil.Instance.FindNation(nationality);

        nationalityText.text = Util.NationUtil.Instance.FormatName(nation);
        nationalityFlag.sprite = FlagManager.GetFlag(nationality);
        managerLevelText.text = managerLevel.ToString();
        teamNameText.SetText(clubName);
        teamBadgeImage.SetEmblemPattern(emblemData);
        // NRR passes the current culture explicitly; the parameterless ToString calls below also
        // format with the current culture, so all three follow the same decimal separator.
        NRRText.text = NRR.ToString(CultureInfo.CurrentCulture);
        strikeRateText.text = strikeRate.ToString();
        economyRateText.text = economyRate.ToString();
    }
    /// <summary>
    /// Same as the shorter overload, plus the fame badge from a tier string and world ranking;
    /// clubFameText is left untouched here.
    /// </summary>
    public void SetData(ClubEmblemData emblemData, string nationality, int managerLevel, string clubName, float NRR, float strikeRate, float economyRate, string clubTier,long worldRanking)
    {
        string nation = Util.NationUtil.Instance.FindNation(nationality);

        nationalityText.text = Util.NationUtil.Instance.FormatName(nation);
        nationalityFlag.sprite = FlagManager.GetFlag(nationality);
        managerLevelText.text = managerLevel.ToString();
        teamNameText.SetText(clubName);
        teamBadgeImage.SetEmblemPattern(emblemData);
        NRRText.text = NRR.ToString(CultureInfo.CurrentCulture);
        strikeRateText.text = strikeRate.ToString();
        economyRateText.text = economyRate.ToString();

        clubFameBadge.SetClubFameBadge(clubTier,worldRanking);

    }

    /// <summary>
    /// Clears every click handler on the three player buttons so that later Set*Button calls start
    /// from no listeners.
    /// </summary>
    public void RemoveAllPlayerButtonsDelegate()
    {
        starPlayerButton.onClick.RemoveAllListeners();
        bestBatsmanButton.onClick.RemoveAllListeners();
        topRatedButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// CA gates the state: a positive CA shows the full name, star quality and a clickable button.
    /// CA 0 shows "-", still passes 0 to the star group, disables the button and drops its
    /// listeners.
    /// </summary>
    public void SetStarPlayerButton(PlayerData player, ClubJerseyData jerseyData, Guid clubID, float CA )
    {
        if (CA > 0)
        {
            starPlayerNameText.text = player.FirstName + " " + player.LastName;
            starPlayerStarGroup.SetQuality(CA);
            starPlayerButton.interactable = true;
            // The lambda captures this call's player, clubID and jerseyData, so the popup opens
            // with those values even if the fields change later.
            starPlayerButton.onClick.AddListener(() => {
                UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>().LoadPlayerData(player, clubID, false, false, true, true, jerseyData);
            });
        }
        else
        {
            starPlayerNameText.text = "-";
            starPlayerStarGroup.SetQuality(CA);
            starPlayerButton.interactable = false;
            starPlayerButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Same pattern as the star player button, gated on a positive strike rate, which is also shown
    /// in parentheses.
    /// </summary>
    public void SetBestBatsmanButton(PlayerData player, ClubJerseyData jerseyData, Guid clubID, float strikeRate)
    {
        if (strikeRate > 0)
        {
            bestBatsmanNameText.text = player.FirstName + " " + player.LastName;
            // Example: 142.5 becomes "(142.5)" in a culture that uses a period as the decimal
            // separator.
            bestBatsmanStrikeRate.text = string.Format("({0})", strikeRate.ToString(CultureInfo.CurrentCulture));
            bestBatsmanButton.interactable = true;
            bestBatsmanButton.onClick.AddListener(() => {
                UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>().LoadPlayerData(player, clubID, false, false, true, true, jerseyData);
            });
        }
        else
        {
            bestBatsmanNameText.text = "-";
            // Clearing the rate text keeps a previous player's value from lingering next to the
            // "-" placeholder.
            bestBatsmanStrikeRate.text = string.Empty;
            bestBatsmanButton.interactable = false;
            bestBatsmanButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Gated on the passed strike rate being positive, like the best batsman button, and shown in
    /// the same parenthesized form.
    /// </summary>
    public void SetTopRatedButton(PlayerData player, ClubJerseyData jerseyData, Guid clubID, float strikeRate)
    {
        if (strikeRate > 0)
        {
            topRatedNameText.text = player.FirstName + " " + player.LastName;
            topRatedStrikeRate.text = string.Format("({0})", strikeRate.ToString(CultureInfo.CurrentCulture));
            topRatedButton.interactable = true;
            topRatedButton.onClick.AddListener(() => {
                UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>().LoadPlayerData(player, clubID, false, false, true, true, jerseyData);
            });
        }
        else
        {
            topRatedNameText.text = "-";
            topRatedStrikeRate.text = string.Empty;
            topRatedButton.interactable = false;
            topRatedButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Unlike the longer SetData overload, which takes a tier string, this turns raw fame into a
    /// tier through DataManager.GetClubTier and also prints the raw fame number in clubFameText.
    /// </summary>
    public void SetClubFame(long clubFame,long worldRanking)
    {
        clubFameBadge.SetClubFameBadge(DataManager.Instance.GetClubTier(clubFame),worldRanking);
        clubFameText.text = clubFame.ToString();
    }
}
