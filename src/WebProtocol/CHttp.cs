/*
 * Sends HTTP requests through one of three interchangeable back ends and reports each outcome
 * through one callback. CHttp.Request creates the chosen CHttpImp subclass, copies the arguments
 * onto it, merges WebHeaderCollection options into its headers and calls DoRequest. Each back end
 * finishes in DoRespond, which fills status, headers, text and error and then calls OnComplete to
 * stop the timer and pass the CHttpImp to the callback. The CHttp daemon runs asynchronous WWW
 * requests as coroutines, at most three at a time with the rest queued in arrival order, and
 * passes browser replies on to CHttpImp_Browser. Cookies are read from and saved to CWebCommon per
 * URL.
 */
using GLib;
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Timers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MiniJSON;

namespace WebProtocol {

/// <summary>
/// 快速构建多平台HTTP请求的辅助类，支持排队。
/// </summary>	
public class CHttp : CDaemon<CHttp> {
	/// <summary>
	/// Requests waiting for a free slot, in arrival order.
	/// </summary>
	private List<KeyValuePair<CHttpImp_WWW, WWW>>	mQueryList 		= new List<KeyValuePair<CHttpImp_WWW, WWW>> ();
	/// <summary>
	/// Requests whose coroutine is running; this list never holds more than KeepRunning entries.
	/// </summary>
	private List<KeyValuePair<CHttpImp_WWW, WWW>>	mRunningList 	= new List<KeyValuePair<CHttpImp_WWW, WWW>> ();
	private int										KeepRunning 	= 3;

	/// <summary>
	/// Copies the string values into an object dictionary for the main overload. A null data
	/// argument throws NullReferenceException in the loop.
	/// </summary>
	public static void Request<T>(
		string url,
		Dictionary<string, string> data,
		string method,
		string userAgent,
		bool async,
		Action<CHttpImp> callback,
		object[] userData,
		params object[] options
	) where T : CHttpImp, new()
	{
		Dictionary<string, object> postData = new Dictionary<string, object>();
		foreach (KeyValuePair<string, string> each in data)
			postData.Add(each.Key, each.Value);
		Request<T>( url, postData, method, userAgent, async, callback, userData, options );
	}

	public static void Request<T>(
		string url,
		Dictionary<string, object> data,
		string method,
		string userAgent,
		bool async,
		Action<CHttpImp> callback,
		object[] userData,
		params object[] options
	) where T : CHttpImp, new()
	{
		Request( typeof( T ), url, data, method, userAgent, async, callback, userData, options );
	}

	public static void Request(
		Type httpImpType,
		string url,
		Dictionary<string, object> data,
		string method,
		string userAgent,
		bool async,
		Action<CHttpImp> callback,
		object[] userData,
		params object[] options
	)
	{
		// The type needs a parameterless constructor. A type not derived from CHttpImp gives null,
		// and the next line then throws.
		CHttpImp http = Activator.CreateInstance( httpImpType ) as CHttpImp;

		http.url		= url;
		http.data		= data;
		http.method		= method;
		// userAgent writes into headers, so a "User-Agent" entry in the options below overrides
		// it.
		http.userAgent	= userAgent;
		http.async		= async;
		http.userData	= userData;
		http.callback	= callback;

		// Only WebHeaderCollection options are read; options of any other type are ignored.
		if (options != null)
			foreach (var eachOption in options) {
				if (eachOption is WebHeaderCollection) {
					var webHeader = eachOption as WebHeaderCollection;
					for (int i = 0; i < webHeader.Count; ++ i)
						http.headers[webHeader.GetKey(i)] = webHeader.Get(i);
				}
			}
		
		http.DoRequest();
	}

