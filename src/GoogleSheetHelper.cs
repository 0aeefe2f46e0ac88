using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Created specifically around API endpoint format,
/// however it can be modified to some other format given the models are defined.
/// </summary>
public static class GoogleSheetHelper
{

    /// <summary>
    /// Shared static buffers make splitting non-reentrant; concurrent calls from several threads
    /// would mix cells.
    /// </summary>
    private static List<char> tempCharList = new List<char>();
    private static List<string> tempStringList = new List<string>();

    /// <summary>
    /// Only CRLF and CR are separators, so LF-only text stays one line; the "\r\n" entry must come
    /// first so a CRLF is not split into two lines.
    /// </summary>
    private static string[] splitLineStrings = { "\r\n", "\r" };

    #region Splitting helper

    /// <summary>
    /// Hint for developers: Each line as a `string[]` will be called as `cellLine`, which is the cell in a line.
    /// Developer can then infer that a list of `cellLine` will create a table.
    /// </summary>
    public static string[] SplitLines(string text)
    {
        return text.Split(splitLineStrings, System.StringSplitOptions.None);
    }

    /// <summary>
    /// Splits one CSV line into cells; quotes only matter at a cell's start, inner quotes are kept
    /// as-is, and an empty line yields no cells.
    /// </summary>
    public static void SplitFields(string line, out string[] result)
    {
        int startIndex = 0;
        char[] chars = line.ToCharArray();
        var state = SplitState.FindStart;

        const char DOUBLE_QUOTE = '\"';
        const char COMMA = ',';

        int charactersCount = chars.Length;
        int charactersCountIndexReference = charactersCount - 1;

        while (startIndex < charactersCount)
        {
            if (state == SplitState.FindStart)
            {
                // The last character of the line is reached.
                if (startIndex == charactersCountIndexReference)
                {
                    // If it is a COMMA, the last cell is an empty string.
                    if (chars[startIndex] == COMMA)
                    {
                        // A trailing comma closes the pending cell, then the following close adds
                        // an empty final cell; e.g. "a," gives "a" and "".
                        CloseReadingStream();
                    }
                    // Else, it is the last character which is not a COMMA, then just consume it
                    else
                    {
                        tempCharList.Add(chars[startIndex]);
                    }

                    // Always close, because currently must be the last character,
                    CloseReadingStream();
                }
                // Else, not the last character, but anyways the first character.
                else
                {
                    // If is DOUBLE_QUOTE, the string will initiate with a double quote comma
                    if (chars[startIndex] == DOUBLE_QUOTE)
                    {
                        // The opening quote itself is not stored in the cell.
                        state = SplitState.FindEndWithDoubleQuoteComma;
                    }
                    // Not double quote, but comma: an empty cell.
                    else if (chars[startIndex] == COMMA)
                    {
                        CloseReadingStream();
                    }
                    // The starting is not double quote nor comma, its just character, then just consume it.
                    else
                    {
                        tempCharList.Add(chars[startIndex]);
                        state = SplitState.FindEndWithComma;
                    }
                }
                ++startIndex;
            }
            else if (state == SplitState.FindEndWithDoubleQuoteComma)
            {
                // Sneak forward.
                int next = startIndex + 1;

                // The beginning double quote will always have an ending double quote followed by a comma or the line end.
                if (chars[startIndex] == DOUBLE_QUOTE)
                {
                    // Either "", or "Value"
                    if (startIndex == charactersCountIndexReference || chars[next] == COMMA)
                    {
                        CloseReadingStream();
                        // Skip the double quote comma for next cell/cellLine's processing.
                        startIndex += 2;
                        state = SplitState.FindStart;

                        continue;
                    }
                }

                // End reached without an ending double quote.
                if (startIndex == charactersCountIndexReference)
                {
                    // Consume the last character.
                    tempCharList.Add(chars[startIndex]);

                    CloseReadingStream();

                    state = SplitState.FindStart;
                    startIndex++;
                }
                // Either its normal character, or a double quote inside the value.
                else
                {
                    tempCharList.Add(chars[startIndex]);
                    startIndex++;
                }
            }
            else if (state == SplitState.FindEndWithComma)
            {
                // The cell ends at a comma or at the end of the line (a.k.a last cell/cell line).
                if (chars[startIndex] == COMMA || startIndex == charactersCountIndexReference)
                {
                    // If this is the last cell/cellLine, consume its last character.
                    if(startIndex == charactersCountIndexReference)
                    {
                        // A trailing comma closes the pending cell, then the following close adds an empty final cell.
                        if (chars[startIndex] == COMMA)
                        {
                            CloseReadingStream();
                        }
                        else
                        {
                            tempCharList.Add(chars[startIndex]);
                        }
                    }

                    CloseReadingStream();

                    state = SplitState.FindStart;
                    startIndex++;
                }
                else
                {
                    tempCharList.Add(chars[startIndex]);
                    startIndex++;
                    continue;
                }
            }
        }

        result = tempStringList.ToArray();
        tempStringList.Clear();
    }

