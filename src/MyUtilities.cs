/*
 * Reading of small data files from Resources.
 */
using UnityEngine;

public static class MyUtilities
{
    /// <summary>
    /// Reads a table of whole numbers from the text asset at path: one row a line, columns parted
    /// by commas, tabs or spaces. Each row fills the first `columns` cells of its line; blank lines
    /// are skipped and a missing or unreadable cell stays 0. A missing file logs an error and
    /// gives an empty table.
    /// </summary>
    public static int[,] ParseFile(string path, int columns)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            WelrinorLog.Error("MyUtilities.ParseFile: no file at Resources/" + path);
            return new int[0, columns];
        }

        System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>();
        foreach (string line in asset.text.Split('\n'))
        {
            if (line.Trim().Length > 0)
            {
                rows.Add(line);
            }
        }

        int[,] table = new int[rows.Count, columns];
        for (int row = 0; row < rows.Count; row++)
        {
            string[] cells = rows[row].Split(new char[] { ',', '\t', ' ', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int col = 0; col < columns && col < cells.Length; col++)
            {
                int.TryParse(cells[col], out table[row, col]);
            }
        }
        return table;
    }
}