	private void Awake () {
			// In the web player, a script tag for jQuery is added to the page when jQuery is
			// absent, because CHttpImp_Browser issues its requests with $.ajax.
			if (Application.isWebPlayer)
				Application.ExternalEval(
				@"
                if( typeof jQuery === 'undefined' ) {
                    var script = document.createElement( 'script' );
                    script.setAttribute( 'type', 'text/javascript' );
                    script.setAttribute( 'src', 'http://ajax.googleapis.com/ajax/libs/jquery/1.9.1/jquery.min.js' );
                    document.getElementsByTagName('head')[0].appendChild(script);
                }
            ");
	}

	/// <summary>
	/// Target of the page's SendMessage; the static dispatcher matches the reply to its pending
	/// request.
	/// </summary>
	private void OnRecvBrowserMsg( string msg )
	{
		CHttpImp_Browser.OnRecvBrowserMsg( msg );
	}

	public void startWWW(CHttpImp_WWW http, WWW www) {
		// With three requests already running, a fourth is queued and starts only when one of the
		// three finishes.
		if (mRunningList.Count < KeepRunning) {
			KeyValuePair<CHttpImp_WWW, WWW> item = new KeyValuePair<CHttpImp_WWW, WWW>(http, www);
			mRunningList.Add(item);
			StartCoroutine(_doWWW(item));
		} else
			mQueryList.Add(new KeyValuePair<CHttpImp_WWW, WWW>(http, www));
	}
	
	private IEnumerator _doWWW(KeyValuePair<CHttpImp_WWW, WWW> t) {
		var http = t.Key;
		var www = t.Value;

		// The request is waited for on the main thread. At the deadline it is flagged, the
		// coroutine stops waiting and DoRespond reports "Timeout".
		float deadline = Time.realtimeSinceStartup + http.timeout / 1000f;
		while (!www.isDone && Time.realtimeSinceStartup < deadline)
			yield return null;
		if (!www.isDone)
			http.setTimeout();
		// The finally block frees the slot and starts the oldest queued request even when
		// DoRespond or the user callback throws.
		try {
			http.DoRespond(www);
		} finally {
			mRunningList.Remove(t);
			// Close disposes the WWW held by the request.
			http.Close();

			if (mRunningList.Count < KeepRunning && mQueryList.Count > 0) {
				KeyValuePair<CHttpImp_WWW, WWW> item = mQueryList[0];
				mQueryList.Remove(item);
				mRunningList.Add(item);
				StartCoroutine(_doWWW(item));
			}
		}
	}
}

}

/////////////////////////////////////////////////////////////////////////////
// CHttpImp
/////////////////////////////////////////////////////////////////////////////

namespace WebProtocol {

/// <summary>
/// CHttpImp 定义了多平台下的HTTP请求接口和基础属性成员，用于快速构建多平台HTTP请求。
/// </summary>	
public abstract class CHttpImp {
	// Basic Fields
	public string				url = string.Empty;
	public string				method = "GET";
	public System.Object[]		userData;
	public System.Object[]		options;
	public Action<CHttpImp>		callback;
	/// <summary>
	/// Milliseconds, used directly by System.Threading.Timer and HttpWebRequest.Timeout, and
	/// divided by 1000 in the WWW coroutine. The default is 30 seconds.
	/// </summary>
	public int					timeout = 30000;
	public bool					async = true;
	protected System.Threading.Timer			timer;

	// Request
	// GET || POST
	public Dictionary<string, object> 	data = new Dictionary<string, object>();
	/// <summary>
	/// contentType and userAgent read and write these two keys. Their getters throw
	/// KeyNotFoundException if the key has been removed.
	/// </summary>
	public Dictionary<string, string>	headers = new Dictionary<string, string> {
		{ "Content-Type",				"application/x-www-form-urlencoded"},
		{ "User-Agent",					string.Empty }
	};

	public string				contentType {
		get {
			return headers[ "Content-Type" ];
		}
		set {
			headers[ "Content-Type" ] = value;
		}
	}

	public string				userAgent {
		get {
			return headers[ "User-Agent" ];
		}
		set {
			headers[ "User-Agent" ] = value;
		}
	}

	public abstract void DoRequest();

	// Response
	public string							statusCode = string.Empty;
	public Dictionary<string, string>		respHeaders = new Dictionary<string, string>();

	public byte[]							respBytes { get; protected set; }
	public string							respText = string.Empty;
	public string							error = string.Empty;

	public abstract void DoRespond( params object[] response );
	
	public void StartTimer(TimerCallback timeoutCallback) {
		// A one-shot timer: a period of -1 means it fires once, on a thread-pool thread, after
		// timeout milliseconds.
		timer = new System.Threading.Timer(timeoutCallback, null, timeout, -1);
	}

	/// <summary>
	/// The timer is disposed before the callback runs. For asynchronous HttpWebRequest calls the
	/// callback runs on a thread-pool thread, not the main thread.
	/// </summary>
	protected void OnComplete()
	{
		if (timer != null)
			timer.Dispose();
		if (callback != null)
			callback( this );
	}

	public override string ToString()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendLine( "[URL] " + url );
		sb.AppendFormat( "[Status] {0} \n", statusCode );
		sb.AppendLine( "[Post]" );
		foreach ( var each in data)
			sb.AppendFormat("\t{0}: {1}\n", each.Key, each.Value.ToString());

