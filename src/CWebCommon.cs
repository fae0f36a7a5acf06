using System;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// What every request shares: the session cookies the server set, sent back with each request to
/// the same site, and the query text of a GET.
/// </summary>
public static class CWebCommon
{
    private static CookieContainer m_Cookies = new CookieContainer();

    /// <summary>
    /// Forgets every cookie, as on logout or before a new login.
    /// </summary>
    public static void ClearCookies()
    {
        m_Cookies = new CookieContainer();
    }

    /// <summary>
    /// The Cookie header for url, e.g. "sid=abc; acc=xyz", or an empty string when none applies.
    /// </summary>
    public static string GetCookieHeader(string url)
    {
        return m_Cookies.GetCookieHeader(new Uri(url));
    }

    /// <summary>
    /// Keeps the cookies a reply from url set; a cookie of the same name replaces the old one.
    /// </summary>
    public static void SetCookies(string url, CookieCollection cookies)
    {
        m_Cookies.Add(new Uri(url), cookies);
    }

    /// <summary>
    /// "a=1&amp;b=x%20y" for {a:1, b:"x y"}: values through ToString and escaped, keys as they are.
    /// </summary>
    public static string BuildQueryString(Dictionary<string, object> data)
    {
        List<string> items = new List<string>();
        foreach (KeyValuePair<string, object> pair in data)
        {
            items.Add(pair.Key + "=" + Uri.EscapeDataString(pair.Value.ToString()));
        }
        return string.Join("&", items.ToArray());
    }
}
