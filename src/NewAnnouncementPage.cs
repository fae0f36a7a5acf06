/*
 * Announcement overlay that shows a web page in a native web view fitted below its heading. It
 * closes through OnOkClick, which restores music if the player setting allows, plays a sound, runs
 * OkWorks, tears down the web view and destroys the overlay. An empty URL skips the web view and
 * closes at once.
 */
using UnityEngine;

public class NewAnnouncementPage : MonoBehaviour
{
    private WebViewObject webView;

    public GameObject Heading, Bottom, Bg;
    public string WebURL = string.Empty;
    public UILabel Title;
    public GameObject OKBtn;
    public delegate void OnOK();
    public OnOK OkWorks;

    // Use this for initialization
    void Start()
    {
        gameObject.transform.localPosition = new Vector3( 0, 0, -750 );
        Title.text = CommonData.Instance.uiContentTable.FindString( 63 );
    }

    public void OpenWebView( string sURL )
    {
        bool IphoneOrAndroid = true;

		if ( sURL != string.Empty && IphoneOrAndroid )
		{
			string url = sURL;

            // 因為底圖比例與官網廣告比例不一樣( 官網比例在切進來時會壓縮 )
            float v = Heading.transform.localScale.y / Bg.transform.localScale.y;
            // The web view spans the full screen width and the height left below the heading. If
            // the heading is 0.1 of the background scale on a 1080-pixel-high screen, the view is
            // offset 108 pixels and is 972 tall.
            Vector2 size = new Vector2( ( float ) Screen.width, Screen.height * ( 1.0f - v ) );

			v = Heading.transform.localScale.y / Bg.transform.localScale.y;
			Rect r = new Rect( 
                                      ( Screen.width - size.x ) / 2, 
                                       Screen.height * v, 
                                       size.x, 
                                       size.y
                                     );

            webView = WebViewObject.OpenWebView( r, url, ( msg ) =>
            {
                // A "close" message from the page closes only the web view, not the overlay.
                if ( msg == "close" )
                {
                    _OnCloseWebView();
                }
            } );
			webView.EnableCloseButton( false );
		}
		else
		{
			OnOkClick();
		}
    }

    void _OnCloseWebView()
    {
        bool IphoneOrAndroid = false;
        if ( !IphoneOrAndroid && webView != null && webView.gameObject != null )
        {
            Destroy( webView.gameObject );
            webView = null;
        }
    }

    public void OnOkClick()
    {
        // Music is unmuted only when the stored flag is 1, which is also the value used when the
        // player never set it.
        if ( PlayerPrefs.GetInt( "UserSetMusicFlag", 1 ) == 1)
        {
            GameAudioManager.UnMuteMusic();
        }
        GameAudioManager.PlaySound( "Sound/SE/Return" );
        if ( OkWorks != null )
            OkWorks();
        _OnCloseWebView();
        GameObject.DestroyImmediate( gameObject );
    }
}
