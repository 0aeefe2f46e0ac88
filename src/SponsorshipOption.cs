using System;

/// <summary>
/// Club sponsorship options
/// Determine how much and how often player will receive sponsorship money on a win
/// </summary>
[Serializable]
public enum SponsorshipOption
{
    /// <summary>
    /// None is 0. The schedules follow from the longest interval to the shortest.
    /// </summary>
    None,
    Seasonal,
    Biweekly,
    Weekly,
    Daily
}
