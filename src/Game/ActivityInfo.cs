/*
 * Holds one activity definition and fills it from a row of string cells, either a table row
 * through Serialize or a server row through SerializeFromServer. Both methods read the same fixed
 * column order. The weekday cell decides which layout the next two cells have: hours for a cycle
 * activity, or dates for a one-off activity. Activity reads the schedule fields through the
 * IsCycleDay, IsEveryDay and IsWholeDay properties.
 */
using System;
using System.Linq;
using System.Globalization;
using UnityEngine;

namespace Game
{
    public class ActivityInfo : GUtEntry
    {
        public int m_ID;
        public ActivityType m_Type;

        public PicType m_PicType;
        public string m_PicSet = string.Empty;

        public int m_VoteID;
        public int[] m_Parameters;

        public bool[] m_CycleDay;
        public TimeSpan m_StartHour = TimeSpan.Zero;
        public TimeSpan m_EndHour = TimeSpan.Zero;

        public DateTimeOffset m_StartTime;
        public DateTimeOffset m_EndTime;

        public int m_TitleWords;
        public int m_ContentWords;

        public string m_iconName;
        public int m_infoUID;

        public static int MAX_PARAMETER_SIZE = 3;

        /// <summary>
        /// Any weekday set makes the activity a cycle activity.
        /// </summary>
        public bool IsCycleDay { get { return m_CycleDay.Contains(true); } }

        public bool IsEveryDay { get { return !m_CycleDay.Contains(false); } }

        /// <summary>
        /// The defaults of 0 and 24 used for missing hour cells make a cycle activity whole-day.
        /// </summary>
        public bool IsWholeDay { get { return (int)m_StartHour.TotalHours == 0 && (int)m_EndHour.TotalHours == 24; } }

        public ActivityInfo()
        {
            m_Parameters = new int[MAX_PARAMETER_SIZE];
            // Seven slots indexed by DayOfWeek, with 0 for Sunday.
            m_CycleDay = new bool[7];
        }

        /// <summary>
        /// Columns in order: id, picture type, picture set, activity type, vote id, weekdays, two
        /// schedule cells, title words, content words, icon name and info uid.
        /// </summary>
        public override void Serialize(string[] row)
        {
            int rowIndex = -1;

            m_ID = _ToInt32(row, ++rowIndex);
            m_PicType = (PicType)_ToInt32(row, ++rowIndex);
            m_PicSet = row[++rowIndex];

            m_Type = (ActivityType)_ToInt32(row, ++rowIndex);
            m_VoteID = _ToInt32(row, ++rowIndex);

            // Tokens are separated by ':' or spaces, and only the first character of each token is
            // read. Day 7 maps to slot 0, so "1:3 7" sets Monday, Wednesday and Sunday. A
            // non-digit yields -1, and the array index then throws.
            string[] cycleDay = row[++rowIndex].Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var index in cycleDay)
            {
                var day = (int)char.GetNumericValue(index, 0);
                day = day == 7 ? 0 : day;
                m_CycleDay[day] = true;
            }

            if (IsCycleDay)
            {
                int hour = 0;
                m_StartHour = int.TryParse(row[++rowIndex], out hour) ? new TimeSpan(hour, 0, 0) : TimeSpan.Zero;
                // An unparsable start hour gives 0, and an unparsable end hour gives 24.
                m_EndHour = int.TryParse(row[++rowIndex], out hour) ? new TimeSpan(hour, 0, 0) : new TimeSpan(24, 0, 0);
            }
            else
            {
                CultureInfo provider = CultureInfo.InvariantCulture;
                int startIndex = rowIndex;
                try
                {
                    // Each cell is read as a date and hour at +08:00. DateTime.ParseExact returns
                    // that moment converted to the device's local time, which is then stored as a
                    // DateTimeOffset.
                    m_StartTime = DateTime.ParseExact(string.Format("{0} +08:00", row[++rowIndex]), "yyyy-MM-dd HH zzz", provider);
                    m_EndTime = DateTime.ParseExact(string.Format("{0} +08:00", row[++rowIndex]), "yyyy-MM-dd HH zzz", provider);
                }
                catch (FormatException)
                {
                    // rowIndex already points at the cell that failed to parse.
                    Debug.LogError(string.Format("{0} is not in the correct format.", row[rowIndex]));
                    // Skips both date cells whichever one failed, so the following columns stay
                    // aligned.
                    rowIndex = startIndex + 2;
                }
            }

            m_TitleWords = _ToInt32(row, ++rowIndex);
            m_ContentWords = _ToInt32(row, ++rowIndex);

            m_iconName = row[++rowIndex];
            m_infoUID = _ToInt32(row, ++rowIndex);
        }

        /// <summary>
        /// Uses the same layout as Serialize, except that dates go through DateTimeOffset.TryParse
        /// with the current culture. A cell that fails to parse leaves the default value and logs
        /// nothing.
        /// </summary>
        public void SerializeFromServer(string[] row)
        {
            int rowIndex = -1;

            m_ID = _ToInt32(row, ++rowIndex);
            m_PicType = (PicType)_ToInt32(row, ++rowIndex);
            m_PicSet = row[++rowIndex];

            m_Type = (ActivityType)_ToInt32(row, ++rowIndex);
            m_VoteID = _ToInt32(row, ++rowIndex);

            string[] cycleDay = row[++rowIndex].Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var index in cycleDay)
            {
                var day = (int)char.GetNumericValue(index, 0);
                day = day == 7 ? 0 : day;
                m_CycleDay[day] = true;
            }

            if (IsCycleDay)
            {
                int hour = 0;
                m_StartHour = int.TryParse(row[++rowIndex], out hour) ? new TimeSpan(hour, 0, 0) : TimeSpan.Zero;
                m_EndHour = int.TryParse(row[++rowIndex], out hour) ? new TimeSpan(hour, 0, 0) : new TimeSpan(24, 0, 0);
            }
            else
            {
                DateTimeOffset.TryParse(row[++rowIndex], out m_StartTime);
                DateTimeOffset.TryParse(row[++rowIndex], out m_EndTime);
            }

            m_TitleWords = _ToInt32(row, ++rowIndex);
            m_ContentWords = _ToInt32(row, ++rowIndex);

            m_iconName = row[++rowIndex];
            m_infoUID = _ToInt32(row, ++rowIndex);
        }
    }
}
