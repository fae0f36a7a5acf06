/*
 * Loads meet-event rows, each with text and three answer options, into a dictionary keyed by ID
 * that FindEntry reads. Each option carries its text, an item ID, an item cost amount, a favorable
 * value and a next event ID.
 */
using System.Collections.Generic;

namespace Game
{
    public class MeetEventEntry : GUtEntry
    {
        public int m_ID;
        public int m_Reserved0;
        public int m_Reserved1;
        public int m_Reserved2;
        public int m_Reserved3;
        public string m_Content = string.Empty;
        public string m_OptionContent0 = string.Empty;
        public int m_OptionItemID0;
        public int m_OptionCostItemAmount0;
        public float m_OptionFavorableValue0;
        public int m_OptionNextEventID0;
        public string m_OptionContent1 = string.Empty;
        public int m_OptionItemID1;
        public int m_OptionCostItemAmount1;
        public float m_OptionFavorableValue1;
        public int m_OptionNextEventID1;
        public string m_OptionContent2 = string.Empty;
        public int m_OptionItemID2;
        public int m_OptionCostItemAmount2;
        public float m_OptionFavorableValue2;
        public int m_OptionNextEventID2;
        public MeetEventEntry()
        {
        }
        /// <summary>
        /// Layout is fixed by position: ID in column 0, four reserved integers in 1 to 4, content
        /// in 5, then three five-column option groups at 6 to 10, 11 to 15 and 16 to 20, each text,
        /// item ID, cost, favorable value, next event ID.
        /// </summary>
        public override void Serialize(string[] row)
        {
            int col = -1;
            m_ID = _ToInt32(row, ++col, 0);
            m_Reserved0 = _ToInt32(row, ++col, 0);
            m_Reserved1 = _ToInt32(row, ++col, 0);
            m_Reserved2 = _ToInt32(row, ++col, 0);
            m_Reserved3 = _ToInt32(row, ++col, 0);
            m_Content = row[++col];
            // Text cells are indexed directly, so a row needs at least 17 cells to reach the last
            // option text at column 16.
            m_OptionContent0 = row[++col];
            m_OptionItemID0 = _ToInt32(row, ++col, 0);
            m_OptionCostItemAmount0 = _ToInt32(row, ++col, 0);
            // The favorable value is the only float column in each option group.
            m_OptionFavorableValue0 = _ToFloat(row, ++col, 0);
            m_OptionNextEventID0 = _ToInt32(row, ++col, 0);
            m_OptionContent1 = row[++col];
            m_OptionItemID1 = _ToInt32(row, ++col, 0);
            m_OptionCostItemAmount1 = _ToInt32(row, ++col, 0);
            m_OptionFavorableValue1 = _ToFloat(row, ++col, 0);
            m_OptionNextEventID1 = _ToInt32(row, ++col, 0);
            m_OptionContent2 = row[++col];
            m_OptionItemID2 = _ToInt32(row, ++col, 0);
            m_OptionCostItemAmount2 = _ToInt32(row, ++col, 0);
            m_OptionFavorableValue2 = _ToFloat(row, ++col, 0);
            m_OptionNextEventID2 = _ToInt32(row, ++col, 0);
        }
    }

    public class MeetEventTable : GUtTable

    {
        /// <summary>
        /// Meet event data entries
        /// </summary>
        private Dictionary<int, MeetEventEntry> m_MeetEventMap = new Dictionary<int, MeetEventEntry>();
        public MeetEventTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_MeetEventMap.ContainsKey(iKey))
            {
                return null;
            }

            MeetEventEntry newEntry = new MeetEventEntry();
            m_MeetEventMap.Add(iKey, newEntry);
            return newEntry;
        }

        /// <summary>
        /// Returns null for an unknown ID; the indexer runs only after ContainsKey confirmed the
        /// key.
        /// </summary>
        public MeetEventEntry FindEntry(int id)
        {
            if (!m_MeetEventMap.ContainsKey(id))
            {
                return null;
            }

            return m_MeetEventMap[id];
        }
    }
}
