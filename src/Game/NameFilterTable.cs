using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One word a player name may not contain: id, word.
    /// </summary>
    public class NameFilterInfo : GUtEntry
    {
        public int m_ID;
        public string m_FilterString = string.Empty;

        public NameFilterInfo()
        {
        }

        public override void Serialize(string[] row)
        {
            int l = -1;
            m_ID = _ToInt32(row, ++l, 0);
            m_FilterString = row[++l];
        }
    }

    /// <summary>
    /// The words a new player's name is checked against (CreateRolePage).
    /// </summary>
    public class NameFilterTable : GUtTable
    {
        private Dictionary<int, NameFilterInfo> m_Data = new Dictionary<int, NameFilterInfo>();

        public NameFilterTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            NameFilterInfo kNew = new NameFilterInfo();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        public Dictionary<int, NameFilterInfo> Data
        {
            get { return m_Data; }
        }
    }
}