		sb.AppendLine( "[Error] " + error );
		sb.AppendLine( "[Result] " + respText );
		sb.AppendLine( "----------------------------------------------------------" );
		sb.AppendLine( "[Request Headers]" );
		foreach ( var each in headers )
			sb.AppendFormat( "\t{0}: {1}\n", each.Key, each.Value );
		sb.AppendLine( "----------------------------------------------------------" );
		sb.AppendLine( "[Response Headers]" );
		foreach ( var each in respHeaders)
			sb.AppendFormat( "\t{0}: {1}\n", each.Key, each.Value);
		sb.AppendLine( "----------------------------------------------------------" );
		sb.AppendFormat( "[userData] {0}\n", userData == null ? "null" : userData.ToString() );
		sb.AppendFormat( "[AsyncMode] {0}\n", async );
		sb.AppendLine( "----------------------------------------------------------" );
		return sb.ToString();
	}
}

/// <summary>
/// 基于 HttpWebRequest 的实现。
/// </summary>	
public class CHttpImp_HttpWebRequest : CHttpImp {
	public override void DoRequest()
	{
		// ServicePointManager is process-wide, so every request replaces the certificate check for
		// all HTTPS traffic in the process. A certificate is accepted only when there are no SSL
		// policy errors.
		ServicePointManager.ServerCertificateValidationCallback =
			delegate( System.Object a, X509Certificate b, X509Chain c, SslPolicyErrors d ) {
				return d == SslPolicyErrors.None;
			};
		
		bool isPost = method.ToUpper() == "POST";

		List<string> items = new List<string>();
		// Only string values are sent; other values are dropped. Values are URL-escaped, keys are
		// not.
		foreach (var pair in data) {
			if (pair.Value is string)
				items.Add(string.Format("{0}={1}", pair.Key, WWW.EscapeURL(pair.Value as string)));
		}
		string formdata = string.Join("&", items.ToArray());

		byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(formdata);
		// For GET, "a/b" with x=1 becomes "a/b?x=1", and "a/b?y=2" becomes "a/b?y=2&x=1". For POST
		// the URL is kept and the form goes in the body.
		url += isPost || formdata == string.Empty ? string.Empty : (url.IndexOf("?") == -1 ? "?" : "&") + formdata;

		try {
			HttpWebRequest request = WebRequest.Create( url ) as HttpWebRequest;
			request.UserAgent = userAgent;
			request.Method = method;
			request.ContentLength = isPost ? byteArray.Length : 0;
			request.ContentType = contentType;
			request.Timeout = timeout;
			// HttpWebRequest rejects restricted headers such as Content-Type and User-Agent with
			// ArgumentException. These are skipped here because they were already set through the
			// typed properties above.
			foreach ( var kv in headers ) {
				try {
					request.Headers.Set( kv.Key, kv.Value );
				} catch ( System.ArgumentException ) {
				}
			}
			request.CookieContainer = new CookieContainer();
			if ( CWebCommon.GetCookieHeader( url ) != string.Empty )
				request.Headers.Add( "Cookie", CWebCommon.GetCookieHeader( url ) );
			// headers is rebuilt from what the request will actually send, so ToString reports the
			// real request headers.
			headers.Clear();
			foreach ( var key in request.Headers.AllKeys )
				headers[ key ] = request.Headers.Get( key );

			if ( async ) {
				// Aborting on timeout makes EndGetResponse throw a WebException, which DoRespond
				// turns into an error.
				StartTimer(state => request.Abort());
				if ( isPost ) // HTTP request message entity body only exists in POST method.
					request.BeginGetRequestStream( strmResult => {
						try {
							using ( Stream strm = request.EndGetRequestStream( strmResult ) )
								strm.Write( byteArray, 0, byteArray.Length );

							request.BeginGetResponse( result => {
								DoRespond( request, result );
							}, null );
						} catch ( Exception e ) {
							DoRespond( e );
						}
					}, null );
				else
					request.BeginGetResponse( result => {
						DoRespond( request, result );
					}, null );
			} else {
				if ( isPost )
					using ( Stream strm = request.GetRequestStream() )
						strm.Write( byteArray, 0, byteArray.Length );
				// A null async result tells DoRespond to call the blocking GetResponse.
				DoRespond( request, null );
			}
		} catch (Exception e) {
			// Only WebException and UriFormatException reach the callback. Any other exception
			// propagates to the caller of Request.
			if (e is WebException || e is UriFormatException)
				DoRespond( e );
			else
				throw;
		}
	}

