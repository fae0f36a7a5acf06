/*
 * Loads reward rows whose 18 rate columns become cumulative thresholds for a weighted pick, and
 * stores them by key. FindEntry returns null when the id is absent.
 */
using System.Collections.Generic;
namespace Game
{
    public class RandomRewardEntry : GUtEntry
    {
        public int m_ID;
        public int m_MinSilverCoins;
        public int m_MaxSilverCoins;
        public int[] m_RandomRewardRate = new int[19];
        public int m_CummulativeProb;

		public RandomRewardEntry()
		{

		}

        public override void Serialize(string[] row)
        {
            int iBase = -1;

            m_ID = _ToInt32(row, ++iBase, 0);
            m_MinSilverCoins = _ToInt32(row, ++iBase, 0);
            m_MaxSilverCoins = _ToInt32(row, ++iBase, 0);

            // RtIdx tracks the last slot with a nonzero rate, so each new nonzero slot adds onto
            // the previous threshold, while slot 0 collects the running total. Example: rates
            // 0,5,0,3 in slots 1 to 4 turn the slots into 0,5,0,8, and the total is 8. Zero-rate
            // slots stay 0. The sums assume a fresh entry, since slot 0 is never reset.
            int RtIdx = 0;
            for (var i = 1; i < m_RandomRewardRate.Length; i++)
            {
                var iData = _ToInt32(row, ++iBase, 0);
                if (iData == 0)
                    continue;
                m_RandomRewardRate[i] = iData;
                m_RandomRewardRate[i] += m_RandomRewardRate[RtIdx];
                RtIdx = i;
                //累加各道具機率
                m_RandomRewardRate[0] += iData;
            }
            //指定道具總機率
            m_CummulativeProb = m_RandomRewardRate[0];
        }
    }

    public class RandomRewardTable : GUtTable
    {
        private Dictionary<int, RandomRewardEntry> m_randomRewardMap = new Dictionary<int, RandomRewardEntry>();

        public RandomRewardTable(string fileName)
            : base(fileName)
        { }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_randomRewardMap.ContainsKey(iKey))
                return null;
            var randomReward = new RandomRewardEntry();
            m_randomRewardMap.Add(iKey, randomReward);
            return randomReward;
        }

        public RandomRewardEntry FindEntry(int id)
        {
            if (!m_randomRewardMap.ContainsKey(id))
                return null;
            return m_randomRewardMap[id];
        }

    }


}
