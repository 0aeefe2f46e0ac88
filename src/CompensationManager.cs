/*
 * Fetches a published spreadsheet as CSV, parses it into per-compensation rows, claims each active
 * and not yet claimed row from the backend, records the claims in a per-user save file, then shows
 * one popup per unshown claim and grants the rewards when that popup closes. A Phase value tracks
 * progress, and Update ticks only while the phase is not Idle. While ticking it drives one shared
 * timeout counter and a delayed loader popup. Callers start through StartCompensationProcess,
 * which makes sure Init has loaded the save file and the localized header keys exist before any
 * parsing. Every run ends in TerminateWaiting (callback false) or EndCompensationprocess (callback
 * true), and both reset state through ClearAll. Network callbacks that arrive after the phase is
 * back to Idle are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class CompensationManager : MonoBehaviour
{
    /// <summary>
    /// Only Idle counts as not busy; any other value makes Update tick the timers and lets network
    /// callbacks be processed.
    /// </summary>
    public enum Phase
    {
        Idle,                           // no operation is running at this time.
        WaitingForSpreadSheet,          // Currently waiting for script sent to spreadsheet.
        WaitingForBackend,              // Currently waiting for respond from backend.
        WaitingForShowingPopup,         // Currently waiting before the game show the popup.
    }

    public const string folderName = "/Compensation/";                      // Save folder
    public const string fileNameWithFormat = "Compensation.cpm"; // Save file
    /// <summary>
    /// Both paths are static and stay null until Init runs, and LoadFile and SaveFile depend on
    /// them.
    /// </summary>
    public static string folderPath;                                        // FulL folder path
    public static string fullFilePath;                                      // FulL save data path

    /// <summary>
    /// These strings are matched against the spreadsheet's header row; the reward keys are also
    /// reused as reward names in CreateCompensationModel.
    /// </summary>
    public const string keyCompensateName = "CompensateName";
    public const string keyTitle = "Title";
    public const string keyMessage = "Message";
    public const string keyItemMessage = "ItemMessage";
    public const string keyStartDate = "StartDate";
    public const string keyEndDate = "EndDate";
    public const string keyToken = "Token";
    public const string keyCash = "Cash";
    public const string keyHealthPack = "HealthPack";
    public const string keyMoralePack = "MoralePack";
    public const string keyRestPack = "RestPack";

    /// <summary>
    /// Joins a base key and a language ID, so a localized column is named like "Title_X" for
    /// language ID X.
    /// </summary>
    public const string languageCodeSeparater = "_";
    public const char languageCodeSeparaterAsChar = '_';

    /// <summary>
    /// Whitelist of column headers the parser accepts; ProcessLocalization appends three
    /// language-specific keys to it once.
    /// </summary>
    public List<string> headerKeys = new List<string>
    {
        keyCompensateName,
        keyTitle,
        keyMessage,
        keyItemMessage,
        keyStartDate,
        keyEndDate,
        keyToken,
        keyCash,
        keyHealthPack,
        keyMoralePack,
        keyRestPack,
    };

    /// <summary>
    /// These stay null until ProcessLocalization fills them; the null title key is its "not done
    /// yet" flag, so the language chosen on the first run is kept for this object's lifetime.
    /// </summary>
    private string keyTitleLocalization;
    private string keyMessageLocalization;
    private string keyItemMessageLocalization;

    /// <summary>
    /// Loaded in Init, updated on each backend success and each popup shown, and written back
    /// through SaveFile each time; ClearAll does not reset it.
    /// </summary>
    private CompensationSaveData compensationSaveData;

    /// <summary>
    /// Key passed to StringCipherHelper.Encrypt when building each claim's RecheckToken.
    /// </summary>
    public readonly string encryptKey = "YOUR_ENCRYPT_KEY";
    public readonly string defaultMessage = string.Empty;
    public readonly string spreadSheetCsvUrl = "https://docs.google.com/spreadsheets/d/e/YOUR_SHEET_ID/pub?output=csv";

    /// <summary>
    /// Seconds, counted down in Update by Time.deltaTime through timeCounter.
    /// </summary>
    readonly float timeOutCountDownSpreadSheet = 15; // 15 sec
    readonly float timeOutCountDownClaimedCompensation = 10; // 10 sec

    /// <summary>
    /// Rows parsed from the latest spreadsheet response, replaced on every parse.
    /// </summary>
    CompensationTotalReceivedData totalReceivedData;
    /// <summary>
    /// Compensations claimed from the backend in the current run; their count decides when every
    /// reply has arrived.
    /// </summary>
    List<CompensationSingleReceivedData> toReportBackend;
    /// <summary>
    /// Names the backend confirmed in this run; ShowPopupCoroutine uses it to tell this run's
    /// claims from earlier ones.
    /// </summary>
    HashSet<string> receivedReportFromBackend;
    /// <summary>
    /// One counter shared by the spreadsheet wait and the backend wait; null means no timeout is
    /// armed.
    /// </summary>
    float? timeCounter = null; // nullable

    /// <summary>
    /// Stored per run and cleared by ClearAll, so it must be invoked before ClearAll runs.
    /// </summary>
    UnityAction<bool> onFinishCallback;
    /// <summary>
    /// Set once the coroutine has gone through every claim, so only a popup closed after that point
    /// ends the process.
    /// </summary>
    bool isFinishShowingEveryPopup = false;

    public string KeyTitleLocalization
    {
        get { return keyTitleLocalization; }
    }

    public string KeyMessageLocalization
    {
        get { return keyMessageLocalization; }
    }

    public string KeyItemMessageLocalization
    {
        get { return keyItemMessageLocalization; }
    }

    /// <summary>
    /// Assigned in Init rather than on load, so it stays null until Init has run.
    /// </summary>
    static CompensationManager instance;
    public static CompensationManager Instance
    {
        get { return instance; }
    }

    bool isInitialized = false;
    public bool IsInitialized
    {
        get { return isInitialized; }
    }

    Phase phase = Phase.Idle;
    public bool IsBusy
    {
        get { return phase != Phase.Idle; }
    }

    /// <summary>
    /// While timeCounterBeforeShowingLoaderPopup is non-null it counts down, and when it expires
    /// the loader popup is spawned.
    /// </summary>
    bool isSpawnedLoaderPopup = false;
    const float delayBeforeShowingLoaderPopup = 2; // sec
    float? timeCounterBeforeShowingLoaderPopup = null; // nullable

    /// <summary>
    /// Starts from empty data when there is no file, and also when the load fails, the object is
    /// not CompensationSaveData, or it belongs to a different user ID; in the last three cases the
    /// file is deleted first.
    /// </summary>
    void LoadFile()
    {
        bool isExisting = SaveHelper.IsFileExist(fullFilePath);
        if (!isExisting)
        {
            compensationSaveData = new CompensationSaveData();
            return;
        }

        object data;
        bool succeed = SaveHelper.TryLoad(fullFilePath, out data);

        if (succeed)
        {
            compensationSaveData = data as CompensationSaveData;
            // A save made under another user ID is treated like a corrupt file, so claims never
            // carry over between users.
            if (compensationSaveData != null && compensationSaveData.userID == UserManager.Instance.UserData.ID)
                return;
        }

        Debug.LogWarning("CompensationManager: failt to load compensationSaveData. Save file is corrupted or the file structure has been changed or userID might be changed. The save file will be deleted.");
        succeed = SaveHelper.TryDelete(fullFilePath);
        compensationSaveData = new CompensationSaveData();
    }

    /// <summary>
    /// An empty save deletes the existing file instead of writing an empty one; otherwise the
    /// folder is ensured and the data written.
    /// </summary>
    void SaveFile()
    {
        bool succeed = SaveHelper.TryCheckOrCreateFolder(folderPath);
        if (compensationSaveData.IsEmpty)
        {
            bool isExisting = SaveHelper.IsFileExist(fullFilePath);
            if (isExisting)
                succeed = SaveHelper.TryDelete(fullFilePath);
            return;
        }

        succeed = SaveHelper.TrySave(folderPath, fullFilePath, compensationSaveData);
    }

    //-----------------------------------------------------------------------------

    public bool IsExistingHeaderKeys(string header)
    {
        // Exact, case-sensitive match against every key, including the localized ones appended by
        // ProcessLocalization.
        for (int j = 0; j < headerKeys.Count; j++)
        {
            if (header == headerKeys[j])
                return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts only a base key of Title, Message or ItemMessage followed by one separator and a
    /// language ID found in LanguageList; for example "ItemMessage_X" passes only if X is a
    /// LanguageList key.
    /// </summary>
    public bool IsValidLocalizationHeader(string toCheck)
    {
        if (!toCheck.Contains(CompensationManager.languageCodeSeparater))
            return false;

        char[] separator = new char[1] { languageCodeSeparaterAsChar };
        string[] split = toCheck.Split(separator);
        // A header with two separators splits into three parts and is rejected here.
        if (split.Length != 2) return false;

        if (split[0] != keyTitle && split[0] != keyMessage && split[0] != keyItemMessage)
            return false;

        return LocalizationManager.LanguageList.ContainsKey(split[1]);
    }

    /// <summary>
    /// Init runs only once; StartCompensationProcess also calls it if a run starts before Start.
    /// </summary>
    void Start()
    {
        if (isInitialized == false)
            Init();
    }

    /// <summary>
    /// Paths must be set before LoadFile, which reads fullFilePath; the collections are created
    /// here, so ClearAll can only run after Init.
    /// </summary>
    public void Init()
    {
        folderPath = Application.persistentDataPath + folderName;
        fullFilePath = folderPath + fileNameWithFormat;

        totalReceivedData = new CompensationTotalReceivedData(this);
        toReportBackend = new List<CompensationSingleReceivedData>();
        receivedReportFromBackend = new HashSet<string>();

        LoadFile();

        phase = Phase.Idle;
        // Instance is published only after the save file has loaded, so MapByKey reads localized
        // keys from a fully set-up manager.
        instance = this;
        isInitialized = true;
    }

    /// <summary>
    /// Resets per-run state back to Idle; the save data and the localized keys are kept for later
    /// runs.
    /// </summary>
    void ClearAll()
    {
        totalReceivedData.Clear();
        toReportBackend.Clear();
        receivedReportFromBackend.Clear();
        timeCounter = null;
        onFinishCallback = null;
        isFinishShowingEveryPopup = false;
        // Stops ShowPopupCoroutine if it is still waiting, so an aborted run spawns no more
        // popups.
        StopAllCoroutines();

        timeCounterBeforeShowingLoaderPopup = null;
        isSpawnedLoaderPopup = false;

        phase = Phase.Idle;
    }

    /// <summary>
    /// For current language ID X this produces "Title_X", "Message_X" and "ItemMessage_X"; the
    /// early return keeps headerKeys from gaining duplicates on later runs.
    /// </summary>
    void ProcessLocalization()
    {
        if (keyTitleLocalization != null) return;

        string currentLanguage = LocalizationManager.Instance.CurrentLangID;
        keyTitleLocalization = keyTitle + "_" + currentLanguage;
        keyMessageLocalization = keyMessage + "_" + currentLanguage;
        keyItemMessageLocalization = keyItemMessage + "_" + currentLanguage;

        headerKeys.Add(keyTitleLocalization);
        headerKeys.Add(keyMessageLocalization);
        headerKeys.Add(keyItemMessageLocalization);
    }

    public void StartCompensationProcess(UnityAction<bool> onFinishCallback)
    {
        if (isInitialized == false)
        {
            Debug.LogWarning("CompensationManager: somehow, CompensationManager is not initialized yet while calling StartCompensationProcess(). Probably Start() is not called yet. May need to investigate the workflow to solve this problem.");
            Init();
        }

        // Must come before the spreadsheet request, because header parsing only accepts localized
        // columns once they are in headerKeys.
        ProcessLocalization();
        this.onFinishCallback = onFinishCallback;
        StartPhaseWaitingForSpreadSheet();
    }

    /// <summary>
    /// Failure path shared by parse errors, backend errors and timeouts.
    /// </summary>
    void TerminateWaiting()
    {
        DespawnLoaderPopup();
        // Invoked before ClearAll because ClearAll nulls the callback.
        onFinishCallback?.Invoke(false);
        ClearAll();
    }

    /// <summary>
    /// With a delay (two seconds by default) input is blocked at once and UpdateLoaderPopup spawns
    /// the popup later; with a null delay the popup appears immediately.
    /// </summary>
    void SpawnLoaderPopup(float? delay = delayBeforeShowingLoaderPopup)
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        isSpawnedLoaderPopup = true;
        timeCounterBeforeShowingLoaderPopup = delay;
        if (timeCounterBeforeShowingLoaderPopup != null)
        {
            TutorialManager.Instance.BlockInput(true);
            return;
        }

        TutorialManager.Instance.BlockInput(false);
        UIManager.inst.SpawnPopup("LoaderPopup");
    }

    /// <summary>
    /// Clearing the timer here cancels a pending delayed spawn, so a fast response never shows the
    /// loader at all.
    /// </summary>
    void DespawnLoaderPopup()
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        isSpawnedLoaderPopup = false;
        timeCounterBeforeShowingLoaderPopup = null;
        if (TutorialManager.Instance.IsBlockingInput)
            TutorialManager.Instance.BlockInput(false);
        if (UIManager.inst.IsPopupActive("LoaderPopup"))
            UIManager.inst.DespawnPopup("LoaderPopup");
    }

    /// <summary>
    /// Phase is set before the request is sent so the response callback sees IsBusy as true.
    /// </summary>
    void StartPhaseWaitingForSpreadSheet()
    {
        Debug.Log("CompensationManager: start waiting for spreadsheet response.");
        phase = Phase.WaitingForSpreadSheet;
        SpawnLoaderPopup();

        var newRequest = new HTTPRequest(new Uri(spreadSheetCsvUrl), (req, response) =>
        {
            // After a timeout, ClearAll has already set the phase to Idle, so a late response
            // lands here and is ignored.
            if(IsBusy == false)
            {
                Debug.LogWarning("CompensationManager: received spreadsheet after already time out. This data will be ignored.");
                return;
            }

            // Disarmed before parsing so no timeout can fire between parsing and the backend
            // phase.
            timeCounter = null;

            bool succeed = totalReceivedData.TryParseResponse(response);

            if (!succeed)
            {
                Debug.LogWarning("CompensationManager: failt to parse data received from spreadsheet.");
                TerminateWaiting();
                return;
            }

            StartPhaseWaitingForBackend();
        });
        newRequest.Send();
        // The 15-second countdown starts right after Send; if it reaches zero, UpdateTimeOut calls
        // TerminateWaiting.
        timeCounter = timeOutCountDownSpreadSheet;
    }

    /// <summary>
    /// Picks rows not yet in the save data whose date range contains today's server date, then
    /// claims them all.
    /// </summary>
    void StartPhaseWaitingForBackend()
    {
        Debug.Log("CompensationManager: start sending unclaimed compensate to backend.");
        phase = Phase.WaitingForBackend;

        var compensationLookup = totalReceivedData.compensationsLookup;
        // Only the date part is used, so the range check is inclusive by whole day; a row whose
        // end date falls on today still qualifies.
        var nowDateTime = DataManager.Instance.ServerTime.Date;


        // Try adding compensation that not in save data.
        foreach (var compensation in compensationLookup.Values)
        {
            if (compensationSaveData.ContainsCompensation(compensation.compensateName))
                continue;

            // A date that failed to parse stays DateTime.MinValue, so a bad start date sets no
            // lower bound and a bad end date always excludes the row.
            if (nowDateTime < compensation.startDateTime || nowDateTime > compensation.endDateTime)
                continue;

            toReportBackend.Add(compensation);
        }

        ReportAllToBackend();
    }

    /// <summary>
    /// Sends every claim at once and arms the 10-second timeout once they are all sent; each
    /// success re-arms it.
    /// </summary>
    void ReportAllToBackend()
    {
        // With nothing new to claim, the run still moves to the popup phase, because earlier
        // claims may have popups not yet shown.
        if(toReportBackend.Count == 0)
        {
            Debug.Log("CompensationManager: nothing to report backend.");
            StartPhaseWaitingForShowingPopup();
            return;
        }

        for (int j = 0; j < toReportBackend.Count; j++)
        {
            var singleData = toReportBackend[j];
            var compensationModel = CreateCompensationModel(singleData);
            ReportCompensationReward(compensationModel);
        }
        timeCounter = timeOutCountDownClaimedCompensation;
    }

    /// <summary>
    /// Always adds all five rewards in a fixed order, including zero amounts; cash is converted
    /// from decimal to double.
    /// </summary>
    CompensationModel CreateCompensationModel(CompensationSingleReceivedData singleData)
    {
        CompensationModel compensationModel = new CompensationModel
        {
            CompensateName = singleData.compensateName
        };

        RewardModel rToken = new RewardModel { reward = keyToken, amount = singleData.token };
        RewardModel rCash = new RewardModel { reward = keyCash, amount = (double)singleData.cash };
        RewardModel rHealthPack = new RewardModel { reward = keyHealthPack, amount = singleData.healthPack };
        RewardModel rMoralePack = new RewardModel { reward = keyMoralePack, amount = singleData.moralePack };
        RewardModel rRestPack = new RewardModel { reward = keyRestPack, amount = singleData.restPack };

        compensationModel.Rewards.Add(rToken);
        compensationModel.Rewards.Add(rCash);
        compensationModel.Rewards.Add(rHealthPack);
        compensationModel.Rewards.Add(rMoralePack);
        compensationModel.Rewards.Add(rRestPack);

        // The cipher input is the name followed by each reward's ToString in the same order as
        // Rewards, so changing a reward or its order changes the token.
        string needEncrypt =
            compensationModel.CompensateName +
            rToken.ToString() +
            rCash.ToString() +
            rHealthPack.ToString() +
            rMoralePack.ToString() +
            rRestPack.ToString();

        compensationModel.RecheckToken = StringCipherHelper.Encrypt(needEncrypt, encryptKey);
        return compensationModel;
    }

    /// <summary>
    /// Each reply is handled on its own; the run moves on only when every claim in toReportBackend
    /// has been confirmed.
    /// </summary>
    void ReportCompensationReward(CompensationModel compensationModel)
    {
        Debug.Log("CompensationManager: report compensate: " + compensationModel.CompensateName);
        NetworkController.Instance.ClaimCompensateReward(compensationModel, (success, data) =>
        {
            if (IsBusy == false)
            {
                Debug.LogWarning("CompensationManager: received clain compensation reward from backend after timeout. This data will be ignored.");
                return;
            }

            // One failed claim aborts the whole run, but claims that succeeded earlier in it are
            // already saved.
            if (success == false)
            {
                Debug.LogError("CompensationManager: fail to claim compensate reward: " + compensationModel.CompensateName + " from backend. All operation aborted");
                TerminateWaiting();
                return;
            }

            Debug.Log("CompensationManager: successfully received report from backend compensate: " + compensationModel.CompensateName );

            // Recorded before the save so ShowPopupCoroutine knows this claim's items were not
            // deducted ahead of its popup.
            receivedReportFromBackend.Add(compensationModel.CompensateName);

            bool claimedSuccess;
            // A missing ClaimedSuccess is treated as false.
            if(data.TryGetValue("ClaimedSuccess", out var claimedSuccessToken))
            {
                claimedSuccess = (bool)claimedSuccessToken;
            }
            else
            {
                Debug.LogWarning("CompensationManager: unable to get ClaimedSuccess from data received from backend. Assume that claimedSuccess is false.");
                claimedSuccess = false;
            }
            // An unsuccessful claim is saved with its popup already marked as shown, so it is
            // recorded as claimed but never gets a popup.
            var reducedReward = !claimedSuccess;
            compensationSaveData.AddClaimedCompensation(compensationModel.CompensateName, reducedReward);
            SaveFile();

            // Any other reply still pending keeps the timeout alive by resetting it to the full 10
            // seconds.
            if (receivedReportFromBackend.Count < toReportBackend.Count)
            {
                timeCounter = timeOutCountDownClaimedCompensation;
            }
            else
            {
                timeCounter = null;
                StartPhaseWaitingForShowingPopup();
                // Achievements are updated only from the reply that completes the set.
                AchievementManager.Instance.UpdateAchievements(data);
            }

        });

    }

    /// <summary>
    /// Removes the loader first, then runs the popup loop over the live save data so the shown
    /// flags it sets are saved.
    /// </summary>
    void StartPhaseWaitingForShowingPopup()
    {
        Debug.Log("CompensationManager: start waiting to show popup.");
        phase = Phase.WaitingForShowingPopup;
        DespawnLoaderPopup();

        StartCoroutine(ShowPopupCoroutine(compensationSaveData));
    }

    /// <summary>
    /// Subtracts every reward amount from the user's data; AddRewardAndSpawnFlyingObject adds the
    /// same amounts back when the popup closes, so the net change is zero while the reward
    /// animation still plays.
    /// </summary>
    void ReduceUserItems(CompensationSingleReceivedData singleData)
    {
        UserData userData = UserManager.Instance.UserData;
        userData.goldCoin -= singleData.token;
        userData.money -= singleData.cash;
        userData.healthPacks -= singleData.healthPack;
        userData.moralePacks -= singleData.moralePack;
        userData.recoveryPacks -= singleData.restPack;

        TopMenu.Instance.UpdateItemsAmount();
    }

    /// <summary>
    /// Goes through all saved claims in order, shows a popup for each one not yet shown, and ends
    /// the process once the last popup has closed.
    /// </summary>
    public IEnumerator ShowPopupCoroutine(CompensationSaveData saveData)
    {
        UIManager uiManager = UIManager.inst;
        for (int j = 0; j < saveData.claimedCompensations.Count; j++)
        {
            if (saveData.haveShownPopupOrNot[j]) continue;

            // The loop checks again after every wait, so a popup is spawned only while the
            // condition still holds.
            while (!uiManager.IsSafeToSpawnCompensatePopup())
            {
                yield return new WaitUntil(() => uiManager.IsSafeToSpawnCompensatePopup());
            }

            string compensationName = saveData.claimedCompensations[j];
            CompensatePopup compensatePopup = (CompensatePopup)uiManager.SpawnPopup("CompensatePopup");
            RectTransform popupTransform = compensatePopup.GetComponent<RectTransform>();

            // Row data comes from this run's parsed sheet; the save file stores only names.
            bool succeed = totalReceivedData.compensationsLookup.TryGetValue(compensationName, out var singleData);
            // A claim not confirmed in this run was claimed earlier, so its items are deducted
            // here and added back when the popup closes.
            if(!receivedReportFromBackend.Contains(compensationName))
            {
                ReduceUserItems(singleData);
            }

            // Title and item message fall back to the popup's own defaults, and the message falls
            // back to defaultMessage.
            string title = singleData.title;
            if (string.IsNullOrEmpty(title))
            {
                title = compensatePopup.DefaultTitle;
            }

            string message = singleData.message;
            if (string.IsNullOrEmpty(message))
            {
                message = defaultMessage;
            }

            string itemMessage = singleData.itemMessage;
            if (string.IsNullOrEmpty(itemMessage))
            {
                itemMessage = compensatePopup.DefaultStrCompensation;
            }

            compensatePopup.SetTitle(title, itemMessage, compensatePopup.DefaultStrDoneButton);
            compensatePopup.Set(message, singleData.cash, singleData.token, singleData.healthPack, singleData.moralePack, singleData.restPack);
            // The closure captures this iteration's singleData and popupTransform, so each popup
            // grants only its own rewards.
            compensatePopup.SetOnClosedCallback(() =>
            {
                AddRewardAndSpawnFlyingObject(singleData, popupTransform);

                // Only a popup closed after the loop has finished ends the process; earlier closes
                // just grant rewards.
                if (!isFinishShowingEveryPopup)
                    return;
                EndCompensationprocess();
            });

            Debug.Log("CompensationManager: show popup: " + singleData.compensateName);
            // Marked and saved when the popup is spawned, not when it is closed, so a popup that
            // was shown is never shown again.
            saveData.haveShownPopupOrNot[j] = true;
            SaveFile();
        }

        isFinishShowingEveryPopup = true;
        // If the last popup was already closed before the loop finished, nothing else would end
        // the run, so it ends here.
        if (!uiManager.IsPopupActive("CompensatePopup"))
            EndCompensationprocess();
    }

    /// <summary>
    /// Adds the rewards to the user's data, then spawns flying icons for each amount above zero.
    /// </summary>
    private void AddRewardAndSpawnFlyingObject(CompensationSingleReceivedData singleData, RectTransform popupTransform)
    {
        TopMenu.Instance.StartUpdatingItemsAmount();

        UserData userData = UserManager.Instance.UserData;
        userData.goldCoin += singleData.token;
        userData.money += singleData.cash;
        userData.healthPacks += singleData.healthPack;
        userData.moralePacks += singleData.moralePack;
        userData.recoveryPacks += singleData.restPack;

        UIManager uiManager = UIManager.inst;
        if (singleData.token > 0)
            uiManager.SetFlyObject(UIManager.IconType.Token, popupTransform, singleData.token, singleData.token, isAnimCountDown: false);

        if (singleData.cash > 0)
        {
            // The cast drops any fraction of the decimal cash amount.
            int remaining = (int)singleData.cash;
            float amountOfObject = remaining / 1000.0f;
            int flyingObject = (int)amountOfObject;
            // One icon per 1000 cash with at least one: 2500 gives 2.5, truncated to 2; 400 gives
            // 0, raised to 1.
            if (flyingObject == 0) flyingObject = 1;
            uiManager.SetFlyObject(UIManager.IconType.Money, popupTransform, remaining, flyingObject, false);
        }

        if (singleData.healthPack > 0)
            uiManager.SetFlyObject(UIManager.IconType.Health, popupTransform, singleData.healthPack, singleData.healthPack, false);

        if (singleData.moralePack > 0)
            uiManager.SetFlyObject(UIManager.IconType.Morale, popupTransform, singleData.moralePack, singleData.moralePack, false);

        if (singleData.restPack > 0)
            uiManager.SetFlyObject(UIManager.IconType.Rest, popupTransform, singleData.restPack, singleData.restPack, false);
    }

    /// <summary>
    /// Success path; the callback runs before ClearAll nulls it.
    /// </summary>
    private void EndCompensationprocess()
    {
        Debug.Log("CompensationManager: compensation process end. Callback will be invoked.");
        onFinishCallback?.Invoke(true);
        ClearAll();
    }

    /// <summary>
    /// Caller must pass a non-null value; for example 0.3 left with 0.5 elapsed gives -0.2, so the
    /// value becomes null and the method returns true.
    /// </summary>
    bool ReduceNullableFloat (ref float? nf, float elapsedTime)
    {
        float remaining = nf.Value - elapsedTime;
        if (remaining <= 0)
        {
            nf = null;
            return true;
        }
        else
        {
            nf = remaining;
            return false;
        }
    }

    /// <summary>
    /// Expiry of the shared counter aborts the run through TerminateWaiting, whichever phase armed
    /// it.
    /// </summary>
    void UpdateTimeOut(float elapsedTime)
    {
        if (timeCounter == null)
            return;

        bool isTimeOut = ReduceNullableFloat(ref timeCounter, elapsedTime);
        if (!isTimeOut) return;

        TerminateWaiting();
    }

    /// <summary>
    /// Because the counter becomes null once it expires, the loader popup is spawned only once per
    /// wait.
    /// </summary>
    void UpdateLoaderPopup(float elapsedTime)
    {
        if (timeCounterBeforeShowingLoaderPopup == null)
            return;

        bool isTimeOut = ReduceNullableFloat(ref timeCounterBeforeShowingLoaderPopup, elapsedTime);

        if (!isTimeOut) return;

        TutorialManager.Instance.BlockInput(false);
        UIManager.inst.SpawnPopup("LoaderPopup");
    }

    /// <summary>
    /// Both timers use the same frame delta and only advance while a run is active.
    /// </summary>
    void Update()
    {
        if (IsBusy == false)
            return;

        float elapsedTime = Time.deltaTime;
        UpdateTimeOut(elapsedTime);
        UpdateLoaderPopup(elapsedTime);
    }
}
