using System;
using System.Globalization;

public static class FloatExtension
{
    /// <summary>
    /// A thousand or more in thousands with one decimal at most ("12.5K"), less as a whole number.
    /// </summary>
    public static string FormatNumberToKilo(this float value)
    {
        if (Math.Abs(value) < 1000f)
            return Math.Round(value).ToString("0", CultureInfo.InvariantCulture);
        return (value / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
    }

    /// <summary>
    /// A fraction as a percent with one decimal: 0.655 gives "65.5%".
    /// </summary>
    public static string FormatPercent1Point(this float fraction)
    {
        return (fraction * 100f).ToString("0.0", CultureInfo.InvariantCulture) + "%";
    }

    /// <summary>
    /// A fraction as a whole percent: 0.655 gives "66%".
    /// </summary>
    public static string FormatRoundedPercent(this float fraction)
    {
        return Math.Round(fraction * 100f, MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture) + "%";
    }
}
