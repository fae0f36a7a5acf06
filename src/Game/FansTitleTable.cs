using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One fan title. Columns: id, the support value from which it is given, the title text.
    /// </summary>
    public class FansTitleEntry : GUtEntry
    {
        public int m_ID;
        public int m_SupportValue;
        public string m_Title = string.Empty;

        public FansTitleEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_SupportValue = _ToInt32(row, ++iBase, 0);
            m_Title = row[++iBase];
        }
    }

    /// <summary>
    /// The titles a fan earns by the support value given to an idol.
    /// </summary>
    public class FansTitleTable : GUtTable
    {
        private Dictionary<int, FansTitleEntry> m_Data = new Dictionary<int, FansTitleEntry>();

        public FansTitleTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            FansTitleEntry kNew = new FansTitleEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        /// <summary>
        /// The title with the highest threshold not above supportValue, or an empty string when
        /// even the lowest is above it.
        /// </summary>
        public string GetFansTitle(int supportValue)
        {
            FansTitleEntry best = null;
            foreach (FansTitleEntry entry in m_Data.Values)
            {
                if (entry.m_SupportValue <= supportValue && (best == null || entry.m_SupportValue > best.m_SupportValue))
                    best = entry;
            }
            return best != null ? best.m_Title : string.Empty;
        }
    }
}
