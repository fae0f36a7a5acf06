using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One line of the main page's news ticker. Columns: id, text ("&lt;$t&gt;" is the player's
    /// name).
    /// </summary>
    public class MoodEntry : GUtEntry
    {
        public int m_ID;
        public string m_Content = string.Empty;

        public MoodEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_Content = row[++iBase];
        }
    }

    /// <summary>
    /// The ticker lines, ids 1 to 60.
    /// </summary>
    public class MoodTable : GUtTable
    {
        private Dictionary<int, MoodEntry> m_Data = new Dictionary<int, MoodEntry>();

        public MoodTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            MoodEntry kNew = new MoodEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        /// <summary>
        /// Indexes the map directly, so an unknown id throws KeyNotFoundException.
        /// </summary>
        public MoodEntry GetEntry(int id)
        {
            return m_Data[id];
        }
    }
}
