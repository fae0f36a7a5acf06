namespace Game
{
    /// <summary>
    /// "result" of store/purchaseMoney; the client only names the failure it assumes when the key
    /// is missing. The purchase itself is judged by the reply's ErrorCode.
    /// </summary>
    public enum PurchaseMoneyResult
    {
        Error = 1,
    }
}
