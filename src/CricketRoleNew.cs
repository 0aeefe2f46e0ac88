/*
 * Two-letter role codes; AR, BT and BL match the member names of the ROLES enum.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class CricketRoleNew
{
    public const string ALLROUNDER = "AR";
    public const string BATSMEN = "BT";
    public const string BOWLER = "BL";
}
