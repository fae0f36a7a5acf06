// Stand-in for the UC channel SDK bridge (UCMediator). The UC SDK is not here: its sign-in reports
// failure through OnLoginFail and its payment answers unpaid through OnPurchaseFail, each on a
// later frame.
using System.Collections;
using UnityEngine;

public class UCMediator : CDaemon<UCMediator>
{
    public delegate void OnLoginCallback(string msg);

    private Game.PaymentKind ThisPayment = Game.PaymentKind.UC;
    private AndroidCallBack _CallBackSet = new AndroidCallBack();

    public OnLoginCallback OnLoginSucceed { get; set; }
    public OnLoginCallback OnLoginFail { get; set; }

    public AndroidCallBack.AndPurchaseSucceed OnPurchaseSucceed
    {
        get { return _CallBackSet.OnAndPurchaseSucceed; }
        set { _CallBackSet.OnAndPurchaseSucceed = value; }
    }
    public AndroidCallBack.AndPurchaseFail OnPurchaseFail
    {
        get { return _CallBackSet.OnAndPurchaseFail; }
        set { _CallBackSet.OnAndPurchaseFail = value; }
    }

    public string ModeString
    {
        get { return "release"; }
    }

    public void Initialize()
    {
        Debug.Log("UCMediator Initialize: no UC SDK on this device.");
    }

    public void Login()
    {
        StartCoroutine(_AnswerLogin());
    }

    public void PurchaseItem(AppStore.Product product)
    {
        StartCoroutine(_AnswerPurchase(product.ID));
    }

    private IEnumerator _AnswerLogin()
    {
        yield return null;
        if (OnLoginFail != null)
        {
            OnLoginFail("no UC SDK on this device");
        }
    }

    private IEnumerator _AnswerPurchase(string productID)
    {
        yield return null;
        if (OnPurchaseFail != null)
        {
            OnPurchaseFail(ThisPayment, productID);
        }
    }
}
