using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The calls of one idol. Columns: idol id, the idol's call voices, the idol's audios; both are
    /// names joined by ',' (e.g. "5-1,5-2"), so the cell is written in quotes. Each name is a row
    /// of the CallTime table and the item name of its GiftList card.
    /// </summary>
    public class CallEntry : GUtEntry
    {
        public int m_IdolID;
        public string m_Voice = string.Empty;
        public string m_Audio = string.Empty;

        public CallEntry()
        {
        }

        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_IdolID = _ToInt32(row, ++iBase, 0);
            m_Voice = row[++iBase];
            m_Audio = row[++iBase];
        }
    }

    /// <summary>
    /// The idols' calls, by idol id. The Get_ accessors index the map directly, so an unknown idol
    /// throws KeyNotFoundException.
    /// </summary>
    public class CallTable : GUtTable
    {
        private Dictionary<int, CallEntry> m_Data = new Dictionary<int, CallEntry>();

        public CallTable(string fileName)
            : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_Data.ContainsKey(iKey))
                return null;

            CallEntry kNew = new CallEntry();
            m_Data.Add(iKey, kNew);
            return kNew;
        }

        public Dictionary<int, CallEntry> Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// The voice names as the table joins them.
        /// </summary>
        public string Get_VoiceFileName(int idolID)
        {
            return m_Data[idolID].m_Voice;
        }

        /// <summary>
        /// A new list on every call, so the caller may change it.
        /// </summary>
        public List<string> Get_VoiceList(int idolID)
        {
            return _Split(m_Data[idolID].m_Voice);
        }

        /// <summary>
        /// A new list on every call, so the caller may change it.
        /// </summary>
        public List<string> Get_AudioList(int idolID)
        {
            return _Split(m_Data[idolID].m_Audio);
        }

        private static List<string> _Split(string names)
        {
            List<string> list = new List<string>();
            foreach (string name in names.Split(','))
            {
                if (name.Length > 0)
                    list.Add(name);
            }
            return list;
        }
    }
}
