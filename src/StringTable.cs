/*
 * Loads id-to-text rows from columns 0 and 1, keeping the first text for a repeated id.
 */
using System.Collections.Generic;

public class StringTable : GUtTable
{
	private Dictionary<int, string> m_Data = new Dictionary<int, string>();

    public StringTable(string fn)
        : base(fn)
    {
		OnEntryUpdate = _ParseRow;
	}

	public StringTable()
		: base(string.Empty)
	{
		OnEntryUpdate = _ParseRow;
	}

	public Dictionary<int, string> Data
    {
        get { return m_Data; }
    }

	private bool _ParseRow(string[] row)
	{
		var key = ReadInt32(row[0], 0);
		if ( !m_Data.ContainsKey(key) )
			m_Data.Add(key, row[1]);

		return true;
	}

	public string GetString(int key)
	{
		// A missing key falls back to its own digits, so key 1234 with no row returns "1234".
		return Data.ContainsKey(key) ? Data[key] : key.ToString();
	}
}
