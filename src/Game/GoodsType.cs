namespace Game
{
    /// <summary>
    /// Kind of a gift in the Goods table (column 2, GatherGoodsInfo). No kind is named by the
    /// client; the value is kept as the table gives it.
    /// </summary>
    public enum GoodsType
    {
    }
}
