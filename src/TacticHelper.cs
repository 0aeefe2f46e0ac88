/*
 * Builds a tactic option name by joining tactic and option with "_"; for example, "Attack" and
 * "High" give "Attack_High".
 */
using UnityEngine;

public static class TacticHelper
{
    public const string StrForCreatingTacticOption = "_";
    public static string GetTacticOptionName(string tacticName, string optionName)
    {
        return tacticName + StrForCreatingTacticOption + optionName; 
    }
}
