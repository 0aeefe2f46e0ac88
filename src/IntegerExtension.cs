using System;
using System.Globalization;

public static class IntegerExtension
{
    /// <summary>
    /// Money as shown in the game: a million or more in millions with two decimals ("1.25M"), less
    /// with thousands separators ("950,000"). With zero the decimals keep their trailing zeros
    /// ("2.50M", for columns that line up); without, they are dropped ("2.5M", "2M").
    /// </summary>
    public static string FormatNumberToMillions(this decimal value, bool zero = true)
    {
        if (Math.Abs(value) < 1000000m)
            return value.ToString("#,0", CultureInfo.InvariantCulture);

        return (value / 1000000m).ToString(zero ? "#,0.00" : "#,0.##", CultureInfo.InvariantCulture) + "M";
    }
}