    /// <summary>
    /// An empty cell returns early; the character buffer is already empty there, so nothing leaks
    /// into the next cell.
    /// </summary>
    private static void CloseReadingStream()
    {
        // Always make sure to close reading stream, and enter the next cell of its processing.

        // Being empty is always possible, considering how the Google Spread Sheet gets converted to CSV.
        if (tempCharList.Count == 0)
        {
            tempStringList.Add(string.Empty);
            return;
        }

        char[] chars = tempCharList.ToArray();
        string str = new string(chars);
        tempStringList.Add(str);
        tempCharList.Clear();
    }
    #endregion Splitting helper

    #region Processing helper
    /// <summary>
    /// Returns false for empty input or when no line gave cells; blank lines are skipped, so row
    /// indexes in the result need not match line numbers in the text.
    /// </summary>
    public static bool TryParseGoogleSheet(string csvText, out List<string[]> cellLineList)
    {
        cellLineList = new List<string[]>();
        if (string.IsNullOrEmpty(csvText))
        {
            Debug.LogWarning("GoogleSheetHelper: csvText is null or empty.");
            return false;
        }

        string[] lines = SplitLines(csvText);
        if (lines == null || lines.Length == 0)
        {
            Debug.LogWarning("GoogleSheetHelper: lines are empty or has zero length.");
            return false;
        }

        for (int i = 0; i < lines.Length; i++)
        {
            SplitFields(lines[i], out var cellsLine);
            if (cellsLine.Length == 0)
            {
                Debug.LogWarning("GoogleSheetHelper: there is an empty line in the data or unable to split fields. This line will be skipped. It cannot be processed.");
                continue;
            }

            cellLineList.Add(cellsLine);
        }

        if (cellLineList.Count == 0)
        {
            Debug.LogWarning("GoogleSheetHelper: the headers are missing. At least the header should not be missing.");
            return false;
        }

        return true;

    }

    /// <summary>
    /// Maps each known header to its first and last column, first occurrence winning; e.g.
    /// "Support" at index 2 with 3 columns gives 2 to 4. Unknown and empty headers are ignored.
    /// </summary>
    public static bool TryCreateHeaderIndexLookup(string[] headerCellsLine, Dictionary<string, HeaderDefinition> headerDefinitions, out Dictionary<string, Args<int, int>> indexLookup)
    {
        indexLookup = new Dictionary<string, Args<int, int>>();

        for (int i = 0; i < headerCellsLine.Length; i++)
        {
            var header = headerCellsLine[i];

            // Skip empty values.
            if (string.IsNullOrEmpty(header))
            {
                continue;
            }

            // If header exist in definitions, then add to lookup.
            if (!headerDefinitions.TryGetValue(header, out var headerDefinition))
            {
                Debug.LogWarning("GoogleSheetHelper: there is a cell text value: " + header + " which does not exist in the header definitions lookup while creating header index. The value will be ignored.");
                continue;
            }

            if (indexLookup.TryGetValue(header, out var _))
            {
                Debug.LogWarning("GoogleSheetHelper: redundant cell text while creating header index, value: " + header + " at index: " + i + ". The value will be ignored.");
                continue;
            }

            var args = new Args<int, int>(i, i + (headerDefinition.columnCount - 1));
            indexLookup.Add(header, args);
        }

        if (indexLookup.Count == 0)
        {
            Debug.LogWarning("GoogleSheetHelper: created header index lookup has zero count. How can there be no header value?");
            return false;
        }
        return true;
    }

