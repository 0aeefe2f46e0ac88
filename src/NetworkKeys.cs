/*
 * Holds the string keys that name fields in network responses and stored data, plus a mapping from
 * CupMatchType to a key string. The fields are static readonly rather than const, so their values
 * are read at run time instead of being copied into calling code. A key is matched by its value,
 * not by the field name, so editing a value changes what gets looked up everywhere the field is
 * used.
 */
using System;
using UnityEngine;

public class NetworkKeys
{
    /// <summary>
    /// Each value is the exact text of the key, including its capitalisation; renaming a field is
    /// harmless, but changing the quoted text changes the match.
    /// </summary>
    public static readonly String squadData = "CricketSquadData";
    public static readonly String clubData = "ClubData";
    public static readonly String userData = "UserData";
    public static readonly String giftItem = "GiftItem";
    public static readonly String promoterData = "PromoterData";
    public static readonly String unlockedAchievement = "UnlockedAchievement";
    public static readonly String achievementProgress = "AchievementProgress";
    public static readonly String emblemParts = "EmblemParts";
    public static readonly String premiumEmblems = "PremiumEmblems";
    public static readonly String jerseyParts = "JerseyParts";
    public static readonly String premiumJerseys = "PremiumJerseys";
    public static readonly String dailyReward = "DailyReward";
    public static readonly String facilityReward = "FacilityReward";
    public static readonly String squadConfig = "SquadConfig";
    public static readonly String faceBookLoginReward = "FacebookLoginReward";
    public static readonly String ownClub = "OwnClub";
    public static readonly String opponentClub = "OpponentClub";
    public static readonly String managerFame = "ManagerFame";
    public static readonly String squadFame = "SquadFame";
    public static readonly String leaderboardList = "LeaderboardList";
	public static readonly String financialData = "FinancialData";

	/// <summary>
	/// Blank lines split the keys into blocks; the blocks have no effect on behaviour and only
	/// group related names together.
	/// </summary>
	public static readonly String gameConfig = "GameConfig";
	public static readonly String positionData = "PositionData";
	public static readonly String tacticData = "TacticData";
	public static readonly String specialityData = "SpecialityData";
	public static readonly String baseCA = "BaseCA";
	public static readonly String qualityStarPercentIncreasePerLevel = "QualityStarPercentIncreasePerLevel";
	public static readonly String liveMatchConfig = "LiveMatchConfig";
	public static readonly String inAppItemData = "InAppItemData";
	public static readonly String trainingConfig = "TrainingConfig";
	public static readonly String tvRightsConfig = "TVRightsConfig";
	public static readonly String sponsorshipDetails = "SponsorshipDetails";
	public static readonly String achievementDetails = "AchievementDetails";
	public static readonly String groundConfig = "GroundConfig";
	public static readonly String baseMoneyPerLeagueLevel = "BaseMoneyPerLeagueLevel";
	public static readonly String winBonusModifier = "WinBonusModifier";
	public static readonly String clubFameConfig = "ClubFameConfig";
	public static readonly String promoterConfig = "PromoterConfig";

	public static readonly String trainingResult = "TrainingResult";
	public static readonly String drillResult = "DrillResult";
	public static readonly String playerResult = "PlayerResult";
	public static readonly String totalExpGained = "TotalExpGained";
	public static readonly String trainingBonus = "TrainingBonus";
	public static readonly String cricketPlayerList = "CricketPlayerList";
	public static readonly String squad = "Squad";
	public static readonly String transferPlayers = "TransferPlayers";
	public static readonly String soldPlayers = "SoldPlayers";
	public static readonly String leagueData = "LeagueData";
	public static readonly String tvRights = "TVRights";
	/// <summary>
	/// These two values, "Success" and "Data", are generic field names, so they can appear in more
	/// than one kind of response.
	/// </summary>
	public static readonly String success = "Success";
	public static readonly String data = "Data";
    public static readonly String setActiveEmblem = "SetActiveEmblem";
    public static readonly String tokenLeft = "TokenLeft";
    public static readonly String setActiveJersey = "SetActiveJersey";
    public static readonly String claimedSuccess = "ClaimedSuccess";

    public static readonly String facilityDoneDate = "FacilityDoneDate";
    /// <summary>
    /// The field name and its value are spelled the same way here; the quoted value is what a
    /// lookup compares against.
    /// </summary>
    public static readonly String stadiumCapacility = "StadiumCapacility";
    public static readonly String signedOption = "SignedOption";
    public static readonly String endDate = "EndDate";
    public static readonly String currentInAppItem = "CurrentInAppItem";
    public static readonly String cricketPlayerData = "CricketPlayerData";

	// Matching
    public static readonly string matchDataList = "MatchDataList";
    public static readonly string matchReportData = "MatchReportData";
    public static readonly string matchRewardData = "MatchRewardData";
	public static readonly string isNewMatchReport = "IsNewMatchReport";

	// Buy Player
	public static readonly string buyPlayerTutorialID = "BuyPlayerTutorialID";

	// Match
	public static readonly string matchResultData = "MatchResultData";
	public static readonly string leaderboard = "Leaderboard";

    public static readonly string matchRecord = "MatchRecord";
    public static readonly string matchData = "MatchData";

    // Cup Match
    public static readonly string cupMatchResultData = "CupMatchResultData";
    public static readonly string cupMatchReportData = "CupMatchReportData";
    public static readonly string cupMatchingData = "CupMatchingData";
    public static readonly string cupData = "CupData";
    public static readonly string feed = "Feed";
    public static readonly string dailyCupRewardData = "DailyCupRewardData";

    // Unclaimed Rewards
    public static readonly string unClaimedRewards = "UnClaimedRewards";

    //Server Time Stamp
    public static readonly string serverTime = "ServerTime";

    // HomePage Match Preview
    public static readonly string homePageMatchPreviewData = "HomePageMatchPreviewData";

    /// <summary>
    /// Returns a fixed key for each of the three cup durations, for example CupMatchType.TwoHours
    /// gives "cup_2h". Callers that build a lookup or a name from the result must handle null,
    /// which this method returns for any other value.
    /// </summary>
    public static string GetCupMatchTypeKey(CupMatchType cupMatchType)
    {
        switch (cupMatchType)
        {
            case CupMatchType.OneHour:          return "cup_1h";
            case CupMatchType.TwoHours:         return "cup_2h";
            case CupMatchType.FourHours:        return "cup_4h";
            // The default branch catches every value outside the three cases, including integers
            // cast to the enum, and logs an error before returning null.
            default:
                Debug.LogError("NetworkKeys: undetermined CupMatchType: " + cupMatchType);
                return null;
        }
    }
}
