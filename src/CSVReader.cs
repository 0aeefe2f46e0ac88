using System.Collections.Generic;

/// <summary>
/// Reads CSV text into a grid through GoogleSheetHelper's cell splitter.
/// </summary>
public static class CSVReader
{
    /// <summary>
    /// The grid is [column, row], as wide as the longest row; cells a shorter row lacks are null.
    /// Rows end in CRLF, CR or LF, blank rows are skipped, and a cell in double quotes may hold commas.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText)
    {
        // GoogleSheetHelper ends rows at CRLF and CR only, so a bare LF becomes CR first.
        string text = (csvText ?? string.Empty).Replace("\r\n", "\r").Replace('\n', '\r').TrimEnd('\r');

        List<string[]> rows;
        if (!GoogleSheetHelper.TryParseGoogleSheet(text, out rows))
            return new string[0, 0];

        int width = 0;
        foreach (string[] row in rows)
        {
            if (row.Length > width)
                width = row.Length;
        }

        string[,] grid = new string[width, rows.Count];
        for (int y = 0; y < rows.Count; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
            {
                grid[x, y] = rows[y][x];
            }
        }
        return grid;
    }
}
