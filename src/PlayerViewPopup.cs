/*
 * Shows one cricket player's details in a popup, fills them from a server-loaded view, and lets
 * the owning club edit the player's name, shirt number and nationality, extend the contract or
 * sell the player. A caller invokes LoadPlayerData, which stores the local PlayerData and the
 * view-mode flags and starts a coroutine. That coroutine requests a PlayerViewData from
 * NetworkController and waits on the `loading` flag before PopulateUI fills every panel and the
 * child content components. Edits, contract extensions and sales go to the server, write the
 * returned player or squad into UserManager's SquadData, and then reload the view or despawn the
 * popup. Start must run first, because it fills the nationality dropdown, wires the edit
 * listeners, finds the child components and builds the sell messages.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Util;
using UnityEngine.Events;

public class PlayerViewPopup : BasePopup
{
    public const string str_start = "start";
    public const string str_None = "none";
    public const string str_SelectNewSpeciality = "select_new_spec";
    public const string str_SelectNewRole = "select_new_role";

    /// <summary>
    /// Tab toggles. Each toggle's isOn decides whether SetSwitchContent shows its panel and which
    /// colour SetToggleState gives its label.
    /// </summary>
    [SerializeField] private Toggle overviewToggle;
    [SerializeField] private Toggle skillsToggle;
    [SerializeField] private Toggle statsToggle;
    [SerializeField] private Toggle trainerToggle;
    [SerializeField] private Toggle contractToggle;
    [SerializeField] private Toggle offerToggle;

    /// <summary>
    /// Content panels that are shown or hidden to match the tab toggles above.
    /// </summary>
    [SerializeField] private RectTransform overviewContent;
    [SerializeField] private RectTransform skillsContent;
    [SerializeField] private RectTransform statsContent;
    [SerializeField] private RectTransform trainerContent;
    [SerializeField] private RectTransform contractContent;
    [SerializeField] private RectTransform offerContent;

    [SerializeField] private Color disableFontColor;
    [SerializeField] private Color enableFontColor;

    // Player description
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI teamText;
    [SerializeField] private TextMeshProUGUI ageText;
    [SerializeField] private TextMeshProUGUI nationalityText;
    [SerializeField] private Image nationalFlagImage;
    [SerializeField] private List<Image> starImages;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI ratingText;
    [SerializeField] private List<Image> rolesImages;
    [SerializeField] private TextMeshProUGUI specialityText;

    //Skill 
    [SerializeField] private Text battingText;
    [SerializeField] private Text dexterityText;
    [SerializeField] private Text decisionMakingText;
    [SerializeField] private Text anticipationText;
    [SerializeField] private Text battingCreativityText;
    [SerializeField] private Text battingAveragePercentText;
    [SerializeField] private Text battingAverageRatingText;
    [SerializeField] private Text bowlingText;
    [SerializeField] private Text catchingText;
    [SerializeField] private Text divingText;
    [SerializeField] private Text bowlCreativityText;
    [SerializeField] private Text throwingText;
    [SerializeField] private Text fieldingAveragePercentText;
    [SerializeField] private Text fieldingAverageRatingText;
    [SerializeField] private Text strengthText;
    [SerializeField] private Text speedText;
    [SerializeField] private Text staminaText;
    [SerializeField] private Text reactionText;
    [SerializeField] private Text communicationText;
    [SerializeField] private Text physicalAveragePercentText;
    [SerializeField] private Text physicalAverageRatingText;

    //contract
    [SerializeField] private Text contractText;
    [SerializeField] private Text marketValueText;
    [SerializeField] private Text seasonWageText;

    [SerializeField] private InputField EditFirstNameInputField = null;
    [SerializeField] private InputField EditLastNameInputField = null;
    [SerializeField] private InputField EditPlayerNumberInputField = null;
    [SerializeField] private Dropdown EditNationalityDropDown = null;

    [SerializeField] private Button ConfirmEditNameButton = null;
    [SerializeField] private Button CancelEditNameButton = null;

    /// <summary>
    /// Two sources are kept side by side. `playerData` is the server view filled by
    /// LoadPlayerDataRoutine and drives most displayed values. `player` is the PlayerData passed to
    /// LoadPlayerData and supplies role, training, shirt number, contract costs and token price.
    /// </summary>
    [HeaderAttribute("Data")]
    [SerializeField] private PlayerViewData playerData;
    [SerializeField] private PlayerData player;
    private PlayerViewDescription playerViewDescription;
    private PlayerViewOverviewDefault overviewDefault;
    private PlayerViewOverviewContractContent overviewContract;
    private PlayerViewContractContent playerViewContract;
    private PlayerViewSkillContent playerViewSkill;
    private PlayerViewStatContent playerViewStat;
    private PlayerViewOverviewOfferContent playerViewOffer;
    /// <summary>
    /// contentGroup, titleGroup and detailGroup are hidden together by SetLoadingState while a load
    /// is in progress.
    /// </summary>
    [SerializeField] private RectTransform contentGroup;
    [SerializeField] private RectTransform titleGroup;
    [SerializeField] private RectTransform detailGroup;
    /// <summary>
    /// Start replaces any serialized value with the first 12 options from NationalitiesManager.
    /// setCountryDropdown rebuilds the dropdown from this list.
    /// </summary>
    [SerializeField] private List<Dropdown.OptionData> countryList;
    [SerializeField] private SetJerseyTemplate jerseyTemplate;

    //Translate
    [SerializeField] private TextMeshProUGUI teamTitle;
    [SerializeField] private TextMeshProUGUI ageTitle;
    [SerializeField] private TextMeshProUGUI nationalityTitle;
    [SerializeField] private TextMeshProUGUI qualityTitle;
    [SerializeField] private TextMeshProUGUI roleTitle;
    [SerializeField] private TextMeshProUGUI specialAbilityTitle;
	
	[SerializeField] private Text numberTextTitle;
    [SerializeField] private Text nameTextTitle;
    [SerializeField] private Text lastNameTextTitle;
    [SerializeField] private Text nationalityTextTitle;
    [SerializeField] private Text numberWarningText;

    /// <summary>
    /// Set by LoadPlayerDataRoutine before a request and cleared inside each network callback. The
    /// coroutine waits on it, and IsBusy exposes it.
    /// </summary>
    bool loading = false;
    bool isAllowToEditName = false;
    /// <summary>
    /// Re-entrancy guard shared by both name fields. When a field's text is replaced with its
    /// sanitized form, the nested onValueChanged call skips sanitizing.
    /// </summary>
    bool ignoreRemoveSpecialCharacters = false;

    /// <summary>
    /// Sell-eligibility messages built once in Start and returned by CanSellPlayer.
    /// </summary>
    string defaultSellPlayerMessage;
    string cannotSellPlayerNotInSquadMessage;
    string cannotSellPlayerCountMinimumMessage;
    string cannotSellPlayerDuringPromotionMessage;

    /// <summary>
    /// Set after a successful detail change, so Deactivate refreshes the sub-squad once and then
    /// clears the flag.
    /// </summary>
    bool isRequiredToUpdateSubSquad = false;
    /// <summary>
    /// One-shot callback. Deactivate invokes it and then clears it, so it runs at most once per
    /// SetOnClosedCallback.
    /// </summary>
    UnityAction onClosedCallback = null;

    /// <summary>
    /// View-mode flags written only by LoadPlayerData. They decide which overview panel PopulateUI
    /// shows and which club name GetClubName reports.
    /// </summary>
    public bool ShowTransferView { get; private set; }
    public bool ShowOpponentView { get; private set; }
    public bool AvailableToBuy { get; private set; }
    /// <summary>
    /// The viewing club owns the player only when the popup is in neither transfer nor opponent
    /// mode. This gates the default overview and the contract tab.
    /// </summary>
    public bool IsUserOwner()
    {
        return !ShowTransferView && !ShowOpponentView;
    }
    public string TeamName { get; private set; }
    public bool IsBusy {
        get { return loading; }
    }
    public bool IsAllowToEditName
    {
        get { return isAllowToEditName; }
    }
    /// <summary>
    /// Keeps the shirt-number field to positive integers. Text that does not parse, or a value of 0
    /// or less, clears the field. A valid number toggles the "already used" warning, touching the
    /// warning's active state only when it actually changes. For example, typing "7" while a
    /// teammate wears 7 shows the warning.
    /// </summary>
    public void OnEditNumberValueChanged(string value)
    {
        int newShirtNumber;
        bool isConvertNumberSuccess = int.TryParse(value, out newShirtNumber);
        if (isConvertNumberSuccess)
        {
            if (newShirtNumber <= 0)
            {
                EditPlayerNumberInputField.text = string.Empty;
            }
            else
            {
                bool isUsedByOtherPlayers = this.IsShirtNumberUsedByOtherPlayers(newShirtNumber);
                if (numberWarningText.gameObject.activeSelf != isUsedByOtherPlayers)
                {
                    numberWarningText.gameObject.SetActive(isUsedByOtherPlayers);
                }
            }
        }
        else
        {
            EditPlayerNumberInputField.text = string.Empty;
        }
    }
    /// <summary>
    /// Scans the local squad for another player with this shirt number. The player being viewed is
    /// skipped by comparing IDs with the loaded view. The method returns at the first match and
    /// returns false for an empty squad.
    /// </summary>
    private bool IsShirtNumberUsedByOtherPlayers(int shirtNumber)
    {
        SquadData squadData = UserManager.Instance.SquadData;
        List<PlayerData> playerList = squadData.Players;
        int playerCount = playerList.Count;
        for (int i = 0; i < playerCount; ++i)
        {
            PlayerData playerData = playerList[i];
            if (playerData.ShirtNumber != shirtNumber || playerData.ID == this.playerData.ID)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    public void OnEditNumberEndEdit(string value)
    {
    }

    /// <summary>
    /// Wiring order matters. The dropdown must have options before any listener reads
    /// EditNationalityDropDown.value. The child components must be found before PopulateUI or
    /// UpdateEditPlayerCost use them.
    /// </summary>
    void Start()
    {
        this.SetTabContentStatus();
        this.SetSwitchContent();
        EditNationalityDropDown.ClearOptions();
        // Only the first 12 nations become the default dropdown options. setCountryDropdown later
        // appends the viewed player's nation if it is not among them.
        EditNationalityDropDown.AddOptions(countryList = loadCountryOptions(12));
        CancelEditNameButton.onClick.AddListener(HandleCancelEditName);

        // Passing true includes inactive children, so panels that start hidden are still found.
        // The description, overview and contract components receive a back-reference to this
        // popup.
        playerViewDescription = GetComponentInChildren<PlayerViewDescription>(true);
        playerViewDescription.playerViewPopup = this;
        overviewDefault = GetComponentInChildren<PlayerViewOverviewDefault>(true);
        overviewDefault.playerViewPopup = this;
        overviewContract = GetComponentInChildren<PlayerViewOverviewContractContent>(true);
        overviewContract.playerViewPopup = this;
        playerViewContract = GetComponentInChildren<PlayerViewContractContent>(true);
        playerViewContract.playerViewPopup = this;
        playerViewSkill = GetComponentInChildren<PlayerViewSkillContent>(true);
        playerViewStat = GetComponentInChildren<PlayerViewStatContent>(true);
        playerViewOffer = GetComponentInChildren<PlayerViewOverviewOfferContent>(true);

        // Any change to the number or nationality recomputes the edit cost and the confirm button
        // state.
        EditPlayerNumberInputField.onValueChanged.AddListener(delegate { UpdateEditPlayerCost(); });
        EditNationalityDropDown.onValueChanged.AddListener(delegate { UpdateEditPlayerCost(); });

        // The text is sanitized with StringUtilHelper.RemoveSpecialCharacters. If that changes it,
        // the field's text is replaced and the method returns. The nested onValueChanged call then
        // sees the guard set, resets it and updates the cost. If nothing changes, the guard is
        // reset here and the cost is updated directly. Either way UpdateEditPlayerCost runs once
        // per user edit.
        EditFirstNameInputField.onValueChanged.AddListener((a) =>
        {
            if (!ignoreRemoveSpecialCharacters)
            {
                ignoreRemoveSpecialCharacters = true;
                string result = StringUtilHelper.RemoveSpecialCharacters(this.EditFirstNameInputField.text);
                if (result != this.EditFirstNameInputField.text)
                {
                    EditFirstNameInputField.text = result;
                    return;
                }
            }
            ignoreRemoveSpecialCharacters = false;
            UpdateEditPlayerCost();
        });

        EditLastNameInputField.onValueChanged.AddListener((a) =>
        {
            if (!ignoreRemoveSpecialCharacters)
            {
                ignoreRemoveSpecialCharacters = true;
                string result = StringUtilHelper.RemoveSpecialCharacters(this.EditLastNameInputField.text);
                if (result != this.EditLastNameInputField.text)
                {
                    EditLastNameInputField.text = result;
                    return;
                }
            }
            ignoreRemoveSpecialCharacters = false;
            UpdateEditPlayerCost();
        });

        // This is a second listener on the number field. It runs alongside the cost-update
        // listener added above.
        EditPlayerNumberInputField.onValueChanged.AddListener(this.OnEditNumberValueChanged);
        EditPlayerNumberInputField.onEndEdit.AddListener(this.OnEditNumberEndEdit);

        defaultSellPlayerMessage = "Sell a player to a cricketer agent. You will get cash immediately and free space for new players.";
        cannotSellPlayerNotInSquadMessage = "Cannot sell. This player is not in your squad.";
        // The minimum squad size is read from GameSettings only once, here, so the message keeps
        // the value from when Start ran.
        cannotSellPlayerCountMinimumMessage = "Cannot sell. Minimum of " + DataManager.Instance.GameSettings.MinPlayerInSquad + " players is needed in squad";
        cannotSellPlayerDuringPromotionMessage = "Cannot sell. This player is under promotion in Agency";
        PrepareLocalization();
    }

    /// <summary>
    /// Replaces the fixed title, tab, edit-form and button labels with localized text. Tab labels
    /// are upper-cased.
    /// </summary>
    private void PrepareLocalization()
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;
        teamTitle.text = localizationManager.GetText(LocalizationKeys.Menu.team);
        ageTitle.text = localizationManager.GetText(LocalizationKeys.Menu.age);
        nationalityTitle.text = localizationManager.GetText(LocalizationKeys.Menu.nationality);
        qualityTitle.text = localizationManager.GetText(LocalizationKeys.Menu.quality);
        roleTitle.text = localizationManager.GetText(LocalizationKeys.Menu.roles);
        specialAbilityTitle.text = localizationManager.GetText(LocalizationKeys.Menu.specialty);

        Text overviewToggleText = overviewToggle.GetComponentInChildren<Text>();
        overviewToggleText.text = localizationManager.GetText(LocalizationKeys.Menu.overview).ToUpper();

        Text skillsToggleText = skillsToggle.GetComponentInChildren<Text>();
        skillsToggleText.text = localizationManager.GetText(LocalizationKeys.Menu.skills).ToUpper();

        Text statsToggleText = statsToggle.GetComponentInChildren<Text>();
        statsToggleText.text = localizationManager.GetText(LocalizationKeys.Menu.stats).ToUpper();

        Text contractToggleText = contractToggle.GetComponentInChildren<Text>();
        contractToggleText.text = localizationManager.GetText(LocalizationKeys.Menu.contract).ToUpper();

        numberTextTitle.text = localizationManager.GetText(LocalizationKeys.Menu.number);
        nameTextTitle.text = localizationManager.GetText(LocalizationKeys.Menu.name);
        lastNameTextTitle.text = localizationManager.GetText(LocalizationKeys.Menu.last_name);
        nationalityTextTitle.text = localizationManager.GetText(LocalizationKeys.Menu.nationality);

        TextMeshProUGUI confirmEditText = ConfirmEditNameButton.GetComponentInChildren<TextMeshProUGUI>();
        confirmEditText.text = localizationManager.GetText(LocalizationKeys.Menu.confirm);

        TextMeshProUGUI cancelEditText = CancelEditNameButton.GetComponentInChildren<TextMeshProUGUI>();
        cancelEditText.text = localizationManager.GetText(LocalizationKeys.Menu.cancel);

        numberWarningText.text = localizationManager.GetText(LocalizationKeys.Menu.shirt_number_used);
    }

    /// <summary>
    /// Copies at most `num` options from NationalitiesManager, keeping each flag image. Names
    /// longer than 40 characters are cut to 37 characters plus "...". For example, a 45-character
    /// name becomes exactly 40 characters.
    /// </summary>
    private List<Dropdown.OptionData> loadCountryOptions(int num)
    {
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

        List<Dropdown.OptionData> optionBuffer = NationalitiesManager.Instance.GetCountryOptions();
        int count = 0;
        foreach (Dropdown.OptionData data in optionBuffer)
        {
            options.Add(new Dropdown.OptionData()
            {
                image = data.image,
                text = data.text.Length > 40 ? (data.text.Substring(0, 37) + "...") : data.text
            });

            // The count is checked after adding, so exactly `num` options are taken when enough
            // exist. Fewer are taken if the source list is shorter.
            count++;
            if (count >= num)
                break;
        }
        return options;
    }

    /// <summary>
    /// Rebuilds the nationality dropdown from countryList as fresh copies. If no option maps to the
    /// player's ISO code, that nation's flag and name are appended with the same 40-character
    /// truncation rule, so the player's own nation is always selectable.
    /// </summary>
    private void setCountryDropdown(string currentISOCountry)
    {
        bool contains = false;
        List<Dropdown.OptionData> tempList = new List<Dropdown.OptionData>();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        foreach (Dropdown.OptionData data in countryList)
        {
            if (NationalitiesManager.Instance.FindISOCode(data.text) == currentISOCountry)
                contains = true;
            options.Add(new Dropdown.OptionData(data.text, data.image));
        }
        if (!contains)
            options.Add(new Dropdown.OptionData()
            {
                image = FlagManager.GetFlag(currentISOCountry),
                text = NationalitiesManager.Instance.FindNation(currentISOCountry).Length > 40 ? 
                NationalitiesManager.Instance.FindNation(currentISOCountry).Substring(0, 37) + "..." : NationalitiesManager.Instance.FindNation(currentISOCountry)
            });
        EditNationalityDropDown.ClearOptions();
        EditNationalityDropDown.AddOptions(options);
    }

    /// <summary>
    /// Hides the main groups while loading (true) and reveals them once data has been populated
    /// (false).
    /// </summary>
    public void SetLoadingState(bool isLoading)
    {
        contentGroup.gameObject.SetActive(!isLoading);
        titleGroup.gameObject.SetActive(!isLoading);
        detailGroup.gameObject.SetActive(!isLoading);
    }

    /// <summary>
    /// Every activation starts in the loading state with the loader shown and the shirt-number
    /// warning hidden. LoadPlayerDataRoutine reverses this after a successful load.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        LoaderPopup.Show();
        SetLoadingState(true);

        numberWarningText.gameObject.SetActive(false);
    }
    /// <summary>
    /// On close, the owner's callback runs first. Then the squad table row is refreshed if the
    /// player is still in the squad, and the sub-squad is refreshed if a detail change requested
    /// it. The training list is refreshed only while it is visible.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        if (onClosedCallback != null)
        {
            onClosedCallback();
            onClosedCallback = null;
        }
        if (Squad.Instance != null)
        {
            bool isInSquad = UserManager.Instance.SquadData.IsInSquad(player.ID);
            if (isInSquad)
            {
                Squad.Instance.TablePage.UpdatePlayerData(player);
            }

            if (Squad.Instance.SubSquad != null && isRequiredToUpdateSubSquad == true)
            {
                Squad.Instance.SubSquad.UpdateData();
                isRequiredToUpdateSubSquad = false;
            }
        }

        if (TrainingSelectPlayerContent.Instance != null
            && TrainingSelectPlayerContent.Instance.gameObject.activeInHierarchy)
        {
            TrainingSelectPlayerContent.Instance.RefreshData(true);
        }
    }

    public void SetSwitchContent()
    {
        overviewContent.gameObject.SetActive(overviewToggle.isOn);
        skillsContent.gameObject.SetActive(skillsToggle.isOn);
        trainerContent.gameObject.SetActive(trainerToggle.isOn);
        contractContent.gameObject.SetActive(contractToggle.isOn);
    }

    public void SetTabContentStatus()
    {
        SetToggleState(overviewToggle);
        SetToggleState(skillsToggle);
        SetToggleState(trainerToggle);
        SetToggleState(contractToggle);
    }
    private void SetToggleState(Toggle contentToggle)
    {
        if (contentToggle.isOn)
        {
            contentToggle.GetComponentInChildren<Text>(true).color = enableFontColor;
        }
        else
        {
            contentToggle.GetComponentInChildren<Text>(true).color = disableFontColor;
        }
    }

    /// <summary>
    /// Looking up by position through the loop means an index outside the squad's range loads
    /// nothing rather than throwing.
    /// </summary>
    public void LoadPlayerData(int index)
    {
        for (int i = 0; i < UserManager.Instance.SquadData.Players.Count; i++)
        {
            if (i != index)
                continue;

            LoadPlayerData(UserManager.Instance.SquadData.Players[i], UserManager.Instance.ClubData.ID);

            break;
        }
    }

    /// <summary>
    /// Stores the mode flags and starts loading, then resets the tabs to Overview and applies the
    /// given jersey or the club's current one. StartCoroutine runs the routine up to its first wait
    /// immediately, so the network request is sent before the tabs are reset. The UI itself fills
    /// only after the response.
    /// </summary>
    public void LoadPlayerData(PlayerData data, System.Guid clubID, bool transferView = false, bool canBuy = false, bool opponentView = false, bool allowToEditName = true, ClubJerseyData jerseyData = null, string teamName = null)
    {
        // The loader is shown only if it is not already up, for example when Activate has already
        // shown it.
        if (!LoaderPopup.IsShowing())
        {
            LoaderPopup.Show();
        }

        this.player = data;
        this.TeamName = teamName;
        ShowTransferView = transferView;
        ShowOpponentView = opponentView;
        AvailableToBuy = canBuy;
        isAllowToEditName = allowToEditName;
        StartCoroutine(LoadPlayerDataRoutine(this.player.ID, clubID, transferView));

        skillsToggle.isOn = false;
        trainerToggle.isOn = false;
        contractToggle.isOn = false;
        overviewToggle.isOn = true;
        SetTabContentStatus();
        SetSwitchContent();

        if (jerseyData != null)
        {
            jerseyTemplate.SetShirtPattern(jerseyData);
        }
        else
        {
            jerseyTemplate.SetShirtPattern(ClubJerseyHelper.GetCurrentJersey());
        }
    }
    /// <summary>
    /// Sends one of two requests depending on transferView, then waits for the callback to clear
    /// `loading`. The transfer request also carries the club's league competitive ID and the
    /// tutorial flag. The other request carries the club ID and the club level.
    /// </summary>
    IEnumerator LoadPlayerDataRoutine(Guid playerID, Guid clubID, bool transferView = false)
    {
        loading = true;
        print("Load Player: ID = " + playerID + " Club = " + clubID + " transferView = " + transferView);
        if (transferView)
        {
            // A club with no League entry sends Guid.Empty as the competitive ID.
            Guid currentLeagueCompetitiveID = UserManager.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League) ? UserManager.Instance.ClubData.Competitives[CompetitiveType.League] : Guid.Empty;
            NetworkController.Instance.GetTransferPlayerViewData(playerID, currentLeagueCompetitiveID, TutorialManager.Instance.ShowTutorialTransferList, delegate (bool success, JObject data)
            {
                Debug.Log("transfer player view data:");
                Debug.Log(data);
                // The transfer path decides success from the response's "Success" field rather
                // than the callback's success argument.
                bool status = data["Success"].ToObject<bool>();
                if (status)
                {
                    this.playerData = data["PlayerView"].ToObject<PlayerViewData>();
                }
                else
                {
                    // A failed transfer lookup marks the popup to close and shows the "already
                    // purchased" backdrop. It then repopulates the scout list, whose completion
                    // hides the loader, and despawns this popup.
                    isClose = true;
                    TopMenu.Instance.Menu.SetBackDropPopupText(LocalizationManager.Instance.GetText(LocalizationKeys.Player.already_purchased));
                    TopMenu.Instance.Menu.PlayShowBackDropPopup();
                    TransferScoutContent.Instance.PopulateList(() =>
                    {
                        LoaderPopup.Hide();
                    }, false);
                    UIManager.inst.DespawnPopup("PlayerViewPopup");
                }

                loading = false;
            });
        }
        else
        {
            NetworkController.Instance.GetPlayerViewData(playerID, clubID, UserManager.Instance.ClubData.ClubLevel, delegate (bool success, JObject data)
            {
                Debug.Log("player view data:");
                Debug.Log(data);

                if (success)
                {
                    this.playerData = data["PlayerView"].ToObject<PlayerViewData>();
                }
                else
                {
                    LoaderPopup.Hide();
                    UIManager.inst.DespawnPopup("PlayerViewPopup");
                }
                loading = false;
            });
        }

        // Both network callbacks clear `loading`, so the routine resumes only after a response. If
        // either lookup fails, playerData keeps its previous value and the popup is despawned,
        // so the UI is populated only when the loaded view has a non-empty ID.
        yield return new WaitWhile(() => loading);
        if (this.playerData.ID != System.Guid.Empty)
        {
            PopulateUI();
            LoaderPopup.Hide();
            SetLoadingState(false);
            overviewDefault.PlayTutorial();
        }
    }

    public void SetOnClosedCallback(UnityAction callback)
    {
        this.onClosedCallback = callback;
    }

    /// <summary>
    /// Checks run in a fixed order, and the first failing one sets the message. The order is: the
    /// player must be in the squad, the squad must be above the minimum size, and the player must
    /// not be under promotion. On success the default sell message is returned.
    /// </summary>
    private bool CanSellPlayer(Guid playerID, out string displayedMessage)
    {
        UserManager userManager = UserManager.Instance;
        SquadData squadData = userManager.SquadData;
        PromoterModel promoter = userManager.ClubData.Promoter;

        displayedMessage = this.defaultSellPlayerMessage;

        if (!squadData.IsInSquad(playerID))
        {
            displayedMessage = this.cannotSellPlayerNotInSquadMessage;
            return false;
        }

        // Blocking at equality keeps the squad at or above the minimum. With a minimum of 15, a
        // squad of exactly 15 cannot sell.
        if (squadData.Players.Count <= DataManager.Instance.GameSettings.MinPlayerInSquad)
        {
            displayedMessage = this.cannotSellPlayerCountMinimumMessage;
            return false;
        }

        if (promoter.ContainPlayer(playerID))
        {
            displayedMessage = this.cannotSellPlayerDuringPromotionMessage;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the nationality dropdown to its first option whenever the popup is disabled.
    /// </summary>
    private void OnDisable()
    {
        EditNationalityDropDown.value = 0;
    }

    /// <summary>
    /// Fills every panel from the loaded view and the stored player. The header and skills come
    /// first, then the contract values and sell state. After that the mode-dependent panels and
    /// tooltips are set, and the statistics come last.
    /// </summary>
    private void PopulateUI()
    {
        SetPlayerName();
        // The server-supplied club name is preferred. When it is empty, GetClubName derives one
        // from the view mode.
        teamText.text = string.IsNullOrEmpty(this.playerData.ClubName) ? GetClubName() : playerData.ClubName;
        ageText.text = playerData.Age.ToString();
        SetStars(playerData.CAStar);

        // Score is rounded to a whole percent, so 67.6 shows "68%". The rating keeps up to two
        // decimals, so 4.567 shows "(4.57)" and 4.5 shows "(4.5)".
        scoreText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.CAScore));
        ratingText.text = string.Format("({0:0.##})", playerData.CARating);

        SetRoles();
        SetSpeciality();

        SetBasicInfo();
        SetSkills();
        SetTrainingStatus();

        contractText.text = playerData.ContractDuration.ToString();
        marketValueText.text = string.Format("{0}M", playerData.MarketValue);
        seasonWageText.text = string.Format("{0}K", playerData.Wage);

        string displayMessage;
        bool canSell = CanSellPlayer(player.ID, out displayMessage);
        playerViewContract.SetSeasonWageDescriptionText(displayMessage);
        // The extend-contract button is enabled only when fewer than 3 contract units remain and
        // the player has not reached retirement age. Sell availability comes from CanSellPlayer.
        playerViewContract.SetButtonState(playerData.ContractDuration < 3 && player.Age != player.RetireAge, canSell);

        bool isRetiring = false;
        // Retirement is judged from the squad's copy of the player. A player not in the squad
        // counts as not retiring.
        PlayerData currentPlayer = UserManager.Instance.SquadData.GetPlayerData(playerData.ID);
        if (currentPlayer != null)
        {
            isRetiring = (currentPlayer.RetireAge == currentPlayer.Age);
        }

        playerViewContract.SetDefaultTextValue(playerData.ContractDuration, playerData.MarketValue, playerData.Wage, isRetiring);
        playerViewContract.SetExtendContractValue(playerData.ContractDuration, player.Wage, player.ContractRenewCost);
        playerViewContract.SetSellNowValue(playerData.SaleNow);

        // Exactly one overview variant is visible per mode: contract for transfer, offer for
        // opponent, default for owner. The contract tab appears only for owners.
        overviewContract.gameObject.SetActive(ShowTransferView);
        playerViewOffer.gameObject.SetActive(ShowOpponentView);
        overviewDefault.gameObject.SetActive(IsUserOwner());
        overviewContract.SetPlayerData(player.MarketValue, playerData.Wage);
        overviewContract.SetButtonValue(player.TokenPrice, player.MarketValue);
        overviewContract.SetContractContent(!AvailableToBuy);
        playerViewOffer.SetPlayerData(player.MarketValue, playerData.Wage);
        contractToggle.gameObject.SetActive(IsUserOwner());

        playerViewDescription.SetTooltipText(player.FirstName + " " + player.LastName, Mathf.RoundToInt(playerData.CAScore), CalculatePercentToNextStar(), Mathf.RoundToInt(playerData.CARating));
        playerViewSkill.SetBattingTooltipText(player.FirstName + " " + player.LastName, Mathf.RoundToInt(playerData.AttackCAScore), Mathf.RoundToInt(playerData.AttackCARating));
        playerViewSkill.SetFieldingTooltipText(player.FirstName + " " + player.LastName, Mathf.RoundToInt(playerData.DefenseCAScore), Mathf.RoundToInt(playerData.DefenseCARating));
        playerViewSkill.SetPhyMentalTooltipText(player.FirstName + " " + player.LastName, Mathf.RoundToInt(playerData.PhysicalCAScore), Mathf.RoundToInt(playerData.PhysicalCARating));

        PlayerStatistics stats = this.playerData.Stats;
        playerViewStat.SetLeagueStatValue(stats.MVPs, stats.MatchesPlayed, stats.Runs, stats.Centuries, stats.WicketsDowned, stats.Form, stats.TotalRuns, stats.TotalMatchesPlayed);
    }

    /// <summary>
    /// Counts points left to the next 20-point star boundary and rounds to an int. A score of 67.4
    /// gives 20 - 7.4 = 12.6, which rounds to 13. A score of exactly 60 gives 20.
    /// </summary>
    int CalculatePercentToNextStar()
    {
        return Mathf.RoundToInt(20f - (playerData.CAScore % 20));
    }

    /// <summary>
    /// The owner view uses the user's club name. A buyable transfer shows "N/A". Any other transfer
    /// uses the supplied team name, or "Hidden" when none was given.
    /// </summary>
    string GetClubName()
    {
        if (!ShowTransferView)
        {
            return UserManager.Instance.ClubData.Name;
        }
        else if (AvailableToBuy)
        {
            return "N/A";
        }
        else
        {
            return TeamName != null ? TeamName : "Hidden";
        }
    }

    /// <summary>
    /// Fills the physical and fame values and resets the overview's morale, condition and injury
    /// bars.
    /// </summary>
    void SetBasicInfo()
    {
        PlayerViewOverviewContent overViewContent = this.overviewContent.GetComponent<PlayerViewOverviewContent>();
        // PlayerFameTitle must be a key in PlayerFameRange, because the dictionary indexer is used
        // directly.
        DataManager.Range range = DataManager.Instance.ClubFameSettings.PlayerFameRange[player.PlayerFameTitle];

        // The fame bar runs from 0 to the upper bound of the player's fame-title range.
        overViewContent.SetPlayerPhysicalValue(player.Weight, player.Height, player.PlayerFame, 0, range.Upper, player.PlayerFameTitle.ToLower());

        this.overviewDefault.ResetSelectedRecovery();
        this.overviewDefault.SetMoraleBar(playerData.Morale);
        this.overviewDefault.SetConditionBar(Mathf.RoundToInt((float)playerData.Condition));
        // The injury bar shows injuryDay only while the player is injured, and 0 otherwise.
        this.overviewDefault.SetInjuryBar((playerData.IsPlayerInjured) ? playerData.injuryDay : 0);
    }

    /// <summary>
    /// Hides every star and then shows the first `stars` of them. This expects stars to be between
    /// 0 and starImages.Count.
    /// </summary>
    void SetStars(int stars)
    {
        foreach (Image image in starImages)
        {
            image.gameObject.SetActive(false);
        }
        for (int i = 0; i < stars; i++)
        {
            starImages[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes role, speciality and training display from the stored player without making a
    /// server request.
    /// </summary>
    public void SetRolesAndSpecialityData()
    {
        SetRoles();
        SetSpeciality();
        SetTrainingStatus();
    }

    void SetRoles()
    {
        playerViewDescription.SetPlayerRole(player.Role);
    }

    /// <summary>
    /// An empty speciality ID maps to SPEC.NONE. Otherwise the speciality is looked up by ID and
    /// its name is converted to a SPEC value.
    /// </summary>
    void SetSpeciality()
    {
        Guid currentPlayerSpecialityID = player.SpecialityID;
        if (currentPlayerSpecialityID == Guid.Empty)
        {
            playerViewDescription.SetPlayerSpecialAbility(SPEC.NONE);
        }
        else
        {
            SpecialityData currentPlayerSpecialityData = DataManager.Instance.GetSpecialityByID(currentPlayerSpecialityID);
            SPEC specialit = UIHelper.GetSPECFromSpecialtyString(currentPlayerSpecialityData.Name);
            playerViewDescription.SetPlayerSpecialAbility(specialit);
        }
    }

    void SetTrainingStatus()
    {
        playerViewDescription.SetTrainingStatus(
            isTrainingRole: player.IsTrainingRole,
            roleTrainingProgress: player.RoleTrainingProgress,
            currentRoleTraining: player.CurrentRoleTraining,
            isTrainingSpeciality: player.IsTrainingSpeciality,
            specialityTrainingProgress: player.SpecialityTrainingProgress,
            currentSpecialityTraining: player.CurrentSpecialityTraining
            );
    }
    /// <summary>
    /// Each skill is rounded to a whole percent. The three group averages show their score as a
    /// percent and their rating rounded in parentheses.
    /// </summary>
    void SetSkills()
    {
        battingText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Batting));
        dexterityText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Dexterity));
        decisionMakingText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.DecisionMaking));
        anticipationText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Anticipation));
        battingCreativityText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.BattingCreativity));
        battingAveragePercentText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.AttackCAScore));
        battingAverageRatingText.text = string.Format("({0})", Mathf.RoundToInt(playerData.AttackCARating));

        bowlingText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Bowling));
        catchingText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Catching));
        divingText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Diving));
        bowlCreativityText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.BowlCreativity));
        throwingText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Throwing));
        fieldingAveragePercentText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.DefenseCAScore));
        fieldingAverageRatingText.text = string.Format("({0})", Mathf.RoundToInt(playerData.DefenseCARating));

        strengthText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Strength));
        speedText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Speed));
        staminaText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Stamina));
        reactionText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Reaction));
        communicationText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.Communication));
        physicalAveragePercentText.text = string.Format("{0}%", Mathf.RoundToInt(playerData.PhysicalCAScore));
        physicalAverageRatingText.text = string.Format("({0})", Mathf.RoundToInt(playerData.PhysicalCARating));
    }

    /// <summary>
    /// Sets the header name and nationality, rebuilds the nationality dropdown for this player,
    /// then fills the edit form. The dropdown must be rebuilt before the form searches it for the
    /// player's nation.
    /// </summary>
    void SetPlayerName()
    {
        nameText.text = string.Format("{0} {1}", playerData.FirstName, playerData.LastName);
        string nationName = NationalitiesManager.Instance.FindNation(playerData.Nationality);
        // Long nation names are cut for the header. A name of up to 17 characters shows in full. A
        // 20-character name becomes its first 15 characters plus "..", which is 17 characters.
        nationalityText.text = nationName.Length <= 17 ? nationName : (nationName.Substring(0, 15) + "..");
        nationalFlagImage.sprite = FlagManager.GetFlag(playerData.Nationality);

        setCountryDropdown(playerData.Nationality);

        SetPlayerDetailsInEditableFields();
    }

    public void SetSellSuccessText(string firstName)
    {
        string sellCompleteText = LocalizationManager.Instance.GetText(LocalizationKeys.Player.sell_complete);
        TopMenu.Instance.Menu.SetBackDropPopupText(string.Format(sellCompleteText, firstName));
    }

    /// <summary>
    /// Loads the current first name, last name, shirt number and nation into the edit form. Setting
    /// the texts fires the fields' change listeners.
    /// </summary>
    public void SetPlayerDetailsInEditableFields()
    {
        EditFirstNameInputField.text = playerData.FirstName;
        EditLastNameInputField.text = playerData.LastName;
        EditPlayerNumberInputField.text = this.player.ShirtNumber.ToString();

        List<Dropdown.OptionData> countryOptions = EditNationalityDropDown.options;

        EditNationalityDropDown.value = 0;
        // Selects the option whose country is the player's nationality. If none matches, the
        // dropdown stays at index 0.
        for (int i = 0; i < countryOptions.Count; ++i)
        {
            if (Util.NationUtil.Instance.FindISOCode(countryOptions[i].text, false) != playerData.Nationality)
                continue;

            EditNationalityDropDown.value = i;
            break;
        }
        // Recomputes the cost last, so the confirm button reflects the freshly loaded values.
        UpdateEditPlayerCost();
    }

    void HandleCancelEditName()
    {

    }

    public PlayerData GetPlayerData()
    {
        return this.player;
    }

    /// <summary>
    /// Reloads using the squad's current copy of the player.
    /// </summary>
    public void UpdatePlayerData()
    {
        UpdatePlayerData(UserManager.Instance.SquadData.GetPlayerData(player.ID));
    }

    /// <summary>
    /// A reload keeps only the transfer flag. AvailableToBuy and ShowOpponentView become false,
    /// name editing is allowed, the team name is cleared, and the club's current jersey is used.
    /// </summary>
    public void UpdatePlayerData(PlayerData player)
    {
        LoadPlayerData(player, UserManager.Instance.ClubData.ID, ShowTransferView);
    }

    /// <summary>
    /// Extends the contract only if the user can pay. Money equal to the renew cost is enough. If
    /// money falls short, the item pack popup opens on its Cash tab and no request is sent.
    /// </summary>
    public void ExtendContract(Guid playerID)
    {
        PlayerData player = UserManager.Instance.SquadData.GetPlayerData(playerID);
        if (player.ContractRenewCost > UserManager.Instance.UserData.money)
        {
            ItemPackPopup popup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
            popup.SetStartTab(ItemPackPopup.ItemPackType.Cash);
            return;
        }

        NetworkController.Instance.ExtendContract(playerID, delegate (bool success, JObject data)
        {
            Debug.Log(data);
            // The server returns the updated player, which replaces the squad copy before the
            // popup reloads from it.
            PlayerData oPlayerData = JObject.FromObject(data["CricketPlayerData"]).ToObject<PlayerData>();
            UserManager.Instance.SquadData.UpdatePlayerData(oPlayerData);
            UserManager.Instance.UpdateInAppItemsAmount(data, true);

            UpdatePlayerData();
            TopMenu.Instance.Menu.UpdateNotifications();
        });
    }

    public void SellPlayer(Guid playerID)
    {
        LoaderPopup.Show();
        // Squad changes are checked first. When they are blocked, the popup closes without
        // contacting the sell endpoint; the squad page, if it was ever opened, shows why.
        MatchDataManager.Instance.CanModifySquadData(canModify =>
        {
            if (!canModify)
            {
                if (Squad.Instance != null)
                {
                    Squad.Instance.ShowSaveUnavailablePopup();
                }
                UIManager.inst.DespawnPopup("PlayerViewPopup");
                LoaderPopup.Hide();
                return;
            }

            NetworkController.Instance.SellPlayer(playerID, delegate (bool success, JObject data)
            {
                Debug.Log(data);
                // The whole squad is replaced with the one returned by the server.
                SquadData newSquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
                UserManager.Instance.SquadData = newSquadData;

                if (TablePage.Instance != null)
                {
                    TablePage.Instance.SaveFormationSetting();
                }

                TopMenu.Instance.StartUpdatingItemsAmount();
                UserManager.Instance.UpdateInAppItemsAmount(data);
                AchievementManager.Instance.UpdateAchievements(data);

                if (ClubFameBadgeManager.Instance != null)
                {
                    ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
                }

                if (TablePage.Instance != null && TablePage.Instance.gameObject.activeSelf == true)
                {
                    TablePage.Instance.IsScrollRectOrderUpdated = true;
                }

                SquadManager.ReverseChange();
                if (Squad.Instance != null)
                {
                    // When the squad page exists, the success handling runs after its data update
                    // completes. Otherwise it runs at once.
                    Squad.Instance.UpdateData(OnSellPlayerCallback);
                }
                else
                {
                    OnSellPlayerCallback();
                }

                TopMenu.Instance.Menu.UpdateNotifications();
            });
        });
    }

    /// <summary>
    /// Runs after a sale to announce the sold player, hide the loader and close the popup. It then
    /// animates a money icon from this popup for the sale amount converted to int. Finally it
    /// reschedules contract-expiry notifications for the changed squad.
    /// </summary>
    private void OnSellPlayerCallback()
    {
        string playerName = PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12);

        SetSellSuccessText(playerName);
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
        LoaderPopup.Hide();
        UIManager.inst.DespawnPopup("PlayerViewPopup");
        UIManager.inst.SetFlyObject(UIManager.IconType.Money, GetComponent<RectTransform>(), (int)playerData.SaleNow, 3, false);
        if (Squad.Instance != null)
        {
            Squad.RevertChanges();
            SaveSquadPanel.HidePanel();
        }
        LocalNotificationManager.Instance.SchedulePlayerContractExpire();
    }

    /// <summary>
    /// Valid shirt numbers are 1 to 99 inclusive, so 0 and 100 are rejected.
    /// </summary>
    private bool IsShirtNumberValid(int shirtNumber)
    {
        if (shirtNumber <= 0 || shirtNumber >= 100)
        {
            return false;
        }
        return true;
    }

    /// <summary>Gives the player that uses <c>currentShirtNumber</c> the shirt number <c>replaceWithShirtNumber</c>.</summary>
    /// <returns>True if the numbers differ and a player using <c>currentShirtNumber</c> was found.</returns>
    private bool TryReplaceShirtNumberOfThePlayer(int currentShirtNumber, int replaceWithShirtNumber)
    {
        if (currentShirtNumber == replaceWithShirtNumber)
        {
            return false;
        }

        SquadData squadData = UserManager.Instance.SquadData;

        PlayerData playerThatUsesCurrentNumber = null;
        bool success = squadData.TryToFindPlayerUsingShirtNumber(currentShirtNumber, out playerThatUsesCurrentNumber);
        if (!success)
        {
            return false;
        }

        // The request is sent and true is returned without waiting for the response. The callback
        // later writes the server's copy into the squad and the squad table.
        NetworkController.Instance.ChangePlayerDetail(
            playerThatUsesCurrentNumber.ID,
            playerThatUsesCurrentNumber.FirstName,
            playerThatUsesCurrentNumber.LastName,
            playerThatUsesCurrentNumber.Nationality,
            replaceWithShirtNumber,
            (bool p_success, JObject data) =>
            {
                Debug.Log(data);
                PlayerData playerData = JObject.FromObject(data["CricketPlayerData"]).ToObject<PlayerData>();
                squadData.UpdatePlayerData(playerData);

                if (Squad.Instance != null)
                {
                    Squad.Instance.TablePage.UpdatePlayerData(playerData);
                }
            }
        );

        return true;
    }

    /// <summary>
    /// Applies the edit form. The number must parse and lie in 1–99, or nothing happens. The viewed
    /// player must be in the local squad, since its current shirt number is read from there.
    /// </summary>
    public void ChangePlayerDetails()
    {
        int newShirtNumber = 0;
        bool success = int.TryParse(this.EditPlayerNumberInputField.text, out newShirtNumber);
        if (!success)
        {
            return;
        }

        bool valid = this.IsShirtNumberValid(newShirtNumber);
        if (!valid)
        {
            return;
        }

        PlayerData playerData = UserManager.Instance.SquadData.GetPlayerData(this.playerData.ID);

        // Swaps numbers. The teammate currently wearing the new number is given this player's old
        // number. Nothing is swapped when the number is unchanged or unused. For example, moving
        // from 7 to 10 sends teammate number 10 to 7.
        this.TryReplaceShirtNumberOfThePlayer(newShirtNumber, playerData.ShirtNumber);

        List<Dropdown.OptionData> countryOptions = EditNationalityDropDown.options;

        // The selected option's text is turned back into the ISO code sent to the server.
        string isoCode = Util.NationUtil.Instance.FindISOCode(countryOptions[EditNationalityDropDown.value].text, false);

        LoaderPopup.Show();

        // This request and the teammate swap above are sent independently, with no ordering
        // between their responses.
        NetworkController.Instance.ChangePlayerDetail(this.playerData.ID, EditFirstNameInputField.text, EditLastNameInputField.text, isoCode, newShirtNumber, delegate (bool res, JObject data)
        {
            Debug.Log(data);
            PlayerData updatedPlayerData = JObject.FromObject(data["CricketPlayerData"]).ToObject<PlayerData>();
            UserManager.Instance.SquadData.UpdatePlayerData(updatedPlayerData);
            UserManager.Instance.UpdateInAppItemsAmount(data, true);

            this.UpdatePlayerData();

            if (Squad.Instance != null)
            {
                SaveSquadPanel._instance.Cancel();
            }
            LoaderPopup.Hide();

            // Tells Deactivate to refresh the sub-squad after this change.
            isRequiredToUpdateSubSquad = true;
        });
    }

    /// <summary>
    /// Any empty field shows a cost of 0 and disables confirm. Otherwise the cost is shown, and
    /// confirm is disabled only when nothing changed.
    /// </summary>
    void UpdateEditPlayerCost()
    {
        if (EditFirstNameInputField.text == string.Empty || EditLastNameInputField.text == string.Empty || EditPlayerNumberInputField.text == string.Empty)
        {
            playerViewDescription.SetConfirmEditNameButton(0);
            ConfirmEditNameButton.interactable = false;
        }
        else
        {
            int cost = GetPlayerEditCost();
            playerViewDescription.SetConfirmEditNameButton(cost);
            // A shirt-number change is free but still counts as a change. The comparison is by
            // text, so "07" differs from "7". For example, if only the number changes from 7 to
            // 10, the cost is 0 and confirm is enabled. With no change at all, the cost is 0 and
            // confirm is disabled.
            bool isUnchangedValue = cost == 0 && EditPlayerNumberInputField.text == player.ShirtNumber.ToString();
            ConfirmEditNameButton.interactable = !isUnchangedValue;
        }
    }

    /// <summary>
    /// Charges the configured token cost when the nation, first name or last name differs from the
    /// loaded view. Otherwise it returns 0. The shirt number never affects the cost.
    /// </summary>
    public int GetPlayerEditCost()
    {
        List<Dropdown.OptionData> countryOptions = EditNationalityDropDown.options;
        string country = countryOptions[EditNationalityDropDown.value].text;
        string currentIsoCode = Util.NationUtil.Instance.FindISOCode(country, false);
        if (currentIsoCode == playerData.Nationality && EditFirstNameInputField.text == playerData.FirstName && EditLastNameInputField.text == playerData.LastName)
            return 0;
        else
            return DataManager.Instance.GameSettings.TokenCostForChangePlayerDetail;
    }

    /// <summary>
    /// Sets the inherited flag that lets a click on the overlay close the popup.
    /// </summary>
    public void SetClickBlackToQuit(bool enable)
    {
        this.isClickOverlayToclose = enable;
    }
}
