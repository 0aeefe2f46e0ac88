/*
 * Snake_case keys for the same six kinds as CompetitiveType. Page reuses the texts "league",
 * "champion_league" and "cup".
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class MatchType
{
    public const string League = "league";
    public const string ChampionLeague = "champion_league";
    public const string Cup = "cup";
    public const string SuperLeague = "super_league";
    public const string Friendly = "friendly_match";
    public const string Associate = "associate_match";
}
