/*
 * Drives the training hub screen. It mirrors the TrainingManager selection counts onto badges and
 * a localized prompt, and opens one sub-panel at a time while hiding itself. It also runs training
 * through a coroutine that waits on TrainingManager.IsBusy. Button listeners are wired once in
 * Start, while OnEnable refreshes counts, button states and the daily sponsor reward indicator
 * each time the hub reappears. Before training starts, the chosen players and drills are copied
 * into private lists, so RepeatTraining can restore them and ConditionUsed can total their
 * condition cost. Quick training selects each fully recovered squad player plus a preset drill
 * set, then jumps straight to the overview panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TrainingMainContent : MonoBehaviour {

    [SerializeField] private Button startTrainingButton;
    [SerializeField] private Button overviewButton;
    [SerializeField] private Button selectPlayersButton;
    [SerializeField] private Button selectDrillsButton;
    [SerializeField] private Button physioCenterButton;
    [SerializeField] private Button quickTrainingButton;
    [SerializeField] private Button bonusesButton;

    //start training group
    [SerializeField] private TextMeshProUGUI startTrainingText;
    [SerializeField] private RectTransform playersAmountGroup;
    [SerializeField] private TextMeshProUGUI playersAmountText;
    [SerializeField] private RectTransform drillsAmountGroup;
    [SerializeField] private TextMeshProUGUI drillsAmountText;

    [SerializeField] private RectTransform physioCenterContent;
    [SerializeField] private RectTransform bonusesContent;
    [SerializeField] private RectTransform startTrainingContent;
    [SerializeField] private RectTransform selectPlayersContent;
    [SerializeField] private RectTransform selectDrillContent;
    [SerializeField] private RectTransform overviewContent;

    //Quick Train Sub Group
    [SerializeField] private Button quickTrainingLightButton;
    [SerializeField] private Button quickTrainingMediumButton;
    [SerializeField] private Button quickTrainingHeavyButton;
    [SerializeField] private RectTransform quickTrainingContent;

    /// <summary>
    /// Prefab for the training tutorial; tutorial below holds the spawned copy so repeated presses
    /// don't stack copies.
    /// </summary>
    [SerializeField] private RectTransform TutorialTrainingIntro = null;
    RectTransform tutorial;

    //Blocker for the subgrup
    [SerializeField] private Button blocker;

    //Training Reward Bit
    [SerializeField] private Button rewardButton;
    [SerializeField] private GameObject RewardButtonRay;
    [SerializeField] private GameObject RewardButtonNotification;
    [SerializeField] private Sprite rewardButtonActive;
    [SerializeField] private Sprite rewardButtonDeactive;
    [SerializeField] private RectTransform ToolTipGroup;
    [SerializeField] private TextMeshProUGUI NotificationText;
    [SerializeField] private TextMeshProUGUI ToolTipText;

    //To determine if there is already a reward state or not, we assume no.
    private bool RewardButtonState = false;

    //training completion
    private List<PlayerData> selectedPlayersForRepeatTraining = new List<PlayerData>();
    /// <summary>
    /// Filled by StartTrain just before the training coroutine runs, together with the player list
    /// above; RepeatTraining and ConditionUsed read them.
    /// </summary>
    private List<string> selectedDrillsForRepeatTraining = new List<string>();
    
    /// <summary>
    /// Looks the component up on every access, so callers in loops should cache it, as
    /// ConditionUsed does.
    /// </summary>
    public TrainingSelectDrillsContent SelectDrillsContent { get { return selectDrillContent.GetComponent<TrainingSelectDrillsContent>(); } }
    /// <summary>
    /// Totals the condition cost of the drills from the last started training, not the current
    /// selection. For example, two drills costing 10 and 15 give 25; before any training the list
    /// is empty and the result is 0.
    /// </summary>
    public float ConditionUsed {
        get {
            float val = 0f;
            var selectDrill = SelectDrillsContent;
            foreach (string drill in selectedDrillsForRepeatTraining) {
                val += selectDrill.GetConditionRequired(drill);
            }
            return val;
        }
    }

    /// <summary>
    /// Runs every time the hub becomes visible again, including when a sub-panel reactivates it
    /// after EnableSubContent switched it off.
    /// </summary>
    void OnEnable() {
        SetPlayersAmountText(TrainingManager.Instance.SelectedPlayersCount());
        SetDrillsAmountText(TrainingManager.Instance.SelectedDrillsCount());

        // The overview button simply follows the start button, so both lock together when training
        // isn't possible.
        startTrainingButton.interactable = TrainingManager.Instance.CanTrain;
        overviewButton.interactable = startTrainingButton.interactable;

        //Get the data response for daily training if it exists
        UpdateTrainingRewardState();

        // The quick-training popup and its blocker are closed, and every sub-panel hidden, so the
        // hub always reopens on its own.
        quickTrainingContent.gameObject.SetActive(false);
        blocker.gameObject.SetActive(false);

        TopMenu.Instance.SetTitleText("TRAINING");
        TopMenu.Instance.SetSubtitleMode(false);
        HideAllSubContent();
    }

    void OnTutorialButtonPress() {
        // Unity's null check also treats a destroyed instance as null, so a new tutorial can be
        // spawned once the old one is gone.
        if (tutorial == null) {

            tutorial = Instantiate(TutorialTrainingIntro, UIManager.inst.canvas.GetComponent<Transform>());
            tutorial.gameObject.SetActive(true);
        }
    }

    public void OnDisable() { }

    /// <summary>
    /// The badge group is hidden at zero. The prompt is refreshed too, because its wording depends
    /// on both counts.
    /// </summary>
    public void SetPlayersAmountText(int playerAmount) {
        playersAmountText.text = playerAmount.ToString();
        playersAmountGroup.gameObject.SetActive(playerAmount > 0);
        UpdateStartTrainText();
    }

    public void SetDrillsAmountText(int drillsAmount) {
        drillsAmountText.text = drillsAmount.ToString();
        drillsAmountGroup.gameObject.SetActive(drillsAmount > 0);
        UpdateStartTrainText();
    }

    public void ShowQuickTrainingPopup() {
        quickTrainingContent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads both counts from TrainingManager rather than from the setters' arguments. For example,
    /// 3 players and 0 drills picks select_drills_to_train, and 0 of both keeps the default key.
    /// </summary>
    public void UpdateStartTrainText() {
        bool havePlayers = TrainingManager.Instance.SelectedPlayersCount() > 0;
        bool haveDrills = TrainingManager.Instance.SelectedDrillsCount() > 0;
        string key = LocalizationKeys.Train.select_player_drill_to_train;
        if (havePlayers && haveDrills) {
            key = LocalizationKeys.Train.ready_to_train;
        } else if (haveDrills) {
            key = LocalizationKeys.Train.select_player_to_train;
        } else if (havePlayers) {
            key = LocalizationKeys.Train.select_drills_to_train;
        }
        startTrainingText.text = LocalizationManager.Instance.GetText(key);
    }

    public void HideQuickTrainingPopup() {
        quickTrainingContent.gameObject.SetActive(false);
    }

    IEnumerator HideQuickTraining() {
        if (quickTrainingContent.gameObject.activeSelf) {
            var animator = quickTrainingContent.GetComponent<Animator>();
            // When the animator's object isn't active nothing can play, so the popup is hidden at
            // once without waiting.
            if (animator.gameObject.activeInHierarchy && animator.gameObject.activeSelf) {
                var clipInfo = animator.GetCurrentAnimatorClipInfo(0);
                yield return new WaitForSeconds(clipInfo.Length);
                quickTrainingContent.gameObject.SetActive(false);
            } else {
                quickTrainingContent.gameObject.SetActive(false);
            }
        }
    }

    public void DisableQuickTrainingPopup() {
        quickTrainingContent.gameObject.SetActive(false);
    }

    void Start() {
        // REFRESH TUTORIAL
        if (!PlayerPrefs.HasKey("currentUserID") || PlayerPrefs.GetString("currentUserID") != UserManager.Instance.UserData.ID.ToString()) {
			UIManager.inst.ResetTutorial();
			PlayerPrefs.SetString("currentUserID", UserManager.Instance.UserData.ID.ToString());
		}

        TopMenu.Instance.SetSubtitleMode(false);

        // Listeners are added here rather than in OnEnable, because OnEnable runs repeatedly and
        // would stack duplicates.
        physioCenterButton.onClick.AddListener(delegate {
            EnableSubContent(physioCenterContent);
        });
        bonusesButton.onClick.AddListener(delegate {
            EnableSubContent(bonusesContent);
        });
        // The blocker is shown alongside the popup, so a click anywhere else (on the blocker)
        // closes both.
        quickTrainingButton.onClick.AddListener(delegate {
            if (!quickTrainingContent.gameObject.activeSelf) {
                ShowQuickTrainingPopup();
                blocker.gameObject.SetActive(true);
            } else {
                HideQuickTrainingPopup();
                blocker.gameObject.SetActive(false);
            }
        });
        blocker.onClick.AddListener(delegate {
            HideQuickTrainingPopup();
            blocker.gameObject.SetActive(false);
        });
        startTrainingButton.onClick.AddListener(delegate {
            StartTrain(false);
        });
        overviewButton.onClick.AddListener(delegate {
            EnableSubContent(overviewContent);
        });
        selectPlayersButton.onClick.AddListener(delegate {
            EnableSubContent(selectPlayersContent);
        });
        selectDrillsButton.onClick.AddListener(delegate {
            EnableSubContent(selectDrillContent);
        });
        overviewButton.onClick.AddListener(delegate {
            EnableSubContent(overviewContent);
        });
        // Each program button fills the selection and switches to the overview via QuickTrain,
        // then closes the popup.
        quickTrainingLightButton.onClick.AddListener(delegate {
            QuickTrain("Light");
            DisableQuickTrainingPopup();
        });
        quickTrainingMediumButton.onClick.AddListener(delegate {
            QuickTrain("Medium");
            DisableQuickTrainingPopup();
        });
        quickTrainingHeavyButton.onClick.AddListener(delegate {
            QuickTrain("Hard");
            DisableQuickTrainingPopup();
        });

        // Gives the overview panel its back reference. The overview reads it in its own OnEnable,
        // so this must happen before that panel is first shown.
        overviewContent.GetComponent<TrainingOverviewContent>().mainContent = this;
    }

    /// <summary>
    /// Only the six sub-panels are hidden; the quick-training popup is managed separately.
    /// </summary>
    public void HideAllSubContent() {
        physioCenterContent.gameObject.SetActive(false);
        bonusesContent.gameObject.SetActive(false);
        startTrainingContent.gameObject.SetActive(false);
        selectPlayersContent.gameObject.SetActive(false);
        selectDrillContent.gameObject.SetActive(false);
        overviewContent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows exactly one panel and deactivates this hub object, so returning to the hub later goes
    /// through OnEnable again.
    /// </summary>
    public void EnableSubContent(RectTransform content) {
        HideAllSubContent();
        content.gameObject.SetActive(true);

        gameObject.SetActive(false);
        TopMenu.Instance.SetSubtitleMode(true);
    }

    /// <summary>
    /// Player count, drill names and per-drill condition costs are captured before Train() and
    /// passed to analytics after it finishes.
    /// </summary>
    IEnumerator StartTrainingRoutine(bool skippedTiredPlayers) {
        // RestAndTrainRoutine may already have shown the loader, so it is only shown if not
        // active.
        if (!LoaderPopup.IsActive()) LoaderPopup.Show();

        int playersCount = TrainingManager.Instance.SelectedPlayersCount();
        var selectDrill = selectDrillContent.GetComponent<TrainingSelectDrillsContent>();
        List<string> selectedDrills = new List<string>();
        List<float> drillsCondition = new List<float>();
        float totalCondition = selectDrill.GetConditionRequired();
        bool isQuickTrain = selectDrill.IsQuickTrain;

        foreach (string s in TrainingManager.Instance.SelectedDrills()) {
            selectedDrills.Add(s);
            drillsCondition.Add(selectDrill.GetConditionRequired(s));
        }

        TrainingManager.Instance.Train();
        // Polls every frame until TrainingManager reports it is no longer busy.
        yield return new WaitWhile(() => TrainingManager.Instance.IsBusy);

        LoaderPopup.Hide();

        // The results panel opens only when TrainingAvailable is set; otherwise the hub stays in
        // place.
        if (TrainingManager.Instance.TrainingAvailable) {
            EnableSubContent(startTrainingContent);
        }

        List<float> bonusesGained = new List<float>();
        // One float bonus is collected per entry in TrainingBonusGains, in dictionary enumeration
        // order.
        foreach (var keyPair in TrainingManager.Instance.TrainingBonusGains) {
            bonusesGained.Add((float)keyPair.Value.Bonus);
        }
        AnalyticManager.Instance.StartTraining(playersCount, selectedDrills, drillsCondition, totalCondition, bonusesGained, isQuickTrain, skippedTiredPlayers);
        TopMenu.Instance.Menu.UpdateNotifications();
    }

    /// <summary>
    /// Silently ignored while a request is in flight or when CanTrain is false.
    /// </summary>
    public void StartTrain(bool skippedTiredPlayers = false) {
        if (TrainingManager.Instance.IsBusy || !TrainingManager.Instance.CanTrain) {
            return;
        }
        
        // When players are too tired, training is handed to TiredPlayerPopup with a reference back
        // to this hub, instead of starting here.
        if (TrainingManager.Instance.TooTiredToTrain) {
            var tiredPlayerPopup = UIManager.inst.SpawnPopup("TiredPlayerPopup").GetComponent<TiredPlayerPopup>();
            tiredPlayerPopup.mainContent = this;
        }
        else {
            // StartCoroutine needs an active GameObject, and the hub may have been hidden by
            // EnableSubContent. Reactivating it also runs OnEnable, which hides the calling panel.
            gameObject.SetActive(true);
            selectedPlayersForRepeatTraining.Clear();
            selectedPlayersForRepeatTraining.AddRange(TrainingManager.Instance.SelectedPlayers());
            selectedDrillsForRepeatTraining.Clear();
            selectedDrillsForRepeatTraining.AddRange(TrainingManager.Instance.SelectedDrills());
            StartCoroutine(StartTrainingRoutine(skippedTiredPlayers));
        }
    }

    /// <summary>
    /// Replaces the whole selection: every squad player with RecoveryRemain exactly 0 is selected.
    /// The drills come from the preset named by program ("Light", "Medium" or "Hard").
    /// </summary>
    public void QuickTrain(string program) {
        TrainingManager.Instance.ClearSelectedPlayers();
        foreach (PlayerData player in UserManager.Instance.SquadData.Players) {
            if (player.RecoveryRemain == 0) {
                TrainingManager.Instance.SelectPlayer(player);
            }
        }

        var selectDrill = selectDrillContent.GetComponent<TrainingSelectDrillsContent>();
        selectDrill.QuickSelectDrills(TrainingManager.Instance.GetDrillsForQuickTrain(program));
        EnableSubContent(overviewContent);

        AnalyticManager.Instance.QuickTrain(program);
    }

    /// <summary>
    /// The achievement update is started before the report popup is spawned and filled.
    /// </summary>
    public void ShowTrainingReport() {
        AchievementManager.Instance.StartAchievementUpdate();
        var reportPopup = UIManager.inst.SpawnPopup("TrainingReportPopup") as TrainingReportPopup;
        reportPopup.mainContent = this;
        reportPopup.PopulatePlayerTable();
    }

    public void ShowSelectDrills() {
        EnableSubContent(selectDrillContent);
    }

    /// <summary>
    /// Restores the snapshot taken in StartTrain; if no training has started yet, both lists are
    /// empty.
    /// </summary>
    public void RepeatTraining() {
        TrainingManager.Instance.SelectPlayers(selectedPlayersForRepeatTraining);
        TrainingManager.Instance.SelectDrills(selectedDrillsForRepeatTraining);
        EnableSubContent(overviewContent);
    }

    /// <summary>
    /// Activated first so the coroutine can start even while a sub-panel is showing.
    /// </summary>
    public void RestAndTrain() {
        gameObject.SetActive(true);
        StartCoroutine(RestAndTrainRoutine());
    }

    /// <summary>
    /// RewardButtonState is set only by UpdateTrainingRewardState.
    /// </summary>
    public void RewardButtonAction() {
        if (RewardButtonState) {
            //Show the reward for the training
            ShowTrainingReward();
        } else {
            //show the tooltip, so why you can't click it yet.
            ToggleToolTip(ToolTipGroup);
        }
    }

    public void ShowTrainingReward() {
        TrainingRewardPopup rewardPopup = (TrainingRewardPopup)UIManager.inst.SpawnPopup("TrainingRewardPopup");
        rewardPopup.SetMainContent(this);
    }

    public void ToggleToolTip(RectTransform tooltip) {
        tooltip.gameObject.SetActive(!tooltip.gameObject.activeSelf);
    }

    /// <summary>
    /// With MinimumTrainPerDay 3 and TrainingCount 1, trainRequired is 2: the button is dimmed, the
    /// badge shows "2" and the tooltip asks for 2 more sessions. At 3 or more sessions the value is
    /// 0 or negative, and the button becomes active only if the reward is ready to claim; otherwise
    /// the tooltip says it was already received.
    /// </summary>
    public void UpdateTrainingRewardState() {
        //Get the number required to train more, than that we need to maintain the state of this.
        int trainRequired = DataManager.Instance.TrainingSettings.MinimumTrainPerDay - UserManager.Instance.SquadData.TrainingCount;
        //now get if they are ready to claimed
        bool rewardReady = UserManager.Instance.SquadData.TrainingRewardReadyToClaimed;
        //State Changes
        if (trainRequired > 0) {
            //Set the reward button state to be not active
            RewardButtonState = false;
            //now set the sprite to deactive
            rewardButton.GetComponent<Image>().sprite = rewardButtonDeactive;
            //adjust the UI stuff to represent the proper state of the train
            RewardButtonNotification.SetActive(true);
            NotificationText.text = trainRequired.ToString();
            RewardButtonRay.SetActive(false);
            ToolTipText.text = "We need to train " + trainRequired.ToString() + " more times today to receive a reward from the sponsors.";
        } else if (trainRequired <= 0 && rewardReady) {
            //Set the reward button state to be active
            RewardButtonState = true;
            //set the sprite to active
            rewardButton.GetComponent<Image>().sprite = rewardButtonActive;
            //adjust the UI stuff to represent the proper state.
            RewardButtonNotification.SetActive(false);
            RewardButtonRay.SetActive(true);
        } else if (trainRequired <= 0 && !rewardReady) {
            //Set the reward button state to be not active
            RewardButtonState = false;
            //set the sprite to deactive
            rewardButton.GetComponent<Image>().sprite = rewardButtonDeactive;
            //adjust the UI stuff to represent the proper state
            RewardButtonNotification.SetActive(false);
            RewardButtonRay.SetActive(false);
            ToolTipText.text = "We have already received a reward today. Please come back tomorrow.";
        }
        
    }

    /// <summary>
    /// After the rest request completes, StartTrain rechecks all its conditions. If training isn't
    /// available, the loader shown here is hidden.
    /// </summary>
    IEnumerator RestAndTrainRoutine() {
        LoaderPopup.Show();
        TrainingManager.Instance.RestPlayerToTrain();
        yield return new WaitWhile(() => TrainingManager.Instance.IsBusy);
        if (TrainingManager.Instance.TrainingAvailable) {
            StartTrain();
        } else {
            LoaderPopup.Hide();
        }
    }
}
