/*
 * Loads versus-activity rows through the GUtTable base into a dictionary keyed by ID. Each row
 * carries title and tip IDs, a VersusType, a count, gold and item rewards, and a fixed block of
 * idol IDs.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

namespace Game
{
    public class VersusActivityInfo : GUtEntry
    {
        public int m_ID;
        public int m_TitleID;
        public int m_TipID;
        public VersusType m_VersusType;
        public int m_Count;
        public int m_GoldReward;
        public int m_ItemReward;
        /// <summary>
        /// Every row is read with exactly this many idol columns after the seven fixed ones, so a
        /// full row has 57 columns. The value is static and shared by every entry.
        /// </summary>
        public static int MAX_IDOL_SIZE = 50;
        public int[] m_IdolList;

        public VersusActivityInfo()
        {
            m_IdolList = new int[MAX_IDOL_SIZE];
        }

        public override void Serialize(string[] row)
        {
            int l = -1;
            m_ID = _ToInt32(row, ++l, 0);
			m_TitleID = _ToInt32(row, ++l, 0);
			m_TipID = _ToInt32(row, ++l, 0);
			m_VersusType = (VersusType)_ToInt32(row, ++l, 0);
			m_Count = _ToInt32(row, ++l, 0);
			m_GoldReward = _ToInt32(row, ++l, 0);
			m_ItemReward = _ToInt32(row, ++l, 0);
            for(int i = 0; i < MAX_IDOL_SIZE; ++i) {
			    // Idol i is read from column 7 + i; the last one comes from column 56.
			    m_IdolList[i] = _ToInt32(row, ++l, 0);
            }
        }
    }

    public class VersusActivityTable : GUtTable
    {
        Dictionary<int, VersusActivityInfo> m_Data = new Dictionary<int, VersusActivityInfo>();

        public VersusActivityTable(string fn)
            : base(fn)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey)) return null;
            VersusActivityInfo u = new VersusActivityInfo();
            m_Data.Add(iKey, u);
            return (GUtEntry)u;
        }

        public Dictionary<int, VersusActivityInfo> Data
        {
            get { return m_Data; }
        }

        public VersusActivityInfo GetInfo(int id)
        {
            VersusActivityInfo info;
            // Returns null for an unknown ID instead of throwing.
            return m_Data.TryGetValue(id, out info) ? info : null;
        }
    }
}
