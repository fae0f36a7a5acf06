/*
 * Indexes GatherActivityInfo rows by key: _MakeEntry creates and registers one blank entry per new
 * key, and GetInfo looks entries up.
 */
using System.Collections.Generic;

namespace Game {
    public class GatherActivityTable : GUtTable
    {
        private Dictionary<int, GatherActivityInfo> m_Data = new Dictionary<int, GatherActivityInfo>();

		public GatherActivityTable( string fn ) : base(fn)
        {

		}
        /// <summary>
        /// Returns null for a key already present, keeping the first entry; otherwise the returned
        /// instance is the one stored under iKey.
        /// </summary>
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
            {
                return null;
            }
            GatherActivityInfo info = new GatherActivityInfo();
            m_Data.Add(iKey, info);
            return info;
        }

        public Dictionary<int, GatherActivityInfo> Data
        {
            get { return m_Data; }
        }

        public GatherActivityInfo GetInfo(int id)
        {
            GatherActivityInfo info = null;
            if (m_Data.TryGetValue(id, out info))
            {
                return info;
            }
            return null;
        }
	}
}
