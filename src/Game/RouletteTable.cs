/*
 * Loads roulette prize rows into RouletteInfo entries keyed by row key. Each row has six columns:
 * id, item, count, icon name, type and probability. The map is exposed through Data, and GetInfo
 * gives null for unknown ids.
 */
using System.Collections.Generic;

namespace Game
{
	public class RouletteInfo : GUtEntry
	{
		public int m_ID;								// 獎品編號
		public int m_ItemID;							// 獎品物件
		public int m_Count;								// 獎品數量
		public string m_ItemIconName = string.Empty;	// 道具IconName
		public int m_Type = 0;							// 扭蛋型態
		public int m_Probability = 0;					// 扭蛋機率

		public RouletteInfo(){}

        public override void Serialize(string[] row)
        {
			int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_ItemID = _ToInt32(row, ++iBase, 0);
            m_Count = _ToInt32(row, ++iBase, 0);
			// The icon name is taken as the raw column text, while the numeric columns go through
			// _ToInt32 with 0 passed as the default.
			m_ItemIconName = row[++iBase];
			m_Type = _ToInt32(row, ++iBase, 0);
			m_Probability = _ToInt32(row, ++iBase, 0);
        }
    }

    public class RouletteTable : GUtTable
    {
        private Dictionary<int, RouletteInfo> m_Data = new Dictionary<int, RouletteInfo>();

        public RouletteTable(string fn)
            : base(fn)
        {

        }
		
        /// <summary>
        /// A repeated key yields null and keeps the first entry.
        /// </summary>
        protected override GUtEntry _MakeEntry(int iKey)
        {
			if (m_Data.ContainsKey(iKey))
                return null;

            RouletteInfo kNew = new RouletteInfo();
            m_Data.Add(iKey, kNew);
            return kNew;
        }



        public Dictionary<int, RouletteInfo> Data
        {
            get { return m_Data; }
        }

        public RouletteInfo GetInfo(int id)
        {
            RouletteInfo Rinfo;

            if (m_Data.TryGetValue(id, out Rinfo))
                return Rinfo;

            return null;
        }

	}

}
