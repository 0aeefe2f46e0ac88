/*
 * Holds the player's user, squad and club data and keeps parts of it current with the server.
 * Squad data and facility rewards each run a self-rescheduling chain: a coroutine waits until the
 * next due time, a NetworkController request replaces the stored data, and the response handler
 * starts the coroutine again. Item counts from server responses are copied onto UserData, and
 * named rewards add amounts to it. Jersey and emblem part catalogues are fetched asynchronously
 * and then used to price custom designs in tokens.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;

public class UserManager : Singleton<UserManager>
{
	[SerializeField] private UserData userData;
    [SerializeField] private SquadData squadData;
    [SerializeField] private ClubData clubData;
    [HideInInspector] public bool IsLogin;

    public CustomJersey JerseyParts;
    public CustomEmblem EmblemParts;
    public List<ClubJerseyData> PremiumJerseys;
    public List<ClubEmblemData> PremiumEmblems;
    [HideInInspector] public UnityEvent OnUpdateSquadData = new UnityEvent();

    public string FacebookID { get; set; }
    /// <summary>
    /// True only once all four asynchronous loads started by GetJerseyAndEmblemParts have delivered
    /// a non-null value, since that method nulls them first.
    /// </summary>
    public bool EmblemAndJerseyPartsLoaded { get { return JerseyParts != null && EmblemParts != null && PremiumJerseys != null && PremiumEmblems != null; } }

    #region public playerinfo
    public UserData UserData
    {
        get
        {
            return this.userData;
        }
        set
        {
            this.userData = value;
        }
    }
    public SquadData SquadData
    {
        get
        {
            return squadData;
        }
        // Assigning here also calls SquadManager.UpdateSquadData; the refresh routine writes the
        // squadData field directly and does not go through this setter.
        set
        {
            squadData = value;
            SquadManager.UpdateSquadData();
            
        }
    }
    public ClubData ClubData
    {
        get { return clubData; }
        set { clubData = value; }
    }

    public string GetUniqueID { get { return SystemInfo.deviceUniqueIdentifier; } }

    #endregion

    #region SquadDataRoutine
    public void StartSquadUpdateTimer()
    {
        StartCoroutine(UpdateSquadDataRoutine());
    }

    private IEnumerator UpdateSquadDataRoutine()
    {
        // WaitWhile checks this every frame, holding the request until the next condition update
        // is due, an AuthenticationManager exists and its lock flag is off.
        yield return new WaitWhile(() =>
        {
            return squadData.TimeUntilNextConditionUpdate.TotalSeconds > 0
            || Singleton<AuthenticationManager>.Instance == null || Singleton<AuthenticationManager>.Instance.lockSquadDataForHackFix;
        });

        NetworkController.Instance.GetSquadData(squadData.ID, (success, data) =>
        {
            Debug.Log(data);
            squadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
            if (ClubFameBadgeManager.Instance != null)
            {
                ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
            }

            // If fresh data already reports no time left, the restarted wait would pass on its
            // first check and request again at once; the warning and the reset to server time
            // below handle that case.
            if(squadData.TimeUntilNextConditionUpdate.TotalSeconds <= 0)
            {
                Debug.LogWarning("UserManager: time paradox has occured! We just received a SquadData from the backend but TimeUntilNextConditionUpdate's totalsecond is already zero or negative. This will cause a request for SquadData to be sent again immediately. Currently, there is a hack to fix this problem. It should be fine for now.");
                squadData.DebugLogTime();
                squadData.SetLastUpdatedConditionToServerTime();
            }

            // Restarting here makes each response schedule the next wait, so every
            // StartSquadUpdateTimer call keeps one chain running.
            StartSquadUpdateTimer();
            OnUpdateSquadData.Invoke();
            AchievementManager.Instance.UpdateAchievements(data);

        });
    }


    #endregion

    #region FacilityReward
    public void StartCheckFacilityRewardTimer()
    {
        StartCoroutine(UpdateFacilityRewardRoutine());
    }

    /// <summary>
    /// Waits for the soonest facility reward that is still in the future. Zero marks "no candidate
    /// yet", so times of 30, -5 and 12 seconds give 12, and past or exact-now times are skipped.
    /// </summary>
    private IEnumerator UpdateFacilityRewardRoutine()
    {
        double waitTime = 0;
        foreach(string key in Singleton<DataManager>.Instance.FacilityReward.Keys)
        {
            DateTime dt = Singleton<DataManager>.Instance.FacilityReward[key];
            DateTime now = Singleton<DataManager>.Instance.ServerTime;
            double time = (dt - now).TotalSeconds;
            if(time > 0){
                if (waitTime == 0)
                {
                    waitTime = time;
                }
                else if(time < waitTime)
                {
                    waitTime = time;
                }
            }
        }

        yield return new WaitForSeconds((float)waitTime);
        // With no future reward the wait is zero and nothing is requested, so the chain stops
        // until UpdateFacilityReward is called again.
        if(waitTime > 0)
        {
            UpdateFacilityReward(null);
        }
        
    }



    /// <summary>
    /// Fetches the reward state, updates item counts and replaces DataManager's FacilityReward map
    /// before running the callback, then restarts the timer, which forms the loop with
    /// UpdateFacilityRewardRoutine.
    /// </summary>
    public void UpdateFacilityReward(Action callBack)
    {
        NetworkController.Instance.CheckFacilityReward((success, data) =>
        {
            Debug.Log(data);
            UpdateInAppItemsAmount(data);
            Dictionary<string, DateTime> reward = NetworkResponseHelper.GetData<Dictionary<string, DateTime>>(NetworkKeys.facilityReward, data);
            Singleton<DataManager>.Instance.FacilityReward = reward;
            if (callBack != null)
            {
                callBack();
            }
            StartCheckFacilityRewardTimer();
        });
    }
    #endregion

    #region heartbase and updateinappitem
    public void UpdateInAppItemsAmount(JObject itemsData, bool updateToMenuDisplay = true)
    {
        // The dictionary indexers below throw KeyNotFoundException if the response lacks any of
        // the five keys.
        Dictionary<string, float> item = NetworkResponseHelper.GetData<Dictionary<string, float>>(NetworkKeys.currentInAppItem, itemsData);

        var ud = Singleton<UserManager>.Instance.UserData;
        // Cash goes through int before decimal, so the fraction is dropped: 12.7 becomes 12.
        ud.money = (decimal)(int)item["Cash"];
        ud.goldCoin = (int)item["Token"];
        ud.healthPacks = (int)item["HealthPacks"];
        ud.moralePacks = (int)item["MoralePacks"];
        ud.recoveryPacks = (int)item["RecoveryPacks"];

        // Passing false updates UserData only and leaves TopMenu's counts untouched.
        if (updateToMenuDisplay)
        {
            TopMenu.Instance.UpdateItemsAmount();
        }
    }

    /// <summary>
    /// Adds a reward locally, using the names that FacebookHelper's config reader keeps. RestPack
    /// goes to recoveryPacks, non-cash amounts are truncated (2.9 adds 2), and unknown names are
    /// ignored.
    /// </summary>
    public void ClaimReward(string reward, double amount)
    {
        switch (reward)
        {
            case "Cash":
                Singleton<UserManager>.Instance.UserData.money += (decimal)amount;
                break;
            case "HealthPack":
                Singleton<UserManager>.Instance.UserData.healthPacks += (int)amount;
                break;
            case "MoralePack":
                Singleton<UserManager>.Instance.UserData.moralePacks += (int)amount;
                break;
            case "RestPack":
                Singleton<UserManager>.Instance.UserData.recoveryPacks += (int)amount;
                break;
            case "Token":
                Singleton<UserManager>.Instance.UserData.goldCoin += (int)amount;
                break;
            default:
                break;
        }
    }
    #endregion

    #region Jersey and Emblem parts
    public void GetJerseyAndEmblemParts()
    {
        // Nulling first makes EmblemAndJerseyPartsLoaded read false until every one of the four
        // callbacks below has stored its result, in whatever order they finish.
        JerseyParts = null;
        EmblemParts = null;
        PremiumJerseys = null;
        PremiumEmblems = null;

        ClubJerseyHelper.GetJerseyParts((CustomJersey parts) => { JerseyParts = parts; });
        ClubEmblemHelper.GetEmblemParts((CustomEmblem parts) => { EmblemParts = parts; });
        ClubJerseyHelper.GetPremiumJerseys((List<ClubJerseyData> jerseys) => { PremiumJerseys = jerseys; });
        ClubEmblemHelper.GetPremiumEmblems((List<ClubEmblemData> emblems) => { PremiumEmblems = emblems; });
    }

    /// <summary>
    /// Sets the jersey's token price: zero while the club has not claimed a custom jersey,
    /// otherwise the sum of the matched parts' prices, which requires JerseyParts to be loaded.
    /// Example: shape 5, pattern 3, primary colour 0 and an unmatched secondary colour give 8.
    /// </summary>
    public void CalculateJerseyPrice(ClubJerseyData jerseyData)
    {
        int price = 0;
        if (!clubData.ClaimedCustomJersey)
        {
            jerseyData.TokenPrice = price;
            return;
        }

        // Find returns null when no part has the ID, and such a part adds nothing to the price.
        CustomJerseyPart shapeData = JerseyParts.Shape.Find((CustomJerseyPart data) => { return data.ID == jerseyData.Shape; });
        CustomJerseyPart patternData = JerseyParts.Pattern.Find((CustomJerseyPart data) => { return data.ID == jerseyData.Pattern; });
        CustomJerseyPart primaryColorData = JerseyParts.PrimaryColor.Find((CustomJerseyPart data) => { return data.ID == jerseyData.PrimaryColor; });
        CustomJerseyPart secondaryColorData = JerseyParts.SecondaryColor.Find((CustomJerseyPart data) => { return data.ID == jerseyData.SecondaryColor; });


        price += (shapeData == null) ? 0 : shapeData.TokenPrice;
        price += (patternData == null) ? 0 : patternData.TokenPrice;
        price += (primaryColorData == null) ? 0 : primaryColorData.TokenPrice;
        price += (secondaryColorData == null) ? 0 : secondaryColorData.TokenPrice;
        jerseyData.TokenPrice = price;
    }

    /// <summary>
    /// Uses the same scheme as CalculateJerseyPrice over six emblem parts; the symbol colour is
    /// matched on the SymbolColour field.
    /// </summary>
    public void CalculateEmblemPrice(ClubEmblemData emblemData)
    {
        int price = 0;
        if (!clubData.ClaimedCustomEmblem)
        {
            emblemData.TokenPrice = price;
            return;
        }


        CustomEmblemPart shapeData = EmblemParts.Shape.Find((CustomEmblemPart data) => { return data.ID == emblemData.Shape; });
        CustomEmblemPart patternData = EmblemParts.Pattern.Find((CustomEmblemPart data) => { return data.ID == emblemData.Pattern; });
        CustomEmblemPart symbolData = EmblemParts.Symbol.Find((CustomEmblemPart data) => { return data.ID == emblemData.Symbol; });
        CustomEmblemPart symbolColorData = EmblemParts.SymbolColor.Find((CustomEmblemPart data) => { return data.ID == emblemData.SymbolColour; });

        CustomEmblemPart primaryColorData = EmblemParts.PrimaryColor.Find((CustomEmblemPart data) => { return data.ID == emblemData.PrimaryColor; });
        CustomEmblemPart secondaryColorData = EmblemParts.SecondaryColor.Find((CustomEmblemPart data) => { return data.ID == emblemData.SecondaryColor; });


        price += (shapeData == null) ? 0 : shapeData.TokenPrice;

        price += (patternData == null) ? 0 : patternData.TokenPrice;

        price += (symbolData == null) ? 0 : symbolData.TokenPrice;

        price += (symbolColorData == null) ? 0 : symbolColorData.TokenPrice;

        price += (primaryColorData == null) ? 0 : primaryColorData.TokenPrice;

        price += (secondaryColorData == null) ? 0 : secondaryColorData.TokenPrice;

        emblemData.TokenPrice = price;
    }

    #endregion
}
