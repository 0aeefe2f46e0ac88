/*
 * Drives one row of a fixture list. SetDataMatchRow fills in the badges, names, league colour and
 * edit icon. SetNormal, SetNowPlaying or SetPassed then choose which date group, result or live
 * marker is visible and record the matching MatchRowState. The colour setters recolour the team
 * names afterwards. The callback setters add button listeners that pile up until ResetAllCallback
 * removes them, so a reused row should be reset before new callbacks are added. The time-picker
 * and cancel popups are opened through static TimePickerPopup calls that receive this row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class MatchRow : MonoBehaviour
{
    public RectTransform dateNormalGroup;
    public RectTransform datePlayingGroup;
    public RectTransform iconEdit;

    public Image editIcon;
    public Sprite editSprite;
    public Sprite cancelSprite;
    public Button rowButton;

    public TextMeshProUGUI matchDateText;
    public TextMeshProUGUI matchTimeText;

    public Image iconFriendHome;
    public Image iconFriendAway;
    public SetEmblemTemplate teamBadgeHome;
    public SetEmblemTemplate teamBadgeAway;
    public Image leagueColor;

    public TextMeshProUGUI teamHomeName;
    public TextMeshProUGUI teamAwayName;

    public RectTransform result;
    public RectTransform nowPlaying;

    public Color normalColor;
    public Color friendColor;
    public Color homeColor;

    public TextMeshProUGUI homeTeamStatus;
    public TextMeshProUGUI awayTeamStatus;

    public Image bg;
    [SerializeField]
    private Color normalBGColor;
    [SerializeField]
    private Color nowPlayingBGColor;
    [SerializeField]
    private Color previousBGColor;

    /// <summary>
    /// Mirrors whether iconEdit is shown, and only SetEditable changes it. SetPassed hides the icon
    /// but leaves this flag as it was.
    /// </summary>
    private bool _isEditable = false;
    private MatchRowState _state = MatchRowState.Normal;

    public enum MatchRowState
    {
        Normal,
        NowPlaying,
        Played,
    }

    /// <summary>
    /// Writes the text on the home side and hides the away label, so at most one status label is
    /// visible after either setter. SetNormal and SetPassed hide both.
    /// </summary>
    public void SetHomeTeamWinStatus(string homeWinStatus)
    {
        homeTeamStatus.text = homeWinStatus;
        homeTeamStatus.gameObject.SetActive(true);
        awayTeamStatus.gameObject.SetActive(false);
    }

    public void SetAwayTeamWinStatus(string awayWinStatus)
    {
        awayTeamStatus.text = awayWinStatus;
        awayTeamStatus.gameObject.SetActive(true);
        homeTeamStatus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets both names to normalColor and hides both friend icons, so SetFriendColor or
    /// SetMyTeamColor must run after this call for their colours to stick. Friendly matches get
    /// cancelSprite on the edit icon, and every other type gets editSprite.
    /// </summary>
    public void SetDataMatchRow(ClubEmblemData homeEmblem, ClubEmblemData awayEmblem, string homeName, string awayName, CompetitiveType competitiveType)
    {      

        teamBadgeHome.SetEmblemPattern(homeEmblem);
        teamBadgeAway.SetEmblemPattern(awayEmblem);

        teamHomeName.text = homeName;
        teamAwayName.text = awayName;
        teamHomeName.color = teamAwayName.color = normalColor;
        leagueColor.color = competitiveType.GetCompetitiveColor();

        iconFriendAway.gameObject.SetActive(false);
        iconFriendHome.gameObject.SetActive(false);

        // This sets only the text; whether result is visible is decided by the state setters.
        result.GetComponent<TextMeshProUGUI>().text = "V";

        editIcon.sprite = (competitiveType == CompetitiveType.Friendly) ? cancelSprite : editSprite;
    }

    public void SetHomeTeamBadge(ClubEmblemData teamEmblemData)
    {
        teamBadgeHome.SetEmblemPattern(teamEmblemData);
    }

    public void SetAwayTeamBadge(ClubEmblemData teamEmblemData)
    {
        teamBadgeAway.SetEmblemPattern(teamEmblemData);
    }

    public bool isEditable { get { return _isEditable; } }

    public void SetEditable(bool isEditable)
    {
        iconEdit.gameObject.SetActive(isEditable);
        _isEditable = isEditable;
    }

    public MatchRowState State { get { return _state; } }

    /// <summary>
    /// Switches to the live layout, where the playing date group and the nowPlaying marker replace
    /// the normal date group and the result. The status labels and the edit icon are left as they
    /// were.
    /// </summary>
    public void SetNowPlaying()
    {
        datePlayingGroup.gameObject.SetActive(true);
        dateNormalGroup.gameObject.SetActive(false);
        nowPlaying.gameObject.SetActive(true);
        result.gameObject.SetActive(false);
        bg.color = nowPlayingBGColor;
        _state = MatchRowState.NowPlaying;
    }

    public void SetPassed(int homeResult, int awayResult)
    {
        datePlayingGroup.gameObject.SetActive(false);
        dateNormalGroup.gameObject.SetActive(true);
        iconEdit.gameObject.SetActive(false);
        nowPlaying.gameObject.SetActive(false);
        result.gameObject.SetActive(true);
        // The score is written home first, so 2 and 1 give 2-1.
        result.GetComponent<TextMeshProUGUI>().text = homeResult + "-" + awayResult;
        bg.color = previousBGColor;
        _state = MatchRowState.Played;
        homeTeamStatus.gameObject.SetActive(false);
        awayTeamStatus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike SetPassed, this leaves the edit icon's visibility alone, so SetEditable keeps control
    /// of it in this state.
    /// </summary>
    public void SetNormal()
    {
        datePlayingGroup.gameObject.SetActive(false);
        dateNormalGroup.gameObject.SetActive(true);
        nowPlaying.gameObject.SetActive(false);
        result.gameObject.SetActive(true);
        result.GetComponent<TextMeshProUGUI>().text = "V";
        bg.color = normalBGColor;
        _state = MatchRowState.Normal;

        homeTeamStatus.gameObject.SetActive(false);
        awayTeamStatus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes only one name and leaves the other's colour as it is. A later SetFriendColor call
    /// overwrites both names, including this one.
    /// </summary>
    public void SetMyTeamColor(bool isHome)
    {
        if (isHome)
            teamHomeName.color = homeColor;
        else
            teamAwayName.color = homeColor;
    }


    /// <summary>
    /// Each side is set on its own to friendColor or normalColor, and its friend icon follows the
    /// same flag; for example, (true, false) marks only the home team.
    /// </summary>
    public void SetFriendColor(bool isTeamHome, bool isTeamAway)
    {
        //Home
        if (isTeamHome)
            teamHomeName.color = friendColor;
        else
            teamHomeName.color = normalColor;
        //Away
        if (isTeamAway)
            teamAwayName.color = friendColor;
        else
            teamAwayName.color = normalColor;

        //Icon
        iconFriendAway.gameObject.SetActive(isTeamAway);
        iconFriendHome.gameObject.SetActive(isTeamHome);
    }

    public void SpawnTimePicker(MatchData matchData, DateTime limit)
    {
        TimePickerPopup.Spawn(matchData, this, limit);
    }

    public void SpawnCancelMatch(MatchData matchData)
    {
        TimePickerPopup.SpawnCancelGroup(matchData, this);
    }

    public void DespawnTimePicker()
    {
        TimePickerPopup.Despawn();
    }

    public void SetDateTimeText(DateTime matchDate)
    {
        matchDateText.text = matchDate.FormatToDateLocale();
        matchTimeText.text = matchDate.FormatToTimeLocale();
    }

    /// <summary>
    /// Each call adds another listener without removing the earlier ones, so after two calls one
    /// press runs both actions until ResetAllCallback clears them.
    /// </summary>
    public void SetOnRowPressCallback(Action methodFunc)
    {
        rowButton.onClick.AddListener(() =>
        {
            methodFunc();
        });
    }

    public void SetOnTimeEditCallback(Action methodFunc)
    {
        // dateNormalGroup must carry a Button component, because both this method and
        // ResetAllCallback fetch it with GetComponent.
        dateNormalGroup.GetComponent<Button>().onClick.AddListener(() =>
        {
            methodFunc();
        });
    }

    public void ResetAllCallback()
    {
        rowButton.onClick.RemoveAllListeners();
        dateNormalGroup.GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
