using System.Collections.Generic;
using UnityEngine;

public static class QualityUtil
{
    /// <summary>
    /// Each name must be a key in the dictionary passed to AttributeGrouping.
    /// </summary>
    public static readonly List<string> BattingGroup = new List<string>
    {
        "Batting",
        "Dexterity",
        "DecisionMaking",
        "Anticipation",
        "BattingCreativity"
    };

    public static readonly List<string> FieldingGroup =  new List<string>
    {
        "Catching",
        "Diving",
        "Throwing",
        "Bowling",
        "BowlCreativity"
    };
    
    public static readonly List<string> PhysicalGroup = new List<string>
    {
        "Strength",
        "Speed",
        "Stamina",
        "Reaction",
        "Communication"
    };

    public static float GetStatPercentPerGroup(float statValue)
    {
        // Each group is scaled against a third of BaseCAValue. Example: base 300, stat 100, club
        // level 1 -> 100 * 50 / 100 = 50. At level 3 with an increase of 10 per level -> 50 - 20 =
        // 30.
        return statValue * 50 / (DataManager.Instance.BaseCAValue / 3f) -
               (UserManager.Instance.ClubData.ClubLevel - 1) * DataManager.Instance.QualityStarPercentIncreasePerLevel;
    }

    public static float GetQualityPercent(float CAValue)
    {
        // Converts a percent into a fraction, e.g. 50 -> 0.5.
        return GetCAPercentValue(CAValue) / 100f;
    }
    
    /// <summary>
    /// Calculate the CA's Percent with respect to the Star level.
    /// </summary>
    /// <param name="caValue"> CA value of the evaluatee</param>
    /// <returns> The CA percent</returns>
    public static float GetCAPercentValue(float caValue)
    {
        // Returns 0 when club data or the data manager is missing; GetStarFromCA then gives 1
        // star.
        if(UserManager.Instance.ClubData == null || DataManager.Instance == null)
        {
            Debug.LogError("DataManager.Instance.BaseCAValue || UserManager.Instance.ClubData.ClubLevel == null || DataManager.Instance.QualityStarPercentIncreasePerLevel == null");
            return 0;
        }

        // Example: base 300, CA 300, club level 1 -> 50. Each club level above 1 subtracts
        // QualityStarPercentIncreasePerLevel, so the same CA rates lower at higher levels.
        return caValue * 50 / (DataManager.Instance.BaseCAValue) -
            (UserManager.Instance.ClubData.ClubLevel - 1) * DataManager.Instance.QualityStarPercentIncreasePerLevel;
    }
    
    public static float GetCAFromPercent(float percent)
    {
        // Inverse of GetCAPercentValue: the level offset is added back before scaling. Example:
        // level 1, 50 percent, base 300 -> 300. There is no null guard here.
        return ((UserManager.Instance.ClubData.ClubLevel - 1) * DataManager.Instance.QualityStarPercentIncreasePerLevel + percent) *
               (DataManager.Instance.BaseCAValue) / 50;
    }
    
    public static int GetStarFromCA(float CA)
    {
        var element = GetQualityPercent(CA);
        
        // One star per 0.2 of the fraction. The +0.01 pushes values sitting on a boundary up a
        // star, e.g. 0.5 -> 0.51 / 0.2 = 2.55 -> 3 stars, 1.0 -> 5.05 -> 6 stars.
        var StarFromCa = Mathf.CeilToInt((element + 0.01f) / 0.2f);

        // Zero or negative percents give 1 star; 9 stars needs a fraction of about 1.59 or more.
        return Mathf.Clamp(StarFromCa, 1, 9);
    }
    

    /// <summary>
    ///  在原始屬性：Batting, Catching,Dexterity, Diving, Throwing, Bowling, Reaction, Strength, Speed, Stamina基礎之上加入新屬性：
    ///  Batting Quality,  Dexterity Quality, Batting Creativity Quality,   Decision Making Quality , Anticipation Quality,
    ///  Bowling Quality , Catching Quality,  Diving Quality , Throwing Quality , Bowl Creativity Quality,
    ///  Strength Quality, Stamina Quality, Speed Quality, Communication Quality
    /// </summary>
    /// <param name="attributeList">Store the original attribute</param>
    /// <param name="batting">batting group</param>
    /// <param name="fielding">fielding group</param>
    /// <param name="physical">physical group</param>
    public static void AttributeGrouping(Dictionary<string, float> attributeList, out float batting, out float fielding, out float physical)
    {
        // Each total restarts at 0. Every group name must be a dictionary key or the indexer
        // throws KeyNotFoundException. Extra keys are ignored.
        batting = 0;
        foreach (var quality in BattingGroup)
        {
            batting += attributeList[quality];
        }

        fielding = 0;
        foreach (var quality in FieldingGroup)
        {
            fielding += attributeList[quality];
        }

        physical = 0;
        foreach (var quality in PhysicalGroup)
        {
            physical += attributeList[quality];
        }


    }
}
