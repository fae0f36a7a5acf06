/*
 * Loads prediction rows into PredictionInfo entries keyed by row key, and Serialize fills each
 * entry column by column. PredictionTable creates one empty entry per new key in _MakeEntry and
 * exposes the map through Data and through PInfo, which returns null for unknown ids.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
namespace Game
{
    public class PredictionInfo : GUtEntry
    {
        // 最大價格配置(5)
        public static int MAX_ITEM_SIZE = 5;

        // 最大偶像配置(50)
		public static int MAX_IDOL_SIZE = 50;


        public int m_ID;                            // 預言編號
        public int m_TipID;                         // 提示string
        public int m_TipID2;                        // 提示string
        public int m_GoldReward;                    // 獎勵金幣數
        public int m_ItemReward;                    // 獎勵道具數
        public System.DateTime m_closetime;
        public string[] m_icon;
        public int[] m_option;
        public int[] m_word;
        public int[] m_idolID;
        public int PluralWord;

		/// <summary>
		/// Array lengths come from the static sizes at construction, and Serialize walks exactly
		/// those lengths.
		/// </summary>
		public PredictionInfo()
		{
			m_icon = new string[MAX_ITEM_SIZE];
			m_option = new int[MAX_ITEM_SIZE];
			m_word = new int[MAX_ITEM_SIZE];
			m_idolID = new int[MAX_IDOL_SIZE];
		}

		public override void Serialize(string[] row)
		{
			int iBase = -1;

			m_ID = _ToInt32(row, ++iBase, 0);
			m_TipID = _ToInt32(row, ++iBase, 0);
			m_TipID2 = _ToInt32(row, ++iBase, 0);
			m_GoldReward = _ToInt32(row, ++iBase, 0);
			m_ItemReward = _ToInt32(row, ++iBase, 0);
            CultureInfo format = CultureInfo.InvariantCulture;
            // The column holds a date and hour. "+08:00" is appended so ParseExact reads it as
            // UTC+8 and then converts it to the machine's local time. A cell that doesn't match
            // the pattern throws FormatException.
            m_closetime = DateTime.ParseExact(String.Format("{0} +08:00", row[++iBase]), "yyyy-MM-dd HH zzz", format);
			// Each item slot takes three consecutive columns: icon name, then option, then word.
			// The five slots therefore span columns 6 to 20, PluralWord sits at 21 and the 50 idol
			// ids at 22 to 71.
			for (int i = 0; i<MAX_ITEM_SIZE;i++)
			{
				m_icon[i] = row[++iBase];
				m_option[i] = _ToInt32(row, ++iBase, 0);
				m_word[i] = _ToInt32(row, ++iBase, 0);
			}

            PluralWord = _ToInt32(row, ++iBase, 0);
            
			for (int i = 0; i < MAX_IDOL_SIZE; i++)// SP 偶像腳本選項
			{
				m_idolID[i] = _ToInt32(row, ++iBase, 0);		
			}
		}
        
    }

    public class PredictionTable : GUtTable
    {
        private Dictionary<int, PredictionInfo> m_Data = new Dictionary<int, PredictionInfo>();

        public PredictionTable(string fn)
            : base(fn)
        {

        }

		/// <summary>
		/// A key already present yields null, and the first entry stays in the map.
		/// </summary>
		protected override GUtEntry _MakeEntry(int iKey)
		{
			if (m_Data.ContainsKey(iKey))
				return null;

			PredictionInfo kNew = new PredictionInfo();
			m_Data.Add(iKey, kNew);

			return kNew;
		}

        public Dictionary<int, PredictionInfo> Data
        {
            get { return m_Data; }
        }
        public PredictionInfo PInfo(int id)
        {
            PredictionInfo Pinfo;

            if (m_Data.TryGetValue(id, out Pinfo))
                return Pinfo;

            return null;
        }


    }
}
