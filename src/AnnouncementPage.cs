/*
 * Page-stack entry that builds the announcement panel under the parent page's panel, asks the
 * server for the login reward while the player reads, and on close sends the player to the login
 * gift page or back to the main and menu pages. Hide destroys the panel and clears the reference
 * so the next Show builds it again. The reward reply can arrive through the request callback or
 * through the listener hook. Both store the message and set the received flag that the close
 * handler checks.
 */
using UnityEngine;

public class AnnouncementPage : UIPageManager.UIPage
{
    GameObject panel;
    UIPageManager manager;

    public AnimationClip[] m_BankMainPageAni;

    public override void Initialize( UIPageManager manager )
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "AnnouncementPage"; }
    }

    public override void Show( UIPageManager.UIPage p )
    {
        // A second Show while the panel is alive is ignored, so neither the panel nor the reward
        // request is duplicated.
        if ( panel != null )
        {
            return;
        }

        SetupUI( p.PagePanel.gameObject );
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate( panel );
        CleanUp();
    }

    public override GameObject PageContents
    {
        get { return PagePanel.gameObject.GetComponent<AnnouncementPagePanel>().m_Content; }
        
    }

    private void CleanUp()
    {
        panel = null;
    }

    // Use this for initialization
    private void SetupUI( GameObject parent )
    {

        manager.CloseWaitingBox();
        GameObject prefab = Resources.Load( "UI/Prefabs/" + Name + "Panel" ) as GameObject;

        panel = NGUITools.AddChild( parent, prefab );
        panel.name = "AnnouncementPagePanel";

        AnnouncementPagePanel p = panel.GetComponent<AnnouncementPagePanel>();
        if( p != null )
        {
            p.m_OnClosePanel = OnAnnouncementPagePanelClose;
        }

        // The flag is reset before the request so a reply from an earlier showing cannot count.
        // Until a successful reply arrives, closing the panel does nothing.
        m_IsGotLoginRewardMsg = false;
        Game.GameApp.Instance.MsgHandler.Listener.OnGetLoginReward = OnGetLoginReward;
        Game.GameApp.Instance.MsgHandler.GetLoginReward( ( msg ) =>
        {

            Game.GetLoginRewardMsg m = msg as Game.GetLoginRewardMsg;

            if ( m.ErrorCode != WebMsg.EResult.Succeed )
            {
                Debug.Log( "GetLoginReward msg fail!" );
                return;
            }

            m_GetLoginRewardMsg = m;
            m_IsGotLoginRewardMsg = true;
        });

        manager.mainPage.HideSideBar();
    }

    private void OnGetLoginReward( WebMsg msg )
    {
        Game.GetLoginRewardMsg m = msg as Game.GetLoginRewardMsg;

        if ( m.ErrorCode != WebMsg.EResult.Succeed )
        {
            Debug.Log( "GetLoginReward msg fail!" );
            return;
        }

        m_GetLoginRewardMsg = m;
        m_IsGotLoginRewardMsg = true;
    }

    private Game.GetLoginRewardMsg m_GetLoginRewardMsg;
    private bool m_IsGotLoginRewardMsg = false;

    /// <summary>
    /// Closing has no effect unless a successful reward reply has been stored, so the player stays
    /// on the announcements until then.
    /// </summary>
    private void OnAnnouncementPagePanelClose()
    {
        // Is got login reward msg
        if ( !m_IsGotLoginRewardMsg )
        {
            return;
        }

        // Is get login msg success
        if ( m_GetLoginRewardMsg == null )
        {
            return;
        }

        // Is should to play login gift item animaiton
        if ( m_GetLoginRewardMsg.m_GotItemList[7] )
        {
            manager.PopPage();
            LoginGiftPage page = manager.PushPage( "LoginGiftPage" ) as LoginGiftPage;
            if ( m_GetLoginRewardMsg != null )
            {
                page.SetUp( m_GetLoginRewardMsg );
            }
            page.m_OnClosePage = ShowMainPage;
        }
        else
        {
            ShowMainPage();
        }
    }

    /// <summary>
    /// Pops this page, then pushes MainPage and MenuPage in that order.
    /// </summary>
    private void ShowMainPage()
    {
        manager.PopPage();
        manager.PushPage( "MainPage" );
        manager.PushPage( "MenuPage" );
    }

    

   
}
