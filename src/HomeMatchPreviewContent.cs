/*
 * Drives the home screen's next-match card. It switches among loading, match and no-match panels,
 * and fills both teams' names, emblems, ratings, win percentages and recent form, plus the match
 * date and a live countdown. It also runs a preparation popup. Callers push data in through
 * SetMatchPreviewMode, SetMatchData, SetHomeTeamData and SetAwayTeamData, and SetHomeTeamBadge
 * records in isUserHomeTeamCached which side the user's club is on so
 * RefreshDisplayedUserTeamEmblem can later update the right fame badge. Preparation rows and the
 * level bar come from TrainingManager.CalculatePreparationLevel on the user's squad; each confirm
 * button runs a TrainingManager action, then a coroutine waits until the manager is idle and
 * recalculates. Update keeps matchData in step with MatchDataManager's next match, rewrites the
 * countdown and closes the popup on presses outside it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HomeMatchPreviewContent : MonoBehaviour
{
    #region Fields

    [SerializeField]
    TextMeshProUGUI titleText;

    [SerializeField]
    TextMeshProUGUI titleCompetitiveTypeText;

    [SerializeField]
    TextMeshProUGUI matchCompetitiveTypeText;

    [SerializeField]
    TextMeshProUGUI vsText;

    [SerializeField]
    Image matchCompetitiveTypeBG;

    [SerializeField]
    TextMeshProUGUI matchDateText;

    [SerializeField]
    TextMeshProUGUI matchTimeText;

    [SerializeField]
    SetEmblemTemplate homeTeamBadge;

    [SerializeField]
    ClubFameBadge homeTeamFameBadge;

    [SerializeField]
    Button homeTeamBadgeButton;

    [SerializeField]
    Button homeTeamNameButton;

    [SerializeField]
    TextMeshProUGUI homeTeamName;

    [SerializeField]
    TextMeshProUGUI homePercentText;

    [SerializeField]
    TextMeshProUGUI homeCAText;

    [SerializeField]
    QualityStarGroup homeStarGroup;

    [SerializeField]
    RectTransform homeHistoryGroup;

    [SerializeField]
    RectTransform homeFavouriteGroup;

    [SerializeField]
    SetEmblemTemplate awayTeamBadge;

    [SerializeField]
    ClubFameBadge awayTeamFameBadge;

    [SerializeField]
    Button awayTeamBadgeButton;

    [SerializeField]
    Button awayTeamNameButton;

    [SerializeField]
    TextMeshProUGUI awayTeamName;

    [SerializeField]
    TextMeshProUGUI awayPercentText;

    [SerializeField]
    TextMeshProUGUI awayCAText;

    [SerializeField]
    QualityStarGroup awayStarGroup;

    [SerializeField]
    RectTransform awayHistoryGroup;

    [SerializeField]
    RectTransform awayFavouriteGroup;

    [SerializeField]
    Image preparationBar;

    [SerializeField]
    TextMeshProUGUI preparationText;

    [SerializeField]
    Button informationButton;

    [SerializeField]
    TextMeshProUGUI preseasonDescriptionText;

    [SerializeField]
    TextMeshProUGUI preparationLevelText;

    [Header("PreparationPopup")]
    [SerializeField]
    RectTransform preparationPopup;

    [SerializeField]
    TextMeshProUGUI preparationTitleText;

    [SerializeField]
    RectTransform restPreparationGroup;

    [SerializeField]
    RectTransform squadPreparationGroup;

    [SerializeField]
    RectTransform moralePreparationGroup;

    [SerializeField]
    RectTransform healthPreparationGroup;

    [SerializeField]
    Button restButton;

    [SerializeField]
    Button ordersButton;

    [SerializeField]
    Button moraleButton;

    [SerializeField]
    Button healthButton;

    [SerializeField]
    TextMeshProUGUI restButtonText;

    [SerializeField]
    TextMeshProUGUI moraleButtonText;

    [SerializeField]
    TextMeshProUGUI healthButtonText;

    [SerializeField]
    TextMeshProUGUI restPopupText;

    [SerializeField]
    TextMeshProUGUI moralePopupText;

    [SerializeField]
    TextMeshProUGUI healthPopupText;

    [SerializeField]
    TextMeshProUGUI restText;

    [SerializeField]
    TextMeshProUGUI healthText;

    [SerializeField]
    TextMeshProUGUI squadText;

    [SerializeField]
    TextMeshProUGUI moraleText;

    [SerializeField]
    TextMeshProUGUI restConfirmText;

    [SerializeField]
    TextMeshProUGUI healthConfirmText;

    [SerializeField]
    TextMeshProUGUI moraleConfirmText;

    [SerializeField]
    Button restConfirmButton;

    [SerializeField]
    Button moraleConfirmButton;

    [SerializeField]
    Button healthConfirmButton;

    [SerializeField]
    Button restCancelButton;

    [SerializeField]
    Button moraleCancelButton;

    [SerializeField]
    Button healthCancelButton;

    [SerializeField]
    Button matchPreviewButton;

    /// <summary>
    /// Indexed by SetMatchHistory as 0 win, 1 draw, 2 loss and 3 empty slot, so it needs at least
    /// four entries; historyText below uses the same indices.
    /// </summary>
    [SerializeField]
    List<Color> historyColor;

    [SerializeField]
    List<string> historyText;

    /// <summary>
    /// Text colour of matchCompetitiveTypeText: friendlyColor for Friendly matches, otherTypeColor
    /// for every other competitive type.
    /// </summary>
    [SerializeField]
    Color friendlyColor;

    [SerializeField]
    Color otherTypeColor;

    /// <summary>
    /// matchExistContent, matchNotExistContent and loadingContent are the three panels that
    /// SetMatchPreviewMode and SetMatchPreviewLoading switch between, leaving exactly one of them
    /// active.
    /// </summary>
    [SerializeField]
    RectTransform matchExistContent;

    [SerializeField]
    RectTransform matchNotExistContent;

    [SerializeField]
    SetEmblemTemplate matchNotExistBadge;

    [SerializeField]
    RectTransform loadingContent;

    /// <summary>
    /// The match whose countdown Update shows and which the preview button opens; while its ID is
    /// Guid.Empty, Update does nothing.
    /// </summary>
    public MatchData matchData;

    /// <summary>
    /// Null until SetHomeTeamBadge runs; then false when the user's club is the away club and true
    /// in every other case.
    /// </summary>
    bool? isUserHomeTeamCached = null;
    #endregion

    #region Unity methods
    #endregion

    #region Public methods

    /// <summary>
    /// Both take any RectTransform and only toggle its GameObject; no other method in this class
    /// calls them.
    /// </summary>
    public void ShowPopup(RectTransform popup){
        popup.gameObject.SetActive(true);
    }

    public void HidePopup(RectTransform popup){
        popup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the panel's active flag, so it returns false while the loading panel is shown as well
    /// as when no match exists.
    /// </summary>
    public bool IsMatchExist()
    {
        return matchExistContent.gameObject.activeSelf;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Registers the fixed button listeners once and fills static texts; the badge and name buttons
    /// are wired later, per match, by SetHomeTeamBadge and SetAwayTeamBadge.
    /// </summary>
    void Start ()
    {
        informationButton.onClick.AddListener(() =>
        {
            // Toggles rather than opens, so a second press on the information button closes the
            // popup.
            preparationPopup.gameObject.SetActive(!preparationPopup.gameObject.activeSelf);
        });

        matchPreviewButton.onClick.AddListener(() => {
            // Passes matchData as it is at click time, which Update may already have replaced with
            // MatchDataManager's next match.
            MatchPreviewPopup.ShowMatchPreview(matchData);
        });

        // Each confirm handler starts a TrainingManager action and then the coroutine that
        // refreshes the popup once the manager stops being busy, rather than recalculating
        // straight away.
        restConfirmButton.onClick.AddListener(() => {
            TrainingManager.Instance.FullyRestLineup();
            StartCoroutine(WaitForTrainingManagerAndUpdatePreparationLevel());
        });

        moraleConfirmButton.onClick.AddListener(() => {
            TrainingManager.Instance.FullyRecoverMoraleForLineUp();
            StartCoroutine(WaitForTrainingManagerAndUpdatePreparationLevel());
        });

        healthConfirmButton.onClick.AddListener(() => {
            TrainingManager.Instance.FullyHealPlayersInLineup();
            StartCoroutine(WaitForTrainingManagerAndUpdatePreparationLevel());
        });

        ordersButton.onClick.AddListener(() => {
            // The squad starting mode is set before OpenPage is called; after that the main menu
            // is hidden and the popup closed.
            SetSquadPageStartingMode();
            TopMenu.Instance.Menu.OpenPage("squad");
            TopMenu.Instance.Menu.HideMainMenu();
            preparationPopup.gameObject.SetActive(false);
        });

        updateTextPreparationPopup();
        PrepareLocalization();
    }

    /// <summary>
    /// Button labels are found with GetComponentInChildren, so each button needs a TextMeshProUGUI
    /// on itself or a child. titleCompetitiveTypeText holds the league text until SetMatchData
    /// replaces it with the real type.
    /// </summary>
    void PrepareLocalization()
    {
        var localization = LocalizationManager.Instance;
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.nextMatch);
        titleCompetitiveTypeText.text = localization.GetText(LocalizationKeys.Menu.league);
        preseasonDescriptionText.text = localization.GetText(LocalizationKeys.Menu.preseason_text);
        preparationLevelText.text = localization.GetText(LocalizationKeys.Menu.preparation_level);

        TextMeshProUGUI matchPreviewText = matchPreviewButton.GetComponentInChildren<TextMeshProUGUI>();
        matchPreviewText.text = localization.GetText(LocalizationKeys.Menu.match_preview);
        TextMeshProUGUI ordersText = ordersButton.GetComponentInChildren<TextMeshProUGUI>();
        ordersText.text = localization.GetText(LocalizationKeys.Menu.orders).ToUpper();
        TextMeshProUGUI restButtonLabel = restButton.GetComponentInChildren<TextMeshProUGUI>();
        restButtonLabel.text = localization.GetText(LocalizationKeys.Menu.fully_rest).ToUpper();
        TextMeshProUGUI moraleButtonGroupText = moraleButton.GetComponentInChildren<TextMeshProUGUI>();
        moraleButtonGroupText.text = localization.GetText(LocalizationKeys.Menu.fully_boost).ToUpper();
        TextMeshProUGUI healthButtonLabel = healthButton.GetComponentInChildren<TextMeshProUGUI>();
        healthButtonLabel.text = localization.GetText(LocalizationKeys.Menu.fully_recover).ToUpper();

        // One upper-cased confirm string and one cancel string are shared by the three confirm
        // buttons and the three cancel buttons.
        string confirmText = localization.GetText(LocalizationKeys.Menu.confirm).ToUpper();
        TextMeshProUGUI restConfirmLabel = restConfirmButton.GetComponentInChildren<TextMeshProUGUI>();
        restConfirmLabel.text = confirmText;
        TextMeshProUGUI moraleConfirmLabel = moraleConfirmButton.GetComponentInChildren<TextMeshProUGUI>();
        moraleConfirmLabel.text = confirmText;
        TextMeshProUGUI healthConfirmLabel = healthConfirmButton.GetComponentInChildren<TextMeshProUGUI>();
        healthConfirmLabel.text = confirmText;

        string cancelText = localization.GetText(LocalizationKeys.Menu.cancel).ToUpper();
        TextMeshProUGUI restCancelText = restCancelButton.GetComponentInChildren<TextMeshProUGUI>();
        restCancelText.text = cancelText;
        TextMeshProUGUI moraleCancelText = moraleCancelButton.GetComponentInChildren<TextMeshProUGUI>();
        moraleCancelText.text = cancelText;
        TextMeshProUGUI healthCancelText = healthCancelButton.GetComponentInChildren<TextMeshProUGUI>();
        healthCancelText.text = cancelText;
    }

    /// <summary>
    /// Get a position of mouse and see its on popGameObject or not?
    /// Then, disable PopupGameObject
    /// </summary>
    void HideIfClickedOutside()
    {
        // Input.GetMouseButton is true on every frame the button is held. The information button's
        // rect is excluded because otherwise holding a press on it would close the popup here, and
        // its click would then toggle the popup open again.
        if (Input.GetMouseButton(0) && preparationPopup.gameObject.activeSelf &&
            !RectTransformUtility.RectangleContainsScreenPoint(
                preparationPopup.GetComponent<RectTransform>(), Input.mousePosition, Camera.main) &&
            !RectTransformUtility.RectangleContainsScreenPoint(
                informationButton.GetComponent<RectTransform>(), Input.mousePosition, Camera.main))
        {
            preparationPopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the two squad flags from CalculatePreparationLevel are used; the pack counts are
    /// discarded. Bowlers are checked first, so when both bowlers and batters are unset the squad
    /// page starts in SetBowlers mode.
    /// </summary>
    void SetSquadPageStartingMode()
    {
        int moralePacksNeeded, restPacksNeeded, injuredInLineup, healthPacksNeeded;
        bool bowlersNotSet, battersNotSet;
        TrainingManager.Instance.CalculatePreparationLevel(UserManager.Instance.SquadData,
            out restPacksNeeded, out bowlersNotSet, out battersNotSet, out moralePacksNeeded, out injuredInLineup, out healthPacksNeeded);

        if (bowlersNotSet)
        {
            SquadFieldContent.StartingMode = SquadFieldContent.StartMode.SetBowlers;
        }
        else if (battersNotSet)
        {
            SquadFieldContent.StartingMode = SquadFieldContent.StartMode.SetBatmen;
        }
        else
        {
            SquadFieldContent.StartingMode = SquadFieldContent.StartMode.Default;
        }
    }

    /// <summary>
    /// Depends on SetHomeTeamBadge having run for the current match, since SetAwayTeamBadge does
    /// not set the cache. The user's club fame and world ranking go to whichever fame badge belongs
    /// to the user's side.
    /// </summary>
    public void RefreshDisplayedUserTeamEmblem()
    {
        if(!isUserHomeTeamCached.HasValue)
        {
            Debug.LogWarning("HomeMatchPreviewContent: unable to identify that user is home team or away team. DisplayedUserTeamEmblem will not be refreshed.");
            return;
        }

        var clubData = UserManager.Instance.ClubData;
        if (isUserHomeTeamCached.Value)
        {
            SetHomeFameBadge(clubData.ClubFame, clubData.WorldRanking);
        }
        else
        {
            SetAwayFameBadge(clubData.ClubFame, clubData.WorldRanking);
        }
    }

    /// <summary>
    /// Always hides the loading panel, so calling this ends a SetMatchPreviewLoading state.
    /// </summary>
    public void SetMatchPreviewMode(bool isMatchExist)
    {
        matchExistContent.gameObject.SetActive(isMatchExist);
        matchNotExistContent.gameObject.SetActive(!isMatchExist);
        loadingContent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides both content panels, so only the loading panel shows until SetMatchPreviewMode is
    /// called.
    /// </summary>
    public void SetMatchPreviewLoading()
    {
        matchExistContent.gameObject.SetActive(false);
        matchNotExistContent.gameObject.SetActive(false);
        loadingContent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only sets the emblem of the no-match panel; making that panel visible is left to
    /// SetMatchPreviewMode(false).
    /// </summary>
    public void SetMatchNotExistContent(ClubEmblemData homeBadgeData)
    {
        matchNotExistBadge.SetEmblemPattern(homeBadgeData);
    }

    /// <summary>
    /// Recomputes every popup row and the level bar in one CalculatePreparationLevel call on the
    /// user's current squad; its out values decide which rows show and what counts they display.
    /// </summary>
    public void UpdatePreparationLevel()
    {
        int moralePacksNeeded, restPacksNeeded, injuredInLineup, healthPacksNeeded;
        bool bowlersNotSet, battersNotSet;
        float preparationPercent = TrainingManager.Instance.CalculatePreparationLevel(UserManager.Instance.SquadData,
            out restPacksNeeded, out bowlersNotSet, out battersNotSet, out moralePacksNeeded, out injuredInLineup, out healthPacksNeeded);

        SetRestGroup(restPacksNeeded > 0, restPacksNeeded);
        // The health row is shown or hidden by injuredInLineup, but the number it displays is
        // healthPacksNeeded.
        SetHealthGroup(injuredInLineup > 0, healthPacksNeeded);
        SetSquadGroup(bowlersNotSet || battersNotSet);

        // The title is centred only when there is no rest, injury or squad item. The morale row
        // does not change the alignment.
        if (restPacksNeeded <= 0 && injuredInLineup <= 0 && !bowlersNotSet && !battersNotSet)
        {
            preparationTitleText.alignment = TextAlignmentOptions.Center;
        }
        else
        {
            preparationTitleText.alignment = TextAlignmentOptions.Left;
        }

        int numOfElementsInBothWidgets = 0;
        if (restPacksNeeded > 0) numOfElementsInBothWidgets++;
        if (injuredInLineup > 0) numOfElementsInBothWidgets++;
        if (bowlersNotSet || battersNotSet) numOfElementsInBothWidgets++;
        // Morale is counted last, so its row shows only when the other three rows leave room. With
        // rest, injury and squad all present the count reaches 4 and morale stays hidden.
        // With any two of them present it reaches 3 and morale shows.
        if (moralePacksNeeded > 0) numOfElementsInBothWidgets++;

        SetMoraleGroup(moralePacksNeeded > 0 && numOfElementsInBothWidgets <= 3, moralePacksNeeded);

        // Mathf.RoundToInt sends halves to the even integer: 90.5 becomes 90 and reads as good,
        // while 90.6 becomes 91 and reads as excellent.
        SetPreparationLevel(Mathf.RoundToInt(preparationPercent));
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the half-second delay passes even while
    /// the game is paused. After it, the coroutine waits while IsBusy is true, hides the loader and
    /// only then recalculates the preparation level.
    /// </summary>
    IEnumerator WaitForTrainingManagerAndUpdatePreparationLevel()
    {
        LoaderPopup.Show();
        yield return new WaitForSecondsRealtime(0.5f);
        yield return new WaitWhile(() => TrainingManager.Instance.IsBusy);
        LoaderPopup.Hide();
        UpdatePreparationLevel();
    }

    /// <summary>
    /// Only DateTimeKind.Utc values are converted to local time; Local and Unspecified values are
    /// shown as given. Title, type background and vs text all take the colour ColorUtil returns for
    /// the type.
    /// </summary>
    public void SetMatchData(CompetitiveType type, System.DateTime matchDateTime)
    {
        if (matchDateTime.Kind == System.DateTimeKind.Utc)
            matchDateTime = matchDateTime.ToLocalTime();

        string typeText = type.ToString();

        titleText.color = ColorUtil.GetCompetitiveColor(type);

        // The enum name is used directly as the localization key, and ConvertCamelCase is applied
        // to the localized text.
        titleCompetitiveTypeText.text = LocalizationManager.Instance.GetText(typeText).ConvertCamelCase();
        titleCompetitiveTypeText.color = ColorUtil.GetCompetitiveColor(type);

        matchCompetitiveTypeText.text = LocalizationManager.Instance.GetText(typeText).ConvertCamelCase();
        matchCompetitiveTypeText.color= type == CompetitiveType.Friendly ? friendlyColor:otherTypeColor;
        matchCompetitiveTypeBG.color = ColorUtil.GetCompetitiveColor(type);

        vsText.color = ColorUtil.GetCompetitiveColor(type);

        // DateTime.Today is the local date, so any time on the current local day shows the
        // localized today text instead of a formatted date.
        matchDateText.text = matchDateTime.Date == System.DateTime.Today.Date ?
            LocalizationManager.Instance.GetText(LocalizationKeys.Time.today) :
            matchDateTime.FormatToDateLocale();
        matchTimeText.text = matchDateTime.FormatToTimeLocale();
    }

    /// <summary>
    /// Assigning Gameobject on PreviewPopup
    /// Then, it displays badge ,teamname, winning probability, CA, star qulity, user's team status, and match result
    /// </summary>
    public void SetHomeTeamData(string teamName,System.Guid homeClubID, System.Guid awayClubID, ClubEmblemData emblem,float CA, int percent, List<MatchResult> history, bool isFavourite)
    {
        // CA uses the N1 format, one decimal with group separators, padded by spaces: 72.46 shows
        // as " (72.5) ". A percent of 55 shows as 55%.
        homeTeamName.text = teamName;
        homeCAText.text = string.Format(" ({0:N1}) ", CA);
        homeStarGroup.SetQuality(CA);
        homePercentText.text = percent.ToString() + "%";
        homeFavouriteGroup.gameObject.SetActive(isFavourite );
        // History is filled before the badge; the SetHomeTeamBadge call is what records which side
        // the user is on.
        SetMatchHistory(history, homeHistoryGroup);
        SetHomeTeamBadge(emblem,homeClubID,awayClubID);
    }

    /// <summary>
    /// Assigning Gameobject on PreviewPopup
    /// Then, it displays badge ,teamname, winning probability, CA, star qulity, user's team status, and match result
    /// </summary>
    public void SetAwayTeamData(string teamName,System.Guid homeClubID, System.Guid awayClubID,ClubEmblemData emblem,float CA, int percent, List<MatchResult> history, bool isFavourite)
    {
        awayTeamName.text = teamName;
        awayCAText.text = string.Format(" ({0:N1}) ", CA);
        awayStarGroup.SetQuality(CA);
        awayPercentText.text = percent.ToString() + "%";
        awayFavouriteGroup.gameObject.SetActive(isFavourite);
        // Unlike the home path, the away badge call leaves isUserHomeTeamCached unchanged.
        SetMatchHistory(history, awayHistoryGroup);
        SetAwayTeamBadge(emblem,homeClubID,awayClubID);
    }

    /// <summary>
    /// Assigning home Team Badge
    /// Add listener to on onClick
    /// </summary>
    /// <param name="homeClubID">Home team Id</param>
    /// <param name="awayClubID">Away team ID</param>
    public void SetHomeTeamBadge(ClubEmblemData teamEmblemData,System.Guid homeClubID, System.Guid awayClubID)
    {
        homeTeamBadge.SetEmblemPattern(teamEmblemData);
        // When the user's club is away, the home badge and name become buttons that compare the
        // user's club, passed first, with the home club. Old listeners are removed first so
        // repeated calls for new matches do not stack handlers.
        if(awayClubID == UserManager.Instance.ClubData.ID) {
            isUserHomeTeamCached = false;
            homeTeamBadgeButton.interactable = true;
            homeTeamBadgeButton.onClick.RemoveAllListeners();
            homeTeamBadgeButton.onClick.AddListener(() =>
            {
                ClubCompareData.CompareClubs(awayClubID, homeClubID);
            });

            homeTeamNameButton.interactable = true;
            homeTeamNameButton.onClick.RemoveAllListeners();
            homeTeamNameButton.onClick.AddListener(() =>
            {
                ClubCompareData.CompareClubs(awayClubID, homeClubID);
            });
        }
        else {
            // Any other case, including neither club being the user's, is recorded as the user
            // being home, and the buttons are made non-interactive without clearing their
            // listeners.
            isUserHomeTeamCached = true;
            homeTeamBadgeButton.interactable = false;
            homeTeamNameButton.interactable = false;
        }
    }

    /// <summary>
    /// Assigning away team Badge
    /// Add listener to on onClick
    /// </summary>
    /// <param name="homeClubID">Home team Id</param>
    /// <param name="awayClubID">Away team ID</param>
    public void SetAwayTeamBadge(ClubEmblemData teamEmblemData,System.Guid homeClubID, System.Guid awayClubID)
    {
        awayTeamBadge.SetEmblemPattern(teamEmblemData);
        // Mirrors SetHomeTeamBadge: the away buttons become active only when the user's club is
        // home, and they compare the home club with the away club.
        if (homeClubID == UserManager.Instance.ClubData.ID) {
            awayTeamBadgeButton.interactable = true;
            awayTeamBadgeButton.onClick.RemoveAllListeners();
            awayTeamBadgeButton.onClick.AddListener(() =>
            {
                ClubCompareData.CompareClubs(homeClubID, awayClubID);
            });

            awayTeamNameButton.interactable = true;
            awayTeamNameButton.onClick.RemoveAllListeners();
            awayTeamNameButton.onClick.AddListener(() =>
            {
                ClubCompareData.CompareClubs(homeClubID, awayClubID);
            });
        }
        else {
            awayTeamBadgeButton.interactable = false;
            awayTeamNameButton.interactable = false;
        }
    }


    /// <summary>
    /// Assigning the fourFormTransform[0 - 3]
    /// Then, assign the fourFormTransform's text and color to refresh
    /// </summary>
    public void SetMatchHistory(List<MatchResult> history, RectTransform formGroup)
    {
        // Fills slots from the last child backwards with results from the end of history, so the
        // newest result sits in the last child. With 6 results and 5 slots, history[5] goes to
        // child 4 down to history[1] in child 0. With 2 results and 5 slots, history[1] goes to
        // child 4, history[0] to child 3, and the loop below blanks children 2 to 0.
        int numberOfHistory = Mathf.Min(history.Count, formGroup.childCount);
        int historyIndex = history.Count - 1;
        for (int i = 0; i < numberOfHistory; i++)
        {
            MatchResult result = history[historyIndex--];
            int groupIndex = formGroup.childCount - i - 1;
            Transform slot = formGroup.GetChild(groupIndex);
            // A result value outside these cases leaves that slot's previous text and colour in
            // place.
            switch (result)
            {
                case MatchResult.WinNormal:
                case MatchResult.WinTie:
                case MatchResult.WinBye:
                    slot.GetComponentInChildren<TextMeshProUGUI>().text = historyText[0];
                    slot.GetComponent<Image>().color = historyColor[0];
                    break;
                case MatchResult.Draw:
                    slot.GetComponentInChildren<TextMeshProUGUI>().text = historyText[1];
                    slot.GetComponent<Image>().color = historyColor[1];
                    break;
                case MatchResult.Lose:
                    slot.GetComponentInChildren<TextMeshProUGUI>().text = historyText[2];
                    slot.GetComponent<Image>().color = historyColor[2];
                    break;
            }
        }

        // Remaining slots, counted from the end, get the empty-slot text and colour at index 3.
        for (int i = numberOfHistory; i < formGroup.childCount; i++)
        {
            int groupIndex = formGroup.childCount - i - 1;
            Transform slot = formGroup.GetChild(groupIndex);
            slot.GetComponent<Image>().color = historyColor[3];
            slot.GetComponentInChildren<TextMeshProUGUI>().text = historyText[3];
        }
    }

    /// <summary>
    /// Assigning preparation level 
    /// And then, assigning text of preparation
    /// </summary>
    /// <param name="preparationPercent"> preparation level</param>
    public void SetPreparationLevel(int preparationPercent)
    {
        // An input of 73 gives a fill of 0.73 and the good label.
        preparationBar.fillAmount = preparationPercent / 100f;
        // The bands cover 0 to 100 with no gaps; a value outside that range matches none of them
        // and leaves preparationText as it was, though the bar and title still update.
        if (preparationPercent >= 0 && preparationPercent <= 10){
            preparationText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.veryPoor);
        }
        else if (preparationPercent >= 11 && preparationPercent <= 40){
            preparationText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.poor);
        }
        else if (preparationPercent >= 41 && preparationPercent <= 60){
            preparationText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.normal);
        }
        else if (preparationPercent >= 61 && preparationPercent <= 90){
            preparationText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.good);
        }
        else if (preparationPercent >= 91 && preparationPercent <= 100){
            preparationText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.excellent);
        }

        // The full-preparation title appears only at exactly 100; 99 still shows the
        // prepare-better text.
        preparationTitleText.text = preparationPercent == 100 ?
            LocalizationManager.Instance.GetText(LocalizationKeys.Match.prepareFull) :
            LocalizationManager.Instance.GetText(LocalizationKeys.Match.prepareBetter);
    }

    /// <summary>
    /// Active a rest GameObject and assigning rest amount in Popup and button on rest management
    /// </summary>
    public void SetRestGroup(bool isEnable, int restAmount = 0)
    {
     // A chained assignment writes the same count to the popup label and the button label, and it
     // is written even when the row is hidden.
     restPreparationGroup.gameObject.SetActive(isEnable);
     restPopupText.text = restButtonText.text = restAmount.ToString();
    }

    /// <summary>
    /// Active a morale GameObject and assigning morale amount in Popup and button on morale management
    /// </summary>
    public void SetMoraleGroup(bool isEnable, int moraleAmount = 0)
    {
        moralePreparationGroup.gameObject.SetActive(isEnable);
        moralePopupText.text = moraleButtonText.text = moraleAmount.ToString();
    }

    /// <summary>
    /// Active a health GameObject and assigning health amount in Popup and button on hesalth management
    /// </summary>
    public void SetHealthGroup(bool isEnable, int healthAmount = 0)
    {
        healthPreparationGroup.gameObject.SetActive(isEnable);
        healthPopupText.text = healthButtonText.text = healthAmount.ToString();
    }

    public void SetSquadGroup(bool isEnable)
    {
        squadPreparationGroup.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Takes ClubTier from ClubData, whereas RefreshDisplayedUserTeamEmblem goes through the long
    /// overload below with ClubFame.
    /// </summary>
    public void SetHomeFameBadge(ClubData clubData)
    {
        homeTeamFameBadge.SetClubFameBadge(clubData.ClubTier, clubData.WorldRanking);
    }

    public void SetAwayFameBadge(ClubData clubData)
    {
        awayTeamFameBadge.SetClubFameBadge(clubData.ClubTier, clubData.WorldRanking);
    }

    public void SetHomeFameBadge(long clubFame, long worldRanking)
    {
        homeTeamFameBadge.SetClubFameBadge(clubFame, worldRanking);
    }

    public void SetAwayFameBadge(long clubFame, long worldRanking)
    {
        awayTeamFameBadge.SetClubFameBadge(clubFame, worldRanking);
    }

    #region Update
    /// <summary>
    /// Runs every frame: resyncs matchData, rewrites the countdown near kick-off and checks for
    /// presses outside the popup.
    /// </summary>
    void Update ()
    {
		if(matchData.ID == System.Guid.Empty)
		{
			return;
		}
        // Matches are compared by Time only; a next match with a different time replaces
        // matchData, and print logs each replacement.
        if(matchData.Time != MatchDataManager.Instance.NextMatch.Time)
        {
            print("(matchData.Time != MatchDataManager.Instance.NextMatch.Time)");
            matchData = MatchDataManager.Instance.NextMatch;
        }
        var matchCountdown = matchData.TimeUntilMatch;
        // TotalHours of one or less includes negative spans after the start time, so this branch
        // also covers a match already under way. TimeSpan.Minutes is only the minutes component:
        // 25 min 40 s left shows 25 mins left, 40 s left shows <1 mins left, and 5 min 30 s past
        // shows 5 mins ago.
        if (matchData.TimeUntilMatch.TotalHours <= 1)
        {
            int min = matchCountdown.Minutes;
            int sec = matchCountdown.Seconds;

            if (min < 0)
            {
                matchTimeText.text = string.Format("{0} {1}", Mathf.Abs(min), LocalizationManager.Instance.GetText(LocalizationKeys.Time.mins_ago));
            }
            else
            {
                matchTimeText.text = string.Format("{0} {1}", (min == 0 ? "<1" : min.ToString()), LocalizationManager.Instance.GetText(LocalizationKeys.Time.mins_left));
            }
            matchDateText.gameObject.SetActive(false);
        }
        else
        {
            // Outside the last hour only the date label is shown again; matchTimeText keeps
            // whatever it last held, which SetMatchData sets to the clock time.
            matchDateText.gameObject.SetActive(true);
        }

        HideIfClickedOutside();
    }
    #endregion

    /// <summary>
    /// Called once from Start. Uses literal keys rather than LocalizationKeys constants, and adds a
    /// bullet prefix to the four row captions but not to the confirm prompts.
    /// </summary>
    void updateTextPreparationPopup()
    {
        restText.text ="• " + LocalizationManager.Instance.GetText("prepare_rest");
        healthText.text = "• " + LocalizationManager.Instance.GetText("prepare_health");
        squadText.text = "• " + LocalizationManager.Instance.GetText("prepare_squad");
        moraleText.text = "• " + LocalizationManager.Instance.GetText("prepare_morale");

        restConfirmText.text = LocalizationManager.Instance.GetText("prepare_rest_confirm");
        healthConfirmText.text = LocalizationManager.Instance.GetText("prepare_health_confirm");
        moraleConfirmText.text = LocalizationManager.Instance.GetText("prepare_morale_confirm");

    }
    #endregion
}
