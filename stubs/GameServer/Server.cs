// Stand-in for the game's online server (its portal and its game server), which is not available
// here: the HTTP side. It listens on 127.0.0.1 only and answers one request at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Answers the client's requests as CWebService and LoginPage send them:
    /// - GET status/publicInfo: no maintenance, the asset URL and this server's URL as the game URL;
    /// - POST login/login, form field "data" = {"Item1":kind,"Item2":username,"Item3":password,
    ///   "Item4":userData}: any name and password are let in; the same kind and name find the same
    ///   account again, a new one gets a new account. The reply sets the session cookie "sid" and
    ///   carries the server time and its UTC offset;
    /// - POST login/logout ends the session of its cookie;
    /// - any other POST action, form field "data" = the message's request JSON, is answered by
    ///   Game.VirtualServerApp.Handle for the account of the request's session cookie, and that
    ///   reply is the body. Without a known session the reply is errorcode Session.
    /// The logins and the sessions are kept in files under the data folder, so a restarted server
    /// still knows its players and their sessions.
    /// </summary>
    public class Server
    {
        private const string SessionCookie = "sid";

        private HttpListener m_Listener = new HttpListener();
        private string m_BaseURL;
        private string m_AssetURL;
        private string m_LoginsFile;
        private string m_SessionsFile;
        private Dictionary<string, int> m_Logins;
        private Dictionary<string, int> m_Sessions;

        public Server(int port, string assetURL, string dataPath)
        {
            m_BaseURL = "http://127.0.0.1:" + port + "/";
            m_AssetURL = assetURL;

            Directory.CreateDirectory(dataPath);
            m_LoginsFile = Path.Combine(dataPath, "logins.json");
            m_SessionsFile = Path.Combine(dataPath, "sessions.json");
            m_Logins = _Load(m_LoginsFile);
            m_Sessions = _Load(m_SessionsFile);

            m_Listener.Prefixes.Add(m_BaseURL);
            m_Listener.Start();
        }

        /// <summary>
        /// The URL the server listens on, ending with '/': the client's game and portal URL.
        /// </summary>
        public string BaseURL
        {
            get { return m_BaseURL; }
        }

        public void Run()
        {
            while (true)
            {
                HttpListenerContext context = m_Listener.GetContext();
                string action = context.Request.Url.AbsolutePath.TrimStart('/');
                string reply;
                try
                {
                    reply = _Answer(action, context.Request, context.Response);
                    context.Response.StatusCode = 200;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    reply = e.Message;
                    context.Response.StatusCode = 500;
                }

                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string _Answer(string action, HttpListenerRequest request, HttpListenerResponse response)
        {
            if (action == "status/publicInfo")
            {
                Console.WriteLine(action + " " + request.Url.Query);
                JsonData info = new JsonData();
                info["maintain"] = false;
                info["asset_url"] = m_AssetURL;
                info["game_url"] = m_BaseURL;
                return info.ToJson();
            }

            string data = _ReadForm(request, "data");
            if (action == "login/login")
            {
                return _Login(JsonMapper.ToObject(data), response);
            }

            Cookie cookie = request.Cookies[SessionCookie];
            int account;
            if (cookie == null || m_Sessions.TryGetValue(cookie.Value, out account) == false)
            {
                Console.WriteLine(action + " (no session)");
                return "{\"errorcode\":" + (int)ErrorCode.Session + "}";
            }

            Console.WriteLine(action + " (account " + account + ")");
            if (action == "login/logout")
            {
                m_Sessions.Remove(cookie.Value);
                _Save(m_SessionsFile, m_Sessions);
                Game.VirtualServerApp.Instance.Logout();
                return "{\"errorcode\":0}";
            }
            return Game.VirtualServerApp.Instance.Handle(account, action, data);
        }

        /// <summary>
        /// Lets any name and password in, as AuthByGame reads the reply: "result", "account_id",
        /// "msg" (the player cookie), "accinfo", "now" and "utcOffset" (whole hours).
        /// </summary>
        private string _Login(JsonData login, HttpListenerResponse response)
        {
            string name = login["Item1"].ToString() + ":" + (string)login["Item2"];
            int account;
            if (m_Logins.TryGetValue(name, out account) == false)
            {
                account = Game.VirtualServerApp.Instance.NewAccount();
                m_Logins.Add(name, account);
                _Save(m_LoginsFile, m_Logins);
            }

            string session = Guid.NewGuid().ToString("N");
            m_Sessions.Add(session, account);
            _Save(m_SessionsFile, m_Sessions);
            response.AppendHeader("Set-Cookie", SessionCookie + "=" + session + "; Path=/");
            Console.WriteLine("login/login " + name + " (account " + account + ")");

            DateTimeOffset now = DateTimeOffset.Now;
            JsonData reply = new JsonData();
            reply["errorcode"] = 0;
            reply["result"] = true;
            reply["account_id"] = account;
            reply["msg"] = session;
            reply["accinfo"] = account.ToString();
            reply["now"] = now.ToString("yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture);
            reply["utcOffset"] = (int)now.Offset.TotalHours;
            return reply.ToJson();
        }

        /// <summary>
        /// A field of the url-encoded form body, or an empty string.
        /// </summary>
        private static string _ReadForm(HttpListenerRequest request, string field)
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0 && WebUtility.UrlDecode(pair.Substring(0, equals)) == field)
                {
                    return WebUtility.UrlDecode(pair.Substring(equals + 1));
                }
            }
            return string.Empty;
        }

        private static Dictionary<string, int> _Load(string file)
        {
            if (File.Exists(file))
            {
                return JsonMapper.ToObject<Dictionary<string, int>>(File.ReadAllText(file));
            }
            return new Dictionary<string, int>();
        }

        private static void _Save(string file, Dictionary<string, int> values)
        {
            File.WriteAllText(file, JsonMapper.ToJson(values));
        }
    }
}
