/// <summary>
/// Eleven lineup slots; SquadRole starts its substitutes at 12.
/// </summary>
public static class FieldPositions
{
    public const int MaxLineup = 11;
}
