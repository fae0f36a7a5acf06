using UnityEngine;
using System.Collections.Generic;
using Game;

/// <summary>
/// The store the bank pages talk to. The game is an Android build, so every store call goes to
/// AndroidStoreManger, which also holds the one purchase callback. The product list comes from the
/// game server (store/itemlist); the store then gives each product its local price.
/// </summary>
public class AppStoreManager
{
    private AppStoreManager() { }

    private static AppStoreManager mInstance = null;

    public static AppStoreManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AppStoreManager();
            }

            return mInstance;
        }
    }

    private List<PaymentKind> _PaymentSet = new List<PaymentKind>();
    private Dictionary<PaymentKind, List<AppStore.Product>> _ServerProductListSet;
    private AppStoreProductList _ProductList;

    /// <summary>
    /// The payment kinds of this platform. The bank sells through the first one.
    /// </summary>
    public List<PaymentKind> PaymentSet
    {
        get { return _PaymentSet; }
    }

    /// <summary>
    /// The game server's products by payment kind, from the last DownloadProducts.
    /// </summary>
    public Dictionary<PaymentKind, List<AppStore.Product>> ServerProductListSet
    {
        get { return _ServerProductListSet; }
    }

    /// <summary>
    /// Null from DownloadProducts until the products of the current payment kind are priced.
    /// </summary>
    public AppStoreProductList ProductList
    {
        get { return _ProductList; }
    }

    public AppStoreCallBack.PurchaseHanlder PurchaseCallback
    {
        get { return AndroidStoreManger.Instance.PurchaseCallback; }
        set { AndroidStoreManger.Instance.PurchaseCallback = value; }
    }

    /// <summary>
    /// Each platform pays through its own SDK: Google Play through Google billing, and the channel
    /// platforms through the channel's SDK, which also signs the player in.
    /// </summary>
    public void Initialize()
    {
        _PaymentSet = new List<PaymentKind>();
        PlatformKind platform = GameApp.Instance.Platform;
        if (platform == PlatformKind.GooglePlay)
        {
            _PaymentSet.Add(PaymentKind.Google);
        }
        else if (platform == PlatformKind.QH360)
        {
            _PaymentSet.Add(PaymentKind.QH360);
        }
        else if (platform == PlatformKind.UC)
        {
            _PaymentSet.Add(PaymentKind.UC);
        }
        else if (platform == PlatformKind.Unity)
        {
            _PaymentSet.Add(PaymentKind.Unity);
        }

        AndroidStoreManger.Instance.Initialize(_PaymentSet);
    }

    /// <summary>
    /// Asks the game server for its products; ProductList is set once they are priced.
    /// </summary>
    public void DownloadProducts()
    {
        _ProductList = null;
        GameApp.Instance.MsgHandler.Listener.OnGetAppStoreProducts = new MsgListener.Callback(_OnGetAppStoreProducts);
        GameApp.Instance.MsgHandler.GetAppStoreProducts();
    }

    private void _OnGetAppStoreProducts(WebMsg msg)
    {
        AppStoreProductsMsg productsMsg = msg as AppStoreProductsMsg;
        if (productsMsg.ErrorCode != ErrorCode.None)
        {
            Debug.LogWarning("AppStoreManager: the product list did not come");
            return;
        }
        _ServerProductListSet = productsMsg.m_mapProductList;

        // Google Play and Baidu price each product in the player's currency. The channel SDKs sell
        // at the server's price, so their list is ready as it came.
        PaymentKind payWith = AndroidStoreManger.Instance.PayWith;
        if (_ServerProductListSet.ContainsKey(payWith) && (payWith == PaymentKind.Google || payWith == PaymentKind.Baidu))
        {
            AndroidStoreManger.Instance.QueryCallback = _OnQueryProducts;
            AndroidStoreManger.Instance.QueryProducts();
        }
        else
        {
            _OnQueryProducts(string.Empty);
        }
    }

    /// <summary>
    /// When the store could not price them, the products keep the server's price.
    /// </summary>
    private void _OnQueryProducts(string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogWarning("AppStoreManager: the store did not price the products: " + error);
        }

        List<AppStore.Product> products;
        if (!_ServerProductListSet.TryGetValue(AndroidStoreManger.Instance.PayWith, out products))
        {
            products = new List<AppStore.Product>();
        }
        _ProductList = new AppStoreProductList(products);
    }

    public void SetPaymentMethod(PaymentKind ePayment)
    {
        AndroidStoreManger.Instance.SetPaymentMethod(ePayment);
    }

    public void PurchaseItem(string itemID)
    {
        AndroidStoreManger.Instance.PurchaseItem(itemID);
    }

    public void OnPurchaseVerifyFinish()
    {
        AndroidStoreManger.Instance.OnPurchaseVerifyFinish();
    }

    /// <summary>
    /// Shows or hides the connecting dialog of a store request, the one the web requests use.
    /// </summary>
    public void ShowConnectingDialog(bool bShow, string strTargetName)
    {
        if (bShow)
        {
            GameApp.Instance.MsgHandler.ShowConnectingDialog(strTargetName);
        }
        else
        {
            GameApp.Instance.MsgHandler.HideConnectingDialog(strTargetName);
        }
    }
}
