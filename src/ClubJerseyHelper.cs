/*
 * Static helpers for club jerseys, in the same shape as the emblem helpers: reads of the active
 * and owned jerseys from UserManager's club data, and NetworkController requests whose callbacks
 * log the raw response and then update local state. Setting the active jersey follows the
 * setActiveJersey value in the response. Adding and removing act only when the request succeeds,
 * and they replace the gold coin balance with the server's tokenLeft value.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

public class ClubJerseyHelper
{
    public static ClubJerseyData GetCurrentJersey()
    {
        var jerseyID = Singleton<UserManager>.Instance.ClubData.ActiveJersey;
        // No active jersey gives null rather than a lookup on a null key.
        if (jerseyID == null)
            return null;
        
        var jerseys = Singleton<UserManager>.Instance.ClubData.Jerseys;
        return jerseys[jerseyID];
    }
    
    /// <summary>
    /// A lazy iterator: the club data is read only as the caller advances it.
    /// </summary>
    public static IEnumerator<ClubJerseyData> AvailableJerseys()
    {
        foreach (var entry in Singleton<UserManager>.Instance.ClubData.Jerseys)
        {
            yield return entry.Value;
        }
    }

    public static bool IsJerseyAvailable(string jerseyID)
    {
        // An owned count above zero means available.
        return Singleton<UserManager>.Instance.ClubData.GetJerseyOwnedById(jerseyID) > 0;
    }

    public static void UpdateCurrentJersey(string newJerseyID, UnityAction<bool> callback)
    {
        NetworkController.Instance.SetActiveJersey(newJerseyID,
            (success, data) => {
                UnityEngine.Debug.Log(data);
                // The callback gets the response's setActiveJersey value whatever the success flag
                // is; ActiveJersey changes only when that value is true.
                var result = NetworkResponseHelper.GetData<bool>(NetworkKeys.setActiveJersey, data);
                if (result)
                {
                    Singleton<UserManager>.Instance.ClubData.ActiveJersey = newJerseyID;
                }
                callback.Invoke(result);
            });
    }

    /// <summary>
    /// Analytics are sent before the request. The callback applies the balance and ownership
    /// only when the request succeeds.
    /// </summary>
    public static void AddNewJersey(ClubJerseyData newJersey, UnityAction callback)
    {
        if (newJersey.IsPreset)
        {
            AnalyticManager.Instance.BuyPresetJersey(newJersey);
        }
        else
        {
            AnalyticManager.Instance.BuyCustomJersey(newJersey);
        }
        
        NetworkController.Instance.AddJersey(newJersey,
            (success, data) => {
                UnityEngine.Debug.Log(data);
                if (!success)
                {
                    return;
                }

                Singleton<UserManager>.Instance.UserData.goldCoin = NetworkResponseHelper.GetData<int>(NetworkKeys.tokenLeft, data);

                // Only the first custom jersey sets ClaimedCustomJersey and refetches the jersey
                // and emblem parts.
                if (!newJersey.IsPreset && !Singleton<UserManager>.Instance.ClubData.ClaimedCustomJersey)
                {
                    Singleton<UserManager>.Instance.ClubData.ClaimedCustomJersey = true;
                    Singleton<UserManager>.Instance.GetJerseyAndEmblemParts();
                }
 
                Singleton<UserManager>.Instance.ClubData.ActiveJersey = newJersey.ID;
                Singleton<UserManager>.Instance.ClubData.AddJersey(newJersey);

                
                // A token price of zero or below marks the jersey free; RemoveJersey clears that
                // mark.
                if (newJersey.TokenPrice <= 0)
                {
                    Singleton<UserManager>.Instance.ClubData.FreeJersey.Add(newJersey.ID);
                }
                
                TopMenu.Instance.UpdateItemsAmount();
                callback.Invoke();
            });

    }

    public static void RemoveJersey(string jerseyID, UnityAction callback)
    {
        NetworkController.Instance.RemoveJersey(jerseyID,
            (success, data) => {
                UnityEngine.Debug.Log(data);
                if (!success)
                    return;

                // After a removal the balance is replaced, not adjusted, with the server's
                // tokenLeft.
                Singleton<UserManager>.Instance.UserData.goldCoin = NetworkResponseHelper.GetData<int>(NetworkKeys.tokenLeft, data);
                Singleton<UserManager>.Instance.ClubData.RemoveJersey(jerseyID);
                
                if (Singleton<UserManager>.Instance.ClubData.FreeJersey.Contains(jerseyID))
                {
                    Singleton<UserManager>.Instance.ClubData.FreeJersey.Remove(jerseyID);
                }

                callback.Invoke();
            });
    }

    /// <summary>
    /// As in GetPremiumJerseys, the callback runs regardless of the success flag, with whatever
    /// GetData reads.
    /// </summary>
    public static void GetJerseyParts(UnityAction<CustomJersey> callback)
    {
        NetworkController.Instance.GetJerseyParts((success, data) => {
            UnityEngine.Debug.Log(data);
            var parts = NetworkResponseHelper.GetData<CustomJersey>(NetworkKeys.jerseyParts, data);
            callback.Invoke(parts);
        });
    }

    public static void GetPremiumJerseys(UnityAction<List<ClubJerseyData>> callback)
    {
        NetworkController.Instance.GetPremiumJersey((success, data) => {
            UnityEngine.Debug.Log(data);
            var jerseys = NetworkResponseHelper.GetData<List<ClubJerseyData>>(NetworkKeys.premiumJerseys, data);
            callback.Invoke(jerseys);
        });
    }
}
