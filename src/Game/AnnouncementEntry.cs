/*
 * Loads announcement rows and picks the ones showing at a given moment, in display order. Each
 * AnnouncementEntry reads its columns from one row. AnnouncementTable keeps entries by key and
 * builds the ordered list in FindEntry.
 */
using GLib;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Game
{
    public class AnnouncementEntry : GUtEntry
    {
        public int m_ID;
        public string m_Title = string.Empty;
        public string m_Date = string.Empty;
        public string m_Announcement = string.Empty;
        public int m_Type;
        public int m_Top;
        public DateTime m_StartTime;
        public DateTime m_EndTime;

        public AnnouncementEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int rowIndex = -1;
            m_ID = _ToInt32(row, ++rowIndex);
            m_Title = row[++rowIndex];
            m_Date = row[++rowIndex];
            m_Announcement = row[++rowIndex];
            m_Type = _ToInt32(row, ++rowIndex);
            m_Top = _ToInt32(row, ++rowIndex);
            // Both times are read as plain local hours with no offset. A cell of any other shape
            // throws FormatException.
            m_StartTime = DateTime.ParseExact(row[++rowIndex], "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
            m_EndTime = DateTime.ParseExact(row[++rowIndex], "yyyy-MM-dd HH", CultureInfo.InvariantCulture);
        }
    }

    public class AnnouncementTable : GUtTable
    {
        Dictionary<int, AnnouncementEntry> m_EntryMap = new Dictionary<int, AnnouncementEntry>();

        public AnnouncementTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_EntryMap.ContainsKey(iKey) == true)
            {
                return null;
            }

            var entry = new AnnouncementEntry();
            m_EntryMap.Add(iKey, entry);
            return entry;
        }

        /// <summary>
        /// Keeps a non-zero type comparison as it is. On equal types it orders by m_ID and never
        /// returns 0.
        /// </summary>
        private int _RankCompare(AnnouncementEntry entryX, AnnouncementEntry entryY, int i)
        {
            if(i == 0)
            {
                if (entryX.m_ID > entryY.m_ID)
                    return 1;
                else
                    return -1;
            }

            return i;
        }

        /// <summary>
        /// Both window bounds are exclusive. Matches are appended to outList, which is not cleared
        /// first.
        /// </summary>
        public void FindEntry(DateTime date, ref List<AnnouncementEntry> outList)
        {
            List<AnnouncementEntry> TmpList = new List<AnnouncementEntry>();

            foreach (KeyValuePair<int, AnnouncementEntry> Entry in m_EntryMap)
            {
                if (Entry.Value.m_StartTime < date && Entry.Value.m_EndTime > date )
                {
                    TmpList.Add(Entry.Value);
                }
            }
            //依照Type 排序
           
            if(TmpList.Count > 0)
            {
                // The negated comparer sorts by type and then by ID, both descending. Reverse
                // turns this into ascending type and then ascending ID.
                TmpList.Sort((AnnouncementEntry x, AnnouncementEntry y) => { return -_RankCompare(x, y, x.m_Type.CompareTo(y.m_Type)); });
                TmpList.Reverse();

                // Entries with a non-zero m_Top go first, then the rest. Each group keeps the
                // sorted order.
                for(int i = 0 ;i< TmpList.Count; i++)
                {
                    if(TmpList[i].m_Top != 0)
                    {
                        outList.Add(TmpList[i]);
                    }
                }

                for (int i = 0; i < TmpList.Count; i++)
                {
                    if (TmpList[i].m_Top == 0)
                    {
                        outList.Add(TmpList[i]);
                    }
                }
            }
        }
    }
}
