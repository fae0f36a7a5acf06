using System;
using System.Collections.Generic;
using System.Globalization;

namespace Game
{
    /// <summary>
    /// One lottery (gacha). Columns: id, on sale (1 yes), four UI_content text ids (name, list
    /// tip, gift tip, page text), big icon, small icon, four gift icons (empty for none), the silver
    /// price of one and of ten draws, the gold price of one and of ten draws (0 when not sold for
    /// it), the item every draw grants, the seconds until the next free draw, the start time
    /// ("yyyy-MM-dd HH:mm", empty when it has always been open), and the prizes a draw picks from
    /// with their rates, as "itemID:rate" joined by ';' (e.g. "20:30;1000012:5"; the icons above
    /// only show some of them).
    /// </summary>
    public class CashaponGroupEntry : GUtEntry
    {
        public int m_ID;
        public bool m_OnLine;
        public int m_UIC_Text1;
        public int m_UIC_Text2;
        public int m_UIC_Text3;
        public int m_UIC_Text4;
        public string m_Icon_Big = string.Empty;
        public string m_Icon_Sml = string.Empty;
        public string m_Icon01 = string.Empty;
        public string m_Icon02 = string.Empty;
        public string m_Icon03 = string.Empty;
        public string m_Icon04 = string.Empty;
        public int m_Gold_1;
        public int m_Gold_10;
        public int m_Diamond_1;
        public int m_Diamond_10;
        public int m_Item;
        public int m_Countdown;
        public string m_StartTime = string.Empty;
        public string m_Prizes = string.Empty;

        public CashaponGroupEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_OnLine = _ToInt32(row, ++iBase, 0) == 1;
            m_UIC_Text1 = _ToInt32(row, ++iBase, 0);
            m_UIC_Text2 = _ToInt32(row, ++iBase, 0);
            m_UIC_Text3 = _ToInt32(row, ++iBase, 0);
            m_UIC_Text4 = _ToInt32(row, ++iBase, 0);
            m_Icon_Big = row[++iBase];
            m_Icon_Sml = row[++iBase];
            m_Icon01 = row[++iBase];
            m_Icon02 = row[++iBase];
            m_Icon03 = row[++iBase];
            m_Icon04 = row[++iBase];
            m_Gold_1 = _ToInt32(row, ++iBase, 0);
            m_Gold_10 = _ToInt32(row, ++iBase, 0);
            m_Diamond_1 = _ToInt32(row, ++iBase, 0);
            m_Diamond_10 = _ToInt32(row, ++iBase, 0);
            m_Item = _ToInt32(row, ++iBase, 0);
            m_Countdown = _ToInt32(row, ++iBase, 0);
            m_StartTime = row[++iBase];
            m_Prizes = row[++iBase];
        }
    }

    /// <summary>
    /// The lotteries. The Get_ accessors index the map directly, so an unknown id throws
    /// KeyNotFoundException.
    /// </summary>
    public class CashaponGroupTable : GUtTable
    {
        private Dictionary<int, CashaponGroupEntry> m_Data = new Dictionary<int, CashaponGroupEntry>();

        public CashaponGroupTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            CashaponGroupEntry kNew = new CashaponGroupEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        public Dictionary<int, CashaponGroupEntry> Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// The ids of the lotteries on sale, in table order.
        /// </summary>
        public List<int> Get_OnLineLottery()
        {
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, CashaponGroupEntry> kv in m_Data)
            {
                if (kv.Value.m_OnLine)
                    ids.Add(kv.Key);
            }
            return ids;
        }

        public int Get_UIC_Text1(int id)
        {
            return m_Data[id].m_UIC_Text1;
        }

        public int Get_UIC_Text2(int id)
        {
            return m_Data[id].m_UIC_Text2;
        }

        public int Get_UIC_Text3(int id)
        {
            return m_Data[id].m_UIC_Text3;
        }

        public int Get_UIC_Text4(int id)
        {
            return m_Data[id].m_UIC_Text4;
        }

        public string Get_Icon_Big(int id)
        {
            return m_Data[id].m_Icon_Big;
        }

        public string Get_Icon_Sml(int id)
        {
            return m_Data[id].m_Icon_Sml;
        }

        public string Get_Icon01(int id)
        {
            return m_Data[id].m_Icon01;
        }

        public string Get_Icon02(int id)
        {
            return m_Data[id].m_Icon02;
        }

        public string Get_Icon03(int id)
        {
            return m_Data[id].m_Icon03;
        }

        public string Get_Icon04(int id)
        {
            return m_Data[id].m_Icon04;
        }

        public int Get_Gold_1(int id)
        {
            return m_Data[id].m_Gold_1;
        }

        public int Get_Gold_10(int id)
        {
            return m_Data[id].m_Gold_10;
        }

        public int Get_Diamond_1(int id)
        {
            return m_Data[id].m_Diamond_1;
        }

        public int Get_Diamond_10(int id)
        {
            return m_Data[id].m_Diamond_10;
        }

        public int Get_Item(int id)
        {
            return m_Data[id].m_Item;
        }

        /// <summary>
        /// Seconds from a free draw to the next one.
        /// </summary>
        public int Get_Countdown(int id)
        {
            return m_Data[id].m_Countdown;
        }

        /// <summary>
        /// The start time as the table writes it, empty when there is none.
        /// </summary>
        public string Get_StartTime(int id)
        {
            return m_Data[id].m_StartTime;
        }

        /// <summary>
        /// The start time, or DateTime.MinValue when there is none.
        /// </summary>
        public DateTime Get_DTStartTime(int id)
        {
            if (m_Data[id].m_StartTime.Length == 0)
                return DateTime.MinValue;

            return DateTime.Parse(m_Data[id].m_StartTime, CultureInfo.InvariantCulture);
        }
    }
}
