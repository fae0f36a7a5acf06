// Stand-in for the Google Play in-app billing plug-in (GooglePlayIAB). There is no Google Play
// here, so nobody pays: every purchase is answered unpaid through OnAndPurchaseFail on a later
// frame, and a price query answers every product asked with no store price ("-1"), so that the
// game keeps the price its own server gave. Only a test's own call (TestPaysNextPurchase) makes a
// purchase answer as paid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayIAB : CDaemon<GooglePlayIAB>
{
    private Game.PaymentKind ThisPayment = Game.PaymentKind.Google;
    private AndroidCallBack _CallBackSet = new AndroidCallBack();

    /// <summary>
    /// The licence key the store checks its receipts with (GooglePlay.PublicKey).
    /// </summary>
    public static string PublicKey { get; set; }

    /// <summary>
    /// Set only by a test: the next purchase then answers as paid, once, through
    /// OnAndPurchaseSucceed with an unsigned receipt.
    /// </summary>
    public static bool TestPaysNextPurchase = false;

    /// <summary>
    /// Called when the billing service is set up. There is no billing service here, so it never is.
    /// </summary>
    public Action onEventSetupFinished = null;

    public AndroidCallBack.AndPurchaseSucceed OnAndPurchaseSucceed
    {
        get { return _CallBackSet.OnAndPurchaseSucceed; }
        set { _CallBackSet.OnAndPurchaseSucceed = value; }
    }
    public AndroidCallBack.AndPurchaseFail OnAndPurchaseFail
    {
        get { return _CallBackSet.OnAndPurchaseFail; }
        set { _CallBackSet.OnAndPurchaseFail = value; }
    }
    public AndroidCallBack.AndQueryHanlder AndQueryCallback
    {
        get { return _CallBackSet.AndQueryCallback; }
        set { _CallBackSet.AndQueryCallback = value; }
    }
    public AndroidCallBack.AndQueryHanlder_Single AndQueryCallback_Single
    {
        get { return _CallBackSet.AndQueryCallback_Single; }
        set { _CallBackSet.AndQueryCallback_Single = value; }
    }
    public AndroidCallBack.AndQueryFail AndQueryFailCallback
    {
        get { return _CallBackSet.AndQueryFailCallback; }
        set { _CallBackSet.AndQueryFailCallback = value; }
    }

    public void Initialize()
    {
        Debug.Log("GooglePlayIAB Initialize: no Google Play billing service on this device.");
    }

    public void queryProduct(string productID)
    {
        StartCoroutine(_AnswerQuery(new List<string> { productID }));
    }

    public void queryProduct(List<string> lstProductID)
    {
        StartCoroutine(_AnswerQuery(new List<string>(lstProductID)));
    }

    public void PurchaseItem(string productID)
    {
        bool paid = TestPaysNextPurchase;
        TestPaysNextPurchase = false;
        StartCoroutine(_AnswerPurchase(productID, paid));
    }

    /// <summary>
    /// Each product comes back as "id:-1:": no local price and no currency.
    /// </summary>
    private IEnumerator _AnswerQuery(List<string> lstProductID)
    {
        yield return null;
        foreach (string productID in lstProductID)
        {
            if (AndQueryCallback_Single != null)
            {
                AndQueryCallback_Single(ThisPayment, string.Format("{0}:-1:", productID));
            }
        }
    }

    private IEnumerator _AnswerPurchase(string productID, bool paid)
    {
        yield return null;
        if (!paid)
        {
            Debug.Log("GooglePlayIAB: purchase of " + productID + " not paid.");
            if (OnAndPurchaseFail != null)
            {
                OnAndPurchaseFail(ThisPayment, productID);
            }
            yield break;
        }

        Dictionary<string, object> purchase = new Dictionary<string, object>()
        {
            {"productId", productID},
            {"purchaseTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds},
            {"purchaseState", 0}
        };
        Dictionary<string, string> mapParam = new Dictionary<string, string>()
        {
            {"store", "googleplay"},
            {"purchase", MiniJSON.Json.Serialize(purchase)},
            {"sign", string.Empty}
        };
        if (OnAndPurchaseSucceed != null)
        {
            OnAndPurchaseSucceed(ThisPayment, mapParam);
        }
    }
}
