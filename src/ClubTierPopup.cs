/*
 * Fills a result popup about the club's tier and world ranking. Each public ShowData method reads
 * the user's ClubData, sets the fame badge and an upper-case localized title, and chooses which
 * reward items to show through SetDataReward. It then writes a localized description. World ranks
 * from 1 to 100 count as top 100, and rank 0 is treated as having no ranking.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClubTierPopup : BasePopup
{
    /// <summary>
    /// The enum names are the English ordinal suffixes. When passed to string.Format they print as
    /// text, so rank 3 yields "rd".
    /// </summary>
    public enum RANKING { st = 1, nd, rd, th }

    [SerializeField]
    private Button toClubInventoryButton;

    [SerializeField]
    private Button facebookShareButton;

    [SerializeField]
    private ClubFameBadge clubFameBadge;

    [SerializeField]
    private TextMeshProUGUI descriptionText;

    [SerializeField]
    private TextMeshProUGUI rewardText;

    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI giftText;

    [SerializeField]
    private TextMeshProUGUI moneyText;

    [SerializeField]
    private GameObject shirtReward;

    [SerializeField]
    private GameObject emblemReward;

    [SerializeField]
    private GameObject moneyReward;


    private bool closing;
    /// <summary>
    /// Inclusive top-100 bound: a ranking of exactly 100 still counts.
    /// </summary>
    private long worldRankingTop100 = 100;

    private string receivedGiftMessage = "you_got_new_gift";
    private string loseGiftMessage = "you_lose_gift";

    private void Start()
    {
        toClubInventoryButton.onClick.AddListener(GoToClubInventoryPage);
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    /// <summary>
    /// The money item is shown only when an amount is given. If no shirt, emblem or money item is
    /// visible, the gift text is cleared instead of localized.
    /// </summary>
    private void SetDataReward(bool showShirtReward, bool showEmblemReward, string giftDisplayText, decimal? moneyRewardAmount = null)
    {
        shirtReward.SetActive(showShirtReward);
        emblemReward.SetActive(showEmblemReward);

        bool showMoney = moneyRewardAmount.HasValue;
        moneyReward.SetActive(showMoney);

        if (showMoney)
        {
            moneyText.text = IntegerExtension.FormatNumberToMillions(moneyRewardAmount.Value, false);
        }

        if (!showShirtReward && !showEmblemReward && !showMoney)
        {
            giftText.text = string.Empty;
        }
        else
        {
            giftText.text = Singleton<LocalizationManager>.Instance.GetText(giftDisplayText);
        }
    }


    private void SetDataWorldRankingCalibrationDescriptionText(string clubName, long worldRanking)
    {
        // The format receives the club name, the rank and its ordinal suffix, e.g. rank 2 gives
        // the values name, 2 and "nd".
        descriptionText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("worldrank_calibrate"), clubName, worldRanking, GetOrdinal(worldRanking));
    }

    private void AssertValidityWorldRanking(bool alsoCheckThatItIsTop100)
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;

        // Only logs a warning when the rank is above 100. It does not change what is displayed.
        // Rank 0 passes this check.
        if (alsoCheckThatItIsTop100)
        {
            if (clubData.WorldRanking > worldRankingTop100)
            {
                Debug.LogWarning("ClubTierPopup: trying to display world ranking top100 but the user is not top100. User world ranking:  " + clubData.WorldRanking);
            }
        }
    }

    public void ShowDataTierInformation()
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;

        clubFameBadge.SetClubFameBadge(clubData.ClubFame, clubData.WorldRanking);

        titleText.text = Singleton<LocalizationManager>.Instance.GetText("club_tier_information").ToUpper();

        AssertValidityWorldRanking(false);

        SetDataReward(false, false, null, null);

        // Starts with the plain tier text. It is replaced below only when the club has a rank from
        // 1 to 100.
        descriptionText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("club_tier_currently"), clubData.Name, Singleton<UserManager>.Instance.ClubData.ClubTier);

        // A rank of 0 or above 100 keeps the plain description. For example, rank 57 switches to
        // the new-place text with "th".
        if (clubData.WorldRanking == 0 || clubData.WorldRanking > worldRankingTop100)
        {
            return;
        }

        descriptionText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("club_tier_currently_new_place"),
            clubData.Name, Singleton<UserManager>.Instance.ClubData.ClubTier, clubData.WorldRanking,
            GetOrdinal(clubData.WorldRanking));
    }

    public void ShowDataWhenTierUp(bool getReward = true)
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;

        clubFameBadge.SetClubFameBadge(clubData.ClubFame, clubData.WorldRanking);

        titleText.text = Singleton<LocalizationManager>.Instance.GetText("congratulations").ToUpper();

        AssertValidityWorldRanking(false);
        // Shirt and emblem rewards both follow getReward, labeled with the received-gift message.
        SetDataReward(getReward, getReward, receivedGiftMessage);

        descriptionText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("club_tier_ranked_up"), clubData.Name, Singleton<UserManager>.Instance.ClubData.ClubTier);

        // Same rule as the tier information view: the ranked-up description only includes the
        // world place when the rank is between 1 and 100.
        if (clubData.WorldRanking == 0 || clubData.WorldRanking > worldRankingTop100)
        {
            return;
        }

        descriptionText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("club_tier_ranked_up_new_place"),
            clubData.Name, Singleton<UserManager>.Instance.ClubData.ClubTier, clubData.WorldRanking,
            GetOrdinal(clubData.WorldRanking));

    }

    public void ShowDataWhenWorldRankingStayTop100()
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData; 

        clubFameBadge.SetClubFameBadge(clubData.ClubFame, clubData.WorldRanking);

        titleText.text = Singleton<LocalizationManager>.Instance.GetText("good_work").ToUpper();

        // The stay and rise variants expect a top-100 rank and log a warning otherwise. Both still
        // show the calibration text.
        AssertValidityWorldRanking(true);
        SetDataReward(false, false, null, null);

        SetDataWorldRankingCalibrationDescriptionText(clubData.Name, clubData.WorldRanking);
    }

    public void ShowDataWhenWorldRankingUpTop100(bool getReward = true)
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;

        clubFameBadge.SetClubFameBadge(clubData.ClubFame, clubData.WorldRanking);

        titleText.text = Singleton<LocalizationManager>.Instance.GetText("congratulations").ToUpper();

        AssertValidityWorldRanking(true);
        SetDataReward(getReward, getReward, receivedGiftMessage);

        SetDataWorldRankingCalibrationDescriptionText(clubData.Name, clubData.WorldRanking);
    }

    public void ShowDataWhenWorldRankingDropFromTop100(bool loseReward = true)
    {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;

        clubFameBadge.SetClubFameBadge(clubData.ClubFame, clubData.WorldRanking);

        titleText.text = Singleton<LocalizationManager>.Instance.GetText("let_try_harder").ToUpper();

        AssertValidityWorldRanking(false);
        // The lost shirt and emblem are shown under the lose-gift message when loseReward is true.
        SetDataReward(loseReward, loseReward, loseGiftMessage);

        descriptionText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("lose_top_100"), clubData.Name);
    }

    /// <summary>
    /// Only exactly 1, 2 and 3 get st, nd and rd. Every other value, including 0, maps to th.
    /// </summary>
    public RANKING GetOrdinal(long rank)
    {
        if (rank == 1)
        {
            return RANKING.st;
        }
        else if (rank == 2)
        {
            return RANKING.nd;
        }
        else if (rank == 3)
        {
            return RANKING.rd;
        }
        else
        {
            return RANKING.th;
        }
    }

    public void GoToClubInventoryPage()
    {
        // Opens the club inventory page first, then closes this popup.
        TopMenu.Instance.Menu.OpenPage("club", "club_inventory");
        Deactivate();
    }

    public void OnFacebookShareButtonClicked()
    {
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (!closing)
        {
            closing = true;
        }
    }

    
}
