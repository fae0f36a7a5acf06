/*
 * Holds one gather-goods row read in column order: ID, price, goods type, value, gold reward, item
 * reward, effect, then six word IDs in columns 7 to 12.
 */
namespace Game {
    public class GatherGoodsInfo : GUtEntry
    {
        public int m_ID;
        public int m_Price;
        public GoodsType m_GoodsType;
        public int m_Value;
        public int m_GoldReward;
        public int m_ItemReward;
        public int m_Effect;

        public static int MAX_WORD_SIZE = 6;
		public int []m_WordList;
        public GatherGoodsInfo()
        {
            // Sized from MAX_WORD_SIZE here while Serialize loops to its current value, so the two
            // must match.
            this.m_WordList = new int[GatherGoodsInfo.MAX_WORD_SIZE];
        }
		public override void Serialize(string[] row)
		{
			int col = -1;
            this.m_ID = _ToInt32(row, ++col, 0);
            this.m_Price = _ToInt32(row, ++col, 0);
            // The integer is cast straight to GoodsType, which C# allows even for values outside
            // the declared members.
            this.m_GoodsType = (GoodsType)_ToInt32(row, ++col, 0);
            this.m_Value = _ToInt32(row, ++col, 0);
            this.m_GoldReward = _ToInt32(row, ++col, 0);
            this.m_ItemReward = _ToInt32(row, ++col, 0);
            this.m_Effect = _ToInt32(row, ++col, 0);
            for (int i = 0; i < MAX_WORD_SIZE; i++)
            {
                this.m_WordList[i] = _ToInt32(row, ++col, 0);
            }
		}
	}
}
