/*
 * Holds one gather-activity row, read in column order by Serialize: ID, tip ID, start and end
 * hour, then 50 idol IDs in columns 4 to 53.
 */
using System;
using System.Globalization;

namespace Game {
    public class GatherActivityInfo : GUtEntry
    {
        public int m_ID;
        public string m_TipID = "";
		public DateTime m_StartTime;
		public DateTime m_EndTime;
        public static int MAX_IDOL_SIZE = 50;
		public int []m_IdolList;
        public GatherActivityInfo()
        {
            // The array is sized from MAX_IDOL_SIZE here, and Serialize loops to its current
            // value, so the two must agree.
            this.m_IdolList = new int[GatherActivityInfo.MAX_IDOL_SIZE];
        }
		public override void Serialize(string[] row)
		{
			int col = -1;
            this.m_ID = _ToInt32(row, ++col, 0);
            this.m_TipID = row[++col];
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
            // Appending +08:00 makes ParseExact read the hour as UTC+8 and convert it to local
            // time, e.g. hour 10 becomes 02:00 UTC.
            this.m_StartTime = DateTime.ParseExact(string.Format("{0} +08:00", row[++col]), "yyyy-MM-dd HH zzz", invariantCulture);
            this.m_EndTime = DateTime.ParseExact(string.Format("{0} +08:00", row[++col]), "yyyy-MM-dd HH zzz", invariantCulture);
            for (int i = 0; i < MAX_IDOL_SIZE; i++)
            {
                this.m_IdolList[i] = _ToInt32(row, ++col, 0);
            }
		}
	}
}
