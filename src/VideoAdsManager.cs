using UnityEngine;
using System;
using Newtonsoft.Json.Linq;

public class VideoAdsManager : MonoBehaviour
{
    public const int MAX_VIDEO_PER_DAY = 20;
    public const string LAST_ADS_WATCHED_TIME_PREF_KEY = "LastAdsWatchedTime";
    public const string LAST_ADS_WATCHED_COUNT_PREF_KEY = "LastAdsWatchedCount";
    public static VideoAdsManager Instance;

    public string AndroidAppKey = "YOUR_IRONSOURCE_APP_KEY";
    public string iOSAppKey = string.Empty;
    
    private string appKey;
    private bool ready;
    private Guid initializedForUserID;

    private UnityEngine.Events.UnityAction OnAdClosed;
    private UnityEngine.Events.UnityAction<bool, JObject> OnRewardReceived;
    public Guid InitializedForUserID { get { return initializedForUserID; } }

    public bool IsInitialized
    {
        get { return ready; }
    }


    public bool IsVideoRewardsAvailable
    {
        get; private set;
    }

    public string RewardNameFromLastVideo
    {
        get; private set;
    }

    public int RewardAmountFromLastVideo
    {
        get; private set;
    }


    void Awake()
    {
        Instance = this;
    #if UNITY_ANDROID
        appKey = AndroidAppKey;
    #elif UNITY_IOS
        appKey = iOSAppKey;            
    #else
        appKey = AndroidAppKey;
    #endif
        DontDestroyOnLoad(this);
    }

    void OnDestroy()
    {
        if (ready) {
            IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
        }

        if (IronSource.Agent != null) {
            IronSource.ClearAgentReference();
        }

        initializedForUserID = Guid.Empty;
        ready = false;
        Instance = null;
    }

 
    private void OnApplicationPause(bool isPaused)
    {
        if (ready) {
            IronSource.Agent.onApplicationPause(isPaused);
        }
    }


    public void Init()
    {
        Debug.Log("init video ads...");
        Debug.Log("set video ads user id: "+Singleton<UserManager>.Instance.UserData.ID);
        IronSource.Agent.setUserId(Singleton<UserManager>.Instance.UserData.ID.ToString());
        initializedForUserID = Singleton<UserManager>.Instance.UserData.ID;

        IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);
        
        IronSource.Agent.shouldTrackNetworkState(true);

