/*
 * Connects the game to a Java mediator object for login and recharge. Initialize creates it and
 * passes this GameObject's name to it; Login, Recharge and ExitApp call into it. msgReceiver takes
 * the JSON messages that come back and routes them by "tag". Each handler base64-decodes the
 * "data" field into JSON and maps its state code onto the login delegates or onto the purchase
 * delegates that AndroidStoreManger wires in. Price queries never reach Java and are answered
 * locally.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public static class BDConfig
{
    public static string appId = "YOUR_BAIDU_APP_ID";
    public static string appKey = "YOUR_BAIDU_APP_KEY";
    public static bool LANDSCAPE = true;
    public static bool DEBUG = true;
    public static int exchangeRatio = 1;
    public static string gamebiName = string.Empty;
}

/// <summary>
/// Used through CDaemon&lt;BDMediator&gt;.Instance; relies on having a gameObject and on Invoke.
/// </summary>
public class BDMediator : CDaemon<BDMediator>
{
    private const string _bundleName = "com.QualeZa.tools";
    private const string _className = "BDMediator";

    /// <summary>
    /// Null until Initialize succeeds; Login and ExitApp return early while it is null.
    /// </summary>
    private AndroidJavaObject _mjMediatorObj;

    /// <summary>
    /// Turns the bytes decoded from base64 "data" fields into strings.
    /// </summary>
    private Encoding _Base64Encode = System.Text.Encoding.UTF8;

    private Game.PaymentKind ThisPayment = Game.PaymentKind.Baidu;
    /// <summary>
    /// Holds the delegates that AndroidStoreManger.SetPaymentMethod assigns.
    /// </summary>
    private AndroidCallBack _CallBackSet = new AndroidCallBack();

    public delegate void _OnBDLoginCaiiBack(string sSid);

    /// <summary>
    /// Gates most of the log output in this class.
    /// </summary>
    private static bool _PrintDebug = true;

    public BDMediator()
    {

    }

    public _OnBDLoginCaiiBack OnBDLoginSucceed { get; set; }
    public _OnBDLoginCaiiBack OnBDLoginFail { get; set; }
    public _OnBDLoginCaiiBack OnBDLoginChange { get; set; }

    /// <summary>
    /// Sent as the "mode" entry of the purchase parameters.
    /// </summary>
    public string mode
    {
        get { return "release"; }
    }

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

    /// <summary>
    /// Ignores the ID apart from logging it. After two seconds FalseQuery reports an empty batch,
    /// which QueryProductSuccess treats as done; Invoke finds FalseQuery by its name string.
    /// </summary>
    public void QueryProduct(string prodcutID)
    {
        Debug.Log("Baidu QueryProduct : prodcutID = " + prodcutID);
        Invoke("FalseQuery", 2.0f);
    }
    /// <summary>
    /// Answers synchronously with "id:-1:??" per ID. The "-1" makes AndroidStoreManger keep the
    /// server price, so "gem1" shows as "6 ?? " for a price of 6.
    /// </summary>
    public void QueryProduct(List<string> lstProductID)
    {
        foreach (string iter in lstProductID)
        {
            string sResult = string.Format("{0}:{1}:{2}", iter, "-1", "??");
            if (AndQueryCallback_Single != null) { AndQueryCallback_Single(ThisPayment, sResult); }
        }
    }
    private void FalseQuery()
    {
        if (AndQueryCallback != null) { AndQueryCallback(ThisPayment, string.Empty); }
    }
    private static void log(string msg)
    {
        MonoBehaviour.print(msg);
    }

    /// <summary>
    /// Returns an empty string when the field is absent; the int and float helpers below return 0
    /// instead.
    /// </summary>
    private string _jsGetString(JSONObject json, string sFieldName)
    {
        JSONObject jsField = json.GetField(sFieldName);
        if (null != jsField)
        {
            return jsField.str;
        }
        return string.Empty;
    }
    private int _jsGetInt(JSONObject json, string sFieldName)
    {
        JSONObject jsField = json.GetField(sFieldName);
        if (null != jsField)
        {
            return (int)jsField.n;
        }
        return 0;
    }
    private float _jsGetFloat(JSONObject json, string sFieldName)
    {
        JSONObject jsField = json.GetField(sFieldName);
        if (null != jsField)
        {
            return (float)jsField.n;
        }
        return 0;
    }

    /// <summary>
    /// Creates the Java object only once. If creation throws, the error is logged and the method
    /// returns with the object still null.
    /// </summary>
    public void Initialize()
    {
        if (_PrintDebug) { Debug.Log("BDMediator Initialize."); }
        string sclass = "com.QualeZa.tools." + _className;
        string sObjectName = this.gameObject.name;
        Debug.Log("BDMediator sclass = " + sclass);
        Debug.Log("BDMediator sObjectName = " + sObjectName);
        if (null == _mjMediatorObj)
        {
            try
            {
                _mjMediatorObj = new AndroidJavaObject(sclass, new object[0]);
            }
            catch (Exception e)
            {
                Debug.Log("BDMediator Initialize Exception.");
                Debug.Log(e.ToString());
                Debug.Log("BDMediator Initialize Exception.");
                return;
            }
        }
        _mjMediatorObj.Call("TestPlugin");
        // Gives the Java side this GameObject's name.
        _mjMediatorObj.Call("SetUnityHandler", new object[] { sObjectName });
    }

    public void Login()
    {
        if (_PrintDebug) { Debug.Log("BDMediator Login."); }
        if (null == _mjMediatorObj) { return; }
        _mjMediatorObj.Call("Login", new object[0]);
    }

    /// <summary>
    /// Called from AndroidStoreManger.PurchaseItem with the truncated price, a ratio of 10 and the
    /// "coin" name.
    /// </summary>
    public void Recharge(int iAmount, int iExchangeRatio, string sPayDesc, string sGamebiName)
    {
        if (_PrintDebug) { Debug.Log("BDMediator Recharge."); }
        _mjMediatorObj.Call("Recharge", new object[] { iAmount, iExchangeRatio, sPayDesc, sGamebiName });
    }

    /// <summary>
    /// Messages with an unknown or missing tag are ignored.
    /// </summary>
    public void msgReceiver(string sJsMsg)
    {
        if (_PrintDebug)
        {
            Debug.Log("BDMediator msgReceiver : sJsMsg = " + sJsMsg);
        }

        JSONObject jsInfo = new JSONObject(sJsMsg);
        GLib.GUtJsSerializeRead read = new GLib.GUtJsSerializeRead(jsInfo);
        string sTag = read.ReadString("tag", "");
        switch (sTag)
        {
            case "login":
                _onLoginResponse(sJsMsg);
                break;
            case "changeuser":
                _onChangeUser(sJsMsg);
                break;
            case "recharge":
                _onRecharge(sJsMsg);
                break;
        }
    }

    /// <summary>
    /// On success, fires OnBDLoginSucceed with "userId:sessionId:userName". A cancel sends an empty
    /// string and a need-login state sends the code as text; any other code fires nothing.
    /// </summary>
    private void _onLoginResponse(string sJsMsg)
    {
        JSONObject jsInfo = new JSONObject(sJsMsg);
        GLib.GUtJsSerializeRead read = new GLib.GUtJsSerializeRead(jsInfo);
        string sData = read.ReadString("data", "");
        // Convert.FromBase64String throws FormatException on malformed input, and nothing here
        // catches it.
        byte[] data = System.Convert.FromBase64String(sData);
        string sValue = this._Base64Encode.GetString(data);
        if (_PrintDebug) { Debug.Log("BDMediator _onLoginResponse : sData length = " + sValue.Length); }
        // Stays 0 if the decoded JSON has no state-code field.
        int iStateCode = 0;
        string sUserName = "";
        string sUserId = "";
        string sUserSessionId = "";
        JSONObject jsValue = new JSONObject(sValue);
        if (null != jsValue)
        {
            iStateCode = _jsGetInt(jsValue, DkProtocolKeys.FUNCTION_STATE_CODE);
            sUserName = _jsGetString(jsValue, DkProtocolKeys.USER_NAME);
            sUserId = _jsGetString(jsValue, DkProtocolKeys.USER_ID);
            sUserSessionId = _jsGetString(jsValue, DkProtocolKeys.USER_SESSIONID);
            if (_PrintDebug)
            {
                Debug.Log("BDMediator _onLoginResponse : userName = " + sUserName);
                Debug.Log("BDMediator _onLoginResponse : userId = " + sUserId);
                // Logs only whether a session ID arrived, not its value.
                Debug.Log("BDMediator _onLoginResponse : userSessionId received = " + !string.IsNullOrEmpty(sUserSessionId));
            }
        }

        if (DkErrorCode.DK_LOGIN_SUCCESS == iStateCode)
        {
            if (_PrintDebug) { Debug.Log("BDMediator _onLoginResponse : DK_LOGIN_SUCCESS"); }
            if (null != OnBDLoginSucceed)
            {
                OnBDLoginSucceed(string.Format("{0}:{1}:{2}", sUserId, sUserSessionId, sUserName));
            }
        }
        else if (DkErrorCode.DK_LOGIN_CANCELED == iStateCode)
        {
            if (_PrintDebug) { Debug.Log("BDMediator _onLoginResponse : DK_LOGIN_CANCELED"); }
            if (null != OnBDLoginFail)
            {
                OnBDLoginFail(string.Empty);
            }
        }
        else if (DkErrorCode.DK_NEEDLOGIN == iStateCode)
        {
            if (_PrintDebug) { Debug.Log("BDMediator _onLoginResponse : DK_NEEDLOGIN"); }
            if (null != OnBDLoginFail)
            {
                OnBDLoginFail(iStateCode.ToString());
            }
        }
    }

    private void _onChangeUser(string sJsMsg)
    {
        JSONObject jsInfo = new JSONObject(sJsMsg);
        GLib.GUtJsSerializeRead read = new GLib.GUtJsSerializeRead(jsInfo);
        string sData = read.ReadString("data", "");
        byte[] data = System.Convert.FromBase64String(sData);
        string sValue = _Base64Encode.GetString(data);

        JSONObject jsValue = new JSONObject(sValue);
        int iStateCode = _jsGetInt(jsValue, DkProtocolKeys.FUNCTION_STATE_CODE);

        if (_PrintDebug) { Debug.Log("BDMediator _onChangeUser : stateCode = " + iStateCode); }
        // Only the change-user state fires OnBDLoginChange, with an empty string.
        if (DkErrorCode.DK_CHANGE_USER == iStateCode)
        {
            if (_PrintDebug)
            {
                Debug.Log("BDMediator _onChangeUser : To Do change.");
            }
            if (null != OnBDLoginChange)
            {
                OnBDLoginChange(string.Empty);
            }
        }
    }

    /// <summary>
    /// "amount" comes from the outer message; the order ID and state come from the decoded data.
    /// </summary>
    private void _onRecharge(string sJsMsg)
    {
        JSONObject jsInfo = new JSONObject(sJsMsg);
        GLib.GUtJsSerializeRead read = new GLib.GUtJsSerializeRead(jsInfo);
        int iAmount = read.ReadInteger("amount", 0);
        string sData = read.ReadString("data", "");
        byte[] data = System.Convert.FromBase64String(sData);
        string sValue = _Base64Encode.GetString(data);
        if (_PrintDebug) { Debug.Log("BDMediator _onChangeUser : sData = " + sValue); }

        JSONObject jsValue = new JSONObject(sValue);
        int iStateCode = _jsGetInt(jsValue, DkProtocolKeys.FUNCTION_STATE_CODE);
        string sMsg = _jsGetString(jsValue, DkProtocolKeys.FUNCTION_MESSAGE);
        string sOrderId = _jsGetString(jsValue, DkProtocolKeys.FUNCTION_ORDER_ID);
        // A need-check state is reported as a success carrying store, mode, orderId and amount. A
        // not-check state becomes a failure with code "5000615"; other codes fire neither
        // delegate.
        if (iStateCode == DkErrorCode.DK_ORDER_NEED_CHECK)
        {
            Dictionary<string, string> mapParam = new Dictionary<string, string>()
            {
                {"store", "baidu"},
                {"mode", mode},
                {"orderId", sOrderId},
                {"amount", iAmount.ToString()}
            };

            if (null != OnAndPurchaseSucceed)
            {
                OnAndPurchaseSucceed(ThisPayment, mapParam);
            }
        }
        else if (iStateCode == DkErrorCode.DK_ORDER_NOT_CHECK)
        {
            if (OnAndPurchaseFail != null)
            {
                OnAndPurchaseFail(ThisPayment, "5000615");
            }

        }
    }

    public void ExitApp()
    {
        if (_PrintDebug) { Debug.Log("BDMediator ExitApp."); }
        if (null == _mjMediatorObj) { return; }
        _mjMediatorObj.Call("ExitApp");
    }

    void OnDestroy()
    {
        // Runs when the component is destroyed, telling the Java object to exit.
        ExitApp();
    }
}
