using System;

/// <summary>
/// Live TV right option
/// Determine how much it'll cost for each of the 4 broadcasting options
/// And which of the 4 range of cost you fall into
/// </summary>
[Serializable]
public enum TVRightOption
{
    /// <summary>
    /// None is 0, ahead of the four options the summary counts.
    /// </summary>
    None,
    Stability,
    Dedication,
    Gamble,
    Quick
}
