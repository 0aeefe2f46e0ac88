using System;

/// <summary>
/// Daily reward from login and win
/// </summary>
[Serializable]
public struct DailyReward
{
    /// <summary>
    /// Amount is a double, so it can hold a fractional amount.
    /// </summary>
    public string Reward;
    public double Amount;
}
