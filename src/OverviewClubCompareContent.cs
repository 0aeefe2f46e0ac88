/*
 * Fills a side-by-side comparison panel for two clubs, home and away. Start writes the localized
 * row titles once. SetData copies each club's ClubCompareData into the matching home and away
 * widgets: profile picture, fame badge, emblem, jersey, stickers, nationality, quality, recent
 * form, finances, stadium and league position. SetData relies on setMatchHistory to colour the
 * form strip and on GetOrdinalSuffix to label the position. OnDisable scrolls the panel back to
 * the top so it reopens at the first row.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OverviewClubCompareContent : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI homeNameText = null;
    [SerializeField]
    private TextMeshProUGUI awayNameText = null;

    [SerializeField]
    private SetEmblemTemplate homeEmblem = null;
    [SerializeField]
    private SetEmblemTemplate awayEmblem = null;
    [SerializeField]
    private SetJerseyTemplate homeJersey = null;
    [SerializeField]
    private SetJerseyTemplate awayJersey = null;

    [SerializeField]
    private Image homeSticker1 = null;
    [SerializeField]
    private Image homeSticker2 = null;
    [SerializeField]
    private Image homeSticker3 = null;
    [SerializeField]
    private Image awaySticker1 = null;
    [SerializeField]
    private Image awaySticker2 = null;
    [SerializeField]
    private Image awaySticker3 = null;
    [SerializeField]
    private Image homeProfilePic = null;
    [SerializeField]
    private Image awayProfilePic = null;

    [SerializeField]
    private TextMeshProUGUI homeManagerLevelText = null;
    [SerializeField]
    private TextMeshProUGUI awayManagerLevelText = null;
    [SerializeField]
    private Image homeFlag = null;
    [SerializeField]
    private Image awayFlag = null;
    [SerializeField]
    private TextMeshProUGUI homeNationText = null;
    [SerializeField]
    private TextMeshProUGUI awayNationText = null;
    [SerializeField]
    private TextMeshProUGUI homeLocationText = null;
    [SerializeField]
    private TextMeshProUGUI awayLocationText = null;
    [SerializeField]
    private TextMeshProUGUI homeClubNameText = null;
    [SerializeField]
    private TextMeshProUGUI awayClubNameText = null;

    [SerializeField]
    private QualityStarGroup homeQualityStar = null;
    [SerializeField]
    private QualityStarGroup awayQualityStar = null;
    [SerializeField]
    private TextMeshProUGUI homeQualityText = null;
    [SerializeField]
    private TextMeshProUGUI awayQualityText = null;
    [SerializeField]
    private RectTransform homeTeamHistory = null;
    [SerializeField]
    private RectTransform awayTeamHistory = null;
    /// <summary>
    /// Indexed by result kind in setMatchHistory: 0 win, 1 draw, 2 loss, 3 empty slot. It therefore
    /// needs at least four entries.
    /// </summary>
    [SerializeField]
    private List<Color> historyColor = null;
    /// <summary>
    /// Labels for the same four indexes as historyColor, read alongside it in setMatchHistory.
    /// </summary>
    [SerializeField]
    private List<string> historyText = null;
    [SerializeField]
    private TextMeshProUGUI homeAgeText = null;
    [SerializeField]
    private TextMeshProUGUI awayAgeText = null;
    [SerializeField]
    private TextMeshProUGUI homeFoundedText = null;
    [SerializeField]
    private TextMeshProUGUI awayFoundedText = null;
    [SerializeField]
    private TextMeshProUGUI homeBudgetText = null;
    [SerializeField]
    private TextMeshProUGUI awayBudgetText = null;
    [SerializeField]
    private TextMeshProUGUI homeStadiumText = null;
    [SerializeField]
    private TextMeshProUGUI awayStadiumText = null;
    [SerializeField]
    private TextMeshProUGUI homeSeatsText = null;
    [SerializeField]
    private TextMeshProUGUI awaySeatsText = null;
    [SerializeField]
    private TextMeshProUGUI homeFanClubText = null;
    [SerializeField]
    private TextMeshProUGUI awayFanClubText = null;
    [SerializeField]
    private TextMeshProUGUI homeTeamValueText = null;
    [SerializeField]
    private TextMeshProUGUI awayTeamValueText = null;
    [SerializeField]
    private RectTransform homeOther = null;
    [SerializeField]
    private RectTransform awayOther = null;
    [SerializeField]
    private TextMeshProUGUI homePlacementText = null;
    [SerializeField]
    private TextMeshProUGUI homeOrdinalText = null;
    [SerializeField]
    private TextMeshProUGUI awayPlacementText = null;
    [SerializeField]
    private TextMeshProUGUI awayOrdinalText = null;
    [SerializeField]
    private TextMeshProUGUI homeChampion = null;
    [SerializeField]
    private TextMeshProUGUI awayChampion = null;
    [SerializeField]
    private ClubFameBadge homeClubFameBadge = null;
    [SerializeField]
    private ClubFameBadge awayClubFameBadge = null;
    [SerializeField]
    private TextMeshProUGUI homeClubFameValueText = null;
    [SerializeField]
    private TextMeshProUGUI awayClubFameValueText = null;

    /// <summary>
    /// Shown when a club has no FBID to load a picture from.
    /// </summary>
    [SerializeField]
    private Sprite defaultProfilePic = null;

    [SerializeField]
    private ScrollRect scrollGroup = null;

    [Header("Overview Content Titles")]
    [SerializeField]
    private TextMeshProUGUI managerLevelTitleText = null;
    [SerializeField]
    private TextMeshProUGUI clubFameTitleText = null;
    [SerializeField]
    private TextMeshProUGUI nationalityTitleText = null;
    [SerializeField]
    private TextMeshProUGUI locationTitleText = null;
    [SerializeField]
    private TextMeshProUGUI clubNameTitleText = null;
    [SerializeField]
    private TextMeshProUGUI averageQualityTitleText = null;
    [SerializeField]
    private TextMeshProUGUI formTitleText = null;
    [SerializeField]
    private TextMeshProUGUI averageAgeTitleText = null;
    [SerializeField]
    private TextMeshProUGUI foundedTitleText = null;
    [SerializeField]
    private TextMeshProUGUI budgetTitleText = null;
    [SerializeField]
    private TextMeshProUGUI stadiumTitleText = null;
    [SerializeField]
    private TextMeshProUGUI seatsTitleText = null;
    [SerializeField]
    private TextMeshProUGUI fanclubNameTitleText = null;
    [SerializeField]
    private TextMeshProUGUI teamValueTitleText = null;
    [SerializeField]
    private TextMeshProUGUI currentPositionTitleText = null;

    private void OnDisable()
    {
        // A vertical normalized position of 1 is the top of a ScrollRect, so the panel opens
        // scrolled to its first row the next time it is enabled.
        scrollGroup.verticalNormalizedPosition = 1f;
    }

    private void Start()
    {
        // The titles do not depend on either club, so they are filled once here rather than on
        // every SetData call.
        LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;

        managerLevelTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.league_level);
        clubFameTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.club_fame);
        nationalityTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.nationality);
        locationTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.location);
        clubNameTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.club_name);
        averageQualityTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.average_quality);

        // Lowercases the whole form title and then uppercases just its first character, so a
        // translation such as "FORM" is shown as "Form".
        var translationString = localizationManager.GetText(LocalizationKeys.Menu.form).ToLower();
        formTitleText.text = translationString;
        formTitleText.text = System.Char.ToUpper(translationString[0]) + (translationString.Length > 1 ? translationString.Substring(1).ToLower() : string.Empty);//form

        averageAgeTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.average_age);
        foundedTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.founded);

        budgetTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.budget);

        stadiumTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.stadium);
        seatsTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.seats);
        fanclubNameTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.fanclub_name);
        teamValueTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.team_value);

        currentPositionTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.current_position);
    }

    public void SetData(ClubCompareData homeClub, ClubCompareData awayClub)
    {
        // A club with an FBID hands it to its ProfilePicture component, which sets the image
        // itself. Otherwise the shared default sprite is shown.
        if (!string.IsNullOrEmpty(homeClub.FBID))
        {
            homeProfilePic.GetComponent<ProfilePicture>().SetFacebookID(homeClub.FBID);
        }
        else
        {
            homeProfilePic.sprite = defaultProfilePic;
        }

        if (!string.IsNullOrEmpty(awayClub.FBID))
        {
            awayProfilePic.GetComponent<ProfilePicture>().SetFacebookID(awayClub.FBID);
        }
        else
        {
            awayProfilePic.sprite = defaultProfilePic;
        }

        //profile badge
        homeClubFameBadge.SetClubFameBadge(homeClub.ClubFame, homeClub.WorldRanking);
        // The badge is chosen from fame and world ranking together, while the value text beside it
        // shows the raw fame number.
        homeClubFameValueText.text = homeClub.ClubFame.ToString();
        awayClubFameBadge.SetClubFameBadge(awayClub.ClubFame, awayClub.WorldRanking);
        awayClubFameValueText.text = awayClub.ClubFame.ToString();

        homeNameText.text = homeClub.ManagerName;
        awayNameText.text = awayClub.ManagerName;

        homeEmblem.SetEmblemPattern(homeClub.ActiveEmblem);
        awayEmblem.SetEmblemPattern(awayClub.ActiveEmblem);

        homeJersey.SetShirtPattern(homeClub.ActiveJersey);
        awayJersey.SetShirtPattern(awayClub.ActiveJersey);

        // All three slots are hidden first, so a slot with no entry in ActiveAchievementSticker
        // stays hidden. Keys 1 to 3 pick the slot, other keys are ignored, and each value is
        // passed to StickerManager to get that slot's sprite.
        homeSticker1.gameObject.SetActive(false);
        homeSticker2.gameObject.SetActive(false);
        homeSticker3.gameObject.SetActive(false);

        foreach (KeyValuePair<int, int> homeSticker in homeClub.ActiveAchievementSticker)
        {
            switch (homeSticker.Key)
            {
                case 1:
                    homeSticker1.gameObject.SetActive(true);
                    homeSticker1.sprite = StickerManager.Instance.GetShelfStickerSprite(homeSticker.Value);
                    break;
                case 2:
                    homeSticker2.gameObject.SetActive(true);
                    homeSticker2.sprite = StickerManager.Instance.GetShelfStickerSprite(homeSticker.Value);
                    break;
                case 3:
                    homeSticker3.gameObject.SetActive(true);
                    homeSticker3.sprite = StickerManager.Instance.GetShelfStickerSprite(homeSticker.Value);
                    break;
            }
        }

        // Same slot rules as the home stickers, applied to the away club's three images.
        awaySticker1.gameObject.SetActive(false);
        awaySticker2.gameObject.SetActive(false);
        awaySticker3.gameObject.SetActive(false);

        foreach (KeyValuePair<int, int> awaySticker in awayClub.ActiveAchievementSticker)
        {
            switch (awaySticker.Key)
            {
                case 1:
                    awaySticker1.gameObject.SetActive(true);
                    awaySticker1.sprite = StickerManager.Instance.GetShelfStickerSprite(awaySticker.Value);
                    break;
                case 2:
                    awaySticker2.gameObject.SetActive(true);
                    awaySticker2.sprite = StickerManager.Instance.GetShelfStickerSprite(awaySticker.Value);
                    break;
                case 3:
                    awaySticker3.gameObject.SetActive(true);
                    awaySticker3.sprite = StickerManager.Instance.GetShelfStickerSprite(awaySticker.Value);
                    break;
            }
        }

        homeManagerLevelText.text = homeClub.LeagueLevel.ToString();
        awayManagerLevelText.text = awayClub.LeagueLevel.ToString();

        homeFlag.sprite = FlagManager.GetFlag(homeClub.Nationality);
        var homeNationString = Singleton<NationalitiesManager>.Instance.FindNation(homeClub.Nationality);
        // Names longer than 29 characters are cut to 28 plus "..", so a 35-character name is shown
        // as 30 characters.
        homeNationText.text = homeNationString.Length <= 29 ? homeNationString : homeNationString.Substring(0, 28) + "..";
        // When the away club has no nationality, its flag and nation text are hidden below instead
        // of being filled, and the text keeps whatever it held before.
        if (awayClub.Nationality != null)
        {
            awayFlag.sprite = FlagManager.GetFlag(awayClub.Nationality);
            var awayNationtring = Singleton<NationalitiesManager>.Instance.FindNation(awayClub.Nationality);
            awayNationText.text = awayNationtring.Length <= 29 ? awayNationtring : awayNationtring.Substring(0, 28) + "..";
        }

        awayNationText.gameObject.SetActive(awayClub.Nationality != null);
        awayFlag.gameObject.SetActive(awayClub.Nationality != null);

        homeLocationText.text = homeClub.Location;
        awayLocationText.text = awayClub.Location;

        homeClubNameText.text = homeClub.ClubName;
        awayClubNameText.text = awayClub.ClubName;

        homeQualityStar.SetQuality(homeClub.CAScore);
        awayQualityStar.SetQuality(awayClub.CAScore);

        // Shows the quality percent from QualityUtil followed by the raw CAScore to one decimal
        // place, so a CAScore of 3 ends in " (3.0)".
        homeQualityText.text = QualityUtil.GetQualityPercent(homeClub.CAScore).FormatPercent1Point() + " (" + homeClub.CAScore.ToString("0.0") + ")";
        awayQualityText.text = QualityUtil.GetQualityPercent(awayClub.CAScore).FormatPercent1Point() + " (" + awayClub.CAScore.ToString("0.0") + ")";

        // Home fills its strip from the first child and away from the last child, so the two
        // strips run in mirrored order.
        setMatchHistory(homeClub.Form, homeTeamHistory, false);
        setMatchHistory(awayClub.Form, awayTeamHistory, true);
        homeAgeText.text = homeClub.AverageAge.ToString();
        awayAgeText.text = awayClub.AverageAge.ToString();

        homeFoundedText.text = homeClub.FoundedDate.ToString();
        awayFoundedText.text = awayClub.FoundedDate.ToString();

        homeBudgetText.text = homeClub.Cash.FormatNumberToMillions(false);
        awayBudgetText.text = awayClub.Cash.FormatNumberToMillions(false);

        homeStadiumText.text = homeClub.Stadium;
        // The away stadium and fan club rows are built from the away club's name and manager name.
        // The home rows show the home club's own Stadium and FanClub fields.
        awayStadiumText.text = awayClub.ClubName + "'s Stadium";

        homeSeatsText.text = homeClub.StadiumCapacity.ToString();
        awaySeatsText.text = awayClub.StadiumCapacity.ToString();

        homeFanClubText.text = homeClub.FanClub;
        awayFanClubText.text = awayClub.ManagerName + " Fanclub";

        homeTeamValueText.text = homeClub.TeamValue.FormatNumberToMillions(false);
        awayTeamValueText.text = awayClub.TeamValue.FormatNumberToMillions(false);

        // The champion label is always hidden and the placement group always shown, so every club
        // is shown by its position number plus an ordinal suffix.
        homeChampion.gameObject.SetActive(false);
        homeOther.gameObject.SetActive(true);
        homePlacementText.text = homeClub.CurrentPosition.ToString();
        homeOrdinalText.text = GetOrdinalSuffix(homeClub.CurrentPosition);

        awayChampion.gameObject.SetActive(false);
        awayOther.gameObject.SetActive(true);
        awayPlacementText.text = awayClub.CurrentPosition.ToString();
        awayOrdinalText.text = GetOrdinalSuffix(awayClub.CurrentPosition);
    }

    /// <summary>
    /// Writes the most recent results into the strip's children, reading history backwards from its
    /// last entry. The newest result goes to child 0, or to the last child when inverse is set. For
    /// example, history [Win, Draw, Lose] with five children and inverse false gives child 0 Lose,
    /// child 1 Draw, child 2 Win, and children 3 and 4 the empty-slot look.
    /// </summary>
    private void setMatchHistory(List<MatchResult> history, RectTransform historyGroup, bool inverse)
    {
        // Caps the count at the number of children, so older results that do not fit in the strip
        // are dropped.
        int matchCount = Mathf.Min(history.Count, historyGroup.childCount);
        int historyIndex = history.Count - 1;
        for (int i = 0; i < matchCount; ++i)
        {
            var currentMatch = history[historyIndex--];
            int childIndex = inverse ? historyGroup.childCount - i - 1 : i;
            var child = historyGroup.GetChild(childIndex);

            // All three win kinds share the win look. A result not listed here leaves the child's
            // text and colour as they were, but the child is still activated below.
            switch (currentMatch)
            {
                case MatchResult.WinNormal:
                case MatchResult.WinTie:
                case MatchResult.WinBye:
                    child.GetComponentInChildren<TextMeshProUGUI>().text = historyText[0];
                    child.GetComponent<Image>().color = historyColor[0];
                    break;
                case MatchResult.Draw:
                    child.GetComponentInChildren<TextMeshProUGUI>().text = historyText[1];
                    child.GetComponent<Image>().color = historyColor[1];
                    break;
                case MatchResult.Lose:
                    child.GetComponentInChildren<TextMeshProUGUI>().text = historyText[2];
                    child.GetComponent<Image>().color = historyColor[2];
                    break;
            }

            child.gameObject.SetActive(true);
        }
        // The remaining children get the empty-slot text and colour from index 3. Their active
        // state is not changed here.
        for (int i = matchCount; i < historyGroup.childCount; ++i)
        {
            int childIndex = inverse ? historyGroup.childCount - i - 1 : i;
            var child = historyGroup.GetChild(childIndex);
            child.GetComponentInChildren<TextMeshProUGUI>().text = historyText[3];
            child.GetComponent<Image>().color = historyColor[3];
        }
    }

    /// <summary>
    /// Returns the English suffix for a position. Numbers ending in 11, 12 or 13 within each
    /// hundred take "th" before the last digit is checked, so 112 gives "th", 22 gives "nd" and 101
    /// gives "st".
    /// </summary>
    private string GetOrdinalSuffix(int placementNumber)
    {
        switch (placementNumber % 100)
        {
            case 11:
            case 12:
            case 13:
                return "th";
        }

        switch (placementNumber % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }
}
