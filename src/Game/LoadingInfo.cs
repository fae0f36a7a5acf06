/*
 * Holds one loading row: an ID in column 0, then title and info text taken directly from columns 1
 * and 2.
 */
namespace Game
{
    public class LoadingInfo : GUtEntry
    {
        public int id;
        public string m_Title = string.Empty;
        public string m_Info = string.Empty;

        public LoadingInfo()
        {
        }

        public override void Serialize(string[] row)
        {
            int col = -1;
            this.id = _ToInt32(row, ++col, 0);
            this.m_Title = row[++col];
            this.m_Info = row[++col];
        }
    }
}
