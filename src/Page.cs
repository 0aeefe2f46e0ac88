/*
 * Lower-case page keys as string constants. League, ChampionLeague and Cup use the same text as
 * the matching MatchType keys, so one string can stand for either a page or a match kind.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class Page
{
    public const string Home = "home";
    public const string Squad = "squad";
    public const string Training = "training";
    public const string Transfer = "transfer";
    /// <summary>
    /// The value is singular "fixture", although the constant's name is plural.
    /// </summary>
    public const string Fixtures = "fixture";
    public const string League = "league";
    public const string ChampionLeague = "champion_league";
    public const string Cup = "cup";
    /// <summary>
    /// The value is singular "association", although the constant's name is plural.
    /// </summary>
    public const string Associations = "association";
    public const string Club = "club";
    public const string Manager = "manager";
    public const string Finance = "finance";
    public const string Ground = "ground";
    /// <summary>
    /// Multi-word page keys use snake_case, like MatchType's values.
    /// </summary>
    public const string ClubShop = "club_shop";
    public const string Live = "live";
    public const string Option = "option";
    public const string Help = "help";
}
