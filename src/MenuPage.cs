/*
 * Builds and runs the home menu page for a UIPageManager. On the first Show it loads the panel
 * prefab and wires every menu button. It also spawns a particle, applies a downloaded header
 * texture, runs new-player tutorial steps, and builds a swipeable carousel of website banners plus
 * a marquee. Opening a sub-page from a button "fake-hides" the menu: its contents are deactivated
 * and the particle destroyed, while the panel object is kept. A later Show then only reactivates
 * the contents and recreates the particle. Hide destroys the marquee and the panel and nulls
 * panel, so the next Show rebuilds everything from the prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Game;
public class MenuPage : UIPageManager.UIPage
{
    /// <summary>
    /// Root of the instantiated panel. It is null before the first Show and again after Hide, and
    /// Show uses that null to choose between building and reusing.
    /// </summary>
    private GameObject panel;
    //===========================================
    //	MENU  PAGE 
    //===========================================
    //	UIPage override Region
    //===========================================
    private GameObject Teaching;
    
    /// <summary>
    /// Set by Initialize; Show dereferences it at once, so Initialize must run first.
    /// </summary>
    private UIPageManager manager;
    private MenuPagePanel MPPanel;
    /// <summary>
    /// Slot 0 is always the panel's default bar; later slots are MenuWebsite activities that are
    /// active now, in the dictionary's enumeration order.
    /// </summary>
    List<GameObject> WebSiteBarList;
    /// <summary>
    /// One page dot per bar, created only when there is more than one bar.
    /// </summary>
    List<UISprite> PagePointList;
    public GameObject NewPlayerReward;
    /// <summary>
    /// Index of the visible bar. The drag handlers keep it within 0 to WebSiteBarList.Count - 1.
    /// </summary>
    private int WBarIdx;
    private GameObject newAnnouncementPage; //check new announcement
    public AnimationClip[] MenuPageAni;

    private bool FirstOpenGame = true;
    /// <summary>
    /// False while a slide tween runs, so further drags are ignored until DragWBarFinish sets it
    /// back.
    /// </summary>
    private bool IsDragWBarFinish = true;
    void Update()
    {
    }
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }
    /// <summary>
    /// Looked up on panel each time, so it is only usable after SetupUI has created the panel.
    /// </summary>
    public override UIPanel PagePanel
    {
        get { return panel.GetComponent<UIPanel>(); }
    }

    public override GameObject PageContents
    {
        get { return panel.GetComponent<MenuPagePanel>().Contents; }
    }

    public override string Name
    {
        get { return "MenuPage"; }
    }
    /// <summary>
    /// The main page's bars, heading and menu are reset, and the back function is cleared, on every
    /// Show, whether the page is built or reused.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        manager.mainPage.EnableAllMenuBar(true);
        manager.mainPage.SetHeading(MainPage.HeadingType.Home, 0);
        manager.mainPage.SetMainMenuEnble(true);
        manager.OnBackToMenuPage = BackToMenuPage;
        manager.SetBackFunction(null, string.Empty);
        manager.mainPage.ResetMenuIcon(-1);
        // A non-null panel means the page was only fake-hidden, so its objects still exist and
        // just need reactivating.
        if (panel != null)
        {
            PageContents.SetActive(true);
            // FakeHiding destroys the particle and nulls slot 0, so returning to the menu
            // recreates it here.
            if (MPPanel.ParticleObj[0] == null)
                SetParticle();
        }
        else
        {
            SetupUI(p.PagePanel.gameObject);
        }
    }
    //===========================================
    //	UIPage override Region End
    //===========================================
    private void SetupUI(GameObject parent)
    {
        // The path is built from Name, giving "UI/Prefabs/MenuPagePanel".
        GameObject panelPrefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, panelPrefab);
        panel.name = Name + "Panel";
        MPPanel = panel.GetComponent<MenuPagePanel>();
        // Button callbacks are bound before the rest of setup, because the layout change inside
        // also depends on the current activity list.
        SetMenuBtn();

        MPPanel.MenuActivityScript.AddActiviyBtn();

        MPPanel.MenuActivityScript.Panel = panel;
        MPPanel.MenuActivityScript.manager = manager;
        // Gives the activity area a way to fake-hide this menu in the same way a menu button does.
        MPPanel.MenuActivityScript.OnMenuPageFakeHiding = FakeHiding;
        SetParticle();
        //讓首頁背景吃到下載過的貼圖
        MPPanel.MenuheadingBarRef.mainTexture = MPPanel.MenuheadingBarDefultPic;
        // The default texture is assigned first, so it stays in place when the downloaded one is
        // absent; TryGetValue leaves temp null when the key is missing.
        Texture2D temp = null;
        DownLoadManager.Instance.PngDic.TryGetValue("F4_menu_title_02",out temp);
        if (temp != null)
        {
            MPPanel.MenuheadingBarRef.mainTexture = temp;
        }

        if (FirstOpenGame)
        {
            FirstOpenGame = false;
        }

        //New player GiftTeaching 
        if (GameApp.Instance.SelfData.IsNewPlayer == true)
        {
            // PlayerPrefs.GetInt yields 0 for a missing key. Only 3 leads to the gather tutorial;
            // 0 or any other value runs the lottery tutorial path.
            int checkID = PlayerPrefs.GetInt(TeachScript.teachScript.PFKey);

            Debug.Log("checkID:" + checkID);

            if (checkID == 3)
            {
                TeachScript.teachScript.ShowGatherTeaching(manager, MPPanel, panel);
            }
            else
            {
                TeachScript.teachScript.ShowTeachToLottery(manager.GUI2Panel, manager.mainPage.gameObject);
                TeachScript.teachScript.TeachAVGSecondTime(manager);
                manager.mainPage.SetMessageCount();
            }
        }

		// The day-pass page is pushed on top of the menu only for players who are not new.
		if (DayPassPage.DayPast == true && GameApp.Instance.SelfData.IsNewPlayer == false) 
		{
			manager.PushPage("DayPassPage");
		}

        // The coroutine waits 0.5 s before closing the waiting box, while the banner and marquee
        // setup below continues at once.
        StartCoroutine(RunCloseWBox(0.5f));
        AddWebsiteBar();
        AddMarquee();
    }
    void AddMarquee()
    {
        GameObject MarqueePrefab = Resources.Load("UI/Prefabs/Marquee") as GameObject;
        // The marquee is parented under Contents, so deactivating Contents in FakeHiding hides it
        // too; Hide still destroys it explicitly.
        MPPanel.Marquee = NGUITools.AddChild(MPPanel.Contents, MarqueePrefab);
        MPPanel.Marquee.transform.localPosition = new Vector3(0.0f, 130.0f, -15.0f);
        MPPanel.Marquee.layer = LayerMask.NameToLayer("GUI2");
        Marquee M = MPPanel.Marquee.GetComponent<Marquee>();
        M.manager = manager;
        M.Mtype = Marquee.MarqueeType.HorizontalMove;
        M.SetMenuMarqueeType();
        M.defultInfo = CommonData.Instance.uiContentTable.FindString(237);
        M.DefultInfoPos = new Vector3(-240.0f, 480.0f, -5.0f);
        M.GetGatherMarqueeInfoList();
    }
    IEnumerator RunCloseWBox(float wt)
    {
        yield return new WaitForSeconds(wt);
        manager.CloseWaitingBox();
    }
    //===========================================
    //	Menu Btn Setting
    //===========================================
    void SetMenuBtn()
    {

        MPPanel.OnRankBtnClick = ShowRankPage;
        MPPanel.OnDragLeftClick = manager.mainPage.OnTopHeadingButton2Drag;
        MPPanel.OnDragRightClick = manager.mainPage.OnSubMenuButtonDrag;

        MPPanel.OnTalkBtnClick = ShowTalkPage;
        MPPanel.OnVoteBtnClick = ShowVotePage;
        MPPanel.OnAttentionBtnClick = ShowAttentionPage;
        MPPanel.OnStoreBtnClick = ShowStorePage;
        MPPanel.OnAcceptGiftBtnClick = ShowAcceptGiftPage;
        MPPanel.OnBattlePageBtnClick = ShowBattlePage;
        MPPanel.OnNewMainPageBtnClick = ShowNewMainPage;
        MPPanel.OnCallBtnClick = ShowCallPage;
        MPPanel.OnOtherBtnClick = ShowOtherPage;
        MPPanel.OnSpecialStoreClick = ShowSScorePage;
        MPPanel.OnSpecialBattleClick = ShowSBattlePage;
        MPPanel.OnRouletteBtnClick = ShowRoulettePage;

        // This is true when at least one activity has type SpecialScore, whatever its time window.
        bool hasSpecial = false;
        foreach (KeyValuePair<int, Activity> kvp in GameApp.Instance.ActivityData.Activities)
        {
            ActivityInfo Info = kvp.Value.Info;
            if (Info.m_Type == ActivityType.SpecialScore)
            {
                hasSpecial = true;
            }
        }
        // With no such activity, items 1 and 2 are hidden, and each item from index 3 on moves up
        // 185 units, so an item at y = -400 ends at y = -215. ItemList needs at least three
        // entries.
        if (hasSpecial == false)
        {
            //重新排版
            MPPanel.ItemList[1].SetActive(false);
            MPPanel.ItemList[2].SetActive(false);
            for (int i = 3; i < MPPanel.ItemList.Count; i++)
            {
                Vector3 pos = MPPanel.ItemList[i].transform.localPosition;
                pos.y += 185;
                MPPanel.ItemList[i].transform.localPosition = pos;
            }
        }
    }

    void SetActivityPoint()
    {
    }
    void SetParticle()
    {
        // The particle is parented to the manager's particle camera, not to the panel, so
        // destroying the panel does not remove it; ClearParticle has to do that.
        MPPanel.ParticleObj[0] = NGUITools.AddChild(manager.ParticleCamera, MPPanel.ParticleRef[0]);

    }
    //===========================================
    //	Menu Btn Page show
    //===========================================
    void ShowRankPage()
    {


        // BtnSetting runs first in each handler, so the menu is hidden and the back target set
        // before the next page shows.
        BtnSetting();
        manager.mainPage.ShowAbilityRankPage();
    }
    void ShowTalkPage()
    {


        BtnSetting();
        manager.mainPage.ShowTalkPage();

    }
    void ShowVotePage()
    {


        BtnSetting();
        manager.mainPage.ShowVotePage();
    }
    void ShowAttentionPage()
    {


        BtnSetting();
        manager.mainPage.ShowNewMainPage();
    }
    void ShowStorePage()
    {
        BtnSetting();
        manager.mainPage.ShowStorePage();
    }
    void ShowAcceptGiftPage()
    {


        BtnSetting();
        manager.mainPage.ShowAcceptGiftPage();
    }
    void ShowBattlePage()
    {

        BtnSetting();
        manager.mainPage.ShowBattlePage();

    }
    void ShowScorePage()
    {


        BtnSetting();
        manager.mainPage.ShowScorePage();

    }
    void ShowNewMainPage()
    {

        BtnSetting();
        manager.mainPage.ShowNewMainPage();
    }
    void ShowCallPage()
    {

        // When CanGetIdolCall is false, nothing happens and the menu stays visible.
        if(manager.CanGetIdolCall())
        {
            BtnSetting();
            manager.PushPage("IdolCallSettingPage");
        }

    }
    void ShowOtherPage()
    {
        BtnSetting();
        manager.mainPage.ShowOtherPage();

    }
    void ShowSScorePage()
    {
        // SetActivityInfo is called once per SpecialScore activity, in dictionary order. With
        // none, the score page opens without it being called.
        foreach (KeyValuePair<int, Activity> kvp in GameApp.Instance.ActivityData.Activities)
        {
            ActivityInfo Info = kvp.Value.Info;
            if (Info.m_Type == ActivityType.SpecialScore)
            {
                manager.SetActivityInfo(Info.m_ID, Info.m_VoteID, Info.m_StartTime.DateTime, Info.m_EndTime.DateTime, Info.IsWholeDay);

            }
        }
        ShowScorePage();
    }
    void ShowSBattlePage()
    {
        // The same pattern as ShowSScorePage, but it matches SpecialVersus activities and then
        // opens the battle page.
        foreach (KeyValuePair<int, Activity> kvp in GameApp.Instance.ActivityData.Activities)
        {
            ActivityInfo Info = kvp.Value.Info;
            if (Info.m_Type == ActivityType.SpecialVersus)
            {
                manager.SetActivityInfo(Info.m_ID, Info.m_VoteID, Info.m_StartTime.DateTime, Info.m_EndTime.DateTime, Info.IsWholeDay);
            }
        }
        ShowBattlePage();
    }
    void ShowRoulettePage()
    {
        manager.mainPage.ShowRoulettePage();
    }
    //============================================
    //	Menu WebsiteBar Setting
    //============================================
    public void AddWebsiteBar()
    {
        // Index and list restart on each call, so the carousel always opens on the default bar.
        WBarIdx = 0;
        WebSiteBarList = new List<GameObject>();
        GameObject obj;
        GameObject prefab = Resources.Load("UI/Prefabs/MenuWebSiteBar") as GameObject;
        int Count = 1;

        WebSiteBarList.Add(MPPanel.DefultWebSiteBar);
        WebSiteBarList[0].GetComponent<MenuWebsiteBar>().OnDragBarRight = OnWBarDragRight;
        WebSiteBarList[0].GetComponent<MenuWebsiteBar>().OnDragBarLeft = OnWBarDragLeft;
        WebSiteBarList[0].GetComponent<MenuWebsiteBar>().manager = manager;
        // The default bar's link comes from the "OfficialWebsite" field of the "MenuPageWebSite"
        // game setting.
        var config = CommonData.Instance.GameSettings.Get("MenuPageWebSite");
        WebSiteBarList[0].GetComponent<MenuWebsiteBar>().URL = config.GetField("OfficialWebsite").str;

        foreach (KeyValuePair<int, Activity> kvp in GameApp.Instance.ActivityData.Activities)
        {
            ActivityInfo Info = kvp.Value.Info;
            // Whole-day activities always qualify; the others need start <= now < end. For start
            // 10:00 and end 12:00, 10:00 qualifies and 12:00 does not.
            bool BannerAvailable = (Info.IsWholeDay || (Info.m_EndTime > ServerTime.Now && Info.m_StartTime <= ServerTime.Now));
            if (Info.m_Type == ActivityType.MenuWebsite && BannerAvailable)
            {
                obj = NGUITools.AddChild(MPPanel.MenuWebsiteBarGrid, prefab);
                // Names run WebSiteBar01, WebSiteBar02 and so on; the tenth is WebSiteBar010.
                obj.name = "WebSiteBar0" + Count.ToString();
                Count++;
                //Download picture
                DownloadAgent.Instance.DownloadWithTexture(obj.GetComponent<MenuWebsiteBar>().WebsiteTexture,
                    Info.m_PicSet,
                        (DownloadAgent.CompleteCallBack)null, //Pic download Complete do nothing
                        (DownloadAgent.ErrorCallBack)null,
                        WebAsync.DType.Png,
                        "MenuPage"); //download error do nothing 

                // The picture is requested from m_PicSet with null callbacks, so a failed download
                // simply leaves the bar without it. The click target comes from m_iconName.
                obj.GetComponent<MenuWebsiteBar>().OnDragBarLeft = OnWBarDragLeft;
                obj.GetComponent<MenuWebsiteBar>().OnDragBarRight = OnWBarDragRight;
                obj.GetComponent<MenuWebsiteBar>().manager = manager;
                obj.GetComponent<MenuWebsiteBar>().URL = Info.m_iconName;
                // Added bars start inactive; only the current bar, plus its neighbour during a
                // slide, is active.
                obj.SetActive(false);
                WebSiteBarList.Add(obj);
            }
        }
        AddPagePoint();
    }
    void AddPagePoint()
    {
        // With only the default bar, no dots are made and PagePointList is not assigned.
        // ResetPagepoint is still safe, because both drag handlers need at least two bars.
        if (WebSiteBarList.Count > 1)
        {
            PagePointList = new List<UISprite>();
            GameObject prefab = Resources.Load("UI/Prefabs/PagePoint") as GameObject;
            for (int i = 0; i < WebSiteBarList.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(MPPanel.PagePoint, prefab);
                obj.transform.localScale = new Vector3(30, 30, 1);
                PagePointList.Add(obj.GetComponent<UISprite>());
            }
            Vector3 pos = MPPanel.PagePoint.transform.localPosition;
            // Moves the dot row left by half its span to centre it. With cellWidth 40 and 4 bars
            // the span is 3 × 40 = 120, so x drops by 60.
            pos.x = pos.x - ((MPPanel.PagePoint.GetComponent<UIGrid>().cellWidth * (WebSiteBarList.Count - 1)) / 2.0f);
            MPPanel.PagePoint.transform.localPosition = pos;

            // Only the current dot is marked with this sprite at start; the rest keep the prefab's
            // sprite until the first ResetPagepoint.
            PagePointList[WBarIdx].spriteName = "F4_p58";
        }
    }
    /// <summary>
    /// Gives every dot the unselected sprite, then marks dot idx. idx must be a valid index.
    /// </summary>
    void ResetPagepoint(int idx)
    {
        for(int i = 0; i < PagePointList.Count;i++)
        {
            PagePointList[i].spriteName = "F4_p59";
        }
        PagePointList[idx].spriteName = "F4_p58";
    }
    /// <summary>
    /// Swiping left moves to the next bar. It does nothing at the last bar or while a slide is
    /// still running.
    /// </summary>
    void OnWBarDragLeft()
    {
        if (IsDragWBarFinish && WBarIdx < (WebSiteBarList.Count - 1))
        {
            WebSiteBarList[WBarIdx + 1].SetActive(true);
            //LocalRepos
            MPPanel.MenuWebsiteBarGrid.GetComponent<UIGrid>().Reposition();
            //Tween
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().from = new Vector3(0.0f, 0.0f, 0.0f);
            // The offsets are fixed at 0 and -1000 whatever the index. DragWBarFinish deactivates
            // the bar left behind, so only two bars are active during each slide.
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().to = new Vector3(-1000.0f, 0.0f, 0.0f);
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().Reset();
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().eventReceiver = this.gameObject;
            // The finish callback is given by method name, so renaming DragWBarFinish breaks the
            // end of every slide.
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().callWhenFinished = "DragWBarFinish";
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().Play(true);
            //Disenable UIDraggablePanelContents
            WebSiteBarList[WBarIdx].GetComponent<MenuWebsiteBar>().UIDPCEnable(false);
            WebSiteBarList[WBarIdx + 1].GetComponent<MenuWebsiteBar>().UIDPCEnable(false);
            //IsBarDrag
            WebSiteBarList[WBarIdx].GetComponent<MenuWebsiteBar>().IsBarDrag = true;
            IsDragWBarFinish = false;
            // The index moves before the tween ends, so DragWBarFinish sees the new current bar.
            WBarIdx++;
            ResetPagepoint(WBarIdx);
        }
    }
    void OnWBarDragRight()
    {
        // Swiping right moves back one bar. It does nothing at bar 0 or while a slide is still
        // running, and mirrors OnWBarDragLeft.
        if (IsDragWBarFinish && WBarIdx > 0)
        {
            WebSiteBarList[WBarIdx - 1].SetActive(true);
            //LocalRepos
            MPPanel.MenuWebsiteBarGrid.GetComponent<UIGrid>().Reposition();
            //Tween
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().from = new Vector3(-1000.0f, 0.0f, 0.0f);
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().to = new Vector3(0.0f, 0.0f, 0.0f);
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().Reset();
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().eventReceiver = this.gameObject;
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().callWhenFinished = "DragWBarFinish";
            MPPanel.MenuWebsiteBarGrid.GetComponent<TweenPosition>().Play(true);
            //Disenable UIDraggablePanelContents
            WebSiteBarList[WBarIdx].GetComponent<MenuWebsiteBar>().UIDPCEnable(false);
            WebSiteBarList[WBarIdx - 1].GetComponent<MenuWebsiteBar>().UIDPCEnable(false);
            //IsBarDrag
            WebSiteBarList[WBarIdx].GetComponent<MenuWebsiteBar>().IsBarDrag = true;
            IsDragWBarFinish = false;
            WBarIdx--;
            ResetPagepoint(WBarIdx);
        }
    }
    /// <summary>
    /// Runs when the tween ends. It re-enables dragging on the current bar and deactivates both
    /// neighbours, which clears IsBarDrag on the bar just left, before allowing the next swipe.
    /// </summary>
    void DragWBarFinish()
    {
        //Disable WebSite
        WebSiteBarList[WBarIdx].GetComponent<MenuWebsiteBar>().UIDPCEnable(true);
        if (WBarIdx > 0)
        {
            WebSiteBarList[WBarIdx - 1].SetActive(false);
            WebSiteBarList[WBarIdx - 1].GetComponent<MenuWebsiteBar>().UIDPCEnable(true);
            WebSiteBarList[WBarIdx - 1].GetComponent<MenuWebsiteBar>().IsBarDrag = false;
        }
        if (WBarIdx < WebSiteBarList.Count - 1)
        {
            WebSiteBarList[WBarIdx + 1].SetActive(false);
            WebSiteBarList[WBarIdx + 1].GetComponent<MenuWebsiteBar>().UIDPCEnable(true);
            WebSiteBarList[WBarIdx + 1].GetComponent<MenuWebsiteBar>().IsBarDrag = false;
        }


        IsDragWBarFinish = true;

    }
    //===========================================
    //	UIPage override Region
    //===========================================
    public override void Hide()
    {
        // The particle sits under the particle camera and the marquee is destroyed explicitly,
        // both before the panel goes.
        TeachScript.teachScript.CloseNewTeaching();
        //Clear Particle
        MPPanel.ClearParticle();
        DestroyImmediate(MPPanel.Marquee);
        DestroyImmediate(panel);

        //Add CleanUp
        CleanUp();
    }

    /// <summary>
    /// Nulling panel makes the next Show call SetupUI again instead of reusing destroyed objects.
    /// </summary>
    private void CleanUp()
    {
        panel = null;
    }
    //===========================================
    //	UIPage override Region End
    //===========================================
    public void FakeHiding()
    {
        // Unlike Hide, the panel is kept, so Show only has to reactivate Contents and rebuild the
        // particle.
        TeachScript.teachScript.CloseNewTeaching();
        //Clear Particle
        MPPanel.ClearParticle();
        MPPanel.Contents.SetActive(false);
        //Clear Part
        CleanPart();
    }
    private void CleanPart()
    {
    }
    void BtnSetting()
    {
        // Every menu button runs this: it hides the menu, points the back function at this
        // object's BackToMenuPage, and plays the click sound.
        FakeHiding();
        manager.SetBackFunction(this.gameObject, "BackToMenuPage");
        manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
        GameAudioManager.PlaySound("Sound/SE/Click07");
    }

    public void BackBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        // The string names BackLeaveAniDone below, which pops this page.
        PlayLeaveAnimation("BackLeaveAniDone");
    }

    private void BackLeaveAniDone()
    {
        manager.PopPage();
    }

    private void BackToMenuPage()
    {
        manager.mainPage.ShowMainPage();
    }

    public void PlayAnimationLIn()
    {
        // This reads through PagePanel, so it needs the panel built by SetupUI.
        PagePanel.GetComponent<MenuPagePanel>().m_Animation.Play("move_center_L_in");
    }

    public void PlayAnimationRIn()
    {
        PagePanel.GetComponent<MenuPagePanel>().m_Animation.Play("move_center_R_in");
    }
    public void SetUpEndAnimationLOut()
    {
    }

    public void SetUpEndAnimationROut()
    {
    }
}
