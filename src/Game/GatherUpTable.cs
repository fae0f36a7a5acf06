/*
 * Keeps GatherUpInfo rows by key: _MakeEntry creates one blank entry per unseen key, returning
 * null on a repeat, and GetInfo yields the entry or null.
 */
using System.Collections.Generic;

namespace Game {
    public class GatherUpTable : GUtTable
    {
        private Dictionary<int, GatherUpInfo> m_Data = new Dictionary<int, GatherUpInfo>();

		public GatherUpTable( string fn ) : base(fn)
        {

		}
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
            {
                return null;
            }
            GatherUpInfo info = new GatherUpInfo();
            m_Data.Add(iKey, info);
            return info;
        }

        /// <summary>
        /// Hands out the live dictionary itself, so changes made by callers affect later GetInfo
        /// lookups.
        /// </summary>
        public Dictionary<int, GatherUpInfo> Data
        {
            get { return m_Data; }
        }

        public GatherUpInfo GetInfo(int id)
        {
            GatherUpInfo info = null;
            if (m_Data.TryGetValue(id, out info))
            {
                return info;
            }
            return null;
        }
	}
}
