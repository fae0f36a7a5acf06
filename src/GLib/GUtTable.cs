// Table text read by ParseText (Resources/Table/<Name>.txt, UTF-8, a leading BOM is ignored):
// - one row per line, CRLF or LF; blank lines and lines whose first cell starts with "//" are
//   skipped; there is no header row;
// - cells are split at ',' and nothing is trimmed; a cell that starts with '"' runs to the closing
//   quote and may hold ',' and line breaks, and "" inside it stands for one '"'
//   ("a, b" gives a, b);
// - with _MakeEntry, column 0 is the integer key: a row without one is skipped, and the first row
//   for a key wins. With OnEntryUpdate every row is handed over as it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Base of the data tables. ParseText splits the text into rows of cells and hands each row to
/// OnEntryUpdate when it is set, otherwise to the entry that _MakeEntry makes for the row's key.
/// The tables keep their entries themselves; _MakeEntry returns null to drop a row.
/// </summary>
public class GUtTable
{
    private string m_FileName;
    private Func<string[], bool> m_OnEntryUpdate;

    public GUtTable(string fileName)
    {
        m_FileName = fileName;
    }

    /// <summary>
    /// The resource path of the text, e.g. "Table/UI_content".
    /// </summary>
    public string FileName
    {
        get { return m_FileName; }
    }

    /// <summary>
    /// Takes every row in place of _MakeEntry. Returning false stops the parse.
    /// </summary>
    public Func<string[], bool> OnEntryUpdate
    {
        get { return m_OnEntryUpdate; }
        set { m_OnEntryUpdate = value; }
    }

    public bool ParseText(string text)
    {
        return ParseText(text, true);
    }

    /// <summary>
    /// With replace_comma the commas inside quoted cells are kept as part of the cell; without it
    /// every comma splits and quotes are plain text. Returns false for empty text or when
    /// OnEntryUpdate stops the parse. Rows add to what earlier calls parsed.
    /// </summary>
    public virtual bool ParseText(string text, bool replace_comma)
    {
        if (text.Length == 0)
        {
            return false;
        }

        foreach (string[] row in _SplitRows(text, replace_comma))
        {
            if (m_OnEntryUpdate != null)
            {
                if (!m_OnEntryUpdate(row))
                {
                    return false;
                }
                continue;
            }

            int key;
            if (!int.TryParse(row[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out key))
            {
                continue;
            }

            GUtEntry entry = _MakeEntry(key);
            if (entry != null)
            {
                entry.Serialize(row);
            }
        }
        return true;
    }

    /// <summary>
    /// Makes and stores the entry for a key, or returns null to skip the row.
    /// </summary>
    protected virtual GUtEntry _MakeEntry(int iKey)
    {
        return null;
    }

    /// <summary>
    /// The integer in text, or defaultValue when there is none (e.g. "" or "abc").
    /// </summary>
    protected int ReadInt32(string text, int defaultValue)
    {
        int value;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    private static List<string[]> _SplitRows(string text, bool replace_comma)
    {
        List<string[]> rows = new List<string[]>();
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        bool cellStart = true;

        int i = text[0] == '\uFEFF' ? 1 : 0;
        for (; i < text.Length; ++i)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append(c);
                    ++i;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"' && cellStart && replace_comma)
            {
                quoted = true;
                cellStart = false;
            }
            else if (c == ',')
            {
                cells.Add(cell.ToString());
                cell.Length = 0;
                cellStart = true;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    ++i;
                }
                _EndRow(rows, cells, cell);
                cellStart = true;
            }
            else
            {
                cell.Append(c);
                cellStart = false;
            }
        }
        _EndRow(rows, cells, cell);
        return rows;
    }

    private static void _EndRow(List<string[]> rows, List<string> cells, StringBuilder cell)
    {
        if (cells.Count == 0 && cell.Length == 0)
        {
            return;
        }

        cells.Add(cell.ToString());
        cell.Length = 0;
        if (!cells[0].StartsWith("//"))
        {
            rows.Add(cells.ToArray());
        }
        cells.Clear();
    }
}
