namespace Game
{
    /// <summary>
    /// "result" of store/purchaseProduct. The server sends 0 when the purchase is made; OK and
    /// Success are the same value. Duplicated means it had been bought already, which the client
    /// treats as made too.
    /// </summary>
    public enum PurchaseProductResult
    {
        Success = 0,
        OK = 0,
        Duplicated = 1,
        Error = 2,
    }
}
