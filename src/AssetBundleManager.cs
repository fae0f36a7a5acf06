using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads each asset bundle once, by name, and hands the finished WWW to every ProxyObject that
/// asks for it. ServerPath, when set, is put in front of the proxies' asset paths.
/// </summary>
public class AssetBundleManager : CDaemon<AssetBundleManager>
{
    public static string ServerPath = string.Empty;

    private Dictionary<string, BundleRequest> m_Requests = new Dictionary<string, BundleRequest>();

    /// <summary>
    /// The first call for a name starts the download from url; later calls share it.
    /// </summary>
    public BundleRequest GetAssetBundle(string bundleName, string url)
    {
        BundleRequest request;
        if (!m_Requests.TryGetValue(bundleName, out request))
        {
            request = new BundleRequest();
            m_Requests.Add(bundleName, request);
            StartCoroutine(request.Load(url));
        }
        return request;
    }

    public class BundleRequest
    {
        private WWW m_WWW;
        private bool m_IsDone;
        private Action<WWW> m_OnLoaded;

        /// <summary>
        /// Runs method with the WWW once the bundle is there: at once if it already is.
        /// </summary>
        public void AsyncMethod(Action<WWW> method)
        {
            if (m_IsDone)
            {
                method(m_WWW);
            }
            else
            {
                m_OnLoaded += method;
            }
        }

        public IEnumerator Load(string url)
        {
            m_WWW = new WWW(url);
            yield return m_WWW;

            m_IsDone = true;
            if (m_OnLoaded != null)
            {
                Action<WWW> onLoaded = m_OnLoaded;
                m_OnLoaded = null;
                onLoaded(m_WWW);
            }
        }
    }
}
