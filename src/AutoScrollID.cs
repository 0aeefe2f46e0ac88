/// <summary>
/// Integer keys 0 to 3 that identify scroll areas; keep them distinct.
/// </summary>
public static class AutoScrollID
{
    public const int TablePage = 0;
    public const int LineupField = 1;
    public const int BatterList = 2;
    public const int Reserves = 3;
}
