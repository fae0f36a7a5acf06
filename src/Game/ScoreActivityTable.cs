/*
 * Loads score-activity rows into ScoreActivityInfo entries keyed by row key. Each row has six
 * integer columns for id, title, tip, target count and the two rewards, followed by 50 idol-id
 * columns. The table keeps the first entry for a repeated key, and GetInfo returns null for
 * unknown ids.
 */
using System.Collections.Generic;
namespace Game
{
	public class ScoreActivityInfo : GUtEntry
	{
		// 最大偶像配置(50)
		public static int MAX_IDOL_SIZE = 50;
		
		public int m_ID;					            // 活動編號
        public int m_TitleID;                           // 活動名
		public int m_TipID;					            // 提示string
		public int m_Count;                             // 達標回數
		public int m_GoldReward;                        // 獎勵金幣數
		public int m_ItemReward;                        // 獎勵道具數

		public int[] m_IdolList;						// 偶像編號

		public ScoreActivityInfo()
		{
			m_IdolList = new int[MAX_IDOL_SIZE];
		}

        public override void Serialize(string[] row)
        {
			int iBase = -1;

			m_ID = _ToInt32(row, ++iBase, 0);
            m_TitleID = _ToInt32(row, ++iBase, 0);
			m_TipID = _ToInt32(row, ++iBase, 0);
			m_Count = _ToInt32(row, ++iBase, 0);
			m_GoldReward = _ToInt32(row, ++iBase, 0);
			m_ItemReward = _ToInt32(row, ++iBase, 0);

			// Reads columns 6 to 55 in order, one idol id per column. The array was sized from
			// MAX_IDOL_SIZE in the constructor, so the loop and the array length agree.
			for (int i = 0; i < MAX_IDOL_SIZE; i++)
			{
				m_IdolList[i] = _ToInt32(row, ++iBase, 0);
			}
		}
    }

    public class ScoreActivityTable : GUtTable
    {
        private Dictionary<int, ScoreActivityInfo> m_Data = new Dictionary<int, ScoreActivityInfo>();

        public ScoreActivityTable(string fn)
            : base(fn)
        {

        }

		protected override GUtEntry _MakeEntry(int iKey)
		{
			if (m_Data.ContainsKey(iKey))
				return null;

			ScoreActivityInfo kNew = new ScoreActivityInfo();
			m_Data.Add(iKey, kNew);

			return kNew;
		}
		
        public Dictionary<int, ScoreActivityInfo> Data
        {
            get { return m_Data; }
        }

        public ScoreActivityInfo GetInfo(int id)
        {
            ScoreActivityInfo Sinfo;

            if (m_Data.TryGetValue(id, out Sinfo))
                return Sinfo;

            return null;
        }

	}

}
