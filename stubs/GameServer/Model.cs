// Stand-in game server: the game's data as the server keeps it and sends it. Field names, JSON
// names and enum names follow the client classes that deserialize them (UserData, ClubData,
// SquadData, PlayerData, MatchData and the rest in src/).
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public enum CompetitiveType { League, ChampionLeague, SuperLeague, Cup, Associate, Friendly }
    public enum SquadRole { Lineup = 0, Substitute1 = 12, Substitute2, Substitute3, Substitute4, Reserve1, Reserve2, Reserve3, Reserve4, Reserve5, Reserve6, Reserve7, Reserve8, Reserve9, Reserve10 }
    public enum Aptitude { Left, Right, Either }
    public enum AchievementStatus { Locked, Unlocked, Notified }
    public enum AchievementType { None, Winner, Trainer, Scout, Champion, Entertainer, Showstopper, Architect, FullHouse, Prepared, TopForm, Domination, Defender, Unstoppable, StreakBuster, Responsible, Tycoon, Undefeated, Aggressive, FlyAway, Destroyer, ArmyOfTwo, Agency, Hero, Competitive, WorldFamous, Monumental }
    public enum TVRightOption { None, Stability, Dedication, Gamble, Quick }
    public enum SponsorshipOption { None, Seasonal, Biweekly, Weekly, Daily }
    public enum FacilityType { None, Stadium, Field, Broadcasting, TrainingCentre, ClubUtilities, HealthCare, Therapy, Youth, ParkingLot, AdministrationOffice }
    public enum MatchResult { WinNormal, WinTie, WinBye, Draw, Lose }
    public enum CupRewardType { SmallDailyReward, BigDailyReward }

    public class UserData
    {
        public Guid ID;
        [JsonPropertyName("nationality")] public string Nationality;
        public int Managerlevel = 1;
        [JsonPropertyName("dateCreated")] public DateTime JoinDate;
        public string TutorialCheckPoint;
        public bool BindFBID;
        public bool IsClaimFbLoginReward;
        public decimal money;
        public int goldCoin;
        public int healthPacks;
        public int moralePacks;
        public int recoveryPacks;
        public Dictionary<int, AchievementStatus> Achievements = new Dictionary<int, AchievementStatus>();
        public Dictionary<int, int> ActiveAchievementSticker = new Dictionary<int, int>();
        public Dictionary<int, int> AchievementProgressData = new Dictionary<int, int>();
    }

    public class ClubJerseyData
    {
        public string ID;
        public string[] JerseyParts = new string[0];
        public int TokenPrice;
        public string TeamPrimaryColor;
        public string TeamSecondaryColer;
        public bool IsPremium;
        public int Owned = 1;
        public int FameToUnlock;
        public string Name;
    }

    public class ClubEmblemData
    {
        public string ID;
        public string[] EmblemParts = new string[0];
        public int TokenPrice;
        public bool IsPremium;
        public int Owned = 1;
        public int FameToUnlock;
        public string Name;
    }

    public class TVRightModel
    {
        public DateTime StartDate;
        public DateTime LastClaimedDate;
        public int ActivePeriod;
        public TVRightOption Option;
    }

    public class GiftItemData
    {
        public Dictionary<Guid, ClubJerseyData> JerseyGift = new Dictionary<Guid, ClubJerseyData>();
        public Dictionary<Guid, ClubEmblemData> EmblemGift = new Dictionary<Guid, ClubEmblemData>();
    }

    public class TournamentRewardData
    {
        public int Place;
        public int TokenPrice;
        public decimal CashPrice;
    }

    public class PromoterPlayer
    {
        public Guid PlayerID;
        public int OriginalFame;
    }

    public class PromoterModel
    {
        public bool Working;
        public DateTime PromoterStartDate;
        public DateTime PromoterEndDate;
        public List<PromoterPlayer> Players = new List<PromoterPlayer>();
    }

    public class DailyCupReward
    {
        public Guid id;
        public CupRewardType RewardType;
        public DateTime ValidDate;
        public int CurrentWin;
        public int WinsNeeded;
        public int Tokens;
        public int EnergyCards;
        public int MoraleCards;
        public int HealthCards;
        public int Cash;
    }

    public class UnclaimedCupReward
    {
        public Guid RewardId;
        public DateTime AddedTime;
        public DateTime ClaimTime;
        public string CupName;
        public int Place;
        public int Cash;
        public int Tokens;
        public int EnergyCards;
        public int HealthCards;
        public int MoraleCards;
    }

    public class ClubData
    {
        public Guid ID;
        public string Name;
        [JsonPropertyName("Stadium")] public string StadiumName;
        public string City;
        [JsonPropertyName("Level")] public int ClubLevel = 1;
        public Guid LeagueID;
        public int StadiumCapacity;
        [JsonPropertyName("NationISO")] public string Country;
        public string ManagerName;
        public DateTime FoundedDate;
        public string FanClub;
        [JsonPropertyName("CompetitiveIDs")] public Dictionary<CompetitiveType, Guid> Competitives = new Dictionary<CompetitiveType, Guid>();
        public Dictionary<string, ClubJerseyData> Jerseys = new Dictionary<string, ClubJerseyData>();
        public Dictionary<string, ClubEmblemData> Emblems = new Dictionary<string, ClubEmblemData>();
        public string ActiveJersey;
        public string ActiveEmblemID;
        public bool ClaimedCustomJersey;
        public bool ClaimedCustomEmblem;
        public TVRightModel TVRights = new TVRightModel();
        public SponsorshipOption SponsorshipSigned;
        public DateTime SponsorshipEndDate;
        public GiftItemData GiftItem = new GiftItemData();
        public TournamentRewardData TournamentReward = new TournamentRewardData();
        public bool ShowTournamentRewardDone = true;
        public PromoterModel Promoter = new PromoterModel();
        public List<string> FreeEmblem = new List<string>();
        public List<string> FreeJersey = new List<string>();
        public int CupDailyWin;
        public long LastUnlockedFame;
        public long WorldRanking;
        public Dictionary<FacilityType, int> Ground = new Dictionary<FacilityType, int>();
        public FacilityType CurrentFacilityUpgrade;
        public DateTime FacilityUpgradeDoneDate;
        public List<DailyCupReward> DailyCupRewardData = new List<DailyCupReward>();
        public List<UnclaimedCupReward> UnclaimedRewards = new List<UnclaimedCupReward>();
        public Dictionary<CompetitiveType, int> TicketPrice = new Dictionary<CompetitiveType, int>();
        public Dictionary<CompetitiveType, int> WinBonus = new Dictionary<CompetitiveType, int>();
    }

    public class PlayerStatistics
    {
        public int MVPs;
        public int MatchesPlayed;
        public int Runs;
        public int Centuries;
        public int WicketsDowned;
        public float StrikeRate;
        public float EconomyRate;
        public string Form = "";
        public int TotalRuns;
        public int TotalMatchesPlayed;
    }

    public class PlayerData
    {
        public Guid ID;
        public string FirstName;
        public string LastName;
        public float CA;
        public int Height;
        public int Weight;
        public Aptitude Hand;
        public float Condition = 100;
        public int Morale = 80;
        public int ContractDuration;
        public int Age;
        public int RetireAge = 36;
        public string Nationality;
        public int ShirtNumber;
        public Dictionary<string, float> Attributes = new Dictionary<string, float>();
        public Dictionary<string, float> BoostList = new Dictionary<string, float>();
        public List<string> Roles = new List<string>();
        public string Role;
        public Guid SpecialityID;
        [JsonPropertyName("matchPlays")] public int MatchPlays;
        [JsonPropertyName("playerForm")] public string PlayerForm = "";
        [JsonPropertyName("runCounts")] public int RunCounts;
        [JsonPropertyName("wicketCounts")] public int WicketCounts;
        public float TrainingFactor = 1;
        public bool IsInjured;
        public int InjuryID;
        public DateTime injuryDate;
        public DateTime injuryRecoveryDate;
        public bool IsTrainingRole;
        public int RoleTrainingProgress;
        public string CurrentRoleTraining;
        public bool IsTrainingSpeciality;
        public int SpecialityTrainingProgress;
        public Guid CurrentSpecialityTraining;
        public decimal ContractRenewCost;
        public decimal MarketValue;
        public decimal SellingPrice;
        public decimal Wage;
        public int TokenPrice;
        public int RecoveryRemain;
        public int PlayerFame;
        public int PlayerFameChanged;
        public PlayerStatistics Stats = new PlayerStatistics();
    }

    public class UnitLineUp
    {
        public Guid PlayerID;
        public SquadRole Role;
        public string RegularLineUp;
        public string PowerPlayLineUp;
    }

    public class SquadData
    {
        public Guid ID;
        public Dictionary<Guid, Guid> Tactics = new Dictionary<Guid, Guid>();
        public Dictionary<Guid, string> NewTactics = new Dictionary<Guid, string>();
        public List<PlayerData> Players = new List<PlayerData>();
        public List<UnitLineUp> LineUp = new List<UnitLineUp>();
        public List<Guid> Batters = new List<Guid>();
        public List<Guid> Bolwers = new List<Guid>();
        public List<Guid> WicketKeepers = new List<Guid>();
        public int TrainingCount;
        public bool TrainingRewardReadyToClaimed;
        public float TotalCAForLineup;
        public float TotalCAForAllPlayers;
        public float AverageCAForLineup;
        public float AverageCAForAllPlayers;
        public float CAScore;
        public int CAStar;
        public long ManagerFame;
        public long SquadFame;
        public DateTime LastUpdatedCondition;
        public TimeSpan NextUpdatedCondition;
    }

    public class ClubInfoData
    {
        [JsonPropertyName("ClubID")] public Guid ID;
        public string Name;
        public ClubEmblemData EmblemData;
    }

    /// <summary>One scheduled match; its wire form is the client's MatchData.</summary>
    public class MatchData
    {
        public CompetitiveType LeagueType;
        [JsonPropertyName("MatchID")] public Guid ID;
        public ClubInfoData HomeClub;
        public ClubInfoData AwayClub;
        public Guid FirstBatsTeam;
        public bool MatchDone;
        public int SeasonDay;
        public DateTime Time;
        public DateTime UTCTime;
        public int HomeScore;
        public int AwayScore;
        [JsonIgnore] public int HomeWickets;
        [JsonIgnore] public int AwayWickets;
        [JsonIgnore] public bool ReportSeen;
        [JsonIgnore] public Guid CupID;
    }

    /// <summary>A club in the world: the player's own or a computer-run one.</summary>
    public class Team
    {
        public UserData User;
        public ClubData Club;
        public SquadData Squad;
        public bool IsHuman;
    }
}
