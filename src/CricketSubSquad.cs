/*
 * String names for the three sub-squad lists; SubSqaudTypes lists the same three as enum members,
 * with different spellings.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class CricketSubSquad
{
    public const string BATTING_LIST = "BattingList";
    public const string BOWLER_LIST = "BowlerList";
    public const string WICKET_KEEPER_LIST = "WicketKeeperList";
}
