/*
 * Sends request messages to a web service and tracks a shared base URL, with an optional
 * "connecting" dialog shown around a request. WebMsg is the base message: it carries an action
 * URL, serial number, error code and callback, and its Serialize and Read do nothing and return
 * true until a subclass overrides them. WebAPI serializes a message with GUtJsSerializeWrite and
 * passes the printed JSON, the action URL and the caller's callback to the static
 * WebService.CWebService.Request. Because BaseURL reads and writes that static, every WebAPI
 * instance shares one base URL, and Request does not check IsInitialized first.
 */
using System;
using System.Timers;
using UnityEngine;
using GLib;
using Timer = System.Timers.Timer;

/// <summary>
/// Subclasses override Serialize to write their fields into the request body and Read to take
/// fields out of a reply; the defaults write nothing and accept any value.
/// </summary>
public class WebMsg : IWebMsg
{
    public WebMsg(string actionURL)
    {
        ActionUrl = actionURL;
    }

    /// <summary>
    /// Lets callers write WebMsg.EResult.Succeed, which is the same value as ErrorCode.None.
    /// </summary>
    public static class EResult { public const ErrorCode Succeed = ErrorCode.None; }

    private string m_ActionURL;
    private ErrorCode m_ErrorCode;
    private long m_SerialNo;
    private Action<WebService.CWebServiceResult> m_Callback;

    public long SerialNo
    {
        get
        {
            return m_SerialNo;
        }
        set
        {
            m_SerialNo = value;
        }
    }

    public ErrorCode ErrorCode
    {
        get
        {
            return m_ErrorCode;
        }
        set
        {
            m_ErrorCode = value;
        }
    }

    /// <summary>
    /// Object.ToString returns the full type name unless a subclass overrides it, so each message
    /// subclass gets a distinct name by default.
    /// </summary>
    public virtual string MsgName
    {
        get { return ToString(); }
    }

    public string ActionUrl
    {
        get
        {
            return m_ActionURL;
        }
        set
        {
            m_ActionURL = value;
        }
    }

    public virtual bool Serialize(GUtJsSerializer serial)
    {
        return true;
    }

    public virtual bool Read(CJsonValue val)
    {
        return true;
    }

    public virtual bool UseJsonValue
    {
        get { return false; }
    }
    public Action<WebService.CWebServiceResult> Callback { get { return m_Callback; } set { m_Callback = value; } }
}

public class WebAPI : IWebAPI 
{
    private bool _initialized = false;
    private ConnectionAction _ShowConnectingDialog;
    private ConnectionAction _HideConnectingDialog;

    /// <summary>
    /// Both delegates start as a no-op, so RequestWithUI can call them without a null check.
    /// Assigning null through the properties would make RequestWithUI throw.
    /// </summary>
    public WebAPI()
    {
        _ShowConnectingDialog = _DummyConnectionAction;
        _HideConnectingDialog = _DummyConnectionAction;
    }

    /// <summary>
    /// The _ show connecting dialog.
    /// </summary>
    public ConnectionAction ShowConnectingDialog { get { return _ShowConnectingDialog; } set { _ShowConnectingDialog = value; } }

    /// <summary>
    /// The _ hide connecting dialog.
    /// </summary>
    public ConnectionAction HideConnectingDialog { get { return _HideConnectingDialog; } set { _HideConnectingDialog = value; } }

    /// <summary>
    /// Gets or sets the base URL.
    /// </summary>
    public string BaseURL { get { return WebService.CWebService.BaseURL; } set { WebService.CWebService.BaseURL = value; } }

    /// <summary>
    /// Gets a value indicating whether [is initialized].
    /// </summary>
    public bool IsInitialized { get { return _initialized; } }

    /// <summary>
    /// Initialize the specified baseURL.
    /// </summary>
    /// <param name="baseURL">Base URL.</param>
    public bool Initialize(string baseURL)
    {
        // The URL goes into the static on WebService.CWebService, so it replaces the base URL of
        // every WebAPI instance. The method always returns true.
        WebService.CWebService.BaseURL = baseURL;
        _initialized = true;
        return _initialized;
    }

    /// <summary>
    /// The _ dummy connection action.
    /// </summary>
    /// <param name="identify">Identify.</param>
    private void _DummyConnectionAction(string identify)
    {
        
    }

    /// <summary>
    /// Request the specified msg, callback and paramList.
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="paramList">Parameter list.</param>
    public bool Request(IWebMsg msg, Action<WebService.CWebServiceResult> callback, params System.Object[] paramList)
    {
        GUtJsSerializeWrite serialWriter = new GUtJsSerializeWrite();
        msg.Serialize(serialWriter);
        string reqData = serialWriter.JasonData.ToString();
        // The body sent is the print() output of the serialized JSON, and the action URL is passed
        // unchanged. The return value is always true because the outcome only arrives through the
        // callback.
        WebService.CWebService.Request(msg.ActionUrl, serialWriter.JasonData.print(), callback, paramList);
        return true;
    }

    /// <summary>
    /// Requests the with U.
    /// </summary>
    /// <returns><c>true</c>, if with U was requested, <c>false</c> otherwise.</returns>
    /// <param name="msg">Message.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="paramList">Parameter list.</param>
    public bool RequestWithUI(IWebMsg msg, Action<WebService.CWebServiceResult> callback, params System.Object[] paramList)
    {
        // The dialog is keyed by the action URL, and the hide call in the wrapper below uses the
        // same key.
        ShowConnectingDialog(msg.ActionUrl);
        
        GUtJsSerializeWrite serialWriter = new GUtJsSerializeWrite();
        msg.Serialize(serialWriter);
        string reqData = serialWriter.JasonData.ToString();
        // The wrapper calls the caller's callback first and then hides the dialog. The callback is
        // invoked without a null check, so it must be non-null here.
        Action<WebService.CWebServiceResult> tempCallback = (WebService.CWebServiceResult rslt) =>
        {
            callback(rslt);
            HideConnectingDialog(msg.ActionUrl);
        };
        WebService.CWebService.Request(msg.ActionUrl, serialWriter.JasonData.print(), tempCallback, paramList);
        return true;
    }

    #region Delegates
    public delegate void ConnectionAction(string identify);
    #endregion
}
