using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One gift picture of the chat window. Columns: slot id (1..N, the order in the gift pages),
    /// the gift list id the server knows it by, sprite name, gold price of one, hearts it gives.
    /// </summary>
    public class FavorPicEntry : GUtEntry
    {
        public int m_ID;
        public int m_GiftId;
        public string m_SpriteName = string.Empty;
        public int m_Cost;
        public int m_Amount;

        public FavorPicEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_GiftId = _ToInt32(row, ++iBase, 0);
            m_SpriteName = row[++iBase];
            m_Cost = _ToInt32(row, ++iBase, 0);
            m_Amount = _ToInt32(row, ++iBase, 0);
        }
    }

    /// <summary>
    /// The gift pictures. The Get_ accessors index the map directly, so an unknown slot throws
    /// KeyNotFoundException.
    /// </summary>
    public class FavorPicTable : GUtTable
    {
        private Dictionary<int, FavorPicEntry> m_Data = new Dictionary<int, FavorPicEntry>();

        public FavorPicTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            FavorPicEntry kNew = new FavorPicEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        public Dictionary<int, FavorPicEntry> Data
        {
            get { return m_Data; }
        }

        public int Get_GiftId(int id)
        {
            return m_Data[id].m_GiftId;
        }

        public string Get_SpriteName(int id)
        {
            return m_Data[id].m_SpriteName;
        }

        public int Get_Cost(int id)
        {
            return m_Data[id].m_Cost;
        }

        public int Get_Amount(int id)
        {
            return m_Data[id].m_Amount;
        }
    }
}
