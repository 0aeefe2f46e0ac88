/*
 * Handles the daily reward claim round trip and holds the club's persistent state.
 * DailyRewardsHelper sends a claim to the server by index and reads a success flag from the reply.
 * One variant also credits the reward locally; the other hands the raw reply to the caller.
 * ClubData is deserialized from JSON, with some fields renamed through JsonProperty. It keeps
 * owned jerseys and emblems as ID-keyed counts and computes fame and tier on demand from the
 * user's squad data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DailyRewardData
{
    public int rewardIndex;
    public Dictionary<int , DailyReward> RewardConfig = new Dictionary<int, DailyReward>();
    public bool ClamedReward;
}

public class DailyRewardsHelper
{
    /// <summary>
    /// Credits the reward locally only when the reply's claimedSuccess flag is true. It updates
    /// achievements from the same reply either way and reports the flag last, so the callback runs
    /// after local totals already include the reward.
    /// </summary>
    public static void ClaimDailyReward(int rewardIndex, DailyReward reward, UnityAction<bool> callback)
    {
        NetworkController.Instance.ClaimDailyRewards(rewardIndex, delegate(bool success, Newtonsoft.Json.Linq.JObject data)
        {
           Debug.Log(data);
            var claimedSuccess = NetworkResponseHelper.GetData<bool>(NetworkKeys.claimedSuccess, data);
            if (claimedSuccess)
            {
                TopMenu.Instance.StartUpdatingItemsAmount();
                UserManager.Instance.ClaimReward(reward.Reward, reward.Amount);
            }

            AchievementManager.Instance.UpdateAchievements(data);

            callback(claimedSuccess);
        });
    }

    /// <summary>
    /// Leaves crediting to the caller. Nothing is added to the user, the top menu or achievements,
    /// and the caller receives the flag with the raw reply to apply it itself.
    /// </summary>
    public static void ClaimDailyRewardWithoutAutoAdd(int rewardIndex, DailyReward reward, UnityAction<bool,Newtonsoft.Json.Linq.JObject> callback)
    {
        NetworkController.Instance.ClaimDailyRewards(rewardIndex, delegate(bool success, Newtonsoft.Json.Linq.JObject data)
            {
                Debug.Log(data);
                var claimedSuccess = NetworkResponseHelper.GetData<bool>(NetworkKeys.claimedSuccess, data);
                callback(claimedSuccess,data);
            });
    }

}

[System.Serializable]
public class ClubData
{
    public System.Guid ID;
    public string Name;
    [JsonProperty("Stadium")]
    public string StadiumName;
    public string City;
    [JsonProperty("Level")]
    public int ClubLevel;
    public System.Guid LeagueID;
    public int StadiumCapacity;
    [JsonProperty("NationISO")]
    public string Country;
    public string ManagerName;
    public System.DateTime FoundedDate;
    public string FanClub;
    [JsonProperty("CompetitiveIDs")]
    public Dictionary<CompetitiveType,System.Guid> Competitives;

    public Dictionary<string,ClubJerseyData> Jerseys = new Dictionary<string, ClubJerseyData>();
    public Dictionary<string,ClubEmblemData> Emblems = new Dictionary<string, ClubEmblemData>();

    public string ActiveJersey;
    public string ActiveEmblemID;
    public bool ClaimedCustomJersey;
    public bool ClaimedCustomEmblem;

    public TVRightModel TVRights;

	public TVRightOption CurrentTVRightOption
	{
		get
		{
			return TVRights.Option;
		}
	}

    public SponsorshipOption SponsorshipSigned;
    public System.DateTime SponsorshipEndDate;
    public GiftItemData GiftItem = new GiftItemData();
    public DataManager.TournamentRewardData TournamentReward;
    public bool ShowTournamentRewardDone;

    public PromoterModel Promoter;

	public List<string> FreeEmblem = new List<string>();
	public List<string> FreeJersey = new List<string>();

    public int CupDailyWin;

    public long LastUnlockedFame;
    public long WorldRanking;
    /// <summary>
    /// Not stored: each read sums the manager and squad fame held by UserManager, so the value
    /// follows squad changes without refreshing this object.
    /// </summary>
    public long ClubFame
	{
		get
		{
            var squadData = UserManager.Instance.SquadData;
			return squadData.ManagerFame + squadData.SquadFame;
		}
	}

	public string ClubTier
	{
		get
		{
			return DataManager.Instance.GetClubTier(this.ClubFame);
		}
	}

    public Dictionary<FacilityType,int> Ground;
    public FacilityType CurrentFacilityUpgrade;
    public System.DateTime FacilityUpgradeDoneDate;
    public List<DailyCupReward> DailyCupRewardData = new List<DailyCupReward>();
    public List<UnclaimedCupReward> UnclaimedRewards = new List<UnclaimedCupReward>();

    public Dictionary<CompetitiveType,int> TicketPrice;
    public Dictionary<CompetitiveType,int> WinBonus;

	/// <summary>
	/// The first copy stores the passed object itself with Owned set to 1. Later copies with the
	/// same ID only raise that stored count, so the fields of later instances are discarded.
	/// </summary>
	public void AddJersey(ClubJerseyData data)
	{
        if (Jerseys.ContainsKey(data.ID))
        {
            Jerseys[data.ID].Owned++;
        }
        else
        {
            data.Owned = 1;
            Jerseys.Add(data.ID,data);
        }
	}

	/// <summary>
	/// Removes one copy: a count above 1 goes down by one, a count of 1 drops the entry, and an
	/// unknown ID is ignored. Example: Owned 2 becomes 1, then the next call removes the key.
	/// </summary>
	public void RemoveJersey(string id)
	{
        if (Jerseys.ContainsKey(id))
        {
            if (Jerseys[id].Owned > 1)
            {
                Jerseys[id].Owned--;
            }
            else
            {
                Jerseys.Remove(id);
            }
        }
	}

    public void AddEmblem(ClubEmblemData data)
    {
        if (Emblems.ContainsKey(data.ID))
        {
            Emblems[data.ID].Owned++;
        }
        else
        {
            data.Owned = 1;
            Emblems.Add(data.ID,data);
        }
    }

    public void RemoveEmblem(string id)
    {
        if (Emblems.ContainsKey(id))
        {
            if (Emblems[id].Owned > 1)
            {
                Emblems[id].Owned--;
            }
            else
            {
                Emblems.Remove(id);
            }
        }
    }

    /// <summary>
    /// Only preset jerseys report their stored count; any other owned jersey counts as 1 and an
    /// absent one as 0. For example, a non-preset jersey added twice has Owned 2 but returns 1.
    /// </summary>
    public int GetJerseyOwnedById(string jerseyId)
    {
        return Jerseys.ContainsKey(jerseyId) ? (Jerseys[jerseyId].IsPreset ? Jerseys[jerseyId].Owned : 1) : 0;
    }

    public int GetEmblemOwnedById(string emblemId)
    {
        return Emblems.ContainsKey(emblemId) ? (Emblems[emblemId].IsPreset ? Emblems[emblemId].Owned : 1) : 0;
    }

    /// <summary>
    /// If ActiveEmblemID is not found in Emblems, EmblemData is left at the default value of
    /// ClubEmblemData.
    /// </summary>
    public ClubInfoData GetClubInfoData()
    {
        ClubEmblemData emblemData;
        var result = Emblems.TryGetValue(ActiveEmblemID, out emblemData);
        return new ClubInfoData
        {
            Name = Name,
            ID = ID,
            EmblemData = emblemData
        };
    }
}
