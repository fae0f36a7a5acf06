/*
 * Shows a page of four link buttons on top of the page it is opened from. Initialize stores the
 * UIPageManager; Show destroys any earlier panel and builds a new one from a prefab under the
 * previous page's panel; SetupUI then sets the heading and back handling and wires the panel's
 * button delegates. Each button reads a JSON entry from GameSettings: the first opens a review
 * link with Application.OpenURL, and the other three open in the manager's web page view. Hide
 * destroys the panel, and the back button plays a sound and a leave animation before popping the
 * page.
 */
using UnityEngine;

public class OfficialWebsitePage : UIPageManager.UIPage {

    /// <summary>
    /// Instance of the page prefab, null before Show and after Hide. PagePanel and PageContents
    /// both read from it, so they are valid only while it exists.
    /// </summary>
    private GameObject panel;
    private UIPageManager manager;
    /// <summary>
    /// Panel component of the prefab, which holds the four button delegates.
    /// </summary>
    private OfficialWebsitePagePanel OWPPanel;

    void Update()
    {
        
    }

    /// <summary>
    /// Has to run before Show, because SetupUI and the click handlers use manager.
    /// </summary>
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get
        {
            return panel.GetComponent<UIPanel>();
        }
    }

    public override GameObject PageContents
    {
        get
        {
            return panel.GetComponent<OfficialWebsitePagePanel>().Contents;
        }
    }

    public override string Name
    {
        get
        {
            return "OfficialWebsitePage";
        }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        // A second Show replaces the earlier panel instead of stacking another copy.
        if (this.panel != null)
            Object.DestroyImmediate(this.panel);

        SetupUI(p.PagePanel.gameObject);
    }

    private void SetupUI(GameObject parent)
    {
        // The heading and back handling are set only when the manager has a main page. The back
        // button is registered both as a delegate and by method name.
        if ( manager.mainPage != null )
        {
            manager.mainPage.SetHeading( MainPage.HeadingType.Inner, 242 );
            manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick( BackBtnClick );
            manager.SetBackFunction( this.gameObject, "BackBtnClick" );
            manager.mainPage.SetMainMenuEnble( true );
        }

        //使用該頁面之Panel
        GameObject testPrefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        this.panel = (GameObject)NGUITools.AddChild(parent, testPrefab);
        this.panel.name = Name + "Panel";
        this.OWPPanel = this.panel.GetComponent<OfficialWebsitePagePanel>();

        SetWebsiteBtn();
    }

    private void SetWebsiteBtn()
    {
        OWPPanel.OnItemBtn1Click = new OfficialWebsitePagePanel.ItemBtnClick( OnItem1Click );
        OWPPanel.OnItemBtn2Click = new OfficialWebsitePagePanel.ItemBtnClick( OnItem2Click );
        OWPPanel.OnItemBtn3Click = new OfficialWebsitePagePanel.ItemBtnClick( OnItem3Click );
        OWPPanel.OnItemBtn4Click = new OfficialWebsitePagePanel.ItemBtnClick( OnItem4Click );
    }

    /// <summary>
    /// Picks the review link for the current build: on Android, the field named after the channel;
    /// elsewhere, APPSTORE; and DEFAULT when the pick is empty. A channel of "XIAOMI" reads the
    /// XIAOMI field, while an Android channel not listed leaves the pick empty, so DEFAULT is used.
    /// </summary>
    private void OnItem1Click()
    {
        JSONObject tmp = CommonData.Instance.GameSettings.Get( "ReviewLink" );

        string InknowPlatform = string.Empty;

        if ( Application.platform == RuntimePlatform.Android )
        {
            if ( CDaemon<UnityMediator>.Instance.ChannelName == "BAIDU" )
            {
                InknowPlatform = tmp.GetField( "BAIDU" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "QIHOO360" )
            {
                InknowPlatform = tmp.GetField( "QIHOO360" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "XIAOMI" )
            {
                InknowPlatform = tmp.GetField( "XIAOMI" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "UC" )
            {
                InknowPlatform = tmp.GetField( "UC" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "DOWNJOY" )
            {
                InknowPlatform = tmp.GetField( "DOWNJOY" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "OPPO" )
            {
                InknowPlatform = tmp.GetField( "OPPO" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "WANDOUJIA" )
            {
                InknowPlatform = tmp.GetField( "WANDOUJIA" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "OURPALM" )
            {
                InknowPlatform = tmp.GetField( "OURPALM" ).str;
            }
        }
        else
        {
            InknowPlatform = tmp.GetField( "APPSTORE" ).str;
        }

        if ( InknowPlatform == string.Empty )
        {
            InknowPlatform = tmp.GetField( "DEFAULT" ).str;
        }

        // Opened outside the game with Application.OpenURL, unlike the other three buttons, which
        // go through the manager.
        Application.OpenURL( InknowPlatform );
    }

    private void OnItem2Click()
    {
        // The setting holds an object whose field has the same name as the key.
        JSONObject tmp = CommonData.Instance.GameSettings.Get( "WeiboLink" );
        string url = tmp.GetField( "WeiboLink" ).str;

        manager.ShowWebPage( url );
    }

    private void OnItem3Click()
    {
        JSONObject tmp = CommonData.Instance.GameSettings.Get( "QQLink" );
        string url = tmp.GetField( "QQLink" ).str;

        manager.ShowWebPage( url );
    }

    /// <summary>
    /// Applies the same channel rules as OnItem1Click to the CustomerService entry, but shows the
    /// page through the manager.
    /// </summary>
    private void OnItem4Click()
    {
        JSONObject tmp = CommonData.Instance.GameSettings.Get( "CustomerService" );

        string InknowServicePlatform = string.Empty;
        if ( Application.platform == RuntimePlatform.Android )
        {
            if ( CDaemon<UnityMediator>.Instance.ChannelName == "BAIDU" )
            {
                InknowServicePlatform = tmp.GetField( "BAIDU" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "QIHOO360" )
            {
                InknowServicePlatform = tmp.GetField( "QIHOO360" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "XIAOMI" )
            {
                InknowServicePlatform = tmp.GetField( "XIAOMI" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "UC" )
            {
                InknowServicePlatform = tmp.GetField( "UC" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "DOWNJOY" )
            {
                InknowServicePlatform = tmp.GetField( "DOWNJOY" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "OPPO" )
            {
                InknowServicePlatform = tmp.GetField( "OPPO" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "WANDOUJIA" )
            {
                InknowServicePlatform = tmp.GetField( "WANDOUJIA" ).str;
            }
            else if ( CDaemon<UnityMediator>.Instance.ChannelName == "OURPALM" )
            {
                InknowServicePlatform = tmp.GetField( "OURPALM" ).str;
            }
        }
        else
        {
            InknowServicePlatform = tmp.GetField( "APPSTORE" ).str;
        }

        if ( InknowServicePlatform == string.Empty )
        {
            InknowServicePlatform = tmp.GetField( "DEFAULT" ).str;
        }

        manager.ShowWebPage( InknowServicePlatform );
    }

    public override void Hide()
    {
        // Destroys the panel at once and clears the reference, so a later Show builds a fresh one.
        Object.DestroyImmediate(this.panel);
        CleanUp();
    }

    private void CleanUp()
    {
        this.panel = null;
    }

    private void FakeHiding()
    {
        // Destroys only the Contents child and leaves the panel root in place.
        Object.DestroyImmediate(this.OWPPanel.Contents);
        CleanPart();
    }

    private void CleanPart()
    {

    }

    /// <summary>
    /// Public because SetBackFunction registers it by name. The sound plays first, then the leave
    /// animation, whose end calls BackLeaveAniDone by name.
    /// </summary>
    public void BackBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        PlayLeaveAnimation("BackLeaveAniDone");
    }

    /// <summary>
    /// Removes this page through the manager's PopPage once the leave animation has finished.
    /// </summary>
    private void BackLeaveAniDone()
    {
        manager.PopPage();
    }
}