	public override void DoRespond( params object[] response )
	{
		// Exception
		if (response[0] is Exception) {
			// response holds either a single Exception, or the request followed by its
			// IAsyncResult (or null).
			Exception e = response[0] as Exception;
			error = e.Message;
			OnComplete();
			return;
		}

		// WebResponse
		HttpWebRequest request = response[0] as HttpWebRequest;
		IAsyncResult result = response[1] as IAsyncResult;
		HttpWebResponse httpWebResponse = null;
		try {
			if ( result != null )
				httpWebResponse = request.EndGetResponse( result ) as HttpWebResponse;
			else
				httpWebResponse = request.GetResponse() as HttpWebResponse;
		} catch (WebException e) {
			// A protocol error such as 404 still carries a response, so its status, headers and
			// body are read while error also holds the message. Other failures leave only error
			// set.
			if (e.Status == WebExceptionStatus.ProtocolError)
				httpWebResponse = e.Response as HttpWebResponse;
			error = e.Message;
		}

		if (httpWebResponse != null) {
			// This is the enum name, e.g. "OK" or "NotFound", not the number.
			statusCode = httpWebResponse.StatusCode.ToString();
			foreach ( var key in httpWebResponse.Headers.AllKeys)
				respHeaders[ key ] = httpWebResponse.Headers.Get( key );

			using ( StreamReader strmReader = new StreamReader( httpWebResponse.GetResponseStream() ) ) {
				respText = strmReader.ReadToEnd();
			}

			if ( httpWebResponse.Cookies != null )
				CWebCommon.SetCookies( url, httpWebResponse.Cookies );
		}
		OnComplete();
	}
}

/// <summary>
/// 基于 Unity WWW 的实现。
/// </summary>	
public class CHttpImp_WWW : CHttpImp {
	public void setTimeout() {
		hasTimedOut = true;
	}

	/// <summary>
	/// Sends the request through Unity's WWW class. POST builds a WWWForm from the data; GET
	/// appends a query string to the URL.
	/// </summary>
	public override void DoRequest()
	{
		// Append Cookie
		string cookieStr = CWebCommon.GetCookieHeader(url);
		if (cookieStr != string.Empty)
			headers[ "Cookie" ] = cookieStr;

		// Concatenate form data
		WWWForm form = null;
		if ( method.ToUpper() == "POST" ) {
			form = new WWWForm();
			// String values become form fields and byte[] values become binary parts; values of
			// other types are skipped.
			if (data != null)
				foreach ( var each in data )
					if (each.Value is string)
						form.AddField( each.Key, each.Value as string );
					else if (each.Value is byte[])
						form.AddBinaryData( each.Key, each.Value as byte[] );
		} else {
			// has to append form data to URL manually when method == "GET"
			// because WWW class doesn't support it.
			string query = CWebCommon.BuildQueryString(data);
			// "?" is added when the url has no query, else "&": "a/b" with data x=1 becomes "a/b?x=1".
			url = url + (url.IndexOf("?") == -1 ? "?" : "&") + query;
		}

		// Headers, including the Cookie header, are passed only with a POST form. The GET
		// constructor sends none of them.
		WWW www = form == null ? new WWW( url ) : new WWW( url, form.data, new Hashtable( headers ) );
		if ( async ) {
			mWWW = www;
			// Asynchronous requests join the CHttp queue, where the coroutine's deadline handles
			// the timeout instead of the timer.
			CHttp.Instance.startWWW(this, mWWW);
		}
		else {
			// The timer sets the flag from a thread-pool thread, and the loop spins on the calling
			// thread until the request is done or the flag is set.
			StartTimer(state => { 
				hasTimedOut = true;
			});
			while ( !hasTimedOut && !www.isDone ) {
			}

			DoRespond( www );
		}
	}
	
	private WWW mWWW = null;

	public void Close() {
		if (mWWW != null) {
			mWWW.Dispose();
			mWWW = null;
		}
	}

	private IEnumerator _AsyncRequest()
	{
		WWW www = mWWW;
		yield return www;
		DoRespond( www );
	}
	
	private bool hasTimedOut = false;

