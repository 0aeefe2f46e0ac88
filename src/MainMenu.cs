/*
 * Runs a side menu that slides between an open and a closed page of a ScrollSnap, swaps which
 * content canvas is shown when a page is selected, and puts notification badges on the menu
 * buttons. Opening and closing always go through ShowMainMenu and HideMainMenu, which move the
 * snap and record currentState; the side button, drag ends and clicks outside the menu all lead
 * into those two. Badges are rebuilt in one pass by PrivateUpdateNotifications, which runs only
 * from the UpdateNotifications coroutine and schedules itself again for the nearest moment a badge
 * can change. PlayerPrefs keys carry ground-building and club-shop unlock state across sessions,
 * tied to the current club and user ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The drag handlers let a manual swipe of the scroll view update currentState, so it stays in step
/// with the snap page.
/// </summary>
public class MainMenu : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{
    [SerializeField]
    RectTransform contentGroup;
    [SerializeField]
    RectTransform dynamicContentGroup;
    [SerializeField]
    List<MainMenuButton> mainButtonList;
    [SerializeField]
    MainMenuButton liveButton;
    [SerializeField]
    MainMenuButton startingPage;
    [SerializeField]
    RectTransform viewPort;
    [SerializeField]
    RectTransform backdropPopup;
    [SerializeField]
    Text backdropPopupText;
    [SerializeField]
    Image background;
    public float speed;
    /// <summary>
    /// DisableMenu reads and writes this component's enabled flag, and SetScrollEnable also sets
    /// it.
    /// </summary>
    [SerializeField] public ScrollRect scollRect;
    [SerializeField] ScrollSnap scrollSnap;
    [SerializeField] Button sideButton;
    [SerializeField] Button helpButton;
    /// <summary>
    /// Handle of the running ShowbackdropPopup, kept so that page-changing calls can stop it; null
    /// when none is running.
    /// </summary>
    private Coroutine backdropPopupCoroutine;

    /// <summary>
    /// True while scollRect is disabled. ShowMainMenu and HideMainMenu both return early in that
    /// case, so setting this freezes the menu where it is.
    /// </summary>
    public bool DisableMenu
    {
        get { return !scollRect.enabled ; }
        set { scollRect.enabled = !value; }
    }

    public string CurrentPage
    {
        // Null until the first OnPageSelect finishes its UpdateData callback.
        get { return (currentPage != null) ? currentPage.PageKey : null; }
    }

    /// <summary>
    /// Follows currentState, which is set when the snap change is requested, not when the slide
    /// finishes.
    /// </summary>
    public bool IsShown { get { return currentState == MainMenuAnimationState.Show; } }

    enum MainMenuAnimationState
    {
        Show,
        Hide,
    }

    [SerializeField] string helpDocumentURL = "www.studio.example/document";

    /// <summary>
    /// Called every frame from Update. It acts only on the frame the left button goes down, while
    /// the menu is shown, the object is active and isEnableToClickOutside is set. Presses on the
    /// top menu's icon button or inside the menu rect leave it open.
    /// </summary>
    void HideIfClickedOutsideMainMenu()
    {
        if (currentState == MainMenuAnimationState.Hide || !Input.GetMouseButtonDown(0) || !gameObject.activeSelf || !isEnableToClickOutside)
            return;

        bool rectangleContainsMenuIconButton = RectTransformUtility.RectangleContainsScreenPoint(menuIconRectTransform, Input.mousePosition, MainCamera);
        if (rectangleContainsMenuIconButton)
            return;

        bool rectangleContainsMainMenu = RectTransformUtility.RectangleContainsScreenPoint(mainMenuRectTransform, Input.mousePosition, MainCamera);
        if (rectangleContainsMainMenu)
            return;

        HideMainMenu();
    }


    /// <summary>
    /// While live mode is on, every other page toggle is made non-interactable, so the user stays
    /// on the live page. Turning it off re-enables them.
    /// </summary>
    public void SetLiveButtonMode(bool islive)
    {
        liveButton.gameObject.SetActive(islive);
        liveButton.GetComponent<Toggle>().isOn = islive;
        // The live page is made and shown with its button, before a live result is handed to it.
        if (islive) OnPageSelect(liveButton);
        foreach (var mainMenuButton in mainButtonList)
        {
            // Any button whose PageName is "live" keeps its interactable state untouched.
            if (mainMenuButton.PageName != "live")
                mainMenuButton.GetComponent<Toggle>().interactable = !islive;
        }

        //Disable HELP button when tutorial is not completed.
        helpButton.interactable = TutorialManager.Instance.IsTutorialCompleted;
    }

    /// <summary>
    /// Wired to sideButton in Start. Snap page 1 is the closed position and page 0 the open one, so
    /// a closed menu opens and anything else closes.
    /// </summary>
    public void SetToggleMainMenuOpen() {

        if
 (scrollSnap.CurrentPage() == 1)
        {
            ShowMainMenu();
        }
        else
        {
            HideMainMenu();
        }
    }

    /// <summary>
    /// Before the tutorial is completed, the scroll is re-enabled first. That makes DisableMenu
    /// false, so the hide always goes through; afterwards the guard below applies.
    /// </summary>
    public void HideMainMenu()
    {
        if(!TutorialManager.Instance.IsTutorialCompleted)
        {
            SetScrollEnable(true);
        }

        if (DisableMenu) return;

        scrollSnap.ChangePage(1);
        currentState = MainMenuAnimationState.Hide;


    }

    /// <summary>
    /// Does nothing while DisableMenu is set. Otherwise it ends with a zero-delay
    /// UpdateNotifications, so badges are recomputed each time the menu opens.
    /// </summary>
    public void ShowMainMenu()
    {
        if (DisableMenu) return;
        
        scrollSnap.ChangePage(0);
        currentState = MainMenuAnimationState.Show;

        //Reset Scroll view for prevent bottom button drag after reopen browser.
        ScrollViewNested menu = GetComponentInChildren<ScrollViewNested>();
        menu.ScrollToTop();
        //Diable backdrodpopup
        backdropPopup.gameObject.SetActive(false);

        //Hide edit stadium popup
        TopMenu.Instance.DeactiveEditStadiumPopup();

        UpdateNotifications();
    }

    /// <summary>
    /// Starts as Show, the first enum member, until Start calls HideMainMenu.
    /// </summary>
    MainMenuAnimationState currentState;
    /// <summary>
    /// Content canvas made visible by the last completed OnPageSelect; it is hidden when a
    /// different page takes over.
    /// </summary>
    BaseContentCanvas currentPage;
    RectTransform menuIconRectTransform;
    RectTransform mainMenuRectTransform;
    /// <summary>
    /// Cached in Start and passed to every RectTransformUtility hit test.
    /// </summary>
    Camera MainCamera;

    /// <summary>
    /// The order matters. The scroll is placed at the closed end before HideMainMenu aligns snap
    /// and state. CheckNotificationClubId clears another club's PlayerPrefs before the first
    /// UpdateNotifications reads them. The two rect transforms used by HideIfClickedOutsideMainMenu
    /// are fetched here.
    /// </summary>
    protected void Start()
    {
        MainCamera = Camera.main;

        scollRect.horizontalNormalizedPosition = 1;
        HideMainMenu();

        OnPageSelect(startingPage);
        startingPage.GetComponent<Toggle>().isOn = true;

        sideButton.onClick.AddListener(() => { SetToggleMainMenuOpen(); });
        DisablePage("champion_league");
        DisablePage("association");
        DisablePage("manager");

        helpButton.onClick.AddListener(() => {
            Application.OpenURL(helpDocumentURL);
        });
        SetLiveButtonMode(false);

		CheckNotificationClubId();

        mainMenuRectTransform = gameObject.GetComponent<RectTransform>();
        menuIconRectTransform = TopMenu.Instance.MenuIconButton.GetComponent<RectTransform>();
        UpdateNotifications();
    }

    /// <summary>
    /// Stops and clears any pending notification refresh.
    /// </summary>
    protected void OnDestroy()
    {
        if (updateNotificationCoroutine != null)
        {
            StopCoroutine(updateNotificationCoroutine);
            updateNotificationCoroutine = null;
        }
    }
    
    void Update()
    {
        HideIfClickedOutsideMainMenu();
    }

    /// <summary>
    /// Uses the same title and subtitle rules as OnPageSelect's callback, and requires currentPage
    /// to be set.
    /// </summary>
    void UpdateText()
    {
        string titleText = Singleton<LocalizationManager>.Instance.GetText(currentPage.PageKey);
        TopMenu.Instance.SetTitleText(titleText);

        string subTitleTextKey = currentPage.GetCurrentSubPageKey();
        // Without a sub-page key, the subtitle is the default localized text formatted with the
        // title.
        TopMenu.Instance.SetSubTitleText(string.IsNullOrEmpty(subTitleTextKey) ? Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.subtitle_default, titleText) : Singleton<LocalizationManager>.Instance.GetText(subTitleTextKey));
    }

    /// <summary>
    /// Turns on the club_shop toggle, then opens the requested item type with a back button to the
    /// inventory. Nothing happens if no button has that PageName.
    /// </summary>
    public void OpenClubShop(ClubShop.ITEMTYPE itemType)
    {
        StopShowBackdropPopup();
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == "club_shop")
            {
                mainMenuButton.GetComponent<Toggle>().isOn = true;
                ClubShop clubShop = (mainMenuButton.Content as ClubShop);
                clubShop.Open(itemType);
                clubShop.DisplayBackButtonToClubInventory();
                break;
            }
        }
    }
    
    /// <summary>
    /// The first button named "cup" decides the result: its content if its toggle is on, otherwise
    /// null, with no further buttons checked.
    /// </summary>
    public CupContent GetCup()
    {
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == "cup")
            {
                if(mainMenuButton.GetComponent<Toggle>().isOn)
                {
                    return mainMenuButton.Content as CupContent;
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same rule as GetCup, for the "ground" button.
    /// </summary>
    public Ground GetGround()
    {
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == "ground")
            {
                if (mainMenuButton.GetComponent<Toggle>().isOn)
                {
                    return mainMenuButton.Content as Ground;
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The toggle is set only when it is off. GotoBuilding runs as a coroutine owned by this
    /// component, so it stops if this object is destroyed or deactivated.
    /// </summary>
    public void GotoGround(FacilityType facilityType, bool inside = false, float delay = 0f, float time = 1f)
    {
        StopShowBackdropPopup();
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == "ground")
            {
                if(!mainMenuButton.GetComponent<Toggle>().isOn)
                {
                    mainMenuButton.GetComponent<Toggle>().isOn = true;
                }
                Ground ground = (mainMenuButton.Content as Ground);
                StartCoroutine(ground.GotoBuilding(facilityType, inside,delay, time));
                break;
            }
        }
    }


    /// <summary>
    /// Turns on the first button whose PageName matches; an unknown name does nothing.
    /// </summary>
    public void OpenPage(string pageToOpen)
    {
        StopShowBackdropPopup();
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == pageToOpen)
            {
                mainMenuButton.GetComponent<Toggle>().isOn = true;
                break;
            }
        }
    }

    /// <summary>
    /// Turns the page's toggle on, then forwards pageName to that content's own OpenPage.
    /// </summary>
    public void OpenPage(string pageToOpen, string pageName)
    {
        StopShowBackdropPopup();
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == pageToOpen)
            {
                mainMenuButton.GetComponent<Toggle>().isOn = true;
                mainMenuButton.Content.OpenPage(pageName);
                break;
            }
        }
    }

    /// <summary>
    /// Content is reparented under contentGroup and given its PageKey only the first time; false
    /// keeps its local layout. The page swap and title updates wait for the UpdateData callback, so
    /// the previous page stays visible until the new page's data is ready.
    /// </summary>
    public void OnPageSelect(MainMenuButton target)
    {
        StopShowBackdropPopup();
        BaseContentCanvas content = target.Content;
        if (content.transform.parent != contentGroup)
        {
            content.transform.SetParent(contentGroup, false);
            content.PageKey = target.PageName;
        }

        content.UpdateData(() =>
        {
            // Reselecting the page that is already current does not hide it.
            if (currentPage != null && currentPage != content)
                currentPage.gameObject.SetActive(false);

            currentPage = content;


            TopMenu.Instance.SetIconMenuImage(target.PageName);
            string titleText = Singleton<LocalizationManager>.Instance.GetText(target.PageName);
            TopMenu.Instance.SetTitleText(titleText);

            string subTitleTextKey = content.GetCurrentSubPageKey();
            TopMenu.Instance.SetSubTitleText(string.IsNullOrEmpty(subTitleTextKey) ? Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.subtitle_default, titleText) : Singleton<LocalizationManager>.Instance.GetText(subTitleTextKey));
        }, true);
    }
    
    public void SetBackground(bool isEnable)
    {
        background.gameObject.SetActive(isEnable);
    }

    #region Notification Routine
    /// <summary>
    /// Total pushed to the top menu icon. ResetAllNotification zeroes it, numeric badges add their
    /// count and warnings add 1, e.g. training needing 2 plus a squad warning gives 3.
    /// </summary>
    int totalNotificationShownCount;
    [SerializeField] public Sprite iconNotificationNumber;
    [SerializeField] public Sprite iconNotificationWarning;
    public bool isEnableToClickOutside = true;


    /// <summary>
    /// At most one refresh is pending; UpdateNotifications replaces it.
    /// </summary>
    Coroutine updateNotificationCoroutine;

    /// <summary>
    /// The default TimeSpan is zero, yet the refresh still passes through the coroutine's waits.
    /// Several calls in one frame therefore collapse into one refresh.
    /// </summary>
    public void UpdateNotifications(TimeSpan timeToWait = default(TimeSpan))
    {
        if (updateNotificationCoroutine != null)
        {
            StopCoroutine(updateNotificationCoroutine);
            updateNotificationCoroutine = null;
        }

        updateNotificationCoroutine = StartCoroutine(WaitAndCallUpdateNotification(timeToWait));
    }

    /// <summary>
    /// After the delay, it waits until jersey and emblem lists exist, because the club-shop check
    /// walks them, and until the tutorial is completed. The handle is cleared before
    /// PrivateUpdateNotifications so its own UpdateNotifications call doesn't stop this running
    /// coroutine.
    /// </summary>
    IEnumerator WaitAndCallUpdateNotification(TimeSpan timeToWait)
    {
        yield return new WaitForSeconds((float)timeToWait.TotalSeconds);
        if (JerseyManager.inst.AllUniqueJerseys == null || EmblemManager.inst.AllUniqueEmblems == null)
        {
            yield return new WaitWhile(() => JerseyManager.inst.AllUniqueJerseys == null || EmblemManager.inst.AllUniqueEmblems == null);
        }

        if (!TutorialManager.Instance.IsTutorialCompleted)
        {
            yield return new WaitWhile(() => !TutorialManager.Instance.IsTutorialCompleted);
        }

        updateNotificationCoroutine = null;
        PrivateUpdateNotifications();
    }

    /// <summary>
    /// These must match MainMenuButton.PageName values for the badges to land.
    /// </summary>
    public string squadPageName = "squad";
    public string trainingPageName = "training";
    public string cupPageName = "cup";
    public string agencyPageName = "agency";
    public string financePageName = "finance";
    public string groundPageName = "ground";
    public string club_shopPageName = "club_shop";

    public const string playerPerfNotificationClubIdKey = "NotificationClubId";
    public const string playerPerfMaxUnlockedFameKey = "MaxUnlockedFame";
    public const string playerPerfGroundBuildingIdKey = "GroundBuildingId";
    public const string playerPerfGroundBuildingEndTimeKey = "GroundBuildingEndTime";

    /// <summary>
    /// Highest unlock fame found by the last club-shop check; OnClubShopEnabled commits it to
    /// PlayerPrefs.
    /// </summary>
    int newMaxFame;
    /// <summary>
    /// Clears every badge, then recomputes each page's badge from current data. Along the way it
    /// keeps the nearest future moment a badge can change, from an injured selected player's
    /// recovery or the promoter's end, and schedules the next refresh for it.
    /// </summary>
    private void PrivateUpdateNotifications()
    {
        ResetAllNotification();

        TimeSpan? nearestTimeToWaitForNextUpdate = null;

        DateTime now = Singleton<DataManager>.Instance.ServerTime;

        bool hasInjuryMainPlayerToUpdate = false;
        bool hasRetiredPlayer = false;
        bool hasExpiringPlayer = false;
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        // Uses the Squad page's table lineup when that page exists, otherwise the saved lineup.
        List<UnitLineUp> originalLineUp = Squad.Instance != null ? Squad.Instance.TablePage.OriginalLineUp : squadData.LineUp;
        foreach (PlayerData player in squadData.Players)
        {
            if (player.Age == player.RetireAge)
                hasRetiredPlayer = true;

            if (player.ContractDuration == 1)
                hasExpiringPlayer = true;

            if (player.IsPlayerInjured)
            {
                TimeSpan duration = player.injuryRecoveryDate - now;
                if (duration > TimeSpan.Zero)
                {
                    UnitLineUp unit = originalLineUp.Find(item => item.PlayerID == player.ID);
                    // Only the lineup and the four substitute roles count, and only their injuries
                    // set the next refresh time. For example, recoveries due in 3h and 30m
                    // schedule a refresh in 30m.
                    if (unit.Role == SquadRole.Lineup ||
                        unit.Role == SquadRole.Substitute1 ||
                        unit.Role == SquadRole.Substitute2 ||
                        unit.Role == SquadRole.Substitute3 ||
                        unit.Role == SquadRole.Substitute4)
                    {
                        hasInjuryMainPlayerToUpdate = true;
                        if (!nearestTimeToWaitForNextUpdate.HasValue || duration < nearestTimeToWaitForNextUpdate.Value)
                            nearestTimeToWaitForNextUpdate = duration;
                    }
                }
            }
        }

        if (TutorialManager.Instance.IsTutorialCompleted)
        {
            if (hasRetiredPlayer || hasExpiringPlayer || hasInjuryMainPlayerToUpdate)
            {
                SetWarningNotification(squadPageName);
            }
        }

        // For example, a minimum of 3 with 1 done shows "2". At zero or below, the reward-ready
        // warning is checked instead.
        int requireTrainCount = Singleton<DataManager>.Instance.TrainingSettings.MinimumTrainPerDay - Singleton<UserManager>.Instance.SquadData.TrainingCount;
        if (requireTrainCount > 0)
        {
            SetNotification(trainingPageName, requireTrainCount);
        }
        else
        {
            bool hasReadyReward = Singleton<UserManager>.Instance.SquadData.TrainingRewardReadyToClaimed;
            if (hasReadyReward)
            {
                SetWarningNotification(trainingPageName);
            }
        }

        ClubData club = Singleton<UserManager>.Instance.ClubData;
        List<DailyCupReward> dailyCupRewardList = club.DailyCupRewardData;
        // Only the first daily cup reward is checked, and it warns when its wins equal the wins
        // needed.
        if (dailyCupRewardList.Count > 0)
        {
            DailyCupReward quest = dailyCupRewardList[0];
            if (quest.CurrentWin == quest.WinsNeeded)
                SetWarningNotification(cupPageName);
        }

        // Each range whose Lower is at or below club fame adds one slot; Upper is not read. With
        // lowers 0, 100 and 500 and fame 250, there are 2 slots.
        long pClubFame = Singleton<UserManager>.Instance.ClubData.ClubFame;
        int availablePromoterSlot = 0;
        Dictionary<int, DataManager.Range> promoterSlot = Singleton<DataManager>.Instance.PromoterSettings.SlotAvailable;
        foreach (DataManager.Range range in promoterSlot.Values)
        {
            if (pClubFame >= range.Lower)
                availablePromoterSlot++;
        }

        PromoterModel promoter = Singleton<UserManager>.Instance.ClubData.Promoter;
        int usedPromoterSlot = promoter.Players.Count;
        TimeSpan promoterRemainDuration = promoter.PromoterEndDate - now;
        // An expired promoter that is still Working counts as zero used slots. With 2 slots and 1
        // expired player, the badge asks for 2.
        if (promoter.Working && promoterRemainDuration <= TimeSpan.Zero)
            usedPromoterSlot = 0;

        if (availablePromoterSlot > 0)
        {
            int requirePromotePlayerCount = availablePromoterSlot - usedPromoterSlot;
            if (requirePromotePlayerCount > 0)
            {
                SetNotification(agencyPageName, requirePromotePlayerCount);
            }
        }
        // Remaining promoter time only sets the next refresh while slots are counted as used.
        if (usedPromoterSlot > 0)
        {
            if (!nearestTimeToWaitForNextUpdate.HasValue || promoterRemainDuration < nearestTimeToWaitForNextUpdate.Value)
                nearestTimeToWaitForNextUpdate = promoterRemainDuration;
        }

        int requireSelectSponsorCount = 0;
        if (TVRightsHelper.NeedToSelectTVRight()) { requireSelectSponsorCount++; }
        if (SponsorshipHelper.NeedToSelectSponsorship()) { requireSelectSponsorCount++; }
        // Called even with zero, which adds nothing to the total.
        SetNotification(financePageName, requireSelectSponsorCount);

        // Runs until the ground has been entered this session. A stored building id from another
        // user deletes both building keys. Otherwise a stored end time that has passed on server
        // time sets the warning and hasFinishedBuilding, so OnGroundEnabled can clear it.
        if (!enteredGround)
        {
            string groundBuildingIdFromPlayerPref = PlayerPrefs.GetString(playerPerfGroundBuildingIdKey);
            if (!string.IsNullOrEmpty(groundBuildingIdFromPlayerPref) && new Guid(groundBuildingIdFromPlayerPref) != Singleton<UserManager>.Instance.UserData.ID)
            {
                PlayerPrefs.DeleteKey(playerPerfGroundBuildingIdKey);
                PlayerPrefs.DeleteKey(playerPerfGroundBuildingEndTimeKey);
            }
            else {
                string groundStringEndTimeFromPlayerPref = PlayerPrefs.GetString(playerPerfGroundBuildingEndTimeKey);
                DateTime serverNow = Singleton<DataManager>.Instance.ServerTime;
                DateTime groundDateTimeEndTimeFromPlayerPref;
                // The value written by OnBuildingAreaSetTime is parsed back here; a missing or
                // unparsable string shows no badge.
                if (DateTime.TryParse(groundStringEndTimeFromPlayerPref, out groundDateTimeEndTimeFromPlayerPref))
                {
                    if (serverNow > groundDateTimeEndTimeFromPlayerPref)
                    {
                        SetWarningNotification(groundPageName);
                        hasFinishedBuilding = true;
                    }
                }
            }
        }

        // Items tagged CLUBFAME are skipped; others with a positive FameToUnlock at or below club
        // fame count as unlocked. The badge shows only when the highest of these exceeds the
        // stored maximum, e.g. stored 200 with unlocks at 100 and 300 gives a badge and newMaxFame
        // 300.
        if (!enteredClubShop)
        {
            bool hasShopItemUnclaim = false;
            int unclaimItemMaxFame = 0;
            int oldMaxUnlockedFame = PlayerPrefs.GetInt(playerPerfMaxUnlockedFameKey, 0);

            // Check all unlocked Jerseys
            List<ClubJerseyData> jerseys = JerseyManager.inst.AllUniqueJerseys;
            foreach (ClubJerseyData jersey in jerseys)
            {
                ShopItemClass itemTag = JerseyManager.GetTagByData(jersey);
                if (itemTag == ShopItemClass.CLUBFAME)
                    continue;
                if (jersey.FameToUnlock > 0 && pClubFame >= jersey.FameToUnlock)
                {
                    hasShopItemUnclaim = true;

                    if (jersey.FameToUnlock > unclaimItemMaxFame)
                        unclaimItemMaxFame = jersey.FameToUnlock;
                }
            }

            // Check all unlocked Emblems
            List<ClubEmblemData> emblems = EmblemManager.inst.AllUniqueEmblems;
            foreach (ClubEmblemData emblem in emblems)
            {
                ShopItemClass itemTag = EmblemManager.GetTagByData(emblem);
                if (itemTag == ShopItemClass.CLUBFAME)
                    continue;
                if (emblem.FameToUnlock > 0 && pClubFame >= emblem.FameToUnlock)
                {
                    hasShopItemUnclaim = true;

                    if (emblem.FameToUnlock > unclaimItemMaxFame)
                        unclaimItemMaxFame = emblem.FameToUnlock;
                }
            }

            if (hasShopItemUnclaim && unclaimItemMaxFame > oldMaxUnlockedFame)
            {
                newMaxFame = unclaimItemMaxFame;
                SetWarningNotification(club_shopPageName);
            }
        }

        TopMenu.Instance.SetMenuIconNotificationNumber(totalNotificationShownCount);

        // The scheduled refresh replaces any pending one.
        if (nearestTimeToWaitForNextUpdate.HasValue)
        {
            UpdateNotifications(nearestTimeToWaitForNextUpdate.Value);
        }
       
    }
    #endregion

    public void EnableLiveButton(bool enable)
    {
        SetLiveButtonMode(enable);
    }

    /// <summary>
    /// Uses activeInHierarchy, so it is also false while the menu object itself is inactive.
    /// </summary>
    public bool IsLiveButtonEnable()
    {
        return liveButton.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Hides only the first matching button; its content canvas is left alone.
    /// </summary>
    public void DisablePage(string pageName)
    {
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == pageName)
            {
                mainMenuButton.gameObject.SetActive(false);
                break;
            }
        }
    }

    public void SetBackDropPopupText(string text)
    {
        backdropPopupText.text = text;
    }

    /// <summary>
    /// Restarts the popup, which shows for 1.5 seconds of real time, so Time.timeScale doesn't
    /// affect it.
    /// </summary>
    public void PlayShowBackDropPopup()
    {
        StopShowBackdropPopup();
        backdropPopupCoroutine = StartCoroutine(ShowbackdropPopup());
    }

    IEnumerator ShowbackdropPopup()
    {
        backdropPopup.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(1.5f);
        backdropPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stopping the coroutine leaves the popup's active state as it is at that moment.
    /// </summary>
    void StopShowBackdropPopup()
    {
        if (backdropPopupCoroutine == null)
            return;
        StopCoroutine(backdropPopupCoroutine);
        backdropPopupCoroutine = null;
    }

    /// <summary>
    /// If several toggles are on, the last one in the list wins; returns an empty string when none
    /// is on. CurrentPage returns null in that case.
    /// </summary>
    public string GetCurrentPage()
    {
        string pageName = string.Empty;
        foreach (MainMenuButton button in mainButtonList)
        {
            if (button.GetComponent<Toggle>().isOn == true)
            {
                pageName = button.PageName;
            }
        }
        return pageName;
    }

    public bool IsDragging { get; private set; }

    /// <summary>
    /// Starting a drag while the menu is closed scrolls the nested list back to the top.
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        IsDragging = true;

        if(!IsShown)
        {
            //Reset Scroll view for prevent bottom button drag after reopen browser.
            ScrollViewNested menu = GetComponentInChildren<ScrollViewNested>();
            menu.ScrollToTop();
        }
    }

    /// <summary>
    /// Brings currentState in line with the page the snap landed on after a swipe, running the full
    /// show or hide path.
    /// </summary>
    public void OnEndDrag(PointerEventData data)
    {
        IsDragging = false;
    
        if (currentState == MainMenuAnimationState.Show && scrollSnap.CurrentPage() == 1)
        {
            HideMainMenu();
        }

        if (currentState == MainMenuAnimationState.Hide && scrollSnap.CurrentPage() == 0)
        {
            ShowMainMenu();
        }
    }
    #region TUTORIAL ROUTINE

    Vector3 clickedPosition;
    float clickedTime;

    bool wasMouseDown = false;
    const float CLICK_DISTANCE_THRESHOLD = 5;
    const float CLICK_HOLD_TIME_THRESHOLD = 0.3f;
    /// <summary>
    /// Works only after the tutorial and tracks the button's press and release across calls. A
    /// release within 5 pixels and 0.3 seconds of the press counts as a click, and the PageName of
    /// every active button under it inside the menu is logged.
    /// </summary>
    void OnGUI()
    {
        if (!TutorialManager.Instance.IsTutorialCompleted)
            return;

        bool mouseDown = Input.GetMouseButton(0) || Input.GetMouseButtonDown(0);
        if (!wasMouseDown && mouseDown)
        {
            clickedPosition = Input.mousePosition;
            clickedTime = Time.timeSinceLevelLoad;
        }
        else if (wasMouseDown && !mouseDown)
        {
            Vector3 mousePos = Input.mousePosition;
            float clickDistance = Vector3.Distance(clickedPosition, mousePos);
            float clickTime = Time.timeSinceLevelLoad - clickedTime;

            if (clickDistance <= CLICK_DISTANCE_THRESHOLD && clickTime <= CLICK_HOLD_TIME_THRESHOLD)
            {
                bool rectangleContainsMainMenu = RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), Input.mousePosition, MainCamera);
                if (rectangleContainsMainMenu)
                {
                    foreach (var mainMenuButton in mainButtonList)
                    {
                        if (!mainMenuButton.gameObject.activeInHierarchy)
                            continue;

                        if (!RectTransformUtility.RectangleContainsScreenPoint(mainMenuButton.GetComponent<RectTransform>(), Input.mousePosition, MainCamera))
                            continue;

                        Debug.Log("clicked on menu: " + mainMenuButton.PageName);
                    }
                }
            }
        }

        wasMouseDown = mouseDown;
    }

    #endregion

    /// <summary>
    /// Matches the GameObject name, not PageName. Canvases are refreshed so positions are current,
    /// then contentGroup is shifted so the button sits at the scroll rect's local origin; if
    /// several buttons match, the last one wins.
    /// </summary>
    public void SnapTo(string buttonName)
    {
        foreach (var button in mainButtonList)
        {
            if (button.name == buttonName)
            {
                Canvas.ForceUpdateCanvases();
                contentGroup.anchoredPosition =
                    (Vector2)scollRect.transform.InverseTransformPoint(contentGroup.position)
                    - (Vector2)scollRect.transform.InverseTransformPoint(button.GetComponent<RectTransform>().position);
            }
        }
    }

    /// <summary>
    /// DisableMenu follows this value, since it reads scollRect.enabled.
    /// </summary>
    public void SetScrollEnable(bool enable) {

        ScrollViewNested menu = GetComponentInChildren<ScrollViewNested>();
        menu.enabled = enable;
        scollRect.enabled = enable;
    }

    /// <summary>
    /// Every button with the PageName gets the count, and each adds it to the total, so duplicates
    /// count twice.
    /// </summary>
    public void SetNotification(string pageName, int count)
    {
        foreach (MainMenuButton button in mainButtonList)
        {
            if (button.PageName == pageName)
            {
                button.SetNotification(count);
                totalNotificationShownCount += count;
            }
        }
    }

    public void SetWarningNotification(string pageName)
    {
        foreach (MainMenuButton button in mainButtonList)
        {
            if (button.PageName == pageName)
            {
                button.SetWarningNotification();
                totalNotificationShownCount += 1;
            }
        }
    }

    public void ResetAllNotification()
    {
        foreach (MainMenuButton button in mainButtonList)
        {
            button.ResetNotification();
        }
        totalNotificationShownCount = 0;
    }

    /// <summary>
    /// When the stored club id is missing or differs, it stores the current one and deletes the
    /// fame and building keys, so another club's state raises no badges.
    /// </summary>
    void CheckNotificationClubId()
    {
        string notificationClubIdFromPlayerPref = PlayerPrefs.GetString(playerPerfNotificationClubIdKey);
        string currentClubId = Singleton<UserManager>.Instance.ClubData.ID.ToString();
        if (string.IsNullOrEmpty(notificationClubIdFromPlayerPref) || currentClubId != notificationClubIdFromPlayerPref)
        {
            PlayerPrefs.SetString(playerPerfNotificationClubIdKey, currentClubId);
            PlayerPrefs.DeleteKey(playerPerfMaxUnlockedFameKey);
            PlayerPrefs.DeleteKey(playerPerfGroundBuildingIdKey);
            PlayerPrefs.DeleteKey(playerPerfGroundBuildingEndTimeKey);
        }
    }

    /// <summary>
    /// Only one building end time is kept, so a later call overwrites the earlier one.
    /// </summary>
    public void OnBuildingAreaSetTime(FacilityType facilityType, DateTime timeEnd)
    {
        Guid id = Singleton<UserManager>.Instance.UserData.ID;
        string playerPerfGroundBuildingIdKeyValue = id.ToString();
        PlayerPrefs.SetString(playerPerfGroundBuildingIdKey, playerPerfGroundBuildingIdKeyValue);
        PlayerPrefs.SetString(playerPerfGroundBuildingEndTimeKey, timeEnd.ToString());
    }

    /// <summary>
    /// Stops further ground checks this session. The end time is deleted only if its completion was
    /// already detected.
    /// </summary>
    public void OnGroundEnabled()
    {
        enteredGround = true;
        if (hasFinishedBuilding)
        {
            PlayerPrefs.DeleteKey(playerPerfGroundBuildingEndTimeKey);
            hasFinishedBuilding = false;
        }
        UpdateNotifications();
    }

    /// <summary>
    /// Commits newMaxFame only when it is higher, then stops further club-shop checks this session.
    /// </summary>
    public void OnClubShopEnabled()
    {
        enteredClubShop = true;
        int oldMaxUnlockedFame = PlayerPrefs.GetInt(playerPerfMaxUnlockedFameKey, 0);
        if (newMaxFame > oldMaxUnlockedFame)
            PlayerPrefs.SetInt(playerPerfMaxUnlockedFameKey, newMaxFame);

        UpdateNotifications();
    }

    /// <summary>
    /// Session flags; nothing here resets them.
    /// </summary>
    bool enteredGround;
    bool enteredClubShop;
    bool hasFinishedBuilding;

    /// <summary>
    /// Returns the first button with the PageName, or null.
    /// </summary>
    public MainMenuButton GetMainMenuButton(string pageName)
    {
        foreach (var mainMenuButton in mainButtonList)
        {
            if (mainMenuButton.PageName == pageName)
            {
                return mainMenuButton;
            }
        }
        return null;
    }
}
