/*
 * Builds and runs the daily lottery page. On first Show it loads the panel prefab, wires the
 * panel's callbacks to the page manager, and fills a grid with one LotteryObj per online lottery
 * id, setting each entry's price, texts, attachment icons and free, countdown or coming-soon state
 * from the cashapon table. Update then refreshes those states every frame while this page is on
 * top. When the player's flags allow ads on the current mobile platform, it also runs a swipeable
 * banner carousel fed from open store-advertising activities, which advances on its own every
 * three seconds. Hide destroys the panel, so the next Show rebuilds everything.
 */
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyLotteryPage : UIPageManager.UIPage
{
    private GameObject panel;
    public int id;
    /// <summary>
    /// Guards BuyLottery so only one InLotteryPage is pushed per visit. Only Show clears it, so it
    /// stays set while the pushed page is open.
    /// </summary>
    private bool OnBuyItem;
    private UIPageManager manager;
    public AnimationClip[] m_DailyLotteryPageAni;
    /// <summary>
    /// Instantiated lottery entries in display order. updatetime and the index-based helpers
    /// address entries by their position in this list.
    /// </summary>
    public List<GameObject> LotteryObj;

    /// <summary>
    /// Atlas names passed to manager.SearchAtlas when an attachment icon is not in its slot's
    /// current atlas. SetupUI appends to this list before SetLottery runs.
    /// </summary>
    private List<string> atlasList = new List<string>();
    private int clock = 60;

    public DailyLotteryPage()
    {
    }

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get
        {
            return this.panel.transform.GetComponent<UIPanel>();
        }
    }

    public override string Name
    {
        get
        {
            return "DailyLotteryPage";
        }
    }

    /// <summary>
    /// Resets the purchase guard and points the heading, menu bar and back button at the menu page
    /// on every show. It builds the UI only when no panel exists, so returning from a pushed page
    /// reuses the current entries.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        this.OnBuyItem = false;
        this.manager.mainPage.EnableAllMenuBar(true);
        this.manager.mainPage.SetHeading(MainPage.HeadingType.Main, 6735);
        this.manager.mainPage.SetMainMenuEnble(true);
        this.manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(this.manager.BackToMenuPageFunc);
        this.manager.SetBackFunction(this.manager.gameObject, "BackToMenuPageFunc");
        if (this.panel == null)
        {
            this.SetupUI(p.PagePanel.gameObject);
        }
    }

    /// <summary>
    /// Re-enables dragging so a slide cut short by destruction cannot leave the carousel locked.
    /// Nulling the panel in CleanUp also stops the AutoShowAd loop, which checks the panel before
    /// it reschedules.
    /// </summary>
    public override void Hide()
    {
        AdDragEnable = true;
        UnityEngine.Object.DestroyImmediate(this.panel);
        this.CleanUp();
    }

    public DailyLotteryPagePanel dailyLotteryPagePanel
    {
        get
        {
            return this.panel.GetComponent<DailyLotteryPagePanel>();
        }
    }

    /// <summary>
    /// Destroys only the content object and leaves the panel and all fields in place, unlike Hide.
    /// </summary>
    public void FakeHide()
    {
        UnityEngine.Object.DestroyImmediate(this.panel.GetComponent<DailyLotteryPagePanel>().m_Content);
    }

    public override GameObject PageContents
    {
        get
        {
            return this.PagePanel.gameObject.GetComponent<DailyLotteryPagePanel>().m_Content;
        }
    }

    private void CleanUp()
    {
        this.panel = null;
    }

    /// <summary>
    /// Order matters here. atlasList must hold its entry and the gift atlas must be set before
    /// SetLottery resolves icons. The panel must also exist before SetLottery and SetAdvertising,
    /// since both read its DailyLotteryPagePanel.
    /// </summary>
    private void SetupUI(GameObject parent)
    {
        //將目前的圖集封包，放入list以便圖示資源給予 
        this.atlasList.Add("F4_RankIconAtlas");
        this.manager.SetGiftItemAtlas();

        GameObject prefab = Resources.Load("UI/Prefabs/" + this.Name + "Panel") as GameObject;

        this.panel = NGUITools.AddChild(parent, prefab);
        this.panel.name = "DailyLotteryPagePanel";
        
        DailyLotteryPagePanel scriptInPanel = this.panel.gameObject.GetComponent<DailyLotteryPagePanel>();
        scriptInPanel.SetUP(this.manager);


        scriptInPanel.m_OnTopBarBackButtonClick = new DailyLotteryPagePanel.OnTopBarBackButtonClick(this.manager.mainPage.ShowMainPage);
        scriptInPanel.m_OnShowPurchaseWindow = new DailyLotteryPagePanel.OnShowPurchaseWindow(this.OnPanelShowPurchaseWindow);
        scriptInPanel.OnAddGoldCoin = new DailyLotteryPagePanel.AddCoin(manager.ShowBuyGoldPage);
        scriptInPanel.OnAddSilverCoin = new DailyLotteryPagePanel.AddCoin(manager.ShowBuySilverPage);
        scriptInPanel.m_Animation.Play("move_center_R_in");

        this.SetLottery(CommonData.Instance.cashaponGroup.Get_OnLineLottery());

        TeachScript.teachScript.ShowTeachLottery(this.manager.GUI2Panel, this.manager);
        // Pushes the day-pass page on top when DayPast is set, except for new players.
        if (DayPassPage.DayPast && !GameApp.Instance.SelfData.IsNewPlayer)
        {
            this.manager.PushPage("DayPassPage");
        }
        SetAdvertising();
    }

    /// <summary>
    /// Rebuilds the list from scratch: existing entries are destroyed and the list cleared first,
    /// so calling this again with new ids leaves no stale entries.
    /// </summary>
    public void SetLottery(List<int> OnLineLottery)
    {
        //抽抽LotteryObj預置
        GameObject prefab = Resources.Load("UI/Prefabs/LotteryObj") as GameObject;
        Game.CashaponGroupTable cahsapontable = CommonData.Instance.cashaponGroup;

        if (this.LotteryObj.Count > 0)
        {
            for (int i = 0; i < this.LotteryObj.Count; ++i)
            {
                UnityEngine.Object.DestroyImmediate(this.LotteryObj[i]);
            }
            this.LotteryObj.Clear();
        }

        for (int i = 0; i < OnLineLottery.Count; ++i)
        {
            // Every entry goes under the first child of the first list content. That child's
            // UIGrid is repositioned after the loop.
            GameObject TmpObj = NGUITools.AddChild(this.panel.GetComponent<DailyLotteryPagePanel>().m_ListContentList[0].transform.GetChild(0).gameObject, prefab);
            //為每個抽抽賦予編號
            TmpObj.GetComponent<LotteryObj>().SetId(OnLineLottery[i]);
            // A nonzero diamond price wins. Only when it is 0 is the gold price shown, and each
            // price goes with its own first argument to SetCost.
            if (cahsapontable.Get_Diamond_1(OnLineLottery[i]) != 0)
            {
                TmpObj.GetComponent<LotteryObj>().SetCost(1000, cahsapontable.Get_Diamond_1(OnLineLottery[i]));
            }
            else
            {
                TmpObj.GetComponent<LotteryObj>().SetCost(2000, cahsapontable.Get_Gold_1(OnLineLottery[i]));
            }
            // Sets the small icon and two texts, looked up in the content table by the text ids
            // from this lottery's row.
            TmpObj.GetComponent<LotteryObj>().SetGiftStat(cahsapontable.Get_Icon_Sml(OnLineLottery[i]), CommonData.Instance.uiContentTable.FindString(cahsapontable.Get_UIC_Text1(OnLineLottery[i])), CommonData.Instance.uiContentTable.FindString(cahsapontable.Get_UIC_Text2(OnLineLottery[i])));

            //添加附件互動物件
            if (cahsapontable.Get_Icon01(OnLineLottery[i]) != string.Empty)
            {
                if (manager.IsSpriteInAtlas(TmpObj.GetComponent<LotteryObj>().BuyGiftAttachment[0].transform.GetChild(1).GetComponent<UISprite>().atlas, cahsapontable.Get_Icon01(OnLineLottery[i])))
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(0, cahsapontable.Get_Icon01(OnLineLottery[i]), null);
                else
                {
                    string name = manager.SearchAtlas(cahsapontable.Get_Icon01(OnLineLottery[i]),atlasList);
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(0, cahsapontable.Get_Icon01(OnLineLottery[i]), manager.SetAtlasReference(name));
                }
            }
            if (cahsapontable.Get_Icon02(OnLineLottery[i]) != string.Empty)
            {
                if (manager.IsSpriteInAtlas(TmpObj.GetComponent<LotteryObj>().BuyGiftAttachment[1].transform.GetChild(1).GetComponent<UISprite>().atlas, cahsapontable.Get_Icon02(OnLineLottery[i])))
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(1, cahsapontable.Get_Icon02(OnLineLottery[i]), null);
                else
                {
                    string name = manager.SearchAtlas(cahsapontable.Get_Icon02(OnLineLottery[i]), atlasList);
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(1, cahsapontable.Get_Icon02(OnLineLottery[i]), manager.SetAtlasReference(name));
                }
            }
            if (cahsapontable.Get_Icon03(OnLineLottery[i]) != string.Empty)
            {
                if (manager.IsSpriteInAtlas(TmpObj.GetComponent<LotteryObj>().BuyGiftAttachment[2].transform.GetChild(1).GetComponent<UISprite>().atlas, cahsapontable.Get_Icon03(OnLineLottery[i])))
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(2, cahsapontable.Get_Icon03(OnLineLottery[i]), null);
                else
                {
                    string name = manager.SearchAtlas(cahsapontable.Get_Icon03(OnLineLottery[i]),atlasList);
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(2, cahsapontable.Get_Icon03(OnLineLottery[i]), manager.SetAtlasReference(name));
                }
            }
            if (cahsapontable.Get_Icon04(OnLineLottery[i]) != string.Empty)
            {
                if (manager.IsSpriteInAtlas(TmpObj.GetComponent<LotteryObj>().BuyGiftAttachment[3].transform.GetChild(1).GetComponent<UISprite>().atlas, cahsapontable.Get_Icon04(OnLineLottery[i])))
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(3, cahsapontable.Get_Icon04(OnLineLottery[i]), null);
                else
                {
                    string name = manager.SearchAtlas(cahsapontable.Get_Icon04(OnLineLottery[i]),atlasList);
                    TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachment(3, cahsapontable.Get_Icon04(OnLineLottery[i]), manager.SetAtlasReference(name));
                }
            }

            // An empty free-time string means no countdown, and the entry turns free once its
            // start time has passed on the local clock. A non-empty string is put into text 6714
            // at "<$time>", and the entry is marked not free.
            if (GameApp.Instance.SelfData.GetFreeTime(OnLineLottery[i]).CompareTo(string.Empty) == 0)
            {
                if (cahsapontable.Get_DTStartTime(OnLineLottery[i]) <= DateTime.Now)
                {
                    this.OnFree(TmpObj);
                }
            }
            else
            {
                TmpObj.GetComponent<LotteryObj>().SetFreeTime(CommonData.Instance.uiContentTable.FindString(6714).Replace("<$time>", GameApp.Instance.SelfData.GetFreeTime(OnLineLottery[i])));
                this.NotFree(TmpObj);
            }
            // A start-time string that parses to a future moment marks the entry as coming soon,
            // independent of the free state set above.
            if (cahsapontable.Get_StartTime(OnLineLottery[i]) != string.Empty)
            {
                if (DateTime.Parse(cahsapontable.Get_StartTime(OnLineLottery[i])) > DateTime.Now)
                {
                    TmpObj.GetComponent<LotteryObj>().SetComeinSoon(true);
                }
            }

            TmpObj.GetComponent<LotteryObj>().SetBuyGiftAttachmentTip(CommonData.Instance.cashaponGroup.Get_UIC_Text3(OnLineLottery[i]));
            // A click on any entry goes to BuyLottery with that entry's id.
            TmpObj.GetComponent<LotteryObj>().OnBuy = new LotteryObj.ClickEvent(BuyLottery);

            LotteryObj.Add(TmpObj);
        }
        // Makes the grid lay out the newly added entries.
        this.panel.GetComponent<DailyLotteryPagePanel>().m_ListContentList[0].transform.GetChild(0).GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Active banners. Index 0 is always the banner being shown, because OnDrag rotates the list
    /// instead of moving an index.
    /// </summary>
    List<AdInfo> AdInfoList;

    class AdInfo
    {
        public string URL;
        public string BannerName;   //廣告圖
    }

    /// <summary>
    /// Position of the shown banner in the original order. It is used only to highlight page points
    /// and wraps at both ends.
    /// </summary>
    int AdIdx;
    /// <summary>
    /// Ads run only on iPhone with the "IOSAd" flag or on Android with the "AndroidAd" flag. For
    /// any other combination the whole ad area is hidden and nothing else here runs.
    /// </summary>
    void SetAdvertising()
    {
        AdInfoList = new List<AdInfo>();
        if ((Application.platform == RuntimePlatform.IPhonePlayer && GameApp.Instance.SelfData.Flags.Contains("IOSAd")) ||
            (Application.platform == RuntimePlatform.Android && GameApp.Instance.SelfData.Flags.Contains("AndroidAd")))
        {
            foreach (KeyValuePair<int, Game.Activity> temp in GameApp.Instance.ActivityData.Activities)
            {
                AdInfo info = new AdInfo();
                ActivityInfo act = temp.Value.Info;
                // An activity counts as open when it is whole-day, or when server time is at or
                // after its start and before its end.
                bool IsOpen = act.IsWholeDay || (act.m_EndTime > ServerTime.Now && act.m_StartTime <= ServerTime.Now);
                if (act.m_Type == ActivityType.StoreAdvertising && IsOpen)
                {
                    info.BannerName = act.m_PicSet;
                    info.URL = act.m_iconName;
                    AdInfoList.Add(info);
                }
            }                    
            // Clicks on either image are sent by name to ClickAdPic on this page's object.
            dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<UIButtonMessage>().target = this.gameObject;
            dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UIButtonMessage>().target = this.gameObject;

            dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<UIButtonMessage>().functionName = "ClickAdPic";
            dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UIButtonMessage>().functionName = "ClickAdPic";

            // Both tweens start disabled and report their finish to OnDragAdFinish, which unlocks
            // dragging and snaps the two images back.
            dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().enabled = false;
            dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().eventReceiver = this.gameObject;
            dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().callWhenFinished = "OnDragAdFinish";
            dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().enabled = false;
            dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().eventReceiver = this.gameObject;
            dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().callWhenFinished = "OnDragAdFinish";

            // With no open ads the main image keeps its current texture. The carousel is still
            // wired up, but OnDrag and AutoShowAd do nothing with fewer than two ads.
            if (AdInfoList.Count > 0)
            {
                DownloadAgent.Instance.DownloadWithTexture(dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<UITexture>(), AdInfoList[0].BannerName, null, null, WebAsync.DType.Png, "DailyLotteryPage");
            }

            // Both images forward drag vectors to OnDrag, so a swipe on the incoming image works
            // too.
            dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<Drag>().OnGetDragVec2 = new Drag.GetDragVec2(OnDrag);
            dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<Drag>().OnGetDragVec2 = new Drag.GetDragVec2(OnDrag);

            AddPagePoint();
            if (AdInfoList.Count < 2)
            {
                dailyLotteryPagePanel.AdTipArrow.SetActive(false);
            }
            // Schedules the first automatic advance after 3 seconds; AutoShowAd then reschedules
            // itself.
            Invoke("AutoShowAd", 3f);
        }
        else
        {
            dailyLotteryPagePanel.AdvertisingObj.SetActive(false);
        }
    }

    /// <summary>
    /// Fakes a leftward swipe of 100 units, past OnDrag's 10-unit threshold. It repeats every 3
    /// seconds while the panel exists and there are at least two ads. If a slide is still running,
    /// OnDrag ignores the call but the loop continues.
    /// </summary>
    void AutoShowAd()
    {
        if (panel != null && AdInfoList.Count > 1)
        {
            Vector2 v2 = new Vector2(-100f, 0f);
            OnDrag(v2);
            Invoke("AutoShowAd", 3f);
        }
    }

    /// <summary>
    /// Holds one dot per ad and is created only when there are two or more ads.
    /// </summary>
    List<UISprite> PagePointList;
    
    /// <summary>
    /// Shifts the dot row left by half its span so the row is centred on its old position. For
    /// example, 3 ads with a cellWidth of 40 move it 40 left (40 × 2 / 2). The dot at AdIdx gets
    /// "F4_p58", and the others keep the prefab's sprite.
    /// </summary>
    void AddPagePoint()
    {
        if (AdInfoList.Count > 1)
        {
            PagePointList = new List<UISprite>();
            GameObject prefab = Resources.Load(("UI/Prefabs/PagePoint")) as GameObject;
            for (int i = 0; i < AdInfoList.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(dailyLotteryPagePanel.PagePointObj, prefab);
                obj.transform.localScale = new Vector3(25f, 25f, 1f);
                PagePointList.Add(obj.GetComponent<UISprite>());
            }
            Vector3 localPos = dailyLotteryPagePanel.PagePointObj.transform.localPosition;
            localPos.x -= (dailyLotteryPagePanel.PagePointObj.GetComponent<UIGrid>().cellWidth * (AdInfoList.Count - 1)) / 2f;
            dailyLotteryPagePanel.PagePointObj.transform.localPosition = localPos;
            PagePointList[AdIdx].spriteName = "F4_p58";
        }
    }

    /// <summary>
    /// Sets every dot to "F4_p59", then sets only the dot at idx to "F4_p58", so exactly one dot
    /// differs.
    /// </summary>
    void ResetPagepoint(int idx)
    {
        for (int i = 0; i < PagePointList.Count; i++)
        {
            PagePointList[i].spriteName = "F4_p59";
        }
        PagePointList[idx].spriteName = "F4_p58";
    }

    //點廣告
    void ClickAdPic()
    {
        // Opens the URL of AdInfoList[0], the banner being shown. Clicks are ignored while a slide
        // is running.
        if (AdDragEnable == true && AdInfoList.Count > 0 && AdInfoList[0].URL != null)
        {
            manager.ShowWebPage(AdInfoList[0].URL);
        }
    }

    /// <summary>
    /// Cleared when a slide starts and set again by OnDragAdFinish or Hide. While it is false,
    /// drags, clicks and automatic advances are ignored.
    /// </summary>
    bool AdDragEnable = true;
    /// <summary>
    /// Acts only on drags longer than 10 units that are mostly horizontal, and only with two or
    /// more ads. The incoming image first shows the default texture, then downloads the banner that
    /// becomes index 0. The main image slides 1000 units out while the next slides in from the
    /// opposite side.
    /// </summary>
    void OnDrag(Vector2 v2)
    {
        if (AdDragEnable == true && AdInfoList.Count > 1)
        {
            // A rightward drag brings in the last banner. With [A, B, C] and AdIdx 0, C is
            // downloaded, the list becomes [C, A, B] and AdIdx wraps to 2.
            if (v2.x > 10f && Math.Abs(v2.x) > Math.Abs(v2.y))
            {
                //換下一個圖      
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UITexture>().mainTexture = dailyLotteryPagePanel.DefultAdText;
                DownloadAgent.Instance.DownloadWithTexture(dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UITexture>(), AdInfoList[AdInfoList.Count - 1].BannerName, null, null, WebAsync.DType.Png, "DailyLotteryPage");

                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().enabled = true;
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().to = new Vector3(1000f, 0f, 0f);
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().Reset();
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().Play(true);
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().enabled = true;
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().from = new Vector3(-1000f, 0f, 0f);
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().Reset();
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().Play(true);
                AdDragEnable = false;

                //修改排列順序
                AdInfoList.Insert(0, AdInfoList[AdInfoList.Count - 1]);
                AdInfoList.RemoveRange(AdInfoList.Count - 1, 1);
                if (AdIdx > 0)
                {
                    AdIdx--;
                }
                else
                {
                    AdIdx = AdInfoList.Count - 1;
                }
                ResetPagepoint(AdIdx);
            }
            else if (v2.x < -10f && Math.Abs(v2.x) > Math.Abs(v2.y))
            {
                //換下一個圖
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UITexture>().mainTexture = dailyLotteryPagePanel.DefultAdText;
                DownloadAgent.Instance.DownloadWithTexture(dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UITexture>(), AdInfoList[1].BannerName, null, null, WebAsync.DType.Png, "DailyLotteryPage");

                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().enabled = true;
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().to = new Vector3(-1000f, 0f, 0f);
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().Reset();
                dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().Play(true);
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().enabled = true;
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().from = new Vector3(1000f, 0f, 0f);
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().Reset();
                dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().Play(true);
                AdDragEnable = false;

                //修改排列順序
                AdInfoList.Add(AdInfoList[0]);
                AdInfoList.Remove(AdInfoList[0]);
                if (AdIdx < AdInfoList.Count - 1)
                {
                    AdIdx++;
                }
                else
                {
                    AdIdx = 0;
                }
                ResetPagepoint(AdIdx);
            }
        }
    }

    /// <summary>
    /// Runs when a slide tween ends. After positions are reset, the incoming texture is copied into
    /// the main image, so the main image at 0 shows the new banner and the next image waits
    /// off-screen.
    /// </summary>
    void OnDragAdFinish()
    {
        AdDragEnable = true;
        AdPosInit();
        dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<UITexture>().mainTexture = dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<UITexture>().mainTexture;
    }

    /// <summary>
    /// Zero-length tweens pin the main image at the origin and the next image at x 1000.
    /// </summary>
    void AdPosInit()
    {
        dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
        dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().to = new Vector3(0f, 0f, 0f);
        dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().Reset();
        dailyLotteryPagePanel.MainAdvertisingObj.GetComponent<TweenPosition>().Play(true);
        dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().from = new Vector3(1000f, 0f, 0f);
        dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().to = new Vector3(1000f, 0f, 0f);
        dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().Reset();
        dailyLotteryPagePanel.NextAdvertisingObj.GetComponent<TweenPosition>().Play(true);

    }

    /// <summary>
    /// Pushes InLotteryPage for the given id and rebinds the heading back button to that page's
    /// BackBtn. Further clicks are ignored until Show runs again.
    /// </summary>
    public void BuyLottery(int id)
    {
        if (!this.OnBuyItem)
        {
            this.OnBuyItem = true;
            GameAudioManager.PlaySound("Sound/SE/Check02");
            InLotteryPage p = this.manager.PushPage("InLotteryPage") as InLotteryPage;
            p.InitPage(id);
            this.manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(p.BackBtn);
        }
    }

    /// <summary>
    /// Acts like a click on lottery id 1.
    /// </summary>
    public void TeachBuyLottery()
    {
        this.BuyLottery(1);
    }

    /// <summary>
    /// Runs every frame through Update, but only while this page is the top page, and compares
    /// start times with server time. An entry with no countdown becomes free once started. An entry
    /// with a countdown shows coming soon before its start; otherwise its countdown text is
    /// refreshed and it stays not free.
    /// </summary>
    private void updatetime()
    {
        if (manager.GetTopPage().Name.CompareTo("DailyLotteryPage") == 0)
        {
            for (int i = 0; i < LotteryObj.Count; ++i)
            {
                {
                    string time = GameApp.Instance.SelfData.GetFreeTime(LotteryObj[i].GetComponent<LotteryObj>().LotteryId);
                    if (time.CompareTo(string.Empty) == 0)
                    {

                        if (CommonData.Instance.cashaponGroup.Get_DTStartTime(LotteryObj[i].GetComponent<LotteryObj>().LotteryId) <= ServerTime.Now.DateTime)
                        {
                            this.OnFree(i);
                        }
                    }
                    else
                    {
                        if (CommonData.Instance.cashaponGroup.Get_DTStartTime(LotteryObj[i].GetComponent<LotteryObj>().LotteryId) > ServerTime.Now.DateTime)
                        {
                            LotteryObj[i].GetComponent<LotteryObj>().SetComeinSoon(true);
                        }
                        else
                        {
                            this.SetFreeTime(i);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the text the same way SetLottery does, with "&lt;$time&gt;" in text 6714 replaced,
    /// then marks the entry not free.
    /// </summary>
    private void SetFreeTime(int index)
    {
        LotteryObj[index].GetComponent<LotteryObj>().SetFreeTime(CommonData.Instance.uiContentTable.FindString(6714).Replace("<$time>", GameApp.Instance.SelfData.GetFreeTime(LotteryObj[index].GetComponent<LotteryObj>().LotteryId)));
        LotteryObj[index].GetComponent<LotteryObj>().NotFreeTime();
    }

    /// <summary>
    /// These overloads take either a list index or the entry object. SetLottery uses the object
    /// form because an entry is not yet in LotteryObj at that point.
    /// </summary>
    private void OnFree(int index)
    {
        LotteryObj[index].GetComponent<LotteryObj>().OnFreeTime();
    }

    private void OnFree(GameObject Obj)
    {
        Obj.GetComponent<LotteryObj>().OnFreeTime();
    }

    private void NotFree(int index)
    {
        LotteryObj[index].GetComponent<LotteryObj>().NotFreeTime();
    }

    private void NotFree(GameObject Obj)
    {
        Obj.GetComponent<LotteryObj>().NotFreeTime();
    }

    /// <summary>
    /// Drives the per-frame refresh of the lottery free states.
    /// </summary>
    private void Update()
    {
        updatetime();
    }

    /// <summary>
    /// true opens the silver purchase page and false the gold one.
    /// </summary>
    private void OnPanelShowPurchaseWindow(bool isMoneyPurchase)
    {
        if (isMoneyPurchase)
        {
            this.manager.ShowBuySilverPage();
        }
        else
        {
            this.manager.ShowBuyGoldPage();
        }
    }

    /// <summary>
    /// Switches the panel to its store tab through the panel's own handler.
    /// </summary>
    public void GotoStore()
    {
        panel.GetComponent<DailyLotteryPagePanel>().OnTabStoreClick();
    }
}
