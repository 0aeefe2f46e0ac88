/*
 * Fills the home screen's last-match card: which panel is showing, the result with both badges,
 * per-match comments with thumb icons, and the reward amounts. The screen drives it by first
 * calling SetMatchReportLoading, then SetMatchReportMode with whether a match exists. When one
 * exists, it then calls SetMatchResultData, SetClubCompareButton, SetAllComment and
 * SetMatchRewards. The public matchData field is only read when the report button is clicked, so
 * it can be assigned at any time before that. Each reward label and its icon are shown only when
 * the amount is non-zero.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HomeMatchReportContent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI titleCompetitiveText;
    [SerializeField] private TextMeshProUGUI matchStatusText;
    [SerializeField] private TextMeshProUGUI homeTeamNameText;
    [SerializeField] private TextMeshProUGUI awayTeamNameText;
    [SerializeField] private SetEmblemTemplate homeTeamBadge;
    [SerializeField] private SetEmblemTemplate awayTeamBadge;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private GameObject[] itemMatchIcons;
    [SerializeField] private List<TextMeshProUGUI> commentTextList;
    [SerializeField] private List<Image> thumbIconImage;
    [SerializeField] private TextMeshProUGUI cashValueText;
    [SerializeField] private TextMeshProUGUI healthValueText;
    [SerializeField] private TextMeshProUGUI moraleValueText;
    [SerializeField] private TextMeshProUGUI restValueText;
    [SerializeField] private TextMeshProUGUI tokenValueText;
    [SerializeField] private Button matchReportButton;
    [SerializeField] private Button homeTeamBadgeButton;
    [SerializeField] private Button awayTeamBadgeButton;
    [SerializeField] private Sprite iconThumbUp;
    [SerializeField] private Sprite iconThumbDown;

    [SerializeField] private RectTransform matchExistContent;
    [SerializeField] private RectTransform matchNotExistContent;
    [SerializeField] private RectTransform loadingContent;
    [SerializeField] private TextMeshProUGUI matchReportUnavailableText;
    [SerializeField] private TextMeshProUGUI incomeTitle;

    [SerializeField] private GameObject iconBatHome;
    [SerializeField] private GameObject iconBatAway;
    /// <summary>
    /// Read when the report button is clicked, not when Start runs, so a value assigned after Start
    /// is the one sent to FixtureView.ShowMatchReport.
    /// </summary>
    public MatchData matchData;

    private void Start()
    {
        // The listener captures this component rather than the current matchData, so each click
        // opens the report for whatever matchData holds at that moment.
        matchReportButton.onClick.AddListener(() =>
        {
            FixtureView.ShowMatchReport(matchData);
        });
        PrepareLocalization();
    }
    /// <summary>
    /// Sets the static labels once at Start. SetMatchResultData later replaces titleCompetitiveText
    /// with the localized name of the match's competitive type.
    /// </summary>
    private void PrepareLocalization()
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;

        titleText.text = localizationManager.GetText(LocalizationKeys.Menu.previously_comp);
        matchReportUnavailableText.text = localizationManager.GetText(LocalizationKeys.Menu.match_report_unavailable);
        titleCompetitiveText.text = localizationManager.GetText(LocalizationKeys.Menu.league).ConvertCamelCase();
        incomeTitle.text = localizationManager.GetText(LocalizationKeys.Menu.income).ConvertCamelCase();
        TextMeshProUGUI matchReportButtonText = matchReportButton.GetComponentInChildren<TextMeshProUGUI>();
        matchReportButtonText.text = localizationManager.GetText(LocalizationKeys.Menu.match_report).ToUpper();
    }
    /// <summary>
    /// The title gets the Friendly color only when there is no match; otherwise it keeps whatever
    /// color it had, which SetMatchResultData sets. Also ends any loading state.
    /// </summary>
    public void SetMatchReportMode(bool isMatchExist)
    {
        matchExistContent.gameObject.SetActive(isMatchExist);
        matchNotExistContent.gameObject.SetActive(!isMatchExist);
        if (!isMatchExist)
        {
            titleText.color = ColorUtil.GetCompetitiveColor(CompetitiveType.Friendly);
        }
        titleCompetitiveText.gameObject.SetActive(isMatchExist);
        // Recolored to Friendly in both cases; SetMatchResultData, if called afterwards, replaces
        // this with the match type's color.
        titleCompetitiveText.color = ColorUtil.GetCompetitiveColor(CompetitiveType.Friendly);
        loadingContent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides both result panels so that only the loading panel is visible until SetMatchReportMode
    /// is called.
    /// </summary>
    public void SetMatchReportLoading()
    {
        matchExistContent.gameObject.SetActive(false);
        matchNotExistContent.gameObject.SetActive(false);
        loadingContent.gameObject.SetActive(true);
    }
    /// <summary>
    /// The title and the competitive label share one color taken from type, and the label text is
    /// looked up with type.ToString() as its localization key.
    /// </summary>
    public void SetMatchResultData(CompetitiveType type, string status, string homeTeamName, ClubEmblemData homeEmblem, int homeTeamScore, string awayTeamName, ClubEmblemData awayEmblem, int awayTeamScore, bool HomeBatFirst)
    {
        titleText.color = ColorUtil.GetCompetitiveColor(type);
        titleCompetitiveText.color = ColorUtil.GetCompetitiveColor(type);
        titleCompetitiveText.text = LocalizationManager.Instance.GetText(type.ToString()).ConvertCamelCase();
        matchStatusText.text = status;
        homeTeamNameText.text = homeTeamName;
        homeTeamBadge.SetEmblemPattern(homeEmblem);
        awayTeamNameText.text = awayTeamName;
        awayTeamBadge.SetEmblemPattern(awayEmblem);
        // Home score is always shown first; for example, 3 and 1 give "3 - 1".
        scoreText.text = homeTeamScore + " - " + awayTeamScore;
        // Exactly one of the two bat icons is visible: the home one when HomeBatFirst is true,
        // otherwise the away one.
        iconBatHome.SetActive(HomeBatFirst);
        iconBatAway.SetActive(!HomeBatFirst);
    }
    /// <summary>
    /// Only the opponent's badge is wired, and the user's club is always passed to CompareClubs
    /// first. For example, when the user is the away club, the home badge gets compare(away, home).
    /// If neither ID matches the user's club, nothing is changed and earlier listeners stay in
    /// place. If both match, only the away branch runs.
    /// </summary>
    public void SetClubCompareButton(Guid homeClubID, Guid awayClubID)
    {
        if(awayClubID == UserManager.Instance.ClubData.ID)
        {
            homeTeamBadgeButton.onClick.RemoveAllListeners();
            homeTeamBadgeButton.onClick.AddListener(() =>
            {
                ClubCompareData.CompareClubs(awayClubID, homeClubID);
            });
        }
        else if (homeClubID == UserManager.Instance.ClubData.ID)
        {
            awayTeamBadgeButton.onClick.RemoveAllListeners();
            awayTeamBadgeButton.onClick.AddListener(() =>
            {
                ClubCompareData.CompareClubs(homeClubID, awayClubID);
            });
        }
    }
    /// <summary>
    /// Runs once for each configured comment label, so commentText, isGood and thumbIconImage must
    /// each have at least commentTextList.Count entries, or indexing throws. Extra entries are
    /// ignored.
    /// </summary>
    public void SetAllComment(List<string> commentText, List<bool> isGood)
    {
        for (int i = 0; i < commentTextList.Count; i++)
        {
            commentTextList[i].text = commentText[i];

            thumbIconImage[i].sprite = isGood[i] ? iconThumbUp : iconThumbDown;
        }
    }
    /// <summary>
    /// A null reward becomes an all-zero reward, which hides every reward icon and label through
    /// the setters below.
    /// </summary>
    public void SetMatchRewards(MatchReward matchReward)
    {
        // if there is no match reward at all we force it to 0
        if (matchReward == null)
        {
            matchReward = new MatchReward
            {
                Money = 0,
                HealthPack = 0,
                MoralePack = 0,
                RestPack = 0,
                TokenForHomeTeam = 0,
                TokenForPlayedMatch = 0,
                TokenForWinMatch = 0
            };
        }

        SetCashValue(matchReward.Money);
        SetHealthPackValue(matchReward.HealthPack);
        SetMoralePackValue(matchReward.MoralePack);
        SetRestPackValue(matchReward.RestPack);
        // The token label shows the Tokens property rather than any one of the three token fields
        // set above.
        SetTokenPackValue(matchReward.Tokens);
    }
    /// <summary>
    /// itemMatchIcons is indexed by reward kind in the order cash 0, health 1, morale 2, rest 3,
    /// token 4. A zero value hides the icon and the label. A non-zero value shows them again.
    /// </summary>
    public void SetCashValue(decimal cash)
    {
        // The text is written even for zero, so it is already correct if the label is shown again
        // later. Cash goes through FormatNumberToMillions, while the other rewards use plain
        // ToString.
        cashValueText.text = cash.FormatNumberToMillions();
        // itemMatchIcons needs at least five entries, because the token setter uses index 4.
        itemMatchIcons[0].SetActive(cash != 0);
        cashValueText.gameObject.SetActive(cash != 0);
    }
    public void SetHealthPackValue(int healthAmount)
    {
        healthValueText.text = healthAmount.ToString();
        itemMatchIcons[1].SetActive(healthAmount != 0);
        healthValueText.gameObject.SetActive(healthAmount != 0);
    }
    public void SetMoralePackValue(int moraleAmount)
    {
        moraleValueText.text = moraleAmount.ToString();
        itemMatchIcons[2].SetActive(moraleAmount != 0);
        moraleValueText.gameObject.SetActive(moraleAmount != 0);
    }
    public void SetRestPackValue(int restAmount)
    {
        restValueText.text = restAmount.ToString();
        itemMatchIcons[3].SetActive(restAmount != 0);
        restValueText.gameObject.SetActive(restAmount != 0);
    }
    public void SetTokenPackValue(int tokenAmount)
    {
        tokenValueText.text = tokenAmount.ToString();
        itemMatchIcons[4].SetActive(tokenAmount != 0);
        tokenValueText.gameObject.SetActive(tokenAmount != 0);
    }
}
