/*
 * Keeps a stack of UI pages on top of a root page, loading each page prefab from Resources once
 * and caching it by name. It routes the Escape key through the side bar, tutorial checks, custom
 * back handlers, page popping or a quit dialog. Pushing or popping shows the new top page with the
 * page beneath it and schedules a 15-second check that the page's downloads are ready. It also
 * owns a single shared waiting box with timeouts, coin purchase windows, atlas texture swapping,
 * timed anti-addiction toasts and a web view page. Initialize must run before any push, pop or
 * waiting box, since they rely on the root page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Game;

/// <summary>
/// BackGameObject/BackFunction, OpenCloseMsgBox and uiWaitingBox are shared between Update, the
/// dialogs and the page methods, so changing one flow can alter Escape handling for the others.
/// </summary>
public class UIPageManager : MonoBehaviour
{
    /// <summary>
    /// Activity settings filled by SetActivityInfo and tested by ChickActivityTime; the ID fields
    /// hold -1 until assigned.
    /// </summary>
    public class ActivityInfo
    {
        public int ActivityID = -1;
        public int VoteID = -1;
        public int SelectIdolID = -1;
        
        public bool IsWholeDay = false;
        public DateTime ActivityStartTime;
        public DateTime ActivityEndTime;
    }
    
    /// <summary>
    /// Subclasses supply Name, which keys the page cache and the top-of-stack checks, and
    /// PagePanel, whose GameObject carries the legacy Animation clips registered as "enter" and
    /// "leave".
    /// </summary>
    public abstract class UIPage : MonoBehaviour
    {
        public abstract string Name { get; }
        public abstract UIPanel PagePanel { get; }

        /// <summary>
        /// Set while a named leave animation runs, so PlayLeaveAnimation(panel, name) ignores
        /// repeat calls until PlayLeaveAnimationDone clears it after the same delay as the leave
        /// clip.
        /// </summary>
        bool IsAnimationPlaying = false;
        protected string m_PageCloseAnimationName = string.Empty;
        protected string m_PageEndAnimationName = string.Empty;

        public virtual GameObject PageContents
        {
            get { return null; }
        }

        /// <summary>
        /// Receives the page now beneath this one on the stack; for the first pushed page that is
        /// the root page.
        /// </summary>
        public abstract void Show(UIPage topPage);
        public abstract void Hide();
        public abstract void Initialize(UIPageManager manager);

        //Animation
        public void SetAnimation(AnimationClip enterClips, AnimationClip leaveClips)
        {
            SetAnimation(PagePanel.gameObject, enterClips, leaveClips);
        }
        /// <summary>
        /// Registers the clips under the fixed names "enter" and "leave", which are the names the
        /// Play methods look up.
        /// </summary>
        public void SetAnimation(GameObject panel, AnimationClip enterClips, AnimationClip leaveClips)
        {
            SetAnimation(panel, enterClips, "enter");
            SetAnimation(panel, leaveClips, "leave");
        }

        public void SetAnimation(AnimationClip clip, string clipName)
        {
            SetAnimation(PagePanel.gameObject, clip, clipName);
        }

        /// <summary>
        /// Adds a legacy Animation component when the panel has none, so clips can be registered on
        /// a panel built without one.
        /// </summary>
        public void SetAnimation(GameObject panel, AnimationClip clip, string clipName)
        {
            if (panel.animation == null)
            {
                panel.AddComponent<UnityEngine.Animation>();
            }
            panel.gameObject.animation.AddClip(clip, clipName);
        }

        public void PlayEnterAnimation()
        {
            PlayEnterAnimation(PagePanel.gameObject);
        }

        /// <summary>
        /// Plays the clip registered as "enter" and only logs when the component or the clip is
        /// missing.
        /// </summary>
        public void PlayEnterAnimation(GameObject panel)
        {
            if (panel.animation != null)
            {
                if (panel.animation.GetClip("enter") != null)
                {
                    panel.animation.Play("enter");
                }
                else
                    print("Can't find enter animation");
            }
            else
                print("Can't find animation");
        }

        public void PlayLeaveAnimation()
        {
            PlayLeaveAnimation(PagePanel.gameObject);
        }

        /// <summary>
        /// Plays the leave clip and schedules PlayLeaveAnimationDone after 0.3 s, or with no delay
        /// when the clip is missing; unlike the named overload it does not set IsAnimationPlaying.
        /// </summary>
        public void PlayLeaveAnimation(GameObject panel)
        {

            float time = 0;
            if (panel.animation != null)
            {
                if (panel.animation.GetClip("leave") != null)
                {
                    panel.animation.Play("leave");
                    time = 0.3f;
                }


                Invoke("PlayLeaveAnimationDone", time);
            }
            print("Can't find leave animation");
        }

        /// <summary>
        /// Closes the teaching overlay before leaving, then hands over to the panel overload.
        /// </summary>
        public void PlayLeaveAnimation(string InvokeFunctionName)
        {
            TeachScript.teachScript.CloseNewTeaching();
            PlayLeaveAnimation(PagePanel.gameObject, InvokeFunctionName);
        }

        /// <summary>
        /// InvokeFunctionName goes to MonoBehaviour.Invoke on this page, so it must name a method
        /// of the concrete page class; it fires after 0.3 s when a leave clip plays, else after 0
        /// s. While IsAnimationPlaying is true the whole call, including that invoke, is skipped.
        /// </summary>
        public void PlayLeaveAnimation(GameObject panel, string InvokeFunctionName)
        {
            if (IsAnimationPlaying)
                return;
            float time = 0;
            if (panel.animation != null)
            {
                if (panel.animation.GetClip("leave") != null)
                {
                    IsAnimationPlaying = true;
                    panel.animation.Play("leave");
                    time = 0.3f;
                }
                else
                    print("Can't find leave animation");
            }
            else
                print("Can't find animation");

            Invoke(InvokeFunctionName, time);
            Invoke("PlayLeaveAnimationDone", time);
        }

        public void PlayAnimations(string clipName)
        {
            PlayAnimations(PagePanel.gameObject, clipName);
        }

        /// <summary>
        /// Does nothing when the panel has no Animation component.
        /// </summary>
        public void PlayAnimations(GameObject panel, string clipName)
        {
            if (panel.animation != null)
            {
                panel.animation.Play(clipName);
            }
        }

        private void PlayLeaveAnimationDone()
        {
            IsAnimationPlaying = false;
        }

        /// <summary>
        /// Called by the manager whenever a page leaves the stack.
        /// </summary>
        public void ClosePage()
        {
            Hide();

        }
    }

    /// <summary>
    /// GetPage fills this once per name and returns the same page object on every later request.
    /// </summary>
    private Dictionary<string, UIPage> pageMap = new Dictionary<string, UIPage>();
    /// <summary>
    /// Index 0 is the root page added by Initialize; the last entry is the visible top page, and a
    /// Count of 1 means only the root remains.
    /// </summary>
    private List<UIPage> pageStack = new List<UIPage>();

    /// <summary>
    /// 几件重大功能
    /// </summary>
    public GameObject GUI2Panel;
    public GameObject ParticleCamera;
    public GameObject LoadingObj;
    private RaffleView raffleView;
    private GameObject BuyGoldSubWin;
    private GameObject BuySilverSubWin;

    /// <summary>
    /// Prefix for page prefab paths under Resources; GetPage appends the page name.
    /// </summary>
    public string uiPath = "UI/Prefabs/";


    #region BackToMenu Function
    public delegate void BackToMenuPage();
    /// <summary>
    /// Invoked by BackToMenuPageFunc only when assigned.
    /// </summary>
    public BackToMenuPage OnBackToMenuPage;

    //是否同一張圖，判斷要不要重新讀圖，反正還活著，優化讀圖速度
    public bool IsSameObj = false;

    //是否已經create送禮面板,優化UI Page讀取速度
    public bool IsGiveGiftPanelCreate = false;

    //是否已經create個性排行面板,優化UI Page讀取速度
    public bool IsAbilityRankPanelCreate = false;

    public bool IsLoginPage = false;
    #endregion

    #region FailConnect
    public delegate void DealWithFailConnect();
    /// <summary>
    /// Run from the failure message's callback after a FailConnect timeout; CloseWaitingBox clears
    /// it.
    /// </summary>
    public DealWithFailConnect OnDealWithFailConnect;
    #endregion

    //UI彈跳黨
    public CUIMessageBox uiMessageBox;

    private GameObject uiWaitingBox;

    //UIRoot Page 底座用
    RootPage rootPage;

    //主場景
    public MainPage mainPage;

    //更新時間延遲
    private float UpdateCount = 0;

    /// <summary>
    /// True while the quit dialog is treated as open; a later Escape then sends OnCancel to it
    /// instead of opening another.
    /// </summary>
    public bool OpenCloseMsgBox = false;

    /// <summary>
    /// Escape target: when set and back handling is enabled, Update sends BackFunction to this
    /// object instead of popping a page.
    /// </summary>
    public GameObject BackGameObject;
    public string BackFunction;

    public ActivityInfo m_ActivityInfo = new ActivityInfo();

    /*告白禮物輸入框檢查字串時間刷新*/
    private float GiftCountDownCountroller = 0;

    /// <summary>
    /// 設置現在是否有活動中
    /// </summary>
    /// <returns><c>true</c> if this instance is activity time; otherwise, <c>false</c>.</returns>
    public bool ChickActivityTime()
    {
        // Example: start 10:00, end 12:00; now 10:00 gives true but now 12:00 gives false, as the
        // end is exclusive. IsWholeDay true skips both comparisons.
        return (m_ActivityInfo.IsWholeDay ||
                (m_ActivityInfo.ActivityEndTime > ServerTime.Now &&
                m_ActivityInfo.ActivityStartTime <= ServerTime.Now));
    }


    /// <summary>
    /// EnableBackFunction 屬性用於控制是否響應BackFunction
    /// </summary>
    private bool m_EnableBackFunction = true;
    /// <summary>
    /// When false, Escape only reaches the side bar and tutorial checks and the one-second
    /// debounce; no back handler, page pop or quit dialog runs.
    /// </summary>
    public bool EnableBackFunction
    {
        get { return m_EnableBackFunction; }
        set { m_EnableBackFunction = value; }
    }

    /// <summary>
    /// 这个类用于管理各个UI页面，UIPage用于创建一个UI页面。
    /// </summary>

    private void Start()
    {
    }


    private void OnDestory()
    {
        Debug.Log("uiPageManager destory");
        PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "ShowRankInfo");
    }

    /// <summary>
    /// Must be called before PushPage, whose Show call indexes Count - 2, and before the waiting
    /// box methods, which parent their objects to rootPage.rootPanel.
    /// </summary>
    public void Initialize(IEnumerable<string> pages, UIPanel rootPanel)
    {
        rootPage = new GameObject("_ROOT_").AddComponent<RootPage>();
        rootPage.rootPanel = rootPanel;
        pageStack.Add(rootPage);
    }

    /// <summary>
    /// The page is added before CheckBundleDownloadStatus, so GetTopPage there returns this page;
    /// Show receives the previous top. Pushing a name already on the stack adds the same cached
    /// instance a second time.
    /// </summary>
    public UIPage PushPage(string pageName)
    {
        UIPage page = GetPage(pageName);

        pageStack.Add(page);
        CheckBundleDownloadStatus(page.Name);
        page.Show(pageStack[pageStack.Count - 2]);
        page.PagePanel.gameObject.transform.localPosition = new Vector3(0, 0, -50);

        return page;
    }

    /// <summary>
    /// Both helpers return false on an empty stack; Update uses them to keep Escape from popping
    /// these pages.
    /// </summary>
    private bool _IsOnTalkListPage()
    {
        if (pageStack.Count == 0)
            return false;
        UIPage page = pageStack[pageStack.Count - 1];
        return page.Name == "TalkListPage";
    }

    /// <summary>
    /// True only when the top page is the idol select page and the player has no idol talk entries.
    /// </summary>
    private bool _IsFirstTimeOnIdolSelcetPage()
    {
        if (pageStack.Count == 0)
            return false;
        UIPage page = pageStack[pageStack.Count - 1];
        if (page.Name != "IdolselectPage")
            return false;
        return (GameApp.Instance.SelfData.GetIdolTalk.Count == 0);
    }

    /// <summary>
    /// Pass null to stop routing Escape to a handler; the buy windows and the web page set this and
    /// clear it.
    /// </summary>
    public void SetBackFunction(GameObject backGO, string stringName)
    {
        BackGameObject = backGO;
        BackFunction = stringName;
    }

    /// <summary>
    /// Escape acts at most once per second: UpdateCount counts down each frame, and each handled
    /// path that should not repeat sets it back to 1.
    /// </summary>
    private void Update()
    {
        UpdateCount -= Time.deltaTime;

        // GetKey is true on every frame the key is held, so the debounce keeps one press from
        // acting many times.
        if (UpdateCount < 0 && Input.GetKey(KeyCode.Escape))
        {
            GameAudioManager.PlaySound("Sound/SE/Return");
            // A true result from HideSideBar consumes the press; this check is skipped while the
            // back function is "OnAboutInfoBoxClose".
            if (BackFunction != "OnAboutInfoBoxClose" && mainPage != null && mainPage.HideSideBar())
            {
                UpdateCount = 1;
                return;
            }

            // While the per-account NewPlayerSteps value is below 18, or a talk or favor tutorial
            // is active, Escape goes no further; these returns leave UpdateCount unchanged, so the
            // check repeats each frame while Escape is held.
            if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "NewPlayerSteps"))
            {
                if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "NewPlayerSteps") < 18)
                {
                    OpenCloseMsgBox = true;
                    return;
                }

                Debug.Log("TeachScript.teachScript.useTalkTeach:" + TeachScript.teachScript.useTalkTeach);
                Debug.Log("TeachScript.teachScript.useFavorTeach:" + TeachScript.teachScript.useFavorTeach);
                if (TeachScript.teachScript.useTalkTeach)
                {
                    return;
                }
                else if (TeachScript.teachScript.useFavorTeach)
                {
                    return;
                }
            }

            if (m_EnableBackFunction)
            {
                if (BackGameObject != null)
                {
                    BackGameObject.SendMessage(BackFunction, SendMessageOptions.DontRequireReceiver);
                    UpdateCount = 1;
                    return;
                }
            }
            else
            {
                UpdateCount = 1;
                return;
            }

            // Count > 3 means at least three pages above the root; with fewer, or on the talk
            // list, a first-visit idol select page or the login page, Escape goes to the quit
            // dialog instead.
            if (pageStack.Count > 3 && !_IsOnTalkListPage() && !_IsFirstTimeOnIdolSelcetPage() && !IsLoginPage)
            {
                OpenCloseMsgBox = false;
                GameAudioManager.PlaySound("Sound/SE/Return");

                // A PopPageEventHandler on the top page replaces default popping; without one, the
                // page plays its leave animation and PopPage runs after 0.3 s, matching the leave
                // clip delay.
                PopPageEventHandler eventHandler = pageStack[pageStack.Count - 1].gameObject.GetComponent<PopPageEventHandler>();
                if (eventHandler != null)
                {
                    eventHandler.m_OnPopPageEvent.Invoke();
                }
                else
                {
                    GetTopPage().PlayLeaveAnimation();
                    Invoke("PopPage", .3f);
                }
            }
            else
            {
                if (OpenCloseMsgBox && uiMessageBox != null)
                    uiMessageBox.SendMessage("OnCancel");
                else
                {

                    string strMsg = CommonData.Instance.offlineContentTable.FindString(24);
                    string strOk = CommonData.Instance.offlineContentTable.FindString(4);
                    string strCancel = CommonData.Instance.offlineContentTable.FindString(5);
                    OpenCloseMsgBox = true;
                    // On the Unity platform with that one channel name, the channel's own exit is
                    // used instead of the dialog; the dialog's answer arrives in CloseGame on this
                    // object.
                    if (GameApp.Instance.Platform == PlatformKind.Unity && UnityMediator.Instance.ChannelName == "QIHOO360")
                    {
                        UnityMediator.Instance.Exit();
                    }
                    else
                    {
                        uiMessageBox = CUIManager.Instance.UIDialog(null, strMsg, strOk, strCancel, this.gameObject, "CloseGame", true);
                    }
                }
            }

            UpdateCount = 1;
        }

        /*告白禮物輸入框檢查字串時間刷新*/
        GiftCountDownCountroller += Time.deltaTime;
    }

    /// <summary>
    /// m_id 1 clears ShowRankInfo, runs DoWhenApplicationQuit and quits; any other id clears
    /// OpenCloseMsgBox so the next Escape opens a fresh dialog.
    /// </summary>
    private void CloseGame(ResultPacket packet)
    {

        if (packet.m_id == 1)
        {
            print("game closed");
            PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "ShowRankInfo");
            Main.Instance.DoWhenApplicationQuit();
            Application.Quit();
        }
        else
            OpenCloseMsgBox = false;
    }

    /// <summary>
    /// Throws when only the root is left. After removing the top, the new top is shown again with
    /// its lower neighbour and returned; if only the root remains, the download cache is released
    /// and null is returned.
    /// </summary>
    public UIPage PopPage()
    {
        if (pageStack.Count <= 1)
            throw new System.InvalidOperationException("Page stack empty.");

        pageStack[pageStack.Count - 1].ClosePage();
        pageStack.RemoveAt(pageStack.Count - 1);

        if (pageStack.Count > 1)
        {
            CheckBundleDownloadStatus(pageStack[pageStack.Count - 1].Name);
            pageStack[pageStack.Count - 1].Show(pageStack[pageStack.Count - 2]);
            return pageStack[pageStack.Count - 1];
        }
        else
        {
            DownLoadManager.Instance.releaseDic();
            return null;
        }
    }

    /// <summary>
    /// Keeps to + 2 entries: for example to = 1 leaves the root and two pages and shows the second.
    /// The final Show indexes Count - 2, so to = -1 would leave only the root and fail there; the
    /// download cache is released every time.
    /// </summary>
    public void PopPagesTo(int to)
    {
        while (pageStack.Count > to + 1 + 1)
        {
            pageStack[pageStack.Count - 1].ClosePage();
            pageStack.RemoveAt(pageStack.Count - 1);
        }

        CheckBundleDownloadStatus(pageStack[pageStack.Count - 1].Name);
        pageStack[pageStack.Count - 1].Show(pageStack[pageStack.Count - 2]);

        DownLoadManager.Instance.releaseDic();
    }

    /// <summary>
    /// Pops until the top page's Name equals name, then shows that page again; the named page
    /// itself stays on the stack.
    /// </summary>
    public void PopPagesTo(string name)
    {
        while (pageStack[pageStack.Count - 1].Name != name)
        {
            pageStack[pageStack.Count - 1].ClosePage();
            pageStack.RemoveAt(pageStack.Count - 1);
        }

        CheckBundleDownloadStatus(pageStack[pageStack.Count - 1].Name);
        pageStack[pageStack.Count - 1].Show(pageStack[pageStack.Count - 2]);

        DownLoadManager.Instance.releaseDic();
    }

    /// <summary>
    /// Unlike GetTopPage, returns the root page when nothing else is pushed, and null only on an
    /// empty stack.
    /// </summary>
    public UIPage Peek()
    {
        if (pageStack.Count == 0)
            return null;

        return pageStack[pageStack.Count - 1];
    }

    /// <summary>
    /// A first request instantiates the prefab at uiPath + name and calls Initialize(this) once;
    /// the prefab's root must carry a UIPage component.
    /// </summary>
    public UIPage GetPage(string name)
    {
        if (pageMap.ContainsKey(name))
        {
            return pageMap[name];
        }

        pageMap.Add(name, (UnityEngine.Object.Instantiate(Resources.Load(uiPath + name)) as GameObject).GetComponent<UIPage>());
        pageMap[name].Initialize(this);

        return pageMap[name];
    }

    /// <summary>
    /// Throws when only the root is on the stack, so the root itself is never returned here.
    /// </summary>
    public UIPage GetTopPage()
    {
        if (pageStack.Count <= 1)
            throw new System.InvalidOperationException("Page stack empty.");

        return pageStack[pageStack.Count - 1];
    }

    /// <summary>
    /// SelectIdolID is left unchanged.
    /// </summary>
    public void SetActivityInfo(int activityID, int voteID, DateTime sTime, DateTime eTime, bool isWholeDay)
    {
        m_ActivityInfo.ActivityID = activityID;
        m_ActivityInfo.VoteID = voteID;
        m_ActivityInfo.ActivityStartTime = sTime;
        m_ActivityInfo.ActivityEndTime = eTime;
        m_ActivityInfo.IsWholeDay = isWholeDay;
    }

    /// <summary>
    /// Both dialogs use table entries 1209 and 26 for their buttons; confirming opens the matching
    /// buy window.
    /// </summary>
    public void ShowSilverNotEnough()
    {
        CUIManager.Instance.UIDialog(GUI2Panel.transform, "金币不足!请购买!",
                                     CommonData.Instance.uiContentTable.Data[1209].m_Content,
                                     CommonData.Instance.uiContentTable.Data[26].m_Content,
                                     ShowBuySilverPage);
    }


    public void ShowGoldNotEnough()
    {
        CUIManager.Instance.UIDialog(GUI2Panel.transform,
                                     CommonData.Instance.uiContentTable.FindString(1320),
                                     CommonData.Instance.uiContentTable.Data[1209].m_Content,
                                     CommonData.Instance.uiContentTable.Data[26].m_Content,
                                     ShowBuyGoldPage);
    }

    /// <summary>
    /// Instantiates the silver purchase window under GUI2Panel at z -650 and routes Escape and its
    /// close callback to CloseBuySWin; from it the gold window can be opened through
    /// ShowBuyGoldPage. Each call creates a new instance and overwrites BuySilverSubWin.
    /// </summary>
    public void ShowBuySilverPage()
    {
        GameObject BuyGoldPage = Resources.Load("UI/Prefabs/BankBuyMoneySubWindow") as GameObject;
        BuySilverSubWin = NGUITools.AddChild(GUI2Panel, BuyGoldPage);
        BankBuyMoneySubWindow buyScript = BuySilverSubWin.GetComponent<BankBuyMoneySubWindow>();
        if (buyScript != null)
        {
            buyScript.SetUp(this);
            buyScript.m_OnClose = CloseBuySWin;
            SetBackFunction(gameObject, "CloseBuySWin");

            buyScript.m_OnOpenBankBuyStoneSubWindow = ShowBuyGoldPage;
            buyScript.transform.localPosition = new Vector3(0, 0, -650);
            buyScript.transform.localRotation = new Quaternion(0, 0, 0, 1);
            buyScript.transform.localScale = Vector3.one;
        }
    }

    public void ShowBuyGoldPage()
    {
        GameObject BuyGoldPage = Resources.Load("UI/Prefabs/BankBuyStoneSubWindow") as GameObject;
        BuyGoldSubWin = NGUITools.AddChild(GUI2Panel, BuyGoldPage);
        BankBuyStoneSubWindow buyScript = BuyGoldSubWin.GetComponent<BankBuyStoneSubWindow>();
        if (buyScript != null)
        {
            buyScript.SetUp(this);
            buyScript.m_OnClose = CloseBuyGWin;
            SetBackFunction(gameObject, "CloseBuyGWin");
            buyScript.transform.localPosition = new Vector3(0, 0, -650);
            buyScript.transform.localRotation = new Quaternion(0, 0, 0, 1);
            buyScript.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Clears the Escape target before destroying, so a later Escape falls back to the normal page
    /// handling.
    /// </summary>
    private void CloseBuyGWin()
    {
        SetBackFunction(null, string.Empty);
        DestroyImmediate(BuyGoldSubWin);
    }

    private void CloseBuySWin()
    {
        SetBackFunction(null, string.Empty);
        DestroyImmediate(BuySilverSubWin);
    }

    /// <summary>
    /// Converts the screen size to UI units through the root's activeHeight: activeHeight 540 on a
    /// 1920x1080 screen gives a ratio of 0.5 and a size of 960x540, with Ceil rounding fractional
    /// results up.
    /// </summary>
    public Vector2 GetGameScreenSize()
    {
        UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(GUI2Panel);
        float Ratio = (float)uiRoot.activeHeight / (float)Screen.height;
        Vector2 ScreenSize = new Vector2();
        ScreenSize.x = Mathf.Ceil(Screen.width * Ratio);
        ScreenSize.y = Mathf.Ceil(Screen.height * Ratio);
        return ScreenSize;
    }

    /// <summary>
    /// Only one waiting box exists at a time, at z -1200 under the root panel; a call while it is
    /// shown still starts another timeout. This variant waits 80 s, ShowWaitingBox 30 s.
    /// </summary>
    public void ShowLongWaitingBox()
    {
        if (uiWaitingBox == null)
        {
            uiWaitingBox = WaitingBox.UIWaiting(rootPage.rootPanel.gameObject);
            uiWaitingBox.GetComponent<WaitingBox>().Title.text = string.Empty;
            uiWaitingBox.GetComponent<WaitingBox>().Info.text = CommonData.Instance.offlineContentTable.FindString(2);
            uiWaitingBox.transform.localPosition = new Vector3(0, 0, -1200);
        }

        // Started by name so CloseWaitingBox can stop every running FailConnect through
        // StopCoroutine("FailConnect").
        StartCoroutine("FailConnect", 80);
    }

    public void ShowWaitingBox()
    {
        if (uiWaitingBox == null)
        {
            uiWaitingBox = WaitingBox.UIWaiting(rootPage.rootPanel.gameObject);
            uiWaitingBox.GetComponent<WaitingBox>().Title.text = string.Empty;
            uiWaitingBox.GetComponent<WaitingBox>().Info.text = CommonData.Instance.offlineContentTable.FindString(2);
            uiWaitingBox.transform.localPosition = new Vector3(0, 0, -1200);
        }

        StartCoroutine("FailConnect", 30);
    }

    /// <summary>
    /// On timeout removes the box and shows a message whose callback, callWhenFailConnect, runs
    /// OnDealWithFailConnect; the delegate survives because CloseWaitingBoxWhenFail, unlike
    /// CloseWaitingBox, does not clear it.
    /// </summary>
    IEnumerator FailConnect(int waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        CloseWaitingBoxWhenFail();
        GameObject msgbox = CUIManager.Instance.UIMessage(rootPage.rootPanel.gameObject.transform, CommonData.Instance.offlineContentTable.FindString(3), base.gameObject, "callWhenFailConnect").gameObject;
        msgbox.transform.localPosition = new Vector3(0, 0, -1200);
    }

    void callWhenFailConnect()
    {
        if (OnDealWithFailConnect != null)
            OnDealWithFailConnect();
    }

    /// <summary>
    /// Does nothing if a box is already shown; otherwise Delay shows one after time seconds, with
    /// the 30 s timeout.
    /// </summary>
    public void DelayShowWaitingBox(float time)
    {
        if (uiWaitingBox == null)
            StartCoroutine("Delay", time);
    }


    /// <summary>
    /// Uses the given text and a 15 s Invoke-based timeout, failConnect2, in place of the
    /// coroutine; no z position is set.
    /// </summary>
    public void ShowWaitingBox(string s)
    {
        if (uiWaitingBox == null)
        {
            uiWaitingBox = WaitingBox.UIWaiting(rootPage.rootPanel.gameObject);
            uiWaitingBox.GetComponent<WaitingBox>().Title.text = string.Empty;
            uiWaitingBox.GetComponent<WaitingBox>().Info.text = s;
        }

        Invoke("failConnect2", 15);
    }

    /// <summary>
    /// Stops every pending timeout and delayed show and clears OnDealWithFailConnect, so a failure
    /// handler must be assigned again for each wait.
    /// </summary>
    public void CloseWaitingBox()
    {
        StopCoroutine("Delay");
        StopCoroutine("FailConnect");
        CancelInvoke("failConnect2");
        OnDealWithFailConnect = null;
        if (uiWaitingBox != null)
            DestroyImmediate(uiWaitingBox);
        uiWaitingBox = null;
    }

    /// <summary>
    /// Used by the timeout path; it leaves FailConnect timeouts and OnDealWithFailConnect
    /// untouched.
    /// </summary>
    public void CloseWaitingBoxWhenFail()
    {
        StopCoroutine("Delay");
        if (uiWaitingBox != null)
            DestroyImmediate(uiWaitingBox);
        uiWaitingBox = null;
    }

    public void BackToMenuPageFunc()
    {
        if (OnBackToMenuPage != null)
            OnBackToMenuPage();
    }

    IEnumerator failConnect(float time)
    {
        yield return new WaitForSeconds(time);
        if (uiWaitingBox != null)
        {
            CloseWaitingBox();
            CUIManager.Instance.UIMessage(rootPage.rootPanel.gameObject.transform, CommonData.Instance.offlineContentTable.FindString(3), null, string.Empty);
        }
    }

    /// <summary>
    /// Acts only if the box is still shown; CloseWaitingBox cancels this Invoke when the wait ends
    /// normally.
    /// </summary>
    void failConnect2()
    {
        if (uiWaitingBox != null)
        {
            CloseWaitingBox();
            CUIManager.Instance.UIMessage(rootPage.rootPanel.gameObject.transform, CommonData.Instance.offlineContentTable.FindString(3), null, string.Empty);
        }
    }

    /// <summary>
    /// 顯示登入失敗後的提示框
    /// </summary>
    public void ShowLoginFailMsgBox(Action loginFN, Action loginResetFN)
    {
        // Closes any waiting box and opens the same kind of quit dialog as Escape, answered by
        // CloseGame.
        CloseWaitingBox();

        string strTip = "Label";
        string strOk = "yes";
        string strCancel = "no";

        OpenCloseMsgBox = true;
        CUIManager.Instance.UIDialog(null, strTip, strOk, strCancel, this.gameObject, "CloseGame", true);
    }

    /// <summary>
    /// Returns true at the first ID in boysDataTable for which the player has idol call data; if
    /// none has any, including an empty table, shows a message and returns false.
    /// </summary>
    public bool CanGetIdolCall()
    {
        foreach (int d in CommonData.Instance.boysDataTable.Data.Keys)
        {
            IdolCallData data = GameApp.Instance.SelfData.GetIdolCallDataByID(d);

            if (data != null)
            {
                return true;
            }
        }

        CUIManager.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6693), CommonData.Instance.uiContentTable.FindString(6692), this.gameObject, string.Empty);
        return false;
    }

    IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);
        ShowWaitingBox();

    }

    #region DL complete check

    private string _DLCompletePageName = string.Empty;
    private string _CheckPointPageName = string.Empty;

    /// <summary>
    /// Only one check is pending at a time: the previous Invoke is cancelled, the page to check and
    /// the current top page are recorded, and GetPageDLComplete runs 15 s later. Throws through
    /// GetTopPage if only the root is on the stack.
    /// </summary>
    public void CheckBundleDownloadStatus(string pageName)
    {
        DownLoadManager.Instance.ClearPageDL();

        CancelInvoke("GetPageDLComplete");

        _DLCompletePageName = pageName;
        _CheckPointPageName = GetTopPage().Name;
        Invoke("GetPageDLComplete", 15);
    }

    public void CancelBundleDownloadStatus()
    {
        CancelInvoke("GetPageDLComplete");
    }

    /// <summary>
    /// Skipped if a different page is on top by then; otherwise shows the downloading tip when the
    /// page's downloads are incomplete, and clears both names.
    /// </summary>
    void GetPageDLComplete()
    {
        if (GetTopPage().Name != _CheckPointPageName)
            return;

        if (!DownLoadManager.Instance.GetPageDLComplete(_DLCompletePageName))
        {
            CUIManager.Instance.DownloadingTip();
        }

        _DLCompletePageName = string.Empty;
        _CheckPointPageName = string.Empty;
    }



    #endregion

    #region Atlas function
    /// <summary>
    /// Loads from Resources at "Picture/DefultTexture/" plus the name; the result is null when no
    /// UIAtlas exists there.
    /// </summary>
    public UIAtlas SetAtlasReference(string atlasName)
    {
        UIAtlas atlas = Resources.Load("Picture/DefultTexture/" + atlasName, typeof(UIAtlas)) as UIAtlas;
        return atlas;
    }

    /// <summary>
    /// Starts downloading the rank icon atlas image and registers its name in the PNG cache that
    /// SetGiftItemAtlas reads.
    /// </summary>
    public void PreLoadPic()
    {
        DownloadAgent.Instance.Download("F4_RankIconAtlas", null, null, WebAsync.DType.Png, "MainPage");
        DownLoadManager.Instance.addCatchPngDic("F4_RankIconAtlas");
    }

    /// <summary>
    /// Swaps in the downloaded PNG only when both the atlas and the cached texture exist; otherwise
    /// the atlas keeps its current texture.
    /// </summary>
    public void SetGiftItemAtlas()
    {
        UIAtlas atlasIcon = SetAtlasReference("F4_RankIconAtlas");
        Texture2D RankIconAtlas = null;
        DownLoadManager.Instance.PngDic.TryGetValue("F4_RankIconAtlas", out RankIconAtlas);
        if (RankIconAtlas != null && atlasIcon != null)
            atlasIcon.spriteMaterial.mainTexture = RankIconAtlas;
    }

    public void SetPredictionItemAtlas(List<string> AtlasName)
    {
        for (int i = 0; i < AtlasName.Count; i++)
        {
            UIAtlas atlas = SetAtlasReference(AtlasName[i]);
            Texture2D TempTex = null;
            DownLoadManager.Instance.PngDic.TryGetValue(AtlasName[i], out TempTex);
            if (TempTex != null && atlas != null)
                atlas.spriteMaterial.mainTexture = TempTex;
        }
    }

    /// <summary>
    /// Returns the first listed atlas whose sprite list holds a sprite of that name, or an empty
    /// string when none does or the list is empty.
    /// </summary>
    public string SearchAtlas(string spriteName, List<string> AtlasName)
    {
        for (int i = 0; i < AtlasName.Count; i++)
        {
            if (SetAtlasReference(AtlasName[i]) != null)
            {

                foreach (UIAtlas.Sprite UIsprite in SetAtlasReference(AtlasName[i]).spriteList)
                {
                    if (UIsprite.name == spriteName)
                        return AtlasName[i];
                }
            }
        }

        return string.Empty;
    }

    public bool IsSpriteInAtlas(UIAtlas atlas, string spriteName)
    {
        foreach (UIAtlas.Sprite UIsprite in atlas.spriteList)
        {
            if (UIsprite.name == spriteName)
                return true;
        }
        return false;
    }
    #endregion

    #region Anti-Addiction
    /// <summary>
    /// On the Unity platform this only acts for the same one channel name that
    /// SetAllAntiAddicitionQuery requires.
    /// </summary>
    public void StopAllAntiAddiction()
    {
        if (GameApp.Instance.Platform == PlatformKind.Unity && UnityMediator.Instance.ChannelName != "QIHOO360")
            return;
        StopCoroutine("SetAntiAddicitionQuery");
        StopCoroutine("SetAntiAddictionQueryRepeat");
    }

    /// <summary>
    /// time is seconds already elapsed; each reminder waits its threshold minus time and is skipped
    /// once passed. For example, time 4000 skips the 3600 one, then waits 6800, 8600, 10400, 12200
    /// and 14000 s. On Unity it also needs that channel and a nonzero UserANTIType.
    /// </summary>
    public void SetAllAntiAddicitionQuery(int time)
    {
        Debug.Log("SetAllAntiAddictionQuery.time = " + time.ToString());
        if (GameApp.Instance.Platform == PlatformKind.Unity)
        {
            if (UnityMediator.Instance.ChannelName != "QIHOO360") return;
            if (UnityMediator.Instance.UserANTIType == 0) return;
        }

        int TempTime = 0;
        TempTime = 3600 - time;
        if (TempTime > 0)
        {
            StartCoroutine("SetAntiAddicitionQuery", new Vector2(TempTime, 255));
        }

        TempTime = 10800 - time;
        if (TempTime > 0)
        {
            StartCoroutine("SetAntiAddicitionQuery", new Vector2(TempTime, 256));
        }

        TempTime = 12600 - time;
        if (TempTime > 0)
        {
            StartCoroutine("SetAntiAddicitionQuery", new Vector2(TempTime, 257));
        }

        TempTime = 14400 - time;
        if (TempTime > 0)
        {
            StartCoroutine("SetAntiAddicitionQuery", new Vector2(TempTime, 257));
        }

        TempTime = 16200 - time;
        if (TempTime > 0)
        {
            StartCoroutine("SetAntiAddicitionQuery", new Vector2(TempTime, 257));
        }

        TempTime = 18000 - time;
        if (TempTime > 0)
        {
            StartCoroutine("SetAntiAddicitionQuery", new Vector2(TempTime, 258));
        }

    }

    /// <summary>
    /// info.x is the wait in seconds and info.y the offline text ID; after the 258 message it
    /// starts a repeat that shows that message every 900 s until StopAllAntiAddiction stops it.
    /// </summary>
    IEnumerator SetAntiAddicitionQuery(Vector2 info)
    {
        yield return new WaitForSeconds(info.x);
        UnityMediator.Instance.ToastMessage(CommonData.Instance.offlineContentTable.FindString((int)info.y));
        if ((int)info.y == 258)
        {
            Debug.Log("playing more then 5hr...");
            StartCoroutine("SetAntiAddictionQueryRepeat", new Vector2(900, 258));
        }
    }

    IEnumerator SetAntiAddictionQueryRepeat(Vector2 info)
    {
        Debug.Log("SetAntiAddictionQueryRepeat");
        while (true)
        {
            yield return new WaitForSeconds(info.x);
            UnityMediator.Instance.ToastMessage(CommonData.Instance.offlineContentTable.FindString((int)info.y));
        }
    }


    #endregion

    /// <summary>
    /// An empty URL does nothing; otherwise opens the web view in a new RaffleView with its raffle
    /// button hidden, at z -650, and routes Escape to its OnBackClick.
    /// </summary>
    public void ShowWebPage(string URL)
    {
        if (URL != string.Empty)
        {
            GameAudioManager.PlaySound("Sound/SE/Click07");
            GameObject WebPage = Resources.Load("UI/Prefabs/RaffleView") as GameObject;
            raffleView = NGUITools.AddChild(GUI2Panel, WebPage).GetComponent<RaffleView>();
            raffleView.RaffleBtn.SetActive(false);
            raffleView.gameObject.transform.localPosition = new Vector3(0f, 0f, -650f);
            raffleView.OpenWebView(URL);
            SetBackFunction(raffleView.gameObject, "OnBackClick");
        }
    }

    /// <summary>
    /// Shows the connection-failure text from offline table ID 3 and returns false when
    /// AndroidCommonMethod.WebConnect reports no connection.
    /// </summary>
    public bool WebConnectState()
    {
        if (!AndroidCommonMethod.WebConnect())
        {
            GameObject msg = CUIManager.Instance.UIMessage(rootPage.rootPanel.gameObject.transform, CommonData.Instance.offlineContentTable.FindString(3), base.gameObject, string.Empty).gameObject;
            return false;
        }

        return true;

    }
}
