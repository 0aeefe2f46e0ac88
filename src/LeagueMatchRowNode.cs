/*
 * Shows one fixture row. SetCommonDataMatchRow writes the teams, emblems, league color and local
 * date and time, resets the highlights, and colors the player's club name. The caller then applies
 * one of SetNowPlayingMatch, SetPassMatch or SetNormalMatch, which picks the visible group, the
 * background and the click action. Each of these state methods removes earlier click listeners
 * first, so a pooled row rebound to another match keeps no old handler. SetFriendColor is a
 * separate call that replaces both name colors and the friend icons.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LeagueMatchRowNode : MonoBehaviour {
    [SerializeField]
    private RectTransform normalGroup;
    [SerializeField]
    private RectTransform nowPlayingGroup;
    [SerializeField]
    private Button rowButton;
    [SerializeField]
    private TextMeshProUGUI matchDateText;
    [SerializeField]
    private TextMeshProUGUI matchTimeText;
    [SerializeField]
    private TextMeshProUGUI teamHomeName;
    [SerializeField]
    private TextMeshProUGUI teamAwayName;
    [SerializeField]
    private TextMeshProUGUI resultText;
    [SerializeField]
    private TextMeshProUGUI homeTeamStatus;
    [SerializeField]
    private TextMeshProUGUI awayTeamStatus;
    [SerializeField]
    private Image iconFriendHome;
    [SerializeField]
    private Image iconFriendAway;
    [SerializeField]
    private Image leagueHeader;
    [SerializeField]
    private Image background;

    // Style
    [SerializeField]
    private SetEmblemTemplate teamBadgeHome;
    [SerializeField]
    private SetEmblemTemplate teamBadgeAway;
    [SerializeField]
    private Color normalTextColor;
    [SerializeField]
    private Color friendTextColor;
    [SerializeField]
    private Color homeTextColor;
    [SerializeField]
    private Color normalBGColor;
    [SerializeField]
    private Color nowPlayingBGColor;
    [SerializeField]
    private Color previousBGColor;

    public void SetCommonDataMatchRow(MatchData data)
    {
        // Set common match data
        teamBadgeHome.SetEmblemPattern(data.HomeClub.EmblemData);
        teamBadgeAway.SetEmblemPattern(data.AwayClub.EmblemData);

        teamHomeName.text = data.HomeClub.Name;
        teamAwayName.text = data.AwayClub.Name;
        // Both names are reset first, so after the check below only the player's side carries
        // homeTextColor and a reused row keeps no old highlight.
        teamHomeName.color = teamAwayName.color = normalTextColor;
        leagueHeader.color = ColorUtil.GetCompetitiveColor(data.LeagueType);
        // Times are shown in local time, the same local dates that LeagueMatchContent uses to
        // group rows under day headers.
        matchDateText.text = DateTimeExtension.FormatToDateLocale(data.Time.ToLocalTime());
        matchTimeText.text = DateTimeExtension.FormatToTimeLocale(data.Time.ToLocalTime());
        iconFriendHome.gameObject.SetActive(false);
        iconFriendAway.gameObject.SetActive(false);
        homeTeamStatus.gameObject.SetActive(false);
        awayTeamStatus.gameObject.SetActive(false);

        // The home side is checked first, and only one side is recolored.
        if (data.HomeClub.ID == Singleton<UserManager>.Instance.ClubData.ID)
            SetMyTeamColor(true);
        else if (data.AwayClub.ID == Singleton<UserManager>.Instance.ClubData.ID)
            SetMyTeamColor(false);
    }

    public void SetNowPlayingMatch()
    {
        // Change color
        normalGroup.gameObject.SetActive(false);
        nowPlayingGroup.gameObject.SetActive(true);
        background.color = nowPlayingBGColor;
        // Live rows are shown without a score and cannot be clicked.
        rowButton.interactable = false;
        rowButton.onClick.RemoveAllListeners();
    }

    public void SetPassMatch(MatchData data)
    {
        normalGroup.gameObject.SetActive(true);
        nowPlayingGroup.gameObject.SetActive(false);
        background.color = previousBGColor;
        // HomeScore 2 and AwayScore 1 gives "2-1" with the winner label on the home side only; a
        // draw shows no label on either side.
        resultText.text = data.HomeScore + "-" + data.AwayScore;
        homeTeamStatus.gameObject.SetActive(data.HomeScore > data.AwayScore);
        awayTeamStatus.gameObject.SetActive(data.HomeScore < data.AwayScore);
        // Both labels get the same localized text; only their visibility marks the winner.
        homeTeamStatus.text = awayTeamStatus.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.winner);
        rowButton.onClick.RemoveAllListeners();
        // Only the player's own finished matches open a match report; other finished rows are not
        // clickable.
        if (data.HomeClub.ID == Singleton<UserManager>.Instance.ClubData.ID || data.AwayClub.ID == Singleton<UserManager>.Instance.ClubData.ID)
        {
            rowButton.interactable = true;
            rowButton.onClick.AddListener(() => ShowMatchReport(data));
        }
        else
        {
            rowButton.interactable = false;
        }
    }

    void ShowMatchReport(MatchData matchData)
    {
        FixtureView.ShowMatchReport(matchData);
    }

    public void SetNormalMatch(MatchData data)
    {
        // Change color
        normalGroup.gameObject.SetActive(true);
        nowPlayingGroup.gameObject.SetActive(false);
        background.color = normalBGColor;
        // Upcoming rows show "V" in the score slot instead of a result.
        resultText.text = "V";
        rowButton.interactable = true;
        rowButton.onClick.RemoveAllListeners();
        // The preview opens for any upcoming row, whether or not the player's club plays in it.
        rowButton.onClick.AddListener(() =>
            MatchPreviewPopup.ShowMatchPreview(data)
        );
    }

    public void SetMyTeamColor(bool isHome)
    {
        if (isHome)
            teamHomeName.color = homeTextColor;
        else
            teamAwayName.color = homeTextColor;
    }

    /// <summary>
    /// Each flag sets its side's name color and friend icon, overriding any color set earlier,
    /// including the player's own highlight.
    /// </summary>
    public void SetFriendColor(bool isTeamHome, bool isTeamAway)
    {
        teamHomeName.color = isTeamHome ? friendTextColor : normalTextColor;
        teamAwayName.color = isTeamAway ? friendTextColor : normalTextColor;
        iconFriendAway.gameObject.SetActive(isTeamAway);
        iconFriendHome.gameObject.SetActive(isTeamHome);
    }
}
