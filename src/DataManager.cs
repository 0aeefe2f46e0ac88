/*
 * A singleton store for game configuration and lookups. Assigning TacticData builds name-to-GUID
 * maps, which Tactics, TacticOptions and their reverse views then read. SetServerTime records the
 * offset between server time and device UTC, and ServerTime and TimeUntilEndOfDay apply that
 * offset to the device clock. Fame and reward helpers read the config objects held in public
 * fields, and the nested types describe the shapes of those objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Display-name constants for player specialities.
/// </summary>
public class SpecialityString {

    public const string PowerBatsman = "Power Batsman";
    public const string PrecisionBatsman = "Precision Batsman";
    public const string FastBowler = "Fast Bowler";
    public const string SpinBowler = "Spin Bowler";
    public const string Catcher = "Catcher";
    public const string WicketKeeper = "Wicket Keeper";

}

public class DataManager : Singleton<DataManager> {
    
    public const bool isNewMatchEngine = true;
    
    #region Properties

    /// <summary>
    /// Write-only setter. It stores the data, then rebuilds both maps from scratch. Dictionary.Add
    /// throws on a repeated tactic name or option key; in that case _tacticData is already replaced
    /// but _tacticMapping keeps its previous maps.
    /// </summary>
    public TacticData TacticData {
        set {
            Dictionary<string, Guid> tacticMapping = new Dictionary<string, Guid>();
            Dictionary<string, Guid> tacticOptionMapping = new Dictionary<string, Guid>();

            _tacticData = value;

            foreach (var tacticGroup in _tacticData.Groups) {
                foreach (var tactic in tacticGroup.Tactics) {
                    tacticMapping.Add(tactic.Name, tactic.ID);
                    foreach (var tacticOption in tactic.Options) {
                        // Option keys come from TacticHelper and combine the tactic name with the
                        // option name.
                        string tacticOptionName = TacticHelper.GetTacticOptionName(tactic.Name, tacticOption.Name);
                        tacticOptionMapping.Add(tacticOptionName, tacticOption.ID);
                    }
                }
            }
            _tacticMapping = new TacticMapping(tacticMapping, tacticOptionMapping);
        }
    }

    private List<NewTacticData> newTacticData;

    public List<NewTacticData> NewTacticData {
        get {
            return newTacticData;
        }
        set {
            newTacticData = value;
        }
    }

    /// <summary>
    /// Returns null until TacticData has been assigned, because _tacticMapping starts as a default
    /// struct.
    /// </summary>
    public Dictionary<string, Guid> Tactics => _tacticMapping.Tactics;

    public Dictionary<string, Guid> TacticOptions => _tacticMapping.TacticOptions;

    /// <summary>
    /// Builds a new dictionary on every access. ToDictionary throws if two names share a GUID.
    /// </summary>
    public Dictionary<Guid, string> TacticsReverse => Tactics.ToDictionary(item => item.Value, item => item.Key);

    public Dictionary<Guid, string> TacticsOptionsReverse => TacticOptions.ToDictionary(item => item.Value, item => item.Key);

    public List<SpecialityData> SpecialityData;

    /// <summary>
    /// Linear search that returns the first match, or null when nothing matches.
    /// </summary>
    public SpecialityData GetSpecialityByID(Guid id) {
        foreach (var item in SpecialityData) {
            if (item.ID == id) {
                return item;
            }
        }
        return null;
    }

    public SpecialityData GetSpecialityByName(string name) {
        foreach (var item in SpecialityData) {
            if (item.Name == name) {
                return item;
            }
        }
        return null;
    }

    public void SetBaseCAValue(float value) {
        _baseCAValue = value;
    }

    public float BaseCAValue {
        get { return _baseCAValue; }
    }

    public int QualityStarPercentIncreasePerLevel { get; set; }

    /// <summary>
    /// Tries an exact name match first and falls back to a prefix match. Example: with no position
    /// named exactly "Mid", "Mid" returns the first position whose name starts with it. An empty
    /// name matches the first position through the prefix pass. With no match, the result has null
    /// Name and PositionKey.
    /// </summary>
    public PositionData GetPositionDataByName(string name) {
        foreach (var position in Positions) {
            if (position.Name == name) {
                return position;
            }
        }
        foreach (var position in Positions) {
            if (position.Name.StartsWith(name)) {
                return position;
            }
        }
        return default(PositionData);
    }

    #endregion

    #region Inner Classes/Structs

    [Serializable]
    private struct TacticMapping {
        /// <summary>
        /// Tactic name to GUID.
        /// </summary>
        public readonly Dictionary<string, Guid> Tactics;
        /// <summary>
        /// Option key from TacticHelper to GUID.
        /// </summary>
        public readonly Dictionary<string, Guid> TacticOptions;

        public TacticMapping(Dictionary<string, Guid> tactics, Dictionary<string, Guid> tacticOptions) {
            Tactics = tactics;
            TacticOptions = tacticOptions;
        }
    }

    [Serializable]
    public struct PositionData {
        public string Name;
        public string PositionKey;

        public bool IsInField() {
            // Only the first character of the key decides in-field ('I') versus out-field ('O').
            return PositionKey != null && PositionKey[0] == 'I';
        }

        public bool IsOutField() {
            return PositionKey != null && PositionKey[0] == 'O';
        }

        public bool IsWicketKeeper() {
            return PositionKey != null && PositionKey == "WK";
        }

        public bool IsBatter() {
            // Batter keys start with "BM"; bowler keys start with "BR" or "BL".
            return PositionKey != null && PositionKey.StartsWith("BM");
        }

        public bool IsBowler() {
            return PositionKey != null && (PositionKey.StartsWith("BR") || PositionKey.StartsWith("BL"));
        }
    }

    [Serializable]
    public class TournamentRewardData {
        public int Place;
        public int TokenPrice;
        public decimal CashPrice;
    }

    [Serializable]
    public struct LiveMatchConfig {
        public int MatchDurationInMinute;
        public int TutorialMatchDurationInMinute;
        public int TotalBallToShow;
        public int DisableRequestBeforeMatchStartInMinute;

        /// <summary>
        /// Example: 20 minutes gives 1200 seconds.
        /// </summary>
        public int MatchDurationInSeconds => MatchDurationInMinute * 60;

        public int TutorialMatchDurationInSeconds => TutorialMatchDurationInMinute * 60;

        public int DisableRequestBeforeMatchStartInSeconds => DisableRequestBeforeMatchStartInMinute * 60;

    }

    public enum InAppItemType {
        HealthPack,
        MoralePack,
        Cash,
        RestPack
    }

    [Serializable]
    public struct InAppPackage {
        public InAppItemType ItemType;
        public string PackageName;
        public int Amount;
        public int Cost;
    }

    [Serializable]
    public struct InAppItemConfig {
        public double BaseCashPerLevel;
        public Dictionary<string, InAppPackage> InAppItemPackage;

        public int RestPackEffect;

        /// <summary>
        /// The JSON names differ from the field names, so the attributes map "RestCircleEffect" and
        /// "RestPackUsedPerCircle".
        /// </summary>
        [JsonProperty("RestCircleEffect")]
        public int RestCycleEffect;

        [JsonProperty("RestPackUsedPerCircle")]
        public int RestPackUsedPerCycle;

        /// <summary>
        /// Zero days needs no packs. An exact Day match returns its pack count. Any other day count
        /// returns the largest count in the table, or 0 for an empty table. Example: entries {1
        /// day: 1}, {3 days: 2} and 2 days give 2.
        /// </summary>
        public int GetRequiredHealthPackForInjury(int days) {
            if (days == 0) return 0;
            foreach (var item in HealthPackEffectValue) {
                if (item.Day == days) {
                    return item.HealthPackUsed;
                }
            }
            int max = 0;
            foreach (var item in HealthPackEffectValue) {
                if (max < item.HealthPackUsed) {
                    max = item.HealthPackUsed;
                }
            }
            return max;
        }

        /// <summary>
        /// Largest Day in the table, or 0 when the table is empty.
        /// </summary>
        public int MaxInjuryDays {
            get {
                int max = 0;
                foreach (var item in HealthPackEffectValue) {
                    if (max < item.Day) {
                        max = item.Day;
                    }
                }
                return max;
            }
        }

        public List<HealthPackEffect> HealthPackEffectValue;

        /// <summary>
        /// Among entries whose Effect covers moraleToRecover, returns the smallest pack count; 0
        /// means no entry covers it. A zero count counts as unset and is replaced by the next
        /// eligible value. Example: {Effect 10: 1}, {Effect 30: 2}: recovering 20 gives 2, 5 gives
        /// 1, 40 gives 0.
        /// </summary>
        public int GetRequiredMoralePackToRecover(int moraleToRecover) {
            int packToUse = 0;
            foreach (var item in MoralePackEffectValue) {
                if (item.Effect < moraleToRecover) continue;
                if (packToUse <= 0) {
                    packToUse = item.MoralePackUsed;
                } else {
                    packToUse = Mathf.Min(packToUse, item.MoralePackUsed);
                }
            }
            return packToUse;
        }

        public int MaxMoralePackRequired {
            get {
                int max = 0;
                foreach (var item in MoralePackEffectValue) {
                    if (max < item.MoralePackUsed) {
                        max = item.MoralePackUsed;
                    }
                }
                return max;
            }
        }

        public List<MoralePackEffect> MoralePackEffectValue;

    }

    [Serializable]
    public struct HealthPackEffect {
        public int Day;
        public int HealthPackUsed;
    }

    [Serializable]
    public struct MoralePackEffect {
        public int Effect;
        public int MoralePackUsed;
    }

    [Serializable]
    public struct GameConfig {

        public int MaxPlayerInSquad;
        public int MinPlayerInSquad;

        public int TokenCostForChangePlayerDetail;
        public int TokenCostForChangeClubDetail;
        public int TokenCostForChangeMatchTime;
        public int TokenCostForChangeStadiumDetail;

        public DateTime ServerTime;

    }

    [Serializable]
    public class SponsorshipData {

        public Dictionary<int, string> SponsorshipName;
        public Dictionary<int, int> LeadDay;
        public Dictionary<int, decimal> Money;
        public Dictionary<int, int> UnlockLv;
        public bool isLock;

    }

    [Serializable]
    public struct TrainingConfig {
        public int MaximumRole;
        public int MaximumSpeciality;
        public int MinimumTrainPerDay;
    }

    [Serializable]
    public struct TVRightsConfig {
        public int TokenForUnregister;

        public Dictionary<string, int> Stability;
        public Dictionary<string, int> Dedication;
        public Dictionary<string, int> Gamble;
        public Dictionary<string, int> Quick;
    }

    [Serializable]
    public struct Range {
        public int Lower;
        public int Upper;
    }

    [Serializable]
    public class AchievementData {
        public int ID;
        public string Name;
        public string Description;
        public int Reward;
        public int GooglePlayXP;
        public AchievementType Type;
        public int Target;
        public bool Track;
    }

    [Serializable]
    public class ClubFameConfig {

        public int NumberPlayerForCalculateClubFame;
        public int FameAddForManagerLogin;
        public int FameAddForManagerWatchLiveMatch;
        public int FameAddForClubWin;
        public int FameAddForChanpionOfLeague;
        public int FameAddForWorldwidePlayerSold;
        public int FameAddForWorldwidePlayerRetired;
        public int FameAddForSuperstarPlayerSold;
        public int FameAddForSuperstarPlayerRetired;
        public Dictionary<string, Range> ClubTier;
        public Dictionary<string, int> SquadFame;
        public Dictionary<string, Range> PlayerFameRange;

    }

    public class PromoterConfig {

        public Dictionary<int, Range> SlotAvailable;
        public Dictionary<string, PromotionCost> Price;

        public struct PromotionCost {
            public int Token;
            public int MultiplyCashBy;
        }

    }

    public class SquadConfig {

        public int TotalLineupPlayer;
        public int TotalSubstitution;
        public int MaxRegularOutField;
        public int MaxPowerPlayOutField;
        public int DefaultBestPlayerInSquad;
        public int MinPlayerFame;
        public int MaxPlayerFame;
        public int MinBestPlayerFame;
        public int MaxBestPlayerFame;
        public int ConditionAddForPeriod;
        public int ConditionRegain;

    }

    #endregion

    #region Local variables

    /// <summary>
    /// Filled only by the TacticData setter.
    /// </summary>
    private TacticMapping _tacticMapping;

    [SerializeField]
    private TacticData _tacticData;

    [SerializeField]
    private List<SpecialityData> _specialityData;

    [SerializeField]
    private float _baseCAValue;

    public List<PositionData> Positions;

    public DailyRewardData DailyRewardData;

    public GameConfig GameSettings;

    public LiveMatchConfig LiveMatchSettings;

    /// <summary>
    /// Last server time, in UTC, as given to SetServerTime.
    /// </summary>
    private DateTime lastServerTimeStamp;

    /// <summary>
    /// Server time minus device UTC at the moment of the last sync.
    /// </summary>
    private TimeSpan serverTimeDiff;

    public DateTime ServerTime {
        get {
            // Device UTC shifted by the stored offset. It equals plain device UTC until
            // SetServerTime runs.
            return DateTime.UtcNow + serverTimeDiff;
        }
    }

    public TimeSpan TimeUntilEndOfDay {
        get {
            // One minute past the midnight that follows the day of the last sync. Example: sync at
            // 22:30 and ServerTime 23:00 give 1h01m. The value turns negative once that moment
            // passes without a new sync.
            DateTime endOfDay = lastServerTimeStamp.AddDays(1).Date.AddMinutes(1);
            return endOfDay - ServerTime;
        }
    }

    public void SetServerTime(DateTime newTime) {
        Debug.Log("set server time : " + newTime);
        // A DateTime with Unspecified kind is treated as local time by ToUniversalTime.
        lastServerTimeStamp = newTime.ToUniversalTime();
        serverTimeDiff = lastServerTimeStamp - DateTime.UtcNow;
    }

    public InAppItemConfig InAppItemSettings;

    public TrainingConfig TrainingSettings;

    public TVRightsConfig TVRightsSettings;

    public SponsorshipData SponsorshipDetails;

    public List<AchievementData> Achievements;

    public HomeGroundConfig GroundConfig;

    public Dictionary<int, double> BaseMoneyPerLeagueLevel;

    public double WinBonusModifier;

    public decimal GetWinBonusValue(int winBonusLevel) {
        // The base money comes from the current club level. The indexer throws if that level is
        // missing. Example: base 1000, modifier 0.1 and level 3 give 300.
        return (decimal)(BaseMoneyPerLeagueLevel[Singleton<UserManager>.Instance.ClubData.ClubLevel] * WinBonusModifier * winBonusLevel);
    }

    public ClubFameConfig ClubFameSettings;
    /// <summary>
    /// Returns the key of the first range, in dictionary order, that contains clubFame, or null if
    /// none does. Range is a struct, so widening a negative Upper to int.MaxValue changes only the
    /// local copy. Example: Lower 1000, Upper -1 and fame 5000 give that tier.
    /// </summary>
    public string GetClubTier(long clubFame) {
        foreach (KeyValuePair<string, Range> tier in ClubFameSettings.ClubTier) {
            var range = tier.Value;
            if (range.Upper < 0) range.Upper = int.MaxValue;
            if (clubFame >= range.Lower && clubFame <= range.Upper) {
                return tier.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Same range search as GetClubTier, applied to the player fame ranges.
    /// </summary>
    public string GetPlayerFameTitle(int playerFame) {
        foreach (KeyValuePair<string, Range> fameRange in ClubFameSettings.PlayerFameRange) {
            var range = fameRange.Value;
            if (range.Upper < 0) range.Upper = int.MaxValue;
            if (playerFame >= range.Lower && playerFame <= range.Upper) {
                return fameRange.Key;
            }
        }

        return null;
    }

    public PromoterConfig PromoterSettings;

    public Dictionary<string, DateTime> FacilityReward;

    public SquadConfig SquadSettings;

    #endregion

}
