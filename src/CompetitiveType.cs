/// <summary>
/// Competition kinds numbered 0 to 5 by order; League is the default.
/// </summary>
public enum CompetitiveType
{
    League,
    ChampionLeague,
    SuperLeague,
    Cup,
    Associate,
    Friendly
}
