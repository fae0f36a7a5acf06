/*
 * Connects Unity to the current Android activity. Awake looks up the activity through UnityPlayer.
 * The login and share methods post Java calls to the UI thread and pass this GameObject's name, so
 * results come back by name through OnRequest and ShareRequest. OnRequest pulls uid and token out
 * of a comma- and colon-separated reply and then invokes Login. ShareRequest maps a status word to
 * one of five delegates. WeiboShare captures a screen region around an object at the end of the
 * frame and sends it as a PNG together with a URL from game settings.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class WeiboAPI : CDaemon<WeiboAPI>
{
	/// bundle的名稱
	private string _bundleName = "com.QualeZa.F4";
    /// Activity名稱
    private string _className = "QualeZaActivity";

    private Dictionary<string, string> _mapInventory = new Dictionary<string, string>();
    private Encoding _Base64Encode = Encoding.UTF8;
	private static bool _PrintDebug = true;
    private static string _publicKey = string.Empty;
	public static string PublicKey
	{
		set{_publicKey = value;}
	}

    //===============各種接口===============
    /// <summary> 創建androidObj </summary>
    private AndroidJavaObject currentActivity;
    /// <summary> 設置結束函式 </summary>
    public Action onEventSetupFinished = null;
	/// <summary> iap設定函數 </summary>
	private cbFunc iabSetupCB = null;
	/// <summary> iap購買函數 </summary>
	private cbFunc iabPurchaseCB = null;
	/// <summary> iap消耗函數 </summary>
	private cbFunc iabConsumeCB = null;
	/// <summary>
	/// android預置的object
	/// </summary>
	private AndroidJavaObject mWeiboObj = null;
	//===============Native接口===============
    public weibo Login = null;

	private bool _Initiailized = false;
    private bool _getInventoryCall = false;

	/// <summary>
	/// Set by OnRequest. long.TryParse leaves it at 0 if the text after "uid" is not a number.
	/// </summary>
	public long uid;
	public string token;

	private void Awake () {
		// Looked up once; every later method does nothing while this is null.
		if (currentActivity == null) {
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    private void Start()
    {
        if (mWeiboObj == null)
        {
        }
    }

    private void Update()
    {

    }

    void Dispose()
    {
		// Lets the Java object release its resources first, then drops the JNI reference.
		if(mWeiboObj != null)
		{
			mWeiboObj.Call("dispose");
			mWeiboObj.Dispose();
			mWeiboObj = null;
		}
    }

	/// <summary> 登入回覆 </summary>
	public void OnRequest(string Data)
	{
		Debug.Log("Unity Data received");
		// Splitting on both ',' and ':' flattens pairs into alternating tokens. For example,
		// "uid:123,access_token:abc" gives [uid, 123, access_token, abc], which yields uid 123 and
		// token "abc".
		string[] _DataArray = Data.Split(',', ':');

		for(int i =0;i<_DataArray.Length;i++)
		{
			// "uid" is matched without trimming, while "access_token" is trimmed before matching.
			if (_DataArray[i] == "uid")
			{
				Debug.Log("uid");
				int _DataTmp = i+1;
				long.TryParse(_DataArray[_DataTmp].Trim(), out uid);
			}

			if (_DataArray[i].Trim() == "access_token")
			{
				Debug.Log("token");
				int _DataTmp = i+1;
				token = _DataArray[_DataTmp].Trim();
			}
		}

		// Login runs after every reply, whether or not either key was found.
		if (Login != null)
			Login();

	}

	/// <summary> 登入Weibo </summary>
	public void WeiboLogin()
    {
        if (currentActivity != null)
        {
            Debug.Log(this.gameObject.name);
			// The call is posted to the Android UI thread, and the object name tells the Java side
			// where to send the result.
			currentActivity.Call("runOnUiThread",new AndroidJavaRunnable(() => {
				currentActivity.Call("WeiboLogin", this.gameObject.name);
			}));
        }
    }

    /// <summary> 登入Weibo by SSO</summary>
	public void SSOLogin()
    {
        if (currentActivity != null)
        {
			Debug.Log(this.gameObject.name);
			currentActivity.Call("runOnUiThread",new AndroidJavaRunnable(() => {
				currentActivity.Call("SSOLogIn", this.gameObject.name);
			}));
        }
    }

    /// <summary> 登入Weibo by Web </summary>
	public void WebLogin()
    {
        if (currentActivity != null)
        {
			Debug.Log(this.gameObject.name);
			currentActivity.Call("runOnUiThread",new AndroidJavaRunnable(() => {
				currentActivity.Call("WebLogin", this.gameObject.name);
			}));
        }
    }

	/// <summary> 分享Wibeo </summary>
	public void WeiboShare(Camera camera,string Text,GameObject Obj)
    {
		// The object's transform places the capture region on screen.
		StartCoroutine(GetCapture(camera,Text,Obj.transform));
    }

    IEnumerator GetCapture(string Text)
    {
        //wait for scene to finish rendering
        yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        //Create a new Texture2D
		tex.ReadPixels(new Rect(0,0,100, 100), 0, 0, true);//Put pixels from screen into the Texture2D
		byte[] imagebytes = tex.EncodeToPNG();
		tex.Compress(false);
		tex.Apply();
		passShare(Text,imagebytes);

    }

	IEnumerator GetCapture(Camera camera,string Text,Transform transform)
	{
		// The object's screen position is taken before the wait. Waiting for the end of the frame
		// lets ReadPixels read a finished image.
		Vector3 ObjectViwe = camera.WorldToScreenPoint(transform.position);
		
		//wait for scene to finish rendering
		yield return new WaitForEndOfFrame();
		
		// The capture is 80% of screen width by 24% of screen height. For example, 1280×720 gives
		// 1024×172.
		int width = (int)(Screen.width*0.8f);
		int height = (int)(Screen.height*0.24f);
		
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		//Create a new Texture2D
		tex.ReadPixels(new Rect(Mathf.Clamp(ObjectViwe.x, 0, Screen.width - width), Mathf.Clamp(ObjectViwe.y, 0, Screen.height - height), width, height), 0,0,true);//Put pixels from screen into the Texture2D
		// The PNG bytes are taken before Compress runs.
		byte[] imagebytes = tex.EncodeToPNG();
		tex.Compress(false);
		tex.Apply();
		passShare(Text,imagebytes);
	}

	private void passShare(string Text,byte[] Image) 
    {
        if (currentActivity != null)
        {
			// The share URL comes from the OfficialWebsite field of the MenuPageWebSite settings
			// entry.
			JSONObject FibJsonObj = CommonData.Instance.GameSettings.Get("MenuPageWebSite");
			string URL = FibJsonObj.GetField("OfficialWebsite").str;

			currentActivity.Call("runOnUiThread",new AndroidJavaRunnable(() => {
				currentActivity.Call("WeiboShare",this.gameObject.name,Text.ToString(),Image,URL.ToString());
			}));
        }
	}

	public delegate void RequestFunction();
	public RequestFunction OK = null;
	public RequestFunction CANCEL = null;
	public RequestFunction FAIL = null;
	public RequestFunction AppNotSupport = null;
	public RequestFunction NotApp = null;

	/// <summary> 分享回傳 </summary>
	public void ShareRequest(string Data)
	{
		// Matches are exact and case-sensitive; an unknown status invokes nothing. Each branch
		// logs when its delegate is not set.
		if(Data == "OK")
		{
			Debug.Log("RequestType: OK");
			
			if(OK != null)
				OK();
			else
				Debug.Log("RequestFunction OK is NULL");
		}
		
		if(Data == "CANCEL")
		{
			Debug.Log("RequestType: CANCEL");
			if(CANCEL !=null)
				CANCEL();
			else
				Debug.Log("RequestFunction CANCEL is NULL");
		}
		
		if(Data == "FAIL")
		{
			Debug.Log("RequestType: FAIL");
			if(FAIL != null)
				FAIL();
			else
				Debug.Log("RequestFunction FAIL is NULL");
		}
		
		if(Data == "AppNotSupport")
		{
			Debug.Log("RequestType: AppNotSupport");
			if(AppNotSupport != null)
				AppNotSupport();
			else
				Debug.Log("RequestFunction AppNotSupport is NULL");
		}
		
		if(Data == "NotApp")
		{
			Debug.Log("RequestType: NotApp");
			if(NotApp != null)
				NotApp();
			else
				Debug.Log("RequestFunction NotApp is NULL");
		}
	}

	/// <summary>
	/// Callback type used by the iab setup, purchase and consume fields.
	/// </summary>
	public delegate void cbFunc(object[] retarr);
	public delegate void weibo();
}
