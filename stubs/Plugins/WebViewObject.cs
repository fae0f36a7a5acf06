// Stand-in for the WebViewObject plug-in, a native web view laid over the game screen. There is no
// web view here: it keeps the URL and the screen rectangle it was asked to show, and every URL
// asked for is listed in OpenedUrls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    /// <summary>
    /// Every URL OpenWebView was asked to show, in order.
    /// </summary>
    public static List<string> OpenedUrls = new List<string>();

    public string Url;
    public Rect ScreenRect;
    public bool CloseButtonEnabled = true;

    private Action<string> m_Callback;

    /// <summary>
    /// Opens the page on a new object of its own, which closing the view destroys. The callback
    /// receives the page's messages ("close" asks for the view to be closed).
    /// </summary>
    public static WebViewObject OpenWebView(Rect rect, string url, Action<string> callback)
    {
        WebViewObject webView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        webView.ScreenRect = rect;
        webView.Url = url;
        webView.m_Callback = callback;
        OpenedUrls.Add(url);
        return webView;
    }

    public void EnableCloseButton(bool enable)
    {
        CloseButtonEnabled = enable;
    }

    /// <summary>
    /// A message from the page, as the native view hands it over.
    /// </summary>
    public void CallFromJS(string message)
    {
        if (m_Callback != null)
        {
            m_Callback(message);
        }
    }
}
