// Stand-in for Unity 4's UnityEngine.WWW, WWWForm and Caching (the engine is not available here):
// file:// URLs are read from disk at once; http:// goes through the framework's HttpClient in the
// background, to loopback hosts only (any other host answers as unreachable). A bundle loaded
// through the cache is kept, by URL and version, in a folder under the persistent path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false });

        readonly string m_Url;
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        AssetBundle m_AssetBundle;
        Texture2D m_Texture;
        string m_CachePath;
        readonly int m_Frame = Time.frameCount;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            m_Url = url;
            Begin(postData, headers);
        }

        WWW(string url, string cachePath)
        {
            m_Url = url;
            m_CachePath = cachePath;
            if (File.Exists(cachePath)) Finish(File.ReadAllBytes(cachePath), null);
            else Begin(null, null);
        }

        public string url { get { return m_Url; } }
        // The loop runs faster than real time: asking, in a later frame, whether a request is done
        // waits for a loopback reply, up to 30 s.
        public bool isDone
        {
            get
            {
                if (Time.frameCount > m_Frame) System.Threading.SpinWait.SpinUntil(() => m_Done, 30000);
                return m_Done;
            }
        }
        public float progress { get { return m_Done ? 1f : 0f; } }
        /// <summary>
        /// Progress here is 0 until the request finishes and then 1, with nothing in between; Unity
        /// reports fractions while the download runs.
        /// </summary>
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public Dictionary<string, string> responseHeaders { get { return m_Headers; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // The image's size is kept; its pixels are not decoded.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = Texture2D.FromImage(bytes);
                    m_Texture.name = AssetBundle.NameOf(m_Url);
                }
                return m_Texture;
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(bytes);
        }

        public AudioClip audioClip { get { return GetAudioClip(false); } }

        public AudioClip GetAudioClip(bool threeD)
        {
            return (AudioClip)Assets.Blank(typeof(AudioClip), AssetBundle.NameOf(m_Url));
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return GetAudioClip(threeD);
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && m_Done && m_Error == null) m_AssetBundle = new AssetBundle(m_Url, m_Bytes);
                return m_AssetBundle;
            }
        }

        public void Dispose()
        {
        }

        void Begin(byte[] postData, Hashtable headers)
        {
            if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                // As on a device, what follows file:// is a plain path ("file:////tmp/x" too); a query
                // after it (the time that AssetModel adds to its lists' URLs) is left out, as a
                // web server leaves it.
                string path = Uri.UnescapeDataString(m_Url.Substring("file://".Length).Split('?')[0]);
                while (path.StartsWith("//")) path = path.Substring(1);
                if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
                else Finish(null, "Couldn't open file " + path);
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
            {
                Finish(null, "Malformed URL: " + m_Url);
                return;
            }
            if (uri.Scheme != "http" && uri.Scheme != "https")
            {
                Finish(null, "Unsupported URL: " + m_Url);
                return;
            }
            if (!uri.IsLoopback)
            {
                Finish(null, "Couldn't resolve host '" + uri.Host + "'");
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            string contentType = "application/x-www-form-urlencoded";
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (DictionaryEntry entry in headers)
                {
                    string key = Convert.ToString(entry.Key);
                    string value = Convert.ToString(entry.Value);
                    if (string.Equals(key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
                    else request.Headers.TryAddWithoutValidation(key, value);
                }
            }
            if (request.Content != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_Headers = headers;
                    int status = (int)response.StatusCode;
                    Finish(body, status >= 400 ? status + " " + response.ReasonPhrase : null);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] body, string error)
        {
            m_Bytes = body ?? new byte[0];
            m_Error = error;
            if (m_CachePath != null && error == null && !File.Exists(m_CachePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_CachePath));
                File.WriteAllBytes(m_CachePath, m_Bytes);
            }
            m_Done = true;
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            return WebUtility.UrlDecode(s);
        }

        // Read from the cache when this version of the URL is there, else fetched and kept there.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, Caching.PathOf(url, version));
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return LoadFromCacheOrDownload(url, version);
        }
    }

    public sealed class WWWForm
    {
        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary = "----UnityWWWForm" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        void Add(string name, byte[] value, string fileName, string type)
        {
            m_Names.Add(name);
            m_Values.Add(value);
            m_FileNames.Add(fileName);
            m_Types.Add(type);
        }

        public Hashtable headers
        {
            get
            {
                Hashtable h = new Hashtable();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        // url-encoded fields, or multipart when binary data was added, as Unity builds it.
        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        string part = (i > 0 ? "&" : string.Empty) + WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i]));
                        byte[] b = Encoding.UTF8.GetBytes(part);
                        s.Write(b, 0, b.Length);
                    }
                    return s.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(m_Boundary).Append("\r\n");
                    head.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
                    head.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
                    if (m_FileNames[i] != null) head.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
                    head.Append("\r\n\r\n");
                    byte[] hb = Encoding.UTF8.GetBytes(head.ToString());
                    s.Write(hb, 0, hb.Length);
                    s.Write(m_Values[i], 0, m_Values[i].Length);
                    s.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
                s.Write(end, 0, end.Length);
                return s.ToArray();
            }
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static bool enabled { get; set; }
        /// <summary>
        /// Always the largest long here, whereas Unity reports the space left in its cache.
        /// </summary>
        public static long spaceFree { get { return long.MaxValue; } }

        public static bool CleanCache()
        {
            return true;
        }

        public static bool IsVersionCached(string url, int version)
        {
            return File.Exists(PathOf(url, version));
        }

        // <temporaryCachePath>/UnityCache/<MD5 of the URL>/<version>, as Unity keeps one folder a URL.
        internal static string PathOf(string url, int version)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(url));
            return Path.Combine(Application.temporaryCachePath, "UnityCache", Convert.ToHexString(hash).ToLowerInvariant(), version.ToString());
        }
    }
}
