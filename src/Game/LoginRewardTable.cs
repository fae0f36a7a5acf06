/*
 * Loads login-reward rows, each an ID and two reward pairs of item ID and amount, into a
 * dictionary that FindEntry reads; _MakeEntry adds one blank entry per new key.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// login reward data entry
    /// </summary>
    public class LoginRewardEntry : GUtEntry
    {
        #region [varient]

        public int m_ID;
        public int m_RewardID0;
        public int m_RewardAmount0;
        public int m_RewardID1;
        public int m_RewardAmount1;

        #endregion

        #region [method]
        public LoginRewardEntry()
        {
            
        }

        /// <summary>
        /// Column order is ID, first reward ID and amount, second reward ID and amount, so columns
        /// 0 to 4.
        /// </summary>
        public override void Serialize(string[] row)
        {
	        int col = -1;
            this.m_ID = _ToInt32(row, ++col, 0);
            this.m_RewardID0 = _ToInt32(row, ++col, 0);
            this.m_RewardAmount0 = _ToInt32(row, ++col, 0);
            this.m_RewardID1 = _ToInt32(row, ++col, 0);
            this.m_RewardAmount1 = _ToInt32(row, ++col, 0);
        }
        #endregion

    }

    /// <summary>
    /// login reward daily data table
    /// </summary>
    public class LoginRewardTable : GUtTable
    {
        #region [varient]

        /// <summary>
        /// loginReward item data entries
        /// </summary>
        private Dictionary<int, LoginRewardEntry> m_LoginRewardMap = new Dictionary<int, LoginRewardEntry>();
        #endregion

        #region [function]

        public LoginRewardTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            // A repeated key returns null and keeps the entry created first.
            if( m_LoginRewardMap.ContainsKey(iKey) )
            {
                return null;
            }

            LoginRewardEntry loginRewardEntry = new LoginRewardEntry();
            m_LoginRewardMap.Add(iKey, loginRewardEntry);
            return loginRewardEntry;
        }

        /// <summary>
        /// Returns null for an unknown ID instead of throwing, since the indexer below runs only
        /// after ContainsKey succeeded.
        /// </summary>
        public LoginRewardEntry FindEntry(int id)
        {
            if (!m_LoginRewardMap.ContainsKey(id))
            {
                return null;
            }

            return m_LoginRewardMap[id];
        }

        #endregion
    }
}
