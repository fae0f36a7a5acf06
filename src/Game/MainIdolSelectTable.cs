/*
 * Loads idol-selection rows holding an ID, idol ID, area and start hour; GetEnry copies the rows
 * of one area into a caller's list, latest start first.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class MainIdolSelectEntry : GUtEntry
    {
        public int m_ID;

        public int m_IdolID;

        public int m_Area;

        public DateTime m_StartTime;

        public MainIdolSelectEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int col = -1;
            m_ID = _ToInt32(row, ++col, 0);
            m_IdolID = _ToInt32(row, ++col, 0);
            // Area is shifted to a zero-based index, so area 1 in the table matches areaIndex 0.
            m_Area = _ToInt32(row, ++col, 0)-1;
            m_StartTime = DateTime.ParseExact(row[++col], "yyyy-MM-dd HH", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class MainIdolSelectTable : GUtTable
    {
        public MainIdolSelectTable(string fileName)
            : base(fileName)
        {
        }

        Dictionary<int, MainIdolSelectEntry> m_EntryMap = new Dictionary<int, MainIdolSelectEntry>();
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_EntryMap.ContainsKey(iKey))
                return null;

            MainIdolSelectEntry entry = new MainIdolSelectEntry();
            m_EntryMap.Add(iKey, entry);
            return entry;
        }

        /// <summary>
        /// Given the start-time comparison i, returns it unchanged when the times differ; on a tie
        /// it orders by ID and never returns 0.
        /// </summary>
        private int _RankCompare(MainIdolSelectEntry entryX, MainIdolSelectEntry entryY, int i)
        {
            if (i == 0)
            {
                if (entryX.m_ID > entryY.m_ID)
                    return 1;
                return -1;
            }
            return i;
        }

        public void GetEnry(int areaIndex, List<MainIdolSelectEntry> tagList)
        {
            List<MainIdolSelectEntry> entryList = new List<MainIdolSelectEntry>();

            foreach (var iter in m_EntryMap)
            {
                if (iter.Value.m_Area == areaIndex)
                {
                    entryList.Add(iter.Value);
                }
            }

            // With no match tagList is left untouched; matches are appended, not replacing earlier
            // contents.
            if (entryList.Count == 0)
                return;

            entryList.Sort((MainIdolSelectEntry x, MainIdolSelectEntry y) =>
            {
                // Negating sorts by start time descending and ties by ID descending: for equal
                // starts and IDs 3 and 5, the comparison gives -1, negated to 1, so ID 5 comes
                // first.
                return -_RankCompare(x, y, x.m_StartTime.CompareTo(y.m_StartTime));
            });

            for (int i = 0; i < entryList.Count; ++i)
            {
                tagList.Add(entryList[i]);
            }
        }
    }
}
