/*
 * String keys for the fifteen player attributes, arranged under section comments, plus two integer
 * counts. The keys are plain const text, so they can be compared directly with attribute names
 * held as strings.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class CricketAttribute
{
    //Batting
    public const string BATTING = "Batting";
    public const string DEXTERITY = "Dexterity";
    public const string DECISION_MAKING = "DecisionMaking";
    public const string ANTICIPATION = "Anticipation";
    public const string BATTING_CREATIVITY = "BattingCreativity";

    //Fielding
    public const string CATCHING = "Catching";
    public const string DIVING = "Diving";
    public const string THROWING = "Throwing";

    //Bowling
    public const string BOWLING = "Bowling";
    public const string BOWL_CREATIVITY = "BowlCreativity";

    //Physical
    public const string STRENGTH = "Strength";
    public const string SPEED = "Speed";
    public const string STAMINA = "Stamina";
    public const string REACTION = "Reaction";

    //Mental
    public const string COMMUNICATION = "Communication";

    /// <summary>
    /// Equals the fifteen attribute keys declared above; update it whenever a key is added or
    /// removed.
    /// </summary>
    public const int COUNT = 15;
    public const int GROUP_COUNT = 3;
}
