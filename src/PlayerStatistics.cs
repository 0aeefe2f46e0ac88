/*
 * Player statistics that keep Runs and MatchesPlayed separate from TotalRuns and
 * TotalMatchesPlayed; Form is stored as text.
 */
using System;

[Serializable]
public struct PlayerStatistics
{
    public int MVPs;
    public int MatchesPlayed;
    public int Runs;
    public int Centuries;
    public int WicketsDowned;
    public float StrikeRate;
    public float EconomyRate;
    public string Form;

    public int TotalRuns;
    public int TotalMatchesPlayed;
}