	public override void DoRespond( params object[] response )
	{
		WWW www = null;
		try {
			www = response[ 0 ] as WWW;
		} catch (Exception e) {
			System.Console.WriteLine("HttpRespond:" + e.Message);
		}
		
		if ( !hasTimedOut && www != null && www.isDone ) {
			respHeaders = www.responseHeaders;
			// TryGetValue sets statusCode to null when there is no STATUS header; when present it
			// is the whole status line.
			respHeaders.TryGetValue( "STATUS", out statusCode );
			
			try {
				if ( !string.IsNullOrEmpty( www.error ) ) {
					respBytes = null;
					respText = string.Empty;
					error = www.error;
				}
				else {
					respBytes = www.bytes;
					respText = www.text;
					error = string.Empty;
				}
				
				//Cookie Hanld
				if (respHeaders.ContainsKey( "SET-COOKIE" )) {
					CookieContainer cookies = new CookieContainer();
					var uri = new System.Uri( url );
					cookies.SetCookies( uri, respHeaders[ "SET-COOKIE" ] );
					CWebCommon.SetCookies( url, cookies.GetCookies( uri ) );
				}
			} catch ( Exception e ) {
				error = e.Message;
			}
		} else
			error = "Timeout";

		OnComplete();
	}
}

/// <summary>
/// 基于浏览器内嵌 jQuery.ajax 的跨域请求实现。
/// </summary>
public class CHttpImp_Browser : CHttpImp {
	/// <summary>
	/// Pending requests keyed by a GUID string; an entry is removed when its reply arrives or its
	/// timer fires.
	/// </summary>
	private static Dictionary<string, CHttpImp_Browser> requestList = new Dictionary<string, CHttpImp_Browser> { };

	public override void DoRequest()
	{
		// Outside the web player the request fails at once, and the callback runs synchronously
		// with this text as the error.
		if (!Application.isWebPlayer) {
			DoRespond("Request failed. CHttpImp_Browser only works in browser.");
			return;
		}

		// 创建守护进程以获得 Unity 回调
		CDaemon<CHttp>.Create();
		// 使用 GUID 标识请求
		string requestID = System.Guid.NewGuid().ToString();
		requestList.Add( requestID, this );
		// 转换数据格式
		string strAsync = async ? "true" : "false";
		// Doubled braces are literal braces for String.Format. Headers and data are inserted as
		// JSON objects, and the URL and method inside single quotes.
		string jsCode = string.Format( @"
                $.ajax({{
                    url: '{0}', type: '{1}', headers: {2}, data: {3}, async: {4}, timeout: {5},
                    complete: function ( xhr ) {{
                        u.getUnity().SendMessage( '#Daemon', 'OnRecvBrowserMsg', JSON.stringify({{
                            requestID: '{6}',
                            status: xhr.status,
                            header: xhr.getAllResponseHeaders(),
                            text: xhr.responseText
                        }}) );
                    }}
                }});
            ", url, method,
			   MiniJSON.Json.Serialize(headers), MiniJSON.Json.Serialize(data),
			   strAsync, timeout, requestID
		);
		// On timeout, the text "Timeout" lands in respText and in error.
		this.StartTimer( state => {
			DoRespond( "Timeout" );
			requestList.Remove( requestID );
		});
		Application.ExternalEval( jsCode );
	}

	public static void OnRecvBrowserMsg( string msg )
	{
		CJsonValue jsn = new CJsonValue( msg );
		string reqID = jsn.Get<string>( "requestID" );
		// Replies whose ID is unknown, including ones arriving after a timeout, are ignored.
		if ( requestList.ContainsKey( reqID ) ) {
			requestList[ reqID ].DoRespond( jsn );
			requestList.Remove( reqID );
		}
	}

	public override void DoRespond( params object[] response )
	{
		if ( response[ 0 ] is CJsonValue ) {
			CJsonValue jsn = response[ 0 ] as CJsonValue;
			// The status is numeric, e.g. "200", unlike the other two back ends.
			statusCode = jsn.Get<int>( "status" ).ToString();
			respText = jsn.Get<string>( "text" );
			string respHeaderString = jsn.Get<string>( "header" );
			// Each "Name: value" line is split at its first colon, and lines without a colon are
			// skipped. A header name that appears twice makes Add throw ArgumentException.
			foreach ( var each in respHeaderString.Split( new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries ) ) {
				int pos = each.IndexOf( ':' ) + 1;
				if (pos > 0)
					respHeaders.Add( each.Substring( 0, pos - 1 ).Trim(), each.Substring( pos ).Trim() );
			}
		}
		else if ( response[ 0 ] is string ) {
			// A string response means a failure: the same text goes into respText and error.
			respText = response[ 0 ] as string;
			error = respText;
		}

		OnComplete();
	}
}

}
