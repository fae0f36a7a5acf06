using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One text of the OfflineContent table: id, text.
    /// </summary>
    public class OfflineContent : GUtEntry
    {
        public int m_ID;
        public string m_Content = string.Empty;

        public OfflineContent()
        {
        }

        public override void Serialize(string[] row)
        {
            int l = -1;
            m_ID = _ToInt32(row, ++l, 0);

            m_Content = row[++l];
        }
    }

    /// <summary>
    /// Texts the client needs before, or without, the downloaded UI_content table: connecting,
    /// login errors, message box buttons. Read the same way as UIContentTable.
    /// </summary>
    public class OfflineContentTable : GUtTable
    {
        Dictionary<int, OfflineContent> m_OfflineContent = new Dictionary<int, OfflineContent>();

        public OfflineContentTable(string fileName)
            : base(fileName)
        {
        }

        /// <summary>
        /// "&lt;br&gt;" becomes a line break. A missing id gives "ErrorStringID:&lt;id&gt;".
        /// </summary>
        public string FindString(int id)
        {
            OfflineContent content;
            if (m_OfflineContent.TryGetValue(id, out content))
                return content.m_Content.Replace("<br>", "\n");

            return "ErrorStringID:" + id;
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_OfflineContent.ContainsKey(iKey)) return null;
            OfflineContent u = new OfflineContent();
            m_OfflineContent.Add(iKey, u);
            return (GUtEntry)u;
        }
    }
}
