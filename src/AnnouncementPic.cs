/*
 * Full-screen announcement picture. At start its close button is moved near the right edge of the
 * screen. Closing plays the scale tween backwards and destroys the object half a second later.
 * ShowAdWebsite reads the ad URL from the game settings. When the URL is neither empty nor "0", it
 * opens the URL in a RaffleView under the manager's GUI2Panel, hides the raffle button and routes
 * the back button to that view.
 */
using UnityEngine;

public class AnnouncementPic : MonoBehaviour
{
    public UIPageManager manager;
    public GameObject CloseBtn;
    RaffleView raffleView;

	void Start () {
        ResetCloseBtnPos();
	}

	void Update () {

	}

    void OnCloseBtnClick()
    {
        GameAudioManager.PlaySound( "Sound/SE/Return" );
        gameObject.GetComponent<TweenScale>().Play( false );
        // The half-second delay lets the reversed tween play before the object is removed.
        Invoke( "SelfDestroy", 0.5f );
    }

    void ResetCloseBtnPos()
    {
        float width;
        float height;

        UIRoot r = NGUITools.FindInParents<UIRoot>( this.gameObject );
        // Converts screen pixels into the UI root's units. With activeHeight 720 on a 1920x1080
        // screen, v is 0.667 and width is 1280, so the button x is 640 * 0.8 = 512.
        float v = ( float )r.activeHeight / ( float )Screen.height;
        width = Mathf.Ceil( Screen.width * v );
        height = Mathf.Ceil( Screen.height * v );

        Vector3 vec = CloseBtn.transform.localPosition;
        vec.x = width / 2.0f * 0.8f;
        CloseBtn.transform.localPosition = vec;

    }

    void SelfDestroy()
    {
        if ( gameObject != null )
        {
            GameObject.DestroyImmediate( gameObject );
        }

    }
    void ShowAdWebsite()
    {
        string url = string.Empty;

        JSONObject Msg = CommonData.Instance.GameSettings.Get( "FullADWebSite" );

        url = Msg.GetField( "ADWebsite" ).str;

        if ( url != string.Empty && url != "0" )
        {
            GameAudioManager.PlaySound( "Sound/SE/Click07" );

            GameObject go = Resources.Load( "UI/Prefabs/RaffleView" ) as GameObject;
            raffleView = NGUITools.AddChild( manager.GUI2Panel, go ).GetComponent<RaffleView>();
            raffleView.RaffleBtn.SetActive( false );
            raffleView.gameObject.transform.localPosition = new Vector3( 0, 0, -650 );

            raffleView.OpenWebView( url );
            // Chnage BackButton EventHandle
            manager.SetBackFunction( raffleView.gameObject, "OnBackClick" );

        }
        
    }
}
