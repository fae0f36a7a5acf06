using System.Collections.Generic;

/// <summary>
/// Holds the store's purchase and query callbacks. Each property is a plain get/set over its field,
/// so assigning replaces the earlier handler and an unset one stays null.
/// </summary>
public class AppStoreCallBack
{
    /// <summary>
    /// An empty error means the store took the payment, and mapParam holds what the server needs
    /// to verify it; otherwise mapParam is empty.
    /// </summary>
    public delegate void PurchaseHanlder(Dictionary<string, string> mapParam, string error);
    /// <summary>
    /// An empty error means the products were priced.
    /// </summary>
    public delegate void QueryHanlder(string error);

    PurchaseHanlder mPurchaseCallback;
    QueryHanlder mQueryCallback;

    public PurchaseHanlder PurchaseCallback
    {
        get
        {
            return mPurchaseCallback;
        }
        set
        {
            mPurchaseCallback = value;
        }
    }
    public QueryHanlder QueryCallback
    {
        get
        {
            return mQueryCallback;
        }
        set
        {
            mQueryCallback = value;
        }
    }
}
