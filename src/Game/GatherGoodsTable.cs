/*
 * Indexes GatherGoodsInfo rows by key; _MakeEntry adds one blank entry per new key and GetInfo
 * returns it or null.
 */
using System.Collections.Generic;

namespace Game {
    public class GatherGoodsTable : GUtTable
    {
        private Dictionary<int, GatherGoodsInfo> m_Data = new Dictionary<int, GatherGoodsInfo>();

		public GatherGoodsTable( string fn ) : base(fn)
        {

		}
        /// <summary>
        /// A duplicate key yields null and keeps the existing entry; Data exposes this same live
        /// dictionary.
        /// </summary>
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
            {
                return null;
            }
            GatherGoodsInfo cgInfo = new GatherGoodsInfo();
            m_Data.Add(iKey, cgInfo);
            return cgInfo;
        }

        public Dictionary<int, GatherGoodsInfo> Data
        {
            get { return m_Data; }
        }

        public GatherGoodsInfo GetInfo(int id)
        {
            GatherGoodsInfo info = null;
            if (m_Data.TryGetValue(id, out info))
            {
                return info;
            }
            return null;
        }
	}
}
