// Stand-in for the IronSource SDK (rewarded video ads): once initialised a rewarded video is
// available; showing one plays it at once, and the opened, started, rewarded (with its placement)
// and ended events follow on the main thread, from the frame loop (Engine.Post), and the closed event
// a second later, when the viewer closes the ad.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

public class IronSourceError
{
    readonly string description;
    public IronSourceError(string description) { this.description = description; }
    public string getDescription() => description;
}

public class IronSourcePlacement
{
    readonly string name, rewardName;
    readonly int rewardAmount;
    public IronSourcePlacement(string name, string rewardName, int rewardAmount)
    {
        this.name = name;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }
    public string getPlacementName() => name;
    public string getRewardName() => rewardName;
    public int getRewardAmount() => rewardAmount;
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void Availability(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    internal static void ShowFailed(IronSourceError error) => onRewardedVideoAdShowFailedEvent?.Invoke(error);

    internal static void Played(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdEndedEvent?.Invoke();
        // The viewer closes the ad's end card a moment after the video ends (real time, as the reward's reply takes).
        Engine.Track(System.Threading.Tasks.Task.Delay(1000).ContinueWith(_ => Engine.Post(() => onRewardedVideoAdClosedEvent?.Invoke())));
    }
}

public interface IronSourceIAgent
{
    void init(string appKey, params string[] adUnits);
    void setUserId(string userId);
    bool setDynamicUserId(string dynamicUserId);
    void shouldTrackNetworkState(bool track);
    void onApplicationPause(bool pause);
    bool isRewardedVideoAvailable();
    bool isRewardedVideoPlacementCapped(string placementName);
    IronSourcePlacement getPlacementInfo(string placementName);
    void showRewardedVideo();
    void showRewardedVideo(string placementName);
}

public static class IronSource
{
    static IronSourceIAgent agent;

    public static IronSourceIAgent Agent => agent ?? (agent = new Player());

    public static void ClearAgentReference() { agent = null; }

    sealed class Player : IronSourceIAgent
    {
        // The placements and the reward of each: the values an ad network's dashboard would hold. The game's
        // screens name theirs in their scene data; a show without a name uses the default one. The stand-in game
        // server grants the same rewards (seed.json, AdPlacements).
        const string DefaultPlacement = "DefaultRewardedVideo";
        static readonly IronSourcePlacement[] Placements =
        {
            new IronSourcePlacement(DefaultPlacement, "Cash", 1000),
            new IronSourcePlacement("PhysioCenter_RestPack", "RestPack", 1),
            new IronSourcePlacement("TiredPlayers_RestPack", "RestPack", 1),
            new IronSourcePlacement("PlayerCard_HealthPack", "HealthPack", 1),
            new IronSourcePlacement("PlayerCard_RestPack", "RestPack", 1),
            new IronSourcePlacement("PlayerCard_MoralePack", "MoralePack", 1),
        };

        bool initialized;
        string userId;

        public void init(string appKey, params string[] adUnits)
        {
            initialized = true;
            Debug.Log("IronSource: initialized for " + string.Join(", ", adUnits));
            Engine.Post(() => IronSourceEvents.Availability(true));
        }

        public void setUserId(string id) { userId = id; }
        public bool setDynamicUserId(string id) { userId = id; return true; }
        public void shouldTrackNetworkState(bool track) { }
        public void onApplicationPause(bool pause) { }
        public bool isRewardedVideoAvailable() => initialized;
        public bool isRewardedVideoPlacementCapped(string placementName) => false;
        public IronSourcePlacement getPlacementInfo(string placementName) =>
            Array.Find(Placements, p => p.getPlacementName() == placementName);

        public void showRewardedVideo() => showRewardedVideo(DefaultPlacement);

        public void showRewardedVideo(string placementName)
        {
            var placement = getPlacementInfo(placementName);
            if (!initialized || placement == null)
            {
                var error = new IronSourceError(initialized ? "no placement " + placementName : "IronSource is not initialized");
                Engine.Post(() => IronSourceEvents.ShowFailed(error));
                return;
            }
            Debug.Log("IronSource: rewarded video " + placementName + " played for user " + userId);
            Engine.Post(() => IronSourceEvents.Played(placement));
        }
    }
}
