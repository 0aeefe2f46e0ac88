/*
 * Shows achievement-unlock popups and tells the server that each one has been seen, using either
 * the unlock list and progress map from a server reply or a status dictionary handed in directly.
 * A server reply is held in two fields by StoreAchievementUpdate and used once by
 * StartAchievementUpdate, which starts a coroutine for the unlock list and copies the progress map
 * into the user data. Each unlock routine skips ids already marked Notified in the user data and
 * handles one id at a time, waiting for the server callback before moving to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

using System.Collections;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive.
    /// </summary>
    public static AchievementManager Instance;

    public delegate void AchievemtsUpdate ();
    public AchievemtsUpdate onAchievemtsUpdate;
    
    /// <summary>
    /// True while the dictionary overload of the unlock routine runs; a later run waits on it, so
    /// only one run at a time uses notifyList.
    /// </summary>
    private bool busy;
    private List<int> notifyList = new List<int>();

    // update from server
    private List<int> unlockedAchievements;
    private Dictionary<int, int> achievementProgress;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void UpdateAchievements(JObject data)
    {
        StoreAchievementUpdate(data);
        // The unlock coroutine runs only up to its first yield here, so the listeners below fire
        // before later popups and server replies are done.
        StartAchievementUpdate();    
        if (onAchievemtsUpdate != null)
        {
            onAchievemtsUpdate();
        }
    }

    public void StoreAchievementUpdate(JObject data)
    {
        unlockedAchievements = NetworkResponseHelper.GetData<List<int>>(NetworkKeys.unlockedAchievement, data);
        achievementProgress = NetworkResponseHelper.GetData<Dictionary<int, int>>(NetworkKeys.achievementProgress, data);
    }

    public void StartAchievementUpdate()
    {
        if (unlockedAchievements != null)
        {
            StartCoroutine(NotifyAchievementUnlockedRoutine(unlockedAchievements));
        }
        if (achievementProgress != null)
        {
            UserManager.Instance.UserData.AchievementProgressData = achievementProgress;
        }
        // Clearing both fields means a second call with no new Store does nothing; a coroutine
        // that has already started keeps its own reference to the list.
        unlockedAchievements = null;
        achievementProgress = null;
    }

    public void UpdateAchievements(Dictionary<int, AchievementStatus> achievements)
    {
        StartCoroutine(NotifyAchievementUnlockedRoutine(achievements));
    }

    public IEnumerator NotifyAchievementUnlockedRoutine(Dictionary<int, AchievementStatus> achievements)
    {
        yield return new WaitWhile(() => busy);
        
        var userAchievements = UserManager.Instance.UserData.Achievements;
        busy = true;
        // cache values, prevent exception during enumeration
        notifyList.Clear();
        // Only Unlocked entries are queued; for example {3: Unlocked, 7: Notified} queues just 3.
        foreach (var a in achievements)
        {
            if (a.Value == AchievementStatus.Unlocked)
            {
                notifyList.Add(a.Key);
            }
        }
        foreach (var notify in notifyList)
        {
            AchievementStatus status;
            var exist = userAchievements.TryGetValue(notify, out status);
            if (exist && status == AchievementStatus.Notified)
            {
                continue;
            }
            var waiting = true;
            NotifyAchievementUnlocked(notify, () => waiting = false);
            // The condition is checked again after each wait because the popup state can change
            // between frames; the next id is handled only once the reply has arrived and the UI
            // can take a popup.
            while (waiting || !UIManager.inst.IsSafeToSpawnExternalPopup())
            {
                yield return new WaitUntil(() => !waiting && UIManager.inst.IsSafeToSpawnExternalPopup());
            }
        }
        busy = false;
    }

    /// <summary>
    /// Unlike the dictionary overload, this one neither checks nor sets busy and waits only for the
    /// server reply.
    /// </summary>
    private IEnumerator NotifyAchievementUnlockedRoutine(List<int> achievements)
    {
        var userAchievements = UserManager.Instance.UserData.Achievements;
        foreach (var achievementID in achievements)
        {
            AchievementStatus status;
            var exist = userAchievements.TryGetValue(achievementID, out status);
            if (exist && status == AchievementStatus.Notified)
            {
                continue;
            }
            var waiting = true;
            NotifyAchievementUnlocked(achievementID, () => waiting = false);
            yield return new WaitUntil(() => !waiting);
        }
    }

    private void NotifyAchievementUnlocked(int id, UnityEngine.Events.UnityAction onComplete)
    {
        // The status becomes Notified before the server answers, so any later run skips this id
        // even if the request fails.
        UserManager.Instance.UserData.Achievements[id] = AchievementStatus.Notified;
        StartCoroutine(SpawnPopup(id));
        NetworkController.Instance.AchievementUnlockedNotified(id, (success, data) =>
        {
            Debug.Log(data);
            // onComplete is called whether or not the request succeeded, so a waiting routine
            // always moves on.
            onComplete.Invoke();
        });
    }

    private IEnumerator SpawnPopup(int id)
    {
        // The loop checks again after each wait in case the UI became unsafe before this frame
        // resumed.
        while (!UIManager.inst.IsSafeToSpawnExternalPopup())
        {
            yield return new WaitUntil(() => UIManager.inst.IsSafeToSpawnExternalPopup());
        }
        var popup = (AchievementUnlockPopup)UIManager.inst.SpawnPopup("AchievementUnlockPopup");
        popup.SetPopupData(id);
    }

}
