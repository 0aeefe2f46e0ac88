/*
 * Wraps the server calls that put squad players into promotion or take them out, then applies each
 * reply to local club, squad and achievement data. StartPromotion changes the fame of the players
 * already held in the squad data. StopPromotion instead replaces the whole squad object from the
 * reply. Both then pass the reply on to the achievement manager and update the club's gift item
 * and promoter data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class AgencyHelper
{
    /// <summary>
    /// On success the callback runs last, after club, squad and badge data have been updated from the reply.
    /// If the request fails, nothing is updated and the callback receives null.
    /// </summary>
    public static void StartPromotion(List<Guid> players, UnityEngine.Events.UnityAction<PromoterModel> callback)
    {
        NetworkController.Instance.RegisterPromoter(players, (success, data) => {

            Debug.Log(data);

            if (!success)
            {
                callback(null);
                return;
            }

            UserManager.Instance.UpdateInAppItemsAmount(data, true);
            AchievementManager.Instance.UpdateAchievements(data);

            UserManager.Instance.ClubData.GiftItem = NetworkResponseHelper.GetData<GiftItemData>(NetworkKeys.giftItem, data);

            PromoterModel promoterData = NetworkResponseHelper.GetData<PromoterModel>(NetworkKeys.promoterData, data);
            UserManager.Instance.ClubData.Promoter = promoterData;
            
            // promoterData comes from the reply without a null check, so the reply is expected to
            // contain promoter data whenever the call succeeds.
            AnalyticManager.Instance.SendPlayerToAgency(promoterData.Players);
            
            var squadData = UserManager.Instance.SquadData;
            
            for (int i = 0; i < promoterData.Players.Count; i++)
            {
                var player = promoterData.Players[i];
                
                // Players missing from the local squad are logged and skipped, and the remaining
                // players are still updated.
                PlayerData playerData = squadData.GetPlayerData(player.PlayerID);
                if (playerData == null)
                {
                    Debug.LogWarning("AgencyHelper: unable to update playerFame after StartPromotion(), playerID: " + player.PlayerID);
                    continue;
                }

                // The promoted fame is added to both totals; a player with fame 100 and
                // OriginalFame 20 ends with fame 120 and a change of 20.
                playerData.PlayerFame += player.OriginalFame;
                playerData.PlayerFameChanged += player.OriginalFame;
            }

            // Squad fame is replaced by the server value rather than summed from the players
            // above.
            squadData.SquadFame = NetworkResponseHelper.GetData<long>(NetworkKeys.squadFame, data);
            
            if (ClubFameBadgeManager.Instance != null)
            {
                ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
            }
            
            callback(promoterData);
        });

    }

    public static void StopPromotion(UnityEngine.Events.UnityAction callback)
    {
        NetworkController.Instance.UnregisterPromoter((success, data) => {

            Debug.Log(data);

            if (!success)
            {
                // The callback takes no arguments, so a failure looks the same to the caller as a
                // success, and on failure no local data is changed.
                callback();
                return;
            }
            
            AchievementManager.Instance.UpdateAchievements(data);
            // The whole squad object is replaced, so any earlier reference to the old SquadData no
            // longer sees updates.
            UserManager.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
            UserManager.Instance.ClubData.GiftItem = NetworkResponseHelper.GetData<GiftItemData>(NetworkKeys.giftItem, data);
            UserManager.Instance.ClubData.Promoter = NetworkResponseHelper.GetData<PromoterModel>(NetworkKeys.promoterData, data);
                        
            callback();
        });
    }
}
