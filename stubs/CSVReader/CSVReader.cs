// Stand-in for the CSVReader script: splits CSV text into a grid of cells, grid[column, row]. Quoted cells may
// hold commas, line breaks and doubled quotes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class CSVReader
{
    public static string[,] SplitCsvGrid(string csvText)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < csvText.Length; i++)
        {
            char c = csvText[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < csvText.Length && csvText[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (c == '\n')
            {
                row.Add(cell.ToString().TrimEnd('\r'));
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString().TrimEnd('\r'));
            rows.Add(row);
        }
        int width = 0;
        rows.ForEach(r => width = Mathf.Max(width, r.Count));
        var grid = new string[width, rows.Count];
        for (int y = 0; y < rows.Count; y++)
        {
            for (int x = 0; x < rows[y].Count; x++)
            {
                grid[x, y] = rows[y][x];
            }
        }
        return grid;
    }

    public static void DebugOutputGrid(string[,] grid)
    {
        var text = new StringBuilder();
        for (int y = 0; y < grid.GetLength(1); y++)
        {
            for (int x = 0; x < grid.GetLength(0); x++)
            {
                text.Append(grid[x, y]).Append('|');
            }
            text.Append('\n');
        }
        Debug.Log(text.ToString());
    }
}
