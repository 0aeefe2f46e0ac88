/*
 * Carries a player's display data: identity, club, overall and per-area ratings for attack,
 * defense and physical, injury window, contract and prices. Its injury check uses only the date
 * window, so it can differ from the check in PlayerData.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerViewData
{
    public Guid ID;
    public string FirstName;
    public string LastName;
    public string ClubName;
    public int Age;
    public string Nationality;
    public int CAStar;
    public float CAScore;
    public float CARating;
    public Guid Speciality;
    [Obsolete("Use IsPlayerInjured instead.")]
    public bool IsInjured;
    /// <summary>
    /// Server time must fall in [injuryDate, injuryRecoveryDate). Neither IsInjured nor injuryDay
    /// affects the result.
    /// </summary>
    public bool IsPlayerInjured
    {
        get
        {
            DateTime serverDateTime = DataManager.Instance.ServerTime;
            return (serverDateTime >= injuryDate && serverDateTime < injuryRecoveryDate);
        }
    }

    public DateTime injuryDate;
    public DateTime injuryRecoveryDate;
    public int injuryDay;
    public string injuryName;
    public int Morale;
    public int Condition;
    public float Batting;
    public float Dexterity;
    public float DecisionMaking;
    public float Anticipation;
    public float BattingCreativity;
    public float AttackCAScore;
    public float AttackCARating;
    public float Bowling;
    public float Catching;
    public float Diving;
    public float BowlCreativity;
    public float Throwing;
    public float DefenseCAScore;
    public float DefenseCARating;
    public float Strength;
    public float Speed;
    public float Stamina;
    public float Reaction;
    public float Communication;
    public float PhysicalCAScore;
    public float PhysicalCARating;
    /// <summary>
    /// Starts as an empty list, so it is never null when JSON leaves it out.
    /// </summary>
    public List<string> Roles = new List<string>();
    public int ContractDuration;

    public decimal MarketValue;
    public decimal Wage;
    public decimal SaleNow;

    public PlayerStatistics Stats;
}
