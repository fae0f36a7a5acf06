/*
 * Builds and runs the shell page that sits under every other page in the UIPageManager stack.
 * SetupUI instantiates the MainPagePanel prefab, points the panel's button messages and delegates
 * back at this component, and then starts the badge, menu-icon, side-bar, anti-addiction and
 * notification setup. Most navigation handlers follow one pattern: check _nowPage and return if
 * that section is already open, unwind the stack with PopPagesTo("MainPage"), push the target
 * page, then refresh the bottom-menu highlight with ResetMenuIcon. Almost every method reads the
 * live panel through GetComponent<MainPagePanel>(), so they may only run between SetupUI and Hide.
 * The side bar slides the other panels 512 units to the right and slides them back, while
 * application pause and resume report and re-query anti-addiction time on Android or one named
 * channel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Game;
using System;

/// <summary>
/// 主界面
/// </summary>
public class MainPage : UIPageManager.UIPage
{
    /// <summary>
    /// Root of the instantiated MainPagePanel prefab. Show treats a non-null value as "already
    /// built" and returns early, and Hide destroys it and nulls it so the next Show builds a fresh
    /// copy.
    /// </summary>
    public GameObject panel;

    /// <summary>
    /// Shared parameterless signature for the three heading-button hooks below. The
    /// Heading*BtnClick methods call a hook only when it is non-null, so any page can take over a
    /// heading button by assigning one of these fields.
    /// </summary>
    public delegate void HeadingBtnClick();
    public HeadingBtnClick OnBackBtnClick;
    public HeadingBtnClick OnInfoBtnClick;
    public HeadingBtnClick OnUpdateBtnClick;

    /// <summary>
    /// Layout choice passed to SetHeading. Each value only switches parts off from the default
    /// state SetHeading sets first: Home hides the old heading bar, and Inner, Info and Main hide
    /// the new one.
    /// </summary>
    public enum HeadingType
    {
        Home,
        Inner,
        Info,
        Main,
    }

    /// <summary>
    /// Pages this component pushed, kept as the PushPage result cast to the concrete page type. A
    /// failed cast leaves null here.
    /// </summary>
    private AbilityRankPage abilityRankPage;
    private UIPageManager manager;
    private VoteListPage voteListPage;
    private TalkPage talkPage;
    private IdolSelectPage idolSelectPage;
    private IdolPage idolPage;
    private IdolInfoPage idolInfoPage;

    private MeetEventPage meetEventPage;
    private BankMainPage bankMainPage;
    private NewMainPage newMainPage;
    private NewMainSettingPage newMainSettingPage;
    

    /// <summary>
    /// Name of the section last opened from the bottom menu or side bar. Each Show* guard compares
    /// against it so a second tap on the open section does nothing, and the pop-to-menu paths clear
    /// it back to empty.
    /// </summary>
    private string _nowPage = string.Empty;

    /// <summary>
    /// The About box while it is open. OnAboutButtonClick creates one only when this is null and
    /// OnAboutInfoBoxClose clears it, so this path keeps at most one box alive.
    /// </summary>
    private GameObject AboutInfoBox;

    /// <summary>
    /// Binds to a native function linked into the player itself ("__Internal"), the form Unity uses
    /// for iOS plugin calls.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ReGetSavePhotoPath();

    /// <summary>
    /// Public face of _nowPage, so other pages and the manager can reset the current section, for
    /// example through manager.mainPage.NowPage = string.Empty.
    /// </summary>
    public string NowPage
    {
        get
        {
            return _nowPage;
        }
        set
        {
            _nowPage = value;
        }
    }

    public bool GiftInfoBoxEnable = true;

    /// <summary>
    /// One row per entry in the gift list table, filled by GetGiftInfo. id, UIC (parsed to int) and
    /// PicName come from the table; count and amount start at 0 and are set only for gift 18.
    /// </summary>
    public class GiftItemInfo
    {
        public int id;
        public int count;
        public int amount;
        public int UIC;
        public string PicName;
    }

    /// <summary>
    /// Gift rows keyed by gift id. GetGiftInfo clears and refills it on every call.
    /// </summary>
    public Dictionary<int, GiftItemInfo> GiftInfoDic = new Dictionary<int, GiftItemInfo>();

    public Dictionary<int, Game.idolAbilityInfo> ClientidolData = new Dictionary<int, Game.idolAbilityInfo>();

    /// <summary>
    /// GiftItemCount is written by GetGiftInfo only when the card amount for id 18 is above zero,
    /// and otherwise keeps its old value. SetEventPoint shows the first side-bar badge whenever it
    /// is positive.
    /// </summary>
    public int GiftCountDownAdd;
    public int GiftItemCount;

    /// <summary>
    /// Download manager object. Start looks it up by name only when the inspector left it empty.
    /// </summary>
    public GameObject DLManager;

    public MainPage()
    {
    }

    /// <summary>
    /// Registers this instance as manager.mainPage. Other code reaches this class through that
    /// field, and SetupUI and the navigation methods use this.manager, so this must run before
    /// Show.
    /// </summary>
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
        this.manager.mainPage = this;
    }

    /// <summary>
    /// The UIPanel on the parent that SetupUI attached the prefab to. It dereferences panel, so
    /// read it only while the panel exists.
    /// </summary>
    public override UIPanel PagePanel
    {
        get
        {
            return panel.transform.parent.GetComponent<UIPanel>();
        }
    }

    public override string Name
    {
        get
        {
            return "MainPage";
        }
    }

    /// <summary>
    /// Builds the UI under the given page's panel GameObject on the first call only. A later call
    /// while panel is still set keeps the existing instance.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            return;
        }
        SetupUI(p.PagePanel.gameObject);
    }

    /// <summary>
    /// Content object of the panel. Overlay handlers such as OnGiftButtonClick switch off the top
    /// page's PageContents before pushing something on top of it.
    /// </summary>
    public override GameObject PageContents
    {
        get
        {
            return PagePanel.gameObject.GetComponent<MainPagePanel>().Content;
        }
    }

    #region 異步加載
    /// <summary>
    /// Callback for an asynchronous prefab load. It attaches the loaded asset under setParent and
    /// repeats most of SetupUI's wiring. Unlike SetupUI it does not wire the heading tween end,
    /// player icon or promo page, and it skips the anti-addiction query and the five-column button
    /// layout. A null asset does nothing.
    /// </summary>
    public void finishLoad(UnityEngine.Object asset)
    {
        Debug.Log("================== finishLoad ====================");
        if (asset != null)
        {
            GameObject uiWalker = (GameObject)asset;
            Debug.Log("template:" + uiWalker.name);

            // setParent is assigned only in SetupUI, so this path expects SetupUI to have stored a
            // parent earlier.
            GameObject parent = setParent;
            panel = NGUITools.AddChild(parent, uiWalker);
            // Moves the panel 50 units along -z from its parent, the same offset SetupUI uses.
            panel.transform.localPosition = new Vector3(0, 0, -50);

            //设置摄像机
            panel.layer = LayerMask.NameToLayer("GUI2");

            // Gift info must be loaded before SetEventPoint, which reads GiftItemCount to decide
            // on the side-bar badge.
            GetGiftInfo();
            // UIButtonMessage calls functionName on target by name when the button is clicked. The
            // strings must match the public Heading*BtnClick method names exactly, so renaming one
            // of those methods breaks the button without any compile error.
            panel.GetComponent<MainPagePanel>().BackBtn.GetComponent<UIButtonMessage>().target = gameObject;
            panel.GetComponent<MainPagePanel>().BackBtn.GetComponent<UIButtonMessage>().functionName = "HeadingBackBtnClick";
            panel.GetComponent<MainPagePanel>().InfoBtn.GetComponent<UIButtonMessage>().target = gameObject;
            panel.GetComponent<MainPagePanel>().InfoBtn.GetComponent<UIButtonMessage>().functionName = "HeadingInfoBtnClick";
            panel.GetComponent<MainPagePanel>().UpdateBtn.GetComponent<UIButtonMessage>().target = gameObject;
            panel.GetComponent<MainPagePanel>().UpdateBtn.GetComponent<UIButtonMessage>().functionName = "HeadingUpdateBtnClick";
			
            // Hands the panel's button events back to this class. The panel calls these delegates,
            // and each one leads to a navigation or overlay method below.
            panel.GetComponent<MainPagePanel>().OnShowVotePage = new MainPagePanel.ShowVotePage(ShowVotePage);
            panel.GetComponent<MainPagePanel>().OnShowAcceptGiftPage = new MainPagePanel.ShowAcceptGiftPage(ShowAcceptGiftPage);
            panel.GetComponent<MainPagePanel>().OnShowTalkPage = new MainPagePanel.ShowTalkPage(ShowTalkPage);
            panel.GetComponent<MainPagePanel>().OnShowStorePage = new MainPagePanel.ShowStorePage(ShowStorePage);
            panel.GetComponent<MainPagePanel>().OnShowOtherPage = new MainPagePanel.ShowOtherPage(ShowOtherPage);

            panel.GetComponent<MainPagePanel>().OnShowSideBar = new MainPagePanel.showSideBar(OnShowSideBar);
            panel.GetComponent<MainPagePanel>().OnGiftButtonClick = new MainPagePanel.giftButtonClick(OnGiftButtonClick);
            panel.GetComponent<MainPagePanel>().OnIdolCallButtonClick = new MainPagePanel.idolCallButtonClick(OnIdolCallButtonClick);
            panel.GetComponent<MainPagePanel>().OnAnoucementButtonClick = new MainPagePanel.anoucementButtonClick(OnAnoucementButtonClick);
            panel.GetComponent<MainPagePanel>().OnActivityButtonClick = new MainPagePanel.activityButtonClick(OnActivityButtonClick);
            panel.GetComponent<MainPagePanel>().OnGameSettingButtonClick = new MainPagePanel.gameSettingButtonClick(OnGameSettingButtonClick);
            panel.GetComponent<MainPagePanel>().OnAboutButtonClick = new MainPagePanel.aboutButtonClick(OnAboutButtonClick);
            panel.GetComponent<MainPagePanel>().OnOfficalWebsiteClick = new MainPagePanel.officalWebsiteClick(OnOfficalWebsiteClick);

            panel.GetComponent<MainPagePanel>().OnSidePurchaseGiftButtonClick = new MainPagePanel.sidePurchaseGiftButtonClick(OnSidePurchaseGiftButtonClick);
            panel.GetComponent<MainPagePanel>().OnSideStoreButtonClick = new MainPagePanel.sideStoreButtonClick(OnSideStoreButtonClick);
            panel.GetComponent<MainPagePanel>().OnShowIdolPage = new MainPagePanel.ShowIdolPage(OnShowIdolPage);
            panel.GetComponent<MainPagePanel>().OnHideSideBar = new MainPagePanel.hideSideBar(OnHideSideBar);

            // The menu and my-page hooks all pop the stack back to MainPage before they push
            // anything, so they reset whatever page stack sits above this one.
            panel.GetComponent<MainPagePanel>().OnShowMenuPage = new MainPagePanel.ShowMenuPage(_PopPageToMenuPage);
            panel.GetComponent<MainPagePanel>().OnShowMyPage = new MainPagePanel.ShowMyPage(_PopPageToMyPage);
            panel.GetComponent<MainPagePanel>().OnShowMenuPageFromLeft = new MainPagePanel.ShowMenuPageFromLeft(_PopPageToMenuPageFormLeft);
            panel.GetComponent<MainPagePanel>().OnShowSelectIdolPage = new MainPagePanel.ShowSelectIdolPage(ShowSelectedIdolPage);
            panel.GetComponent<MainPagePanel>().OnShowAbilityRankPage = new MainPagePanel.ShowAbilityRankPage(ShowAbilityRankPage);
            panel.GetComponent<MainPagePanel>().OnMyPage = new MainPagePanel.myPage(OnMyPage);

            panel.GetComponent<MainPagePanel>().OnBuyDimandClick = new MainPagePanel.buyDimandClick(OnBuyDimandClick);
            panel.GetComponent<MainPagePanel>().OnBuyGoldClick = new MainPagePanel.buyGoldClick(OnBuyGoldClick);

            panel.GetComponent<MainPagePanel>().OnDailyAttendanceButtonClick = new MainPagePanel.dailyAttendance(ShowLoginGiftPage);

            panel.GetComponent<MainPagePanel>().OnRouletteButtonClick = new MainPagePanel.rouletteButtonClick(ShowRoulettePage);
            
            // Refreshes the unread-talk badge. The count is recomputed here and again each time
            // GetMessageCount or MessageCountEnable runs.
            SetMessageCount();
            manager.SetGiftItemAtlas();

            // MainPageAni must hold at least two clips, or this indexing throws.
            SetAnimation(MainPageAni[0], MainPageAni[1]);
            ResetMenuIcon(-1);
            SetEventPoint();
            // Resets the per-account PlayerPrefs flag whose key is the account id followed by
            // "OnShowSelectIdolPage" to 0 each time the UI is built.
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID.ToString() + "OnShowSelectIdolPage", 0);
            // Sets PushGameInfo as the handler the notification controller calls when the player
            // leaves the app, so notifications are rescheduled from current table data.
            LocalNotificationController.Instance.OnSendNotificationWhenLeave = new LocalNotificationController.SendNotificationWhenLeave(PushGameInfo);
            InitialSideBar();
        }
    }

    /// <summary>
    /// Runs when the top-heading tween ends. Only a move away from index 0 has an effect: to index
    /// 1 it plays MenuPage's right exit, and to index 2 its left exit. It expects the manager to
    /// return a MenuPage.
    /// </summary>
    private void OnPanelTopHeadingTweenEnd(int preIndex, int curIndex)
    {
        if (preIndex == 0)
        {
            if (curIndex == 1)
            {
                MenuPage menuPage = manager.GetPage("MenuPage") as MenuPage;
                menuPage.SetUpEndAnimationROut();
            }
            else if (curIndex == 2)
            {
                MenuPage menuPage = manager.GetPage("MenuPage") as MenuPage;
                menuPage.SetUpEndAnimationLOut();
            }
        }
    }

    #endregion

    /// <summary>
    /// Animation clips passed to SetAnimation during setup. Only the first two entries are read.
    /// </summary>
    public AnimationClip[] MainPageAni;

    /// <summary>
    /// Falls back to a scene search for the download manager when the field is unset.
    /// </summary>
    private void Start()
    {
        if (DLManager == null)
        {
            DLManager = GameObject.Find("DownloadManager");
        }
    }

    /// <summary>
    /// Parent captured by SetupUI so that finishLoad can attach an asynchronously loaded copy to
    /// the same place.
    /// </summary>
    GameObject setParent;
    /// <summary>
    /// Synchronous build path. It loads "UI/Prefabs/MainPagePanel" from Resources, adds it under
    /// the given parent, then wires the buttons and runs setup. The order matters: gift info comes
    /// before badges, the anti-addiction callback before its query, and InitialSideBar last so the
    /// side bar sits at its closed position once the layout is done.
    /// </summary>
    private void SetupUI(GameObject parent)
    {
        setParent = parent;
        // The Resources path is a fixed string, so the prefab must stay at
        // UI/Prefabs/MainPagePanel inside a Resources folder.
        UnityEngine.Object playerWalker = Resources.Load("UI/Prefabs/" + "MainPagePanel");
        GameObject uiWalker = playerWalker as GameObject;

        panel = NGUITools.AddChild(parent, uiWalker);

        panel.transform.localPosition = new Vector3(0, 0, -50);

        //设置摄像机
        panel.layer = LayerMask.NameToLayer("GUI2");

        // As in finishLoad, gift data is read before SetEventPoint so the side-bar gift badge
        // reflects the current card amount.
        GetGiftInfo();
        panel.GetComponent<MainPagePanel>().BackBtn.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<MainPagePanel>().BackBtn.GetComponent<UIButtonMessage>().functionName = "HeadingBackBtnClick";
        panel.GetComponent<MainPagePanel>().InfoBtn.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<MainPagePanel>().InfoBtn.GetComponent<UIButtonMessage>().functionName = "HeadingInfoBtnClick";
        panel.GetComponent<MainPagePanel>().UpdateBtn.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<MainPagePanel>().UpdateBtn.GetComponent<UIButtonMessage>().functionName = "HeadingUpdateBtnClick";
        panel.GetComponent<MainPagePanel>().OnShowVotePage = new MainPagePanel.ShowVotePage(ShowVotePage);
        panel.GetComponent<MainPagePanel>().OnShowAcceptGiftPage = new MainPagePanel.ShowAcceptGiftPage(ShowAcceptGiftPage);
        panel.GetComponent<MainPagePanel>().OnShowTalkPage = new MainPagePanel.ShowTalkPage(ShowTalkPage);
        panel.GetComponent<MainPagePanel>().OnShowStorePage = new MainPagePanel.ShowStorePage(ShowStorePage);
        panel.GetComponent<MainPagePanel>().OnShowOtherPage = new MainPagePanel.ShowOtherPage(ShowOtherPage);

        panel.GetComponent<MainPagePanel>().OnShowSideBar = new MainPagePanel.showSideBar(OnShowSideBar);
        panel.GetComponent<MainPagePanel>().OnGiftButtonClick = new MainPagePanel.giftButtonClick(OnGiftButtonClick);
        panel.GetComponent<MainPagePanel>().OnIdolCallButtonClick = new MainPagePanel.idolCallButtonClick(OnIdolCallButtonClick);
        panel.GetComponent<MainPagePanel>().OnAnoucementButtonClick = new MainPagePanel.anoucementButtonClick(OnAnoucementButtonClick);
        panel.GetComponent<MainPagePanel>().OnActivityButtonClick = new MainPagePanel.activityButtonClick(OnActivityButtonClick);
        panel.GetComponent<MainPagePanel>().OnGameSettingButtonClick = new MainPagePanel.gameSettingButtonClick(OnGameSettingButtonClick);
        panel.GetComponent<MainPagePanel>().OnAboutButtonClick = new MainPagePanel.aboutButtonClick(OnAboutButtonClick);
        panel.GetComponent<MainPagePanel>().OnOfficalWebsiteClick = new MainPagePanel.officalWebsiteClick(OnOfficalWebsiteClick);

        panel.GetComponent<MainPagePanel>().OnSidePurchaseGiftButtonClick = new MainPagePanel.sidePurchaseGiftButtonClick(OnSidePurchaseGiftButtonClick);
        panel.GetComponent<MainPagePanel>().OnSideStoreButtonClick = new MainPagePanel.sideStoreButtonClick(OnSideStoreButtonClick);
        panel.GetComponent<MainPagePanel>().OnShowIdolPage = new MainPagePanel.ShowIdolPage(OnShowIdolPage);
        panel.GetComponent<MainPagePanel>().OnHideSideBar = new MainPagePanel.hideSideBar(OnHideSideBar);
        // Only this build path wires the heading tween end, so MenuPage exit animations play only
        // when the UI was built through SetupUI.
        panel.GetComponent<MainPagePanel>().OnTopHeadingTweenEnd = new MainPagePanel.TopHeadingTweenEnd(OnPanelTopHeadingTweenEnd);

        panel.GetComponent<MainPagePanel>().OnShowMenuPage = new MainPagePanel.ShowMenuPage(_PopPageToMenuPage);
        panel.GetComponent<MainPagePanel>().OnShowMyPage = new MainPagePanel.ShowMyPage(_PopPageToMyPage);
        panel.GetComponent<MainPagePanel>().OnShowMenuPageFromLeft = new MainPagePanel.ShowMenuPageFromLeft(_PopPageToMenuPageFormLeft);
        panel.GetComponent<MainPagePanel>().OnShowSelectIdolPage = new MainPagePanel.ShowSelectIdolPage(ShowSelectedIdolPage);
        panel.GetComponent<MainPagePanel>().OnShowAbilityRankPage = new MainPagePanel.ShowAbilityRankPage(ShowAbilityRankPage);
        panel.GetComponent<MainPagePanel>().OnMyPage = new MainPagePanel.myPage(OnMyPage);

        panel.GetComponent<MainPagePanel>().OnBuyDimandClick = new MainPagePanel.buyDimandClick(OnBuyDimandClick);
        panel.GetComponent<MainPagePanel>().OnBuyGoldClick = new MainPagePanel.buyGoldClick(OnBuyGoldClick);

        // Player icon clicks open the role page through OnplayerIconClick.
        panel.GetComponent<MainPagePanel>().OnplayerIconClick = new MainPagePanel.playerIconClick(OnplayerIconClick);

        panel.GetComponent<MainPagePanel>().OnDailyAttendanceButtonClick = new MainPagePanel.dailyAttendance(ShowLoginGiftPage);

        // Promo input is reachable only from a UI built through SetupUI.
        panel.GetComponent<MainPagePanel>().OnInputPromoPage = new MainPagePanel.InputPromoPage(OnInputPromoPage);

        panel.GetComponent<MainPagePanel>().OnRouletteButtonClick = new MainPagePanel.rouletteButtonClick(ShowRoulettePage);

        SetMessageCount();
        manager.SetGiftItemAtlas();

        // The anti-addiction callback is assigned before the query is sent, so a reply that
        // arrives finds the handler already set.
        CDaemon<UnityMediator>.Instance.OnAntiAddicition = new UnityMediator.OnAntiAddicitionCallback(OnAntiAddicition);
        CDaemon<UnityMediator>.Instance.AntiAddictionQuery();
        // Also requests the server-side anti-addiction time. Its reply goes to
        // SetAllAntiAddicitionQuery.
        SetAntiAddicition();

        // Plays the main page's entry and idle clips, then clears the menu highlight (-1) and
        // refreshes badges.
        SetAnimation(MainPageAni[0], MainPageAni[1]);
        ResetMenuIcon(-1);
        SetEventPoint();
        // The five-column button layout is computed only on this path and depends on the manager's
        // reported game screen width.
        SetMainBtnTransform();
        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID.ToString() + "OnShowSelectIdolPage", 0);
        LocalNotificationController.Instance.OnSendNotificationWhenLeave = new LocalNotificationController.SendNotificationWhenLeave(PushGameInfo);
        InitialSideBar();
    }

    /// <summary>
    /// Reply handler for the anti-addiction query. A UserANTIType of 0 makes the manager stop all
    /// anti-addiction handling; any other value leaves it running.
    /// </summary>
    private void OnAntiAddicition()
    {
        if (CDaemon<UnityMediator>.Instance.UserANTIType == 0)
        {
            manager.StopAllAntiAddiction();
        }
    }

    /// <summary>
    /// Points the message listener's anti-addiction slot at SetAllAntiAddicitionQuery, then sends
    /// the request. Any earlier handler in that slot is replaced.
    /// </summary>
    private void SetAntiAddicition()
    {
        GameApp.Instance.MsgHandler.Listener.OnAntiAddictionTime = new MsgListener.Callback(SetAllAntiAddicitionQuery);
        GameApp.Instance.MsgHandler.AntiAddictionTime();
    }

    /// <summary>
    /// Expects an AntiAddictionTime message; any other WebMsg type makes the cast throw. The time
    /// value is narrowed to int before it is passed to the manager.
    /// </summary>
    private void SetAllAntiAddicitionQuery(WebMsg msg)
    {
        AntiAddictionTime addiction = (AntiAddictionTime)msg;
        manager.SetAllAntiAddicitionQuery((int)addiction.m_ntiaddictiontime);
    }

    /// <summary>
    /// Splits the game screen width into five equal columns for the bottom buttons. Example: a
    /// width of 720 gives cellWidth 144 and grid x = -288, so the cell centres fall at -288, -144,
    /// 0, 144 and 288. Each collider and highlight is 95% of a cell, which is 136.8.
    /// </summary>
    private void SetMainBtnTransform()
    {
        float GSize = manager.GetGameScreenSize().x;
        Vector3 MainBtnGridTrans = panel.GetComponent<MainPagePanel>().MainBtnGrid.transform.localPosition;
        // Two fifths of the width to the left is the centre of the first of five cells when the
        // grid's origin sits at the screen centre.
        MainBtnGridTrans.x = -GSize / 5.0f * 2;
        panel.GetComponent<MainPagePanel>().MainBtnGrid.transform.localPosition = MainBtnGridTrans;

        // Reposition must come after cellWidth changes, or the children keep their old spacing.
        panel.GetComponent<MainPagePanel>().MainBtnGrid.GetComponent<UIGrid>().cellWidth = GSize / 5.0f;
        panel.GetComponent<MainPagePanel>().MainBtnGrid.GetComponent<UIGrid>().Reposition();

        for (int i = 0; i < 5; i++)
        {
            Vector3 size = panel.GetComponent<MainPagePanel>().BtnList[i].GetComponent<BoxCollider>().size;
            // The 0.95 factor leaves a small gap so neighbouring button colliders do not touch.
            size.x = GSize / 5.0f * 0.95f;
            panel.GetComponent<MainPagePanel>().BtnList[i].GetComponent<BoxCollider>().size = size;

            // The highlight sprite is sized through its x scale with the same value as the
            // collider width.
            Vector3 scale = panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[i].transform.localScale;
            scale.x = GSize / 5.0f * 0.95f;
            panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[i].transform.localScale = scale;

            // Returns each icon sprite to its native pixel size after the layout changes.
            panel.GetComponent<MainPagePanel>().BtnLIcon[i].GetComponent<UISprite>().MakePixelPerfect();
        }

    }

    /// <summary>
    /// Recomputes the badge dots. Menu badge 1 shows if any card id from 4 to 7 has a positive
    /// amount, badge 3 follows the activity check, side-bar badge 0 follows GiftItemCount, and
    /// badge 4 follows the lottery check.
    /// </summary>
    public void SetEventPoint()
    {
        // The first positive card amount turns the badge on and breaks out. Every earlier
        // iteration turns it off, so with all four amounts at zero the badge ends up hidden.
        for (int i = 0; i < 4; i++)
        {
            if (GameApp.Instance.SelfData.GetCardAmount((4 + i).ToString()) > 0)
            {
                panel.GetComponent<MainPagePanel>().MainMenuEventPoint[1].SetActive(true);
                break;
            }
			
            panel.GetComponent<MainPagePanel>().MainMenuEventPoint[1].SetActive(false);
        }

        // SetActiviyEventPoint may also add an activity id to its in-memory JSON while it is
        // evaluated here.
        panel.GetComponent<MainPagePanel>().MainMenuEventPoint[3].SetActive(SetActiviyEventPoint());

        // GiftItemCount comes from GetGiftInfo, so a gift card used elsewhere is reflected only
        // after GetGiftInfo runs again.
        if (GiftItemCount > 0)
        {
            panel.GetComponent<MainPagePanel>().SidebarEventPoint[0].SetActive(true);
        }
        else
        {
            panel.GetComponent<MainPagePanel>().SidebarEventPoint[0].SetActive(false);
        }

        // The lottery badge depends on every cashapon group index being checked, as done in
        // CheckLotteryEvent.
        panel.GetComponent<MainPagePanel>().MainMenuEventPoint[4].SetActive(CheckLotteryEvent());
    }

    /// <summary>
    /// Walks the cashapon groups by index and returns true at the first one whose GetFreeTime
    /// string equals string.Empty. With no groups, or no empty string, it returns false.
    /// </summary>
    private bool CheckLotteryEvent()
    {
        for (int i = 0; i < CommonData.Instance.cashaponGroup.Data.Count; i++)
        {
            // CompareTo returning 0 means the two strings are equal, so this is an equality test
            // against the empty string.
            if (GameApp.Instance.SelfData.GetFreeTime(i).CompareTo(string.Empty) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decides the activity badge. It reads a per-account JSON map from PlayerPrefs (key: account
    /// id + "VoteNewPointStr") of activity id to a flag. For each Score, Predict, Versus or WebView
    /// activity that is in time, a missing id (-1) is added with 1 and returns true, a stored 0 is
    /// skipped, and any other value returns true. Example: {"12":0} skips activity 12.
    /// </summary>
    private bool SetActiviyEventPoint()
    {
        // Starts from an empty JSON object, so a first run with no stored key treats every
        // qualifying activity as unseen.
        JSONObject VoteNewPoint = new JSONObject();
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID.ToString() + "VoteNewPointStr"))
        {
            VoteNewPoint = new JSONObject(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID.ToString() + "VoteNewPointStr"));
        }
        else
        {
            // Creates the key with an empty string so that HasKey succeeds on later calls.
            PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID.ToString() + "VoteNewPointStr", string.Empty);
        }

        // The reader wraps the object as loaded, and the lookups below go through it.
        GLib.GUtJsSerializeRead vNewPoint = new GLib.GUtJsSerializeRead(VoteNewPoint);

        foreach (KeyValuePair<int, Game.Activity> kvact in GameApp.Instance.ActivityData.Activities)
        {
            bool InTime = false;
            Game.ActivityInfo act = kvact.Value.Info;
            // An activity counts as in time if it is whole-day, or if start <= server now < end.
            // The end bound is exclusive.
            if (act.IsWholeDay || (act.m_EndTime > ServerTime.Now && act.m_StartTime <= ServerTime.Now))
            {
                InTime = true;
            }
            // Other activity types never light this badge, even while they are in time.
            if (act.m_Type == Game.ActivityType.Score || act.m_Type == Game.ActivityType.Predict || act.m_Type == Game.ActivityType.Versus || act.m_Type == Game.ActivityType.WebView)
            {
                if (InTime)
                {
                    // -1 is the reader's default for a missing key, so the first branch covers ids
                    // already stored and the else branch covers new ones.
                    if (vNewPoint.ReadInteger(act.m_ID.ToString(), -1) != -1)
                    {
                        if (vNewPoint.ReadInteger(act.m_ID.ToString(), -1) == 0)
                        {
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // The new id is added with 1 to the in-memory object before the method
                        // returns true.
                        VoteNewPoint.AddField(act.m_ID.ToString(), 1);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the panel at once rather than at the end of the frame, then nulls the field so Show
    /// rebuilds it.
    /// </summary>
    public override void Hide()
    {
        DestroyImmediate(panel);
        CleanUp();
    }

    private void CleanUp()
    {
        panel = null;
    }

    /// <summary>
    /// Rebuilds GiftInfoDic from the gift list table, then copies the player's amount of card 18
    /// into that row and into GiftItemCount.
    /// </summary>
    private void GetGiftInfo()
    {
        GiftItemInfo gift;
        GiftInfoDic.Clear();
        foreach (KeyValuePair<int, Game.GiftList> kv in CommonData.Instance.GiftListTable.Data)
        {
            gift = new GiftItemInfo();
            gift.count = 0;
            gift.amount = 0;
            gift.id = kv.Value.m_ID;
            // int.Parse throws on a non-numeric or empty m_UIC, which stops the rebuild partway
            // with the dictionary only partly filled.
            gift.UIC = System.Int32.Parse(kv.Value.m_UIC);
            gift.PicName = kv.Value.m_PicName;

            // Dictionary.Add throws if two table values share the same m_ID.
            GiftInfoDic.Add(gift.id, gift);
        }

        // The row for id 18 must exist in the gift table whenever the player holds that card, or
        // the indexer throws KeyNotFoundException.
        if (GameApp.Instance.SelfData.GetCardAmount(18) > 0)
        {
            GiftInfoDic[18].count = GameApp.Instance.SelfData.GetCardAmount(18);
            GiftInfoDic[18].amount = GameApp.Instance.SelfData.GetCardAmount(18);
            GiftItemCount = GameApp.Instance.SelfData.GetCardAmount(18);
        }
    }


    /// <summary>
    /// Sets up the heading for the page being shown. It first resets to a default (both heading
    /// bars on, back button on, info button off), then the switch switches off parts by type. A UIC
    /// of -1 keeps the current title. Example: Info hides TopHeading, shows the info button and
    /// swaps its icon.
    /// </summary>
    public void SetHeading(HeadingType type, int UIC)
    {
        if (UIC != -1)
        {
            SetTitleString(UIC);
        }

        // These resets come before the switch because OldHeadingEnable restores the default back
        // and info icon sprites. Any icon set by a case must be applied after that reset, or it
        // would be overwritten.
        HeadingEnable(true);
        OldHeadingEnable(true);
        HeadingBackBtnEnable(true);
        HeadingInfoBtnEnable(false);

        // Types outside the four cases keep the default state from the resets above.
        switch (type)
        {
            case HeadingType.Home:
                OldHeadingEnable(false);
                break;
            case HeadingType.Inner:
                HeadingEnable(false);
                break;
            case HeadingType.Info:
                HeadingEnable(false);
                HeadingInfoBtnEnable(true);
                // The Info case swaps the info icon after OldHeadingEnable reset it.
                panel.GetComponent<MainPagePanel>().InfoBtnIcon.spriteName = "F4_p214";
                break;
            case HeadingType.Main:
                HeadingEnable(false);
                // Main replaces the back icon; MakePixelPerfect below then resizes it to the new
                // sprite.
                panel.GetComponent<MainPagePanel>().BackBtnIcon.spriteName = "F4_p159_1";
                break;
        }
        // Resizes the back icon to the sprite chosen by whichever path ran.
        panel.GetComponent<MainPagePanel>().BackBtnIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Target of the back button's UIButtonMessage. The return sound plays even when no
    /// OnBackBtnClick hook is set.
    /// </summary>
    public void HeadingBackBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        if (OnBackBtnClick != null)
		{
			OnBackBtnClick();
		}
    }

    /// <summary>
    /// Info button target. It plays the click sound and then runs the OnInfoBtnClick hook if one is
    /// set.
    /// </summary>
    public void HeadingInfoBtnClick()
    {
        //播放声音Se_Click07
        GameAudioManager.PlaySound("Sound/SE/Click07s");
        if (OnInfoBtnClick != null)
		{
			OnInfoBtnClick();
		}
    }

    /// <summary>
    /// Update button target with the same pattern, running OnUpdateBtnClick if set.
    /// </summary>
    public void HeadingUpdateBtnClick()
    {
        //播放声音Se_Click07
        GameAudioManager.PlaySound("Sound/SE/Click07s");
        if (OnUpdateBtnClick != null)
		{
			OnUpdateBtnClick();
		}
    }

    /// <summary>
    /// Shows or hides only the new TopHeading bar. The older heading bar is controlled separately
    /// by OldHeadingEnable.
    /// </summary>
    public void HeadingEnable(bool enable)
    {
        panel.GetComponent<MainPagePanel>().TopHeading.SetActive(enable);
    }

    /// <summary>
    /// Restores the default back and info icon sprites whatever the enable value is, then toggles
    /// the old heading bar. Calling it after setting a custom icon undoes that icon.
    /// </summary>
    public void OldHeadingEnable(bool enable)
    {
        panel.GetComponent<MainPagePanel>().BackBtnIcon.spriteName = "F4_p16";
        panel.GetComponent<MainPagePanel>().InfoBtnIcon.spriteName = "F4_p19";
        panel.GetComponent<MainPagePanel>().BackBtnIcon.MakePixelPerfect();

        // Only the old heading's active state depends on the argument.
        panel.GetComponent<MainPagePanel>().OldTopHeading.SetActive(enable);
    }

    public void HeadingBackBtnEnable(bool enable)
    {
        panel.GetComponent<MainPagePanel>().BackBtn.SetActive(enable);
    }

    public void HeadingInfoBtnEnable(bool enable)
    {
        panel.GetComponent<MainPagePanel>().InfoBtn.SetActive(enable);
    }

    public void HeadingUpdateBtnEnable(bool enable)
    {
        panel.GetComponent<MainPagePanel>().UpdateBtn.SetActive(enable);
    }

    /// <summary>
    /// Toggles the bottom main menu. RecoverMainMenuTween runs on both show and hide, and badges
    /// are recomputed only when the menu becomes visible. TalkPage, TalkListPage and VoteListPage
    /// receive this method as a delegate.
    /// </summary>
    public void SetMainMenuEnble( bool enable )
    {
        panel.GetComponent<MainPagePanel>().MainMenu.SetActive(enable);
        // Runs whatever the enable value, resetting the menu's tween state each time the menu is
        // toggled.
        panel.GetComponent<MainPagePanel>().RecoverMainMenuTween();

        if (enable)
        {
            SetEventPoint();
        }
    }

    /// <summary>
    /// Switches the top heading, bottom bar and side bar together, for pages that need the whole
    /// screen.
    /// </summary>
    public void EnableAllMenuBar(bool enable)
    {
        panel.GetComponent<MainPagePanel>().TopHeading.SetActive(enable);
        panel.GetComponent<MainPagePanel>().ButtomBar.SetActive(enable);
        panel.GetComponent<MainPagePanel>().SideBar.SetActive(enable);
    }

    /// <summary>
    /// Only turns the main menu off, without the tween reset or badge refresh of SetMainMenuEnble.
    /// </summary>
    private void SetMainMenuUnbleDone()
    {
        panel.GetComponent<MainPagePanel>().MainMenu.SetActive(false);
    }

    public void SetTitleString(string s)
    {
        panel.GetComponent<MainPagePanel>().Title.text = s;
    }

    /// <summary>
    /// Resolves the title through the UI content table by id. SetHeading uses this overload unless
    /// it is passed -1.
    /// </summary>
    public void SetTitleString(int UIcontentID)
    {
        string s = CommonData.Instance.uiContentTable.FindString(UIcontentID);
        panel.GetComponent<MainPagePanel>().Title.text = s;
    }

    /// <summary>
    /// Moves the heading bar in world space. SetTitleLocalPosition below works relative to the
    /// parent instead.
    /// </summary>
    public void SetTitlePosition(Vector3 NewPosition)
    {
        panel.GetComponent<MainPagePanel>().TopHeading.transform.position = NewPosition;
    }

    public void SetTitleLocalPosition(Vector3 NewLocalPosition)
    {
        panel.GetComponent<MainPagePanel>().TopHeading.transform.localPosition = NewLocalPosition;
    }


    /// <summary>
    /// Opened from NewMainPage. It pushes TalkPage, jumps its list straight to the given idol's
    /// info, hides the bottom menu, records TalkPage as the open section, highlights icon 0, and
    /// hides NewMainPage's content while the talk page is on top.
    /// </summary>
    private void _NewMainPageOpenIdolInfoPage(int idolID)
    {
        // The push result is cast to TalkPage; if the manager returns a different type, the next
        // line throws.
        talkPage = manager.PushPage("talkPrefabs/TalkPage") as TalkPage;
        TalkListPage talkListPage = talkPage.GetTalkListPage();
        talkListPage.GotoIdolInfoFromMainPage(idolID);

        SetMainMenuEnble(false);

        _nowPage = "TalkPage";
        ResetMenuIcon(0);

        // NewMainPage content is hidden only if NewMainPage has been opened from this class. The
        // matching restore is _NewMainPageCloseTalkPage or _NewMainPageCloseIdolSelectPage.
        if (newMainPage != null)
        {
            NewMainPagePanel newMainPagepPanel = newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>();
            newMainPagepPanel.EnableContent(false);
        }
    }

    /// <summary>
    /// Stores the chosen idol id on the shared activity info before pushing GiveGiftPage, so the
    /// page can read it when it opens, and flags the page to pop back to NewMainPage.
    /// </summary>
    private void _NewMainPageOpenAbilityRankPage(int idolID)
    {
        manager.m_ActivityInfo.SelectIdolID = idolID;
        // GiveGiftPage reads the selection set just above, so the order of these two steps
        // matters.
        GiveGiftPage giveGiftPage = manager.PushPage("GiveGiftPage") as GiveGiftPage;
        giveGiftPage.IsPopToNewMainPage = true;
    }

    /// <summary>
    /// Pop handler for the talk window. It re-enables NewMainPage's content and refreshes it from
    /// player data and the event info label, since the talk may have changed them.
    /// </summary>
    private void _NewMainPageCloseTalkPage()
    {
        if (newMainPage != null)
        {
            NewMainPagePanel newMainPagepPanel = newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>();
            newMainPagepPanel.EnableContent(true);
            newMainPagepPanel.SetUpFromPlayerData();
            newMainPagepPanel.UpdateEventInfoContentLabel();
        }
    }

    /// <summary>
    /// Hides NewMainPage content, pushes a TalkWindowPage for the idol and attaches a
    /// PopPageEventHandler whose pop callback restores that content.
    /// </summary>
    private void _NewMainPageOpenTalkPage(int idolID)
    {
        if (newMainPage != null)
        {
            NewMainPagePanel newMainPagepPanel = newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>();
            newMainPagepPanel.EnableContent(false);
        }
        
        TalkwindowPage talkWindowPage = manager.PushPage("talkPrefabs/TalkWindowPage") as TalkwindowPage;
        // AddComponent adds a new handler to the talk window object on every call.
        talkWindowPage.gameObject.AddComponent<PopPageEventHandler>().m_OnPopPageEvent = _NewMainPageCloseTalkPage;

        talkWindowPage.SetIdolId(idolID);
    }

    /// <summary>
    /// Like _NewMainPageOpenIdolInfoPage, but it jumps to idol selection and first hands
    /// SetMainMenuEnble to the talk page and its list, so they can show or hide the bottom menu
    /// themselves.
    /// </summary>
    private void _NewMainPageOpenIdolSelectPage()
    {
        talkPage = manager.PushPage("talkPrefabs/TalkPage") as TalkPage;
        // Both delegates must be set before the list navigates, because navigation may already
        // toggle the menu.
        talkPage.SetMainBtn = new TalkPage.setMainBtn(SetMainMenuEnble);
        talkPage.talkListPage.SetMainBtn = new TalkListPage.setMainBtn(SetMainMenuEnble);
        TalkListPage talkListPage = talkPage.GetTalkListPage();
        talkListPage.GotoSelectIdolFromMainPage();

        SetMainMenuEnble(false);

        _nowPage = "TalkPage";
        ResetMenuIcon(0);

        if (newMainPage != null)
        {
            NewMainPagePanel newMainPagepPanel = newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>();
            newMainPagepPanel.EnableContent(false);
        }
    }

    /// <summary>
    /// Close callback given to NewMainSettingPage. It restores and refreshes NewMainPage in the
    /// same way as the talk-page close.
    /// </summary>
    private void _NewMainPageCloseIdolSelectPage()
    {
        if (newMainPage != null)
        {
            NewMainPagePanel newMainPagepPanel = newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>();
            newMainPagepPanel.EnableContent(true);
            newMainPagepPanel.SetUpFromPlayerData();
            newMainPagepPanel.UpdateEventInfoContentLabel();
        }
    }

    /// <summary>
    /// Back from the settings page pops exactly one page.
    /// </summary>
    private void _NewMainSettingPageBackPage()
    {
        manager.PopPage();
    }

    /// <summary>
    /// After idol selection is confirmed from the settings flow, the selected-idol page is pushed
    /// on top.
    /// </summary>
    private void _MainIdolSelectPageNormalPageEnd()
    {
        manager.PushPage("ShowSelectedIdolPage");
    }

    /// <summary>
    /// Restores the settings page content when that page still exists, then brings the bottom menu
    /// back.
    /// </summary>
    private void _MainIdolSelectPagePageNormalClose()
    {
        if (newMainSettingPage != null && newMainSettingPage.PagePanel != null)
        {
            newMainSettingPage.PagePanel.gameObject.GetComponent<NewMainSettingPagePanel>().EnableContent(true);
        }
        
        SetMainMenuEnble(true);
    }

    /// <summary>
    /// Opens idol selection from the settings page, wiring the normal confirm and close callbacks
    /// and hiding the bottom menu while it is open.
    /// </summary>
    private void _NormalOpenMainIdolSelectPage()
    {
        MainIdolSelectPage mainIdolSelectPage = manager.PushPage("MainIdolSelectPage") as MainIdolSelectPage;
        mainIdolSelectPage.m_OnPageConfirmEnd = _MainIdolSelectPageNormalPageEnd;
        mainIdolSelectPage.m_OnClosePage = _MainIdolSelectPagePageNormalClose;

        SetMainMenuEnble(false);
    }

    /// <summary>
    /// Pushes NewMainSettingPage with close, back and idol-select callbacks. It also keeps a
    /// reference so _MainIdolSelectPagePageNormalClose can re-enable that page's content later.
    /// </summary>
    private void _NewMainPageOpenNewMainSettingPage()
    {

        // The local variable has the same name as the field, so the field is assigned explicitly
        // with this. at the end.
        NewMainSettingPage newMainSettingPage = manager.PushPage("NewMainSettingPage") as NewMainSettingPage;
        newMainSettingPage.m_OnClosePage = _NewMainPageCloseIdolSelectPage;
        newMainSettingPage.m_OnBackPage = _NewMainSettingPageBackPage;
        newMainSettingPage.m_OnOpenMainIdolSelectPage = _NormalOpenMainIdolSelectPage;

        // Keeping the field lets the idol-select close callback find the settings page after it
        // has been covered.
        this.newMainSettingPage = newMainSettingPage;
    }

    /// <summary>
    /// Back from the option or game settings page pops one page.
    /// </summary>
    private void _NewMainPageCloseOptionPage()
    {
        manager.PopPage();
    }

    /// <summary>
    /// Pushes OptionPage and makes its back button pop it again.
    /// </summary>
    private void _NewMainPageOpenOptionPage()
    {
        OptionPage optionPage = manager.PushPage("OptionPage") as OptionPage;
        optionPage.m_OnBackButtonClick = _NewMainPageCloseOptionPage;
    }

    /// <summary>
    /// Returns to the menu. It unwinds the stack to MainPage, pushes MenuPage with its right-side
    /// entry animation, clears the current section and manager.IsSameObj, removes every menu
    /// highlight, and sets the top heading display to index 0.
    /// </summary>
    private void _PopPageToMenuPage()
    {
        // PopPagesTo must run before the push, so MenuPage lands directly above MainPage rather
        // than above whatever was open.
        manager.PopPagesTo("MainPage");
        MenuPage menuPage = manager.PushPage("MenuPage") as MenuPage;
        menuPage.PlayAnimationRIn();
        // When this instance is the registered main page this clears _nowPage, so the next section
        // tap is not taken as a repeat.
        manager.mainPage.NowPage = string.Empty;
        manager.IsSameObj = false;
        ResetMenuIcon(-1);
        // Keeps the top heading selection in step with the page now shown.
        panel.GetComponent<MainPagePanel>().SetUpTopHeadingDisplay(0);
    }

    private void PopPageForBack()
    {
        manager.PopPage();
    }

    /// <summary>
    /// Opens MyPage above MainPage with heading index 1 and menu icon 0, unless MyPage is already
    /// the open section.
    /// </summary>
    private void _PopPageToMyPage()
    {
        // The guard also skips the heading update, so a repeat call leaves the display unchanged.
        if (_nowPage == "MyPage")
        {
            return;
        }
        manager.PopPagesTo("MainPage");
        
        manager.PushPage("MyPage");
        manager.mainPage.NowPage = string.Empty;
        manager.IsSameObj = false;
        _nowPage = "MyPage";
        ResetMenuIcon(0);
        panel.GetComponent<MainPagePanel>().SetUpTopHeadingDisplay(1);
    }

    /// <summary>
    /// Same as _PopPageToMenuPage, but MenuPage enters from the left.
    /// </summary>
    private void _PopPageToMenuPageFormLeft()
    {
        manager.PopPagesTo("MainPage");
        MenuPage menuPage = manager.PushPage("MenuPage") as MenuPage;
        menuPage.PlayAnimationLIn();
        manager.mainPage.NowPage = string.Empty;
        manager.IsSameObj = false;
        ResetMenuIcon(-1);
        panel.GetComponent<MainPagePanel>().SetUpTopHeadingDisplay(0);
    }

    /// <summary>
    /// _PopPageToMyPage highlights icon 0, and this call then overrides it with icon 1. If MyPage
    /// is already open, the inner call returns early and only the highlight changes.
    /// </summary>
    public void ShowMainMyPage()
    {
        _PopPageToMyPage();
        ResetMenuIcon(1);
    }

    /// <summary>
    /// ResetMenuIcon(-1) repeats what _PopPageToMenuPage already did, leaving no icon highlighted.
    /// </summary>
    public void ShowMainPage()
    {
        _PopPageToMenuPage();
        ResetMenuIcon(-1);
    }

    /// <summary>
    /// Pushes NewMainPage and wires its callbacks, with its settings hook opening OptionPage. When
    /// the player has focus idols, it shows the idol stored under the key account id +
    /// "UserSelectIdol" + (count - 1), with -1 when the key is missing.
    /// </summary>
    public void ShowNewMainPage()
    {
        newMainPage = manager.PushPage("NewMainPage") as NewMainPage;

        if (newMainPage != null)
        {
            newMainPage.m_OnBackButtonClick = _JustPopPage;
            newMainPage.m_OnOpenAbilityRankPage = _NewMainPageOpenAbilityRankPage;
            newMainPage.m_OnOpenTalkPage = _NewMainPageOpenTalkPage;
            newMainPage.m_OnOpenIdolInfoPage = _NewMainPageOpenIdolInfoPage;
            newMainPage.m_OnOpenIdolSelectPage = _NewMainPageOpenIdolSelectPage;
            newMainPage.m_OnOpenNewMainSettingPage = _NewMainPageOpenOptionPage;
            newMainPage.OnNewMainPageStarBtnClick = OnNewMainPageStarBtnClick;

                      

            // Example: with 3 focus idols the key ends in "2", which reads the last selection
            // slot.
            int forceCount = GameApp.Instance.SelfData.GetForcusIdolAmount();
            
            if (forceCount != 0)
            {
	            // SetUpDisplayIdol receives -1 when that PlayerPrefs entry has never been written.
	            newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>().SetUpDisplayIdol(
		            PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserSelectIdol" + (forceCount - 1).ToString(), -1));
            }
        }
    }

    /// <summary>
    /// Album pages take the whole screen, so both heading bars and the bottom menu are hidden after
    /// the push.
    /// </summary>
    public void ShowIdolMainAlbumPage()
    {
        manager.PushPage("IdolMainAlbumPage");
        HeadingEnable(false);
        OldHeadingEnable(false);
        SetMainMenuEnble(false);
    }

    /// <summary>
    /// Same handling as the main album page, for the individual album.
    /// </summary>
    public void ShowIdolAlbumPage()
    {
        manager.PushPage("IdolAlbumPage");
        HeadingEnable(false);
        OldHeadingEnable(false);
        SetMainMenuEnble(false);
    }

    /// <summary>
    /// Back handler for NewMainPage, popping exactly one page.
    /// </summary>
    private void _JustPopPage()
    {
        manager.PopPage();
    }

    /// <summary>
    /// Used as ShowSelectedIdolPage's item callback. It pushes NewMainPage with the same callbacks
    /// as ShowNewMainPage, but it also gives NewMainPage the main panel and shows the idol that was
    /// passed in instead of the stored one. The star button hook is not wired here.
    /// </summary>
    public void ShowNewMainPageAndSelectIdol(int idolID)
    {
        newMainPage = manager.PushPage("NewMainPage") as NewMainPage;

        if (newMainPage != null)
        {
            newMainPage.m_OnBackButtonClick = _JustPopPage;
            newMainPage.m_OnOpenAbilityRankPage = _NewMainPageOpenAbilityRankPage;
            newMainPage.m_OnOpenTalkPage = _NewMainPageOpenTalkPage;
            newMainPage.m_OnOpenIdolInfoPage = _NewMainPageOpenIdolInfoPage;
            newMainPage.m_OnOpenIdolSelectPage = _NewMainPageOpenIdolSelectPage;
            newMainPage.m_OnOpenNewMainSettingPage = _NewMainPageOpenOptionPage;
            // Gives NewMainPage direct access to the shell panel's components.
            newMainPage.m_MainPagePanel = panel.gameObject.GetComponent<MainPagePanel>();

            NewMainPagePanel newMainPagePanel = newMainPage.PagePanel.gameObject.GetComponent<NewMainPagePanel>();
            newMainPagePanel.SetUpDisplayIdol(idolID);
        }        
    }

    /// <summary>
    /// Set by either buy button. While it is true, Update rewrites the side-bar diamond and coin
    /// labels every frame, so they show new totals after a purchase. OnHideSideBar clears it.
    /// </summary>
    private bool BuyDirty = false;//第一次购买完刷新钻石数

    /// <summary>
    /// Opens the manager's gold purchase page and starts the money-label refresh.
    /// </summary>
    private void OnBuyDimandClick()
    {
        manager.ShowBuyGoldPage();

        BuyDirty = true;
    }

    private void OnBuyGoldClick()
    {
        manager.ShowBuySilverPage();

        BuyDirty = true;
    }

    /// <summary>
    /// Opens CreateRolePage above MainPage with icon 0 highlighted, the side bar closed and the top
    /// heading hidden. It does nothing if that page is already the open section.
    /// </summary>
    private void OnplayerIconClick()
    {
        if (_nowPage == "CreateRolePage")
        {
            return;
        }
        // Unwinding first keeps CreateRolePage directly above MainPage.
        manager.PopPagesTo("MainPage");//退回到MainPage

        _nowPage = "CreateRolePage";
        ResetMenuIcon(0);
        HideSideBar();
        HeadingEnable(false);
        manager.PushPage("CreateRolePage");
    }


    /// <summary>
    /// Loads the saved player photo when its file name is stored under account id +
    /// "UserSavePhoto". When the key is missing, nothing happens.
    /// </summary>
    public void GetSavePhoto()
    {
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID.ToString() + "UserSavePhoto"))
        {
            StartCoroutine(LoadTexture(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID.ToString() + "UserSavePhoto")));
        }
    }

    public void ReGetSavePhotoPath()
    {
    }

    IEnumerator LoadTexture(string name)
    {
        // The file URL scheme lets WWW read from local storage.
        string path = "file://" + Application.persistentDataPath + "/" + name;

        ReGetSavePhotoPath();

        WWW www = new WWW(path);
        // Waits until the file read has finished before the result is checked.
        yield return www;

        // On any error the current icon texture stays as it is.
        if (string.IsNullOrEmpty(www.error))
        {
            panel.GetComponent<MainPagePanel>().PlayerIcon.mainTexture = www.texture;
            Debug.Log("SaveURL = " + Application.persistentDataPath);
        }
    }

    /// <summary>
    /// Returns the icon widget itself, so callers share the same UITexture.
    /// </summary>
    public UITexture GetPlayerIconTexture()
    {
        return panel.GetComponent<MainPagePanel>().PlayerIcon;
    }

    /// <summary>
    /// Copies only the texture from the given widget; the icon's size and position stay unchanged.
    /// </summary>
    public void SetPlayerIconTexture(UITexture text)
    {
        panel.GetComponent<MainPagePanel>().PlayerIcon.mainTexture = text.mainTexture;
    }

    /// <summary>
    /// Keeps the side-bar money labels current while BuyDirty is set, at the cost of two label
    /// writes every frame.
    /// </summary>
    void Update()
    {
        if (BuyDirty)
        {
            SetSideBarMoney();
        }
    }
    #region Drag到指定界面

    /// <summary>
    /// Drag shortcuts are blocked until the per-account "NewPlayerSteps" value is above 4. GetInt
    /// returns 0 for a missing key, so accounts without the key are blocked too.
    /// </summary>
    public void OnSubMenuButtonDrag()
    {
        // Same tutorial gate as the other drag handlers; passing it opens the side bar.
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "NewPlayerSteps") <= 4) return;

        panel.GetComponent<MainPagePanel>().ShowSideBar(true);
    }

    /// <summary>
    /// Same gate, forwarding the drag to the panel's top-heading button 1 click.
    /// </summary>
    public void OnTopHeadingButton1Drag()
    {
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "NewPlayerSteps") <= 4) return;

        panel.GetComponent<MainPagePanel>().OnTopHeadingButton1Click();
    }

    /// <summary>
    /// Same gate, for top-heading button 0.
    /// </summary>
    public void OnTopHeadingButton0Drag()
    {
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "NewPlayerSteps") <= 4) return;

        panel.GetComponent<MainPagePanel>().OnTopHeadingButton0Click();
    }

    /// <summary>
    /// Same gate, for top-heading button 2.
    /// </summary>
    public void OnTopHeadingButton2Drag()
    {
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "NewPlayerSteps") <= 4) return;

        panel.GetComponent<MainPagePanel>().OnTopHeadingButton2Click();
    }

    /// <summary>
    /// Same gate, for top-heading button 3.
    /// </summary>
    public void OnTopHeadingButton3Drag()
    {
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "NewPlayerSteps") <= 4) return;

        panel.GetComponent<MainPagePanel>().OnTopHeadingButton3Click();
    }
    #endregion

    /// <summary>
    /// Opens ShowSelectedIdolPage above MainPage, clears the menu highlight, sets its item callback
    /// so that picking an idol opens NewMainPage on that idol, then plays the return sound and
    /// fades to the main music.
    /// </summary>
    public void ShowSelectedIdolPage()
    {
        if (_nowPage == "SelectedIdolPage")
        {
            return;
        }
        manager.PopPagesTo("MainPage");//退回到MainPage

        _nowPage = "SelectedIdolPage";
        ResetMenuIcon(-1);
        // The push result may not be a ShowSelectedIdolPage, which is why the callback assignment
        // is guarded.
        ShowSelectedIdolPage ssidPage = manager.PushPage("ShowSelectedIdolPage") as ShowSelectedIdolPage;

        if (ssidPage != null)
        {
            // Selecting an idol calls ShowNewMainPageAndSelectIdol with that idol's id.
            ssidPage.m_OnIdolItemSelected = ShowNewMainPageAndSelectIdol;
        }

        GameAudioManager.PlaySound("Sound/SE/Return");
        GameAudioManager.FadeTo(1, "Sound/Music/Main");
    }

    /// <summary>
    /// Opens MyPage with no highlight. Unlike _PopPageToMyPage it leaves the heading display and
    /// manager flags untouched.
    /// </summary>
    private void OnMyPage()
    {
        if (_nowPage == "MyPage")
        {
            return;
        }
        manager.PopPagesTo("MainPage");

        _nowPage = "MyPage";
        ResetMenuIcon(-1);
        manager.PushPage("MyPage");
    }
    /// <summary>
    /// 去掉setmainbtn的动画
    /// </summary>
    public void ShowNewMainPageFromIdolInfo()
    {
        // The section is set before the pop so repeat guards see NewMainPage. PopPagesTo expects
        // NewMainPage to be on the stack already, and the callbacks are rewired on the cached
        // reference, with the settings hook now opening NewMainSettingPage rather than OptionPage.
        // The back and talk-window hooks keep their earlier values.
        _nowPage = "NewMainPage";
        HeadingEnable(false);
        // Pops everything above NewMainPage, such as the idol info pages.
        manager.PopPagesTo("NewMainPage");

        if (newMainPage != null)
        {
            // Callbacks are re-assigned only when a NewMainPage reference was cached earlier.
            newMainPage.m_OnOpenAbilityRankPage = _NewMainPageOpenAbilityRankPage;
            newMainPage.m_OnOpenIdolInfoPage = _NewMainPageOpenIdolInfoPage;
            newMainPage.m_OnOpenIdolSelectPage = _NewMainPageOpenIdolSelectPage;
            newMainPage.m_OnOpenNewMainSettingPage = _NewMainPageOpenNewMainSettingPage;
            newMainPage.OnNewMainPageStarBtnClick = OnNewMainPageStarBtnClick;
        }
        ResetMenuIcon(0);
        GameAudioManager.FadeTo(1, "Sound/Music/Main");
    }

    /// <summary>
    /// The star button pushes the selected-idol page and marks NewMainPage's panel as no longer in
    /// the main page. It needs newMainPage to be set.
    /// </summary>
    private void OnNewMainPageStarBtnClick()
    {
        manager.PushPage("ShowSelectedIdolPage");
        GameAudioManager.PlaySound("Sound/SE/Return");
        // Reads PagePanel after the push, so NewMainPage must still exist under the new page.
        newMainPage.PagePanel.GetComponent<NewMainPagePanel>().IsInMainPage = false; 
    }

    /// <summary>
    /// First-time flow: pop the idol select page, then open NewMainPage. It reads the focus idol
    /// saved during selection.
    /// </summary>
    private void _OnFirstTimeMainIdolSelectPageConfirmEnd()
    {
        manager.PopPage();
        ShowNewMainPage();
    }

    /// <summary>
    /// Hides the heading and menu, then pushes the first-time idol selection with a confirm
    /// callback. No close callback is set on this path.
    /// </summary>
    public void ShowFirstTimeMainIdolSelectPage()
    {
        HeadingEnable(false);
        SetMainMenuEnble(false);
        MainIdolSelectPage mainIdolSelectPage = manager.PushPage("MainIdolSelectPage") as MainIdolSelectPage;
        mainIdolSelectPage.m_OnPageConfirmEnd = _OnFirstTimeMainIdolSelectPageConfirmEnd;
    }

    /// <summary>
    /// Icon 1 is highlighted in every case. With no open section the rank page opens at once. If it
    /// is already open the method returns. From any other section the current page plays its leave
    /// animation, then ShowAbilityRankPageAfterAni runs by name.
    /// </summary>
    public void ShowAbilityRankPage()
    {
        ResetMenuIcon(1);

        // An empty section means the shell is showing the menu, so there is no page to animate
        // out.
        if (_nowPage == string.Empty)
        {
            _nowPage = "AbilityRankPage";
            ShowAbilityRankPageAfterAni();
            GameAudioManager.FadeTo(1, "Sound/Music/Main");

            return;
        }
        // Already open: only the highlight above changed.
        if (_nowPage == "AbilityRankPage")
        {
            return;
        }
        _nowPage = "AbilityRankPage";
        // The string must match the method name exactly, since it is passed by name.
        LeaveAnimation("ShowAbilityRankPageAfterAni");
        GameAudioManager.FadeTo(1, "Sound/Music/Main");
    }

    /// <summary>
    /// Second half of the rank-page switch. It unwinds to MainPage, then pushes the rank page
    /// through the handler that also takes a server message, called here with null.
    /// </summary>
    public void ShowAbilityRankPageAfterAni()
    {
        _nowPage = "AbilityRankPage";
        manager.PopPagesTo("MainPage");//退回到MainPage
        OnShowAbilityRankPage(null);
    }

    /// <summary>
    /// Closes any waiting box, pushes AbilityRankPage flagged to return to NewMainPage, and sends
    /// both the heading back button and the device back key to the manager's BackToMenuPageFunc.
    /// </summary>
    private void OnShowAbilityRankPage(WebMsg msg)
    {
        _nowPage = "AbilityRankPage";
        manager.CloseWaitingBox();
        abilityRankPage = manager.PushPage("AbilityRankPage") as AbilityRankPage;
        // The cast must succeed here; a push that returns another type makes this line throw.
        abilityRankPage.IsPopToNewMainPage = true;
        // Heading back and the device back key are pointed at the same manager function, so both
        // lead back to the menu.
        manager.mainPage.OnBackBtnClick = new HeadingBtnClick(manager.BackToMenuPageFunc);
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
        Debug.Log("AbilityRankPage");
    }

    /// <summary>
    /// Returns the id of the first gather activity whose window contains the server's current time,
    /// with both bounds exclusive, or -1 if none does. The order of the dictionary decides which
    /// one is picked when windows overlap.
    /// </summary>
    private int GetNowGaterInfo()
    {
        foreach (KeyValuePair<int, Game.GatherActivityInfo> kv in CommonData.Instance.GatherActivityTable.Data)
        {
            DateTime nowTime;
            DateTimeOffset t1 = ServerTime.Now;
            // Server time is turned to text and parsed back through GUtTime, so the comparison
            // uses the DateTime that helper produces.
            nowTime = GLib.GUtTime.StringToDateTime(t1.ToString());
            
            // Equal to a start or end time does not count as inside the window.
            if (nowTime > kv.Value.m_StartTime && nowTime < kv.Value.m_EndTime)
            {
                return kv.Value.m_ID;
            }
        }

        return -1;
    }

    /// <summary>
    /// Switches to the talk section with icon 2. The current page plays its leave animation, then
    /// ShowTalkPageAfterAni runs. Tapping the open section does nothing.
    /// </summary>
    public void ShowTalkPage()
    {
        if (_nowPage == "TalkPage")
        {
            return;
        }
       
        // The highlight is set before the top-heading selection is cleared, so the bottom menu
        // shows the change at once.
        ResetMenuIcon(2);

        CancelTopHeadingSelectedDisplay();

        _nowPage = "TalkPage";
        LeaveAnimation("ShowTalkPageAfterAni");
        GameAudioManager.FadeTo(1, "Sound/Music/Main");
    }

    /// <summary>
    /// Runs once the leave animation ends. It unwinds to MainPage, pushes TalkPage, gives it and
    /// its list the menu toggle, then shows the menu and highlights icon 2 again.
    /// </summary>
    private void ShowTalkPageAfterAni()
    {
        manager.PopPagesTo("MainPage");//退回到MainPage

        Debug.Log("ShowTalkPage");
        talkPage = manager.PushPage("talkPrefabs/TalkPage") as TalkPage;
        talkPage.SetMainBtn = new TalkPage.setMainBtn(SetMainMenuEnble);
        talkPage.talkListPage.SetMainBtn = new TalkListPage.setMainBtn(SetMainMenuEnble);
        SetMainMenuEnble(true);
        ResetMenuIcon(2);
    }

    /// <summary>
    /// Switches to the vote list with icon 3 and the activity music. A waiting box covers the leave
    /// animation and is closed in ShowVotePageAfterAni.
    /// </summary>
    public void ShowVotePage()
    {
        if (_nowPage == "VotePage")
        {
            return;
        }

        ResetMenuIcon(3);

        CancelTopHeadingSelectedDisplay();

        // The waiting box stays up until the vote list has been pushed.
        manager.ShowWaitingBox();
        _nowPage = "VotePage";
        LeaveAnimation("ShowVotePageAfterAni");
        GameAudioManager.FadeTo(1, "Sound/Music/Activity");
    }

    /// <summary>
    /// Asks the server for competitor support data for the current activity. The reply pushes
    /// CompetitorBattlePage, and a failed connection pops one page through FailConnect.
    /// </summary>
    public void ShowBattlePage()
    {
        manager.ShowWaitingBox();
        // The listener is assigned before the request so a reply finds it set; it replaces any
        // earlier handler in that slot.
        GameApp.Instance.MsgHandler.Listener.OnGetCompetitorSup = new MsgListener.Callback(SetCompetitorBattleState);
        GameApp.Instance.MsgHandler.GetCompetitorSup(manager.m_ActivityInfo.ActivityID);
        // Failure handling goes through the manager's shared hook, which the score request
        // overwrites in the same way.
        manager.OnDealWithFailConnect = new UIPageManager.DealWithFailConnect(FailConnect);
    }

    public void ShowScorePage()
    {
        manager.ShowWaitingBox();
        GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAvg = new MsgListener.Callback(SetCompetitorScoreState);
        GameApp.Instance.MsgHandler.GetCompetitorAvg(manager.m_ActivityInfo.ActivityID);
        manager.OnDealWithFailConnect = new UIPageManager.DealWithFailConnect(FailConnect);
    }

    /// <summary>
    /// Reply handler. It pushes CompetitorBattlePage and passes it the raw message to build from.
    /// </summary>
    private void SetCompetitorBattleState(WebMsg msg)
    {
        CompetitorBattlePage competitorBattlePage = manager.PushPage("CompetitorBattlePage") as CompetitorBattlePage;
        // GetComponent is called on the page's own object, so it returns the same page component
        // that the cast produced.
        competitorBattlePage.GetComponent<CompetitorBattlePage>().PanelInit(msg);
        Debug.Log("CompetitorBattlePage");
    }

    private void SetCompetitorScoreState(WebMsg msg)
    {
        CompetitorScorePage competitorScorePage = manager.PushPage("CompetitorScorePage") as CompetitorScorePage;
        competitorScorePage.GetComponent<CompetitorScorePage>().PanelInit(msg);
        Debug.Log("ShowCompetitorScorePage");
    }

    /// <summary>
    /// Connection failure during a battle or score request pops one page.
    /// </summary>
    private void FailConnect()
    {
        manager.PopPage();
    }

    /// <summary>
    /// Unwinds to MainPage, pushes the vote list with the menu toggle, then closes the waiting box
    /// opened by ShowVotePage.
    /// </summary>
    private void ShowVotePageAfterAni()
    {
        manager.PopPagesTo("MainPage");//退回到MainPage

        Debug.Log("ShowVotePage");
        voteListPage = manager.PushPage("VoteListPage") as VoteListPage;
        voteListPage.GetComponent<VoteListPage>().OnSetMenuEnable = new VoteListPage.SetMenuEnable(SetMainMenuEnble);
        manager.CloseWaitingBox();
    }

    /// <summary>
    /// Opens the bank page directly with no leave animation. It highlights icon 0 and keeps the
    /// menu visible, and its back button returns to MenuPage.
    /// </summary>
    public void ShowStorePage()
    {
        if (_nowPage == "StorePage")
        {
            return;
        }
        ResetMenuIcon(0);

        CancelTopHeadingSelectedDisplay();

        _nowPage = "StorePage";
		
        manager.PopPagesTo("MainPage");//退回到MainPage
		
		// BankMainPage's back button goes to MenuPage rather than one page back.
		bankMainPage = manager.PushPage("BankMainPage") as BankMainPage;
        bankMainPage.m_OnBackButtonClick = _PopPageToMenuPage;

        SetMainMenuEnble(true);
    }

    /// <summary>
    /// Unwinds to MainPage and highlights icon 3.
    /// </summary>
    private void ShowStorePageAfterAni()
    {
        manager.PopPagesTo("MainPage");//退回到MainPage

        Debug.Log("ShowStorePage");
        ResetMenuIcon(3);
    }

    /// <summary>
    /// Switches to OptionPage with icon 4 through a leave animation, unless that section is already
    /// open.
    /// </summary>
    public void ShowOtherPage()
    {
        if (_nowPage == "OtherPage")
        {
            return;
        }
        ResetMenuIcon(4);

        CancelTopHeadingSelectedDisplay();

        _nowPage = "OtherPage";
        LeaveAnimation("ShowOtherPageAni");
        GameAudioManager.FadeTo(1, "Sound/Music/Main");
    }

    /// <summary>
    /// Runs after the leave animation: it unwinds, pushes OptionPage and highlights icon 4 again.
    /// </summary>
    private void ShowOtherPageAni()
    {
        manager.PopPagesTo("MainPage");//退回到MainPage

        manager.PushPage("OptionPage");
        Debug.Log("ShowOtherPage");
        ResetMenuIcon(4);
    }

    /// <summary>
    /// Opens the daily lottery page. Icon 4 is highlighted even when the page is already open.
    /// </summary>
    public void ShowAcceptGiftPage()
    {
        Debug.Log("LotteryPage");
        // The highlight comes before the guard, so a repeat tap still re-applies it.
        ResetMenuIcon(4);
        if (_nowPage == "DailyLotteryPage")
        {
            return;
        }

        // Requests the free gacha time from the server with no callback.
        GameApp.Instance.MsgHandler.GetFreeGachaTime(null);
        _nowPage = "DailyLotteryPage";

        HeadingEnable(false);

        manager.PopPagesTo("MainPage");//退回到MainPage

        manager.PushPage("DailyLotteryPage");
    }

    /// <summary>
    /// Starts the idol select flow through a leave animation, unless that section is already open.
    /// No menu icon is changed here.
    /// </summary>
    public void ShowIdolSelectPage()
    {
        if (_nowPage == "IdolSelectPage")
        {
            return;
        }
        _nowPage = "IdolSelectPage";
        LeaveAnimation("ShowIdolSelectPageAfterAni");
        GameAudioManager.FadeTo(1, "Sound/Music/Main");
    }

    /// <summary>
    /// Shows the login gift page as an overlay. The top page's content is hidden rather than
    /// popped, both the panel's close event and the device back key pop one page, the close button
    /// starts disabled, and any side-bar slide is reset.
    /// </summary>
    public void ShowLoginGiftPage()
    {

        // PageContents may be null for pages that do not expose content, hence the check.
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }

        LoginGiftPage loginGiftPage = manager.PushPage("LoginGiftPage") as LoginGiftPage;
        // The panel's close event and the back key below use the same pop handler.
        loginGiftPage.PagePanel.GetComponent<LoginGiftPagePanel>().m_OnClosePanel = PopPageForBack;

        manager.SetBackFunction(gameObject, "PopPageForBack");

        // The close button starts disabled when the page opens.
        loginGiftPage.PagePanel.GetComponent<LoginGiftPagePanel>().EnableCloseButton(false);
        RestAllPanelPosition();
    }

    /// <summary>
    /// Pushes the roulette page on top, hiding the current page's content but leaving the stack
    /// below it in place.
    /// </summary>
    public void ShowRoulettePage()
    {
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }

        manager.PushPage("RoulettePage");
    }

    /// <summary>
    /// Pushes the talk idol select prefab, cast to IdolPage.
    /// </summary>
    private void ShowIdolSelectPageAfterAni()
    {
        Debug.Log("ShowIdolSelectPgae");
        idolPage = manager.PushPage("talkPrefabs/IdolSelectPage") as IdolPage;
    }

    /// <summary>
    /// Sets the bottom menu highlight. All five icons go back to their normal sprites and grey
    /// labels, then id 0 to 4 gets its selected sprite, its highlight object and a green label. An
    /// id of -1 leaves none highlighted. Highlights already active for other ids are not switched
    /// off here.
    /// </summary>
    public void ResetMenuIcon(int id)
    {
        // c is the grey used for every label; c2 is the green used for the selected label.
        Color c = new Color(0.410f, 0.410f, 0.410f, 1.0f);
        Color c2 = new Color(0.27058825f, 0.7529412f, 0.101960786f, 1f);
        panel.GetComponent<MainPagePanel>().BtnLIcon[0].GetComponent<UISprite>().spriteName = "F4_p212";
        panel.GetComponent<MainPagePanel>().BtnLIcon[1].GetComponent<UISprite>().spriteName = "F4_p155_1";
        panel.GetComponent<MainPagePanel>().BtnLIcon[2].GetComponent<UISprite>().spriteName = "F4_p157_1";
        panel.GetComponent<MainPagePanel>().BtnLIcon[3].GetComponent<UISprite>().spriteName = "F4_p156_1";
        panel.GetComponent<MainPagePanel>().BtnLIcon[4].GetComponent<UISprite>().spriteName = "F4_p158_1";

        switch (id)
        {
            case 0:
                panel.GetComponent<MainPagePanel>().BtnLIcon[0].GetComponent<UISprite>().spriteName = "F4_p212_2";
                panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[0].SetActive(true);
                break;
            case 1:
                panel.GetComponent<MainPagePanel>().BtnLIcon[1].GetComponent<UISprite>().spriteName = "F4_p155_2";
                panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[1].SetActive(true);
                break;
            case 2:
                panel.GetComponent<MainPagePanel>().BtnLIcon[2].GetComponent<UISprite>().spriteName = "F4_p157_2";
                panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[2].SetActive(true);
                break;
            case 3:
                panel.GetComponent<MainPagePanel>().BtnLIcon[3].GetComponent<UISprite>().spriteName = "F4_p156_2";
                panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[3].SetActive(true);
                break;
            case 4:
                panel.GetComponent<MainPagePanel>().BtnLIcon[4].GetComponent<UISprite>().spriteName = "F4_p158_2";
                panel.GetComponent<MainPagePanel>().m_TopHeadingButtonSelectSpriteList[4].SetActive(true);
                break;
            default:
                break;
        }

        // All five labels are greyed before the selected one is recoloured, so only one stays
        // green.
        for (int i = 0; i < 5; i++)
        {
            panel.GetComponent<MainPagePanel>().BtnLIconLabel[i].color = c;
        }

        // Negative ids stop after the grey pass; BtnLIconLabel must have an entry for any id
        // passed in.
        if (id >= 0 )
        {
            panel.GetComponent<MainPagePanel>().BtnLIconLabel[id].color = c2;
        }
    }

    public void CancelTopHeadingSelectedDisplay()
    {
        panel.GetComponent<MainPagePanel>().CancelTopHeadingSelectedDisplay();
    }

    /// <summary>
    /// Counts idols whose best new talk event exists and is unread, writes the count on the badge
    /// label and shows the badge, or hides it when the count is 0. It returns the count.
    /// </summary>
    public int SetMessageCount()
    {
        int count = 0;
        for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; i++)
        {
            // GetBestNewTalkEvent is called twice per idol: once to test for null and once to read
            // the flag.
            if (GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent() != null && !GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent().GetPlayerRead)
            {
                count++;
            }
        }

        if (count > 0)
        {
            panel.GetComponent<MainPagePanel>().MessageCount.transform.FindChild("Label").GetComponent<UILabel>().text = count.ToString();
            panel.GetComponent<MainPagePanel>().MessageCount.SetActive(true);
        }
        else
        {
            panel.GetComponent<MainPagePanel>().MessageCount.SetActive(false);
        }

        return count;
    }

    /// <summary>
    /// Recomputes the badge as a side effect and reports whether any unread talk exists.
    /// </summary>
    public bool MessageCountEnable()
    {
        int count = SetMessageCount();
        return count > 0 ? true : false;
    }

    /// <summary>
    /// Also refreshes the badge on every call.
    /// </summary>
    public int GetMessageCount()
    {
        return SetMessageCount();
    }

    /// <summary>
    /// Starts the leave animation on the top page's panel and passes the follow-up method's name as
    /// a string. The Show*AfterAni names given to it must match real methods here.
    /// </summary>
    private void LeaveAnimation(string invokeFunName)
    {
        PlayLeaveAnimation(manager.GetTopPage().PagePanel.gameObject, invokeFunName);
    }

    /// <summary>
    /// Closed x position of the side bar, set by InitialSideBar. The open position is 512 units to
    /// the right of it.
    /// </summary>
    private float SideBarStartPostitionX = 0f;
    
    /// <summary>
    /// Places the side bar just off the left edge. In the Windows editor the offset comes from
    /// bands of height/width; on devices it is -(width * 1280 / height) / 2. Platform feature flags
    /// then hide side-bar items 3, 4, 5, 7, 8 and 9, the grid is repositioned and the name and ID
    /// labels are filled.
    /// </summary>
    private void InitialSideBar()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Example: a 720x1280 portrait view gives 1280/720 = 1.78, which falls in the third
            // band and gives -360. Ratios outside all bands use -400.
            float ScreenRatio = ((float)Screen.height / (float)Screen.width);
            if (ScreenRatio > 1.5f && ScreenRatio <= 1.63f)
            {
                SideBarStartPostitionX = -400f;
            }
            else if (ScreenRatio > 1.63f && ScreenRatio <= 1.73f)
            {
                SideBarStartPostitionX = -380f;
            }
            else if (ScreenRatio > 1.73f && ScreenRatio <= 1.8f)
            {
                SideBarStartPostitionX = -360f;
            }
            else
            {
                SideBarStartPostitionX = -400f;
            }

            panel.GetComponent<MainPagePanel>().SideBar.transform.localPosition = new Vector3(SideBarStartPostitionX, 0f, -200f);
        }
        else
        {
            // Integer arithmetic truncates before the negation. Example: 750x1334 gives
            // 750*1280/1334 = 719, then 719/2 = 359, so the result is -359.
            SideBarStartPostitionX = -(Screen.width * 1280 / Screen.height) / 2;
            panel.GetComponent<MainPagePanel>().SideBar.transform.localPosition = new Vector3(SideBarStartPostitionX, 0f, -200f);
        }

        // && binds tighter than ||, so each item is hidden when (on iOS without the iOS flag) or
        // (on Android without the Android flag). On other platforms, including the editor, every
        // item stays visible.
        if (Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSRoulette") || Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidRoulette"))
        {
            panel.GetComponent<MainPagePanel>().SidebarItemList[3].SetActive(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSAmoucement") || Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidAmoucement"))
        {
            panel.GetComponent<MainPagePanel>().SidebarItemList[4].SetActive(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSActivity") || Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidActivity"))
        {
            panel.GetComponent<MainPagePanel>().SidebarItemList[5].SetActive(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSCoupon") || Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidCoupon"))
        {
            panel.GetComponent<MainPagePanel>().SidebarItemList[7].SetActive(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSAbout") || Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidAbout"))
        {
            panel.GetComponent<MainPagePanel>().SidebarItemList[8].SetActive(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && !GameApp.Instance.SelfData.Flags.Contains("IOSWebsite") || Application.platform == RuntimePlatform.Android && !GameApp.Instance.SelfData.Flags.Contains("AndroidWebsite"))
        {
            panel.GetComponent<MainPagePanel>().SidebarItemList[9].SetActive(false);
        }
        // Reposition closes the gaps left by items hidden above.
        panel.GetComponent<MainPagePanel>().SidebarGrid.Reposition();

        SetSideBarStatus();
    }

    /// <summary>
    /// Closes the side bar by unchecking its checkbox when the Blocks child is active. It returns
    /// whether the bar was open.
    /// </summary>
    public bool HideSideBar()
    {
        if (panel.GetComponent<MainPagePanel>().SideBar.transform.FindChild("Blocks").gameObject.activeInHierarchy)
        {
            panel.GetComponent<MainPagePanel>().ShowSideBarCheckbox.isChecked = false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs when the side-bar checkbox changes. It first refreshes the player icon: if the
    /// icon-name pref equals the saved-photo pref, the photo file is loaded, otherwise the icon
    /// comes from Resources "Picture/&lt;name&gt;". Then every other child of the parent panel,
    /// plus the heading, bottom bar and side bar, tweens over 0.2s to open or closed.
    /// </summary>
    private void OnShowSideBar(bool Checked)
    {
        Transform uiPanel = panel.transform.parent;

        int childCount = uiPanel.childCount;

        // Both prefs are per-account strings, and equal values mean the player chose a saved
        // photo.
        if (PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID.ToString() + "PlayerIconName") == PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID.ToString() + "UserSavePhoto"))
        {
            GetSavePhoto();
        }
        else
        {
            Texture2D SetTexture = Resources.Load("Picture/" + PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID.ToString() + "PlayerIconName")) as Texture2D;
            panel.GetComponent<MainPagePanel>().PlayerIcon.mainTexture = SetTexture;
        }
		
        GameAudioManager.PlaySound("Sound/SE/Click03");

        // Opening moves the other panels and bars to x = 512 and the side bar to its start plus
        // 512. Closing moves them back to 0 and the start position.
        if (Checked)
        {
            for (int i = 0; i < childCount; ++i)
            {
                if (uiPanel.GetChild(i).gameObject != panel)
                {
                    // The z of each target is preserved, so the tweens never change draw order.
                    TweenPosition.Begin(uiPanel.GetChild(i).gameObject, 0.2f, new Vector3(512f, 0, uiPanel.GetChild(i).localPosition.z));
                    TweenPosition.Begin(panel.GetComponent<MainPagePanel>().TopHeading, 0.2f, new Vector3(512f, 0, panel.GetComponent<MainPagePanel>().TopHeading.transform.localPosition.z));
                    TweenPosition.Begin(panel.GetComponent<MainPagePanel>().ButtomBar, 0.2f, new Vector3(512f, 0, panel.GetComponent<MainPagePanel>().ButtomBar.transform.localPosition.z));
                    TweenPosition.Begin(panel.GetComponent<MainPagePanel>().SideBar, 0.2f, new Vector3(SideBarStartPostitionX + 512f, 0, panel.GetComponent<MainPagePanel>().SideBar.transform.localPosition.z));
                }
            }
            // Blocks is activated when opening. HideSideBar checks its active state to decide
            // whether the bar is open.
            panel.GetComponent<MainPagePanel>().SideBar.transform.FindChild("Blocks").gameObject.SetActive(true);
            SetSideBarMoney();
        }
        else
        {
            // Closing tweens each child of the parent panel back to x = 0 and the side bar back to
            // its start.
            for (int i = 0; i < childCount; ++i)
            {
                if (uiPanel.GetChild(i) != panel)
                {
                    TweenPosition.Begin(uiPanel.GetChild(i).gameObject, 0.2f, new Vector3(0, 0, uiPanel.GetChild(i).localPosition.z));
                    TweenPosition.Begin(panel.GetComponent<MainPagePanel>().TopHeading, 0.2f, new Vector3(0, 0, panel.GetComponent<MainPagePanel>().TopHeading.transform.localPosition.z));
                    TweenPosition.Begin(panel.GetComponent<MainPagePanel>().ButtomBar, 0.2f, new Vector3(0, 0, panel.GetComponent<MainPagePanel>().ButtomBar.transform.localPosition.z));
                    TweenPosition.Begin(panel.GetComponent<MainPagePanel>().SideBar, 0.2f, new Vector3(SideBarStartPostitionX, 0, panel.GetComponent<MainPagePanel>().SideBar.transform.localPosition.z));
                }
            }
            panel.GetComponent<MainPagePanel>().SideBar.transform.FindChild("Blocks").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unchecks the box, stops the per-frame money refresh and slides everything back closed.
    /// </summary>
    private void OnHideSideBar()
    {
        panel.GetComponent<MainPagePanel>().ShowSideBarCheckbox.isChecked = false;
        BuyDirty = false;
        OnShowSideBar(false);
    }

    /// <summary>
    /// Snaps every other child of the parent panel to x = 0, y = 0 at once, keeping z. It then puts
    /// the side bar back at its closed x and unchecks the box. Side-bar actions call this after
    /// opening a page so the new page is not left shifted.
    /// </summary>
    private void RestAllPanelPosition()
    {
        Transform uiPanel = panel.transform.parent;

        int childCount = uiPanel.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            if (uiPanel.GetChild(i) != panel)
            {
                // Only x and y are reset; each child keeps its own z.
                uiPanel.GetChild(i).localPosition = new Vector3(0, 0, uiPanel.GetChild(i).localPosition.z);
            }
        }
        // Sets the side bar to its closed x directly, with no tween.
        panel.GetComponent<MainPagePanel>().SideBar.transform.localPosition = new Vector3(SideBarStartPostitionX, 0, panel.GetComponent<MainPagePanel>().SideBar.transform.localPosition.z);
        panel.GetComponent<MainPagePanel>().ShowSideBarCheckbox.isChecked = false;
    }

    /// <summary>
    /// Fills the side-bar name and "ID: " label from the player's data.
    /// </summary>
    private void SetSideBarStatus()
    {
        panel.GetComponent<MainPagePanel>().SidebarPlayerNameLabel.text = GameApp.Instance.SelfData.Name;
        panel.GetComponent<MainPagePanel>().SidebarPlayerIDLabel.text = "ID: " + GameApp.Instance.SelfData.AccountID;
    }

    public void RefreshSideBarPlayerName()
    {
        panel.GetComponent<MainPagePanel>().SidebarPlayerNameLabel.text = GameApp.Instance.SelfData.Name;
    }

    /// <summary>
    /// Writes gold as the diamond label and silver as the coin label.
    /// </summary>
    private void SetSideBarMoney()
    {
        panel.GetComponent<MainPagePanel>().SidebarDiamondLabel.text = GameApp.Instance.SelfData.GoldCoin.ToString();
        panel.GetComponent<MainPagePanel>().SidebarCoinLabel.text = GameApp.Instance.SelfData.SilverCoin.ToString();
    }

    /// <summary>
    /// Hides the top page's content, pushes AcceptGiftPage on top and resets the side-bar slide.
    /// </summary>
    private void OnGiftButtonClick()
    {
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }
        
        manager.PushPage("AcceptGiftPage");
        RestAllPanelPosition();
    }

    /// <summary>
    /// Does nothing unless the manager allows an idol call; otherwise it opens the call settings
    /// page over the current content.
    /// </summary>
    private void OnIdolCallButtonClick()
    {
        if (!manager.CanGetIdolCall())
        {
            return;
        }

        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }
        
        manager.PushPage("IdolCallSettingPage");
        RestAllPanelPosition();
    }

    /// <summary>
    /// Instantiates NewAnnouncementPage under manager.GUI2Panel outside the page stack, opens the
    /// URL from the "Announcement" game setting in its web view, and sends the device back key to
    /// that object's OnOkClick.
    /// </summary>
    private void OnAnoucementButtonClick()
    {
        UnityEngine.Object playerWalker = Resources.Load("UI/Prefabs/" + "NewAnnouncementPage");
        GameObject uiWalker = playerWalker as GameObject;

        // The page is added directly under GUI2Panel, so it is never pushed on the manager's stack
        // and PopPage will not remove it.
        GameObject newAnnouncementPage = NGUITools.AddChild(manager.GUI2Panel, uiWalker);

        JSONObject GameSettings = CommonData.Instance.GameSettings.Get("Announcement");
        string url = GameSettings.GetField("Announcement").str;
        newAnnouncementPage.GetComponent<NewAnnouncementPage>().OpenWebView(url);
        // The back key is routed to the announcement object's own close handler.
        manager.SetBackFunction(newAnnouncementPage, "OnOkClick");

        RestAllPanelPosition();
    }

    /// <summary>
    /// Same as the announcement button, but the URL comes from the "PrizeCenter" game setting.
    /// </summary>
    private void OnActivityButtonClick()
    {
        UnityEngine.Object playerWalker = Resources.Load("UI/Prefabs/" + "NewAnnouncementPage");
        GameObject uiWalker = playerWalker as GameObject;

        GameObject newAnnouncementPage = NGUITools.AddChild(manager.GUI2Panel, uiWalker);

        JSONObject GameSettings = CommonData.Instance.GameSettings.Get("PrizeCenter");
        string url = GameSettings.GetField("PrizeCenter").str;
        newAnnouncementPage.GetComponent<NewAnnouncementPage>().OpenWebView(url);
        manager.SetBackFunction(newAnnouncementPage, "OnOkClick");
        
        RestAllPanelPosition();
    }

    /// <summary>
    /// Opens the About box under the panel once. The manager's current back target and function are
    /// saved before being replaced, so OnAboutInfoBoxClose can put them back.
    /// </summary>
    private void OnAboutButtonClick()
    {
        // A second click while the box is open does nothing.
        if (AboutInfoBox == null)
        {
            UnityEngine.Object playerWalker = Resources.Load("UI/Prefabs/AboutGameInfoBox");
            GameObject uiWalker = playerWalker as GameObject;

            AboutInfoBox = NGUITools.AddChild(panel, uiWalker);

            AboutInfoBox.transform.localPosition = new Vector3(0, 0, -500);
            AboutInfoBox.GetComponent<AboutGameInfoBox>().OnCloseInfoBox = new AboutGameInfoBox.CloseInfoBox(OnAboutInfoBoxClose);
            // The save happens before SetBackFunction below, which overwrites these manager
            // fields.
            _LastBackGameobject = manager.BackGameObject;
            _LastBackFunctionName = manager.BackFunction;
            manager.SetBackFunction(AboutInfoBox, "OnAboutInfoBoxClose");
        }
    }

    /// <summary>
    /// Hides the current content, pushes the website page, hides the bottom menu and resets the
    /// side-bar slide.
    /// </summary>
    private void OnOfficalWebsiteClick()
    {
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }

        manager.PushPage("OfficialWebsitePage");

        manager.mainPage.SetMainMenuEnble(false);
        
        RestAllPanelPosition();
    }

    /// <summary>
    /// Opens the daily lottery page like ShowAcceptGiftPage, but without the same-section guard.
    /// </summary>
    private void OnSidePurchaseGiftButtonClick()
    {
        ResetMenuIcon(4);
        GameApp.Instance.MsgHandler.GetFreeGachaTime(null);
        _nowPage = "DailyLotteryPage";

        HeadingEnable(false);

        manager.PopPagesTo("MainPage");//退回到MainPage

        manager.PushPage("DailyLotteryPage");
    }

    /// <summary>
    /// Same as the purchase-gift button, then sends the lottery page straight to its store view.
    /// </summary>
    private void OnSideStoreButtonClick()
    {
        ResetMenuIcon(4);
        GameApp.Instance.MsgHandler.GetFreeGachaTime(null);
        _nowPage = "DailyLotteryPage";

        HeadingEnable(false);

        manager.PopPagesTo("MainPage");//退回到MainPage

        DailyLotteryPage dailyLotteryPage = manager.PushPage("DailyLotteryPage") as DailyLotteryPage;
        dailyLotteryPage.GotoStore();
    }

    /// <summary>
    /// Back target saved by OnAboutButtonClick and restored or cleared when the About box closes.
    /// </summary>
    private string _LastBackFunctionName = string.Empty;
    private GameObject _LastBackGameobject = null;
    
    /// <summary>
    /// Restores the saved back object and function name when one was saved; otherwise
    /// clears the back function.
    /// </summary>
    private void OnAboutInfoBoxClose()
    {
        // The box reference is cleared first, so the next About click builds a new box.
        AboutInfoBox = null;
        if (_LastBackGameobject != null)
        {
            manager.SetBackFunction(_LastBackGameobject, _LastBackFunctionName);
            _LastBackFunctionName = string.Empty;
            _LastBackGameobject = null;
        }
        else
        {
            manager.BackFunction = string.Empty;
        }
    }
 
    /// <summary>
    /// Hides the current content, pushes GameSettingPage, hides the heading and bottom menu, sets
    /// its back action to pop one page and resets the side bar.
    /// </summary>
    private void OnGameSettingButtonClick()
    {
        
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }

        GameSettingPage optionPage = manager.PushPage("GameSettingPage") as GameSettingPage;
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(false);
        optionPage.m_OnBackPage = _NewMainPageCloseOptionPage;
        RestAllPanelPosition();
    }
    /// <summary>
    /// Pushes InputPromoPage over the current content. Both the device back key and the heading
    /// back button are set to pop one page, replacing any earlier OnBackBtnClick.
    /// </summary>
    private void OnInputPromoPage()
    {
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }

        manager.PushPage("InputPromoPage");

        manager.SetBackFunction(gameObject, "PopPageForBack");
        // This replaces the heading back hook for every later page until something assigns it
        // again.
        OnBackBtnClick = new HeadingBtnClick(PopPageForBack);
        RestAllPanelPosition();
    }

    /// <summary>
    /// 通过界面顶端的菜单切换界面
    /// </summary>
    public void SetUpHeadingBarDisplayPage(int index)
    {
        // Index 0 goes to the menu, 1 to the selected-idol page and 2 to the idol page; any other
        // index does nothing. For 1 and 2 the heading display is updated before the page opens.
        switch (index)
        { 
            case 0:
                _PopPageToMenuPage();
                break;
            case 1:
                panel.GetComponent<MainPagePanel>().SetUpTopHeadingDisplay(1);
                ShowSelectedIdolPage();
                break;
            case 2:
                panel.GetComponent<MainPagePanel>().SetUpTopHeadingDisplay(2);
                OnShowIdolPage();
                break;
        }
    }

    /// <summary>
    /// Opens IdolPage above MainPage unless it is already the open section.
    /// </summary>
    private void OnShowIdolPage()
    {
        if (_nowPage == "IdolPage")
        {
            return;
        }

        _nowPage = "IdolPage";
        manager.PopPagesTo("MainPage");//退回到MainPage
        manager.PushPage("IdolPage");
        Debug.Log("IdolPage");
    }

    /// <summary>
    /// Schedules local notifications from the activity table, in three passes for Versus, Score and
    /// GatherUp. Each pass starts from today at 12:30 local time and moves one day per
    /// notification; cycle-day activities move to tomorrow once 12:30 has passed. The delay is
    /// SendTime minus now in seconds. Example: at 14:00 the first send is tomorrow 12:30, 81000 s
    /// away.
    /// </summary>
    private void PushGameInfo()
    {
        System.TimeSpan LocalTimeSpan;
        LocalTimeSpan = new System.TimeSpan();

        // The date is built as text and parsed with Convert.ToDateTime under the current culture.
        DateTime SendTime = System.Convert.ToDateTime(System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month + "-" + 
                                    System.DateTime.Now.Day + " " + "12:30:00");

        //投票
        foreach (KeyValuePair<int, Game.ActivityInfo> kv in CommonData.Instance.ActivityTable.Data)
        {
            // SendTime is reset only between passes, so a second activity of the same type
            // continues from the date the previous one reached.
            if (kv.Value.m_Type == Game.ActivityType.Versus)
            {
                int code = 650900;
                // Cycle-day activities get three daily notifications with consecutive codes
                // starting at the base value.
                if (kv.Value.IsCycleDay)
                {
                    // If 12:30 today has passed, the first send moves to tomorrow so the delay is
                    // not negative.
                    if (SendTime < System.DateTime.Now)
                    {
                        SendTime = SendTime.AddDays(1);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        // The per-account flag defaults to 1. Any other value skips sending, and
                        // then neither the code nor the date advances.
                        if (UnityEngine.PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserAutoNotificationPresseFlag", 1) == 1)
                        {
                            LocalTimeSpan = SendTime.Subtract(System.DateTime.Now);
                            LocalNotificationController.Instance.Send(code, CommonData.Instance.uiContentTable.FindString(6509), (int)LocalTimeSpan.TotalSeconds);
                            code++;
                            SendTime = SendTime.AddDays(1);
                        }
                    }
                }
                else if (kv.Value.m_StartTime >= System.DateTime.Now && kv.Value.m_EndTime >= System.DateTime.Now)
                {                    
                    // Only reached when both the start and end times are still in the future. It
                    // sends up to seven daily notifications, skipping days after the activity
                    // ends, and SendTime is not moved forward first.
                    for (int i = 0; i < 7; i++)
                    {
                        // A day later than m_EndTime is skipped, as is any day while the
                        // notification flag is not 1.
                        if (SendTime <= kv.Value.m_EndTime && UnityEngine.PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserAutoNotificationPresseFlag", 1) == 1)
                        {
                            LocalTimeSpan = SendTime.Subtract(System.DateTime.Now);
                            LocalNotificationController.Instance.Send(code, CommonData.Instance.uiContentTable.FindString(6509), (int)LocalTimeSpan.TotalSeconds);
                            code++;
                            SendTime = SendTime.AddDays(1);
                        }
                    }
                }
            }
        }

        //人气
        SendTime = System.Convert.ToDateTime(System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month + "-" +
                                   System.DateTime.Now.Day + " " + "12:30:00");

        // Score pass: same rules as the vote pass, with its own base code and text id, and three
        // days in both branches.
        foreach (KeyValuePair<int, Game.ActivityInfo> kv in CommonData.Instance.ActivityTable.Data)
        {
            if (kv.Value.m_Type == Game.ActivityType.Score)
            {
                // Each matching activity starts again from this base code.
                int code = 651100;
                if (kv.Value.IsCycleDay)
                {
                    if (SendTime < System.DateTime.Now)
                    {
                        SendTime = SendTime.AddDays(1);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        if (UnityEngine.PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserAutoNotificationPresseFlag", 1) == 1)
                        {
                            LocalTimeSpan = SendTime.Subtract(System.DateTime.Now);
                            LocalNotificationController.Instance.Send(code, CommonData.Instance.uiContentTable.FindString(6511), (int)LocalTimeSpan.TotalSeconds);
                            code++;
                            SendTime = SendTime.AddDays(1);
                        }
                    }
                }
                else if (kv.Value.m_StartTime >= System.DateTime.Now && kv.Value.m_EndTime >= System.DateTime.Now)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (SendTime <= kv.Value.m_EndTime && UnityEngine.PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserAutoNotificationPresseFlag", 1) == 1)
                        {
                            LocalTimeSpan = SendTime.Subtract(System.DateTime.Now);
                            LocalNotificationController.Instance.Send(code, CommonData.Instance.uiContentTable.FindString(6511), (int)LocalTimeSpan.TotalSeconds);
                            code++;
                            SendTime = SendTime.AddDays(1);
                        }
                    }
                }
            }
        }

        //聚道具
        SendTime = System.Convert.ToDateTime(System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month + "-" +
                                   System.DateTime.Now.Day + " " + "12:30:00");

        foreach (KeyValuePair<int, Game.ActivityInfo> kv in CommonData.Instance.ActivityTable.Data)
        {
            // GatherUp pass: for each day, every item slot j from 0 to 3 flagged with 1 in the
            // activity's GatherUpTable row sends its own notification with id code + j.
            if (kv.Value.m_Type == Game.ActivityType.GatherUp)
            {
                // code moves up by one per day, while j adds the item slot on top.
                int code = 650500;
                if (kv.Value.IsCycleDay)
                {
                    if (SendTime < System.DateTime.Now)
                    {
                        SendTime = SendTime.AddDays(1);
                    }
                    // Three days are always scheduled here, even when the activity ends sooner.
                    for (int i = 0; i < 3; i++)
                    {
                        LocalTimeSpan = SendTime.Subtract(System.DateTime.Now);
                        string GatherItem = string.Empty;
                        for (int j = 0; j < 4; j++)
                        {
                            // The template is fetched again for each slot, so the replacements
                            // from the previous slot do not carry over.
                            GatherItem = CommonData.Instance.uiContentTable.FindString(6505);
                            // GatherUpTable must contain m_VoteID, and its m_Up must have at least
                            // four entries, or this lookup throws.
                            if (CommonData.Instance.GatherUpTable.Data[kv.Value.m_VoteID].m_Up[j] == 1 && UnityEngine.PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserAutoNotificationPresseFlag", 1) == 1)
                            {
                                // The item and power names come from text ids 10 + j and 112 + j.
                                GatherItem = GatherItem.Replace("<$Item>", CommonData.Instance.uiContentTable.FindString(10 + j));
                                GatherItem = GatherItem.Replace("<$Power>", CommonData.Instance.uiContentTable.FindString(112 + j));
                                LocalNotificationController.Instance.Send(code + j, GatherItem,
                                                                          (int)LocalTimeSpan.TotalSeconds);
                            }
                        }
                        code++;
                        SendTime = SendTime.AddDays(1);
                    }
                }
                else if (kv.Value.m_StartTime >= System.DateTime.Now && kv.Value.m_EndTime >= System.DateTime.Now)
                {
                    // Non-cycle gather activities whose start and end are both ahead get the same
                    // three-day, per-slot schedule, without an end-date check.
                    for (int i = 0; i < 3; i++)
                    {
                        LocalTimeSpan = SendTime.Subtract(System.DateTime.Now);
                        string GatherItem = string.Empty;
                        for (int j = 0; j < 4; j++)
                        {
                            GatherItem = CommonData.Instance.uiContentTable.FindString(6505);
                            if (CommonData.Instance.GatherUpTable.Data[kv.Value.m_VoteID].m_Up[j] == 1 && UnityEngine.PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID.ToString() + "UserAutoNotificationPresseFlag", 1) == 1)
                            {
                                GatherItem = GatherItem.Replace("<$Item>", CommonData.Instance.uiContentTable.FindString(10 + j));
                                GatherItem = GatherItem.Replace("<$Power>", CommonData.Instance.uiContentTable.FindString(112 + j));
                                LocalNotificationController.Instance.Send(code + j, GatherItem,
                                                                          (int)LocalTimeSpan.TotalSeconds);
                            }
                        }
                        code++;
                        SendTime = SendTime.AddDays(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only runs once GameApp is initialized and only on Android or one named channel. On pause it
    /// reports the elapsed addiction time to the server; on resume it queries the remaining time
    /// again through the same handler SetupUI uses.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            if (GameApp.Instance.Initialized)
            {
                // The report's reply goes to OnUpdateAddictionTime, and the handler is set before
                // the request is sent.
                if (Application.platform == RuntimePlatform.Android || CDaemon<UnityMediator>.Instance.ChannelName == "QIHOO360")
                {
                    GameApp.Instance.MsgHandler.Listener.OnUpdateAddictionTime = new MsgListener.Callback(OnUpdateAddictionTime);
                    GameApp.Instance.MsgHandler.UpdateAddictionTime();
                }
            }
        }
        else
        {
            if (GameApp.Instance.Initialized)
            {
                if (Application.platform == RuntimePlatform.Android || CDaemon<UnityMediator>.Instance.ChannelName == "QIHOO360")
                {
                    GameApp.Instance.MsgHandler.Listener.OnAntiAddictionTime = new MsgListener.Callback(SetAllAntiAddicitionQuery);
                    GameApp.Instance.MsgHandler.AntiAddictionTime();
                }
            }
            
        }
    }

    /// <summary>
    /// Expects an UpdateAddictionTime message; the value is narrowed to int and passed to the
    /// manager in the same way as the query reply.
    /// </summary>
    private void OnUpdateAddictionTime(WebMsg msg)
    {
        UpdateAddictionTime add = (UpdateAddictionTime)msg;
        manager.SetAllAntiAddicitionQuery((int)add.m_ntiaddictiontime);
    }
}
