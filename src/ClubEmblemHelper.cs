/*
 * Static helpers for the club's emblems: reads of the active and owned emblems from UserManager's
 * club data, and server requests through NetworkController whose callbacks update that local data.
 * Each callback logs the raw response, and local state changes only after the server answers. Add
 * and remove replace the gold coin balance with the server's tokenLeft value and refresh the top
 * menu amounts. Setting or adding the active emblem also pushes the new club info into
 * MatchDataManager's cached fixture.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

public class ClubEmblemHelper
{
    public static ClubEmblemData GetCurrentEmblem()
    {
        var emblemID = Singleton<UserManager>.Instance.ClubData.ActiveEmblemID;
        // Returns null when no emblem is active, rather than looking up a null key.
        if (emblemID == null)
            return null;

        var emblems = Singleton<UserManager>.Instance.ClubData.Emblems;
        return emblems[emblemID];
    }
    
    /// <summary>
    /// Yields lazily, so the club data is read only as the caller advances the enumerator.
    /// </summary>
    public static IEnumerator<ClubEmblemData> AvailableEmblems()
    {
        foreach (var entry in Singleton<UserManager>.Instance.ClubData.Emblems)
        {
            yield return entry.Value;
        }
    }

    public static bool IsEmblemAvailable(string emblemID)
    {
        // Available means an owned count above zero.
        return Singleton<UserManager>.Instance.ClubData.GetEmblemOwnedById(emblemID) > 0;
    }

    public static void UpdateCurrentEmblem(string newEmblemID, UnityAction<bool> callback)
    {
        NetworkController.Instance.SetActiveEmblem(newEmblemID,
            (success, data) => {
                UnityEngine.Debug.Log(data);
                // Success is taken from the setActiveEmblem value in the response, not from the
                // request's success flag, and the callback receives that value in both cases.
                var result = NetworkResponseHelper.GetData<bool>(NetworkKeys.setActiveEmblem, data);
                if (result) {
                    var clubData = Singleton<UserManager>.Instance.ClubData;
                    clubData.ActiveEmblemID = newEmblemID;

                    var clubInfoData = clubData.GetClubInfoData();
                    Singleton<MatchDataManager>.Instance.RefreshClubInfoDataInCachedFixture(clubInfoData);
                }

                callback.Invoke(result);
            });
    }
    
    public static void AddNewEmblem(ClubEmblemData newEmblem, UnityAction callback)
    {
        // Analytics are sent before the request, so the purchase event is recorded whatever the
        // request's outcome.
        if (newEmblem.IsPreset)
        {
            AnalyticManager.Instance.BuyPresetEmblem(newEmblem);
        }
        else
        {
            AnalyticManager.Instance.BuyCustomEmblem(newEmblem);
        }

        NetworkController.Instance.AddEmblem(newEmblem,
            (success, data) => {
                UnityEngine.Debug.Log(data);
                // On failure nothing changes locally and the callback is not invoked.
                if (!success)
                    return;

                // On success the callback overwrites the coin balance from
                // tokenLeft.
                Singleton<UserManager>.Instance.UserData.goldCoin = NetworkResponseHelper.GetData<int>(NetworkKeys.tokenLeft, data);

                var clubData = Singleton<UserManager>.Instance.ClubData;
                // Only the first custom emblem sets ClaimedCustomEmblem and refetches the jersey
                // and emblem parts; presets and later custom emblems skip this.
                if (!newEmblem.IsPreset && !clubData.ClaimedCustomEmblem)
                {
                    clubData.ClaimedCustomEmblem = true;
                    Singleton<UserManager>.Instance.GetJerseyAndEmblemParts();
                }

                clubData.ActiveEmblemID = newEmblem.ID;
                clubData.AddEmblem(newEmblem);

                // A token price of zero or below records the emblem in FreeEmblem, which
                // RemoveEmblem clears again.
                if (newEmblem.TokenPrice <= 0)
                {
                    clubData.FreeEmblem.Add(newEmblem.ID);
                }

                TopMenu.Instance.UpdateItemsAmount();

                var clubInfoData = clubData.GetClubInfoData();
                Singleton<MatchDataManager>.Instance.RefreshClubInfoDataInCachedFixture(clubInfoData);

                callback.Invoke();
            });

    }

    public static void RemoveEmblem(string emblemID, UnityAction callback)
    {
        NetworkController.Instance.RemoveEmblem(emblemID,
            (success, data) => {
                UnityEngine.Debug.Log(data);
                if (!success)
                    return;

                Singleton<UserManager>.Instance.UserData.goldCoin = NetworkResponseHelper.GetData<int>(NetworkKeys.tokenLeft, data);
                Singleton<UserManager>.Instance.ClubData.RemoveEmblem(emblemID);

                if (Singleton<UserManager>.Instance.ClubData.FreeEmblem.Contains(emblemID))
                {
                    Singleton<UserManager>.Instance.ClubData.FreeEmblem.Remove(emblemID);
                }

                TopMenu.Instance.UpdateItemsAmount();
                callback.Invoke();
            });
    }
    
    /// <summary>
    /// The callback runs whatever the success flag is, with whatever GetData reads from the
    /// response; GetPremiumEmblems works the same way.
    /// </summary>
    public static void GetEmblemParts(UnityAction<CustomEmblem> callback)
    {
        NetworkController.Instance.GetEmblemParts((success, data) => {
            UnityEngine.Debug.Log(data);
            var parts = NetworkResponseHelper.GetData<CustomEmblem>(NetworkKeys.emblemParts, data);
            callback.Invoke(parts);
        });
    }

    public static void GetPremiumEmblems(UnityAction<List<ClubEmblemData>> callback)
    {
        NetworkController.Instance.GetPremiumEmblems((success, data) => {
            UnityEngine.Debug.Log(data);
            var emblems = NetworkResponseHelper.GetData<List<ClubEmblemData>>(NetworkKeys.premiumEmblems, data);
            callback.Invoke(emblems);
        });
    }
}
