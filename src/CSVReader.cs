using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads comma-separated text: the first row names the columns, and each later row becomes one
/// dictionary from column name to cell text. Cells may be quoted to hold commas, line breaks and
/// doubled quotes (""), and empty lines are skipped.
/// </summary>
public static class CSVReader
{
    public static List<Dictionary<string, object>> Read(TextAsset data)
    {
        var list = new List<Dictionary<string, object>>();
        if (data == null || string.IsNullOrEmpty(data.text))
        {
            return list;
        }

        List<List<string>> rows = ParseRows(data.text);
        if (rows.Count == 0)
        {
            return list;
        }

        List<string> header = rows[0];
        for (int i = 1; i < rows.Count; i++)
        {
            var entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Count; j++)
            {
                // A short row leaves its missing cells empty; cells past the header are dropped.
                entry[header[j]] = j < rows[i].Count ? rows[i][j] : string.Empty;
            }
            list.Add(entry);
        }
        return list;
    }

    static List<List<string>> ParseRows(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var cell = new StringBuilder();
        bool inQuotes = false;
        // True once the current row has any character, so blank lines give no row.
        bool rowStarted = false;

        // A byte order mark at the start is not part of the first column's name.
        int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;

        for (int i = start; i < text.Length; i++)
        {
            char c = text[i];

            if (inQuotes)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else
                {
                    cell.Append(c);
                }
                continue;
            }

            switch (c)
            {
                case '"':
                    inQuotes = true;
                    rowStarted = true;
                    break;
                case ',':
                    row.Add(cell.ToString());
                    cell.Clear();
                    rowStarted = true;
                    break;
                case '\r':
                    // Line ends may be \r\n or a lone \r.
                    if (i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    EndRow(rows, ref row, cell, ref rowStarted);
                    break;
                case '\n':
                    EndRow(rows, ref row, cell, ref rowStarted);
                    break;
                default:
                    cell.Append(c);
                    rowStarted = true;
                    break;
            }
        }

        EndRow(rows, ref row, cell, ref rowStarted);
        return rows;
    }

    static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder cell, ref bool rowStarted)
    {
        if (rowStarted)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        row = new List<string>();
        cell.Clear();
        rowStarted = false;
    }
}
