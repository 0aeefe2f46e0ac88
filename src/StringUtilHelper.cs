using System.Text;

public static class StringUtilHelper
{
    public static string TrimStringIfTooLong(string inputString, int trimStringIfExceed)
    {
        return TrimStringIfTooLong(inputString, trimStringIfExceed, defaultPostfixTrimmedString);
    }

    public static string TrimStringIfTooLong(string inputString, int trimStringIfExceed, string postfixTrimmedString)
    {
        // Strings up to the limit pass unchanged. A longer one is cut, e.g. 13 chars with limit
        // 12 -> 9 chars + "..." = 12 chars.
        if(inputString.Length <= trimStringIfExceed)
        {
            return inputString;
        }

        int lengthToTrim = GetTrimStringLength(trimStringIfExceed, postfixTrimmedString);
        return inputString.Substring(0, lengthToTrim) + postfixTrimmedString;
    }

    public static int GetTrimStringLength(int trimStringIfExceed, string postfixTrimmedString)
    {
        // The limit must be at least the postfix length. A negative result makes Substring throw.
        return trimStringIfExceed - postfixTrimmedString.Length;
    }

    public static string RemoveSpecialCharacters(string str)
    {
        // numChar only serves to drop spaces before the first kept character.
        int numChar = 0;
        bool lastCharIsSpace = false;
        StringBuilder sb = new StringBuilder();
        char c;

        // Only ASCII digits, ASCII letters and single spaces survive, so accented letters are
        // dropped. Example: "  Hello,  World!" -> "Hello World". A single trailing space can
        // remain, e.g. "Hi !" -> "Hi ".
        foreach (char currentChar in str)
        {
            c = currentChar;
            // keeps all numbers
            if ((c >= '0' && c <= '9') ||
                                // all alphabets (uppercase and lowercase)
                                (c >= 'A' && c <= 'Z') ||
                                (c >= 'a' && c <= 'z'))
            {
                sb.Append(c);
                numChar++;
                lastCharIsSpace = false;
            }
                // keeps space between alphbets/numbers, this also skips and removes multiple adjacent spaces
            else if ((c == ' ') && (numChar > 0) && (lastCharIsSpace == false))
            {
                sb.Append(c);
                numChar++;
                lastCharIsSpace = true;
            }

        }

        return sb.ToString();
    }

    /// <summary>
    /// Public and mutable; it is the postfix for every two-argument TrimStringIfTooLong call.
    /// </summary>
    public static string defaultPostfixTrimmedString = "...";
}
