/*
 * Maps numeric IDs to UI text strings loaded through the GUtTable base. _MakeEntry creates one
 * entry per key, each entry is filled from a two-column row, and both FindString lookups turn
 * every "<br>" into a newline.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

namespace Game
{
    public class UIContent : GUtEntry
    {
        public int m_ID;
        public string m_Content = string.Empty;

        public UIContent()
        {
            ;
        }

        public override void Serialize(string[] row)
        {
            int l = -1;
            m_ID = _ToInt32(row, ++l, 0);

            m_Content = row[++l];
        }
    }

    public class UIContentTable : GUtTable
    {
        Dictionary<int,UIContent> m_UIContent = new Dictionary<int,UIContent>();

        public UIContentTable(string fileName)
            : base(fileName)
        {
        }

        public string FindString(int id)
        {
            string content;
            try
            {
                // A missing ID throws from the indexer and is caught below, so the caller sees a
                // marker such as "ErrorStringID:42" instead of an exception.
                content = Data[id].m_Content.Replace("<br>", "\n");
            }
            catch
            {
                content = "ErrorStringID:" + id;
            }
            
            return content;
        }

        public string FindString(string sid)
        {
            string content;
            int id = -1;
            // An unparsable string leaves id at 0, because TryParse writes 0 on failure. A missing
            // entry here yields an empty string rather than the error marker.
            int.TryParse(sid, out id);

            try
            {
                content = Data[id].m_Content.Replace("<br>", "\n");
            }
            catch
            {
                return string.Empty;
            }

            return content;
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            // Duplicate keys return null, so the first row read for an ID is kept.
            if (m_UIContent.ContainsKey(iKey)) return null;
            UIContent u = new UIContent();
            m_UIContent.Add(iKey, u);
            return (GUtEntry)u;
        }

        public Dictionary<int, UIContent> Data
        {
            get { return m_UIContent; }
        }
    }
}
