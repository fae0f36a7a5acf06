/*
 * Holds one row of an ID followed by four integers, read from columns 1 to 4 into m_Up.
 */
namespace Game {
    public class GatherUpInfo : GUtEntry
    {
        public int id;
        public int[] m_Up;
        public GatherUpInfo()
        {
            this.m_Up = new int[4];
        }
		public override void Serialize(string[] row)
		{
			int col = -1;
            this.id = _ToInt32(row, ++col, 0);
            for (int col1 = 0; col1 < 4; col1++)
            {
                this.m_Up[col1] = _ToInt32(row, ++col, 0);
            }
		}
	}
}
