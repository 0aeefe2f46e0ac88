/*
 * Schedules and cancels Android local notifications for game events: league matches, facility
 * upgrades, contract expiry, rewards, the cup and the tutorial. It keeps a record of each
 * scheduled notification, grouped by type, in a save file tied to one user id. Start loads or
 * resets that record, handles the notification the app was opened from, cancels every pending
 * notification and starts a loop that reschedules daily rewards each midnight. Pausing schedules
 * reminders about quitting, and resuming cancels them again. Every scheduling path ends in
 * ScheduleLocalNotification, which sends the notification through the plugin and records its id
 * and fire time; every cancel path removes both the native notification and its record.
 */
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{
	/// <summary>
	/// Together with fileNameWithFormat, this forms the save file path under
	/// Application.persistentDataPath, for example
	/// "&lt;persistentDataPath&gt;/Notification/Notification.lnm".
	/// </summary>
	public const string folderName = "/Notification/";
	public const string fileNameWithFormat = "Notification.lnm";
	/// <summary>
	/// folderPath and fullFilePath stay null until Start fills them in, so LoadFile and SaveFile
	/// can only work after that point.
	/// </summary>
	public static string folderPath = null;
	public static string fullFilePath = null;

	/// <summary>
	/// Title used whenever a scheduling call has no localized title of its own.
	/// </summary>
	public const string defaultNotificationTitle = "Cricket Tycoon";

	/// <summary>
	/// These keys go into a ScheduledNotification's customInfos after it is created.
	/// CancelLocalNotificationLeagueNextMatch15Min later searches for matchIdKey to find the
	/// 15-minute notification of one match.
	/// </summary>
	public const string messageTitleKey = "MessageTitle";
	public const string matchIdKey = "MatchId";
	public const string facilityTypeKey = "FacilityType";
	public const string leagueIdKey = "LeagueId";
	public const string playerIdKey = "PlayerId";

	/// <summary>
	/// InformPlayCupToday writes these keys and ScheduleCupQuitBeforePlay reads them. The stored
	/// user id lets a date saved by another account be discarded.
	/// </summary>
	public const string cupLatestPlayedDateKey = "cupLatestPlayedDate";
	public const string cupLatestPlayedUserIdKey = "cupLatestPlayedUserId";

	/// <summary>
	/// These PlayerPrefs keys hold the local date on which a quit reminder was found to have fired.
	/// HasAlreadyNotifiedTodayOrNot writes them.
	/// </summary>
	public const string reward4TimesQuitNotifiedDateKey = "reward4TimesQuitNotifiedDate";
	public const string cupQuitBeforePlayedNotifiedDateKey = "cupQuitBeforePlayedNotifiedDate";

	/// <summary>
	/// Joins id, numeric type and fire date into one callback string. The decoder uses only the
	/// first three pieces after splitting on this character.
	/// </summary>
	private const char callbackDataSeparator = ',';
	/// <summary>
	/// Assigned in Start rather than Awake, and cleared in OnDestroy, so Instance is null before
	/// Start runs and after the object is destroyed.
	/// </summary>
	private static LocalNotificationManager instance = null;

	private bool isInitialized = false;
	/// <summary>
	/// These two flags cache HasAlreadyNotifiedTodayOrNot. They are refreshed in Start and on each
	/// resume after the tutorial, and read at pause time so a quit reminder is not scheduled again
	/// on a day it already fired.
	/// </summary>
	private bool isReward4TimesNotifiedToday = false;
	private bool isCupQuitBeforePlayNotifiedToday = false;
	/// <summary>
	/// Lets OnApplicationQuit skip the pause handling when OnApplicationPause(true) has already run
	/// it.
	/// </summary>
	private bool isApplicationPaused = false;

	/// <summary>
	/// Start sets this and Update reads it, so the analytics report goes out on a later frame. None
	/// means nothing is pending.
	/// </summary>
	private LocalNotificationType reportAnalyticNotificationCallback = LocalNotificationType.None;
	/// <summary>
	/// Handle of the coroutine that rechecks the 15-minute match notification one hour before the
	/// next match. It is kept so the coroutine can be stopped before another one starts.
	/// </summary>
	private Coroutine waitUntil1HourBeforeNextMatchCoroutine = null;

	/// <summary>
	/// In-memory copy of the save file: scheduled notifications grouped by type, plus the id of the
	/// user who owns them.
	/// </summary>
	private LocalNotificationMainSaveData saveData;

	private readonly System.Random random = new System.Random();

	private TimeSpan fiveMinTimeSpan = TimeSpan.FromMinutes(5);
	private TimeSpan tenMinTimeSpan = TimeSpan.FromMinutes(10);
	private TimeSpan fifthteenMinTimeSpan = TimeSpan.FromMinutes(15);
	private TimeSpan oneHourTimeSpan = TimeSpan.FromHours(1);
	private TimeSpan oneDayTimeSpan = TimeSpan.FromDays(1);

	private int acceptableThreadholdInSeconds = 30;
	private readonly Color defaultTextColor = new Color(0, 0.6f, 1);

	/// <summary>
	/// Example: a last match at 18:00 on the 10th gives a league-ended time of 18:00 on the 11th.
	/// </summary>
	private readonly int delayLeagueEndedDayAfterLastMatch = 1;
	private readonly int notifyPlayerExpireBeforeLeagueEndedDay = 3; //notify player contract expires 3 days before the league ended day.
	/// <summary>
	/// ScheduleRewardNotEnterGame15Days creates one notification for each of the days 1 to 15 after
	/// today.
	/// </summary>
	private readonly int daysCountToNotifyRewardForNotEnterGame = 15;
	private readonly int hourOfTheDayToNotifyRewardForNotEnterGame = 21; //9 PM

	/// <summary>
	/// HasAlreadyNotifiedTodayOrNot subtracts this same delay from a saved fire time to recover the
	/// moment the reminder was scheduled. Changing one use without the other shifts which day a
	/// reminder counts for.
	/// </summary>
	private readonly TimeSpan delayToFireReward4TimesQuit = TimeSpan.FromMinutes(15);
	private readonly TimeSpan delayToFireCupQuitBeforePlay = TimeSpan.FromMinutes(10);

	/// <summary>
	/// Static, so its value outlives this component. OnDestroy sets it false, which means only the
	/// first Start in the process handles the notification the app was launched from.
	/// </summary>
	private static bool isFirstTimeStartGame = true;

	public static LocalNotificationManager Instance
	{
		get
		{
			return instance;
		}
	}

	#region Unity methods.
	private void Awake()
	{
		ExternalAwake();
	}

	/// <summary>
	/// The order of steps matters. The paths must exist before LoadFile runs, and the null check
	/// must come before any lookup is read. The today flags read the saved reminder records, so
	/// they must be computed before CancelAllScheduledLocalNotifications erases those records.
	/// </summary>
	private void Start()
	{
		instance = this;
		folderPath = Application.persistentDataPath + folderName;
		fullFilePath = folderPath + fileNameWithFormat;

		LoadFile();

		saveData.MakeSureThereAreNoNullValues();
		ProcessReceivedNotificationCallback();
		ProcessRewardAndCupHasNotifiedTodayOrNot();
		// Drops every notification from the previous session, both natively and in the record.
		// Later calls such as ScheduleStandardNotifications and the pause handler schedule them
		// again.
		CancelAllScheduledLocalNotifications();
		// Starts the loop that refreshes the 15 daily reward notifications shortly after each
		// local midnight.
		StartWaitingForNextScheduleRewardNotEnterGame();

		isInitialized = true;
	}

	private void OnDestroy()
	{
		// From now on, a later instance's Start ignores the launch notification, because it was
		// already handled once.
		isFirstTimeStartGame = false;
		ExternalDestroy();
		instance = null;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			OnApplicationPauseTrue();
		}
		else
		{
			OnApplicationPauseFalse();
		}

		isApplicationPaused = pauseStatus;
	}

	/// <summary>
	/// When the app quits without a pause first, this schedules the pause-time reminders. When a
	/// pause already came, they are not scheduled a second time.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (isApplicationPaused)
		{
			return;
		}

		OnApplicationPauseTrue();
	}

	/// <summary>
	/// Before the tutorial is completed, only the two tutorial reminders are scheduled. After it,
	/// the one-hour match coroutine is stopped and the two quit reminders are scheduled, each
	/// subject to its own daily check.
	/// </summary>
	private void OnApplicationPauseTrue()
	{
		if (TutorialManager.Instance.IsTutorialCompleted)
		{
			StopWaitUntil1HourBeforeNextMatch();
			ScheduleRewardTrain4TimesButQuit();
			ScheduleCupQuitBeforePlay();
		}
		else
		{
			ScheduleTutorialInActive10M();
			ScheduleTutorialActive24H();
		}
	}

	/// <summary>
	/// On resume, the flags are refreshed before the quit reminders are cancelled, because the flag
	/// check reads the saved records of those reminders. Cancelling first would lose the evidence
	/// that a reminder fired today.
	/// </summary>
	private void OnApplicationPauseFalse()
	{
		if (TutorialManager.Instance.IsTutorialCompleted)
		{
			CheckNextMatch15MinNotificationShouldBeCanceledOrNot();
			ProcessRewardAndCupHasNotifiedTodayOrNot();
			CancelLocalScheduleNotificationsByType(LocalNotificationType.RewardTrain4TimesButQuit);
			CancelLocalScheduleNotificationsByType(LocalNotificationType.CupQuitWithoutPlayToday);
		}
		else
		{
			CancalScheduledTutorialNotifications();
		}
	}

	#endregion

	private void ProcessRewardAndCupHasNotifiedTodayOrNot()
	{
		isReward4TimesNotifiedToday = HasAlreadyNotifiedTodayOrNot(reward4TimesQuitNotifiedDateKey, LocalNotificationType.RewardTrain4TimesButQuit, delayToFireReward4TimesQuit);
		isCupQuitBeforePlayNotifiedToday = HasAlreadyNotifiedTodayOrNot(cupQuitBeforePlayedNotifiedDateKey, LocalNotificationType.CupQuitWithoutPlayToday, delayToFireCupQuitBeforePlay);
	}

	/// <summary>
	/// Returns true if a reminder of this type already fired today. Example with a 15-minute delay:
	/// a record fires at 14:15 today, so it was scheduled at 14:00. At 14:10 the fire time is still
	/// ahead and the result is false; at 14:20 today's date is stored and the result is true. The
	/// first record scheduled today decides, and no such record gives false.
	/// </summary>
	private bool HasAlreadyNotifiedTodayOrNot(string playerPrefsDateKey, LocalNotificationType type, TimeSpan delayUsedForNotification)
	{
		DateTime nowDate = DateTime.Now.Date;
		// PlayerPrefs.GetString returns an empty string for a missing key, which skips the
		// stored-date check.
		string checkDateStr = PlayerPrefs.GetString(playerPrefsDateKey);

		if (!string.IsNullOrEmpty(checkDateStr))
		{
			// The date is written with the current culture's ToString and parsed back with that
			// same culture. A date that the device's culture, changed since, cannot read counts as
			// another day.
			DateTime checkDate;
			if (DateTime.TryParse(checkDateStr, out checkDate) && checkDate == nowDate)
			{
				return true;
			}
		}

		ScheduledNotificationsContianer lookup;
		bool containerFound = saveData.scheduledTypesLookup.TryGetValue(type, out lookup);
		if (!containerFound)
		{
			return false;
		}

		DateTime nowTime = DateTime.Now;
		foreach (var kvp in lookup.scheduledNotificationsLookup)
		{
			ScheduledNotification noti = kvp.Value;
			DateTime fireTime = noti.time - delayUsedForNotification;

			if (nowDate != fireTime.Date)
			{
				continue;
			}

			if (noti.time > nowTime)
			{
				return false;
			}

			// Storing today's date keeps the answer true after the records are cancelled on resume
			// or on the next Start.
			PlayerPrefs.SetString(playerPrefsDateKey, nowDate.ToString());
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs only on the first Start of the process. When the app was opened from a notification,
	/// the decoded type selects a page for Home to open and is passed to Update for the analytics
	/// report. Types without a case only produce that report.
	/// </summary>
	private void ProcessReceivedNotificationCallback()
	{
		if (!isFirstTimeStartGame)
		{
			return;
		}

		CallbackData callbackData;
		bool isDataExist = TryGetReceivedNotificationCallback(out callbackData);
		if (!isDataExist)
		{
			return;
		}

		Debug.Log($"LocalNotificationManager: received notification callback type: {callbackData.type} id: {callbackData.id} fireData: {callbackData.fireDate}");

		reportAnalyticNotificationCallback = callbackData.type;

		switch (callbackData.type)
		{
			case LocalNotificationType.BuildingUpgradeDone:
				Debug.Log($"LocalNotificationManager: try to tell home to navigate to page->Ground");
				StartCoroutine(WaitUntilHomeInstanceNotNullAndSetGotoPage("ground"));
				break;
			case LocalNotificationType.PlayerContractExpire:
				Debug.Log($"LocalNotificationManager: try to tell home to navigate to page->Squad > Contract");
				StartCoroutine(WaitUntilHomeInstanceNotNullAndSetGotoPage("squad", "CONTRACT"));
				break;
			case LocalNotificationType.RewardTrain4TimesButQuit:
				Debug.Log($"LocalNotificationManager: try to tell home to navigate to page->Training");
				StartCoroutine(WaitUntilHomeInstanceNotNullAndSetGotoPage("training"));
				break;
			case LocalNotificationType.CupQuitWithoutPlayToday:
				Debug.Log($"LocalNotificationManager: try to tell home to navigate to page->Training");
				StartCoroutine(WaitUntilHomeInstanceNotNullAndSetGotoPage("cup"));
				break;
			default:
				Debug.Log($"LocalNotificationManager: do nothing for this received notification callback.");
				break;
		}
	}

	/// <summary>
	/// Start may run before Home exists or is active, so this coroutine polls every frame until
	/// both are true before handing over the page request.
	/// </summary>
	private IEnumerator WaitUntilHomeInstanceNotNullAndSetGotoPage(string pageToOpenName, string pageToOpenExtraInfo = null)
	{
		yield return new WaitUntil(() => Home.Instance != null && Home.Instance.gameObject.activeInHierarchy);
		Home.Instance.SetPageToOpenWhenNotBusy(pageToOpenName, pageToOpenExtraInfo);
	}

	/// <summary>
	/// With no file, there is no record of earlier notification ids, so every native notification
	/// is cancelled. An unreadable file, or one saved for a different user, is deleted and replaced
	/// with fresh data, and pending notifications are cancelled the same way.
	/// </summary>
	private void LoadFile()
	{
		bool isFileExist = SaveHelper.IsFileExist(fullFilePath);
		if (!isFileExist)
		{
			saveData = new LocalNotificationMainSaveData();
			_CancelAllLocalNotificationsNative();
			return;
		}

		bool success = SaveHelper.TryLoad(fullFilePath, out object loadedObj);
		if (success)
		{
			saveData = loadedObj as LocalNotificationMainSaveData;
			if (saveData != null && saveData.userID == Singleton<UserManager>.Instance.UserData.ID)
			{
				return;
			}
		}

		Debug.LogWarning("LocalNotificationManager: fail to load saveData. Save file is corrupted or the file structure has been changed or userID might be changed. The save file will be deleted.");
		success = SaveHelper.TryDelete(fullFilePath);
		saveData = new LocalNotificationMainSaveData();
		_CancelAllLocalNotificationsNative();
		SaveFile();
	}

	/// <summary>
	/// Empty data deletes the file instead of writing it, so a missing file means nothing is
	/// scheduled. The folder is checked or created first.
	/// </summary>
	private void SaveFile()
	{
		bool success = SaveHelper.TryCheckOrCreateFolder(folderPath);

		if (saveData.IsEmpty)
		{
			bool isFileExist = SaveHelper.IsFileExist(fullFilePath);
			if (isFileExist)
			{
				success = SaveHelper.TryDelete(fullFilePath);
			}
			return;
		}

		success = SaveHelper.TrySave(folderPath, fullFilePath, saveData);
	}

	#region Schedule local notification.
	/// <summary>
	/// This overload takes only a message key and always uses defaultNotificationTitle.
	/// </summary>
	public ScheduledNotification ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType type, TimeSpan delay, string messageLocalizationKey, bool isSaveFile = false)
	{
		AssertInitialized();

		LocalizationManager locMgr = Singleton<LocalizationManager>.Instance;
		string notificationMsg = locMgr.GetText(messageLocalizationKey);

		return ScheduleLocalNotification(type, delay, defaultNotificationTitle, notificationMsg, isSaveFile);
	}

	public ScheduledNotification ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType type, TimeSpan delay, string titleLocalizationKey, string messageLocalizationKey, bool isSaveFile = false)
	{
		AssertInitialized();

		LocalizationManager locMgr = Singleton<LocalizationManager>.Instance;

		string notificationTitle = locMgr.GetText(titleLocalizationKey);
		string notificationMsg = locMgr.GetText(messageLocalizationKey);

		return ScheduleLocalNotification(type, delay, notificationTitle, notificationMsg, isSaveFile);
	}

	/// <summary>
	/// Every scheduling path passes through here. The plugin returns the id, and a record with the
	/// fire time DateTime.Now plus delay is added to the container for its type. Callers pass
	/// isSaveFile false when they still need to add customInfos to the returned record, then save
	/// it themselves.
	/// </summary>
	public ScheduledNotification ScheduleLocalNotification(LocalNotificationType type, TimeSpan delay, string title, string message, bool isSaveFile = false)
	{
		AssertInitialized();

		DateTime notifiedTime = DateTime.Now.Add(delay);
		int id = _CreateLocalNotificationNative(type, delay, title, message, defaultTextColor);
		ScheduledNotification newNoti = new ScheduledNotification(id, notifiedTime, type);

		ScheduledNotificationsContianer outerContainer = saveData.CreateOrGetContainer(type);
		outerContainer.AddScheduledNotification(newNoti);

		if (isSaveFile)
		{
			SaveFile();
		}

		return newNoti;
	}

	/// <summary>
	/// titleText and messageText are treated as localization keys here. The raw title key is stored
	/// in customInfos before the file is saved.
	/// </summary>
	public int ScheduleTestMessage(TimeSpan delay, string titleText, string messageText, bool isSaveFile = false)
	{
		ScheduledNotification newNoti = ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType.TestMessage, delay, titleText, messageText);
		newNoti.customInfos.Add(messageTitleKey, titleText);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for test message, titleText: {titleText} DateTime: {newNoti.time}");
		return newNoti.id;
	}

	#region Match Notifications
	/// <summary>
	/// Stores the match's Guid in customInfos so the notification can be found again by match. This
	/// matters most for the 15-minute type.
	/// </summary>
	private int PrivateScheduleLeagueNextMatch(TimeSpan delay, LocalNotificationType leagueMatchType, Guid matchId, string title, string message, bool isSaveFile = false)
	{
		string matchIdStr = matchId.ToString();

		ScheduledNotification newNoti = ScheduleLocalNotification(leagueMatchType, delay, title, message);
		newNoti.customInfos.Add(matchIdKey, matchIdStr);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for next match, type: {leagueMatchType} id: {matchIdStr}, DateTime: {newNoti.time}");
		return newNoti.id;
	}

	private int PrivateScheduleLeagueNextMatch5MinBefore(TimeSpan delay, MatchData matchData, bool isSaveFile = false)
	{
		string title = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Notification.next_match_title);
		string message = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Notification.next_match_message);

		return PrivateScheduleLeagueNextMatch(delay, LocalNotificationType.LeagueNextMatch5Min, matchData.ID, title, message, isSaveFile);
	}

	/// <summary>
	/// The opponent is whichever club does not have the user's club id. For example, if the home
	/// club is the user's, the away club's name fills the {0} in the message. If both clubs match,
	/// the name stays null and the message is formatted with an empty name.
	/// </summary>
	private int PrivateScheduleLeagueNextMatch15MinBefore(TimeSpan delay, MatchData matchData, bool isSaveFile = false)
	{
		string title = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Notification.next_match_title_15m);
		string message = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Notification.next_match_message_15m);
		string opponentClubName = default;
		Guid userClubId = Singleton<UserManager>.Instance.ClubData.ID;

		if (matchData.HomeClub.ID != userClubId)
		{
			opponentClubName = matchData.HomeClub.Name;
		}
		else if (matchData.AwayClub.ID != userClubId)
		{
			opponentClubName = matchData.AwayClub.Name;
		}
		else
		{
			Debug.LogError("LocalNotificationManager: cannot find opponentClub name in MatchData while calling PrivateScheduleLeagueNextMatch().");
		}

		string formattedMessage = string.Format(message, opponentClubName);
		return PrivateScheduleLeagueNextMatch(delay, LocalNotificationType.LeagueNextMatch15Min, matchData.ID, title, formattedMessage, isSaveFile);
	}

	private int PrivateScheduleLeagueNextMatch1HourBefore(TimeSpan delay, MatchData matchData, bool isSaveFile = false)
	{
		string title = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Notification.next_match_title_1h);
		string message = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Notification.next_match_message_1h);

		return PrivateScheduleLeagueNextMatch(delay, LocalNotificationType.LeagueNextMatch1Hour, matchData.ID, title, message, isSaveFile);
	}
	#endregion 

	#region Facility notifications.
	/// <summary>
	/// The facility config's Name fills the message. The facility type's enum name is stored in
	/// customInfos before saving.
	/// </summary>
	private int PrivateScheduleBuildingUpgradeDone(TimeSpan delay, FacilityType facilityType, bool isSaveFile = false)
	{
		string facilityTypeStr = facilityType.ToString();

		LocalizationManager locMgr = Singleton<LocalizationManager>.Instance;
		string title = locMgr.GetText(LocalizationKeys.Notification.renovation_done_title);
		string message = locMgr.GetText(LocalizationKeys.Notification.renovation_done_message);

		bool isFacilityModelFound = Singleton<DataManager>.Instance.GroundConfig.TryGetFacilityConfig(facilityType, default(int?), out var model);
		string formattedMessage = string.Format(message, model.Name);


		ScheduledNotification newNoti = ScheduleLocalNotification(LocalNotificationType.BuildingUpgradeDone, delay, title, formattedMessage);
		newNoti.customInfos.Add(facilityTypeKey, facilityTypeStr);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for building upgrade done type: {facilityTypeStr}, DateTime: {newNoti.time}");
		return newNoti.id;
	}
	#endregion 

	#region League notification.
	/// <summary>
	/// The league Guid is saved as a custom info, and the file is saved only when isSaveFile is
	/// true.
	/// </summary>
	private int PrivateScheduleLeagueEnded(TimeSpan delay, Guid leagueId, bool isSaveFile = false)
	{
		string leagueIdStr = leagueId.ToString();
		ScheduledNotification newNoti = ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType.LeagueEnded, delay, LocalizationKeys.Notification.league_ended_title, LocalizationKeys.Notification.league_ended_message);
		newNoti.customInfos.Add(leagueIdKey, leagueIdStr);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for league ended id: {leagueIdStr}, DateTime: {newNoti.time}");
		return newNoti.id;
	}

	private int PrivateSchedulePlayerContractExpire(TimeSpan delay, Guid playerId, bool isSaveFile = false)
	{
		string playerIdStr = playerId.ToString();
		ScheduledNotification newNoti = ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType.PlayerContractExpire, delay, LocalizationKeys.Notification.player_contract_expire_message);
		newNoti.customInfos.Add(playerIdKey, playerIdStr);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for player contractExpire, DateTime: {newNoti.time}");
		return newNoti.id;
	}
	#endregion

	#region Misc.
	/// <summary>
	/// Fills the localized message with the club's manager name. It calls ScheduleLocalNotification
	/// without saving and relies on its own isSaveFile.
	/// </summary>
	private int PrivateScheduleTutorialInactive10M(TimeSpan delay, string messageLocalizedKey, bool isSaveFile = false)
	{
		LocalizationManager locMgr = Singleton<LocalizationManager>.Instance;

		string message = locMgr.GetText(messageLocalizedKey);
		string managerName = Singleton<UserManager>.Instance.ClubData.ManagerName;
		string formattedMessage = string.Format(message, managerName);

		ScheduledNotification newNoti = ScheduleLocalNotification(LocalNotificationType.TutorialInactive10Min, delay, defaultNotificationTitle, formattedMessage, false);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for Tutorial inactive 10M, DateTime: {newNoti.time}");
		return newNoti.id;
	}

	private int PrivateScheduleTutorialInactive24H(TimeSpan delay, string messageLocalizedKey, bool isSaveFile = false)
	{
		LocalizationManager locMgr = Singleton<LocalizationManager>.Instance;

		string message = locMgr.GetText(messageLocalizedKey);

		ScheduledNotification newNoti = ScheduleLocalNotification(LocalNotificationType.TutorialInactive24Hour, delay, defaultNotificationTitle, message, false);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for Tutorial inactive 24H, DateTime: {newNoti.time}");
		return newNoti.id;
	}

	/// <summary>
	/// Each call creates one notification. ScheduleRewardNotEnterGame15Days calls this 15 times and
	/// then saves once.
	/// </summary>
	private int PrivateScheduleRewardNotEnterGameForOneDay(TimeSpan delay, bool isSaveFile = false)
	{
		ScheduledNotification newNoti = ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType.RewardNotEnterGameForOneDay, delay, LocalizationKeys.Notification.daily_reward_title, LocalizationKeys.Notification.daily_reward_message);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for reward for a game for one day, DateTime: {newNoti.time}");
		return newNoti.id;
	}

	/// <summary>
	/// Uses delayToFireReward4TimesQuit when called from ScheduleRewardTrain4TimesButQuit, which
	/// HasAlreadyNotifiedTodayOrNot relies on to date the record.
	/// </summary>
	private int PrivateScheduleRewardTrain4TimesButQuit(TimeSpan delay, bool isSaveFile = false)
	{
		ScheduledNotification newNoti = ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType.RewardTrain4TimesButQuit, delay, LocalizationKeys.Notification.training_reward_title, LocalizationKeys.Notification.training_reward_message);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for reward for a game for one day, DateTime: {newNoti.time}");
		return newNoti.id;
	}

	private int PrivateScheduleCupQuitBeforePlay(TimeSpan delay, bool isSaveFile = false)
	{
		ScheduledNotification newNoti = ScheduleLocalNotificationWithLocalizationKeys(LocalNotificationType.CupQuitWithoutPlayToday, delay, LocalizationKeys.Notification.cup_quit_before_play_title, LocalizationKeys.Notification.cup_quit_before_play_message);

		if (isSaveFile)
		{
			SaveFile();
		}

		Debug.Log($"LocalNotificationManager: schedule local notification for cup quit before playing, DateTime: {newNoti.time}");
		return newNoti.id;
	}
	#endregion
	#endregion

	#region Cnacel local notification.
	/// <summary>
	/// An id with no saved record only logs an error. The native notification is left alone and the
	/// file is not saved.
	/// </summary>
	public void CancelLocalScheduledNotification(int id)
	{
		bool isLookupExist = saveData.TryGetScheduledNotification(id, out var savedNoti);
		if (!isLookupExist)
		{
			Debug.LogError($"LocalNotificationManager: cannot CancelLocalScheduledNotification because notification id: {id} does not exist.");
			return;
		}

		_CancelLocalNotificationNative(id);
		saveData.RemoveNotification(savedNoti);
		SaveFile();
	}

	/// <summary>
	/// Cancels each saved id of the type natively, then drops the whole container and saves. A type
	/// with no container returns at once without saving.
	/// </summary>
	public void CancelLocalScheduleNotificationsByType(LocalNotificationType type)
	{
		bool isLookupExist = saveData.scheduledTypesLookup.TryGetValue(type, out var lookup);
		if (!isLookupExist)
		{
			return;
		}

		foreach (var kvp in lookup.scheduledNotificationsLookup)
		{
			_CancelLocalNotificationNative(kvp.Key);
		}

		saveData.RemoveScheduledNotificationsByType(type);
		SaveFile();
	}

	/// <summary>
	/// Cancels everything natively, including notifications that have no saved record, then clears
	/// the record and saves. That save deletes the file when the data is empty.
	/// </summary>
	public void CancelAllScheduledLocalNotifications()
	{
		_CancelAllLocalNotificationsNative();
		saveData.RemoveAllScheduledNotifications();
		SaveFile();
	}

	#endregion

	#region Process for all implemention methods.
	private void AssertInitialized()
	{
	}

	/// <summary>
	/// Returns false when the app was not opened from a notification. Otherwise the plugin's
	/// callback string, written by _GetStringFromCallbackData, is decoded into id, type and fire
	/// date.
	/// </summary>
	public bool TryGetReceivedNotificationCallback(out CallbackData toReportCallbackData)
	{
		toReportCallbackData = new CallbackData();
		var receivedNotification = Assets.SimpleAndroidNotifications.NotificationManager.GetNotificationCallback();
		if (receivedNotification == null)
		{
			return false;
		}

		string receivedString = receivedNotification.Data;
		_GetCallbackDataFromString(receivedString, out toReportCallbackData.id, out toReportCallbackData.type, out toReportCallbackData.fireDate);
		return true;
	}
	#endregion

	#region Native implementation methods.
	///Native process to do after call Awake()
	private void ExternalAwake()
	{
	}

	private void ExternalDestroy()
	{
	}

	/// <summary>
	/// Draws up to 10 random values in [1, int.MaxValue) and returns the first one with no saved
	/// record. If all 10 draws collide, it logs an error and returns one more draw without checking
	/// it.
	/// </summary>
	private int GetUniqueIntId()
	{
		AssertInitialized();

		int? id = null;
		int attemptCount = 10;
		int min = 1;
		int max = int.MaxValue;

		while (attemptCount > 0)
		{
			int newInt = random.Next(min, max);

			bool isLookupExist = saveData.TryGetScheduledNotification(newInt, out _);
			if (isLookupExist)
			{
				attemptCount--;
				continue;
			}

			id = newInt;
			break;
		}

		if (id == null)
		{
			Debug.LogError("LocalNotificationManager: cannot GetUniqueIntId(), the id may now be redundant.");
			id = random.Next(min, max);
		}

		return (int)id;
	}

	private int _CreateLocalNotificationNative(LocalNotificationType type, TimeSpan delay, string titleText, string messageText, Color color, string customInfo = null)
	{
		return _CreateLocalNotificationAndroid(type, delay, titleText, messageText, color);
	}

	/// <summary>
	/// A failed int parse leaves 0, so an unreadable type becomes the enum value 0. DateTime.Parse
	/// throws on text the current culture cannot read.
	/// </summary>
	private void _GetCallbackDataFromString(string idStr, string typeStr, string fireDateStr, out int notificationId, out LocalNotificationType notificationType, out DateTime fireDate)
	{
		bool result = int.TryParse(idStr, out notificationId);
		result = int.TryParse(typeStr, out var typeInt);
		notificationType = (LocalNotificationType)typeInt;
		fireDate = DateTime.Parse(fireDateStr);
	}

	/// <summary>
	/// A string with fewer than three pieces makes the index access throw.
	/// </summary>
	private void _GetCallbackDataFromString(string callbackDataStr, out int notificationId, out LocalNotificationType notificationType, out DateTime fireDate)
	{
		string[] splitDatas = callbackDataStr.Split(callbackDataSeparator);
		_GetCallbackDataFromString(splitDatas[0], splitDatas[1], splitDatas[2], out notificationId, out notificationType, out fireDate);
	}

	/// <summary>
	/// The type is written as its integer value and the date as its current-culture text. For
	/// example, id 42 and a type with value 3 give "42,3,&lt;date text&gt;".
	/// </summary>
	private string _GetStringFromCallbackData(int id, LocalNotificationType type, DateTime fireDate)
	{
		string typeStr = ((int)type).ToString();
		string separator = callbackDataSeparator.ToString();
		return id + separator + typeStr + separator + fireDate;
	}
	#endregion

	#region Android implementation methods.
	/// <summary>
	/// The id comes from NotificationIdHandler. The notification is sent in exact mode at maximum
	/// importance, and the callback string goes with it so the launch decoder can read it back. An
	/// empty title leaves Title unset.
	/// </summary>
	private int _CreateLocalNotificationAndroid(LocalNotificationType type, TimeSpan delay, string titleText, string messageText, Color color)
	{
		int id = NotificationIdHandler.GetNotificationId();
		DateTime notifiedTime = DateTime.Now.Add(delay);

		string data = _GetStringFromCallbackData(id, type, notifiedTime);
		NotificationParams netificationParams = new NotificationParams
		{
			Id = id,
			Delay = delay,
			Message = messageText,
			Ticker = messageText,
			Sound = true,
			Vibrate = true,
			Vibration = new int[6] { 500, 500, 500, 500, 500, 500 },
			Light = true,
			LightOnMs = 1000,
			LightOffMs = 1000,
			LightColor = Color.red,
			SmallIcon = NotificationIcon.Cricket,
			SmallIconColor = Color.green,
			LargeIcon = "app_icon",
			ExecuteMode = NotificationExecuteMode.Exact,
			Importance = NotificationImportance.Max,
			CallbackData = data
		};

		if (!string.IsNullOrEmpty(titleText))
		{
			netificationParams.Title = titleText;
		}

		NotificationManager.SendCustom(netificationParams);
		return id;
	}

	private void _CancelLocalNotificationNative(int id)
	{
		_CancelLocalNotificationAndroid(id);
	}

	private void _CancelLocalNotificationAndroid(int id)
	{
		NotificationManager.Cancel(id);
	}

	private void _CancelAllLocalNotificationsNative()
	{
		_CancelAllLocalNotificationsAndroid();
	}

	private void _CancelAllLocalNotificationsAndroid()
	{
		NotificationManager.CancelAll();
	}
	#endregion

	#region Schedule local notification from implementation.
	/// <summary>
	/// Removes any pending tutorial reminders, then reschedules each standard type. Each scheduler
	/// first cancels its own type. The match notifications are created later, when the fixture
	/// callback runs.
	/// </summary>
	public void ScheduleStandardNotifications()
	{
		CancalScheduledTutorialNotifications();

		ScheduleLeagueNextMatches();
		ScheduleBuildingUpgradeDone();
		SchedulePlayerContractExpire();
		ScheduleRewardNotEnterGame15Days();
	}

	private void CancalScheduledTutorialNotifications()
	{
		bool isExist = saveData.scheduledTypesLookup.TryGetValue(LocalNotificationType.TutorialInactive10Min, out var lookup);
		if (isExist)
		{
			CancelLocalScheduleNotificationsByType(LocalNotificationType.TutorialInactive10Min);
		}

		isExist = saveData.scheduledTypesLookup.TryGetValue(LocalNotificationType.TutorialInactive24Hour, out lookup);
		if (isExist)
		{
			CancelLocalScheduleNotificationsByType(LocalNotificationType.TutorialInactive24Hour);
		}
	}

	/// <summary>
	/// Nothing is scheduled here directly. The notifications are created when GetFixture calls
	/// ProcessFixtureForLeagueNextMatchNotifications.
	/// </summary>
	public void ScheduleLeagueNextMatches()
	{
		AssertInitialized();

		if (TutorialManager.Instance.ShowTutorialMatch)
		{
			Debug.LogWarning("LocalNotificationHelper:ShowTutorialMatch is still true. league nextMatch notifications will not be set.");
			return;
		}

		Singleton<MatchDataManager>.Instance.GetFixture(false, ProcessFixtureForLeagueNextMatchNotifications);
	}

	/// <summary>
	/// Example: a match in 3 hours gets notifications after 2h, 2h45m and 2h55m. A match in 30
	/// minutes gets only the 5-minute one after 25 minutes, because the 15-minute one is scheduled
	/// only alongside the 1-hour one. A match in 3 minutes gets none. Old notifications of the
	/// three types are cancelled first, so repeated calls do not pile up.
	/// </summary>
	private void ProcessFixtureForLeagueNextMatchNotifications(bool isShowTutorial, FixtureData fixtureData)
	{
		int matchCount = fixtureData.MyFixture.Count;

		CancelLocalScheduleNotificationsByType(LocalNotificationType.LeagueNextMatch1Hour);
		CancelLocalScheduleNotificationsByType(LocalNotificationType.LeagueNextMatch15Min);
		CancelLocalScheduleNotificationsByType(LocalNotificationType.LeagueNextMatch5Min);

		if (matchCount == 0 || isShowTutorial)
		{
			SaveFile();
			return;
		}

		for (int i = 0; i < matchCount; i++)
		{
			var match = fixtureData.MyFixture[i];
			TimeSpan timeUntilMatch = match.TimeUntilMatch;

			TimeSpan timeToNextMatch1Hour = timeUntilMatch - oneHourTimeSpan;
			if (timeToNextMatch1Hour.TotalSeconds > 0)
			{
				PrivateScheduleLeagueNextMatch1HourBefore(timeToNextMatch1Hour, match);

				TimeSpan timeToNextMatch15Min = timeUntilMatch - fifthteenMinTimeSpan;
				PrivateScheduleLeagueNextMatch15MinBefore(timeToNextMatch15Min, match);
			}

			TimeSpan timeToNextMatch5Min = timeUntilMatch - fiveMinTimeSpan;
			if (timeToNextMatch5Min.TotalSeconds > 0)
			{
				PrivateScheduleLeagueNextMatch5MinBefore(timeToNextMatch5Min, match);
			}
		}

		SaveFile();
		// After saving, this cancels the next match's 15-minute notification if that match is
		// within an hour. Otherwise it starts waiting until it is.
		CheckNextMatch15MinNotificationShouldBeCanceledOrNot();
	}

	/// <summary>
	/// The delay is the league-ended time minus local now. Example: a last match at 18:00 on the
	/// 10th, with now at 12:00 on the 10th, fires at 18:00 on the 11th, 30 hours later. A time
	/// already past only logs a warning and saves.
	/// </summary>
	public void ScheduleLeagueEnded()
	{
		AssertInitialized();

		bool isDataFound = TryGetLastMatchDate(out DateTime lastMatchDate);

		CancelLocalScheduleNotificationsByType(LocalNotificationType.LeagueEnded);
		if (!isDataFound)
		{
			SaveFile();
			return;
		}

		DateTime leagueEndedDateTime = GetLeagueEndedDate(lastMatchDate);
		TimeSpan timeSpanUntilLeagueEnded = leagueEndedDateTime - DateTime.Now;

		if (timeSpanUntilLeagueEnded.TotalSeconds < 0)
		{
			Debug.LogWarning($"LocalNotificationManager: timeSpanUntilLeagueEnded totalseconds is negative, unable to create notification for league ended date. DateTime of notification is {leagueEndedDateTime}");
			SaveFile();
			return;
		}

		var competitiveClubs = Singleton<UserManager>.Instance.ClubData.Competitives;

		bool leagueIdExist = competitiveClubs.TryGetValue(CompetitiveType.League, out var leagueId);
		int id = PrivateScheduleLeagueEnded(timeSpanUntilLeagueEnded, leagueId, true);
	}

	/// <summary>
	/// A default DateTime from MatchDataManager means there is no last-match date, so both callers
	/// skip scheduling.
	/// </summary>
	private bool TryGetLastMatchDate(out DateTime lastMatchDate)
	{
		lastMatchDate = Singleton<MatchDataManager>.Instance.LastMatchInSeasonLocalDate;
		if (lastMatchDate == default)
		{
			return false;
		}

		return true;
	}

	private DateTime GetLeagueEndedDate(DateTime lastMatchDate)
	{
		return lastMatchDate.AddDays(delayLeagueEndedDayAfterLastMatch);
	}

	/// <summary>
	/// The delay is measured against DataManager.ServerTime rather than the device clock. A
	/// negative delay schedules nothing, and only the single facility in CurrentFacilityUpgrade is
	/// covered.
	/// </summary>
	public void ScheduleBuildingUpgradeDone()
	{
		AssertInitialized();

		CancelLocalScheduleNotificationsByType(LocalNotificationType.BuildingUpgradeDone);

		ClubData clubData = Singleton<UserManager>.Instance.ClubData;
		FacilityType facilityType = clubData.CurrentFacilityUpgrade;
		if (facilityType == FacilityType.None)
		{
			SaveFile();
			return;
		}

		TimeSpan timeUntilFacilityUpgradeDone = clubData.FacilityUpgradeDoneDate - Singleton<DataManager>.Instance.ServerTime;

		if (timeUntilFacilityUpgradeDone.TotalSeconds < 0)
		{
			Debug.LogWarning("LocalNotificationManager: time until facility done is already zero or negative, unable to set a proper notification.");
			SaveFile();
			return;
		}

		bool currentLevelFound = clubData.Ground.TryGetValue(facilityType, out var currentLevel);

		int id = PrivateScheduleBuildingUpgradeDone(timeUntilFacilityUpgradeDone, facilityType, true);
	}

	/// <summary>
	/// Example: a last match at 18:00 on the 20th gives a league end at 18:00 on the 21st and a
	/// notification at 18:00 on the 18th, measured from server time. Only one notification is made,
	/// for the first player found, and none if that moment has passed.
	/// </summary>
	public void SchedulePlayerContractExpire()
	{
		AssertInitialized();

		CancelLocalScheduleNotificationsByType(LocalNotificationType.PlayerContractExpire);

		bool isFound = TryGetLastMatchDate(out DateTime lastMatchDate);
		if (!isFound)
		{
			SaveFile();
			return;
		}

		isFound = TryGetFirstFoundExpireContractPlayerThisSeason(out var playerId);
		if (!isFound)
		{
			SaveFile();
			return;
		}

		DateTime leagueEndedDate = GetLeagueEndedDate(lastMatchDate);
		DateTime notificationDateTime = leagueEndedDate - TimeSpan.FromDays(notifyPlayerExpireBeforeLeagueEndedDay);
		TimeSpan timeUntilNotificationDateTime = notificationDateTime - Singleton<DataManager>.Instance.ServerTime;

		if (timeUntilNotificationDateTime.TotalSeconds < 0)
		{
			SaveFile();
			return;
		}

		PrivateSchedulePlayerContractExpire(timeUntilNotificationDateTime, playerId, true);
	}

	/// <summary>
	/// Returns the first squad player whose ContractDuration is 1 or less. For durations [3, 1, 0],
	/// that is the second player. With no such player the result is Guid.Empty and false.
	/// </summary>
	private bool TryGetFirstFoundExpireContractPlayerThisSeason(out Guid playerId)
	{
		SquadData squadData = Singleton<UserManager>.Instance.SquadData;

		for (int i = 0; i < squadData.Players.Count; i++)
		{
			PlayerData playerData = squadData.Players[i];
			if (playerData.ContractDuration > 1)
			{
				continue;
			}

			playerId = playerData.ID;
			return true;
		}

		playerId = Guid.Empty;
		return false;
	}

	/// <summary>
	/// Cancelling first keeps at most one pending notification of this type. The pause handler
	/// calls this each time the app is backgrounded during the tutorial.
	/// </summary>
	public void ScheduleTutorialInActive10M()
	{
		AssertInitialized();

		CancelLocalScheduleNotificationsByType(LocalNotificationType.TutorialInactive10Min);
		PrivateScheduleTutorialInactive10M(tenMinTimeSpan, LocalizationKeys.Notification.tutorial_inactive_10m, true);
	}

	public void ScheduleTutorialActive24H()
	{
		AssertInitialized();

		CancelLocalScheduleNotificationsByType(LocalNotificationType.TutorialInactive24Hour);
		PrivateScheduleTutorialInactive24H(oneDayTimeSpan, LocalizationKeys.Notification.tutorial_inactive_24h, true);
	}

	/// <summary>
	/// Example: at 14:00 on the 10th, the first notification fires at 21:00 on the 11th, 31 hours
	/// later, and the last at 21:00 on the 25th. The midnight loop calls this again each day, so
	/// the 15-day window rolls forward and the old batch is cancelled first.
	/// </summary>
	public void ScheduleRewardNotEnterGame15Days()
	{
		AssertInitialized();

		CancelLocalScheduleNotificationsByType(LocalNotificationType.RewardNotEnterGameForOneDay);

		DateTime nowDate = DateTime.Now.Date;
		for (int i = 1; i <= daysCountToNotifyRewardForNotEnterGame; i++)
		{
			DateTime notificationDate = nowDate.AddDays(i); //1 ~ 15

			DateTime notificationTime = notificationDate.AddHours(hourOfTheDayToNotifyRewardForNotEnterGame);
			TimeSpan timeToSpan = notificationTime - DateTime.Now;

			PrivateScheduleRewardNotEnterGameForOneDay(timeToSpan);
		}

		SaveFile();
	}

	/// <summary>
	/// Targets 00:00:01 tomorrow in local time. Example: at 23:59:30 the wait is 31 seconds.
	/// </summary>
	private void StartWaitingForNextScheduleRewardNotEnterGame()
	{
		DateTime now = DateTime.Now;
		DateTime todayStart = new DateTime(now.Year, now.Month, now.Day, 0, 0, 1);
		DateTime tomorrowStart = todayStart.AddDays(1);
		TimeSpan timeToWait = tomorrowStart - now;
		StartCoroutine(WaitUntilEndOfDayLocalTime((float)timeToWait.TotalSeconds));
	}

	/// <summary>
	/// WaitForSecondsRealtime ignores Time.timeScale. After the wait, the loop also holds until the
	/// tutorial is completed, then reschedules and starts the next wait.
	/// </summary>
	private IEnumerator WaitUntilEndOfDayLocalTime(float timeInSecond)
	{
		yield return new WaitForSecondsRealtime(timeInSecond);

		if (!TutorialManager.Instance.IsTutorialCompleted)
		{
			yield return new WaitUntil(() => TutorialManager.Instance.IsTutorialCompleted);
		}

		ScheduleRewardNotEnterGame15Days();
		StartWaitingForNextScheduleRewardNotEnterGame();
	}

	/// <summary>
	/// Skips scheduling when this reminder already fired today or no training reward is ready to
	/// claim. Otherwise it replaces any pending reminder with one that fires 15 minutes later.
	/// </summary>
	public void ScheduleRewardTrain4TimesButQuit()
	{
		AssertInitialized();

		if (isReward4TimesNotifiedToday)
		{
			return;
		}

		if (!Singleton<UserManager>.Instance.SquadData.TrainingRewardReadyToClaimed)
		{
			return;
		}

		CancelLocalScheduleNotificationsByType(LocalNotificationType.RewardTrain4TimesButQuit);
		PrivateScheduleRewardTrain4TimesButQuit(delayToFireReward4TimesQuit, true);
	}

	/// <summary>
	/// Marks the cup as played today for the current user, which suppresses the cup reminder on
	/// later pauses the same day.
	/// </summary>
	public void InformPlayCupToday()
	{
		Guid userId = Singleton<UserManager>.Instance.UserData.ID;
		DateTime nowDate = DateTime.Now.Date;

		PlayerPrefs.SetString(cupLatestPlayedUserIdKey, userId.ToString());
		PlayerPrefs.SetString(cupLatestPlayedDateKey, nowDate.ToString());
	}

	/// <summary>
	/// A stored user id that is empty or differs from the current one clears the stored play date
	/// first, so one account's play does not suppress another's reminder. Without a play today, and
	/// if the reminder has not fired today, it schedules a reminder 10 minutes out.
	/// </summary>
	public void ScheduleCupQuitBeforePlay()
	{
		AssertInitialized();

		if (isCupQuitBeforePlayNotifiedToday)
		{
			return;
		}

		string userIdNow = Singleton<UserManager>.Instance.UserData.ID.ToString();
		string userIdFromPlayerPrefs = PlayerPrefs.GetString(cupLatestPlayedUserIdKey);

		if (string.IsNullOrEmpty(userIdFromPlayerPrefs) || userIdNow != userIdFromPlayerPrefs)
		{
			PlayerPrefs.DeleteKey(cupLatestPlayedDateKey);
			PlayerPrefs.SetString(cupLatestPlayedUserIdKey, userIdNow);
		}

		string checkDateStr = PlayerPrefs.GetString(cupLatestPlayedDateKey);

		if (!string.IsNullOrEmpty(checkDateStr))
		{
			DateTime checkDate;
			DateTime nowDate = DateTime.Now.Date;
			if (DateTime.TryParse(checkDateStr, out checkDate) && nowDate == checkDate)
			{
				return;
			}
		}

		CancelLocalScheduleNotificationsByType(LocalNotificationType.CupQuitWithoutPlayToday);
		PrivateScheduleCupQuitBeforePlay(delayToFireCupQuitBeforePlay, true);
	}
	#endregion

	#region Check next match notification should be cancelled or not.
	/// <summary>
	/// Stops any earlier wait first so only one coroutine runs. Example: with the next match 3
	/// hours away, it waits 2 hours, runs again, finds the match within the hour and cancels that
	/// match's 15-minute notification. Outside the season, or without loaded fixtures or a next
	/// match, it does nothing.
	/// </summary>
	private void CheckNextMatch15MinNotificationShouldBeCanceledOrNot()
	{
		StopWaitUntil1HourBeforeNextMatch();

		MatchDataManager matchDataMgr = Singleton<MatchDataManager>.Instance;
		bool isDuringSeason = matchDataMgr.IsDuringSeason();
		if (!isDuringSeason)
		{
			return;
		}

		if (!matchDataMgr.FixturesLoaded)
		{
			Debug.LogWarning($"LocalNotificationManager: fixture is not loaded yet. Unable to CheckNextMatch15MinNotificationShouldBeCanceledOrNot(). Call this again when fixture is loaded.");
			return;
		}

		MatchData mData = matchDataMgr.NextMatch;
		if (mData.Time == default)
		{
			Debug.LogWarning($"LocalNotificationManager: next match is empty. Unable to CheckNextMatch15MinNotificationShouldBeCanceledOrNot(). ");
			return;
		}

		TimeSpan timeUntilMatch = mData.TimeUntilMatch;
		if (timeUntilMatch <= oneHourTimeSpan)
		{
			CancelLocalNotificationLeagueNextMatch15Min(mData.ID);
			return;
		}

		TimeSpan timeToWaitUntilMatchLast1Hour = timeUntilMatch - oneHourTimeSpan;
		waitUntil1HourBeforeNextMatchCoroutine = StartCoroutine(WaitUntil1HourBeforeNextMatch(timeToWaitUntilMatchLast1Hour));
	}

	/// <summary>
	/// Finds the 15-minute notification whose matchIdKey custom info equals this match's Guid text
	/// and cancels it through the id path, which also saves the file.
	/// </summary>
	private void CancelLocalNotificationLeagueNextMatch15Min(Guid matchId)
	{
		bool isLookupExist = saveData.scheduledTypesLookup.TryGetValue(LocalNotificationType.LeagueNextMatch15Min, out var lookup);
		if (!isLookupExist)
		{
			return;
		}

		KeyValuePair<string, string> kvPair = new KeyValuePair<string, string>(matchIdKey, matchId.ToString());
		bool isInnerLookupExist = lookup.TryFindNotificationByCustomInfosKeyValue(kvPair, out var foundScheduledNotification);
		if (!isInnerLookupExist)
		{
			return;
		}

		CancelLocalScheduledNotification(foundScheduledNotification.id);
	}

	private IEnumerator WaitUntil1HourBeforeNextMatch(TimeSpan timeToWait)
	{
		// WaitForSeconds follows scaled game time. The pause handler stops this coroutine, and
		// resume starts a new one.
		yield return new WaitForSeconds((float)timeToWait.TotalSeconds);
		CheckNextMatch15MinNotificationShouldBeCanceledOrNot();
	}

	private void StopWaitUntil1HourBeforeNextMatch()
	{
		if (waitUntil1HourBeforeNextMatchCoroutine == null)
		{
			return;
		}

		StopCoroutine(waitUntil1HourBeforeNextMatchCoroutine);
		waitUntil1HourBeforeNextMatchCoroutine = null;
	}
	#endregion

	#region AnalyticReport for notification callback.
	/// <summary>
	/// Sends at most one analytics report, on the first frame after Start stored a launch
	/// notification type, and then clears the pending value.
	/// </summary>
	private void Update()
	{
		if (reportAnalyticNotificationCallback != LocalNotificationType.None)
		{
			AnalyticManager.Instance.LocalNotificationReceived(reportAnalyticNotificationCallback.ToString());
			reportAnalyticNotificationCallback = LocalNotificationType.None;
		}
	}
	#endregion

	/// <summary>
	/// Decoded contents of the callback string of the notification that launched the app.
	/// </summary>
	public struct CallbackData
	{
		public int id;
		public LocalNotificationType type;
		public DateTime fireDate;
	}
}
