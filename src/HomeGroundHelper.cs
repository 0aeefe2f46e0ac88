using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HomeGroundHelper
{
    /// <summary>
    /// Blocked while any facility is upgrading, or while the ground level is below this facility's
    /// unlock level. ignoreCost skips only the money check.
    /// </summary>
    public static bool CanUpgrade(FacilityType facilityType, bool ignoreCost = false)
    {
        // If another facility is being upgraded, then return not able to upgrade.
        if (Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade != FacilityType.None)
            return false;

        // If this facility is locked by ground level, return not able to upgrade
        if (!HomeGroundHelper.IsUpgradeUnlocked(facilityType))
            return false;

        var ground = Singleton<UserManager>.Instance.ClubData.Ground;
        var lv = ground[facilityType];

        HomeGroundConfig.FacilityModel configModel =
            Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(facilityType, lv);

        // At max level NextLevel equals the current level, so lv < NextLevel fails there.
        return lv < configModel.NextLevel && (ignoreCost || configModel.NextUpgradeCost <= Singleton<UserManager>.Instance.UserData.money);
    }

    // Get the max level of a faciilty
    public static int GetMaxLevel(FacilityType facilityType)
    {
        var groundConfig = Singleton<DataManager>.Instance.GroundConfig;
        int currentLevel = 1;     // Start with level 1

        // Loop until the next level is the same as the level => reach max level
        while (true)
        {
            HomeGroundConfig.FacilityModel configModel =
                groundConfig.GetFacilityConfig(facilityType, currentLevel);

            if (configModel.Level == configModel.NextLevel)
                return currentLevel;

            // Follows NextLevel rather than adding 1, so config levels may skip numbers.
            currentLevel = configModel.NextLevel;
        }
    }

    /// Get the upgrade cost of a facility.
    public static decimal UpgradeCost(FacilityType facilityType)
    {
        var ground = Singleton<UserManager>.Instance.ClubData.Ground;
        var lv = ground[facilityType];

        var groundConfig = Singleton<DataManager>.Instance.GroundConfig;
        HomeGroundConfig.FacilityModel model =
            groundConfig.GetFacilityConfig(facilityType, lv);

        return model.NextUpgradeCost;
    }


    /// Upgrade the facility. The result is handled and modified in UserManager in UpdateInAppItemsAmount
    public static void UpgradeFacility(FacilityType facilityType, UnityAction onComplete)
    {
        NetworkController.Instance.UpgradeFacility(facilityType, (bool success, JObject data) =>
        {
            Debug.Log("UpgradeFacility");
            Debug.Log(data);

            if (!success)
            {
                LoaderPopup.Hide();
                return;
            }

            // Update in app items amount
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);

            var clubData = Singleton<UserManager>.Instance.ClubData;

            // Set as facility doing upgrade
            clubData.CurrentFacilityUpgrade = facilityType;                                 // Current upgrading facility
            var facilityLevel = clubData.Ground[clubData.CurrentFacilityUpgrade];   // Current facility upgrade level
            
            // NOTE: If first level stadium to upgrade, always takes 5 seconds to upgrade. Else use upgrade done date from server
            if (facilityType == FacilityType.Stadium && facilityLevel == 1)
                clubData.FacilityUpgradeDoneDate = Singleton<DataManager>.Instance.ServerTime.AddSeconds(5);
            else
                clubData.FacilityUpgradeDoneDate = NetworkResponseHelper.GetData<DateTime>(NetworkKeys.facilityDoneDate, data);

            // Call Complete
            onComplete();
        });
    }


    /// To be called after FacilityType is set as currently upgrading.
    /// Returns the remaining days.
    public static int GetCurrentUpgradeRemainingDays()
    {
        var clubData = Singleton<UserManager>.Instance.ClubData;
        if (clubData.CurrentFacilityUpgrade == FacilityType.None)
        {
            Debug.LogWarning("HomeGroundManager: clubData.CurrentFacilityUpgrade is None, unable to GetCurrentUpgradeRemainingDays().");
            return 0;
        }

        // Uses the level being upgraded from, since Ground only advances when the upgrade
        // finishes.
        int upgradingFacilityLevel = GetFacilityLevel(clubData.CurrentFacilityUpgrade);
        var configModel = Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(clubData.CurrentFacilityUpgrade, upgradingFacilityLevel);
        int timeToUpgrade = configModel.DayToUpgrade;
        
        var upgradeDoneDate = Singleton<UserManager>.Instance.ClubData.FacilityUpgradeDoneDate;
        DateTime now = Singleton<DataManager>.Instance.ServerTime;

        // Capped at DayToUpgrade and rounded up. For example, 2.3 days left gives 3, and 0.5 days
        // gives 1.
        float remainingDays = (float)(upgradeDoneDate - now).TotalDays;
        if (remainingDays > timeToUpgrade)
            remainingDays = timeToUpgrade;

        return Mathf.CeilToInt(remainingDays);
    }



    /// To be called after FacilityType is set as currently upgrading.
    /// Returns true if token is enough.
    public static bool CanRush()
    {
        return HomeGroundHelper.RushCost() <= Singleton<UserManager>.Instance.UserData.goldCoin;
    }


    /// To be called after FacilityType is set as currently upgrading.
    /// Returns the cost in token to rush FacilityUpgrade.
    public static int RushCost()
    {
        // Whole remaining days times the per-day token price. For example, 3 days at 10 tokens
        // costs 30.
        return HomeGroundHelper.GetCurrentUpgradeRemainingDays() * Singleton<DataManager>.Instance.GroundConfig.TokenForRushUpgrade;
    }

    /// Rush the facility upgrading process.
    public static void RushFacility(UnityAction onComplete)
    {
        // Logged before the request, while CurrentFacilityUpgrade, the level and the cost still
        // describe the upgrade being rushed.
        AnalyticManager.Instance.RushFacilityUpgrade(
            Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade.ToString(),
            GetFacilityLevel(Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade),
            GetCurrentUpgradeRemainingDays(),
            RushCost(),
            Singleton<UserManager>.Instance.UserData.goldCoin);

        NetworkController.Instance.RushFacility((bool success, JObject data) =>
        {
            Debug.Log(data);

            if (!success)
            {
                LoaderPopup.Hide();
                return;
            }

            // Update user coins
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);

            // Update FacilityReward (Because it stops over)
            Singleton<DataManager>.Instance.FacilityReward = NetworkResponseHelper.GetData<Dictionary<string, DateTime>>(NetworkKeys.facilityReward, data);

            // Notify home ground
            Singleton<UserManager>.Instance.StartCheckFacilityRewardTimer();

            var clubData = Singleton<UserManager>.Instance.ClubData;

            // Upgrade facility to next level
            int lv = clubData.Ground[clubData.CurrentFacilityUpgrade];
            int nextLevel = Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(
                clubData.CurrentFacilityUpgrade, lv).NextLevel;
            clubData.Ground[clubData.CurrentFacilityUpgrade] = nextLevel;

            // Set currently upgrading facility as none
            clubData.CurrentFacilityUpgrade = FacilityType.None;



            // Stadium won't be able to update when clicked but stop over
            clubData.StadiumCapacity = NetworkResponseHelper.GetData<int>(NetworkKeys.stadiumCapacility, data);

            // Achievements
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
            AchievementManager.Instance.UpdateAchievements(data);

            onComplete();
        });
    }

    /// <summary>
    /// A facility missing from Ground counts as level 0.
    /// </summary>
    public static int GetFacilityLevel(FacilityType facilityType)
    {
        var ground = Singleton<UserManager>.Instance.ClubData.Ground;
        if (ground.ContainsKey(facilityType))
            return ground[facilityType];

        return 0;
    }

    /// Use the smallest value of all facilties as the ground levels.
    public static int GetGroundLevel()
    {
        int minLevel = Int32.MaxValue;

        foreach (FacilityType facility in Enum.GetValues(typeof(FacilityType)))
        {
            if (facility == FacilityType.None)
                continue;

            if (HomeGroundConfig.IsFacilityDisabled(facility))
                continue;
            
            int lv = GetFacilityLevel(facility);
            if (lv < minLevel)
                minLevel = lv;
        }

        return minLevel;
    }

    /// <summary>
    /// Compares the ground level, the lowest of all facilities, with the unlock level in this
    /// facility's current-level config.
    /// </summary>
    public static bool IsUpgradeUnlocked(FacilityType facilityType)
    {
        int lv = GetFacilityLevel(facilityType);
        HomeGroundConfig.FacilityModel configModel =
            Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(facilityType, lv);

        HomeGroundConfig.FacilityModel nextConfigModel =
            Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(facilityType, configModel.NextLevel);

        int groundLevel = GetGroundLevel();

        return groundLevel >= configModel.UnlockLevel;
    }
}
