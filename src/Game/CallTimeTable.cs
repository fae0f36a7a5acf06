using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// When and how a call voice or audio plays. Columns: name (as CallTable lists it), type
    /// (1 normal call, 2 special call), hours "start~end" (e.g. "9~21", end at most 24), title,
    /// hint ("&lt;Idol&gt;" is the idol's name).
    /// </summary>
    public class CallTimeEntry : GUtEntry
    {
        public string m_Name = string.Empty;
        public int m_Type;
        public string m_Time = string.Empty;
        public string m_Title = string.Empty;
        public string m_Hint = string.Empty;

        public CallTimeEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_Name = row[++iBase];
            m_Type = _ToInt32(row, ++iBase, 0);
            m_Time = row[++iBase];
            m_Title = row[++iBase];
            m_Hint = row[++iBase];
        }
    }

    /// <summary>
    /// The call times, keyed by voice or audio name. The Get_ accessors index the map directly, so
    /// an unknown name throws KeyNotFoundException.
    /// </summary>
    public class CallTimeTable : GUtTable
    {
        private Dictionary<string, CallTimeEntry> m_Data = new Dictionary<string, CallTimeEntry>();

        public CallTimeTable(string fileName)
            : base(fileName)
        {
            OnEntryUpdate = ParseRow;
        }

        /// <summary>
        /// The first row for a name wins.
        /// </summary>
        private bool ParseRow(string[] row)
        {
            CallTimeEntry entry = new CallTimeEntry();
            entry.Serialize(row);
            if (!m_Data.ContainsKey(entry.m_Name))
                m_Data.Add(entry.m_Name, entry);

            return true;
        }

        public int Get_Type(string name)
        {
            return m_Data[name].m_Type;
        }

        /// <summary>
        /// The hours as the table writes them, "start~end".
        /// </summary>
        public string Get_Time(string name)
        {
            return m_Data[name].m_Time;
        }

        /// <summary>
        /// The hours split in two: { start, end }.
        /// </summary>
        public string[] Get_TimeArray(string name)
        {
            return m_Data[name].m_Time.Split('~');
        }

        public int Get_StartTime(string name)
        {
            return int.Parse(Get_TimeArray(name)[0]);
        }

        public int Get_EndTime(string name)
        {
            return int.Parse(Get_TimeArray(name)[1]);
        }

        public string Get_Title(string name)
        {
            return m_Data[name].m_Title;
        }

        public string Get_Hint(string name)
        {
            return m_Data[name].m_Hint;
        }
    }
}
