/*
 * Opens a web page in a web view placed below the heading, and restores the raffle button when the
 * view is left through OnOkClick. A page message of "close" only destroys the web view, while
 * OnOkClick also runs OkWorks and hides Contents.
 */
using UnityEngine;
public class RaffleView : MonoBehaviour {

	WebViewObject webView;
	public GameObject Contents;
	public GameObject RaffleBtn;
	public GameObject HeadingBg;
	public GameObject Bg;
	public UILabel TitleLabel;

	public string webURL = string.Empty;

	public delegate void OnOK();        public OnOK OkWorks;

	public delegate void SetBackFuncDel();	public SetBackFuncDel OnSetBackFuncDel;

	void Start ()
	{
	}

	void Update ()
	{

	}

	public void OpenWebView(string sURL)
	{
		bool state = true;
		// An empty URL skips the view and runs the OK path at once.
		if (sURL != string.Empty && state)
		{
			if(OnSetBackFuncDel!=null){
				OnSetBackFuncDel();
			}
			string url = sURL;
			// The view fills the screen below the heading: heading scale 160 over background 1280
			// gives 0.125, so on a 1920-high screen it starts at y 240, is 1680 high and full
			// width.
			float heightPer = HeadingBg.transform.localScale.y/Bg.transform.localScale.y;
			Debug.Log("connect to: " + url);
			var fg= new Vector2(Screen.width,Screen.height*(1-heightPer));
			var rect = new Rect((Screen.width - fg.x) / 2, ((Screen.height)*(heightPer)), fg.x, fg.y);
			webView = WebViewObject.OpenWebView(rect, url, msg=>
			    {
				if (msg == "close"){
					this._OnCloseWebView();
				}
					}
			);
			webView.EnableCloseButton(false);
		}
		else
		{
			OnOkClick();
		}
	}

	void _OnCloseWebView()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		bool state = false;
		if(!state){
			if(webView!=null && webView.gameObject!=null){
				Destroy(webView.gameObject);
				webView = null;
			}
		}
	}

	public void ShowWebView()
	{
		if(OnSetBackFuncDel!=null){
			OnSetBackFuncDel();
		}
		Contents.SetActive(true);
		RaffleBtn.SetActive(false);
		// Back from the web view then runs _backClick, so the raffle button comes back. An empty
		// URL runs it at once.
		OkWorks = _backClick;
		OpenWebView (webURL);
	}

	void _backClick()
	{
		RaffleBtn.SetActive(true);
	}

	public void OnBackClick()
	{
		OnOkClick();
	}

	void OnOkClick()
	{
		if(OkWorks != null){
			OkWorks();
		}
		_OnCloseWebView();

		Contents.SetActive(false);
	}
}
