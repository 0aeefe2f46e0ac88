/*
 * Club screen with a front side that shows the saved ClubData, the sticker shelf and the fame
 * badge, and a back side that edits the club name, fan club name, city and country. The edit
 * button fills the form from ClubData. Each field listener strips special characters and
 * recomputes whether confirm is enabled and whether the token cost shows. Confirm checks gold,
 * shows the loader, asks the backend whether a changed name is already taken, then sends the
 * change and repopulates the screen from the response. isBusy links the pending name check to the
 * component's enabled state, so a reply that arrives after disable is dropped. The static Instance
 * is set at the end of Start and cleared in OnDestroy, and pagination is fixed at three sub-pages.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class Club : BaseContentCanvas
{
    [SerializeField] SetEmblemTemplate teamBadge;
    [SerializeField] SetJerseyTemplate homeJersey;

    //frontside
    [SerializeField] Button teamBadgeButton;
    [SerializeField] Button homeJerseyButton;
    [SerializeField] Button frontEditButton;
    /// <summary>
    /// Slid horizontally by animMoveToInventory before the inventory page opens.
    /// </summary>
    [SerializeField] RectTransform container;

    //frontside rightside
    [SerializeField] TextMeshProUGUI clubLevelText;
    [SerializeField] TextMeshProUGUI clubFoundedDateText;
    [SerializeField] Image countryFlag;
    [SerializeField] TextMeshProUGUI countryText;
    [SerializeField] TextMeshProUGUI cityText;
    [SerializeField] TextMeshProUGUI stadiumText;
    [SerializeField] TextMeshProUGUI capacityText;
    [SerializeField] TextMeshProUGUI managerNameText;
    [SerializeField] TextMeshProUGUI fanClubNameText;

    //Edit Back Side
    [SerializeField] RectTransform backGroup;
    [SerializeField] Button backCloseButton;
    [SerializeField] Button cancelButton;
    [SerializeField] Button confirmButton;
    /// <summary>
    /// This group and the value text below are shown only while the typed club name differs from
    /// the saved one, meaning the edit costs tokens.
    /// </summary>
    [SerializeField] RectTransform confirmIconGroup;
    [SerializeField] TextMeshProUGUI confirmValueText;

    [SerializeField] InputField clubNameInputField;
    [SerializeField] InputField fanClubNameInputField;
    [SerializeField] Dropdown countryDropdown;
    [SerializeField] InputField cityInputField;

    //sheldRightSide
    [SerializeField] TextMeshProUGUI sheldClubNameText;
    [SerializeField] Image stickerTop;
    [SerializeField] Image stickerRight;
    [SerializeField] Image stickerLeft;
    /// <summary>
    /// Refreshed from ClubTier and WorldRanking by RefreshDisplayedClubFameBadge.
    /// </summary>
    [SerializeField] ClubFameBadge clubFameBadge;

    [SerializeField] Image redFrameClubNameWarning;
    [SerializeField] TextMeshProUGUI clubNameWarningText;

    /// <summary>
    /// Filled with the current token cost each time the edit form opens.
    /// </summary>
    [SerializeField] TextMeshProUGUI tokenValueForChangeClubNameText;

    /// <summary>
    /// Null until Start has finished and again after OnDestroy.
    /// </summary>
    public static Club Instance
    {
        get { return instance; }
    }

    public SetJerseyTemplate HomeJersey { get { return homeJersey; } }
    public SetEmblemTemplate TeamEmblemBadge { get { return teamBadge; } }

    private static Club instance;

    /// <summary>
    /// Set only by a backend reply, or forced true when the reply lacks the value. It blocks
    /// confirm and shows the warning, and it is cleared on any club name edit and on disable.
    /// </summary>
    private bool isClubNameExist;
    /// <summary>
    /// True while an IsClubNameExist request is pending; OnDisable clears it so that a late reply
    /// is ignored.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// Re-entrancy guard shared by the three text-field listeners, letting each one rewrite its own
    /// field without stripping again.
    /// </summary>
    private bool ignoreRemoveSpecialCharacters;

    private void Start()
    {
        base.Init();

        // Both the badge and the jersey slide the container off-screen and then open the club
        // inventory.
        teamBadgeButton.onClick.AddListener(() =>
        {
            animMoveToInventory();
        });
        homeJerseyButton.onClick.AddListener(() =>
        {
            animMoveToInventory();
        });

        // Filling the fields can fire their listeners, which may enable confirm, so confirm is
        // forced off afterwards and the token cost hidden until the user edits.
        frontEditButton.onClick.AddListener(() =>
        {
            SetPlaceholderForInputFields();
            backGroup.gameObject.SetActive(true);
            confirmButton.interactable = false;
            SetConfirmButton(false);
            tokenValueForChangeClubNameText.text = DataManager.Instance.GameSettings.TokenCostForChangeClubDetail.ToString();
        });
        backCloseButton.onClick.AddListener(() =>
        {
            backGroup.gameObject.SetActive(false);
        });

        cancelButton.onClick.AddListener(() =>
        {
            backGroup.gameObject.SetActive(false);
        });

        confirmButton.onClick.AddListener(() =>
        {
            HandleChangeClubDetails();
        });

        // On the first call the text is stripped; if that changes it, assigning the text raises
        // onValueChanged again. That nested call sees the flag set, skips stripping, clears the
        // flag and runs the checks, after which the outer call returns. When nothing was stripped,
        // the outer call clears the flag itself and runs the checks.
        clubNameInputField.onValueChanged.AddListener((string _) =>
        {
            // prevent endless loop.
            if (ignoreRemoveSpecialCharacters == false)
            {
                ignoreRemoveSpecialCharacters = true;

                string result = StringUtilHelper.RemoveSpecialCharacters(clubNameInputField.text);
                if (result != clubNameInputField.text)
                {
                    clubNameInputField.text = result;
                    return;
                }
            }
            ignoreRemoveSpecialCharacters = false;

            // Any edit of the name makes the previous backend answer stale, so the warning is
            // hidden until the next check.
            isClubNameExist = false;
            RefreshDisplayClubNameWarning();

            // The cost is shown only for a non-empty name that differs from the saved name.
            bool showConfirmButton = clubNameInputField.text != UserManager.Instance.ClubData.Name && !string.IsNullOrEmpty(clubNameInputField.text);
            SetConfirmButton(showConfirmButton);
            RefreshInteractableConfirmButton();
        });

        // Same strip-and-reenter pattern as the club name field, but only confirm availability is
        // refreshed.
        fanClubNameInputField.onValueChanged.AddListener((string _) =>
        {
            // prevent endless loop.
            if (ignoreRemoveSpecialCharacters == false)
            {
                ignoreRemoveSpecialCharacters = true;

                string result = StringUtilHelper.RemoveSpecialCharacters(fanClubNameInputField.text);
                if (result != fanClubNameInputField.text)
                {
                    fanClubNameInputField.text = result;
                    return;
                }
            }
            ignoreRemoveSpecialCharacters = false;
            RefreshInteractableConfirmButton();
        });

        // Same pattern again for the city field.
        cityInputField.onValueChanged.AddListener((string _) =>
        {
            // prevent endless loop.
            if (ignoreRemoveSpecialCharacters == false)
            {
                ignoreRemoveSpecialCharacters = true;

                string result = StringUtilHelper.RemoveSpecialCharacters(cityInputField.text);
                if (result != cityInputField.text)
                {
                    cityInputField.text = result;
                    return;
                }
            }
            ignoreRemoveSpecialCharacters = false;

            RefreshInteractableConfirmButton();
        });

        // Labels longer than 40 characters become 37 characters plus "...", exactly 40. Positions
        // match the source list, which lets the dropdown value index back into
        // GetCountryOptions().
        List<Dropdown.OptionData> countryOptions = new List<Dropdown.OptionData>();
        List<Dropdown.OptionData> source = NationalitiesManager.Instance.GetCountryOptions();
        foreach (var option in source)
        {
            countryOptions.Add(new Dropdown.OptionData
            {
                image = option.image,
                text = option.text.Length > 40 ? option.text.Substring(0, 37) + "..." : option.text,
            });
        }
        countryDropdown.ClearOptions();
        countryDropdown.AddOptions(countryOptions);
        countryDropdown.onValueChanged.AddListener((_) =>
        {
            RefreshInteractableConfirmButton();
        });


        ignoreRemoveSpecialCharacters = false;

        PrepareLocalization();
        RefreshDisplayClubNameWarning();

        // Instance is assigned last, so it stays null while the setup above runs.
        instance = this;
    }

    /// <summary>
    /// No base call, so the base subtitle reset is not run here. Clearing isBusy makes any pending
    /// name-check reply discard itself.
    /// </summary>
    protected override void OnDisable()
    {
        if (isBusy)
        {
            Debug.LogWarning("Club: still waiting for request IsClubExist() but Club is disabled before receiving request.");
        }
        isClubNameExist = false;
        isBusy = false;
    }

    private void PrepareLocalization()
    {
        clubNameWarningText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.same_name_warning);
    }

    private void RefreshDisplayClubNameWarning()
    {
        clubNameWarningText.gameObject.SetActive(isClubNameExist);
        redFrameClubNameWarning.gameObject.SetActive(isClubNameExist);
    }

    void OnDestroy()
    {
        if (instance == null)
        {
            Debug.LogWarning("Club: Club.Instance is already null before OnDestroy() is called. Maybe Start() of Club is not called properly.");
        }

        instance = null;
    }

    /// <summary>
    /// The back side is closed and sub-page 0 is shown each time the screen is enabled, after the
    /// front data is refreshed from ClubData.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        PopulateData();
        backGroup.gameObject.SetActive(false);
        SetSubPage(0);

        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
    }

    public void RefreshDisplayedClubFameBadge()
    {
        ClubData clubData = UserManager.Instance.ClubData;
        clubFameBadge.SetClubFameBadge(clubData.ClubTier, clubData.WorldRanking);
    }

    /// <summary>
    /// Confirm needs all three text fields non-empty and no known name clash; the country is not
    /// checked. The button is written only when its state actually changes.
    /// </summary>
    void RefreshInteractableConfirmButton()
    {
        bool isInteractable = true;
        isInteractable &= !String.IsNullOrEmpty(clubNameInputField.text);
        isInteractable &= !String.IsNullOrEmpty(fanClubNameInputField.text);
        isInteractable &= !String.IsNullOrEmpty(cityInputField.text);
        isInteractable &= isClubNameExist == false;

        if (confirmButton.IsInteractable() != isInteractable)
        {
            EnableConfirmButton(isInteractable);
        }
    }

    /// <summary>
    /// All three sticker slots are hidden first, then shown again from ActiveAchievementSticker,
    /// where key 1, 2 or 3 picks the top, right or left slot and the value selects the sprite.
    /// Other keys are ignored.
    /// </summary>
    private void PopulateData()
    {
        ClubData clubData = UserManager.Instance.ClubData;
        SetData(clubData.ClubLevel, clubData.FoundedDate, clubData.StadiumName, clubData.StadiumCapacity, clubData.ManagerName);
        SetClubCity(clubData.City);
        SetClubCountry(clubData.Country);
        SetFanclubName(clubData.FanClub);

        sheldClubNameText.text = clubData.Name;
        stickerTop.gameObject.SetActive(false);
        stickerRight.gameObject.SetActive(false);
        stickerLeft.gameObject.SetActive(false);

        RefreshDisplayedClubFameBadge();

        Dictionary<int, int> activeStickers = UserManager.Instance.UserData.ActiveAchievementSticker;
        foreach (var aSticker in activeStickers)
        {
            switch (aSticker.Key)
            {
                case 1:
                    stickerTop.gameObject.SetActive(true);
                    stickerTop.sprite = StickerManager.Instance.GetShelfStickerSprite(aSticker.Value);
                    break;
                case 2:
                    stickerRight.gameObject.SetActive(true);
                    stickerRight.sprite = StickerManager.Instance.GetShelfStickerSprite(aSticker.Value);
                    break;
                case 3:
                    stickerLeft.gameObject.SetActive(true);
                    stickerLeft.sprite = StickerManager.Instance.GetShelfStickerSprite(aSticker.Value);
                    break;
            }
        }
    }

    /// <summary>
    /// The dropdown index is found by walking the options until one whose label resolves to the
    /// saved ISO country code.
    /// </summary>
    private void SetPlaceholderForInputFields()
    {
        ClubData clubData = UserManager.Instance.ClubData;
        clubNameInputField.text = clubData.Name;
        fanClubNameInputField.text = clubData.FanClub;
        cityInputField.text = clubData.City;
        int countryIndex = 0;
        foreach(Dropdown.OptionData option in NationalitiesManager.Instance.GetCountryOptions())
        {
            if (clubData.Country == Util.NationUtil.Instance.FindISOCode(option.text, false))
                break;
            countryIndex++;
        }
        countryDropdown.value = countryIndex;
        confirmButton.interactable = false;
    }

    /// <summary>
    /// Empty fields fall back to the saved values. The country is read as the dropdown label and
    /// turned into an ISO code in ChangeClubDetail. Tokens are needed only for a name change, and
    /// too little gold opens TokenPackPopup before the loader or any request.
    /// </summary>
    private void HandleChangeClubDetails()
    {
        ClubData clubData = UserManager.Instance.ClubData;

        string clubName = String.IsNullOrEmpty(clubNameInputField.text) ? clubData.Name : clubNameInputField.text;
        string fanClubName = String.IsNullOrEmpty(fanClubNameInputField.text) ? clubData.FanClub : fanClubNameInputField.text;
        string city = String.IsNullOrEmpty(cityInputField.text) ? clubData.City : cityInputField.text;

        string country = NationalitiesManager.Instance.GetCountryOptions()[countryDropdown.value].text;

        bool needToken = clubName != UserManager.Instance.ClubData.Name;

        if (needToken && UserManager.Instance.UserData.goldCoin < DataManager.Instance.GameSettings.TokenCostForChangeClubDetail)
        {
            UIManager.inst.SpawnPopup("TokenPackPopup");
            return;
        }

        LoaderPopup.Show();

        // An unchanged name skips the uniqueness request and goes straight to saving.
        if (clubName == clubData.Name) // no need to check existence.
        {
            ChangeClubDetail(clubName, fanClubName, city, country, needToken);
        }
        else
        {
            // check clubName existence, abort if club name already exists in the database.
            ProcessIsClubNameExist(clubName, () =>
            {
                ChangeClubDetail(clubName, fanClubName, city, country, needToken);
            });
        }
    }

    /// <summary>
    /// The analytics event is sent right after the request is issued and does not depend on whether
    /// it succeeds. Every reply path hides the loader.
    /// </summary>
    private void ChangeClubDetail(string clubName, string fanClubName, string city, string country, bool needToken)
    {
        NetworkController.Instance.ChangeClubDetail(clubName, fanClubName, city, Util.NationUtil.Instance.FindISOCode(country, false), (bool success, JObject data) =>
        {
            Debug.Log(data);
            if (!success)
            {
                Debug.LogError("Club: Fail to receive request ChangeClubDetail() from backend. Operation aborted");
                LoaderPopup.Hide();
                return;
            }
            // The response is applied only when the request succeeded.
            UserManager.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, data);
            // Item amounts are read from the same response after ClubData is replaced.
            UserManager.Instance.UpdateInAppItemsAmount(data, true);

            // update club values on screen
            PopulateData();
            backGroup.gameObject.SetActive(false);
            LoaderPopup.Hide();
        });

        AnalyticManager.Instance.ChangeClubInfo(needToken);
    }

    /// <summary>
    /// A missing "Exist" value is treated as taken. On a clash the warning shows, confirm is
    /// disabled and the loader is hidden. The action runs only for a successful reply that reports
    /// a free name, and hiding the loader is then left to it.
    /// </summary>
    private void ProcessIsClubNameExist(string clubName, UnityEngine.Events.UnityAction action)
    {
        isBusy = true;
        NetworkController.Instance.IsClubNameExist(clubName, (bool success, JObject data) =>
        {
            if (isBusy == false)
            {
                Debug.LogWarning("Club: receive request IsClubNameExist() after Club is already disabled. The response will be ignored.");
                LoaderPopup.Hide();
                return;
            }
            
            isBusy = false;

            if (!success)
            {
                Debug.LogError("Club: Fail to receive request IsClubNameExist() from backend. Operation aborted");
                LoaderPopup.Hide();
                return;
            }

            JToken jValueIsClubNameExist;
            if (data.TryGetValue("Exist", out jValueIsClubNameExist))
            {
                isClubNameExist = (bool)jValueIsClubNameExist;
            }
            else
            {
                Debug.LogWarning("Club: unable to get IsClubNameExist from data received from backend. Assume that IsClubNameExist is true.");
                isClubNameExist = true;
            }

            if (isClubNameExist)
            {
                RefreshDisplayClubNameWarning();
                RefreshInteractableConfirmButton();
                LoaderPopup.Hide();
            }
            else
            {
                action.Invoke();
            }
        });
    }


    /// <summary>
    /// Shows or hides the token icon and cost together; the cost text is refreshed from
    /// GameSettings either way.
    /// </summary>
    public void SetConfirmButton(bool isNameChanged)
    {
        confirmIconGroup.gameObject.SetActive(isNameChanged);
        confirmValueText.gameObject.SetActive(isNameChanged);
        confirmValueText.text = DataManager.Instance.GameSettings.TokenCostForChangeClubDetail.ToString();
    }

    public void EnableConfirmButton(bool isShow)
    {
        confirmButton.interactable = isShow;
    }

    #region SubPage

    /// <summary>
    /// Replaces the base registration with a fixed count of three pages that ignores the snap's
    /// page count; each page change also refreshes the subtitle, the dot and the front data.
    /// </summary>
    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(3);
        OnChangeSubPage += (s) =>
        {
            PaginationPanel.inst.SetPaginationPageAmount(3);
            SetSubPage(currentPage);
            PopulateData();
        };
    }

    /// <summary>
    /// index must be a valid position in pageNames.
    /// </summary>
    public void SetSubPage(int index)
    {
        PaginationPanel.inst.SetShowCurrentPagination(index);
        string subTitle = LocalizationManager.Instance.GetText(pageNames[index]);
        TopMenu.Instance.SetSubTitleText(subTitle);
    }
    #endregion SubPage

    /// <summary>
    /// The date uses dd/MM/yy. A stadium name under 25 characters is kept, and a longer one becomes
    /// its first 20 characters plus "...". A manager name under 16 characters is kept, and a longer
    /// one becomes 13 characters plus "...", 16 in all.
    /// </summary>
    public void SetData(int clubLevel, DateTime foundedDateTime, string stadiumName, int capacity, string managerName)
    {
        this.clubLevelText.text = clubLevel.ToString();
        this.clubFoundedDateText.text = String.Format("{0:dd/MM/yy}", foundedDateTime);
        this.stadiumText.text = stadiumName.Length < 25 ? stadiumName : stadiumName.Substring(0, 20) + "...";
        this.capacityText.text = capacity.ToString();
        this.managerNameText.text = managerName.Length < 16 ? managerName : managerName.Substring(0, 13) + "...";
    }

    /// <summary>
    /// The ISO code drives both the flag and the display name; names over 18 characters become 15
    /// characters plus "...".
    /// </summary>
    public void SetClubCountry(string ISOCode)
    {
        countryFlag.sprite = FlagManager.GetFlag(ISOCode);

        string nation = Util.NationUtil.Instance.FindNation(ISOCode);
        string formattedNation = Util.NationUtil.Instance.FormatName(nation);
        countryText.text = formattedNation.Length > 18 ? formattedNation.Substring(0, 15) + "..." : formattedNation;
    }

    /// <summary>
    /// A city name under 16 characters is kept; a longer one becomes 13 characters plus "...".
    /// </summary>
    public void SetClubCity(string city)
    {
        cityText.text = city.Length < 16 ? city : city.Substring(0, 13) + "...";
    }

    /// <summary>
    /// A fan club name under 25 characters is kept; a longer one becomes its first 13 characters
    /// plus "...".
    /// </summary>
    public void SetFanclubName(string fanClubName)
    {
        fanClubNameText.text = fanClubName.Length < 25 ? fanClubName : fanClubName.Substring(0, 13) + "...";
    }

    /// <summary>
    /// Forces the toggle back on, so clicking the active toggle cannot switch it off.
    /// </summary>
    public void OnToggle(Toggle toggle)
    {
        toggle.isOn = true;
    }

    /// <summary>
    /// Tweens the container's x from its current value to -1920 over 0.3 seconds, linearly. iTween
    /// passes each value to playMoveToInventory and calls endMoveToInventory on this object at the
    /// end.
    /// </summary>
    void animMoveToInventory()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", container.anchoredPosition.x, "to", -1920
        , "time", 0.3f, "easetype", "linear", "onupdate", "playMoveToInventory"
        , "oncomplete", "endMoveToInventory", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Moves only x; y keeps its current value.
    /// </summary>
    void playMoveToInventory(float posx)
    {
        container.anchoredPosition = new Vector2(posx, container.anchoredPosition.y);
    }

    void endMoveToInventory()
    {
        TopMenu.Instance.Menu.OpenPage("club", "club_inventory");
    }

}
