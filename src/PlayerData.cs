/*
 * Holds one player's serialized profile, contract, injury and training state, and derives lineup,
 * position and warning facts for it from the global squad and data singletons. Static comparers,
 * one for each sortable column, sort player lists. SortUserPlayers picks a comparer by button type
 * and either reverses the result or, for condition, re-sorts with a mirrored comparer.
 * SortPosition passes a squad to PositionComparer through a static field that it sets before
 * sorting and clears afterwards. BuyPlayer sends a purchase request and then replaces the cached
 * squad and club data from the response. BuyNewTutorialPlayer builds the tutorial signing flow on
 * top of BuyPlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public Guid ID;
    public string FirstName;
    public string LastName;
    /// <summary>
    /// The setter is private, so the JsonProperty attribute is what lets Newtonsoft fill it during
    /// deserialization; other code changes it through SetCA.
    /// </summary>
    [JsonProperty("CA")]
    public float CA { get; private set; }
    public int Height;
    public int Weight;
    public Aptitude Hand;
    public float Condition;
    public int Morale;
    public int ContractDuration;
    public int Age;
    public int RetireAge;
    public string Nationality;
    [JsonProperty("ShirtNumber")]
    public int ShirtNumber = 0;
    public Dictionary<string, float> Attributes;
    public Dictionary<string, float> BoostList;
    public List<string> Roles;
    public string Role;
    public Guid SpecialityID;

    [JsonProperty("matchPlays")]
    public int MatchPlays;
    /// <summary>
    /// This is only written by deserialization and is exposed read-only through PlayerForm.
    /// </summary>
    [JsonProperty("playerForm")]
    protected string playerForm;
    [JsonProperty("runCounts")]
    public int RunCounts;
    [JsonProperty("wicketCounts")]
    public int WicketCounts;
    public float TrainingFactor;

    /// <summary>
    /// IsPlayerInjured does not read this flag; it uses the injury dates and InjuryID instead.
    /// </summary>
    [Obsolete("Use IsPlayerInjured instead.")]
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
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even neighbour, so 72.5 gives 72 and 73.5 gives 74. The
    /// condition comparers use this rounded value, so two players whose condition rounds to the
    /// same whole number count as equal on condition.
    /// </summary>
    public int ConditionInt { get { return Mathf.RoundToInt(Condition); } }

    /// <summary>
    /// At retirement age this reports one year left, whatever the stored duration is. IsWarning
    /// relies on this value.
    /// </summary>
    public int ContractDurationWithAge
    {
        get
        {
            return Age == RetireAge ? 1 : ContractDuration;
        }
    }
	
    public PlayerStatistics Stats;

    public string PlayerForm
    {
        get { return playerForm; }
    }

    /// <summary>
    /// Reads server time on every call. The result is true when that time falls in the half-open
    /// window [injuryDate, injuryRecoveryDate), or whenever InjuryID is non-zero, even outside the
    /// window.
    /// </summary>
    public bool IsPlayerInjured
    {
        get
        {
            DateTime serverDateTime = DataManager.Instance.ServerTime;
            return (serverDateTime >= injuryDate && serverDateTime < injuryRecoveryDate) || InjuryID != 0;
        }
    }

    /// <summary>
    /// This value is computed from PlayerFame on each read and is excluded from JSON so it is never
    /// stored.
    /// </summary>
    [JsonIgnore]
    public string PlayerFameTitle
    {
        get
        {
            return DataManager.Instance.GetPlayerFameTitle(PlayerFame);
        }
    }

    /// <summary>
    /// Reads and writes the position held in the user's squad, not in any copy. The powerplay or
    /// standard lineup is chosen by the live Squad flag.
    /// </summary>
    public string CurrentLineupPosition
    {
        get
        {
            bool showPowerPlayLineup = GetShowPowerplayLineup();
            return UserManager.Instance.SquadData.GetLineUpPosition(ID, showPowerPlayLineup);
        }
        set
        {
            bool showPowerPlayLineup = GetShowPowerplayLineup();
            UserManager.Instance.SquadData.SetLineupPosition(ID, value, showPowerPlayLineup);
        }
    }

    /// <summary>
    /// Falls back to the standard lineup when no Squad instance exists, so the lineup property also
    /// works outside that screen.
    /// </summary>
    private bool GetShowPowerplayLineup()
    {
        if (Squad.Instance == null)
        {
            return false;
        }
        return Squad.Instance.ShowPowerplayLineup;
    }

    public bool HasSpeciality
    {
        get
        {
            return SpecialityID != System.Guid.Empty;
        }
    }

    public void SetCA(float caValue)
    {
        CA = caValue;
    }

    /// <summary>
    /// FindIndex returns -1 when the player is not among the batters, so this yields 0 for "not
    /// batting" and 1-based positions otherwise.
    /// </summary>
    public int GetBattingOrder()
    {
        return SquadManager.ManipulateSquadData.Batters.FindIndex(item => item == ID) + 1;
    }

    /// <summary>
    /// Returns the numeric value of the player's SquadRole enum in the manipulated squad.
    /// BattingComparer uses it as a fallback key.
    /// </summary>
    public int GetRule()
    {
        var role = SquadManager.ManipulateSquadData.GetLineUp(ID).Role;
        return (int)role;
    }

    /// <summary>
    /// The batter index comes from the given squad, or from the manipulated squad if none is given.
    /// The fallback text always comes from GetPositionText with no argument, which reads the user's
    /// squad.
    /// </summary>
    public string GetBattingOrderOrRule(SquadData squad = null)
    {
        string battingOrder = "-";
        
        if (squad == null)
        {
            squad = SquadManager.ManipulateSquadData;
        }

        var battingOrderIndex = squad.Batters.FindIndex(item => item == ID) + 1;

        if (battingOrderIndex != 0)
        {
            battingOrder = battingOrderIndex.ToString();
        }
        else
        {
            // A player who is not batting shows a position key, or "RES", "SUB" or "Unknown".
            battingOrder = GetPositionText();
        }

        return battingOrder;
    }

    /// <summary>
    /// Gives 0 for the lineup, 1 for substitutes and 2 for everything else. The condition comparers
    /// sort by this before they look at condition.
    /// </summary>
    public int GetRoleRank()
    {
        var role = SquadManager.ManipulateSquadData.GetLineUp(ID).Role;


        if (role == SquadRole.Lineup)
        {
            return 0;
        }

        // Substitute1..Substitute4 are treated as one contiguous range of enum values. Any role
        // outside that range other than Lineup ranks 2.
        if (SquadRole.Substitute1 <= role && role <= SquadRole.Substitute4)
        {
            return 1;
        }

        return 2;
    }

    public string GetPositionText(SquadData squad = null)
    {
        if (squad == null)
        {
            squad = UserManager.Instance.SquadData;
        }
        // Passing false always reads the standard lineup, whatever the powerplay flag is set to.
        var position = squad.GetLineUpPosition(ID, false);

        if (!string.IsNullOrEmpty(position))
        {
            return DataManager.Instance.GetPositionDataByName(position).PositionKey;
        }
        else
        {
            var roleCode = squad.GetLineUp(ID).Role;
            switch (roleCode)
            {
                case SquadRole.Reserve1:
                case SquadRole.Reserve2:
                case SquadRole.Reserve3:
                case SquadRole.Reserve4:
                case SquadRole.Reserve5:
                case SquadRole.Reserve6:
                case SquadRole.Reserve7:
                case SquadRole.Reserve8:
                case SquadRole.Reserve9:
                case SquadRole.Reserve10:
                    return "RES";
                case SquadRole.Substitute1:
                case SquadRole.Substitute2:
                case SquadRole.Substitute3:
                case SquadRole.Substitute4:
                    return "SUB";
                default:
                    return "Unknown";
            }
        }
    }

    public int GetPositionSortOrder(SquadData squad = null)
    {
        // 1 - WK
        // 2 - BWL
        // 3 - BT
        // 4 - IF
        // 5 - OF
        // 6 - SUB1
        // 7 - SUB2
        // 8 - SUB3
        // 9 - SUB4
        // 10 - RES1
        // 11 - RES2
        // 12 - RES3
        // 13 - RES4
        // 14 - RES5
        // 15 - RES6
        // 16 - RES7
        // 17 - RES8
        // 18 - RES9
        // 19 - RES10
        if (squad == null)
        {
            squad = UserManager.Instance.SquadData;
        }
        // A position name that matches none of the five category checks falls through to the role
        // switch below.
        var position = squad.GetLineUpPosition(ID, false);

        if (!string.IsNullOrEmpty(position))
        {
            var positionData = DataManager.Instance.GetPositionDataByName(position);
            if (positionData.IsWicketKeeper())
            {
                return 1;
            }

            if (positionData.IsBowler())
            {
                return 2;
            }

            if (positionData.IsBatter())
            {
                return 3;
            }

            if (positionData.IsInField())
            {
                return 4;
            }

            if (positionData.IsOutField())
            {
                return 5;
            }
        }

        var roleCode = squad.GetLineUp(ID).Role;
        switch (roleCode)
        {
            case SquadRole.Substitute1:
                return 6;
            case SquadRole.Substitute2:
                return 7;
            case SquadRole.Substitute3:
                return 8;
            case SquadRole.Substitute4:
                return 9;
            case SquadRole.Reserve1:
            case SquadRole.Reserve2:
            case SquadRole.Reserve3:
            case SquadRole.Reserve4:
            case SquadRole.Reserve5:
            case SquadRole.Reserve6:
            case SquadRole.Reserve7:
            case SquadRole.Reserve8:
            case SquadRole.Reserve9:
            case SquadRole.Reserve10:
                // This depends on Reserve1 to Reserve10 having consecutive enum values. Reserve1
                // gives 9 + 1 = 10 and Reserve4 gives 9 + 4 = 13.
                return 9 + (roleCode - SquadRole.Reserve1 + 1);
            default:
                // Any other role gets 8, the same value as Substitute3.
                return 8;
        }
    }

    /// <summary>
    /// Looks up position data by the speciality's name. When there is no speciality, or the lookup
    /// returns null, it returns a placeholder with an empty PositionKey instead of null.
    /// </summary>
    public DataManager.PositionData GetSpecialtyDataOld()
    {
        SpecialityData speciality = SpecialityID != System.Guid.Empty ? DataManager.Instance.GetSpecialityByID(SpecialityID) : null;
        if (speciality != null)
        {
            return DataManager.Instance.GetPositionDataByName(speciality.Name);
        }
        else
        {
            return new DataManager.PositionData() { PositionKey = string.Empty };
        }
    }

    /// <summary>
    /// Returns null when SpecialityID is empty; otherwise returns whatever the data manager finds
    /// for that ID.
    /// </summary>
    public SpecialityData GetSpecialtyDataNew()
    {
        if(!HasSpeciality)
        {
            return null;
        }

        return DataManager.Instance.GetSpecialityByID(SpecialityID);
    }

    /// <summary>
    /// Returns the first button whose type matches. On failure it sets the out value to null.
    /// </summary>
    public static bool TryFindButtonType(SortButtonType buttonType, List<SortingButton> list, out SortingButton sortingButton)
    {
        sortingButton = null;
        for(int i = 0; i < list.Count; i++)
        {
            if (list[i].buttontype != buttonType)
            {
                continue;
            }

            sortingButton = list[i];
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts a table into its first-display sort by driving the matching button's own sort switch,
    /// then optionally resets the arrow state of all buttons.
    /// </summary>
    public static void PreSortTable(SortButtonType sortButtonType, List<SortingButton> list, bool resetBlueArrowOnSortButton = true)
    {
        SortingButton sortButton;
        bool foundButtonType = TryFindButtonType(sortButtonType, list, out sortButton);
        if(!foundButtonType)
        {
            Debug.LogWarning("PlayerData: unable to find sortButton type " + sortButton + 
                ". Cannot pre-sort the table when displaying first time.");
            return;
        }

        // Resetting to None first means SwitchSortType always starts from the same state, whatever
        // sort was left on the button before.
        sortButton.sortType = SortType.None;
        sortButton.SwitchSortType();

        if(!resetBlueArrowOnSortButton)
        {
            return;
        }

        // The reset also runs on the button that was just switched.
        for(int i = 0; i < list.Count; i++)
        {
            list[i].ResetToNormal();
        }
    }

    /// <summary>
    /// Comparers differ in direction: market value, wage, contract years, matches, runs, wickets,
    /// fame and fame change put the highest first, while number, age, quality, morale, name,
    /// nationality and token price put the lowest first. A button type with no case leaves the
    /// order unchanged, though the list is still reversed when desending is set.
    /// </summary>
    public static void SortUserPlayers(List<PlayerData> players, SortButtonType sortButtonType, bool desending)
    {
        switch (sortButtonType)
        {
            case SortButtonType.Position:
                players.Sort(PositionComparer);
                break;
            case SortButtonType.Number:
                players.Sort(NumberComparer);
                break;
            case SortButtonType.Name:
                players.Sort(NameComparer);
                break;
            case SortButtonType.Role:
                players.Sort(RoleComparer);
                break;
            case SortButtonType.Speciality:
                players.Sort(SpeciailtyComparer);
                break;
            case SortButtonType.Condition:
                players.Sort(ConditionComparer);
                break;
            case SortButtonType.Age:
                players.Sort(AgeComparer);
                break;
            case SortButtonType.Stat:
                players.Sort(StatComparer);
                break;
            case SortButtonType.Morale:
                players.Sort(MoraleComparer);
                break;
            case SortButtonType.Quality:
                players.Sort(QualityComparer);
                break;
            case SortButtonType.Value:
                players.Sort(MarketValueComparer);
                break;
            case SortButtonType.Wage:
                players.Sort(WageComparer);
                break;
            case SortButtonType.TokenPrice:
                players.Sort(TokenPriceComparer);
                break;
            case SortButtonType.Nationality:
                players.Sort(NationalityComparer);
                break;
            case SortButtonType.Years:
                players.Sort(YearComparer);
                break;
            case SortButtonType.MatchPlayed:
                players.Sort(MatchPlayedComparer);
                break;
            case SortButtonType.Runs:
                players.Sort(RunsComparer);
                break;
            case SortButtonType.WicketKeeper:
                players.Sort(WicketKeeperComparer);
                break;
            case SortButtonType.PlayerFame:
                players.Sort(PlayerFameComparer);
                break;
            case SortButtonType.PlayerFameChanged:
                players.Sort(PlayerFameChangedComparer);
                break;
            case SortButtonType.Batting:
                players.Sort(BattingComparer);
                break;
        }

        if (desending)
        {
            // Reversing would also flip the lineup, substitute and other ranking. The mirrored
            // comparer flips only the condition order and keeps lineup players first.
            if (sortButtonType == SortButtonType.Condition)
            {
                players.Sort(ConditionReverseComparer);
            }
            else
            {
                players.Reverse();
            }
        }
    }

    /// <summary>
    /// Shared state read by PositionComparer. When it is null, each player's position is read from
    /// the user's squad.
    /// </summary>
    private static SquadData tempSquadData = null;

    /// <summary>
    /// The sortButtonType argument is not read; this always sorts by position, against the given
    /// squad.
    /// </summary>
    public static void SortPosition(List<PlayerData> players, SortButtonType sortButtonType, bool desending, SquadData squadData)
    {
        tempSquadData = squadData;
        players.Sort(PositionComparer);
        tempSquadData = null;

        if (desending)
        {
            players.Reverse();
        }
    }

    /// <summary>
    /// Orders by category rank first, then by the length of the position text, then
    /// case-insensitively by that text. So within one rank, a 2-character key sorts before any
    /// 3-character key, whatever its letters.
    /// </summary>
    public static int PositionComparer(PlayerData playerA, PlayerData playerB)
    {
        int positionOrderA = playerA.GetPositionSortOrder(tempSquadData);
        int positionOrderB = playerB.GetPositionSortOrder(tempSquadData);

        if(positionOrderA != positionOrderB)
        {
            return positionOrderA.CompareTo(positionOrderB);
        }

        string positionA = playerA.GetPositionText(tempSquadData);
        string positionB = playerB.GetPositionText(tempSquadData);

        int positionNameLengthA = positionA.Length;
        int positionNameLengthB = positionB.Length;
        if (positionNameLengthA != positionNameLengthB)
        {
            return positionNameLengthA.CompareTo(positionNameLengthB);
        }

        return string.Compare(positionA, positionB, true, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Batters sort by their 1-based order. Non-batters use their SquadRole value instead, so the
    /// two kinds of key share one number range.
    /// </summary>
    public static int BattingComparer(PlayerData playerA, PlayerData playerB)
    {
        var battingOrderA = playerA.GetBattingOrder() > 0 ? playerA.GetBattingOrder() : playerA.GetRule();
        var battingOrderB = playerB.GetBattingOrder() > 0 ? playerB.GetBattingOrder() : playerB.GetRule();
        return battingOrderA.CompareTo(battingOrderB);
    }

    public static int NumberComparer(PlayerData playerA, PlayerData playerB)
    {
        var number1 = playerA.ShirtNumber;
        var number2 = playerB.ShirtNumber;
        return number1.CompareTo(number2);
    }

    /// <summary>
    /// Orders by role rank first, then by rounded condition with the highest first, then by the
    /// text from GetBattingOrderOrRule.
    /// </summary>
    public static int ConditionComparer(PlayerData playerA, PlayerData playerB)
    {
        int roleRankA = playerA.GetRoleRank();
        int roleRankB = playerB.GetRoleRank();
        if (roleRankA != roleRankB)
        {
            return roleRankA.CompareTo(roleRankB);
        }

        int conditionA = playerA.ConditionInt;
        int conditionB = playerB.ConditionInt;
        if (conditionA != conditionB)
        {
            // The operands are swapped here, so that a higher condition comes first within the
            // same role rank.
            return conditionB.CompareTo(conditionA);
        }

        string battingOrderA = playerA.GetBattingOrderOrRule();
        string battingOrderB = playerB.GetBattingOrderOrRule();
        return battingOrderA.CompareTo(battingOrderB);
    }

    /// <summary>
    /// Identical to ConditionComparer except that condition is ascending, so the lowest condition
    /// comes first within each role rank.
    /// </summary>
    public static int ConditionReverseComparer(PlayerData playerA, PlayerData playerB)
    {
        int roleRankA = playerA.GetRoleRank();
        int roleRankB = playerB.GetRoleRank();
        if (roleRankA != roleRankB)
        {
            return roleRankA.CompareTo(roleRankB);
        }

        int conditionA = playerA.ConditionInt;
        int conditionB = playerB.ConditionInt;
        if (conditionA != conditionB)
        {
            return conditionA.CompareTo(conditionB);
        }

        string battingOrderA = playerA.GetBattingOrderOrRule();
        string battingOrderB = playerB.GetBattingOrderOrRule();
        return battingOrderA.CompareTo(battingOrderB);
    }

    /// <summary>
    /// Puts the higher training score first. On a tie, the higher shirt number comes first.
    /// </summary>
    public static int PerformanceComparer(PlayerData playerA, PlayerData playerB)
    {
        var performance1 = Singleton<TrainingManager>.Instance.GetTrainingPerformanceScore(playerA);
        var performance2 = Singleton<TrainingManager>.Instance.GetTrainingPerformanceScore(playerB);
        if (performance1 == performance2)
        {
            return (playerB.ShirtNumber).CompareTo(playerA.ShirtNumber);
        }
        return performance2.CompareTo(performance1);
    }

    public static int NameComparer(PlayerData playerA, PlayerData playerB)
    {
        var playerAName = PlayerUtils.FormatName(playerA.FirstName, playerA.LastName);
        var playerBName = PlayerUtils.FormatName(playerB.FirstName, playerB.LastName);

        return playerAName.CompareTo(playerBName);
    }

    public static int AgeComparer(PlayerData playerA, PlayerData playerB)
    {
        var age1 = playerA.Age;
        var age2 = playerB.Age;

        return age1.CompareTo(age2);
    }

    public static int QualityComparer(PlayerData playerA, PlayerData playerB)
    {
        var caA = playerA.CA;
        var caB = playerB.CA;

        return caA.CompareTo(caB);
    }

    /// <summary>
    /// Orders players by the fixed speciality ranking from GetSpecialtyNumber; a player with no
    /// speciality ranks 6.
    /// </summary>
    public static int SpeciailtyComparer(PlayerData playerA, PlayerData playerB)
    {
        return SpeciailtyComparerNew(playerA, playerB);
    }

    private static int SpeciailtyComparerNew(PlayerData playerA, PlayerData playerB)
    {
        var dataManager = DataManager.Instance;
        string specialtyA = null;
        string specialtyB = null;
        if (playerA.SpecialityID != Guid.Empty)
        {
            var specialityDataA = dataManager.GetSpecialityByID(playerA.SpecialityID);
            specialtyA = specialityDataA.Name;
        }
        if (playerB.SpecialityID != Guid.Empty)
        {
            var specialityDataB = dataManager.GetSpecialityByID(playerB.SpecialityID);
            specialtyB = specialityDataB.Name;
        }
        int specialtyNumberA = GetSpecialtyNumber(specialtyA);
        int specialtyNumberB = GetSpecialtyNumber(specialtyB);

        return specialtyNumberA.CompareTo(specialtyNumberB);
    }

    /// <summary>
    /// Power Batsman through Wicket Keeper map to 0–5, and no speciality maps to 6. An unrecognised
    /// name logs an error and returns -1, which puts it before every known speciality in ascending
    /// order.
    /// </summary>
    public static int GetSpecialtyNumber(string specialty)
    {
        if (string.IsNullOrEmpty(specialty))
        {
            // no specialties get bigger stat, 
            // assume it's the average value of everything else 6
            return 6;
        }

        switch (specialty)
        {
            case "Power Batsman": return 0;
            case "Precision Batsman": return 1;
            case "Fast Bowler": return 2;
            case "Spin Bowler": return 3;
            case "Catcher": return 4;
            case "Wicket Keeper": return 5;
            default:
                {
                    Debug.LogError("PlayerData: cannot GetSpecialtyNumber() unsupported SpecialityString: " + specialty);
                    return -1;
                }
        }
    }

    /// <summary>
    /// Only the single Role string is compared here; the Roles list is not used.
    /// </summary>
    public static int RoleComparer(PlayerData x, PlayerData y)
    {
        return RoleCompareNew(x.Role, y.Role);
    }

    /// <summary>
    /// Orders first by how many roles each player has, then compares roles pairwise until a pair
    /// differs.
    /// </summary>
    private static int OperationRolesCompareOld(PlayerData x, PlayerData y)
    {
        int lengthCompare = x.Roles.Count.CompareTo(y.Roles.Count);
        if (lengthCompare == 0)
        {
            for (int i = 0; lengthCompare == 0 && i < x.Roles.Count; lengthCompare = IndividualRoleCompare(x.Roles[i], y.Roles[i]), i++) ;
            return lengthCompare;
        }
        return lengthCompare;
    }

    /// <summary>
    /// A string other than the three listed keeps the value 0, so it compares equal to "Fielder".
    /// </summary>
    private static int IndividualRoleCompare(string x, string y)
    {
        int xValue = 0, yValue = 0;
        switch (x)
        {
            case "Fielder":
                xValue = 0;
                break;
            case "Batsmen":
                xValue = 1;
                break;
            case "Bowler":
                xValue = 2;
                break;
        }

        switch (y)
        {
            case "Fielder":
                yValue = 0;
                break;
            case "Batsmen":
                yValue = 1;
                break;
            case "Bowler":
                yValue = 2;
                break;
        }

        return xValue.CompareTo(yValue);
    }

    private static int RoleCompareNew(string x, string y)
    {
        int xValue = GetCricketRoleNumberNew(x);
        int yValue = GetCricketRoleNumberNew(y);

        return xValue.CompareTo(yValue);
    }

    /// <summary>
    /// AR, BT and BL map to 0, 1 and 2, and no role maps to 3 so it sorts last. An unrecognised
    /// code logs an error and returns -1, which sorts first.
    /// </summary>
    private static int GetCricketRoleNumberNew(string role)
    {
        if (string.IsNullOrEmpty(role))
        {
            // no roles get bigger role number, no role is the lowest of the sort
            return 3;
        }

        switch (role)
        {
            case "AR": return 0;
            case "BT": return 1;
            case "BL": return 2;
            default:
                {
                    Debug.LogError("PlayerData: cannot GetCricketRoleNumberNew() unsupported role: " + role);
                    return -1;
                }
        }
    }

    public static int MarketValueComparer(PlayerData playerA, PlayerData playerB)
    {
        var value1 = playerA.MarketValue;
        var value2 = playerB.MarketValue;
        return value2.CompareTo(value1);
    }

    public static int WageComparer(PlayerData playerA, PlayerData playerB)
    {
        var wage1 = playerA.Wage;
        var wage2 = playerB.Wage;
        return wage2.CompareTo(wage1);
    }

    /// <summary>
    /// Sorts by token price with the lowest first. Ties are broken by market value, also with the
    /// lowest first, unlike MarketValueComparer.
    /// </summary>
    public static int TokenPriceComparer(PlayerData playerA, PlayerData playerB)
    {
        var price1 = playerA.TokenPrice;
        var price2 = playerB.TokenPrice;
        if (price1 != price2)
        {
            return price1.CompareTo(price2);
        }
        else
        {
            var value1 = playerA.MarketValue;
            var value2 = playerB.MarketValue;
            return value1.CompareTo(value2);
        }
    }

    public static int NationalityComparer(PlayerData playerA, PlayerData playerB)
    {
        var nationality1 = playerA.Nationality;
        var nationality2 = playerB.Nationality;
        return string.Compare(nationality1, nationality2, true, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int YearComparer(PlayerData playerA, PlayerData playerB)
    {
        var contractDuration1 = playerA.ContractDuration;
        var contractDuration2 = playerB.ContractDuration;
        return contractDuration2.CompareTo(contractDuration1);
    }

    /// <summary>
    /// This reads Stats directly, so every player in the list needs a Stats object.
    /// </summary>
    public static int MatchPlayedComparer(PlayerData playerA, PlayerData playerB)
    {
        var matches1 = playerA.Stats.TotalMatchesPlayed;
        var matches2 = playerB.Stats.TotalMatchesPlayed;
        return matches2.CompareTo(matches1);
    }

    public static int RunsComparer(PlayerData playerA, PlayerData playerB)
    {
        var runs1 = playerA.Stats.TotalRuns;
        var runs2 = playerB.Stats.TotalRuns;
        return runs2.CompareTo(runs1);
    }

    public static int WicketKeeperComparer(PlayerData playerA, PlayerData playerB)
    {
        var witketsDowned1 = playerA.Stats.WicketsDowned;
        var witketsDowned2 = playerB.Stats.WicketsDowned;
        return witketsDowned2.CompareTo(witketsDowned1);
    }

    public static int PlayerFameComparer(PlayerData playerA, PlayerData playerB)
    {
        var playerFame1 = playerA.PlayerFame;
        var playerFame2 = playerB.PlayerFame;
        return playerFame2.CompareTo(playerFame1);
    }

    public static int PlayerFameChangedComparer(PlayerData playerA, PlayerData playerB)
    {
        var playerFame1 = playerA.PlayerFameChanged;
        var playerFame2 = playerB.PlayerFameChanged;
        return playerFame2.CompareTo(playerFame1);
    }

    /// <summary>
    /// Sorts ascending by priority, so players needing the most attention come first.
    /// </summary>
    public static int StatComparer(PlayerData playerA, PlayerData playerB)
    {
        int playerAPriority = GetStatPriorityNumber(playerA);
        int playerBPriority = GetStatPriorityNumber(playerB);
        return playerAPriority.CompareTo(playerBPriority);
    }

    /// <summary>
    /// Starts at 10 and subtracts 5 when the player is at retirement age or has one contract year
    /// left, 3 when injured and 2 when condition is at or below the training threshold. For
    /// example, a retiring injured player gets 10 - 5 - 3 = 2, and a player with all three gets 0.
    /// </summary>
    public static int GetStatPriorityNumber(PlayerData playerData)
    {
        int priority = 10;
        if (playerData.Age == playerData.RetireAge || playerData.ContractDuration == 1)
        {
            priority = priority - 5;
        }
        if (playerData.IsPlayerInjured)
        {
            priority = priority - 3;
        }
        if (playerData.Condition <= Singleton<TrainingManager>.Instance.ConditionNeededToTrain)
        {
            priority = priority - 2;
        }
        return priority;
    }

    public static int MoraleComparer(PlayerData playerA, PlayerData playerB)
    {
        return playerA.Morale.CompareTo(playerB.Morale);
    }

    /// <summary>
    /// Gives the same order as PlayerFameComparer, with the highest fame first.
    /// </summary>
    public static int FameComparer(PlayerData playerA, PlayerData playerB)
    {
        return playerB.PlayerFame.CompareTo(playerA.PlayerFame);
    }

    /// <summary>
    /// Requests the purchase for the club's league squad. OnComplete receives the server's success
    /// flag after the cached data has been updated.
    /// </summary>
    public static void BuyPlayer(System.Guid playerID, UnityEngine.Events.UnityAction<bool> OnComplete)
    {
        // Clubs without a league entry send an empty Guid as the squad ID.
        var squadID = UserManager.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League)
                      ? UserManager.Instance.ClubData.Competitives[CompetitiveType.League]
                      : System.Guid.Empty;
        NetworkController.Instance.BuyTransferPlayer(squadID, playerID, UserManager.Instance.ClubData.ID, TutorialManager.Instance.ShowTutorialTransferList, (success, data) =>
        {
            Debug.Log(data);
            var result = NetworkResponseHelper.GetData<bool>(NetworkKeys.success, data);
            if (result)
            {
                // The cached squad is replaced before either branch runs, so OnComplete and the
                // tutorial popup see the new player.
                UserManager.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);

                // The tutorial branch stores the returned tutorial player ID for
                // BuyNewTutorialPlayer to read. It calls OnComplete and returns early, so the
                // shared ending below does not call OnComplete a second time.
                if (TutorialManager.Instance.ShowTutorialTransferList)
                {
                    var newTutorialPlayerID = data[NetworkKeys.buyPlayerTutorialID].ToString();
                    PlayerPrefs.SetString(NetworkKeys.buyPlayerTutorialID, newTutorialPlayerID);
                    OnComplete(true);
                    TutorialManager.Instance.BroadcastFSMEvent("player_signed");
                    TopMenu.Instance.Menu.UpdateNotifications();
                    return;
                }
                else {
                UserManager.Instance.UpdateInAppItemsAmount(data);
                UserManager.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, data);
           
                // Only the badge refresh depends on this check; the achievement update on the next
                // line runs either way.
                if (ClubFameBadgeManager.Instance != null)
                  ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
                   AchievementManager.Instance.UpdateAchievements(data);
                }
            }

            // Also runs on failure, so notifications refresh whether or not the purchase
            // succeeded.
            TopMenu.Instance.Menu.UpdateNotifications();
            if (OnComplete != null)
            {
                OnComplete(result);
            }
        });
    }

    /// <summary>
    /// Buys a fixed tutorial player, then shows the signing popup for the player ID that BuyPlayer
    /// stored. onComplete runs in every path, after the loader is hidden.
    /// </summary>
    public static void BuyNewTutorialPlayer(UnityEngine.Events.UnityAction<bool> onComplete)
    {
        var newTutorialPlayerID = Guid.Parse("0a88ae4b-edb0-45cc-af81-54099ff38f91");
        // The loader stays visible until the purchase callback hides it in one of its two paths.
        LoaderPopup.Show();

        BuyPlayer(newTutorialPlayerID, success =>
        {
            // The ID comes from PlayerPrefs, written by the tutorial branch of BuyPlayer, not from
            // the fixed ID passed in. If that key was never written, the loader is hidden and
            // onComplete is called without showing the popup.
            var tutorialPlayerIDString = PlayerPrefs.GetString(NetworkKeys.buyPlayerTutorialID);
            Guid tutorialPlayerID;
            if (!Guid.TryParse(tutorialPlayerIDString, out tutorialPlayerID))
            {
                LoaderPopup.Hide();
                if (onComplete != null)
                {
                    onComplete(success);
                }
                return;
            }
            var playerData = UserManager.Instance.SquadData.GetPlayerData(tutorialPlayerID);

            LoaderPopup.Hide();
            // The popup is spawned by name and cast, so the prefab registered under that name has
            // to be a PlayerSignedPopup.
            var popup = (PlayerSignedPopup)UIManager.inst.SpawnPopup("PlayerSignedPopup");
            popup.SetPlayerData(playerData);
            popup.SetAutoCloseAndPlayerButtonInteractable(3f, false);
            LocalNotificationManager.Instance.SchedulePlayerContractExpire();
            AnalyticManager.Instance.SignPlayer(playerData);

            if (onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    /// <summary>
    /// Compares only the fields listed here; CA, attributes, stats and prices are not checked.
    /// Condition is compared as an exact float, and both injury states are evaluated against the
    /// current server time.
    /// </summary>
    public bool IsDetailDataChanged(PlayerData newPlayerData)
    {
        return newPlayerData.IsTrainingRole != this.IsTrainingRole ||
               newPlayerData.IsTrainingSpeciality != this.IsTrainingSpeciality ||
               newPlayerData.ShirtNumber != this.ShirtNumber ||
               newPlayerData.FirstName != this.FirstName ||
               newPlayerData.LastName != this.LastName ||
               newPlayerData.Nationality != this.Nationality ||
               newPlayerData.Condition != this.Condition ||
               newPlayerData.Morale != this.Morale ||
               newPlayerData.IsPlayerInjured != this.IsPlayerInjured ||
               newPlayerData.ContractDuration != this.ContractDuration;
    }

    public bool IsWicketKeeper()
    {
        return SquadManager.ManipulateSquadData.WicketKeepers.Contains(ID);
    }

    /// <summary>
    /// The bound is inclusive: a condition of 30 counts as exhausted, and 30.5 does not.
    /// </summary>
    public bool IsPlayerExhaust()
    {
        return Condition <= 30;
    }

    /// <summary>
    /// True when two or fewer contract years remain, one year earlier than IsWarning.
    /// </summary>
    public bool IsPreWaning()
    {
        return ContractDuration <= 2;
    }

    /// <summary>
    /// True at one year or less, or at retirement age. For example, a player with three years left
    /// who has reached RetireAge is still flagged.
    /// </summary>
    public bool IsWarning()
    {
        return (ContractDurationWithAge <= 1 || ContractDuration <= 1);
    }
}
