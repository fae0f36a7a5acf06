/*
 * Bank hub page with two buttons that open a stone page or a money page as sub-pages. Show builds
 * the panel from a prefab on first display and, while the panel exists, only re-activates its
 * contents. Hide destroys the panel and clears the reference, so the next Show builds it again.
 * Opening a sub-page hides the hub content, pushes the page and points the back button and back
 * function at a close handler; closing pops the page, shows the content again and restores the
 * menu-level back handling.
 */
using System;
using UnityEngine;
using Game;

public class BankMainPage : UIPageManager.UIPage
{
    public delegate void OnBackButtonClick();
    public OnBackButtonClick m_OnBackButtonClick;

    GameObject panel;

    UIPageManager manager;

    public AnimationClip[] m_BankMainPageAni;

    UIPageManager.UIPage m_ActivePage;

    /// <summary>
    /// Only stores the manager; the panel is created later by Show.
    /// </summary>
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    /// <summary>
    /// Reads through panel, so it only works between SetupUI and Hide.
    /// </summary>
    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "BankMainPage"; }
    }

    /// <summary>
    /// Branches on panel. The reuse path reads PageContents, which needs the panel to exist; the
    /// build path parents the new panel under the given page's panel.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        // 返回这个页面的时候,可能自己就不会自动释放.所以定义了一个方法用来释放这个画面的时候清空一些变量
        if (panel != null)
        {
            // 显示这个页面之后应该马上设置头部栏和选单栏
            manager.mainPage.HeadingEnable(false);
            manager.mainPage.SetMainMenuEnble(false);
            PageContents.SetActive(true);
        }
        else
        {
            SetupUI(p.PagePanel.gameObject);
        }
    }

    public override void Hide()
    {
        // The panel is destroyed immediately and the reference cleared, so Show takes the build
        // path next time.
        UnityEngine.Object.DestroyImmediate(panel);
        CleanUp();
    }
	
    public override GameObject PageContents
    {
        get { return PagePanel.gameObject.GetComponent<BankMainPagePanel>().m_Content; }
    }

    // 创建页面的时候可以为一些成员变量赋值. 但是退出这个页面之后这些成员变量就要清空了!!所以画面退出的时候最好调用这个方法!!
    void CleanUp()
    {
        panel = null;
    }

    void SetupUI(GameObject parent)
    {
        // The prefab path comes from Name, so changing Name changes which prefab loads: here
        // UI/Prefabs/BankMainPagePanel.
        GameObject prefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;

        panel = NGUITools.AddChild(parent, prefab);
        panel.name = "BankMainPagePanel";

        BankMainPagePanel script = panel.GetComponent<BankMainPagePanel>();
        if (script != null)
        {
            // Button 0 opens the stone page and button 1 opens the money page.
            script.m_OnBackButtonClick = OnPanelBackButtonClick;
            script.m_OnButton0Click = OnOpenReceiveStonePage;
            script.m_OnButton1Click = OnOpenReceiveMoneyPage;
        }

        // 设置页面时候应该加载头部栏和选单栏
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.OldHeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(false);
        // Back goes to the menu while no sub-page is open; the sub-page handlers replace these two
        // settings and later restore them.
        manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
        PlayEnterAnimation();
    }

    void OnPanelBackButtonClick()
    {
        if (m_OnBackButtonClick != null)
            m_OnBackButtonClick();
    }

    void OnOpenReceiveStonePage()
    {
        BankMainPagePanel script = panel.GetComponent<BankMainPagePanel>();
        if (script != null)
        {
            script.HideContent();
        }
        // If PushPage returns null, the hub content stays hidden and back handling is left
        // unchanged.
        m_ActivePage = manager.PushPage("BankReceiveStonePage");

        if (m_ActivePage != null)
        {
            BankReceiveStonePage script2 = m_ActivePage.GetComponent<BankReceiveStonePage>();
            if (script2 != null)
            {
                script2.m_OnPanelBackButtonClick = OnCloseReceiveStonePage;
            }

            PopPageEventHandler script3 = m_ActivePage.GetComponent<PopPageEventHandler>();
            if (script3 != null)
            {
                script3.m_OnPopPageEvent = OnSubPageClose;
            }

            // Unlike the money page, back handling is redirected whenever the page was pushed,
            // even without a BankReceiveStonePage component.
            manager.mainPage.OnBackBtnClick = OnCloseReceiveStonePage;
            manager.SetBackFunction(gameObject, "OnCloseReceiveStonePage");
        }
    }

    void OnCloseReceiveStonePage()
    {
        // The page is popped before the hub content is shown again; the heading and main menu are
        // then re-enabled.
        manager.PopPage();

        BankMainPagePanel script = panel.GetComponent<BankMainPagePanel>();
        if (script != null)
        {
            script.ShowContent();
        }
        manager.IsSameObj = true;
        // 返回主页的时候需要设置 头部栏和 选单栏
        manager.mainPage.HeadingEnable(true);
        manager.mainPage.OldHeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(true);
        manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
    }

    // 关闭receive money的画面
    void OnCloseReceiveMoneyPage()
    {
        manager.PopPage();

        BankMainPagePanel script = panel.GetComponent<BankMainPagePanel>();
        if (script != null)
        {
            script.ShowContent();
        }
        manager.IsSameObj = true;
        // 返回主页的时候需要设置 头部栏和 选单栏
        manager.mainPage.HeadingEnable(true);
        manager.mainPage.OldHeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(true);
        manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
    }

    // 显示receive money的页面
    void OnOpenReceiveMoneyPage()
    {
        BankMainPagePanel script = panel.GetComponent<BankMainPagePanel>();
        if (script != null)
        {
            script.HideContent();
        }
        m_ActivePage = manager.PushPage("BankReceiveMoneyPage");

        if (m_ActivePage != null)
        {
            BankReceiveMoneyPage script2 = m_ActivePage.GetComponent<BankReceiveMoneyPage>();
            if (script2 != null)
            {
                script2.m_OnPanelBackButtonClick = OnCloseReceiveMoneyPage;
                script2.m_OnGoToReceiveStonePagePanel = OnGoToReceiveStonePagePanel;
                // Back handling is redirected only when the pushed page has a BankReceiveMoneyPage
                // component.
                manager.mainPage.OnBackBtnClick = OnCloseReceiveMoneyPage;
                manager.SetBackFunction(gameObject, "OnCloseReceiveMoneyPage");
            }
            PopPageEventHandler script3 = m_ActivePage.GetComponent<PopPageEventHandler>();
            if (script3 != null)
            {
                script3.m_OnPopPageEvent = OnSubPageClose;
            }
        }
    }

    void OnGoToReceiveStonePagePanel()
    {
        // Popping the money page first keeps only one sub-page on the stack; the stone page then
        // opens as if from the hub.
        manager.PopPage();
        OnOpenReceiveStonePage();
    }

    // 关闭 子窗口,需要做的事情
    void OnSubPageClose()
    {
        // Reached through a sub-page's pop event. Unlike the back handlers, it leaves the heading
        // and main menu as they are.
        manager.PopPage();
        BankMainPagePanel script = panel.GetComponent<BankMainPagePanel>();
        if (script != null)
        {
            script.ShowContent();
        }
        manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only logs when the reply is not a success; a successful reply is not acted on.
    /// </summary>
    void OnGetAppStoreProducts(WebMsg msg)
    {
        AppStoreProductsMsg appstoreMsg = msg as AppStoreProductsMsg;
        if (appstoreMsg.ErrorCode != WebErrorCode.SERVER_RESPONSED_SUCCESS)
        {
            Debug.Log("GetAppStoreProducts msg fail!");
            return;
        }
    }
}
