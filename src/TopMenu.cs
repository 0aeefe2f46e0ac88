/*
 * Drives the game's top bar: counters for tokens, money and the three pack types, with buttons
 * that open purchase popups, title and subtitle variants, a live-match inning readout, and menu,
 * chat, shop and tutorial controls. Awake publishes the component through a static Instance so
 * other code can reach it. Counters normally mirror UserManager's UserData directly. For reward
 * effects, StartUpdatingItemsAmount must run first to seed the display amounts. The UpdateX
 * coroutines then step those amounts toward the stored totals, and Update ends the session through
 * FinishUpdatingItemsAmount once a timeout expires. That timeout is refreshed while any coroutine
 * is still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class TopMenu : MonoBehaviour
{
    /// <summary>
    /// Set each time the edit-stadium button spawns the popup, so DeactiveEditStadiumPopup can
    /// close it later.
    /// </summary>
    private StadiumNameEditPopup editStadiumNamePopup;
    public MainMenu Menu
    {
        get { return mainMenu; }
    }

    /// <summary>
    /// SetEnableLiveMode keeps exactly one of these two groups active.
    /// </summary>
    [SerializeField] private RectTransform normalGroup;
    [SerializeField] private RectTransform liveGroup;

    /// <summary>
    /// Public and serialized; Start adds click handlers to each that open the matching purchase
    /// popup.
    /// </summary>
    [SerializeField] public Button tokenButton;
    [SerializeField] public Button moneyButton;
    [SerializeField] public Button healthButton;
    [SerializeField] public Button moraleButton;
    [SerializeField] public Button restButton;

    /// <summary>
    /// Normal, Back and Stadium are switched as one exclusive set by SetSubtitleMode and
    /// SetSubtitleStadium, while Squad, Training and Live are toggled independently.
    /// </summary>
    [SerializeField] private RectTransform subtitleNormalGroup;
    [SerializeField] private RectTransform subtitleWithBackGroup;
    [SerializeField] private RectTransform subtitleWithStadiumGroup;
    [SerializeField] private RectTransform subtitleWithSquadGroup;
    [SerializeField] private RectTransform subtitleWithTrainingGroup;
    [SerializeField] private RectTransform subtitleWithLiveGroup;

    [SerializeField] private Button backButton;

    [SerializeField] private Button menuIconButton;
    [SerializeField] private GameObject menuIconNotificationGroup;
    [SerializeField] private Button liveIconButton;
    [SerializeField] private Button tutorialButton;
    [SerializeField] private Button chatButton;
    [SerializeField] private Button shopButton;

    [SerializeField] private Text tokenValueText;
    [SerializeField] private Text moneyValueText;
    [SerializeField] private Text healthValueText;
    [SerializeField] private Text moraleValueText;
    [SerializeField] private Text restValueText;
    [SerializeField] private Text notificationValueText;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI subtitleText;

    [SerializeField] private RectTransform notificationTransform;
    [SerializeField] private MainMenu mainMenu;
    [SerializeField] private TextMeshProUGUI backTitleText;
    [SerializeField] private TextMeshProUGUI stadiumTitleText;
    [SerializeField] private TextMeshProUGUI stadiumNameText;
    [SerializeField] private Button editStadiumNameButton;
    [SerializeField] private Button trainingDoneButton;
    [SerializeField] private Button liveFormationButton;
    [SerializeField] private TextMeshProUGUI InningNumberText;
    [SerializeField] private TextMeshProUGUI InningPositionText;
    [SerializeField] private TextMeshProUGUI InningLiveText;
    [SerializeField] private TextMeshProUGUI liveTitle;
    [SerializeField] private Image menuIconImage;
    [SerializeField] private ClubFameTopMenu clubFameTopMenu;
    [SerializeField] private RectTransform subBar;

    /// <summary>
    /// Found in Awake as the first Text under menuIconNotificationGroup.
    /// </summary>
    private Text menuIconNotificationText;
    /// <summary>
    /// Multiplier for the pulse effect in the UpdateX coroutines: the counter's original scale is
    /// grown 1.3 times on alternate steps.
    /// </summary>
    private float scaleAnimationSize = 1.3f; 

    /// <summary>
    /// Assigned in Awake; if several TopMenu objects wake, the last one to do so is returned.
    /// </summary>
    private static TopMenu instance;
    /// <summary>
    /// When false, the top-bar handlers added in Start return without acting; the edit-stadium
    /// button and callbacks registered from outside are not checked.
    /// </summary>
    private bool TopMenuInteraction = true;

    /// <summary>
    /// True from StartUpdatingItemsAmount until FinishUpdatingItemsAmount.
    /// </summary>
    private bool updatingItemsAmount = false;
    /// <summary>
    /// Values shown while a reward effect runs. They are seeded by StartUpdatingItemsAmount and
    /// raised step by step by the UpdateX coroutines.
    /// </summary>
    private int displayTokenAmount;
    private decimal displayMoneyAmount;
    private int displayMoralePackAmount;
    private int displayRestPackAmount;
    private int displayHealthPackAmount;

    /// <summary>
    /// Each coroutine waits 1.1 s before its first step, then spreads a total of 0.3 s of waiting
    /// evenly across its steps.
    /// </summary>
    private const float flyItemDelayTime = 1.1f;
    private const float flyItemUpdateTime = 0.3f;
    /// <summary>
    /// Count of running coroutines per counter, raised on entry and lowered on exit. It can exceed
    /// one when several run for the same item.
    /// </summary>
    private int updatingMoney = 0;
    private int updatingMorale = 0;
    private int updatingRest = 0;
    private int updatingHealth = 0;
    private int updatingToken = 0;

    private const float ITEM_UPDATE_TIMEOUT = 3f; // max time to update the display item numbers when there is fly items effect.
    private float currentItemUpdateTimeout; // after the flying object's done, it will stop updating the display
    
    /// <summary>
    /// Null until some TopMenu has run Awake.
    /// </summary>
    public static TopMenu Instance
    {
        get { return instance; }
    }

    public Button MenuIconButton
    {
        get
        {
            return menuIconButton;
        }
    }

    #region Tutorials

    [Header("Tutorials")]
    [SerializeField] private GameObject blockScreen;
    #endregion

    /// <summary>
    /// Runs before any Start, so Instance is set before other components' Start methods use it.
    /// </summary>
    void Awake()
    {
        instance = this;
        // Looked up here so SetMenuIconNotificationNumber also works from other Start methods.
        menuIconNotificationText = menuIconNotificationGroup.GetComponentInChildren<Text>();
    }

    void Start()
    {
        // The token button opens its own popup; the money, health, morale and rest buttons open
        // ItemPackPopup on the matching tab.
        tokenButton.onClick.AddListener(() => { if (TopMenuInteraction) UIManager.inst.SpawnPopup("TokenPackPopup"); });
        healthButton.onClick.AddListener(() =>
        {
            if(TopMenuInteraction == false) return;
            // The cast assumes SpawnPopup returns an ItemPackPopup for this key; any other type
            // throws InvalidCastException.
            ItemPackPopup itemPackPopup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.HealthPack);
        });
        moraleButton.onClick.AddListener(() =>
        {
            if (TopMenuInteraction == false) return;
            ItemPackPopup itemPackPopup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.Morale);
        });
        moneyButton.onClick.AddListener(() =>
        {
            if (TopMenuInteraction == false) return;
            ItemPackPopup itemPackPopup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.Cash);
        });
        restButton.onClick.AddListener(() =>
        {
            if (TopMenuInteraction == false) return;
            ItemPackPopup itemPackPopup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.RestPack);
        });

        chatButton.onClick.AddListener(() => { if (TopMenuInteraction == false) return; });
        tutorialButton.onClick.AddListener(() => 
        {
            if(TopMenuInteraction == false) return;
            // Extra listeners added through RegisterOnTutorialButtonPressedCallback run on the
            // same click as this one.
            mainMenu.HideMainMenu();
        });
        shopButton.onClick.AddListener(() =>
        {
            if(TopMenuInteraction == false) return;
            mainMenu.OpenPage("club_shop");
        });
        // The menu icon and live icon below do the same thing, so the main menu can be toggled
        // from both the normal and the live group.
        menuIconButton.onClick.AddListener(() => 
        { 
            if(TopMenuInteraction) 
                mainMenu.SetToggleMainMenuOpen();
        });

        liveIconButton.onClick.AddListener(() =>
        {
            if (TopMenuInteraction)
                mainMenu.SetToggleMainMenuOpen();
        });

        // Not gated by TopMenuInteraction. The popup is told to call UpdateStadiumName, so the
        // shown name is reloaded from ClubData after an edit.
        editStadiumNameButton.onClick.AddListener(() =>
        {
            editStadiumNamePopup = (StadiumNameEditPopup)UIManager.inst.SpawnPopup("StadiumNameEditPopup");
            editStadiumNamePopup.OnStadiumNameChanged = UpdateStadiumName;
        });

        // Fills every counter and the fame display from current user and club data before any
        // reward effect runs.
        SetTokenData(Singleton<UserManager>.Instance.UserData.goldCoin);
        SetMoneyData(Singleton<UserManager>.Instance.UserData.money);
        SetHealthData(Singleton<UserManager>.Instance.UserData.healthPacks);
        SetRestData(Singleton<UserManager>.Instance.UserData.recoveryPacks);
        SetMoraleData(Singleton<UserManager>.Instance.UserData.moralePacks);
        UpdateClubFame();
        liveTitle.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.liveTitle);

        InitAndReportTransactionsForIAPSaveHelper();
    }

    /// <summary>
    /// Initializes the IAP helper only once, then starts transaction reporting on every call.
    /// </summary>
    private void InitAndReportTransactionsForIAPSaveHelper()
    {
        if (!IAPSaveHelper.IsInitialized)
        {
            IAPSaveHelper.Initialize();
        }

        IAPSaveHelper.StartReportingTransaction();
    }

    private void UpdateStadiumName()
    {
        SetStadiumNameText(Singleton<UserManager>.Instance.ClubData.StadiumName);
    }

    /// <summary>
    /// A count of 0 or less hides the badge without touching its text; for example, 3 shows the
    /// badge reading "3".
    /// </summary>
    public void SetMenuIconNotificationNumber (int number)
    {
        bool hasNotifications = number > 0;
        menuIconNotificationGroup.SetActive(hasNotifications);
        if (!hasNotifications) return;

        menuIconNotificationText.text = number.ToString();
    }

    /// <summary>
    /// Upper-cased before display; a null title throws on ToUpper.
    /// </summary>
    public void SetTitleText(string title)
    {
        titleText.text = title.ToUpper();
    }
    
    public void SetSubTitleText(string subtitle)
    {
        subtitleText.text = subtitle.ToUpper();
    }

    public void SetTokenData(int tokenValue)
    {
        tokenValueText.text = tokenValue.ToString();
    }

    public void SetMoneyData(decimal moneyValue)
    {
        // Money is a decimal and is formatted by the FormatNumberToMillions extension rather than
        // ToString.
        moneyValueText.text = moneyValue.FormatNumberToMillions(false);
    }

    public void SetHealthData(int healthValue)
    {
        healthValueText.text = healthValue.ToString();
    }

    public void SetRestData(int restValue)
    {
        restValueText.text = restValue.ToString();
    }

    public void SetMoraleData(int moraleValue)
    {
        moraleValueText.text = moraleValue.ToString();
    }

    /// <summary>
    /// The count text is written even when the badge is being hidden.
    /// </summary>
    public void SetChatNotificationEnable(bool isActive,int chatNotificationValue)
    {
        notificationTransform.gameObject.SetActive(isActive);
        notificationValueText.text = chatNotificationValue.ToString();
    }

    public void SetIconMenuImage(string spriteKey)
    {
        Sprite icon = SpriteManager.GetSpriteByKey(spriteKey, SpriteManager.Category.Icon);
        menuIconImage.sprite = icon;
    }

    public void SetEnableLiveMode(bool isLive)
    {
        normalGroup.gameObject.SetActive(!isLive);
        liveGroup.gameObject.SetActive(isLive);
    }

    /// <summary>
    /// State 1 shows "1" + "st" + " Inning" and 2 shows "2" + "nd" + " Inning". State 3 hides the
    /// number and suffix and shows "Super Over". Any other value changes only the number text and
    /// keeps the suffix from the previous call.
    /// </summary>
    public void SetInningText(int inningState)
    {
        InningNumberText.text = inningState.ToString();
        if (inningState == 1)
        {
            InningPositionText.text = "st";
            InningLiveText.text = " Inning";
            InningPositionText.gameObject.SetActive(true);
            InningNumberText.gameObject.SetActive(true);
        }
        else if(inningState == 2)
        {
            InningPositionText.text = "nd";
            InningLiveText.text = " Inning";
            InningPositionText.gameObject.SetActive(true);
            InningNumberText.gameObject.SetActive(true);
        }
        else if(inningState == 3)
        {
            InningPositionText.gameObject.SetActive(false);
            InningNumberText.gameObject.SetActive(false);
            InningLiveText.text = "Super Over";
        }
    }
    /// <summary>
    /// Only subtitleNormalGroup is null-checked; when it is unassigned, nothing changes. The
    /// stadium variant is always turned off here.
    /// </summary>
    public void SetSubtitleMode(bool isHaveBack)
    {
        if(subtitleNormalGroup!=null)
        {
            subtitleNormalGroup.gameObject.SetActive(!isHaveBack);
            subtitleWithBackGroup.gameObject.SetActive(isHaveBack);
            subtitleWithStadiumGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the stadium variant and hides the normal and back variants.
    /// </summary>
    public void SetSubtitleStadium()
    {
        subtitleNormalGroup.gameObject.SetActive(false);
        subtitleWithBackGroup.gameObject.SetActive(false);
        subtitleWithStadiumGroup.gameObject.SetActive(true);
    }

    public void SetSubtitleSquad(bool isActive)
    {
        subtitleWithSquadGroup.gameObject.SetActive(isActive);
    }

    public RectTransform GetSubtitleSquad()
    {
        return subtitleWithSquadGroup;
    }

    public void SetSubtitleTraining(bool isActive)
    {
        subtitleWithTrainingGroup.gameObject.SetActive(isActive);
    }

    public Button GetTrainingDoneButton()
    {
        return trainingDoneButton;
    }

    /// <summary>
    /// The live subtitle and subBar are shown opposite to each other.
    /// </summary>
    public void SetSubtitleLive(bool isActive)
    {
        subtitleWithLiveGroup.gameObject.SetActive(isActive);
        subBar.gameObject.SetActive(!isActive);
    }

    public Button GetLiveFormationButton()
    {
        return liveFormationButton;
    }

    public void SetInfoButton(bool isActive)
    {
        tutorialButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Closes the popup only if one was spawned and it reports itself active.
    /// </summary>
    public void DeactiveEditStadiumPopup()
    {
        if (editStadiumNamePopup != null && editStadiumNamePopup.popupActive)
        {
            editStadiumNamePopup.Deactivate();
        }
    }

    /// <summary>
    /// Removal matches by delegate, so the unregister call must be given the same delegate instance
    /// that was registered.
    /// </summary>
    public void RegisterOnBackButtonPressedCallback(UnityAction callback)
    {
        backButton.onClick.AddListener(callback);
    }
    /// <summary>
    /// Pairs with RegisterOnBackButtonPressedCallback.
    /// </summary>
    public void UnregisterOnbackButtonPressedCallback(UnityAction callback)
    {
        backButton.onClick.RemoveListener(callback);
    }

    public void RegisterOnTutorialButtonPressedCallback(UnityAction callback)
    {
        tutorialButton.onClick.AddListener(callback);
    }
    public void UnregisterOnTutorialButtonPressedCallback(UnityAction callback)
    {
        tutorialButton.onClick.RemoveListener(callback);
    }

    public void SetBackTitleText(string text)
    {
        backTitleText.text = text;
    }

    public void SetStadiumTitleText(string text)
    {
        stadiumTitleText.text = text;
    }
    public void SetStadiumNameText(string text)
    {
        stadiumNameText.text = text;
    }

    /// Used for effect flying item.
    #region UpdateItemsAmount
    // If it's caled by any system while updating items, the updated value will be overwritten. 
    public void UpdateItemsAmount()
    {
        // The flag is left set, so the active session still ends by timeout and
        // FinishUpdatingItemsAmount writes the totals again.
        if (updatingItemsAmount)
        {
            Debug.LogWarning("TopMenu: some systems try to update item display amount while the flying object is still flying. Display artifact might occur.");
        }
        SetTokenData(Singleton<UserManager>.Instance.UserData.goldCoin);
        SetMoneyData(Singleton<UserManager>.Instance.UserData.money);
        SetHealthData(Singleton<UserManager>.Instance.UserData.healthPacks);
        SetRestData(Singleton<UserManager>.Instance.UserData.recoveryPacks);
        SetMoraleData(Singleton<UserManager>.Instance.UserData.moralePacks);

        // Club fame is refreshed here but not by FinishUpdatingItemsAmount.
        UpdateClubFame();

    }
    /// <summary>
    /// Gates the handlers added in Start.
    /// </summary>
    public void SetTopMenuInteraction(bool interactable)
    {
        TopMenuInteraction = interactable;
    }

    /// <summary>
    /// Forwards fame and world ranking from ClubData to the fame widget.
    /// </summary>
    public void UpdateClubFame()
    {
        clubFameTopMenu.setClubFame(
            Singleton<UserManager>.Instance.ClubData.ClubFame,
            Singleton<UserManager>.Instance.ClubData.WorldRanking);
    }

    /// <summary>
    /// True while any coroutine sits between its counter increment and decrement, including its
    /// initial 1.1 s delay.
    /// </summary>
    private bool IsWaitingForFlyingItems
    {
        get
        {
            return updatingMoney > 0 || updatingMorale > 0 || updatingRest > 0 || updatingHealth > 0 || updatingToken > 0;
        }
    }

    /// <summary>
    /// A second call during an active session returns early, so counts already in progress are not
    /// reset. The count-up is only visible if the UserData totals rise after this snapshot. If the
    /// reward is already in the totals, every step is clamped straight to the total.
    /// </summary>
    public void StartUpdatingItemsAmount()
    {
        if (updatingItemsAmount) return;

        updatingItemsAmount = true;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        // when starting updating items amount, assume there is no update on all items
        displayTokenAmount = userData.goldCoin;
        displayMoneyAmount = userData.money;
        displayMoralePackAmount = userData.moralePacks;
        displayRestPackAmount = userData.recoveryPacks;
        displayHealthPackAmount = userData.healthPacks;

        currentItemUpdateTimeout = ITEM_UPDATE_TIMEOUT;
    }

    /// <summary>
    /// Ends the session and writes the exact stored totals to all five counters, overriding any
    /// partly stepped value.
    /// </summary>
    public void FinishUpdatingItemsAmount()
    {
        updatingItemsAmount = false;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        SetTokenData(userData.goldCoin);
        SetMoneyData(userData.money);
        SetRestData(userData.recoveryPacks);
        SetMoraleData(userData.moralePacks);
        SetHealthData(userData.healthPacks);

    }

    /// <summary>
    /// While a session runs, each frame with a busy coroutine resets the timeout to 3 s before
    /// deltaTime is subtracted. The session therefore ends about 3 s after the last coroutine
    /// finishes, or 3 s after the start if none ran.
    /// </summary>
    private void Update()
    {
        if (updatingItemsAmount)
        {
            if (IsWaitingForFlyingItems)
            {
                KeepUpdatingItemsAmount(ITEM_UPDATE_TIMEOUT);
            }
            currentItemUpdateTimeout -= Time.deltaTime;
            if (currentItemUpdateTimeout <= 0)
            {
                currentItemUpdateTimeout = 0;
                FinishUpdatingItemsAmount();
            }
        }
    }

    /// <summary>
    /// Also callable from outside to extend the session, for example while items are still in
    /// flight.
    /// </summary>
    public void KeepUpdatingItemsAmount(float duration = ITEM_UPDATE_TIMEOUT)
    {
        currentItemUpdateTimeout = duration;
    }

    /// <summary>
    /// Money steps by an exact decimal share, for example 1000 over 4 steps gives 250 per step.
    /// After the 1.1 s delay, each step waits 0.3 / 4 = 0.075 s. flyAmount must be above zero,
    /// since decimal division by zero throws.
    /// </summary>
    public IEnumerator UpdateMoney(decimal itemAmount, int flyAmount, bool isScaleAnimation = false)
    {
        updatingMoney++;

        Vector3 originalScale = moneyValueText.rectTransform.localScale;
        Vector3 expandedScale = originalScale * scaleAnimationSize;
        bool isScale = false;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        decimal incrementAmount = itemAmount / flyAmount;

        yield return new WaitForSeconds(flyItemDelayTime);

        for (int i = 0; i < flyAmount; ++i)
        {
            if (isScaleAnimation)
            {
                // Alternates between expanded and original scale on each step. The scale is
                // restored after the loop, so an odd step count does not leave the text enlarged.
                moneyValueText.rectTransform.localScale = isScale ? originalScale : expandedScale;
                isScale = !isScale;
            }

            displayMoneyAmount += incrementAmount;
            // Clamped so the shown amount never passes the stored total.
            if (displayMoneyAmount > userData.money) displayMoneyAmount = userData.money;
            SetMoneyData(displayMoneyAmount);
            // Float division, so the waits across all steps add up to flyItemUpdateTime.
            yield return new WaitForSeconds(flyItemUpdateTime / flyAmount);
        }

        if (isScaleAnimation)
        {
            moneyValueText.rectTransform.localScale = originalScale;
        }

        // The final write shows the exact stored total, correcting any shortfall left by clamping
        // or by an earlier snapshot.
        updatingMoney--;
        SetMoneyData(userData.money);
    }

    public IEnumerator UpdateMorale(int itemAmount, int flyAmount, bool isScaleAnimation = false)
    {
        updatingMorale++;

        Vector3 originalScale = moraleValueText.rectTransform.localScale;
        Vector3 expandedScale = originalScale * scaleAnimationSize;
        bool isScale = false;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        // Integer steps are rounded and raised to at least 1. For example, 9 over 4 gives 2.25,
        // which rounds to 2: four steps add 8 and the final write shows the true total. 1 over 4
        // gives 0.25, which rounds to 0 and is raised to 1.
        int incrementAmount = Mathf.RoundToInt((float)itemAmount / (float)flyAmount);
        if (incrementAmount < 1) incrementAmount = 1;

        yield return new WaitForSeconds(flyItemDelayTime);

        for (int i = 0; i < flyAmount; ++i)
        {
            if (isScaleAnimation)
            {
                moraleValueText.rectTransform.localScale = isScale ? originalScale : expandedScale;
                isScale = !isScale;
            }

            displayMoralePackAmount += incrementAmount;
            // Clamped to the stored morale total.
            if (displayMoralePackAmount > userData.moralePacks) displayMoralePackAmount = userData.moralePacks;
            SetMoraleData(displayMoralePackAmount);
            yield return new WaitForSeconds(flyItemUpdateTime / flyAmount);
        }

        if (isScaleAnimation)
        {
            moraleValueText.rectTransform.localScale = originalScale;
        }

        updatingMorale--;
        // Exact total written after the counter is lowered.
        SetMoraleData(userData.moralePacks);
    }

    /// <summary>
    /// Same stepping scheme as UpdateMorale, applied to the rest-pack counter and recoveryPacks.
    /// </summary>
    public IEnumerator UpdateRest(int itemAmount, int flyAmount, bool isScaleAnimation = false)
    {
        updatingRest++;

        Vector3 originalScale = restValueText.rectTransform.localScale;
        Vector3 expandedScale = originalScale * scaleAnimationSize;
        bool isScale = false;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        // Rounded per-step amount, never below 1.
        int incrementAmount = Mathf.RoundToInt((float)itemAmount / (float)flyAmount);
        if (incrementAmount < 1) incrementAmount = 1;

        yield return new WaitForSeconds(flyItemDelayTime);

        for (int i = 0; i < flyAmount; ++i)
        {
            if (isScaleAnimation)
            {
                restValueText.rectTransform.localScale = isScale ? originalScale : expandedScale;
                isScale = !isScale;
            }

            displayRestPackAmount += incrementAmount;
            if (displayRestPackAmount > userData.recoveryPacks) displayRestPackAmount = userData.recoveryPacks;
            SetRestData(displayRestPackAmount);
            yield return new WaitForSeconds(flyItemUpdateTime / flyAmount);
        }

        if (isScaleAnimation)
        {
            restValueText.rectTransform.localScale = originalScale;
        }

        updatingRest--;
        SetRestData(userData.recoveryPacks);
    }

    /// <summary>
    /// Same stepping scheme as UpdateMorale, applied to healthPacks.
    /// </summary>
    public IEnumerator UpdateHealth(int itemAmount, int flyAmount, bool isScaleAnimation = false)
    {
        updatingHealth++;

        Vector3 originalScale = healthValueText.rectTransform.localScale;
        Vector3 expandedScale = originalScale * scaleAnimationSize;
        bool isScale = false;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        // Rounded per-step amount, never below 1.
        int incrementAmount = Mathf.RoundToInt((float)itemAmount / (float)flyAmount);
        if (incrementAmount < 1) incrementAmount = 1;

        yield return new WaitForSeconds(flyItemDelayTime);

        for (int i = 0; i < flyAmount; ++i)
        {
            if (isScaleAnimation)
            {
                healthValueText.rectTransform.localScale = isScale ? originalScale : expandedScale;
                isScale = !isScale;
            }

            displayHealthPackAmount += incrementAmount;
            if (displayHealthPackAmount > userData.healthPacks) displayHealthPackAmount = userData.healthPacks;
            SetHealthData(displayHealthPackAmount);
            yield return new WaitForSeconds(flyItemUpdateTime / flyAmount);
        }

        if (isScaleAnimation)
        {
            healthValueText.rectTransform.localScale = originalScale;
        }

        updatingHealth--;
        SetHealthData(userData.healthPacks);

    }

    /// <summary>
    /// Same stepping scheme as UpdateMorale, applied to the token counter and goldCoin.
    /// </summary>
    public IEnumerator UpdateToken(int itemAmount, int flyAmount, bool isScaleAnimation = false)
    {
        updatingToken++;

        Vector3 originalScale = tokenValueText.rectTransform.localScale;
        Vector3 expandedScale = originalScale * scaleAnimationSize;
        bool isScale = false;
        UserData userData = Singleton<UserManager>.Instance.UserData;
        // Rounded per-step amount, never below 1.
        int incrementAmount = Mathf.RoundToInt((float)itemAmount / (float)flyAmount);
        if (incrementAmount < 1) incrementAmount = 1;

        yield return new WaitForSeconds(flyItemDelayTime);

        for (int i = 0; i < flyAmount; ++i)
        {
            if (isScaleAnimation)
            {
                tokenValueText.rectTransform.localScale = isScale ? originalScale : expandedScale;
                isScale = !isScale;
            }

            displayTokenAmount += incrementAmount;
            // Clamped to the stored goldCoin total.
            if (displayTokenAmount > userData.goldCoin) displayTokenAmount = userData.goldCoin;
            SetTokenData(displayTokenAmount);
            yield return new WaitForSeconds(flyItemUpdateTime / flyAmount);
        }

        if (isScaleAnimation)
        {
            tokenValueText.rectTransform.localScale = originalScale;
        }

        updatingToken--;
        SetTokenData(userData.goldCoin);
    }
    #endregion
    /// <summary>
    /// Shows or hides the tutorial block screen object set under the Tutorials header.
    /// </summary>
    public void SetActiveBlockScreen(bool isActive)
    {
        blockScreen.SetActive(isActive);
    }
}
