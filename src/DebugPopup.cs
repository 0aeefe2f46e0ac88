/*
 * Debug panel whose public methods each run one test action. Server actions go through
 * NetworkController: data reset, season start and stop, and next-match time. Local actions edit
 * the cached squad players in UserManager, switch language or localization debugging, show video
 * ads, restore purchases and schedule test notifications. Season and match actions show the loader
 * while the request runs, hide it in the callback and then show the restart prompt from
 * ShowRestartPopup. ResetData instead quits the app on success. The player edits change PlayerData
 * objects in place and make no network call here.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class DebugPopup : BasePopup
{
	/// <summary>
	/// Placement name read by ShowVideoAds; left empty, the placement check is skipped and an empty
	/// string is passed on.
	/// </summary>
	public InputField TextParam;

	public void ResetData()
	{
		// Nothing happens on failure; on success the cached jersey is deleted and the network
		// controller terminated before the app quits.
		NetworkController.Instance.Debug_ResetData(delegate(bool success, JObject data)
		{
			if (success)
			{
				JerseyManager.inst.DeleteCacheJersey();
				NetworkController.Terminate();
				Application.Quit();
			}
		});
	}

	public void SetThai()
	{
		Singleton<LocalizationManager>.Instance.SetLanguage("TH");
	}

	public void SetEnglish()
	{
		Singleton<LocalizationManager>.Instance.SetLanguage("EN");
	}

	public void ToggleLocalizeDebugging()
	{
		LocalizationManager.IsDebugging = !LocalizationManager.IsDebugging;
	}

	public void DebugPlayerCondition()
	{
		Debug.Log("Reset Players Condition");

		NetworkController.Instance.ResetPlayersCondition(Singleton<UserManager>.Instance.SquadData.ID, delegate(bool success, JObject data)
		{
			// The squad returned by the server replaces the whole local SquadData object.
			Singleton<UserManager>.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
		});
	}

	public void DebugPlayerMorale()
	{
		int playerCount = Singleton<UserManager>.Instance.SquadData.Players.Count;

		for (int i = 0; i < playerCount; i++)
		{
			PlayerData player = Singleton<UserManager>.Instance.SquadData.Players[i];
			// Morale cycles 1 to 5 by index, e.g. players 0 to 6 get 1, 2, 3, 4, 5, 1, 2.
			player.Morale = (i % 5) + 1;
		}
	}

	public void DebugPlayerQuality()
	{
		int playerCount = Singleton<UserManager>.Instance.SquadData.Players.Count;

		float baseCa = Singleton<DataManager>.Instance.BaseCAValue;
		// CA is spread evenly from 0.3x to 3.5x the base value, e.g. base 100 and 10 players gives
		// a step of 32 and values 30, 62, ..., 318. The last player stays one step below the
		// maximum. With no players the division is float and the loop never runs.
		float baseMin = baseCa * 0.3f;
		float baseMax = baseCa * 3.5f;
		float caAdding = (baseMax - baseMin) / playerCount;

		for (int i = 0; i < playerCount; i++)
		{
			PlayerData player = Singleton<UserManager>.Instance.SquadData.Players[i];
			player.SetCA(baseMin + (caAdding * i));
		}
	}

	public void DebugPlayerStat()
	{
		foreach (PlayerData player in Singleton<UserManager>.Instance.SquadData.Players)
		{
			// The integer overload excludes the maximum, so each player gets 0 to 4.
			player.RecoveryRemain = UnityEngine.Random.Range(0, 5);
		}
	}

	public void DebugPlayerContract()
	{
		foreach (PlayerData player in Singleton<UserManager>.Instance.SquadData.Players)
		{
			float randomValue = UnityEngine.Random.value;

			// About 20% of players get a contract of 1, about 30% get 0, and the rest keep their
			// current duration.
			if (randomValue < 0.2f)
			{
				player.ContractDuration = 1;
			}
			else if (randomValue < 0.5f)
			{
				player.ContractDuration = 0;
			}
		}
	}

	public void ResetTutorial()
	{
		ShowRestartPopup();
	}

	public void StartSeason()
	{
		// The loader is hidden and the restart prompt shown whether or not the request succeeded.
		LoaderPopup.Show();

		NetworkController.Instance.DebugStartSeason(delegate(bool success, JObject data)
		{
			Debug.Log(data);
			LoaderPopup.Hide();
			ShowRestartPopup();
		});
	}

	public void StopSeason()
	{
		LoaderPopup.Show();

		NetworkController.Instance.DebugStopSeason(delegate(bool success, JObject data)
		{
			Debug.Log(data);
			LoaderPopup.Hide();
			ShowRestartPopup();
		});
	}

	public void ChangeNextMatchTime()
	{
		LoaderPopup.Show();

		MatchData nextMatchData = Singleton<MatchDataManager>.Instance.NextMatch;

		// The new time is one minute after the device's local clock.
		NetworkController.Instance.DebugChangeMatchTime(nextMatchData.ID, System.DateTime.Now.AddMinutes(1), delegate(bool success, JObject data)
		{
			Debug.Log(data);
			LoaderPopup.Hide();
			ShowRestartPopup();
		});
	}

	private void ShowRestartPopup()
	{
		// Reuses the network error popup and only relabels its title, button and message.
		NetworkErrorPopup networkErrorPopup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
		networkErrorPopup.TitleText.text = "Debug Mode";
		networkErrorPopup.ButtonText.text = "Restart";
		networkErrorPopup.MessageText.text = "Debug option triggered. Please restart the game.";
	}

	public void ShowVideoAds()
	{
		if (!VideoAdsManager.Instance.IsVideoRewardsAvailable)
		{
			TopMenu.Instance.Menu.SetBackDropPopupText("video ads not available");
			TopMenu.Instance.Menu.PlayShowBackDropPopup();
			return;
		}

		// A non-empty placement name is checked first; an empty one goes straight to ShowVideoAds.
		if (!string.IsNullOrEmpty(TextParam.text) && 
			!VideoAdsManager.Instance.IsPlacementAvailable(TextParam.text))
		{
			TopMenu.Instance.Menu.SetBackDropPopupText("placement not available");
			TopMenu.Instance.Menu.PlayShowBackDropPopup();
			return;
		}

		VideoAdsManager.Instance.ShowVideoAds(TextParam.text, null, null);
	}

	public void RestoreTransactionIOS()
	{
		Purchaser.Instance.RestorePurchases();
	}

	public void PrintRecordedProcessPurchase()
	{
		Purchaser.Instance.LogProcessPurchaseCalled();
	}

	public void SetNotification10Sec()
	{
		TestNotificationInSeconds(10, "This is 10 sec test.");
	}

	public void SetNotification5Min()
	{
		TestNotificationInSeconds(300, "This is 5 min test.");
	}

	public void SetNotification2Min()
	{
		TestNotificationInSeconds(120, "This is 2 min test.");
	}

	private void TestNotificationInSeconds(int second, string message)
	{
		if (LocalNotificationManager.Instance == null)
		{
			Debug.LogError("DebugPopup: LocalNotificationManager.Instance is still null.");
			return;
		}

		// The seconds become a TimeSpan, e.g. 300 gives five minutes.
		System.TimeSpan intervalSpan = System.TimeSpan.FromSeconds(second);
		LocalNotificationManager.Instance.ScheduleTestMessage(intervalSpan, "Test Notify", message, false);
	}


	public void CancelAllNotifications()
	{
		if (LocalNotificationManager.Instance == null)
		{
			Debug.LogError("DebugPopup: LocalNotificationManager.Instance is still null.");
			return;
		}

		LocalNotificationManager.Instance.CancelAllScheduledLocalNotifications();
	}


	private void TestNotificationInSecondsIOS(int second, string message)
	{
        Debug.LogWarning("DebugPopup: this is not iOS, cannot TestNotificationInSecondsIOS()");
	}

	private void CancelNotificationIOS(int id)
	{
        Debug.Log("DebugPopup: cannot _CancelLocalNotificationIOS() on this platform.");
	}

	private void CancelAllNotificationsIOS()
	{
        Debug.Log("DebugPopup: cannot _CancelAllLocalNotificationsIOS() on this platform.");
	}

	public void PrintNotificationLogIOS()
	{
        Debug.Log("DebugPopup: cannot PrintNotificationLogIOS() on this platform.");
	}
}
