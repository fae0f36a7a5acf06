using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One place a new player can say they live in. Columns: id (1..N), name.
    /// </summary>
    public class PlaceEntry : GUtEntry
    {
        public int m_ID;
        public string m_Place = string.Empty;

        public PlaceEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_Place = row[++iBase];
        }
    }

    /// <summary>
    /// The places of the first idol choice page, read from 1 to Get_Count().
    /// </summary>
    public class PlaceTable : GUtTable
    {
        private Dictionary<int, PlaceEntry> m_Data = new Dictionary<int, PlaceEntry>();

        public PlaceTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            PlaceEntry kNew = new PlaceEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        public int Get_Count()
        {
            return m_Data.Count;
        }

        /// <summary>
        /// Indexes the map directly, so an unknown id throws KeyNotFoundException.
        /// </summary>
        public string Get_Place(int id)
        {
            return m_Data[id].m_Place;
        }
    }
}
