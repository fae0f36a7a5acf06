/*
 * Connects the game's store layer to the Android payment SDKs, one channel at a time.
 * SetPaymentMethod picks PayWith and points the chosen SDK's query and purchase result delegates
 * back at this object's handlers. QueryProducts takes the server product lists from
 * AppStoreManager and asks the SDK for prices of the PayWith list; the query handlers rewrite each
 * product's local price and price text, then fire QueryCallback. PurchaseItem records
 * transactingProduct, shows a connecting dialog and hands off to the SDK; the purchase handlers
 * report through PurchaseCallback and clear transactingProduct. Both callbacks are one-shot,
 * nulled after they fire, so callers set them again before each request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;
										
/// <summary>
/// Lazily created singleton that holds the active payment channel, the per-channel product lists
/// and the in-flight purchase.
/// </summary>
public class AndroidStoreManger
{
    /// <summary>
    /// Private so the only instance is the one Instance creates.
    /// </summary>
    private AndroidStoreManger() { }

	private static AndroidStoreManger mInstance = null;
    /// <summary>
    /// Tells whether Instance has been read yet, without creating the object.
    /// </summary>
    public static bool isActive { get { return mInstance != null; } }

    public static AndroidStoreManger Instance 
    {
        get 
        { 
            // Created on first read; nothing in this class clears mInstance again.
            if(mInstance == null)
            {
                mInstance = new AndroidStoreManger();
            }

            return mInstance;
        }
    }		

	#region ~ Setup & Query @ Android
	public delegate void FnSetup(Dictionary<string, object> sParam);
	public FnSetup Setup;		

	public delegate void FnSearchItem(string ProductID);
	/// <summary>
	/// Assigned only for PaymentKind.Google in SetPaymentMethod; CallSearchItem(string) is its one
	/// caller here.
	/// </summary>
	public FnSearchItem SearchItem;
	
	public delegate void FnSearchItemByList(List<string> lstProductID);
	/// <summary>
	/// Batch price query used by QueryProducts. SetPaymentMethod assigns it for Google and Baidu
	/// only, so selecting any other kind leaves whatever was assigned before.
	/// </summary>
	public FnSearchItemByList SearhcItemByList;	
	
	#endregion
	
    /// <summary>
    /// Stored in _CallBackSet. Every handler that invokes it sets it to null afterwards, so it must
    /// be set again before each purchase.
    /// </summary>
    public AppStoreCallBack.PurchaseHanlder PurchaseCallback
    {
        get { return _CallBackSet.PurchaseCallback; }
        set { _CallBackSet.PurchaseCallback = value; }
    }
    /// <summary>
    /// One-shot in the same way as PurchaseCallback: cleared by whichever query handler fires it.
    /// </summary>
    public AppStoreCallBack.QueryHanlder QueryCallback
    {
        get { return _CallBackSet.QueryCallback; }
        set { _CallBackSet.QueryCallback = value; }
    }

    private AppStoreCallBack _CallBackSet = new AppStoreCallBack();

    /// <summary>
    /// The list for the current PayWith. It is null when the lists have not been loaded yet or have
    /// no entry for that kind.
    /// </summary>
    public List<AppStore.Product> ProductList
    {
        get
        {
            if (_ProductListSet != null)
            {
                return _ProductListSet.ContainsKey(PayWith) ? _ProductListSet[PayWith] : null;
            }
            return null;
        }
        private set
        {
            _ProductListSet[PayWith] = value;
        }
    }
    /// <summary>
    /// Filled from AppStoreManager.ServerProductListSet in QueryProducts. The query handlers edit
    /// the Product objects they find in it.
    /// </summary>
    private Dictionary<Game.PaymentKind, List<AppStore.Product>> _ProductListSet;
    /// <summary>
    /// Non-null while a purchase is in flight, which blocks a second PurchaseItem.
    /// AndPurchaseFailed and AndPurchaseSuccessful reset it to null.
    /// </summary>
    private AppStore.Product transactingProduct;
    /// <summary>
    /// Created on the first non-cancelled success; entries are only ever added here.
    /// </summary>
    private List<AppStore.TransactionRecord> nonVerifiedTransactions;
    /// <summary>
    /// Count of single-item price replies still awaited, per kind. QueryProducts sets it to the
    /// list size and QueryProductSuccess_Single counts it down; with 3 products it goes 3, 2, 1, 0,
    /// and the third reply completes the query.
    /// </summary>
    private Dictionary<Game.PaymentKind, int> _QueryCount = new Dictionary<Game.PaymentKind, int>();

    /// <summary>
    /// Relies on PayWith having been chosen by SetPaymentMethod first, because the list, the dialog
    /// name and the query delegate all depend on it.
    /// </summary>
    public void QueryProducts()
    {
        _ProductListSet = AppStoreManager.Instance.ServerProductListSet;
        if (!_QueryCount.ContainsKey(PayWith))
        {
            _QueryCount.Add(PayWith, 0);
        }
        // Resets the countdown before the query is sent. Some SDKs reply synchronously from inside
        // SearhcItemByList, and the count must already be in place when they do.
        _QueryCount[PayWith] = ProductList.Count;
        if (ProductList.Count > 0)
        {
            // The same name is built in the query handlers from their payment argument, e.g.
            // "Googleandroid/queryPrice", so the dialog they hide is the one shown here only when
            // that payment equals PayWith.
            string strTargetName = PayWith.ToString() + "android/queryPrice";
            Debug.Log(string.Format("QueryProducts ({0})", strTargetName));
            AppStoreManager.Instance.ShowConnectingDialog(true, strTargetName);
            // Off Android the dialog is shown but no query is sent; only the SDK reply handlers
            // close it.
            if (Application.platform == RuntimePlatform.Android)
            {
                List<string> lstProductID = new List<string>();
                foreach (AppStore.Product product in ProductList)
                {
                    lstProductID.Add(product.ID);
                }
                if (SearhcItemByList != null)
                {
                    SearhcItemByList(lstProductID);
                }
            }
        }
        else
        {
            Debug.LogWarning("Empty product list android" + PayWith.ToString());
            // An empty list is answered at once with the same empty-string result that a
            // successful query gives.
            if (QueryCallback != null)
            {
                QueryCallback(string.Empty);
                QueryCallback = null;
            }
        }
    }

    /// <summary>
    /// itemID must match a Product.ID in the current ProductList.
    /// </summary>
    public void PurchaseItem(string itemID)
    {
        // Only one purchase at a time: a second request is answered with the "5000615" code, the
        // same code used below for an unknown item.
        if (transactingProduct != null)
        {
            Debug.LogWarning(string.Format("The transaction already existed"));
            if (PurchaseCallback != null)
            {
                PurchaseCallback(new Dictionary<string, string>(), "5000615");
                PurchaseCallback = null;
            }
        }
        else
        {
            // Find yields null when no ID matches, so transactingProduct stays null and later
            // purchases are not blocked.
            transactingProduct = ProductList.Find(x => x.ID == itemID);
            if (transactingProduct != null)
            {
                // Must equal the name used by AndPurchaseFailed, AndPurchaseSuccessful and
                // OnPurchaseVerifyFinish to hide the dialog, e.g. "Googleandroid/purchase".
                string strTargetName = PayWith.ToString() + "android/purchase";
                AppStoreManager.Instance.ShowConnectingDialog(true, strTargetName);
                if (Application.platform == RuntimePlatform.Android)
                {
                    //call java.
                    switch (PayWith)
                    {
                        // The Google channel takes only the item ID; the other channels receive
                        // the whole Product.
                        case Game.PaymentKind.Google:
                            {
                                CDaemon<GooglePlayIAB>.Instance.PurchaseItem(itemID);
                            }
                            break;
                        case Game.PaymentKind.Baidu:
                            {
                                // The recharge description is "AccountID:Price:ID", e.g. account
                                // 42, price 6, id "gem1" gives "42:6:gem1". The amount is the
                                // price cast to int, which drops any fraction (6.99 becomes 6).
                                string sRecharge = String.Format("{0}:{1}:{2}", Game.GameApp.Instance.SelfData.AccountID, transactingProduct.Price, transactingProduct.ID);
                                CDaemon<BDMediator>.Instance.Recharge((int)transactingProduct.Price, 10, sRecharge, "coin");
                            }
                            break;
                        case Game.PaymentKind.QH360:
                            {
                                CDaemon<QH360Mediator>.Instance.PurchaseItem(transactingProduct);
                            }
                            break;
                        case Game.PaymentKind.UC:
                            {
                                CDaemon<UCMediator>.Instance.PurchaseItem(transactingProduct);
                            }
                            break;
                        case Game.PaymentKind.Unity:
                            {
                                CDaemon<UnityMediator>.Instance.PurchaseItem(transactingProduct);
                            }
                            break;
                    }
                }
                else
                {
                    // Off Android the purchase fails straight away through AndPurchaseFailed,
                    // which also clears transactingProduct.
                    FakingPurchase(itemID);
                }
            }
            else
            {
                Debug.LogWarning(string.Format("{0} does not exist!!!", itemID));
                if (PurchaseCallback != null)
                {
                    PurchaseCallback(new Dictionary<string, string>(), "5000615");
                    PurchaseCallback = null;
                }
            }
        }
    }
    /// <summary>
    /// Closes the purchase dialog that AndPurchaseSuccessful leaves open after a non-cancelled
    /// success.
    /// </summary>
    public void OnPurchaseVerifyFinish()
    {
        Debug.LogWarning("OnPurchaseVerifyFinish");
        string strTargetName = PayWith.ToString() + "android/purchase";
        AppStoreManager.Instance.ShowConnectingDialog(false, strTargetName);
    }
    public void FakingPurchase(string itemID)
    {
        // Passes the item ID where AndPurchaseFailed expects an error ID, so the callback receives
        // the item ID as its error.
        AndPurchaseFailed(PayWith, itemID);
    }
    /// <summary>
    /// data is split on ':' and the second field is forwarded, e.g. "E:timeout" passes "timeout".
    /// With no ':' the callback is not called but is still cleared.
    /// </summary>
    public void QueryProductFail(Game.PaymentKind payment, string data)
    {
        string strTargetName = payment.ToString() + "android/queryPrice";
        Debug.Log(string.Format("QueryProductFail ({0}): {1} : {2}", payment, data, strTargetName));
        AppStoreManager.Instance.ShowConnectingDialog(false, strTargetName);
        if (QueryCallback != null)
        {
            string[] sArray = data.Split(':');
            if (sArray.Length > 1)
            {
                QueryCallback(sArray[1]);
            }
            QueryCallback = null;
        }
    }

    /// <summary>
    /// Handles one reply in the form "id:price:currency"; _QueryCount decides when the whole query
    /// is done.
    /// </summary>
    public void QueryProductSuccess_Single(Game.PaymentKind payment, string data)
    {
        Debug.Log(string.Format("QueryProductSuccess_Single ({0}): {1}", payment, data));
        // The counter is decremented before the ID is looked up, so replies for unknown IDs still
        // count toward completion.
        _QueryCount[payment]--;

        string[] splitList = data.Split(':');

        AppStore.Product product = _ProductListSet[payment].Find(x => x.ID == splitList[0]);
        if (product != null)
        {
            double productPrice = product.Price;
            // A price of "-1" means the store gave none: the server Price is kept, and the text
            // becomes the price followed by the third field, e.g. "6 ?? ".
            if ("-1" == splitList[1])
            {
                product.LocalPrice = (float)productPrice;
                product.PriceString = string.Format("{0} {1} ", productPrice, (string)splitList[2]);
            }
            else
            {
                System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.Currency;
                // Strips as many leading characters as the currency field is long before parsing
                // with the current culture. For example, "gem1:US$4.99:US$" parses "4.99", giving
                // LocalPrice 4.99 and PriceString "US$4.99".
                string strPrice = splitList[1].Substring(splitList[2].Length);
                try
                {
                    productPrice = double.Parse(strPrice, styles);
                }
                catch (FormatException)
                {
                    // On a parse failure LocalPrice keeps the server price, while PriceString
                    // still shows the store's text.
                    Debug.LogWarning(string.Format("Unable to parse '{0}' with styles {1}.", strPrice, styles.ToString()));
                }
                product.LocalPrice = (float)productPrice;
                product.PriceString = splitList[1];
            }
        }

        // Fires on the last awaited reply. The callback is nulled there, so a count that goes
        // below zero does not fire it again.
        if (_QueryCount[payment] <= 0)
        {
            string strTargetName = payment.ToString() + "android/queryPrice";
            Debug.Log(string.Format("QueryProductSuccess ({0}): {1} : {2}", payment, data, strTargetName));
            AppStoreManager.Instance.ShowConnectingDialog(false, strTargetName);
            if (QueryCallback != null)
            {
                QueryCallback(string.Empty);
                QueryCallback = null;
            }
        }
    }

    /// <summary>
    /// Handles a batch of "id:price:currency" entries joined by '@'. An empty data string splits
    /// into one empty entry, which is skipped, leaving only the dialog close and the callback.
    /// </summary>
    public void QueryProductSuccess(Game.PaymentKind payment, string data)
    {
        string strTargetName = payment.ToString() + "android/queryPrice";
        Debug.Log(string.Format("QueryProductSuccess ({0}): {1} : {2}", payment, data, strTargetName));
        AppStoreManager.Instance.ShowConnectingDialog(false, strTargetName);

        //解析数据
        string[] lstParam = data.Split('@');
        foreach (string param in lstParam)
        {
            string[] splitList = param.Split(':');
            // Entries with fewer than three fields are skipped, which keeps splitList[2] in range
            // below.
            if (3 > splitList.Length)
            {
                continue;
            }
            AppStore.Product product = _ProductListSet[payment].Find(x => x.ID == splitList[0]);
            if (product != null)
            {
                double productPrice = product.Price;
                if ("-1" == splitList[1])
                {
                    product.LocalPrice = (float)productPrice;
                    product.PriceString = string.Format("{0} {1} ", productPrice, (string)splitList[2]);
                }
                else
                {
                    System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.Currency;
                    string strPrice = splitList[1].Substring(splitList[2].Length);
                    try
                    {
                        productPrice = double.Parse(strPrice, styles);
                    }
                    catch (FormatException)
                    {
                        Debug.LogWarning(string.Format("Unable to parse '{0}' with styles {1}.", strPrice, styles.ToString()));
                    }
                    product.LocalPrice = (float)productPrice;
                    product.PriceString = splitList[1];
                }
            }
        }
        // Fires once per batch, no matter how many entries matched.
        if (QueryCallback != null)
        {
            QueryCallback(string.Empty);
            QueryCallback = null;
        }
    }


    /// <summary>
    /// Closes the purchase dialog for the given kind and passes errorID through unchanged.
    /// </summary>
    public void AndPurchaseFailed(Game.PaymentKind payment, string errorID)
    {
        Debug.LogWarning("Failed to errorID : " + errorID);
        string strTargetName = payment.ToString() + "android/purchase";
        AppStoreManager.Instance.ShowConnectingDialog(false, strTargetName);
        if (PurchaseCallback != null)
        {
            PurchaseCallback(new Dictionary<string, string>(), errorID);
            PurchaseCallback = null;
        }
        // Ends the in-flight purchase so the next PurchaseItem is accepted.
        transactingProduct = null;
    }

    /// <summary>
    /// A "cancelpurchase" key marks a cancel. Both paths pass mapParam with an empty error, so the
    /// callback tells them apart by that key.
    /// </summary>
    public void AndPurchaseSuccessful(Game.PaymentKind payment, Dictionary<string, string> mapParam)
    {
        Debug.Log("AndPurchaseSuccessful : mapParam " + MiniJSON.Json.Serialize(mapParam));
        //存储数据信息
        if (!mapParam.ContainsKey("cancelpurchase"))
        {
            // The record captures transactingProduct before it is cleared at the end of this
            // method.
            AppStore.TransactionRecord tempNonTransaction = new AppStore.TransactionRecord();
            tempNonTransaction.platform = payment;
            tempNonTransaction.time = DateTime.UtcNow;
            tempNonTransaction.product = transactingProduct;
            tempNonTransaction.data = string.Empty;

            if (nonVerifiedTransactions == null)
            {
                nonVerifiedTransactions = new List<AppStore.TransactionRecord>();
            }
            nonVerifiedTransactions.Add(tempNonTransaction);
            // The dialog is left open here; OnPurchaseVerifyFinish closes it later.
            if (PurchaseCallback != null)
            {
                PurchaseCallback(mapParam, string.Empty);
                PurchaseCallback = null;
            }
        }
        else
        {
            Debug.Log("AndPurchaseSuccessful : cancelpurchase");
            // Uses PayWith, not the payment argument, to name the dialog.
            string strTargetName = PayWith.ToString() + "android/purchase";
            AppStoreManager.Instance.ShowConnectingDialog(false, strTargetName);
            if (PurchaseCallback != null)
            {
                PurchaseCallback(mapParam, string.Empty);
                PurchaseCallback = null;
            }
        }
        transactingProduct = null;
    }

    /// <summary>
    /// Each listed kind calls SetPaymentMethod, which overwrites PayWith, so the last kind in
    /// PaymentSet becomes the active one.
    /// </summary>
    public void Initialize(List<Game.PaymentKind> PaymentSet)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("AndroidStoreManager.Initialize");
        }
        foreach (Game.PaymentKind payment in PaymentSet)
        {
            if (payment == Game.PaymentKind.Google)
            {
                GooglePlayIAB.PublicKey = GooglePlay.PublicKey;
                // Drops any previous setup-finished handler before initialising again.
                CDaemon<GooglePlayIAB>.Instance.onEventSetupFinished = null;
                CDaemon<GooglePlayIAB>.Instance.Initialize();
            }
            if (payment == Game.PaymentKind.QH360)
            {
                CDaemon<QH360Mediator>.Instance.Initialize();
            }
            if (payment == Game.PaymentKind.UC)
            {
                CDaemon<UCMediator>.Instance.Initialize();
            }
            SetPaymentMethod(payment);
        }
    }

    public Dictionary<Game.PaymentKind, bool> PaymentMethod = new Dictionary<Game.PaymentKind, bool>();
    public string ProductPrefix = string.Empty;
    public Dictionary<string, string> ProductMapping = new Dictionary<string, string>();
    /// <summary>
    /// Selects which product list, dialog names and purchase SDK the other methods use.
    /// </summary>
    public Game.PaymentKind PayWith = Game.PaymentKind.Google;
    /// <summary>
    /// Google and Baidu wire both the query and purchase delegates; QH360, UC and Unity wire
    /// purchases only. Any other kind changes nothing, PayWith included.
    /// </summary>
    public void SetPaymentMethod(Game.PaymentKind ePayment)
    {
        Debug.Log("SetPayment = " + ePayment);

        if (ePayment == Game.PaymentKind.Google) //Google
        {
            Debug.Log("AndroidStoreManager: pay with google billing");
            SearchItem = CDaemon<GooglePlayIAB>.Instance.queryProduct;
            SearhcItemByList = CDaemon<GooglePlayIAB>.Instance.queryProduct;
            CDaemon<GooglePlayIAB>.Instance.OnAndPurchaseSucceed = AndPurchaseSuccessful;
            CDaemon<GooglePlayIAB>.Instance.OnAndPurchaseFail = AndPurchaseFailed;
            CDaemon<GooglePlayIAB>.Instance.AndQueryCallback = QueryProductSuccess;
            CDaemon<GooglePlayIAB>.Instance.AndQueryCallback_Single = QueryProductSuccess_Single;
            CDaemon<GooglePlayIAB>.Instance.AndQueryFailCallback = QueryProductFail;
            PayWith = Game.PaymentKind.Google;
        }
        else if (ePayment == Game.PaymentKind.Baidu)
        {
            Debug.Log("AndroidStoreManager: pay with biadu billing");
            SearhcItemByList = CDaemon<BDMediator>.Instance.QueryProduct;
            CDaemon<BDMediator>.Instance.OnAndPurchaseSucceed = AndPurchaseSuccessful;
            CDaemon<BDMediator>.Instance.OnAndPurchaseFail = AndPurchaseFailed;
            CDaemon<BDMediator>.Instance.AndQueryCallback = QueryProductSuccess;
            CDaemon<BDMediator>.Instance.AndQueryCallback_Single = QueryProductSuccess_Single;
            CDaemon<BDMediator>.Instance.AndQueryFailCallback = QueryProductFail;
            PayWith = Game.PaymentKind.Baidu;
        }
        else if (ePayment == Game.PaymentKind.QH360)
        {
            Debug.Log("AndroidStoreManager: pay with QH360");
            CDaemon<QH360Mediator>.Instance.OnPurchaseSucceed = AndPurchaseSuccessful;
            CDaemon<QH360Mediator>.Instance.OnPurchaseFail = AndPurchaseFailed;
            PayWith = Game.PaymentKind.QH360;
        }
        else if (ePayment == Game.PaymentKind.UC)
        {
            Debug.Log("AndroidStoreManager: pay with UC");
            CDaemon<UCMediator>.Instance.OnPurchaseSucceed = AndPurchaseSuccessful;
            CDaemon<UCMediator>.Instance.OnPurchaseFail = AndPurchaseFailed;
            PayWith = Game.PaymentKind.UC;
        }
        else if (ePayment == Game.PaymentKind.Unity)
        {
            Debug.Log("AndroidStoreManager: pay with UnitySDK");
            CDaemon<UnityMediator>.Instance.OnPurchaseSucceed = AndPurchaseSuccessful;
            CDaemon<UnityMediator>.Instance.OnPurchaseFail = AndPurchaseFailed;
            PayWith = Game.PaymentKind.Unity;
        }
    }

    public void CallSearchItem(string sProductID)
    {
        string sShopProductID = sProductID;
        if (SearchItem != null) SearchItem(sShopProductID);
    }

    public void CallSearchItem(List<string> lstProductID)
    {
        if (SearhcItemByList != null) SearhcItemByList(lstProductID);
    }

    /// <summary>
    /// Reverse lookup from a store ID to a game ID when its first ProductPrefix.Length characters
    /// equal ProductPrefix. With prefix "com.g." and mapping {"gem1": "com.g.gem1"}, "com.g.gem1"
    /// returns "gem1"; an ID with no matching value is returned unchanged.
    /// </summary>
    public string GetGameProductID(string sProductID)
    {
        string sGameProductID = sProductID;
        if (sGameProductID.Substring(0, ProductPrefix.Length) == ProductPrefix)
        {
            foreach (var product in ProductMapping)
            {
                if (sGameProductID == product.Value)
                {
                    sGameProductID = product.Key;
                    break;
                }
            }
        }
        Debug.Log("GetGameProductID = " + sGameProductID);
        return sGameProductID;
    }
}
