/*
 * Holds a system mail template: ID, sender, title and up to four content formats, one per
 * attachment kind.
 */
namespace Game
{
    public class SystemMailInfo : GUtEntry
    {
        public int m_ID;
        private string m_Sender = string.Empty;
        public string m_Title = string.Empty;
        public string[] m_Formats = new string[4];

        public SystemMailInfo()
        {
        }
        public override void Serialize(string[] row)
        {
            int col = -1;
            m_ID = _ToInt32(row, ++col, 0);
            m_Sender = row[++col];
            m_Title = row[++col];
            // Copies at most four further cells and stops at the row's end, leaving missing format
            // slots null.
            for (int i = 1; i < 5 && col + 1 < row.Length; i++)
            {
                m_Formats[i - 1] = row[++col];
            }
        }

        public string Sender
        {
            get { return m_Sender; }
        }

        public string Title
        {
            get { return m_Title; }
        }

        public string ContentFormat(AttachmentKind kind)
        {
            // Kind value 1 selects slot 0; a kind of 0 or above 4 falls outside the array and
            // throws.
            return m_Formats[(int)kind - 1];
        }
    }
}
