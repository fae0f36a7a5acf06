namespace Game
{
    /// <summary>
    /// A way to pay real money. The store list sends it as the integer "type" of each product, and
    /// GameSettings "OperatorPayments" names it as text. AppStore up to Max (excluded) are the
    /// stores; None tags products that belong to no store.
    /// </summary>
    public enum PaymentKind
    {
        None = 0,
        AppStore,
        Google,
        Baidu,
        QH360,
        UC,
        Unity,
        Max
    }
}