    public static Dictionary<string, HeaderDefinition> GetBundleVersionHeaderDefinitions()
    {
        Dictionary<string, HeaderDefinition> headerDefinitions = new Dictionary<string, HeaderDefinition>();
        HeaderDefinition bundleVersionHeaderDefinition = new HeaderDefinition(BundleVersionHeader.support, 1);

        // The support header spans three columns; the others span one.
        bundleVersionHeaderDefinition.columnCount = 3;
        headerDefinitions.Add(BundleVersionHeader.support, bundleVersionHeaderDefinition);

        bundleVersionHeaderDefinition = new HeaderDefinition(BundleVersionHeader.platform, 1);
        headerDefinitions.Add(BundleVersionHeader.platform, bundleVersionHeaderDefinition);

        bundleVersionHeaderDefinition = new HeaderDefinition(BundleVersionHeader.version, 1);
        headerDefinitions.Add(BundleVersionHeader.version, bundleVersionHeaderDefinition);

        foreach (var bundleNameKey in BundleVersionHeader.bundleNameKeys)
        {
            bundleVersionHeaderDefinition = new HeaderDefinition(bundleNameKey, 1);
            headerDefinitions.Add(bundleVersionHeaderDefinition.headerKeyword, bundleVersionHeaderDefinition);
        }
        
        return headerDefinitions;
    }

    public static Dictionary<string, HeaderDefinition> GetBundleSettingsHeaderDefinitions()
    {
        Dictionary<string, HeaderDefinition> headerDefinitions = new Dictionary<string, HeaderDefinition>();

        foreach (var bundleSettingsKey in BundleSettingsHeader.settingKeys)
        {
            var bundleSettingsHeaderDefinition = new HeaderDefinition(bundleSettingsKey, 1);
            headerDefinitions.Add(bundleSettingsHeaderDefinition.headerKeyword, bundleSettingsHeaderDefinition);
        }

        return headerDefinitions;
    }


    #endregion Processing helper

    #region HeaderKeywords
    public class BundleVersionHeader
    {
        public static string support = "Support";
        public static string platform = "Platform";
        public static string version = "Version";
        public static string manifest = "build";
        public static string scene = "scene";
        public static string uiPrefab = "ui_prefabs";
        public static string uiAnim = "ui_anims";
        public static string uiSprites = "ui_sprites";
        public static string grounds = "grounds";
        public static string items = "items";
        public static string sounds = "sounds";
        public static string sceneLoading = "scene_loading";
        public static string loading = "loading";

        /// <summary>
        /// Adding a bundle name here also makes it a recognised header and a valid name for
        /// ContainsBundleNames.
        /// </summary>
        public static string[] bundleNameKeys = new string[]
        {
            manifest, scene, uiPrefab, uiAnim, uiSprites, grounds, items, sounds, sceneLoading, loading
        };

        public static bool ContainsBundleNames(string toCheck)
        {
            for (int i = 0; i < bundleNameKeys.Length; i++)
            {
                if (bundleNameKeys[i] == toCheck)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class BundleSettingsHeader
    {
        public static string platform = "Platform";
        public static string bundleName = "BundleName";
        public static string manifest = "Manifest";
        public static string productionUrl = "ProductionUrl";
        public static string stagingUrl = "StagingUrl";
        public static string developmentUrl = "DevelopmentUrl";

        /// <summary>
        /// Manifest is not a settings key, so a "Manifest" column is ignored as unknown.
        /// </summary>
        public static string[] settingKeys = new string[]
        {
            platform, bundleName, productionUrl, stagingUrl, developmentUrl
        };
    }

    #endregion HeaderKeywords

    public struct HeaderDefinition
    {
        public string headerKeyword;
        public int columnCount;

        public HeaderDefinition(string headerKeyword, int columnCount = 1)
        {
            this.headerKeyword = headerKeyword;
            this.columnCount = columnCount;
        }
    }

    private enum SplitState
    {
        FindStart,
        FindEndWithDoubleQuoteComma,
        FindEndWithComma,
    }

}
