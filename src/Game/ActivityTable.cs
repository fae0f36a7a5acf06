/*
 * Keeps the ActivityInfo rows that the GUtTable base creates, indexed by their key, and lets
 * callers look one up by id.
 */
using System.Collections.Generic;

namespace Game
{
    public class ActivityTable : GUtTable
    {
        private Dictionary<int, ActivityInfo> m_Data = new Dictionary<int, ActivityInfo>();
        
        public ActivityTable(string fn)
            : base(fn)
        {
        }

        /// <summary>
        /// A repeated key gets null, so only the first row for that key is kept.
        /// </summary>
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey) == true)
            {
                return null;
            }

            var info = new ActivityInfo();
            m_Data.Add(iKey, info);
            return info;
        }

        public Dictionary<int, ActivityInfo> Data { get { return m_Data; } }

        public ActivityInfo GetInfo(int id)
        {
            ActivityInfo info;
            // An unknown id gives null.
            return m_Data.TryGetValue(id, out info) ? info : null;
        }
    }
}
