/*
 * Builds a translation table from rows keyed by their first cell: the first row keyed Languges
 * names the language columns, and every other row maps its key to one text per language. Mapping
 * falls back to the key itself.
 */
using GLib;
using System;
using System.Collections.Generic;

public class LocalizationTable : GUtTable
{
    private string[] languges;
    private Dictionary<string, string[]> allMappingData = new Dictionary<string, string[]>();
    public LocalizationTable(string fn)
        : base(fn)
    {
        OnEntryUpdate = this._ParseRow;
    }

    public LocalizationTable():base(string.Empty)
    {
        OnEntryUpdate = this._ParseRow;
    }

    /// <summary>
    /// A later duplicate key overwrites the earlier row; a second Languges row is stored as an
    /// ordinary mapping.
    /// </summary>
    private bool _ParseRow(string[] row)
    {
        if (languges == null && row[0] == "Languges")
        {
            languges = new string[row.Length - 1];
            Array.Copy(row, 1, languges, 0, row.Length - 1);
        }
        else
        {
            string[] tarData = new string[row.Length - 1];
            Array.Copy(row, 1, tarData, 0, row.Length - 1);
            allMappingData[row[0]] = tarData;
        }

        return true;
    }

    public string Mapping(string languge, string name)
    {
        // Example: header Languges,en,ja and row Title,T1,T2 make Mapping("ja", "Title") find
        // index 1 and return T2.
        int index = FindIndex(languge);
        if (index == -1)
            return name;

        string[] nameData = null;
        if (allMappingData.TryGetValue(name, out nameData))
            return nameData[index];

        return name;
    }

    /// <summary>
    /// Needs the Languges header to have been read; returns -1 for an unknown language.
    /// </summary>
    public int FindIndex(string languge)
    {
        int index = -1;
        for (int j = 0; j < languges.Length; j++)
        {
            if (languges[j] == languge)
            {
                index = j;
                break;
            }
        }
        return index;
    }
}
