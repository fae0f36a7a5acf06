using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One favour level of an idol. Columns: level, hearts needed to reach the next level.
    /// </summary>
    public class FavorEntry : GUtEntry
    {
        public int m_Level;
        public int m_Amount;

        public FavorEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_Level = _ToInt32(row, ++iBase, 0);
            m_Amount = _ToInt32(row, ++iBase, 0);
        }
    }

    /// <summary>
    /// The favour levels, by level. Get_Amount indexes the map directly, so an unknown level throws
    /// KeyNotFoundException.
    /// </summary>
    public class FavorTable : GUtTable
    {
        private Dictionary<int, FavorEntry> m_Data = new Dictionary<int, FavorEntry>();

        public FavorTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            FavorEntry kNew = new FavorEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        public Dictionary<int, FavorEntry> Data
        {
            get { return m_Data; }
        }

        public int Get_Amount(int level)
        {
            return m_Data[level].m_Amount;
        }
    }
}
