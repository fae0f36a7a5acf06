// Stand-in for the Unity channel SDK bridge (UnityMediator), the Android plug-in that signs players
// in and takes payments through a distribution channel's SDK. No channel SDK is here: it names no
// channel, asks for no anti-addiction check, its sign-in reports failure through OnLoginFail and
// its payment answers unpaid through OnPurchaseFail, each on a later frame. Toast messages are kept
// in Toasts.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMediator : CDaemon<UnityMediator>
{
    public delegate void OnLoginCallback(string msg);
    public delegate void OnAntiAddicitionCallback();

    /// <summary>
    /// The channel account of a signed-in player.
    /// </summary>
    public class UserData
    {
        public string AccessToken = string.Empty;
    }

    /// <summary>
    /// Every text ToastMessage was given, in order.
    /// </summary>
    public static List<string> Toasts = new List<string>();

    private Game.PaymentKind ThisPayment = Game.PaymentKind.Unity;
    private AndroidCallBack _CallBackSet = new AndroidCallBack();
    private UserData _UserInfo = new UserData();

    public OnLoginCallback OnLoginSucceed { get; set; }
    public OnLoginCallback OnLoginFail { get; set; }
    public OnAntiAddicitionCallback OnAntiAddicition { get; set; }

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

    /// <summary>
    /// The distribution channel of this build; none.
    /// </summary>
    public string ChannelName
    {
        get { return string.Empty; }
    }

    public string ModeString
    {
        get { return "release"; }
    }

    /// <summary>
    /// The anti-addiction kind of the player; 0 asks for no check.
    /// </summary>
    public int UserANTIType
    {
        get { return 0; }
    }

    public bool IsLogin
    {
        get { return false; }
    }

    public UserData UserInfo
    {
        get { return _UserInfo; }
    }

    public void Initialize()
    {
        Debug.Log("UnityMediator Initialize: no channel SDK on this device.");
    }

    public void Login()
    {
        StartCoroutine(_AnswerLogin());
    }

    /// <summary>
    /// Without a channel there is nothing to ask, so OnAntiAddicition is not called.
    /// </summary>
    public void AntiAddictionQuery()
    {
        Debug.Log("UnityMediator AntiAddictionQuery: no channel, no anti-addiction check.");
    }

    public void SubmitGameInfo()
    {
    }

    public void PurchaseItem(AppStore.Product product)
    {
        StartCoroutine(_AnswerPurchase(product.ID));
    }

    public void ToastMessage(string msg)
    {
        Debug.Log("UnityMediator ToastMessage: " + msg);
        Toasts.Add(msg);
    }

    public void Exit()
    {
        Application.Quit();
    }

    private IEnumerator _AnswerLogin()
    {
        yield return null;
        if (OnLoginFail != null)
        {
            OnLoginFail("no channel SDK on this device");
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
