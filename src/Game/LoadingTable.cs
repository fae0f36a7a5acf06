/*
 * Keeps LoadingInfo rows by key; _MakeEntry registers one blank entry per new key and returns null
 * for a repeat, and GetInfo returns the entry or null.
 */
using System.Collections.Generic;


namespace Game {
    public class LoadingTable : GUtTable
    {
        private Dictionary<int, LoadingInfo> m_Data = new Dictionary<int, LoadingInfo>();

		public LoadingTable( string fn ) : base(fn)
        {

		}
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
            {
                return null;
            }
            LoadingInfo info = new LoadingInfo();
            m_Data.Add(iKey, info);
            return info;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers can enumerate every loaded row.
        /// </summary>
        public Dictionary<int, LoadingInfo> Data
        {
            get { return m_Data; }
        }

        public LoadingInfo GetInfo(int id)
        {
            LoadingInfo info = null;
            if (m_Data.TryGetValue(id, out info))
            {
                return info;
            }
            return null;
        }
	}
}
