using System;
using System.Collections.Generic;
using LitJson;
using WebProtocol;

namespace WebService
{
    /// <summary>
    /// Sends the game's requests: a POST to BaseURL + action (e.g. ".../player/getPlayer") whose
    /// form field "data" holds the request JSON, through CHttp's WWW queue, which keeps the
    /// session cookies. The callback gets the reply with the request's userData.
    /// </summary>
    public static class CWebService
    {
        private static string m_BaseURL = string.Empty;

        public static string BaseURL
        {
            get { return m_BaseURL; }
            set { m_BaseURL = value; }
        }

        /// <summary>
        /// data is JSON text, or an object (such as du) that LitJson writes as JSON. Without a
        /// callback the reply is dropped.
        /// </summary>
        public static void Request(string action, object data, Action<CWebServiceResult> callback = null, params object[] userData)
        {
            string json = data as string;
            if (json == null)
            {
                json = JsonMapper.ToJson(data);
            }

            Dictionary<string, object> form = new Dictionary<string, object>();
            form.Add("data", json);
            CHttp.Request<CHttpImp_WWW>(m_BaseURL + action, form, "POST", string.Empty, true, (CHttpImp http) =>
            {
                if (callback != null)
                {
                    callback(new CWebServiceResult(http.respText, http.error, http.userData));
                }
            }, userData);
        }
    }
}
