/*
 * Keeps SystemMailInfo templates by key, creating one blank entry per new key in _MakeEntry and
 * returning null for a repeat; Data exposes the live dictionary.
 */
using System.Collections.Generic;

namespace Game {
    public class SystemMailInfoTable: GUtTable
    {
        #region

        private Dictionary<int, SystemMailInfo> m_Data;

        #endregion

        #region

        public SystemMailInfoTable( string fn) : base(fn)
        {
            m_Data = new Dictionary<int, SystemMailInfo>();
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
            {
                return null;
            }
            SystemMailInfo info = new SystemMailInfo();
            m_Data.Add(iKey, info);
            return info;
        }

        public Dictionary<int, SystemMailInfo> Data
        {
            get { return m_Data; }
        }

        #endregion
    }
}
