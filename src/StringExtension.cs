using System;
using System.Text;

public static class StringExtension
{
    /// <summary>
    /// Spaces out the words of a camel-case name: "BattingCreativity" gives "Batting Creativity".
    /// </summary>
    public static string ConvertCamelCase(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        StringBuilder builder = new StringBuilder(text.Length + 8);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (i > 0 && char.IsUpper(c) && (char.IsLower(text[i - 1]) || char.IsDigit(text[i - 1])))
                builder.Append(' ');
            builder.Append(c);
        }
        return builder.ToString();
    }

    /// <summary>
    /// The enum member named by the text, ignoring case and surrounding spaces; the enum's default
    /// (its None) when the text names none.
    /// </summary>
    public static T ToEnum<T>(this string text) where T : struct
    {
        T value;
        if (!string.IsNullOrEmpty(text) && Enum.TryParse(text.Trim(), true, out value))
            return value;
        return default(T);
    }
}