        // Add Rewarded Video Events
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        ready = true;
        Debug.Log("init video ads...done.");
    }

    
    public void ChangeUserID()
    {
        var newID = Singleton<UserManager>.Instance.UserData.ID;
        if (this.initializedForUserID == newID)
        {
            Debug.LogWarning("VideoAdsmanager: initializedForUserID is already the same as current userID!");
            return;
        }
        IronSource.Agent.setUserId(newID.ToString());
        this.initializedForUserID = newID;
        Debug.Log("VideoAdsmanager: change video ads to userID: " + newID);
    }


    /// <summary>
    /// https://developers.is.com/ironsource-mobile/unity/unity-plugin/#step-4
    /// </summary>
    /// <param name="rewardName"></param>
    /// <param name="rewardAmount"></param>
    public void GetRewardsInfo(string placement, out string rewardName, out int rewardAmount)
    {
        rewardName = null;
        rewardAmount = 0;

        IronSourcePlacement placementInfo = IronSource.Agent.getPlacementInfo(placement);
        if (placementInfo != null)
        {
            rewardName = placementInfo.getRewardName();
            rewardAmount = placementInfo.getRewardAmount();
        }
    }


    public bool IsPlacementAvailable(string placement)
    {
        if (PlayerPrefs.HasKey(LAST_ADS_WATCHED_COUNT_PREF_KEY))
        {
            int watchedCount = PlayerPrefs.GetInt(LAST_ADS_WATCHED_COUNT_PREF_KEY);
            string lastWatchedDay = PlayerPrefs.GetString(LAST_ADS_WATCHED_TIME_PREF_KEY);
            string now = DateTime.Now.ToString("yyyyMMdd");

            if (watchedCount >= MAX_VIDEO_PER_DAY && now == lastWatchedDay)
                return false;
        }
        
        return 
            !IronSource.Agent.isRewardedVideoPlacementCapped(placement) &&
            IronSource.Agent.getPlacementInfo(placement) != null; //placement exists
    }
  

    public bool ShowVideoAds(
        string placement = null, 
        UnityEngine.Events.UnityAction onAdClosed = null, 
        UnityEngine.Events.UnityAction<bool, JObject> onRewardReceived = null)
    {
        Debug.Log("start try show video ads...");
        if (!this.IsVideoRewardsAvailable || !IronSource.Agent.isRewardedVideoAvailable())
        {
            Debug.Log("ads not available");
            return false;
        }

        if (string.IsNullOrEmpty(placement))
        {
            Debug.Log("showing without placement");
            this.OnAdClosed = onAdClosed;
            this.OnRewardReceived = onRewardReceived;
            IronSource.Agent.setDynamicUserId(Singleton<UserManager>.Instance.UserData.ID.ToString());
            IronSource.Agent.showRewardedVideo();
            this.RewardNameFromLastVideo = null;
            return true;
        }
        else if (!IsPlacementAvailable(placement))
        {
            Debug.Log("placement is capped or invalid");
            return false;            
        }

        Debug.Log("showing ads with placement: "+placement);
        this.OnAdClosed = onAdClosed;
        this.OnRewardReceived = onRewardReceived;
        IronSource.Agent.setDynamicUserId(Singleton<UserManager>.Instance.UserData.ID.ToString());
        IronSource.Agent.showRewardedVideo(placement);
        this.RewardNameFromLastVideo = null;
        return true;
    }


    #region callbacks
    /// <summary>
    /// Invoked when the Rewarded Video failed to show
    /// </summary>
    /// <param name="error">Error</param>
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("video ads error: " + error.getDescription());
        var onClosed = this.OnAdClosed;
        this.OnAdClosed = null;
        this.OnRewardReceived = null;
        if (onClosed != null)
        {
            onClosed();
        }
    }
    /// <summary>
    /// Invoked when the video ad finishes playing.
    /// </summary>
    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("video ads ended");
    }
    /// <summary>
    /// Invoked when the video ad starts playing.
    /// </summary>
    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("video ads started");
    }
    /// <summary>
    /// Invoked when the Availability of the Rewarded Video AdUnit has changed.
    /// </summary>
    /// <param name="available">'true' if available and 'false' if not.</param>
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        this.IsVideoRewardsAvailable = available;
        Debug.Log("video ads avaiable: " + available);
    }

    void VideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("VideoAvailabilityChangedEvent ads avaiable: " + available);
    }
    /// <summary>
    /// Invoked when the user completed the video and should be rewarded.
    /// </summary>
    /// <param name="placement">Placement.</param>
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("video ads reward: " + placement.getPlacementName());
        Debug.Log(string.Format("reward: {0}x{1}", placement.getRewardName(), placement.getRewardAmount()));
        this.RewardNameFromLastVideo = placement.getRewardName();
        this.RewardAmountFromLastVideo = placement.getRewardAmount();

        NetworkController.Instance.WatchVideoAds(placement.getPlacementName(), 
            (bool success, JObject data)=>{
                Debug.Log(data);
                Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);

                if (!PlayerPrefs.HasKey(LAST_ADS_WATCHED_COUNT_PREF_KEY))
                {
                    PlayerPrefs.SetInt(LAST_ADS_WATCHED_COUNT_PREF_KEY, 1);
                }
                else
                {
                    int watchedCount = PlayerPrefs.GetInt(LAST_ADS_WATCHED_COUNT_PREF_KEY);
                    string lastWatchedDay = PlayerPrefs.GetString(LAST_ADS_WATCHED_TIME_PREF_KEY);
                    string now = DateTime.Now.ToString("yyyyMMdd");
                    if (now != lastWatchedDay)
                    {
                        watchedCount = 0;
                    }

                    PlayerPrefs.SetInt(LAST_ADS_WATCHED_COUNT_PREF_KEY, watchedCount+1);
                }

                PlayerPrefs.SetString(LAST_ADS_WATCHED_TIME_PREF_KEY, DateTime.Now.ToString("yyyyMMdd"));

                if(this.OnRewardReceived != null)
                {
                    this.OnRewardReceived(success, data);
                    this.OnRewardReceived = null;
                }
            });
    }
    /// <summary>
    /// Invoked when the video ad is closed.
    /// </summary>
    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("video ads close");

        if (this.OnAdClosed != null)
        {
            this.OnAdClosed();
            this.OnAdClosed = null;
        }

    }
    /// <summary>
    /// Invoked when the video ad is opened.
    /// </summary>
    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("video ads open");
    }
    #endregion
}
