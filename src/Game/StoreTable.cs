/*
 * Loads store item rows into StoreEntry objects keyed by row key. GetData returns the live map
 * itself, not a copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Game
{
    public class StoreEntry : GUtEntry
    {
        public int m_ID;
        public int m_ItemID;
        public int m_Type;
        public int m_GoldPrice;
        public int m_StonePrice;
        public int m_Discount;
        public System.DateTime m_StartTime;
        public System.DateTime m_EndTime;
        public bool m_IsHide;
        public bool m_HasDate = true;

		public StoreEntry()
		{

		}

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_ItemID = _ToInt32(row, ++iBase, 0);
            m_Type = _ToInt32(row, ++iBase, 0);
            m_GoldPrice = _ToInt32(row, ++iBase, 0);
            m_StonePrice = _ToInt32(row, ++iBase, 0);
            m_Discount = _ToInt32(row, ++iBase, 0);

			// An empty start-time cell marks an entry with no sale window. m_HasDate becomes
			// false, the end-time column is skipped whatever it holds, and both times keep their
			// default values. In both branches m_IsHide is read from column 8.
			if (row[++iBase].Length == 0)
			{
				m_HasDate = false;
				++iBase;
			}
			else
			{
				// Both times use the pattern "yyyy-MM-dd HH" with no offset attached, and a cell
				// that doesn't match throws FormatException.
				m_StartTime = DateTime.ParseExact(row[iBase], "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
				m_EndTime = DateTime.ParseExact(row[++iBase], "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
			}
            m_IsHide = _ToInt32(row, ++iBase, 0) != 0;
        }
    }

    public class StoreTable : GUtTable
    {
        private Dictionary<int, StoreEntry> m_EntryMap = new Dictionary<int, StoreEntry>();
        public StoreTable(string fileName)
            : base(fileName)
        { }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_EntryMap.ContainsKey(iKey))
                return null;

            StoreEntry kNew = new StoreEntry();
            m_EntryMap.Add(iKey, kNew);
            return kNew;
        }

        public Dictionary<int, StoreEntry> GetData()
        {
            return m_EntryMap;
        }
    }
}
