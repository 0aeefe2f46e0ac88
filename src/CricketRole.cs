/*
 * Full-word role names Fielder, Batsmen and Bowler; CricketRoleNew holds the short codes instead.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class CricketRole
{
    public const string FIELDER = "Fielder";
    public const string BATSMEN = "Batsmen";
    public const string BOWLER = "Bowler";
}
