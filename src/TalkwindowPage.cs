/*
 * Runs the chat screen between the player and one idol: it builds the panel from a prefab,
 * connects the panel's delegates to its handlers, and loads the chat log through
 * TalkwindowControl. It builds answer, quick-reply and gift buttons from the data tables and
 * charges paid actions through server purchase requests whose single listener slot it resets
 * before each request. Idol replies are scheduled as coroutines tracked in InvokeList, and every
 * change is written back through SelfData. The calls must run in order: Initialize stores the
 * manager, Show builds the UI, and SetIdolId picks the idol and loads its log. Most methods read
 * the shared IdolData, IdolId, NowType, playerSelectAns, AnsText and statGiftId, and Hide destroys
 * the panel and resets them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GLib;

public class TalkwindowPage : UIPageManager.UIPage
{
    #region DownLoadRes
    /// <summary>
    /// Result handed back to the panel's PlayerEnterCheck delegate. OK lets the line be sent
    /// straight away. WaitingServer means a purchase request went out, and its callback (_HurryCost
    /// or _OptionCost) later calls the panel's AddTalkLine. GoldNotEnough and SilverNotEnough
    /// report a short balance.
    /// </summary>
    public enum PlayerEnterCheckType
    {
        OK,
        WaitingServer,
        GoldNotEnough,
        SilverNotEnough,
    };
    /// <summary>
    /// Picks which dialog ShowMessageBox builds. Each dialog passes a parameter string equal to the
    /// name of its reply handler below (StoryEnd, TalkFailSelect or NoEnergy), and each handler
    /// takes the dialog's ResultPacket.
    /// </summary>
    private enum EventTyp
    {
        NoNextChatID,
        TalkFailSelect,
        NoEnergy,
    }
    /// <summary>
    /// Success callback given to the download agent for each voice file in
    /// CheckIdolVoiceEndAtLoadLogDate. Its body is empty, so a finished download causes no action
    /// on this page.
    /// </summary>
    public void OK(string msg) { }
    /// <summary>
    /// Failure callback given to the same voice downloads. It is also empty, so a failed download
    /// is not reported or retried from here.
    /// </summary>
    public void Error(string msg) { }
    #endregion DownLoadRes

    #region Forward property declaration
    /// <summary>
    /// 控制聊天視窗的控制器
    /// </summary>
    private TalkwindowControl TWC;

    /// <summary>
    /// 頁面管理器實體
    /// </summary>
    public UIPageManager manager;
    /// <summary>
    /// 偶像詳細資料實體
    /// </summary>
    private IdolInfoPage idolInfoPage;
    /// <summary>
    /// AVG介面的頁面實體
    /// </summary>
    private MeetEventPage meetEventPage;

    /// <summary>
    /// 語音聊天的控制實體
    /// </summary>
    private TalkwindowVoice talkwindowVoice;

    /// <summary>
    /// 偶像聊天資料實體
    /// </summary>
    private Game.IdolTalkData IdolData;

    /// <summary>
    /// 新的訓息跳出MSG的實體(已經是沒再用了)
    /// </summary>
    private GameObject HeartTip;

    /// <summary>
    /// 這個介面的實體
    /// </summary>
    private GameObject panel;

    /// <summary>
    /// 這個介面的實體
    /// </summary>
    private GameObject TalkWindow;

    /// <summary>
    /// 聊天視窗戳記實體
    /// </summary>
    public GameObject Content;

    /// <summary>
    /// 播放聊天頁面動畫的動畫片段
    /// </summary>
    public AnimationClip[] TalkwindowPagePageAni;
    #endregion Forward property declaration

    #region property declaration

    /// <summary>
    /// 玩家選擇的回覆
    /// </summary>
    private int playerSelectAns = 0;

    /// <summary>
    /// 等待偶像回話的剩餘秒數
    /// </summary>
    private long TT;

    /// <summary>
    /// 聊天偶像ID
    /// </summary>
    public int IdolId;
    /// <summary>
    /// 等待體力計時器的變數
    /// </summary>
    private bool SnyServerStamin;

    /// <summary>
    /// 存放選項按鈕的實體
    /// </summary>
    private List<GameObject> AnsObj = new List<GameObject>();
    /// <summary>
    /// 存放禮物按鈕的實體
    /// </summary>
    private List<GameObject> GiftObj = new List<GameObject>();
    /// <summary>
    /// 正在等偶像送禮的ID
    /// </summary>
    public List<int> InvokeList = new List<int>();

    /// <summary>
    /// 要送出去的回話內容
    /// </summary>
    private string AnsText = string.Empty;

    /// <summary>
    /// 體力計時器(單次)
    /// </summary>
    private int StaminUpdateTime = 3600;

    /// <summary>
    /// 從伺服器定義的CHARACTERID轉成這邊定的ID(Gift的spriteNmae)
    /// </summary>
    private int[] Gift = new int[8] { 01, 02, 03, 04, 05, 06, 07, 0 };

    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_love_big;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_love_small;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_love_up_target;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_nolove03;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_nolove04;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_nolove05;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_lovelvup01;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_lovelvup02;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_lovelvup03;
    /// <summary>
    /// 表情系 Upper子圖片實體
    /// </summary>
    public GameObject F4_sfx_lovelvup04;
    /// <summary>
    /// 購買禮物訊息框實體
    /// </summary>
    public GameObject buyBox;
    /// <summary>
    /// 顯示禮物訊息框實體
    /// </summary>
    public GameObject showBox;
    /// <summary>
    /// 不夠喜好度教學實體
    /// </summary>
    private GameObject notFavorEnoughGo;
    /// <summary>
    /// 郵件的ID
    /// </summary>
    private int MailID;

    /// <summary>
    /// 訊息盒實體
    /// </summary>
    private CUIMessageBox MsgBox;

    /// <summary>
    /// 紀錄使用禮物的ID
    /// </summary>
    private int statGiftId;

    /// <summary>
    /// 設定主選單按鈕的委託
    /// </summary>
    public setMainBtn SetMainBtn;

    /// <summary>
    /// 紀錄使用禮物的量
    /// </summary>
    private int statamount;

    /// <summary>
    /// 目前回話的類型
    /// </summary>
    private PassType NowType;
    /// <summary>
    /// 每秒計時的剩餘時間
    /// </summary>
    private float OneSenece = 1f;

    /// <summary>
    /// 規定禮物的數量
    /// </summary>
    private int GiftCount = 8;

    /// <summary>
    /// 選中的ID
    /// </summary>
    private int SelectGiftId = -1;

    /// <summary>
    /// 快速回覆結構
    /// </summary>
    private  class QuickStruct
    {
  /// <summary>
        /// 是否要付費
        /// </summary>
        private bool m_Cost;
  /// <summary>
        /// 付費類型
        /// </summary>
        private int m_CostType = -1;
  /// <summary>
        /// 是否要付費的圖示
        /// </summary>
        private bool m_CostIcon;
  /// <summary>
        /// 訊息盒文字
        /// </summary>
        private string m_Text=string.Empty;
  /// <summary>
        /// 付費的量
        /// </summary>
        private int m_CostCount=-1;
  /// <summary>
        /// 建構元
        /// </summary>
        public QuickStruct() { }
  /// <summary>
        /// 讀取是否要付費
        /// </summary>
        public  bool GetCost{get{return m_Cost;} set{m_Cost=value;}}
  /// <summary>
        /// 讀取是否要付費的圖示
        /// </summary>
        public  bool GetCostIcon{get{return m_CostIcon;} set{m_CostIcon=value;}}
  /// <summary>
        /// 讀取付費類型
        /// </summary>
        public int GetCostType{get{return m_CostType;} set{m_CostType=value;}}
  /// <summary>
        /// 讀取訊息盒文字
        /// </summary>
        public  string GetText{get{return m_Text;} set{m_Text=value;}}
  /// <summary>
        /// 讀取付費的量
        /// </summary>
        public int GetCostCount{get{return m_CostCount;} set{m_CostCount=value;}}  
    }

    /// <summary>
    /// 付費類型
    /// </summary>
    private enum PassCostType
    {
        /// <summary>
        /// These values equal the plain currency codes compared as ints elsewhere: 1000 means gold
        /// and 2000 means silver, in PlayerEnterCheck, CheckPlayerHaveCost, CostTypeSprite and
        /// CostTypeColor. The second Cost overload sends the int value of this enum as "CostType".
        /// </summary>
        Gold = 1000,
        Silver = 2000,
    };
  /// <summary>
    /// 回話類型
    /// </summary>
    private enum PassType
    {
        /// <summary>
        /// 空值
        /// </summary>
        None,
        /// <summary>
        /// 話聊
        /// </summary>
        Talk,
        /// <summary>
        /// 送禮
        /// </summary>
        Gift,
        /// <summary>
        /// 等待
        /// </summary>
        Wait,

    };

    /// <summary>
    /// 設定主選單按鈕的委託型別
    /// </summary>
    /// <param name="b">啟動與否</param>
    public delegate void setMainBtn(bool b);
  #endregion

    #region Set Function
    /// <summary>
    /// 設置進入聊天視窗的偶像ID(呼叫層點擊偶像後透過設定值並進入聊天視窗)
    /// </summary>
    /// <param name="id">偶像ID</param>
    public void SetIdolId(int id)
    {
        // Must be set first, because the load paths, SetOfficialMod, the answer saves and the
        // reply coroutines all compare against or read IdolId.
        IdolId = id;
        // The key starts with the account id, so each account on the device keeps its own last
        // opened idol.
        UnityEngine.PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "TalkwindpageIdolID", IdolId); //日後作為判定紀錄用

        // IdolData is the shared record that nearly every other method reads. Replacing it here
        // moves the whole page onto the new idol.
        IdolData = Game.GameApp.Instance.SelfData.SelectIdol(id);
        // The official account's chat comes from the mail inbox rather than from talk events, so
        // it takes the inbox loading path.
        if (IdolData.GetId == Game.GameApp.Instance.SelfData.OfficialId)
        {
            LoadOfficialLogDate();
        }
        else if (IdolData.GetBestNewTalkEvent().GetEventType == 2 || IdolData.GetBestNewTalkEvent().GetEventType == 3)
        {
            // A player who is not new gets the waiting box closed at once. A new player only gets
            // it closed after tutorial step 20, so earlier tutorial steps keep the box up.
            if (!Game.GameApp.Instance.SelfData.IsNewPlayer)
            {
                manager.CloseWaitingBox();
            }
            else
            {
                if (TeachScript.teachScript.TeachID >= 20)
                {
                    manager.CloseWaitingBox();
                }
            }
            // When the newest event is type 2 or 3, the event page is opened right away instead of
            // loading the chat log. GoToEvent hides the content, and LoadLogDateAfterTransOut
            // rebuilds it when the event page closes.
            GoToEvent(IdolData.GetBestNewTalkEvent().GetChatId);
            SetMessageCount();
        }
        else
        {
            // A normal chat rebuilds the log, and then SetMessageCount refreshes the unread badge.
            LoadLogDate();
            SetMessageCount();
        }
    }
    #endregion Set Function

    /// <summary>
    /// 給RunAVG轉場白用的
    /// </summary>
    private void LoadLogDateAfterTransOut()
    {
        // Set in GoToEvent as the event page's close callback. FakeHiding destroyed the chat
        // content before that page was pushed, so the log has to be rebuilt here after the
        // transition effect starts.
        PlayTransOutSFX();
        LoadLogDate();
    }

    #region Unreferenced function
    #region READ function
    #region Read Official
    /// <summary>
    /// 讀取官方字串
    /// </summary>
    private void LoadOfficialLogDate()
    {
        // Asks the server for the inbox. LoadOfficialLogDateDone runs when the reply arrives and
        // builds the official chat from it.
        Game.GameApp.Instance.MsgHandler.GetPersonalInbox(LoadOfficialLogDateDone);
        // The waiting box is requested with a 0.5 s delay. LoadOfficialLogDateDone closes it when
        // no mail is unread; otherwise _ReadMail closes it.
        manager.DelayShowWaitingBox(0.5f);
        // On a failed connection the manager calls this method again, so the inbox request is
        // retried from the start.
        manager.OnDealWithFailConnect = LoadOfficialLogDate;
        
    }
    /// <summary>
    /// 讀取聊天資料完成
    /// </summary>
    /// <param name="Msg"></param>
    private void LoadOfficialLogDateDone(WebMsg Msg)
    {
        // The header and main menu are switched the same way as in LoadLogDate, and the back
        // button is pointed at BackBtn.
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.OldHeadingEnable(true);
        manager.mainPage.SetMainMenuEnble(false);

        manager.mainPage.OnBackBtnClick = BackBtn;
        manager.mainPage.SetTitleString(IdolData.GetName);
        panel.GetComponent<TalkwindowPagePanel>().Idolname.text = IdolData.GetName;
        // The controller is cleared before loading so that lines from a previous idol do not stay
        // in the window.
        TWC.clear();
        TWC.LoadOfficialLogDate(TalkWindow, IdolData.GetTalkEventList);
        // Scrolls to the newest official message after loading.
        TWC.OfficGotoDown();
        SetHeart();
        SetEnergy();
        // Hides the input, gift and heart controls, because the official chat only shows messages.
        SetOfficialMod();
        bool needToWait = false;

        // Sends a ReadMail request for every unread mail. OnReadMail is a single listener slot, so
        // each pass assigns the same _ReadMail handler, and each reply it receives refreshes the
        // badge and closes the box.
        foreach (KeyValuePair<int, Game.Mail> item in Game.GameApp.Instance.SelfData.Inbox)
        {
			if (!item.Value.IsReaded)
			{
				needToWait = true;
				Game.GameApp.Instance.MsgHandler.Listener.OnReadMail = _ReadMail;
				Game.GameApp.Instance.MsgHandler.ReadMail(item.Key);
			}
        }

        // When every mail was already read no request is pending, so the badge and the waiting box
        // are handled here instead.
        if (!needToWait)
        {
            SetMessageCount();
            manager.CloseWaitingBox();
        }
    }

	public void _ReadMail(WebMsg Msg)
	{
		// The cast only checks that the reply is a read-mail message. Nothing else is taken from
		// it.
		Game.ReadMailMsg temp = (Game.ReadMailMsg)Msg;

		SetMessageCount();
		manager.CloseWaitingBox();
	}
    #endregion
  
/// <summary>
    /// 取得體力的回呼函數
    /// </summary>
    /// <param name="Msg">取得體力的訊息</param>
    public void Getstamin(WebMsg Msg)
    {
        // Redraws the energy bar from SelfData. The message is only cast, and its contents are not
        // used.
        SetEnergy();
        Game.GetStaminaMsg temp = (Game.GetStaminaMsg)Msg;
        SetEnergy();
    }
    /// <summary>
    /// 下降體力的回呼函數
    /// </summary>
    /// <param name="Msg">下降體力的訊息</param>
    public void GetDecreaseStamina(WebMsg Msg)
    {
        // Set as the PassDecreaseStamina listener in SaveTalkEvent when the player picks the bad
        // answer.
        Game.DecreaseStamina temp = (Game.DecreaseStamina)Msg;
		SetEnergy();
		// TT is the number of seconds until the next stamina tick: (last update + 3600) minus now,
		// clamped to 0..3600. For example, with a last update at 1000 and now at 2800, TT = 1000 +
		// 3600 - 2800 = 1800, which Update shows as "30:0".
		TT = Mathf.Clamp((int)((Game.GameApp.Instance.SelfData.StaminaUpdateTime + StaminUpdateTime) - GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime)), 0, StaminUpdateTime);
    }


    /// <summary>
    /// 重新刷體力體力條的回呼函數
    /// </summary>
    /// <param name="Msg">刷體力的訊息</param>
    private void RefreshStamina(WebMsg Msg)
    {
		// Listener for UpdateStamin and OnApplicationPause. It closes the waiting box that those
		// paths may have opened.
		manager.CloseWaitingBox();


        //(目前體力)
        SetEnergy();
        // The countdown is recomputed from the stamina update time that the server reply has just
        // stored.
        TT = Mathf.Clamp((int)((Game.GameApp.Instance.SelfData.StaminaUpdateTime + StaminUpdateTime) - GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime)), 0, StaminUpdateTime);
        // Clearing the flag lets Update send another refresh once the next tick time passes.
        SnyServerStamin = false;
    }


    #region Read Idol
    /// <summary>
    /// 讀取聊天資料
    /// </summary>
    public void LoadLogDate()
    {
        // Restarts the idol's pending reply wait when its end time is still ahead and no wait for
        // it is queued.
        CheckIdoldelayEndAtLoadLogDate();
        // Starts the voice downloads and checks whether a timed voice line is due.
        CheckIdolVoiceEndAtLoadLogDate();
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.OldHeadingEnable(true);
        manager.mainPage.SetMainMenuEnble(false);
        
        manager.mainPage.OnBackBtnClick = BackBtn;
        manager.mainPage.SetTitleString(IdolData.GetName);
        // Clears the controller before reloading, so that lines from the previous load are not
        // duplicated.
        TWC.clear();
        TWC.LoadLogDate(TalkWindow, IdolData.GetTalkEventList);
        SetHeart();
        SetEnergy();
        // An empty player answer on the newest event means the player can still reply (None). A
        // stored answer means the page is waiting for the idol (Wait), which makes OnSelect offer
        // the quick-reply button instead of answers.
        if (IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty)
        {
            NowType = PassType.None;
        }
        else
        {
            NowType = PassType.Wait;
        }
        // The name label is taken from the boys data table by IdolId, not from IdolData.
        panel.GetComponent<TalkwindowPagePanel>().Idolname.text = CommonData.Instance.boysDataTable.Get_Name(IdolId);
		// Shows this idol's chat tutorial in the second GUI panel.
		TeachScript.teachScript.ShowTeachTalkWindow (manager.GUI2Panel,IdolId);

        // The waiting box is closed one second later by RunCloseWaitBox rather than at once.
        StartCoroutine(RunCloseWaitBox(1f));
    }

    /// <summary>
    /// 稍晚關閉載入畫面
    /// </summary>
    /// <param name="wt">等待時間</param>
    /// <returns></returns>
    IEnumerator RunCloseWaitBox(float wt)//為避免某些畫面跑版
    {
        // Keeps the waiting box up for wt seconds. After that the same new-player and
        // tutorial-step rule as SetIdolId decides whether it closes.
        yield return new WaitForSeconds(wt);
        if (!Game.GameApp.Instance.SelfData.IsNewPlayer)
        {
            manager.CloseWaitingBox();
        }
        else
        {
            if (TeachScript.teachScript.TeachID >= 20)
            {
                manager.CloseWaitingBox();
            }
        }
    }
    #endregion
    #endregion READ function

    #region Overwrite

    /// <summary>
    /// Only stores the manager. The UI itself is built later by Show.
    /// </summary>
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    /// <summary>
    /// 讀取聊天視窗的實體
    /// </summary>
    public override UIPanel PagePanel
    {
        get
        {
            // Reads the panel field, so it is valid only between Show and Hide. After Hide, panel
            // is null.
            return panel.transform.GetComponent<UIPanel>();
        }
    }

    /// <summary>
    /// 讀取聊天視窗的實體名稱
    /// </summary>
    public override string Name
    {
        get
        {
            // The string literal "TalkwindowPage" is also compared directly in AddTalkLine,
            // VoiceTimeStart, CheckMsgBeforeAddIdolLine and WaitIdolLine, so this name has to stay
            // equal to it.
            return "TalkwindowPage";
        }
    }


    /// <summary>
    /// 聊天視窗顯示
    /// </summary>
    /// <param name="p"></param>
    public override void Show(UIPageManager.UIPage p)
    {
        // Recomputes the stamina countdown before the UI exists, so Update shows a correct value
        // on its first frame.
        TT = Mathf.Clamp((int)((Game.GameApp.Instance.SelfData.StaminaUpdateTime + StaminUpdateTime) - GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime)), 0, StaminUpdateTime);
        if (panel != null)
        {
            // Destroys a panel left from an earlier Show, so calling Show twice does not stack two
            // panels.
            DestroyImmediate(panel);
        }
        // The new panel is made a child of the passed page's panel object.
        SetupUI(p.PagePanel.gameObject);
    }

    /// <summary>
    /// 聊天視窗隱藏(但是存在頁面中)
    /// </summary>
    public override void Hide()
    {
        // The tip object is destroyed first, when one exists, and then the panel.
        if (this.HeartTip != null) { DestroyImmediate(this.HeartTip); }
        DestroyImmediate(panel);
        // CleanUp clears the controller and resets the idol state that the callbacks check.
        CleanUp();
    }


    /// <summary>
    ///清空 聊天視窗的實體
    /// </summary>
    private void CleanUp()
    {
        TWC.clear();
        panel = null;
        Content = null;
        NowType = PassType.None;

        // IdolId becomes -1, so reply and voice callbacks that compare their idol id with IdolId
        // stop matching after the page is hidden.
        IdolId =- 1;
    }
    /// <summary>
    /// 假的聊天視窗隱藏
    /// </summary>
    private void FakeHiding()
    {
        // Used before another page is pushed on top (the event page or idol info). Only Content is
        // destroyed and the panel stays, so the page can rebuild the log when it returns.
        NowType = PassType.None;
        playerSelectAns = 0;

        // Resets the main page title to its default position before the next page takes over.
        manager.mainPage.SetTitleLocalPosition(Vector3.zero);
        DestroyImmediate(Content);
        CleanPart();
    }

    /// <summary>
    /// 部分實體的清除
    /// </summary>
    private void CleanPart()
    {
        // Drops the Content reference and clears the controller, but keeps panel and IdolId.
        Content = null;
        TWC.clear();
    }
    #endregion Overwrite
    void Start()
    {
        // Creates this account's FavorNotEnoughTeach flag as 0 the first time.
        // CheckWhenNextChatIsAVG reads it to show the favor tutorial once and then sets it to 1.
        if (!UnityEngine.PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID+"FavorNotEnoughTeach"))
        {
            UnityEngine.PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "FavorNotEnoughTeach", 0);
        }
    }

    /// <summary>
    /// 讓體力條從時間上升
    /// </summary>
    void Update()
    {
        // Does nothing unless the panel exists and this page is on top of the manager's stack.
        if (panel != null && manager.GetTopPage().Name == Name)
        {
            ShowOldMsgBtn();

            // At 3 or more stamina the label shows the stamina count. Below 3 it shows the
            // countdown to the next point. SetEnergy and _OnRecoverAllStamina use the same cap of
            // 3.
            if (Game.GameApp.Instance.SelfData.RawStamina >= 3)
            {
                panel.GetComponent<TalkwindowPagePanel>().NowTime.text = CommonData.Instance.uiContentTable.FindString(1202).Replace("%value", Game.GameApp.Instance.SelfData.RawStamina.ToString());
            }
            else
            {
                // Decreases TT by one each time a whole second has passed, as counted by
                // OneSenceCount.
                if (OneSenceCount())
                {
                    TT--;
                }
                if (TT >= 0)
                {
                    // Minutes and seconds are joined without zero padding, so 125 seconds shows as
                    // "2:5".
                    panel.GetComponent<TalkwindowPagePanel>().NowTime.text = CommonData.Instance.uiContentTable.FindString(1203).Replace("%value", TT / 60 + ":" + TT % 60);
                }
            }
            // Once the server-side tick time has passed, one refresh is sent. SnyServerStamin
            // blocks repeats until RefreshStamina clears it.
            if (Game.GameApp.Instance.SelfData.RawStamina < 3)
            {
                if ((Game.GameApp.Instance.SelfData.StaminaUpdateTime + StaminUpdateTime - GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime) <= 0) && SnyServerStamin == false)
                {
                    SnyServerStamin = true;
                    UpdateStamin();
                }
            }
        }
    }

    /// <summary>
    /// 每秒計算一次
    /// </summary>
    /// <returns></returns>
    public bool OneSenceCount()
    {
        // Subtracts each frame's time from the remaining second. When it reaches 0 it resets to
        // exactly 1 and reports true. With 0.4 s frames the value goes 1, 0.6, 0.2, -0.2, then
        // true, and the extra 0.2 s is dropped.
        OneSenece -= Time.deltaTime;
        if (OneSenece <= 0f)
        {
            OneSenece = 1f;
            return true;
        }
        return false;
    }

    #region Page set
    /// <summary>
    /// 重新更新體力
    /// </summary>
    private void UpdateStamin()
    {
        // The listener is set before the request is sent, so the reply reaches RefreshStamina.
        Game.GameApp.Instance.MsgHandler.Listener.OnRefreshStamina = RefreshStamina;
        Game.GameApp.Instance.MsgHandler.RefreshStamina();
        // A failed connection calls UpdateStamin again.
        manager.OnDealWithFailConnect = UpdateStamin;
    }

    /// <summary>
    /// 建立聊天視窗
    /// </summary>
    /// <param name="parent"></param>
    private void SetupUI(GameObject parent)
    {
        // Hides the main heading and main menu while the chat panel is shown.
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(false);
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkwindowPagePanel") as GameObject;
        // The panel prefab is added under the parent given by Show. Every later lookup of
        // TalkwindowPagePanel reads this instance.
        panel = NGUITools.AddChild(parent, go);
        // TalkwindowControl and TalkwindowVoice are taken from this page's own GameObject, so both
        // components must be attached next to this script.
        TWC = base.gameObject.GetComponent<TalkwindowControl>();
        talkwindowVoice = base.gameObject.GetComponent<TalkwindowVoice>();
        // A z of -100 places the panel in front of its parent.
        panel.transform.localPosition = new Vector3(0, 0, -100f);


        // Gives the controller the panel, then points each panel delegate at this page's handler
        // or at a controller method. From then on the panel calls back into this page for its
        // buttons.
        TWC.panel = panel.GetComponent<TalkwindowPagePanel>();
        panel.GetComponent<TalkwindowPagePanel>().AddTalkLine2 = AddTalkLine2;
        panel.GetComponent<TalkwindowPagePanel>().OnBackBtnClick = BackBtn;
        panel.GetComponent<TalkwindowPagePanel>().OnSelect = OnSelect;
        panel.GetComponent<TalkwindowPagePanel>().OnAns1 = OnAns1;
        panel.GetComponent<TalkwindowPagePanel>().OnAns2 = OnAns2;
        panel.GetComponent<TalkwindowPagePanel>().OnAns3 = OnAns3;
        panel.GetComponent<TalkwindowPagePanel>().GetGiftId = GetGiftId;
        panel.GetComponent<TalkwindowPagePanel>().OnGetItem = OnGetItem;
        panel.GetComponent<TalkwindowPagePanel>().OnGift = OnGift;
        panel.GetComponent<TalkwindowPagePanel>().PlayerEnterCheck = PlayerEnterCheck;
        panel.GetComponent<TalkwindowPagePanel>().UpdatePosition = TWC.UpdatePositionAfterCloset;
        panel.GetComponent<TalkwindowPagePanel>().BeforeOpenTalkAns = BeforeOpenTalkAns;
        panel.GetComponent<TalkwindowPagePanel>().GoToDown = TWC.GotoDown;
        panel.GetComponent<TalkwindowPagePanel>().GoToTop = TWC.GotoTop;
        panel.GetComponent<TalkwindowPagePanel>().IdolDelayLastEndTime = GetIdolDelayLastTimeEnd;
        panel.GetComponent<TalkwindowPagePanel>().backGround.GetComponent<Drag>().OnGetDragVec2 = OnGetDragVec2;
        panel.GetComponent<TalkwindowPagePanel>().ShowBuyGiftBox = CreatBuyGiftBox;
        panel.GetComponent<TalkwindowPagePanel>().GetAttachment = GetAttachment;
        panel.GetComponent<TalkwindowPagePanel>().CheckBeforeOpenInput = CheckBeforeOpenInput;
        panel.GetComponent<TalkwindowPagePanel>().HeartClick = ShowheartTip;
        panel.GetComponent<TalkwindowPagePanel>().OdlMsgBtn = TWC.ShowOdlMessage;


        // Content and the talk window come from the new panel. TWC.init needs TalkWindow, so these
        // assignments must come before it.
        Content = panel.GetComponent<TalkwindowPagePanel>().Content;
        TalkWindow = panel.GetComponent<TalkwindowPagePanel>().Talkwindow;

        TWC.init(TalkWindow);
        SetMessageCount();
        panel.GetComponent<TalkwindowPagePanel>().m_Animation.Play("move_center_R_in");
        // An empty close animation name means the manager plays no close animation for this page.
        this.m_PageCloseAnimationName = string.Empty;
        manager.mainPage.OnBackBtnClick = BackBtn;
        // The back function is registered by method name, so renaming BackBtn would break the back
        // button.
        manager.SetBackFunction(base.gameObject, "BackBtn");
    }

    /// <summary>
    /// 設置官方模式聊天視窗
    /// </summary>
    private void SetOfficialMod()
    {
        // Disables sending, gifts and the input background, and hides the heart group, so the
        // official chat can only be read.
        PlayerInput PI = panel.GetComponent<TalkwindowPagePanel>().PI;

        PI.EnterBtn.SetActive(false);
        PI.GiftIcon.SetActive(false);
        PI.InputBackGround.SetActive(false);

        panel.GetComponent<TalkwindowPagePanel>().Heart.transform.parent.gameObject.SetActive(false);
        panel.GetComponent<TalkwindowPagePanel>().InputBackGround.collider.enabled = false;
        panel.GetComponent<TalkwindowPagePanel>().GiftIcon.collider.enabled =false;
    }
    #endregion Page set

    /// <summary>
    /// 購買禮物的回呼函數
    /// </summary>
    /// <param name="type">選擇按鈕結果</param>
    private void BuyGiftReturn(int type)
    {
        // Handler for all three buy-box buttons. -1 closes the box and clears the selection, 1
        // buys one gift, and 2 buys a larger bundle. Other values do nothing.
        if (type == -1)
        {
            if (buyBox != null)
            {
                DestroyImmediate(buyBox);
            }
        
            // The show box is destroyed together with the buy box, and SelectGiftId returns to -1,
            // meaning no gift is chosen.
            DestroyImmediate(showBox);
            showBox = null;
            buyBox = null;
            SelectGiftId = -1;
        }
        else if (type==1)
        {
            // Checks the balance before sending the request. The charge is one unit price in gold
            // (1000) for an amount of 1.
            if (Game.GameApp.Instance.SelfData.GoldCoin >= CommonData.Instance.favorpicTable.Get_Cost(SelectGiftId))
            {
                Cost(Game.ProductType.ChatPic, CommonData.Instance.favorpicTable.Get_Cost(SelectGiftId), SelectGiftId, 1000, 1);
                if (buyBox != null)
                {
                    DestroyImmediate(buyBox);
                }
                buyBox = null;
                // The show box's "none" marker is hidden as soon as the request is sent. The real
                // count is refreshed later by _Cost through ResetGiftCount.
                showBox.GetComponent<ShowGift>().No.enabled = (false);
            }
            else
            {
                manager.ShowGoldNotEnough();
            }
          
        }
        else if (type == 2)
        {
            // The bundle costs four times the unit price and requests an amount of 5. For example,
            // a unit price of 30 charges 120 gold for 5 gifts.
            if (Game.GameApp.Instance.SelfData.GoldCoin >= CommonData.Instance.favorpicTable.Get_Cost(SelectGiftId)*4)
            {
                Cost(Game.ProductType.ChatPic, CommonData.Instance.favorpicTable.Get_Cost(SelectGiftId) * 4, SelectGiftId, 1000, 5);
                if (buyBox != null)
                {
                    DestroyImmediate(buyBox);
                }
                buyBox = null;
              showBox.GetComponent<ShowGift>().No.enabled= false;
            }
            else
            {
                manager.ShowGoldNotEnough();
            }

        }
    }

    /// <summary>
    /// 設置禮物量
    /// </summary>
    /// <param name="GiftId">禮物ID</param>
    /// <param name="Count">禮物量</param>
    public void SetPlayerGift(int GiftId, int Count)
    {
        // Maps gift ids 1 to 9 to the card keys kept in SelfData. Any other id adds nothing.
        if (GiftId == 1)
        {
            Game.GameApp.Instance.SelfData.AddCard("20", Count);
        }
        else if (GiftId == 2)
        {
            Game.GameApp.Instance.SelfData.AddCard("10", Count);
        }
        else if (GiftId == 3)
        {
            Game.GameApp.Instance.SelfData.AddCard("11", Count);
        }
        else if (GiftId == 4)
        {
            Game.GameApp.Instance.SelfData.AddCard("12", Count);
        }
        else if (GiftId == 5)
        {
            Game.GameApp.Instance.SelfData.AddCard("13", Count);
        }
        else if (GiftId == 6)
        {
            Game.GameApp.Instance.SelfData.AddCard("14", Count);
        }
        else if (GiftId == 7)
        {
            Game.GameApp.Instance.SelfData.AddCard("15", Count);
        }
        else if (GiftId == 8)
        {
            Game.GameApp.Instance.SelfData.AddCard("16", Count);
        }
        else if (GiftId == 9)
        {
            Game.GameApp.Instance.SelfData.AddCard("17", Count);
        }
    }

    /// <summary>
    /// 讀取玩家禮物量
    /// </summary>
    /// <param name="GiftId">禮物ID</param>
    /// <returns>禮物量</returns>
    int GetPlayerGift(int GiftId)
    {
        // Uses the same id-to-card-key mapping as SetPlayerGift. An unknown id returns 0, which
        // makes the gift buttons show their "none" icon and disables them.
        if (GiftId == 1)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("20");
        }
        else if (GiftId == 2)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("10");
        }
        else if (GiftId == 3)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("11");
        }
        else if (GiftId == 4)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("12");
        }
        else if (GiftId == 5)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("13");
        }
        else if (GiftId == 6)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("14");
        }
        else if (GiftId == 7)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("15");
        }
        else if (GiftId == 8)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("16");
        }
        else if (GiftId == 9)
        {
            return Game.GameApp.Instance.SelfData.GetCardAmount("17");
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// 取得延遲時間(從XML和偶像喜好度中計算)
    /// </summary>
    /// <param name="chatid"></param>
    /// <returns></returns>
    private float GetIdolDelayEndTime(int chatid)
    {
        // The reply delay is a random number of seconds between the table's minimum and maximum
        // for the newest event's chat. It is stored in IdolData.GetDelayEnd, and the time-zone
        // rules below may move it.
        IdolData.GetDelayEnd = ServerTime.Now.DateTime.AddSeconds(UnityEngine.Random.Range(CommonData.Instance.talkDataTable.Get_MinSec( IdolData.GetBestNewTalkEvent().GetChatId), CommonData.Instance.talkDataTable.Get_MaxSec(IdolData.GetBestNewTalkEvent().GetChatId)));

        // The time zone is read for the chatid argument as two hour strings, a start and an end.
        // When there is no time zone, the random delay stands.
        string[] temp = CommonData.Instance.talkDataTable.Get_TimeZone(chatid);
        if (temp != null)
        {
            DateTime start;
            DateTime end;
            // A start hour above the end hour means the window crosses midnight. For "22" and "6",
            // start is today at 22:00 and end is tomorrow at 06:00.
            if (int.Parse(temp[0]) > int.Parse(temp[1]))
            {
                // DateTime.Parse of a bare time such as "22:00" gives today's date at that time.
                start = DateTime.Parse(temp[0] + ":00");
                end = DateTime.Parse(ServerTime.Now.DateTime.AddDays(1).ToString("yyyy/MM/dd") + " " + temp[1] + ":00");
                
            }
            else
            {
                // A window that does not wrap, such as "9" to "18", runs from 09:00 to 18:00
                // today.
                start = DateTime.Parse(temp[0] + ":00");
                end = DateTime.Parse(temp[1] + ":00");
               
            }

            // A reply that would arrive before the window opens is moved to the window start.
            if (IdolData.GetDelayEnd < start)
            {
                //出現時段前回話
                IdolData.GetDelayEnd = start;
                IdolData.GetDelayEnd.AddHours(UnityEngine.Random.Range(int.Parse(temp[0]), int.Parse(temp[1])));
            }
            else if (IdolData.GetDelayEnd > end)
            {
                IdolData.GetDelayEnd = start.AddDays(1);
                IdolData.GetDelayEnd.AddHours(UnityEngine.Random.Range(int.Parse(temp[0]), int.Parse(temp[1])));
            }

        }

        // Returns the seconds from now until the stored end time. The value is zero or negative
        // when the reply is already due, and the callers then wait only 0.5 s.
        long LongEndTime = GUtTime.DateTimeToTimeStamp(IdolData.GetDelayEnd);
        long LongNowTime = GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);

        long passTime = (LongEndTime - LongNowTime);


        return passTime;
    }

    /// <summary>
    /// 送出紅外線需要檢查的事情
    /// </summary>
    /// <returns>紅外線類型</returns>
    private PlayerEnterCheckType PlayerEnterCheck()
    {
        // Cost and currency come from the selected answer button. playerSelectAns is 1-based, so
        // answer 1 reads AnsObj[0].
        int cost = 0;
        int coin = 0;
        if (AnsObj.Count > 0)
        {
            cost = AnsObj[playerSelectAns - 1].GetComponent<AnsItem>().CostCount;
            coin = AnsObj[playerSelectAns - 1].GetComponent<AnsItem>().costType;
        }
        // While waiting for the idol, the button is a gold quick reply. When the idol is already
        // on quick, no charge is sent, but WaitingServer is still returned.
        if (NowType == PassType.Wait)
        {
            if (Game.GameApp.Instance.SelfData.GoldCoin >= cost)
            {
                if (!IdolData.GetOnQuick)
                {
                    Cost(Game.ProductType.ChatHurry, cost, PassCostType.Gold);
                }
                return PlayerEnterCheckType.WaitingServer;
            }
            else
            {
                manager.ShowGoldNotEnough();
                return PlayerEnterCheckType.GoldNotEnough;
            }
        }
        else if (NowType == PassType.Talk)
        {
            // 1000 charges gold and 2000 charges silver. Either way the line is posted by
            // _OptionCost once the purchase succeeds.
            if (coin == 1000)
            {
                if (Game.GameApp.Instance.SelfData.GoldCoin >= cost)
                {
                    Cost(Game.ProductType.ChatOption, cost, PassCostType.Gold);
                    return PlayerEnterCheckType.WaitingServer;
                }
                else
                {
                    // When a buy box is open, the "not enough" popup and the answer reset are
                    // skipped, and only the result is reported.
                    if (buyBox == null)
                    {
                        manager.ShowGoldNotEnough();
                        panel.GetComponent<TalkwindowPagePanel>().resetSelectAns();
                    }
                    return PlayerEnterCheckType.GoldNotEnough;
                }
            }
            else if (coin == 2000)
            {
                if (Game.GameApp.Instance.SelfData.SilverCoin >= cost)
                {
                    Cost(Game.ProductType.ChatOption, cost, PassCostType.Silver);
                    return PlayerEnterCheckType.WaitingServer;
                }
                else
                {
                    if (buyBox == null)
                    {
                        manager.ShowSilverNotEnough();
                        panel.GetComponent<TalkwindowPagePanel>().resetSelectAns();
                    }
                    return PlayerEnterCheckType.SilverNotEnough;
                }
            }
            else if (coin == 3000)
            {
                // For a 3000 option, the idol's reply is pushed five hours ahead and the line is
                // sent without any charge.
                IdolData.GetDelayEnd = ServerTime.Now.DateTime.AddHours(5);
                return PlayerEnterCheckType.OK;
            }
            else
            {
                // An option with no cost, or with an unknown currency, goes through at once.
                return PlayerEnterCheckType.OK;
            }
        }
        else
        {
            return PlayerEnterCheckType.OK;
        }
    }

    /// <summary>
    /// 新增一則聊天資料(對話頁面)
    /// </summary>
    private void AddTalkLine(string[] ChatMsg, int Count)
    {
        // Only adds the line when this page is on top and its talk window still exists. Otherwise
        // the idol data is left unchanged here.
        if (manager.GetTopPage().Name == "TalkwindowPage" && TalkWindow != null)
        {
                GameAudioManager.PlaySound("Sound/SE/Talk01");

            // An idol line is added only while the newest event has no player answer.
            if (IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty)
            {
                GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Idol") as GameObject;
                GameObject talkobj = NGUITools.AddChild(TalkWindow, go);
                // Setting the delay end to DateTime.MinValue marks the idol's reply as delivered,
                // so every "delay end < now" test treats the idol as ready.
                IdolData.GetDelayEnd = DateTime.MinValue;
                talkobj.GetComponent<TalkLineObject>().time.text = ServerTime.Now.DateTime.ToString("HH:mm");
                talkobj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);
                // ChatMsg holds the pages of one message split on "<page>", and Count selects the
                // page shown in this line.
                talkobj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = ChatMsg[Count];
                talkobj.GetComponent<TalkLineObject>().ChatId = IdolData.GetBestNewTalkEvent().GetChatId;
                talkobj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;
                // The icon is registered with the download cache before the texture load that uses
                // it.
                DownLoadManager.Instance.addCatchPngDic(IdolData.GetIcon);

                AssetModel.Instance.LoadTexture(talkobj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>(), IdolData.GetIcon, WebAsync.DType.Png, this.Name,null);

               
                talkobj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel;
                talkobj.GetComponent<TalkLineObject>().Init();
                TWC.AddTalkLine(TalkWindow, talkobj);
            }
            // Marks the player's lines as read once the idol has spoken, and then clears NowType
            // so the player can reply.
            PlayerMsgread();
            NowType = PassType.None;

            // When the answer space is already open, it is refilled with the new chat's answers.
            CheckAfterIdolAddLine();
        }
    }


    /// <summary>
    /// 新增一則聊天資料(聊天清單頁面)
    /// </summary>
    private void AddTalkLine_IdolId(int idolid, int Count=-1)
    {
        if (TalkWindow != null)
        {

            GameAudioManager.PlaySound("Sound/SE/Talk01");

            // Resets any selected answer before the new line, so a choice is not carried over to
            // the next chat.
            CheckBeforeIdolAddLine();
            // The chat id is read from the idol given by idolid, while the event type checks below
            // read IdolData.
            int tempID = Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetBestNewTalkEvent().GetChatId;
            // Type 0, or type 1 without a player answer, is an ordinary idol message. A Count of
            // -1 or more is one page of it; otherwise the whole message goes into one line.
            if (IdolData.GetBestNewTalkEvent().GetEventType == 0 || (IdolData.GetBestNewTalkEvent().GetEventType == 1 && IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty))
            {
                if (Count > -1)
                {
                    string[] SSplit = { "<page>" };
                    string[] ChatMsg = CommonData.Instance.talkDataTable.Get_Massage(tempID).Split(SSplit, System.StringSplitOptions.RemoveEmptyEntries);

                    AddTalkLine(ChatMsg, Count);
                }
                else
                {
                    GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Idol") as GameObject;
                    GameObject talkobj = NGUITools.AddChild(TalkWindow, go);

                    SetTalkLine_Idol(talkobj,tempID);

                    talkobj.GetComponent<TalkLineObject>().Init();
                    talkobj.GetComponent<TalkLineObject>().ChatId = tempID;
                    talkobj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;
                    AssetModel.Instance.LoadTexture(talkobj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>(), IdolData.GetIcon, WebAsync.DType.Png, this.Name,null);

                    talkobj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel;
                    TWC.AddTalkLine(TalkWindow, talkobj);
                }
            }


            else if (IdolData.GetBestNewTalkEvent().GetEventType == 2 && IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty)
            {
                // An unanswered type 2 event adds an event entry. Tapping it calls GoToEvent, and
                // its text comes from the idol's AVG icon text id.
                GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Event") as GameObject;
                GameObject talkobj = NGUITools.AddChild(TalkWindow, go);
                talkobj.GetComponent<TalkLineObject>().ChatId = tempID;
                talkobj.GetComponent<TalkLineObject>().BackGround.GetComponent<Even_Item>().GoToEvent = GoToEvent;
                talkobj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(Game.GameApp.Instance.SelfData.SelectIdol(idolid).SelectAVGIconText());
                TWC.AddTalkLine(TalkWindow, talkobj);
            }
            PlayerMsgread();
            NowType = PassType.None;

            CheckAfterIdolAddLine();
            // Writes the idol's data, talk list and talk gifts through SelfData.
            SaveTalkEvent(idolid);
        }
    }
    /// <summary>
    /// 更新偶像訊息之前的檢查
    /// </summary>
    private void CheckBeforeIdolAddLine()
    {
        // Only resets the panel's selected answer while answer buttons exist.
        if (this.AnsObj.Count != 0)
        {
            panel.GetComponent<TalkwindowPagePanel>().resetSelectAns();
        }
    }

    /// <summary>
    /// 當偶像訊息更新檢查
    /// </summary>
    private void CheckAfterIdolAddLine()
    {
        // Only acts when the answer space is open in talk mode (type 1). It then switches to Talk
        // and rebuilds the answers for the current chat.
        if (panel.GetComponent<TalkwindowPagePanel>().GetAnsSpaceIsOpen)
        {
            if (panel.GetComponent<TalkwindowPagePanel>().GetNowType == 1)
            {
                NowType = PassType.Talk;
                SetAns(IdolData.GetBestNewTalkEvent().GetChatId);
            }
        }
    }
    /// <summary>
    /// 檢查玩家可換貨幣是否足夠
    /// </summary>
    /// <param name="Type">欲使用的貨幣</param>
    /// <param name="Count">欲使用的量</param>
    /// <returns>是否足夠</returns>
    private bool CheckPlayerHaveCost(int Type,int Count)
    {
        // 1000 checks gold and 2000 checks silver. Every other type, including 3000, is treated as
        // affordable. For example, type 2000 with a count of 50 and 40 silver returns false.
        if (Type == 1000)
        {
            if (Game.GameApp.Instance.SelfData.GoldCoin >= Count)
            {
                return true;
            }

            return false;
           
        }
        else if (Type == 2000)
        {
            if (Game.GameApp.Instance.SelfData.SilverCoin >= Count)
            {
                return true;
            }

            return false;
        }
        else
        {
            return true;//not fonund but return still true;
        }
    }

    /// <summary>
    /// 計算聲音時間
    /// </summary>
    private void CheckVoiceTime()
    {
        // Acts only when no voice timer is running for this idol and its voice time has passed.
        // "0" means the voice is due, so it is saved straight away.
        if (talkwindowVoice.CheckHasInCoroutine(IdolId) == false)
        {
            if (talkwindowVoice.CheckVoicePassTime(IdolId) == true)
            {
                string LastTimeSpan = talkwindowVoice.LastTime(IdolId);
                if (LastTimeSpan.CompareTo("0") == 0)
                {
                    IdolData.SaveTalk_Voice(IdolData.OutputTalkVoiceBuffer(), IdolId);
                }
                else
                {
                    // Any other value is parsed as a TimeSpan. For example, "00:01:30" becomes a
                    // 90 s wait.
                    object[] idolidandwaittime = { IdolId, (float)TimeSpan.Parse(LastTimeSpan).TotalSeconds };
                    // The coroutine is started by name with an object array holding the idol id
                    // and the wait in seconds, which is how VoiceTimeStart unpacks them.
                    StartCoroutine("VoiceTimeStart", idolidandwaittime);
                }
            }
        }
    }

    /// <summary>
    /// 聲音計時器
    /// </summary>
    /// <param name="idolidandwaittime">偶像ID與時間</param>
    /// <returns></returns>
    IEnumerator VoiceTimeStart(object[] idolidandwaittime)
    {
        // Marks a voice timer as running for this idol, so CheckVoiceTime does not start a second
        // one.
        talkwindowVoice.SetStartCotoutune((int)idolidandwaittime[0]);
        int Idolid = (int)idolidandwaittime[0];
        float time = (float)idolidandwaittime[1];
        yield return new WaitForSeconds(time);
        // After the wait, the voice line is added only when the timer is still registered, this
        // page is on top, and the same idol is open.
        if (talkwindowVoice.CheckHasInCoroutine((int)idolidandwaittime[0]) && manager.GetTopPage().Name == "TalkwindowPage" && (int)idolidandwaittime[0] == IdolId)
        {
            Add_TalkVoice((int)idolidandwaittime[0]);
        }
        else if (manager.GetTopPage().Name == "TalkListPage")
        {
            // When the talk list page is on top, the buffered voice is only saved to the idol's
            // data, without any UI line.
            Game.GameApp.Instance.SelfData.SelectIdol(Idolid).SaveTalk_Voice(Game.GameApp.Instance.SelfData.SelectIdol(Idolid).OutputTalkVoiceBuffer(), Idolid);
        }

        // Releases the idol's timer mark whatever branch ran.
        talkwindowVoice.StartCotoutuneDone((int)idolidandwaittime[0]);
    }
    /// <summary>
    /// 更新偶像訊息之前的移除前置資料(增減後台location版本)
    /// </summary>
    /// <param name="idolid">偶像ID</param>
    /// <param name="Count">訊息件數</param>
    private void CheckMsgBeforeAddIdolLine(int idolid, int Count=0)
    {
  
        
        // When the open chat belongs to this idol, its messages are marked read and the line is
        // drawn. On the talk list, only the badge and that list's entry are updated. On another
        // idol's chat, only the badge is refreshed.
        if (manager.GetTopPage().Name == "TalkwindowPage" && idolid == IdolId)
        {
            Game.GameApp.Instance.SelfData.SelectIdol(idolid).PlayerReadMsg();
            AddTalkLine_IdolId(idolid, Count);
        }
        else if (manager.GetTopPage().Name == "TalkListPage")
        {
            MainPage MP = manager.GetPage("MainPage") as MainPage;
            MP.SetMessageCount();
            manager.GetTopPage().gameObject.GetComponent<TalkListPage>().SetNewTalkMsg(idolid);
        }else if(manager.GetTopPage().Name == "TalkwindowPage"){
                 SetMessageCount();
        }

        // The quick flag is cleared once an idol line has been delivered, so the next quick reply
        // is charged again.
        if (Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetOnQuick)
        {
            Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetOnQuick = false;
        }
    }

    /// <summary>
    /// 當下一則對話是分歧時
    /// </summary>
    private void CheckWhenNextChatIsAVG()
    {
        // The next chat opens only when the heart level reaches its minimum favor and the reply
        // delay has passed. The event is then added and saved to the server.
        if (IdolData.GetHeartLv >= CommonData.Instance.talkDataTable.Get_MinFavor( IdolData.GetBestNewTalkEvent().GetNextChatId))
        {
            if (ServerTime.Now.DateTime >= IdolData.GetDelayEnd)
            {
                int temp;
                // The parsed answer is only written to a local variable.
                int.TryParse(IdolData.GetBestNewTalkEvent().GetPlayerAns, out temp);
                IdolData.AddTalkEvent(ServerTime.Now.DateTime, IdolData.GetBestNewTalkEvent().GetNextChatId, CommonData.Instance.talkDataTable.Get_Type(IdolData.GetBestNewTalkEvent().GetNextChatId));
                IdolData.SaveChatToServer(Game.IdolTalkData.SaveType.Idol);
            }
        }
        else
        {
            // When favor is too low, nothing is shown while a buy box is open. The favor tutorial
            // is shown the first time; after that a dialog offers a paid chapter retry.
            if (buyBox == null)
            {
                int i = UnityEngine.PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "FavorNotEnoughTeach", 0);
                if (i == 0)
                {
                    TeachScript.teachScript.ShowTeachFavorNotEnough(manager.GUI2Panel, IdolId, panel, this.gameObject);
                    UnityEngine.PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "FavorNotEnoughTeach", 1);
                }
                else
                {
                    ShowMessageBox(EventTyp.TalkFailSelect);
                }
           }
        }


    }

    /// <summary>
    /// 開啟輸入前的需要檢查
    /// </summary>
    /// <returns>體力是否大於1</returns>
    public bool CheckBeforeOpenInput()
    {
        // Input opens only with at least one stamina point. Otherwise the recharge dialog is shown
        // and false is returned.
        if (Game.GameApp.Instance.SelfData.RawStamina < 1)
        {
            ShowMessageBox(EventTyp.NoEnergy);
            return false;
        }
        return true;
    }


    /// <summary>
    /// 讀取聊天資料時檢查偶像的延遲時間
    /// </summary>
    public void CheckIdoldelayEndAtLoadLogDate()
    {
        // A wait is started only when the reply is still in the future and no wait for this idol
        // is queued.
        if (IdolData.GetDelayEnd > ServerTime.Now.DateTime && !InvokeList.Contains(IdolData.GetId))
        {
            long LongEndTime = GUtTime.DateTimeToTimeStamp(IdolData.GetDelayEnd);
            long LongNowTime = GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);

            // One second is added here and another when the coroutine starts. With 10 s remaining
            // the wait is 12 s: WaitIdolLine sleeps 9.5 s, marks messages read, then sleeps 2 s
            // more.
            double passTime = (LongEndTime - LongNowTime) + 1;
            StartCoroutine(WaitIdolLine((float)passTime + 1f, IdolData.GetId));

        }
    }
    /// <summary>
    /// 讀取聊天資料時檢查偶像的聲音
    /// </summary>
    public void CheckIdolVoiceEndAtLoadLogDate()
    {
        // Every audio file listed for this idol is requested, with the OK and Error callbacks.
        List<string> talk = CommonData.Instance.CallTable.Get_AudioList(IdolId);
        foreach (string s in talk)
        {
            manager.mainPage.DLManager.GetComponent<DownloadAgent>().Download(s, OK, Error, WebAsync.DType.Voice,"TalkwindowPage");
        }
        CheckVoiceTime();
    }

    /// <summary>
    /// 取得延遲秒數
    /// </summary>
    /// <returns>延遲秒數</returns>
    public float GetIdolDelayLastTimeEnd()
    {
        // Seconds left until the reply, plus one. It is negative once the reply time has passed,
        // and the panel reads it through its IdolDelayLastEndTime delegate.
        long LongEndTime = GUtTime.DateTimeToTimeStamp(IdolData.GetDelayEnd);
        long LongNowTime = GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);

        double passTime = (LongEndTime - LongNowTime) + 1;
        return (float)passTime;
    }
    /// <summary>
    /// 取得郵件的附件
    /// </summary>
    /// <param name="MailId">郵件ID</param>
    public void GetAttachment(int MailId)
    {
        // Only works on the official chat, and only for a mail whose attachment has not been
        // collected yet.
        if (IdolId == Game.GameApp.Instance.SelfData.OfficialId)
        {
            Game.Mail m_Mail = Game.GameApp.Instance.SelfData.Inbox[MailId];
            if (!m_Mail.AttachmentGot)
            {
                manager.DelayShowWaitingBox(0.5f);
                // MailID keeps the id, so REGetAttachment can retry the same mail after a failed
                // connection.
                MailID = MailId;
                Game.GameApp.Instance.MsgHandler.Listener.OnGetAttachment = AfterGetAttachment;
                Game.GameApp.Instance.MsgHandler.GetAttachment(MailId);
                manager.OnDealWithFailConnect = REGetAttachment;
            }
        }
    }

    private void REGetAttachment()
    {
        // Failure handler that sends the attachment request again for the remembered MailID.
        GetAttachment(MailID);
    }

    /// <summary>
    /// 取得附件後的處理
    /// </summary>
    /// <param name="MailId">郵件ID</param>
    private void AfterGetAttachment(int MailId)
    {
        // Clears the retry id, collects the attachment locally, and shows its name from the gift
        // list table.
        MailID = -1;
        Game.Mail m_Mail = Game.GameApp.Instance.SelfData.Inbox[MailId];
        m_Mail.GetMailAttachment();
        TWC.ShowGiftListBox(CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(m_Mail.m_Attachment.m_ID)));

        manager.CloseWaitingBox();
    }

    /// <summary>
    /// 取得附件後的回呼函數
    /// </summary>
    /// <param name="Msg">取得附件的結果</param>
    private void AfterGetAttachment(WebMsg Msg)
    {
        // Clears the retry id and collects the attachment of the mail named in the reply.
        MailID = -1;
        Game.GetAttachmentMsg tempMsg = (Game.GetAttachmentMsg)Msg;
        Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].GetMailAttachment();

        // Types 4 and 3 take their label from gift list entries 2 and 1; other types use the
        // attachment's own id. For example, type 3 with an amount of 50 shows entry 1's name
        // followed by " x 50".
        if (Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].m_Attachment.m_Type == 4)
        {
            TWC.ShowGiftListBox(CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(2)) + " x " + Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].m_Attachment.m_Amount);
        }
        else if (Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].m_Attachment.m_Type == 3)
        {
            TWC.ShowGiftListBox(CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(1)) + " x " + Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].m_Attachment.m_Amount);
        }
        else
        {
            TWC.ShowGiftListBox(CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].m_Attachment.m_ID)) + " x " + Game.GameApp.Instance.SelfData.Inbox[tempMsg.m_MailID].m_Attachment.m_Amount);
        }

        manager.CloseWaitingBox();
    }

    #region Add Line function
    /// <summary>
    /// 新增一則聊天資料(對話)
    /// </summary>
    private void AddTalkLine2()
    {
        // Called by the panel when the player's line is sent. It draws the line with AnsText and
        // marks the idol's messages as read.
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Player") as GameObject;
        GameObject talkobj = NGUITools.AddChild(TalkWindow, go);
        IdolData.PlayerReadMsg();
        SetTalkLine_Player(talkobj);

        talkobj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel;
        talkobj.GetComponent<TalkLineObject>().Init();
        TWC.AddTalkLine(TalkWindow, talkobj);
        // SavePlayerLineDate applies the answer or quick reply according to NowType, and then
        // leaves the page in Wait.
        SavePlayerLineDate();
        SaveTalkEvent(IdolId);
    }

    /// <summary>
    /// 新增一則聊天資料(送禮物) 聊天視窗
    /// </summary>
    /// <param name="SpriteName">禮物圖示</param>
    private void Add_TalkGift(string SpriteName)
    {
        // Draws the player's gift as a line, plays the like sound, and records the gift under the
        // current chat.
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Player") as GameObject;
        GameObject talkobj = NGUITools.AddChild(TalkWindow, go);
        GameAudioManager.PlaySound("Sound/SE/Like02");
        IdolData.PlayerReadMsg();
        SetTalkLine_Gift(talkobj, SpriteName);
        talkobj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;
        talkobj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel;
        talkobj.GetComponent<TalkLineObject>().Init();
        TWC.AddTalkLine(TalkWindow, talkobj);
        SaveTalkGift(SpriteName);
    }

    /// <summary>
    /// 新增一則聊天資料(送禮物) 聊天清單頁面
    /// </summary>
    /// <param name="SpriteName">禮物圖示</param>
    /// <param name="idolid">偶像ID</param>
    private void Add_TalkGift_idol(string SpriteName, int idolid)
    {
        // Draws a gift sent back by the idol as an idol-side line with that idol's icon. It is
        // recorded with the "IS" prefix and the talk list is saved.
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Idol") as GameObject;
        GameObject talkobj = NGUITools.AddChild(TalkWindow, go);
        GameAudioManager.PlaySound("Sound/SE/Like02");
        SetTalkLine_Gift_Idol(talkobj, SpriteName, idolid);
        talkobj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel;
        talkobj.GetComponent<TalkLineObject>().Init();
        TWC.AddTalkLine(TalkWindow, talkobj);
        SaveTalkGift_Idol(SpriteName, idolid);
        Game.GameApp.Instance.SelfData._setTalkList();
      
    }

    /// <summary>
    /// 新增一則聊天資料(送語音) 聊天視窗
    /// </summary>
    /// <param name="idolid">偶像ID</param>
    /// <param name="VoiceName">語音檔名(空字串時取偶像的語音暫存)</param>
    private void Add_TalkVoice(int idolid, string VoiceName = "")
    {
        // An empty VoiceName takes the idol's buffered voice. If that is empty too, no line is
        // filled in or saved.
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Voice") as GameObject;
        GameObject talkobj = NGUITools.AddChild(TalkWindow, go);
        GameAudioManager.PlaySound("Sound/SE/Like02");
        if (VoiceName == string.Empty)
        {
            VoiceName = Game.GameApp.Instance.SelfData.SelectIdol(idolid).OutputTalkVoiceBuffer();
        }
        if (VoiceName != string.Empty)
        {
            SetTalkLine_Voice(talkobj, idolid, VoiceName);
            talkobj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel;
            talkobj.GetComponent<TalkLineObject>().Init();
            TWC.AddTalkLine(TalkWindow, talkobj);
            // The voice is saved under the current chat of the idol, with idolid passed through.
            Game.GameApp.Instance.SelfData.SelectIdol(IdolId).SaveTalk_Voice(VoiceName, idolid);
        }
    }

    #endregion

    /// <summary>
    /// 延遲訊息之前的前置資料(新增新訊息)
    /// </summary>
    private void SavePlayerLineDate()
    {
        // In Talk mode with the reply delay past, the chosen answer is applied through
        // SaveTalkEvent.
        if (IdolData.GetDelayEnd < ServerTime.Now.DateTime && NowType==PassType.Talk)
        {
            SaveTalkEvent();
        }
        else if(NowType==PassType.Wait)
        {
            // In Wait mode, text matching one of the quick-reply strings starts quick mode once
            // per reply: the flag is set and every coroutine stops.
            if (CheckQuickString(AnsText))
            {
                if (!IdolData.GetOnQuick)
                {
                    if (!IdolData.GetOnQuick)
                    {
                        IdolData.GetOnQuick = true;
                        StopAllCoroutines();
                        // This idol's entry is dropped and the other queued idols are restarted,
                        // because StopAllCoroutines also stopped their waits.
                        InvokeList.Remove(IdolId);
                        ResetCoroutines();
                        // The delay end is set to now and the reply comes 0.5 s later. The quick
                        // reply is recorded by its text id.
                        IdolData.GetDelayEnd = ServerTime.Now.DateTime;
                        StartCoroutine(WaitIdolLine(0.5f, IdolId));
                        SaveTalkQuick(TexToUID(AnsText).ToString());
                    }
                }
            
            }
        }
        // Every path leaves the page in Wait, so the next press of the talk button offers the
        // quick-reply button.
        NowType = PassType.Wait;    
    }
    /// <summary>
    /// 檢查是否為快速訊息
    /// </summary>
    /// <param name="AnsText">快速訊息的文字</param>
    /// <returns>有無這個UID</returns>
    private bool CheckQuickString(string AnsText)
    {
        // True when the text equals one of the table strings 1252 to 1256, compared one by one.
        if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1252)) == 0)
        {
            return true;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1253)) == 0)
        {
            return true;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1254)) == 0)
        {
            return true;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1255)) == 0)
        {
            return true;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1256)) == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 快速訊息轉換成UID
    /// </summary>
    /// <param name="AnsText">快速訊息的文字</param>
    /// <returns>UID</returns>
    private int TexToUID(string AnsText)
    {
        // Returns the text id of the matching quick-reply string, or -1 when nothing matches,
        // using the same order as CheckQuickString.
        if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1252)) == 0)
        {
            return 1252;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1253)) == 0)
        {
            return 1253;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1254)) == 0)
        {
            return 1254;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1255)) == 0)
        {
            return 1255;
        }
        else if (string.Compare(AnsText, CommonData.Instance.uiContentTable.FindString(1256)) == 0)
        {
            return 1256;
        }
        return -1;
    }

    /// <summary>
    /// 取消正在排隊的偶像對話並重新排列
    /// </summary>
    private void ResetCoroutines()
    {
        // Copies and clears InvokeList, then starts a new wait for each idol. Each new
        // WaitIdolLine adds its idol back to the list.
        List<int> tempList = new List<int>();

        for (int i = 0; i < InvokeList.Count; i++)
        {
            tempList.Add(InvokeList[i]);
        }
        InvokeList.Clear();
        for (int i = 0; i < tempList.Count; i++)
        {
            DateTime tempIdolDelayTimeEnd = Game.GameApp.Instance.SelfData.SelectIdol(tempList[i]).GetDelayEnd;
            long LongEndTime = GUtTime.DateTimeToTimeStamp(tempIdolDelayTimeEnd);
            long LongNowTime = GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);

            // The wait is the seconds left plus one. An end 5 s away gives 6 s, and a reply
            // already due waits 0.5 s.
            double passTime = (LongEndTime - LongNowTime) + 1;

            if (passTime <= 0)
            {
                StartCoroutine(WaitIdolLine(0.5f, tempList[i]));
            }
            else
            {
                StartCoroutine(WaitIdolLine((float)passTime, tempList[i]));
            }
        }
        tempList.Clear();
    }

    /// <summary>
    /// 刷新禮物的欄位
    /// </summary>
    public void ResetGiftCount()
    {
        // Refreshes the open show box's count from the player's cards and shows its "none" marker
        // when the count is 0.
        if (showBox != null)
        {
            showBox.GetComponent<ShowGift>().Count = GetPlayerGift(showBox.GetComponent<ShowGift>().id);
        
          if(showBox.GetComponent<ShowGift>().Count>0)
            {
                showBox.GetComponent<ShowGift>().No.enabled = false;
            }
          else
          {
              showBox.GetComponent<ShowGift>().No.enabled = true;
          }
        }

        // Updates each gift button's stored count, its label and its "none" icon from the current
        // card amounts.
        if (GiftObj.Count > 0)
        {
            for (int i = 0; i < GiftObj.Count; i++)
            {
                GiftObj[i].GetComponent<TalkGiftItem>().GiftCount=GetPlayerGift(GiftObj[i].GetComponent<TalkGiftItem>().GiftId);
                GiftObj[i].GetComponent<TalkGiftItem>().SetCountText(GetPlayerGift(GiftObj[i].GetComponent<TalkGiftItem>().GiftId));
                if (GiftObj[i].GetComponent<TalkGiftItem>().GiftCount > 0)
                {
                    GiftObj[i].GetComponent<TalkGiftItem>().NoneIcon.SetActive(false);
                }
                else
                {
                   GiftObj[i].GetComponent<TalkGiftItem>().NoneIcon.SetActive(true);
                }            
            }
        }
    }
    #region 記錄相關
    /// <summary>
    /// 儲存聊天資料(回話)
    /// </summary>
    private void SaveTalkEvent()
    {
        // Stores the player's answer index and time on the newest event, then takes the favor gain
        // and next chat id from that answer's table columns.
        NowType = PassType.None;

        IdolData.GetBestNewTalkEvent().GetPlayerAns = playerSelectAns.ToString();
        IdolData.GetBestNewTalkEvent().GetPlayerAnsTime = ServerTime.Now.DateTime;

        
        // The level is recorded before the heart change, so a level-up can be detected afterwards.
        int NowHeartLV = IdolData.GetHeartLv;
        if (playerSelectAns == 1)
        {
            IdolData.HeartUP(CommonData.Instance.talkDataTable.Get_Favor01(IdolData.GetBestNewTalkEvent().GetChatId));
            IdolData.GetBestNewTalkEvent().GetNextChatId = CommonData.Instance.talkDataTable.Get_Continue01(IdolData.GetBestNewTalkEvent().GetChatId); 
        }
        else if (playerSelectAns == 2)
        {
            IdolData.HeartUP(CommonData.Instance.talkDataTable.Get_Favor02(IdolData.GetBestNewTalkEvent().GetChatId));
            IdolData.GetBestNewTalkEvent().GetNextChatId = CommonData.Instance.talkDataTable.Get_Continue02(IdolData.GetBestNewTalkEvent().GetChatId); 
        }
        else if (playerSelectAns == 3)
        {
            IdolData.HeartUP(CommonData.Instance.talkDataTable.Get_Favor03(IdolData.GetBestNewTalkEvent().GetChatId));
            IdolData.GetBestNewTalkEvent().GetNextChatId = CommonData.Instance.talkDataTable.Get_Continue03(IdolData.GetBestNewTalkEvent().GetChatId); 
        }

        // Picking the table's bad answer asks the server to lower stamina. A failed connection
        // goes back through BackBtn.
        if (CommonData.Instance.talkDataTable.Get_Bad(IdolData.GetBestNewTalkEvent().GetChatId) == playerSelectAns)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPassDecreaseStamina = GetDecreaseStamina;
            Game.GameApp.Instance.MsgHandler.PassDecreaseStamina();
            manager.OnDealWithFailConnect = BackBtn;
            // tempCount is the stamina after the loss. Below 3, the full-stamina notification
            // (6510) is cancelled and scheduled again for the time until stamina is full.
            int tempCount = Game.GameApp.Instance.SelfData.RawStamina - 1;
            if (tempCount < 3)
            {
				LocalNotificationController.Instance.Cancel(6510);
				int passtime = (int)Game.GameApp.Instance.SelfData.FullStaminaTime(tempCount);
				LocalNotificationController.Instance.Send(6510, CommonData.Instance.uiContentTable.FindString(6510), passtime);
				Debug.Log("pushtime" + passtime);
            }
            
            // The sad effect depends on what is left: 2 or more, exactly 1, or 0.
            if (tempCount >= 2)
            {
                Instantiate(F4_sfx_nolove03, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            else if (tempCount == 1)
            {
                Instantiate(F4_sfx_nolove04, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            else if (tempCount == 0)
            {
                Instantiate(F4_sfx_nolove05, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            GameAudioManager.PlaySound("Sound/SE/Lost");
        }
       else if (CommonData.Instance.talkDataTable.Get_Best(IdolData.GetBestNewTalkEvent().GetChatId) == playerSelectAns)
        {
            // The best answer shows the big love effect. Any other non-bad answer shows the small
            // one, and both also show the target effect.
            Instantiate(F4_sfx_love_big, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            Instantiate(F4_sfx_love_up_target, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            GameAudioManager.PlaySound("Sound/SE/Like");
        }else{
            Instantiate(F4_sfx_love_small, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            Instantiate(F4_sfx_love_up_target, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            GameAudioManager.PlaySound("Sound/SE/Like");
        }

        // The level-up effect is chosen by the old level, 1 to 4, and only when the level rose by
        // exactly one.
        if (IdolData.GetHeartLv - NowHeartLV == 1)//升級
        {
            if (NowHeartLV == 1)
            {
                Instantiate(F4_sfx_lovelvup01, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            if (NowHeartLV == 2)
            {
                Instantiate(F4_sfx_lovelvup02, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            if (NowHeartLV == 3)
            {
                Instantiate(F4_sfx_lovelvup03, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            if (NowHeartLV == 4)
            {
                Instantiate(F4_sfx_lovelvup04, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            }
            GameAudioManager.PlaySound("Sound/SE/LikeLevelUp");
        }
        SetEnergy();
        SetHeart();
        // Checks whether the new heart value unlocks chat pictures.
        CheckHearValue();
        // The answer is sent before the event check, which may add the event as the latest.
        IdolData.SaveChatToServer(Game.IdolTalkData.SaveType.Player);
        // A type 2 next chat needs the favor check in CheckWhenNextChatIsAVG. Any other type
        // schedules the idol's reply.
        if (CommonData.Instance.talkDataTable.Get_Type(IdolData.GetBestNewTalkEvent().GetNextChatId) == 2)
        {
            CheckWhenNextChatIsAVG();
        }
        else
        {
            SetIdolLine(IdolId);
        }

        // The selection is reset, so a later check does not reuse the old answer.
        playerSelectAns = 0;
    }

    /// <summary>
    /// 檢查 若未開啟圖片 檢查喜好度是否可以設定
    /// </summary>
    private void CheckHearValue()
    {
        // Each picture's amount packs a level and a percent. For 305, the level is 305/100 = 3 and
        // the percent is 305%100 = 5. With a level-3 favor amount of 200, the heart needed is
        // 200*5/100 = 10.
        List<string> templist = GetPic(IdolId);
        // The unlocked picture names are stored per account as a JSON list in PlayerPrefs.
        List<object> tempObj = MiniJSON.Json.Deserialize(UnityEngine.PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "ChatPicUnLock", string.Empty)) as List<object>;
        for (int i = 0; i < templist.Count; i++)
        {
            int tempIdolHeartLv = CommonData.Instance.boysShowTable.Get_Amount(templist[i]) / 100;
            int tempIdolHeartval = (CommonData.Instance.favorcTable.Get_Amount(tempIdolHeartLv)) * (CommonData.Instance.boysShowTable.Get_Amount(templist[i]) % 100) / 100;

            if (IdolData.GetHeartLv >= tempIdolHeartLv && IdolData.GetHeart >= tempIdolHeartval)
            {
                if (tempObj != null)
                {
                    
                    // A picture that has just become reachable, and is not in the list yet, shows
                    // the unlock message once and is added to the saved list.
                    if (tempObj.Contains(templist[i]) == false)
                    {
                        CDaemon<CUIManager>.Instance.UIMessage(manager.GUI2Panel.transform, CommonData.Instance.uiContentTable.FindString(1269));
                        tempObj.Add(templist[i]);
                        UnityEngine.PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "ChatPicUnLock", MiniJSON.Json.Serialize(tempObj));
                    }
                }
                else
                {
                    // When no list has been saved yet, a new one is started with this picture.
                    tempObj = new List<object>();
                    CDaemon<CUIManager>.Instance.UIMessage(manager.GUI2Panel.transform, CommonData.Instance.uiContentTable.FindString(1269));
                    tempObj.Add(templist[i]);
                    UnityEngine.PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "ChatPicUnLock", MiniJSON.Json.Serialize(tempObj));
                }
            }
        }
    }
    /// <summary>
    /// 讀取圖片
    /// </summary>
    /// <param name="id">偶像ID</param>
    /// <returns>圖片List</returns>
    private List<string> GetPic(int id)
    {
        // Collects pictures with pay type 1 from the idol's six picture lists, in order from Pic01
        // to Pic06.
        List<string> temp1 = new List<string>();

        for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic01List(id).Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic01List(id)[i]) == 1)
            {
                temp1.Add(CommonData.Instance.boysDataTable.Get_Pic01List(id)[i]);
            }

        }
        for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic02List(id).Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic02List(id)[i]) == 1)
            {
                temp1.Add(CommonData.Instance.boysDataTable.Get_Pic02List(id)[i]);
            }

        }
        for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic03List(id).Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic03List(id)[i]) == 1)
            {
                temp1.Add(CommonData.Instance.boysDataTable.Get_Pic03List(id)[i]);
            }

        }
        for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic04List(id).Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic04List(id)[i]) == 1)
            {
                temp1.Add(CommonData.Instance.boysDataTable.Get_Pic04List(id)[i]);
            }

        }
        for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic05List(id).Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic05List(id)[i]) == 1)
            {
                temp1.Add(CommonData.Instance.boysDataTable.Get_Pic05List(id)[i]);
            }
           
        }
        for (int i = 0; i < CommonData.Instance.boysDataTable.Get_Pic06List(id).Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(CommonData.Instance.boysDataTable.Get_Pic06List(id)[i]) == 1)
            {
                temp1.Add(CommonData.Instance.boysDataTable.Get_Pic06List(id)[i]);
            }

        }
        return GetGetType1(temp1);
    }
    /// <summary>
    /// 讀取GetType 為 1 的圖片
    /// </summary>
    /// <param name="Pic">所有偶像的圖片表</param>
    /// <returns>讀取GetType 為 1 的圖片List</returns>
    private List<string> GetGetType1(List<string> Pic)
    {
        // Keeps only pay type 1 entries. Clear empties the caller's list, and setting Pic to null
        // only affects the local parameter.
        List<string> tempList = new List<string>();
        for (int i = 0; i < Pic.Count; i++)
        {
            if (CommonData.Instance.boysShowTable.Get_PayType(Pic[i]) == 1)
            {
                tempList.Add(Pic[i]);
            }
        }
        Pic.Clear();
        Pic = null;
        return tempList;
    }

    /// <summary>
    /// 儲存聊天禮物資料(送禮)
    /// </summary>
    /// <param name="Spritname">送出的禮物圖名稱</param>
    private void SaveTalkGift(string Spritname)
    {

        // Gifts are filed under the newest event's chat id. The entry is created the first time.
        int tempChatId = IdolData.GetBestNewTalkEvent().GetChatId;
        bool HasAns = IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty ? false : true;
        if (!IdolData.GetTalkGift.ContainsKey(tempChatId))
        {
            IdolData.SetTalkGift(tempChatId);
        }
        // Before the player answers, the gift is stored on the "before" side; after answering, on
        // the "after" side. Each entry is "S," followed by the sprite name, with the current time.
        if (!HasAns)
        {
            IdolData.GetTalkGift[tempChatId].AddCreatTime(ServerTime.Now.DateTime.ToString());
            IdolData.GetTalkGift[tempChatId].AddBeforePlayerAns("S"+","+Spritname);
        }
        else
        {
            IdolData.GetTalkGift[tempChatId].AddCreatTime(ServerTime.Now.DateTime.ToString());
            IdolData.GetTalkGift[tempChatId].AddAfterPlayerAns("S" + "," + Spritname);
        }

        SaveTalkEvent(IdolData.GetId);
    }
    /// <summary>
    /// 儲存聊天禮物資料(送禮) 聊天列表中
    /// </summary>
    /// <param name="Spritname">送出的禮物圖名稱</param>
    /// <param name="idolid">偶像ID</param>
    private void SaveTalkGift_Idol(string Spritname, int idolid)
    {
        // Same filing as SaveTalkGift, but for the idol named by idolid, with the "IS" prefix, and
        // it is also sent to the server with UseGiftIdol.
        Game.IdolTalkData temp = Game.GameApp.Instance.SelfData.SelectIdol(idolid);


        int tempChatId = temp.GetBestNewTalkEvent().GetChatId;
        bool HasAns = temp.GetBestNewTalkEvent().GetPlayerAns == string.Empty ? false : true;
        if (!temp.GetTalkGift.ContainsKey(tempChatId))
        {
            temp.SetTalkGift(tempChatId);
        }
        if (!HasAns)
        {
            temp.GetTalkGift[tempChatId].AddCreatTime(ServerTime.Now.DateTime.ToString());
            temp.GetTalkGift[tempChatId].AddBeforePlayerAns("IS" + "," + Spritname);
        }
        else
        {
            temp.GetTalkGift[tempChatId].AddCreatTime(ServerTime.Now.DateTime.ToString());
            temp.GetTalkGift[tempChatId].AddAfterPlayerAns("IS" + "," + Spritname);
        }
        Game.GameApp.Instance.MsgHandler.UseGiftIdol(idolid, "IS" + "," + Spritname, ServerTime.Now.DateTime, tempChatId);
        SaveTalkEvent(idolid);
    }

    /// <summary>
    /// 儲存聊天語音資料(送語音)
    /// </summary>
    /// <param name="VoiceName">送出的語音名稱</param>
    /// <param name="idolid">偶像ID</param>
    private void SaveTalk_Voice(string VoiceName,int idolid)
    {
        // Files a voice as "IV," plus its name, stamped with the idol's voice pass time rather
        // than the current time.
        Game.IdolTalkData temp = Game.GameApp.Instance.SelfData.SelectIdol(idolid);


        int tempChatId = temp.GetBestNewTalkEvent().GetChatId;
        bool HasAns = temp.GetBestNewTalkEvent().GetPlayerAns == string.Empty ? false : true;
        if (!temp.GetTalkGift.ContainsKey(tempChatId))
        {
            temp.SetTalkGift(tempChatId);
        }
        if (!HasAns)
        {
           temp.GetTalkGift[tempChatId].AddCreatTime(temp.GetVoicePassTime.ToString());
           temp.GetTalkGift[tempChatId].AddBeforePlayerAns("IV" + "," + VoiceName);
        }
        else
        {
            temp.GetTalkGift[tempChatId].AddCreatTime(temp.GetVoicePassTime.ToString());
            temp.GetTalkGift[tempChatId].AddAfterPlayerAns("IV" + "," + VoiceName);
        }
        Game.GameApp.Instance.MsgHandler.UseGiftIdol(idolid, "IS" + "," + VoiceName, ServerTime.Now.DateTime, tempChatId);
    }
    /// <summary>
    /// 儲存聊天資料(快速回復模式)
    /// </summary>
    /// <param name="Text">回話的UID</param>
    private void SaveTalkQuick(string Text)
    {
        // Files the quick reply as "L," plus its text id on the before or after side, then sends
        // it with UseQuick.
        int tempChatId = IdolData.GetBestNewTalkEvent().GetChatId;
        bool HasAns = IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty ? false : true;
        if (!IdolData.GetTalkGift.ContainsKey(tempChatId))
        {
           IdolData.SetTalkGift(tempChatId);
        }
        if (!HasAns)
        {
            IdolData.GetTalkGift[tempChatId].AddCreatTime(ServerTime.Now.DateTime.ToString());
            IdolData.GetTalkGift[tempChatId].AddBeforePlayerAns("L" + "," + Text);
        }
        else
        {
            IdolData.GetTalkGift[tempChatId].AddCreatTime(ServerTime.Now.DateTime.ToString());
            IdolData.GetTalkGift[tempChatId].AddAfterPlayerAns("L" + "," + Text);
        }
        Game.GameApp.Instance.MsgHandler.UseQuick(IdolId, "L" + "," + Text, ServerTime.Now.DateTime, tempChatId);
        SaveTalkEvent(IdolData.GetId);
    }

    #endregion

    /// <summary>
    /// 因為開啟對話方塊前 需要檢查
    /// </summary>
    /// <returns>為true開啟對話方塊</returns>
    private bool BeforeOpenTalkAns()
    {
        // An answered event with no next chat (id 0) has ended its story, so a dialog offers the
        // paid story replay and the answers stay closed.
        if (IdolData.GetBestNewTalkEvent().GetPlayerAns != string.Empty && IdolData.GetBestNewTalkEvent().GetNextChatId == 0)
        {
            Debug.Log("No Next ChatID");
            ShowMessageBox(EventTyp.NoNextChatID);
            return false;

        }
        else if (IdolData.GetBestNewTalkEvent().GetPlayerAns != string.Empty && CommonData.Instance.talkDataTable.Get_Type(IdolData.GetBestNewTalkEvent().GetNextChatId) == 2)
        {
            if (IdolData.GetHeartLv >= CommonData.Instance.talkDataTable.Get_MinFavor(IdolData.GetBestNewTalkEvent().GetNextChatId))
            {
                int temp;
                int.TryParse(IdolData.GetBestNewTalkEvent().GetPlayerAns, out temp);
                IdolData.AddTalkEvent(ServerTime.Now.DateTime, IdolData.GetBestNewTalkEvent().GetNextChatId, CommonData.Instance.talkDataTable.Get_Type(IdolData.GetBestNewTalkEvent().GetNextChatId));
                IdolData.SaveChatToServer(Game.IdolTalkData.SaveType.Idol);
                return true;
            }
            else
            {
                if (buyBox == null)
                {
                   CheckWhenNextChatIsAVG();
                }
                return false;
            }
        }
        // In every other case the answer box may open.
        return true;
    }
    /// <summary>
    /// 顯示訊息盒
    /// </summary>
    /// <param name="EventId">要顯示訊息的類別</param>
    private void ShowMessageBox(EventTyp EventId)
    {
        // Each dialog's body text replaces %Value with a price read from GameSettings. The dialog
        // is created under the panel and is handled by the method named in its parameter.
        if (EventId == EventTyp.NoNextChatID)
        {
            string tempBody = CommonData.Instance.uiContentTable.FindString(1039).Replace("%Value", CommonData.Instance.GameSettings.Get("ReStory").n.ToString());
            string tempTitle = CommonData.Instance.uiContentTable.FindString(1208);
            string tempYesButton = CommonData.Instance.offlineContentTable.FindString(5);
            string tempparameter = "StoryEnd";
            MsgBox = CDaemon<CUIManager>.Instance.UIDialog(panel.transform, tempBody, tempTitle, tempYesButton, this.gameObject, tempparameter);
        }
        else if (EventId == EventTyp.TalkFailSelect)
        {
            string tempBody = CommonData.Instance.uiContentTable.FindString(1038).Replace("%Value", CommonData.Instance.GameSettings.Get("ReChapter").n.ToString());
            string tempTitle = CommonData.Instance.uiContentTable.FindString(1208);
            string tempYesButton = CommonData.Instance.offlineContentTable.FindString(5);
            string tempparameter = "TalkFailSelect";
            MsgBox = CDaemon<CUIManager>.Instance.UIDialog(panel.transform, tempBody, tempTitle, tempYesButton, this.gameObject, tempparameter);
        }
        else if (EventId == EventTyp.NoEnergy)
        {
            string tempBody=CommonData.Instance.uiContentTable.FindString(1257).Replace("%Value",CommonData.Instance.GameSettings.Get("ReCharge").n.ToString());
            string tempTitle=CommonData.Instance.uiContentTable.FindString(1260);
            string tempYesButton=CommonData.Instance.offlineContentTable.FindString(5);
            string tempparameter="NoEnergy";
           MsgBox = CDaemon<CUIManager>.Instance.UIDialog(panel.transform, tempBody, tempTitle, tempYesButton, this.gameObject, tempparameter);
        }
    }

    /// <summary>
    /// 控制老訊息UI
    /// </summary>
    private void ShowOldMsgBtn()
    {
        // Acts only when the controller holds lines. Above a scroll value of 0.03 the old-message
        // button is hidden; at or below it, the button is shown only when the first line is
        // inactive.
        if (TWC.TalkLineMap != null && TWC.TalkLineMap.Count > 0)
        {
            if (panel.GetComponent<TalkwindowPagePanel>().ScrollBar.scrollValue > 0.03f)
            {
                panel.GetComponent<TalkwindowPagePanel>().OldMsgBtn.SetActive(false);
            }
            else
            {
                if (!TWC.TalkLineMap[0].activeSelf)
                {
                    panel.GetComponent<TalkwindowPagePanel>().OldMsgBtn.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 故事有後續
    /// </summary>
    /// <param name="packet">後續結果</param>
    void StoryEnd(ResultPacket packet)
    {
        // Button id 1 confirms. The gold must be strictly greater than the replay price; otherwise
        // the gold popup opens 0.2 s later through Invoke.
        if (packet.m_id == 1)
        {
            Debug.Log("Select OK");
            if (Game.GameApp.Instance.SelfData.GoldCoin > (int)CommonData.Instance.GameSettings.Get("ReStory").n)
            {
                Cost(Game.ProductType.ChatReplayStory, (int)CommonData.Instance.GameSettings.Get("ReStory").n, PassCostType.Gold);
            }
            else
            {
                Invoke("ShowGoldNotEnough", 0.2f);
            }
        }
        else
        {
            Debug.Log("Select NO");
        }
    }

    /// <summary>
    /// 對話挑戰結果
    /// </summary>
    /// <param name="packet">對話挑戰結果</param>
    void TalkFailSelect(ResultPacket packet)
    {
        // Confirming buys a chapter retry. Cancelling clears the panel's selected answer.
        if (packet.m_id == 1)
        {
            if (Game.GameApp.Instance.SelfData.GoldCoin > (int)CommonData.Instance.GameSettings.Get("ReChapter").n)
            {
                Cost(Game.ProductType.ChatReplayChapter, (int)CommonData.Instance.GameSettings.Get("ReChapter").n, PassCostType.Gold);
            }
            else
            {
                Invoke("ShowGoldNotEnough", 0.2f);
            }
        }
        else
        {
            panel.GetComponent<TalkwindowPagePanel>().GetSelectAnsIs = 0;
        }
    }

    /// <summary>
    /// 體力不夠
    /// </summary>
    /// <param name="packet">體力不夠結果</param>
    void NoEnergy(ResultPacket packet)
    {
        // Confirming recharges stamina when gold is at least the ReCharge price. Both confirm and
        // cancel remove the buy box.
        if (packet.m_id == 1)
        {
            int CostStamina=(int)CommonData.Instance.GameSettings.Get("ReCharge").n;
            if (Game.GameApp.Instance.SelfData.GoldCoin >= CostStamina)
            {
                Cost(Game.ProductType.ChatRecoverBattery, CostStamina, PassCostType.Gold);
                manager.DelayShowWaitingBox(0.5f);
                DestroyImmediate(buyBox);
                buyBox = null;
            }
            else
            {

                Invoke("ShowGoldNotEnough", 0.2f);
            }
         
        }
        else
        {
            Debug.Log("Select NO");
            DestroyImmediate(buyBox);
            buyBox = null;
        }
    }

    /// <summary>
    /// Invoked by name with a short delay from the dialog handlers, so it must keep this name.
    /// </summary>
    void ShowGoldNotEnough()
    {
        manager.ShowGoldNotEnough();
    }
    #region API
    /// <summary>
    /// 當呼叫恢復體力 將當下體力變成10 ex:用購物的方式購買體力
    /// </summary>
    /// <param name="Msg">回呼結果</param>
    private void _OnRecoverAllStamina(WebMsg Msg = null)
    {
		// Stamina is set to 3, with now as the update time, which makes Update show the full
		// stamina text.
		Game.GameApp.Instance.SelfData.SetStamina(3, GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime));
		manager.CloseWaitingBox();
        SetEnergy();
    }

    /// <summary>
    /// 當執行重新故事後的結果
    /// </summary>
    /// <param name="Msg">執行重新故事的API結果</param>
    private void _OnReStory(WebMsg Msg)
    {
        // Rewinds the idol's story and leaves the page through the leave animation.
        IdolData.ReStory();
        PopPageAfterAnimation();
    }
    /// <summary>
    /// 當執行重新聊詴後的結果
    /// </summary>
    /// <param name="Msg">執行重新聊詴的API結果</param>
    private void _OnReChat(WebMsg Msg)
    {
        // Returns the idol to the head of the current event and leaves the page.
        IdolData.BackToEventHead();
        PopPageAfterAnimation();
    }
    #endregion

    #region buy box

    /// <summary>
    /// Builds the buy box in front of the panel with the gift sprite and the one and four prices.
    /// All three buttons report to BuyGiftReturn, which tells them apart by the int it receives.
    /// </summary>
    private void CreatBuyGiftBox(int GiftId)
    {
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/BuyBox") as GameObject;
        buyBox = NGUITools.AddChild(panel, go);
        buyBox.transform.localPosition = new Vector3(0f, 0f, -450f);

        string temp_str = CommonData.Instance.favorpicTable.Get_SpriteName(GiftId);
        buyBox.GetComponent<BuyBox>().Title.text = CommonData.Instance.uiContentTable.FindString(1258);

        buyBox.GetComponent<BuyBox>().BuyOneSprite.spriteName = temp_str;
        buyBox.GetComponent<BuyBox>().BuyFourSprite.spriteName = temp_str;

        buyBox.GetComponent<BuyBox>().BuyOneBtnText.text = CommonData.Instance.uiContentTable.FindString(1207);
        buyBox.GetComponent<BuyBox>().BuyFoureBtnText.text = CommonData.Instance.uiContentTable.FindString(1207);

        buyBox.GetComponent<BuyBox>().BouFoureText.text = CommonData.Instance.uiContentTable.FindString(1259).Replace("%value", (CommonData.Instance.favorpicTable.Get_Cost(GiftId) * 4).ToString());
        buyBox.GetComponent<BuyBox>().BuyOneText.text = CommonData.Instance.uiContentTable.FindString(1259).Replace("%value", CommonData.Instance.favorpicTable.Get_Cost(GiftId).ToString());

        buyBox.GetComponent<BuyBox>().OnBuyFoure = BuyGiftReturn;
        buyBox.GetComponent<BuyBox>().OnBuyOne = BuyGiftReturn;
        buyBox.GetComponent<BuyBox>().OnClose = BuyGiftReturn;
    }
    #endregion

    #region GiftBtn

    /// <summary>
    /// 建立禮物按鈕
    /// </summary>
    /// <param name="ViwePage">第幾頁</param>
    private void CreatGiftBtn(int ViwePage)
    {
        // Clears the current gift buttons before building a page.
        if (this.AnsObj != null)
        {
            RemoveAnsBtn(GiftObj);
        }
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/picture") as GameObject;
        // Page p shows gift ids 1+p*6 to p*6+6, as far as the table size. With 8 table entries,
        // page 0 shows ids 1 to 6 and page 1 shows 7 and 8.
        for (int i = 1 + (ViwePage * 6); i < ((ViwePage) * 6) + 6 + 1; i++)
        {
            if (i < CommonData.Instance.favorpicTable.Data.Count+1)
            {
                GameObject stat_obj = NGUITools.AddChild(panel.GetComponent<TalkwindowPagePanel>().GiftObj, go);
                stat_obj.GetComponent<TalkGiftItem>().SetCountText(GetPlayerGift(i));
                stat_obj.GetComponent<TalkGiftItem>().GiftId = i;
                stat_obj.GetComponent<TalkGiftItem>().GiftCount = GetPlayerGift(i);//player count
                stat_obj.GetComponent<TalkGiftItem>().GetGift = panel.GetComponent<TalkwindowPagePanel>().passGiftId;
                stat_obj.GetComponent<TalkGiftItem>().GiftIcon.spriteName = CommonData.Instance.favorpicTable.Get_SpriteName(i);
                stat_obj.GetComponent<TalkGiftItem>().GiftIcon.MakePixelPerfect();
                stat_obj.GetComponent<Drag>().OnGetDragVec2 = OnGetDragVec2;
                stat_obj.GetComponent<UIButtonMessage>().target = panel;
                // A gift the player has none of gets the "none" icon and a disabled click.
                if (GetPlayerGift(i) == 0)
                {
                    stat_obj.GetComponent<TalkGiftItem>().NoneIcon.SetActive(true);
                    stat_obj.GetComponent<UIButtonMessage>().enabled = false;
                }

                GiftObj.Add(stat_obj);
                panel.GetComponent<TalkwindowPagePanel>().GiftObj.GetComponent<UIGrid>().repositionNow = true;

            }
        }

        panel.GetComponent<TalkwindowPagePanel>().SetViwePageDot(ViwePage);
    }
    #endregion

    #region Track Track Track 老訊息
    /// <summary>
    /// 玩家訊息變為Read
    /// </summary>
    private void PlayerMsgread()
    {
        // Calls the controller's read-marking once for each idol whose reply time has passed.
        foreach (Game.IdolTalkData item in Game.GameApp.Instance.SelfData.GetIdolTalk)
        {
            if (item.GetDelayEnd < ServerTime.Now.DateTime)
            {
                TWC.PlayerMsgRead();
            }
        }
    }
    #endregion

    #region Set OnBtn function
    /// <summary>
    /// 選擇要開啟的方塊
    /// </summary>
    /// <param name="b">啟動與否</param>
    /// <param name="type">要啟動的類別</param>
    public void OnSelect(bool b, int type)
    {
        // Type 1 is the talk button. Event types 0 and 1 need stamina. When not waiting, it opens
        // (b) or closes the answers; while waiting, it toggles the quick-reply button.
        if (type == 1)
        {
            if (IdolData.GetBestNewTalkEvent().GetEventType == 0 || IdolData.GetBestNewTalkEvent().GetEventType == 1)
            {
                if (Game.GameApp.Instance.SelfData.RawStamina > 0)
                {
                    DateTime NowTime = ServerTime.Now.DateTime;
                    if (NowType != PassType.Wait)
                    {
                        if (b)
                        {
                            NowType = PassType.Talk;
                                    SetAns(IdolData.GetBestNewTalkEvent().GetChatId);
                        }
                        else
                        {
                            RemoveAnsBtn(AnsObj);
                        }
                    }
                    else
                    {
                       OnQuickBtn(b);
                    }
                }
            }
            else if (IdolData.GetBestNewTalkEvent().GetEventType == 2 || IdolData.GetBestNewTalkEvent().GetEventType == 3)
            {
                // Event types 2 and 3 open the event page instead.
                GoToEvent(IdolData.GetBestNewTalkEvent().GetChatId);
            }

        }
        // Type 2 shows or hides the gift group with six gift buttons.
        if (type == 2)
        {

            if (b)
            {

                panel.GetComponent<TalkwindowPagePanel>().GiftGroup.SetActive(true);
                SetGiftBtn(6);
            }
            else
            {
                panel.GetComponent<TalkwindowPagePanel>().GiftGroup.SetActive(false);
                RemoveAnsBtn(GiftObj);
            }
        }
    }

    /// <summary>
    /// 按下返回按鈕
    /// </summary>
    public void BackBtn()
    {
        // Also used as the failure handler for several requests. It leaves through the animation,
        // and LeaveCompleted saves and pops the page.
        Debug.Log("show TalkListPage");
        PopPageAfterAnimation();
    }

    /// <summary>
    /// 點擊心型按鈕顯示訊息內容
    /// </summary>
    public void ShowheartTip()
    {

        // Atem is the heart amount needed at the current level, shown with the current heart in
        // the heart dialog.
        int Atem = CommonData.Instance.favorcTable.Get_Amount(IdolData.GetHeartLv);
        CDaemon<CUIManager>.Instance.UIHeartMessage(null, IdolData.GetName, IdolData.GetHeartLv, IdolData.GetHeart, Atem, this.gameObject, "HeartClickCallBack");
    }

    /// <summary>
    /// 心型按鈕的回呼函數
    /// </summary>
    /// <param name="packet">心型按鈕結果</param>
    private void HeartClickCallBack(ResultPacket packet)
    {
        // The dialog's result causes no further action.
        if (packet.m_id != (int)ButtonID.OK)
            return;
    }

    private void PopPageAfterAnimation()
    {
        // The callback is given by name, so LeaveCompleted must keep its name.
        PlayLeaveAnimation("LeaveCompleted");
    }

    private void LeaveCompleted()
    {
        // Saves the idol's data before popping the page.
        SaveTalkEvent(IdolId);
        manager.PopPage();
    }
    /// <summary>
    /// 按下答案一按鈕
    /// </summary>
    /// <param name="text">答案一的文字</param>
    public void OnAns1(string text)
    {
        
        // The text is used for the player's line and for quick-reply matching. The index 1 to 3 is
        // read by PlayerEnterCheck and SaveTalkEvent.
        AnsText = text;
        playerSelectAns = 1;
    }
    /// <summary>
    /// 按下答案二按鈕
    /// </summary>
    /// <param name="text">答案二的文字</param>
    public void OnAns2(string text)
    {
        AnsText = text;
        playerSelectAns = 2;
    }
    /// <summary>
    /// 按下答案三按鈕
    /// </summary>
    /// <param name="text">答案三的文字</param>
    public void OnAns3(string text)
    {
        AnsText = text;
        playerSelectAns = 3;
    }

    /// <summary>
    /// 按下快速回話按鈕
    /// </summary>
    /// <param name="b">開啟或者關閉是否有付費</param>
    public void OnQuickBtn(bool b)
    {
        // Builds one paid gold button priced by the Hurry setting. Random.Range with ints excludes
        // its upper bound, so the text is one of ids 1252 to 1255.
        if (b)
        {
            QuickStruct temp = new QuickStruct();
            temp.GetText = CommonData.Instance.uiContentTable.FindString(UnityEngine.Random.Range(1252, 1256));
            temp.GetCost = true;
            temp.GetCostIcon = true;
            temp.GetCostCount = (int)CommonData.Instance.GameSettings.Get("Hurry").n;
            temp.GetCostType = (int)PassCostType.Gold;
            SetAnsBtn(1, temp, null, null);
        }
        else
        {
            RemoveAnsBtn(AnsObj);
        }
    }

    /// <summary>
    /// 按下禮物按鈕
    /// </summary>
    /// <param name="GiftId">禮物ID</param>
    public void OnGift(int GiftId)
    {
        // A gift is sent only when the player has one. The show box closes and statGiftId is
        // stored for _OnGift.
        if (GetPlayerGift(GiftId) > 0)
        {
            clostShowGift();
            manager.DelayShowWaitingBox(0.5f);
            statGiftId = GiftId;
            Game.GameApp.Instance.MsgHandler.Listener.OnUseGift = _OnGift;
            Game.GameApp.Instance.MsgHandler.UseGift(CommonData.Instance.favorpicTable.Get_GiftId(GiftId).ToString(), (int)IdolId, 1, string.Empty);
            // A failed connection leaves the page through BackBtn.
            manager.OnDealWithFailConnect = BackBtn;
        }
    }

    /// <summary>
    /// 使用禮物的回呼函數
    /// </summary>
    /// <param name="Msg">使用禮物的結果</param>
    private void _OnGift(WebMsg Msg)
    {
        // The waiting box closes on every reply. The heart and the line change only when both the
        // result code and the error code are 0.
        manager.CloseWaitingBox();
        Game.UseGift temp = (Game.UseGift)Msg;
        if (temp.resultCode == 0 && (int)Msg.ErrorCode == 0)
        {
            // Records the level before the heart rises, to detect a level-up.
            int NowHeartLv = IdolData.GetHeartLv;
            // The heart is raised on the idol named in the reply, with the amount for the gift
            // sent, before Add_TalkGift saves the idol.
            Game.GameApp.Instance.SelfData.SelectIdol(temp.m_IdolID).HeartUP(CommonData.Instance.favorpicTable.Get_Amount(statGiftId));
            Add_TalkGift(CommonData.Instance.favorpicTable.Get_SpriteName(statGiftId));
            SetHeart();
            CheckHearValue();
            Instantiate(F4_sfx_love_big, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            if (Game.GameApp.Instance.SelfData.SelectIdol(temp.m_IdolID).GetHeartLv - NowHeartLv > 0)
            {
                if (NowHeartLv == 1)
                {
                    Instantiate(F4_sfx_lovelvup01, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
                }
                if (NowHeartLv == 2)
                {
                    Instantiate(F4_sfx_lovelvup02, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
                }
                if (NowHeartLv == 3)
                {
                    Instantiate(F4_sfx_lovelvup03, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
                }
                if (NowHeartLv == 4)
                {
                    Instantiate(F4_sfx_lovelvup04, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
                }
                GameAudioManager.PlaySound("Sound/SE/LikeLevelUp");
                if (GetPlayerGift(statGiftId) <= 0)
                {
                    for (int i = 0; i < GiftObj.Count; i++)
                    {
                        if (GiftObj[i].GetComponent<TalkGiftItem>().GiftId == statGiftId)
                        {
                            GiftObj[i].GetComponent<TalkGiftItem>().NoneIcon.SetActive(true);
                        }
                    }
                }
            }
        }
        // Cleared after every reply, whether the gift was accepted or not.
        statGiftId = 0;
    }

    /// <summary>
    /// 關閉展示禮物
    /// </summary>
    private void clostShowGift()
    {
        // Destroys the gift preview box when one is open and clears the field.
        if (showBox != null)
        {
            DestroyImmediate(showBox);
            showBox = null;
        }
    }

    /// <summary>
    /// 取得道具按鈕點擊的動作
    /// </summary>
    public void OnGetItem()
    {

    }
    #endregion

    /// <summary>
    /// 設定偶像說話訊息格式(延遲順序章使用)(對話訊息)
    /// </summary>
    /// <param name="Obj">對話UI實體</param>
    private void SetTalkLine_Idol(GameObject Obj, int id)
    {
        // Clears the delay end to mark the reply as delivered, then fills the line with the
        // current time and the whole message for the given chat id.
        IdolData.GetDelayEnd = DateTime.MinValue;
    
        Obj.GetComponent<TalkLineObject>().time.text = ServerTime.Now.DateTime.ToString("HH:mm");
        Obj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);
        Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Massage(id);
    	        
    }
    /// <summary>
    /// 設定偶像說話訊息格式 (玩家自由查看訊息)(日期)
    /// </summary>
    /// <param name="Obj">對話UI實體</param>
    private void SetTalkLine_Date(GameObject Obj)
    {
    }
    /// <summary>
    /// 設定偶像說話訊息格式 (玩家自由查看訊息)(延遲時間提示)
    /// </summary>
    /// <param name="Obj">對話UI實體</param>
    private void SetTalkLine_DelayTime(GameObject Obj)
    {
    }

    

    /// <summary>
    /// 設置偶像說話訊息延遲到XML坐標上
    /// </summary>
    private void SetIdolLine()
    {
        // Computes the reply delay. A reply already due comes 0.5 s later.
        float passTime=GetIdolDelayEndTime(IdolData.GetBestNewTalkEvent().GetChatId);
        if (passTime <= 0f)
        {
            StartCoroutine(WaitIdolLine(0.5f, IdolId));
        }
        else
        {

            // For a future reply, a local notification keyed by the chat id is scheduled with the
            // first page of the next message, and the wait starts.
            string[] SSplit = { "<page>" };
            string[] ChatMsg = CommonData.Instance.talkDataTable.Get_Massage(IdolData.GetBestNewTalkEvent().GetNextChatId).Split(SSplit, System.StringSplitOptions.RemoveEmptyEntries);
            LocalNotificationController.Instance.Send(int.Parse(IdolData.GetBestNewTalkEvent().GetChatId.ToString()), IdolData.GetName + ":" + ChatMsg[0], (int)passTime);
          
            StartCoroutine(WaitIdolLine(passTime, IdolId));
        }
        
    }
    /// <summary>
    /// 設置偶像說話訊息延遲到XML坐標上
    /// </summary>
    private void SetIdolLine(int IdolId)
    {
        // The reply delay is computed before the type check, so the delay end is stored even when
        // the next chat is a type 2 event.
        Game.IdolTalkData  tempdata= Game.GameApp.Instance.SelfData.SelectIdol(IdolId);

        float passTime = GetIdolDelayEndTime(tempdata.GetBestNewTalkEvent().GetChatId);

        // A type 2 next chat goes through the favor check instead of a timed reply.
        if (CommonData.Instance.talkDataTable.Get_Type(tempdata.GetBestNewTalkEvent().GetNextChatId) == 2)
        {
            CheckWhenNextChatIsAVG();
        }
        else
        {
            if (passTime <= 0f)
            {
                StartCoroutine(WaitIdolLine(0.5f, IdolId));
            }
            else
            {

                string[] SSplit = { "<page>" };
                string[] ChatMsg = CommonData.Instance.talkDataTable.Get_Massage(tempdata.GetBestNewTalkEvent().GetNextChatId).Split(SSplit, System.StringSplitOptions.RemoveEmptyEntries);
                // The notification time is the delay truncated to whole seconds. WaitIdolLine
                // cancels the notification by the same chat id when the reply arrives.
                LocalNotificationController.Instance.Send(int.Parse(tempdata.GetBestNewTalkEvent().GetChatId.ToString()), tempdata.GetName + ":" + ChatMsg[0], (int)passTime);
                
                StartCoroutine(WaitIdolLine(passTime, IdolId));
            }
        }
    }

    /// <summary>
    /// 設定玩家自由訊息格式
    /// </summary>
    /// <param name="Obj">對話UI實體</param>
    private void SetTalkLine_Player(GameObject Obj)
    {
        // The player line shows AnsText, the current time, the read tag text and the player's own
        // icon.
        Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = AnsText;
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = ServerTime.Now.DateTime.ToString("HH:mm");
        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);
        Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = manager.mainPage.GetPlayerIconTexture().mainTexture;
        
    }

    /// <summary>
    ///  設定偶像訊息格式 聊天視窗送禮物
    /// </summary>
    /// <param name="Obj">聊天格式實體</param>
    /// <param name="SpriteName">禮物圖片名稱</param>
    private void SetTalkLine_Gift(GameObject Obj, string SpriteName)
    {
        // A gift line has no text label. It shows the gift sprite with the player icon.
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        Obj.GetComponent<TalkLineObject>().GiftSprite.spriteName = SpriteName;
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = ServerTime.Now.DateTime.ToString("HH:mm");
        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);
        Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = manager.mainPage.GetPlayerIconTexture().mainTexture;
    }
    /// <summary>
    ///  設定偶像訊息格式 聊天列表送禮物
    /// </summary>
    /// <param name="Obj">聊天格式實體</param>
    /// <param name="SpriteName">禮物圖名稱</param>
    /// <param name="idolid">偶像ID</param>
    private void SetTalkLine_Gift_Idol(GameObject Obj, string SpriteName, int idolid)
    {
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        Obj.GetComponent<TalkLineObject>().GiftSprite.spriteName = SpriteName;
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = ServerTime.Now.DateTime.ToString("HH:mm");
        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);
        // The idol's gift line loads that idol's icon instead of the player's.
        AssetModel.Instance.LoadTexture(Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>(), Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetIcon, WebAsync.DType.Png, this.Name,null);
    }
    /// <summary>
    /// 設定偶像訊息格式 聊天列表送語音
    /// </summary>
    /// <param name="Obj">聊天格式實體</param>
    /// <param name="VoiceName">語言檔名</param>
    /// <param name="idolid">偶像ID</param>
    private void SetTalkLine_Voice(GameObject Obj, int idolid, string VoiceName)
    {
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = ServerTime.Now.DateTime.ToString("HH:mm");
        AssetModel.Instance.LoadTexture(Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>(), Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetIcon, WebAsync.DType.Png, this.Name,null);
        // The voice line keeps the voice name on its TalkLine_Voice component.
        Obj.GetComponent<TalkLine_Voice>().VoiceName = VoiceName;
    }
    /// <summary>
    /// 設定偶像喜好度格式
    /// </summary>
    private void SetHeart()
    {
        
        float Heart = IdolData.GetHeart;
        float HeartIsAmount = (float)CommonData.Instance.favorcTable.Get_Amount(IdolData.GetHeartLv);

        // The percent and the fill come from heart divided by the level amount. A heart of 45 at
        // an amount of 150 gives 30% and a fill of 0.3. Math.Round rounds halves to the even
        // number, so 12.5 becomes 12.
        panel.GetComponent<TalkwindowPagePanel>().HeartText.text = Math.Round((Heart / HeartIsAmount) * 100).ToString() + '%';
        panel.GetComponent<TalkwindowPagePanel>().HeartLevel.text = "LV" + IdolData.GetHeartLv.ToString();
        panel.GetComponent<TalkwindowPagePanel>().Heart.fillAmount = Heart / HeartIsAmount;
    }

	/// <summary>
	/// 設定玩家訊息提醒訊息的格式
	/// </summary>
	/// <param name="TipCount">玩家未讀的訊息</param>
	private void SetTip(int TipCount)
	{
		// A positive count shows the tip with the number. Zero or below hides it.
		if (TipCount > 0)
		{
		    panel.GetComponent<TalkwindowPagePanel>().Tip.SetActive(true);
		    panel.GetComponent<TalkwindowPagePanel>().TipCount.text = TipCount.ToString();
		}
		else
		{
		    panel.GetComponent<TalkwindowPagePanel>().Tip.SetActive(false);
		}
	}

	/// <summary>
	/// 設定體力條
	/// </summary>
	private void SetEnergy()
	{
		// Integer division makes 3 or more stamina a full bar. Below that the bar is stamina/3, so
		// 2 gives a fill of about 0.667.
		if (Game.GameApp.Instance.SelfData.RawStamina / 3 >= 1)
		{
			// The panel check lets this run from server callbacks after the page has been hidden.
			if (panel != null)
			{
				panel.GetComponent<TalkwindowPagePanel>().Energy.fillAmount = 1f;
			}
		}
		else
		{
			if (panel != null)
			{
				panel.GetComponent<TalkwindowPagePanel>().Energy.fillAmount = Game.GameApp.Instance.SelfData.RawStamina / 3f;
			}
		}
	}

    /// <summary>
    /// 設定聊天選項按鈕
    /// </summary>
    /// <param name="TalkId">XML當中的ID值</param>
    private void SetAns(int TalkId)
    {
        // A reply text of "0" counts as no reply. Buttons are built in order from the first reply,
        // so Count decides how many of replies 1, 2 and 3 appear.
        int Count = 0;
        if (IdolData.GetBestNewTalkEvent().GetPlayerAns == string.Empty)
        {
            if (CommonData.Instance.talkDataTable.Get_Reply01(TalkId) != "0")
            {
                Count++;
            }
            if (CommonData.Instance.talkDataTable.Get_Reply02(TalkId) != "0")
            {
                Count++;
            }
            if (CommonData.Instance.talkDataTable.Get_Reply03(TalkId) != "0")
            {
                Count++;
            }
            SetAnsBtn(Count, TalkId);
        }
        else
        {
            // Once the newest event is answered, the quick-reply button is shown instead of
            // answers.
            OnQuickBtn(true);
        }
    }

    /// <summary>
    /// 按XML當中的ID值創造聊天選項
    /// </summary>
    /// <param name="Count">有幾個問題</param>
    /// <param name="TalkId">XML當中的ID值</param>
    private void SetAnsBtn(int Count, int TalkId)
    {
        // Removes old answer buttons and any open buy box before building new ones.
        if (this.AnsObj != null)
        {
            RemoveAnsBtn(this.AnsObj);
            if (buyBox != null)
            {
                DestroyImmediate(buyBox);
                buyBox = null;
            }
         
        }
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/Ans") as GameObject;
        for (int i = 0; i < Count; i++)
        {
            GameObject stat_obj = NGUITools.AddChild(panel.GetComponent<TalkwindowPagePanel>().AnsObj, go);
            // Three buttons sit at y -60, -220 and -380, two at -110 and -320, and a single one at
            // -225.
            if (Count == 3)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-(60 + ((float)i * 160f))), 0);
            }
            if (Count == 2)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-(110 + ((float)i * 210f))), 0);
            }
            if (Count == 1)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-225), 0);
            }
            if (i == 0)
            {
                // The panel's AnsObj keeps a reference to each button, and AnsItem keeps the cost
                // that PlayerEnterCheck reads later.
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj1 = stat_obj;
                if (CommonData.Instance.talkDataTable.Get_Cost01(TalkId) != 0)
                {
                    stat_obj.GetComponent<AnsItem>().costType = CommonData.Instance.talkDataTable.Get_Cost01(TalkId);
                    stat_obj.GetComponent<AnsItem>().CostCount = CommonData.Instance.talkDataTable.Get_Amount01(TalkId);
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(true);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(true);
                    stat_obj.GetComponent<AnsItem>().CostType.GetComponent<UISprite>().spriteName = CostTypeSprite(CommonData.Instance.talkDataTable.Get_Cost01(TalkId));
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Amount01(TalkId).ToString();
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().color = CostTypeColor(CommonData.Instance.talkDataTable.Get_Cost01(TalkId));
                    // When the player cannot afford the cost, an overlay shows text 1210 for gold
                    // or text 1211, in yellow, for silver.
                    if (!CheckPlayerHaveCost(CommonData.Instance.talkDataTable.Get_Cost01(TalkId), CommonData.Instance.talkDataTable.Get_Amount01(TalkId)))
                    {
                        if (CommonData.Instance.talkDataTable.Get_Cost01(TalkId) == 1000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1210);
                        }
                        else if (CommonData.Instance.talkDataTable.Get_Cost01(TalkId) == 2000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1211);
                            stat_obj.GetComponent<AnsItem>().NoCostText.color = new Color(1.0f, 0.96f, 0.42f);
                        }
                    }
                }
                // Clicks are sent to the panel under the names Ans1 to Ans3, so these names must
                // match the panel's handlers.
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans1";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Reply01(TalkId);
                stat_obj.name = "Ans1";
            }
            else if (i == 1)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj2 = stat_obj;
                if (CommonData.Instance.talkDataTable.Get_Cost02(TalkId) != 0)
                {
                    stat_obj.GetComponent<AnsItem>().costType = CommonData.Instance.talkDataTable.Get_Cost02(TalkId);
                    stat_obj.GetComponent<AnsItem>().CostCount = CommonData.Instance.talkDataTable.Get_Amount02(TalkId);
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(true);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(true);
                    stat_obj.GetComponent<AnsItem>().CostType.GetComponent<UISprite>().spriteName = CostTypeSprite(CommonData.Instance.talkDataTable.Get_Cost02(TalkId));
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Amount02(TalkId).ToString();
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().color = CostTypeColor(CommonData.Instance.talkDataTable.Get_Cost02(TalkId));
                    if (!CheckPlayerHaveCost(CommonData.Instance.talkDataTable.Get_Cost02(TalkId), CommonData.Instance.talkDataTable.Get_Amount02(TalkId)))
                    {
                        if (CommonData.Instance.talkDataTable.Get_Cost02(TalkId) == 1000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1210);
                        }
                        else if (CommonData.Instance.talkDataTable.Get_Cost02(TalkId) == 2000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1211);
                            stat_obj.GetComponent<AnsItem>().NoCostText.color = new Color(1.0f, 0.96f, 0.42f);
                        }
                    }
                }
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans2";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Reply02(TalkId);
                stat_obj.name = "Ans2";
            }
            else if (i == 2)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj3 = stat_obj;
                if (CommonData.Instance.talkDataTable.Get_Cost03(TalkId) != 0)
                {
                    stat_obj.GetComponent<AnsItem>().costType = CommonData.Instance.talkDataTable.Get_Cost03(TalkId);
                    stat_obj.GetComponent<AnsItem>().CostCount = CommonData.Instance.talkDataTable.Get_Amount03(TalkId);
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(true);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(true);
                    stat_obj.GetComponent<AnsItem>().CostType.GetComponent<UISprite>().spriteName = CostTypeSprite(CommonData.Instance.talkDataTable.Get_Cost03(TalkId));
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Amount03(TalkId).ToString();
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().color = CostTypeColor(CommonData.Instance.talkDataTable.Get_Cost03(TalkId));
                    if (!CheckPlayerHaveCost(CommonData.Instance.talkDataTable.Get_Cost03(TalkId), CommonData.Instance.talkDataTable.Get_Amount03(TalkId)))
                    {
                        if (CommonData.Instance.talkDataTable.Get_Cost03(TalkId) == 1000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1210);
                        }
                        else if (CommonData.Instance.talkDataTable.Get_Cost03(TalkId) == 2000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1211);
                            stat_obj.GetComponent<AnsItem>().NoCostText.color = new Color(1.0f, 0.96f, 0.42f);
                        }
                    }
                }
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans3";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Reply03(TalkId);
                stat_obj.name = "Ans3";
            }

            this.AnsObj.Add(stat_obj);
        }
    }

    /// <summary>
    /// 按XML當中的ID值創造聊天選項
    /// </summary>
    /// <param name="Count">有幾個問題</param>
    /// <param name="S1">第一個問題</param>
    /// <param name="S2">第二個問題</param>
    /// <param name="S3">第三個問題</param>
    private void SetAnsBtn(int Count, string S1, string S2, string S3)
    {
        // Same layout as the table-based overload, but with the given texts and no cost display.
        if (this.AnsObj != null)
        {
            RemoveAnsBtn(this.AnsObj);
        }
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/Ans") as GameObject;
        for (int i = 0; i < Count; i++)
        {
            GameObject stat_obj = NGUITools.AddChild(panel.GetComponent<TalkwindowPagePanel>().AnsObj, go);
            if (Count == 3)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-(60 + ((float)i * 160f))), 0);
            }
            if (Count == 2)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-(110 + ((float)i * 210f))), 0);
            }
            if (Count == 1)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-225), 0);
            }
            if (i == 0)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj1 = stat_obj;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans1";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = S1;
                stat_obj.name = "Ans1";
            }
            else if (i == 1)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj2 = stat_obj;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans2";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = S2;
                stat_obj.name = "Ans2";
            }
            else if (i == 2)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj3 = stat_obj;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans3";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = S3;
                stat_obj.name = "Ans3";
            }

            this.AnsObj.Add(stat_obj);
        }
    }

    /// <summary>
    /// 按XML當中的ID值創造聊天選項
    /// </summary>
    /// <param name="Count">有幾個問題</param>
    /// <param name="QS1">第一個問題的快速回復結構</param>
    /// <param name="QS2">第二個問題的快速回復結構</param>
    /// <param name="QS3">第三個問題的快速回復結構</param>
    private void SetAnsBtn(int Count, QuickStruct QS1, QuickStruct QS2,QuickStruct QS3)
    {
        // Same layout again, with a tip object added under each button. A single button places its
        // tip at y -120, z -5.
        if (this.AnsObj != null)
        {
            RemoveAnsBtn(this.AnsObj);
        }

        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/Ans") as GameObject;
        GameObject go2 = Resources.Load("UI/Prefabs/talkPrefabs/TipObj") as GameObject;
        for (int i = 0; i < Count; i++)
        {
            GameObject stat_obj = NGUITools.AddChild(panel.GetComponent<TalkwindowPagePanel>().AnsObj, go);
            GameObject stat_obj2 = NGUITools.AddChild(stat_obj, go2);
            if (Count == 3)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-(60 + ((float)i * 160f))), 0);

            }
            if (Count == 2)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-(110 + ((float)i * 210f))), 0);
                
            }
            if (Count == 1)
            {
                stat_obj.transform.localPosition = new Vector3(0, (-225), 0);
                stat_obj2.transform.localPosition = new Vector3(0, (-120), -5);
            }

            if (i == 0)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj1 = stat_obj;

                if (QS1.GetCost)
                {
                    stat_obj.GetComponent<AnsItem>().costType = QS1.GetCostType;
                    stat_obj.GetComponent<AnsItem>().CostCount = QS1.GetCostCount;
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(QS1.GetCost);
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().text = QS1.GetCostCount.ToString();
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().color = CostTypeColor(QS1.GetCostType);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(QS1.GetCostIcon);
                    stat_obj.GetComponent<AnsItem>().CostType.GetComponent<UISprite>().spriteName = CostTypeSprite(QS1.GetCostType);


                    
                    if (!CheckPlayerHaveCost(QS1.GetCostType, QS1.GetCostCount))
                    {
                        if (QS1.GetCostType == 1000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = (CommonData.Instance.uiContentTable.FindString(1210));
                        }
                        else if (QS1.GetCostType == 2000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = (CommonData.Instance.uiContentTable.FindString(1211));
                            stat_obj.GetComponent<AnsItem>().NoCostText.color = new Color(1.0f, 0.96f, 0.42f);
                        }
                    }
                   
                }

                // While the idol is on quick, the button loses its cost and click target, and
                // shows texts 1279 and 1271. Otherwise it clicks as Ans1 with tip text 1261.
                if (IdolData.GetOnQuick)
                {
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(false);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(false);
                    stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = null;
                    stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = string.Empty;
                    stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1279);
                    stat_obj2.GetComponent<TipObj>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1271);
                }
                else
                {
                    stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                    stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans1";
                    stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = QS1.GetText;
                    stat_obj2.GetComponent<TipObj>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1261);
                }
                stat_obj.name = "Ans1";
            }
            else if (i == 1)
            {
                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj2 = stat_obj;
                if (QS2.GetCost)
                {
                    stat_obj.GetComponent<AnsItem>().costType = QS2.GetCostType;
                    stat_obj.GetComponent<AnsItem>().CostCount = QS2.GetCostCount;
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(QS2.GetCost);
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().text = QS2.GetCostCount.ToString();
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().color = CostTypeColor(QS2.GetCostType);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(QS2.GetCostIcon);
                    stat_obj.GetComponent<AnsItem>().CostType.GetComponent<UISprite>().spriteName = CostTypeSprite(QS2.GetCostType);

                    if (!CheckPlayerHaveCost(QS2.GetCostType, QS2.GetCostCount))
                    {
                        if (QS2.GetCostType == 1000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1210);
                        }
                        else if (QS2.GetCostType == 2000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1211);
                            stat_obj.GetComponent<AnsItem>().NoCostText.color = new Color(1.0f, 0.96f, 0.42f);
                        }
                    }
                    
                }
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans2";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = QS2.GetText;
                stat_obj.name = "Ans2";
            }
            else if (i == 2)
            {

                panel.GetComponent<TalkwindowPagePanel>().AnsObj.GetComponent<AnsObj>().AnsObj3 = stat_obj;
                if (QS3.GetCost)
                {
                    stat_obj.GetComponent<AnsItem>().costType = QS3.GetCostType;
                    stat_obj.GetComponent<AnsItem>().CostCount = QS3.GetCostCount;
                    stat_obj.GetComponent<AnsItem>().Cost.SetActive(QS3.GetCost);
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().text = QS3.GetCostCount.ToString();
                    stat_obj.GetComponent<AnsItem>().Cost.GetComponent<UILabel>().color = CostTypeColor(QS3.GetCostType);
                    stat_obj.GetComponent<AnsItem>().CostType.SetActive(QS1.GetCostIcon);
                    stat_obj.GetComponent<AnsItem>().CostType.GetComponent<UISprite>().spriteName = CostTypeSprite(QS3.GetCostType);

                    if (!CheckPlayerHaveCost(QS3.GetCostType, QS3.GetCostCount))
                    {
                        if (QS3.GetCostType == 1000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1210);
                        }
                        else if (QS3.GetCostType == 2000)
                        {
                            stat_obj.GetComponent<AnsItem>().NoCostObj.SetActive(true);
                            stat_obj.GetComponent<AnsItem>().NoCostText.text = CommonData.Instance.uiContentTable.FindString(1211);
                            stat_obj.GetComponent<AnsItem>().NoCostText.color = new Color(1.0f, 0.96f, 0.42f);
                        }
                    }
                }
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().target = panel;
                stat_obj.GetComponent<AnsItem>().BackGround.GetComponent<UIButtonMessage>().functionName = "Ans3";
                stat_obj.GetComponent<AnsItem>().Text.GetComponent<UILabel>().text = QS3.GetText;
                stat_obj.name = "Ans3";
            }
            this.AnsObj.Add(stat_obj);
        }
    }

    /// <summary>
    /// 按ID值建立禮物按鈕
    /// </summary>
    /// <param name="Count">禮物量</param>
    private void SetGiftBtn(int Count)
    {
        // Builds buttons for gift ids 1 to Count and resets the page dots to page 0.
        if (this.AnsObj != null)
        {
            RemoveAnsBtn(GiftObj);
        }
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/picture") as GameObject;
        for (int i = 1; i < Count + 1; i++)
        {
            GameObject stat_obj = NGUITools.AddChild(panel.GetComponent<TalkwindowPagePanel>().GiftObj, go);
            stat_obj.GetComponent<TalkGiftItem>().SetCountText(GetPlayerGift(i));
            stat_obj.GetComponent<TalkGiftItem>().GiftId = i;
            stat_obj.GetComponent<TalkGiftItem>().GiftCount = GetPlayerGift(i);//player count
            stat_obj.GetComponent<TalkGiftItem>().GetGift = panel.GetComponent<TalkwindowPagePanel>().passGiftId;
            stat_obj.GetComponent<TalkGiftItem>().GiftIcon.spriteName = CommonData.Instance.favorpicTable.Get_SpriteName(i);
            stat_obj.GetComponent<TalkGiftItem>().GiftIcon.MakePixelPerfect();
            stat_obj.GetComponent<Drag>().OnGetDragVec2 = OnGetDragVec2;
            stat_obj.GetComponent<UIButtonMessage>().target = panel;
            if (GetPlayerGift(i) == 0)
            {
                stat_obj.GetComponent<TalkGiftItem>().NoneIcon.SetActive(true);
                stat_obj.GetComponent<UIButtonMessage>().enabled = false;
            }
            GiftObj.Add(stat_obj);
        }

        panel.GetComponent<TalkwindowPagePanel>().SetViwePageDot(0);
        panel.GetComponent<TalkwindowPagePanel>().GiftObj.GetComponent<UIGrid>().repositionNow = true;
        
    }

    /// <summary>
    /// 提供給委託給其他物件的委託函數，在這邊是給背景提供的
    /// </summary>
    /// <param name="V2">滑動量</param>
    public void OnGetDragVec2(Vector2 V2)
    {
        // A horizontal drag beyond 10 units changes page: right shows page 0 and left shows page
        // 1. Smaller drags, or having no gift buttons, do nothing.
        if (V2.x > 10)
        {
            if (GiftObj.Count > 0)
            {
                CreatGiftBtn(0);
            }
        }
        else if (V2.x < -10)
        {
            if (GiftObj.Count > 0)
            {
                CreatGiftBtn(1);
            }
        }
    }

    /// <summary>
    /// 當呼叫偶像說話時禁用禮物按鈕
    /// </summary>
    /// <param name="TF">是否禁用</param>
    public void SetOnAddIdolLine(bool TF)
    {
        // Turns every gift button's TalkGiftItem off while the idol's line is being added and back
        // on afterwards. Destroyed entries are skipped.
        if (GiftObj.Count > 0)
        {
            foreach (GameObject GO in GiftObj)
            {
                if (GO != null)
                {
                    if (GO.GetComponent<TalkGiftItem>() != null)
                    {
                        GO.GetComponent<TalkGiftItem>().enabled = (!TF);
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// 改變訊息盒的金錢類型
    /// </summary>
    /// <param name="type">類型</param>
    /// <returns>金錢類型</returns>
    private string CostTypeSprite(int type)
    {
        // Returns the sprite for currency 1000, 2000 or 3000, and an empty name for anything else.
        if (type == 1000)
        {
            return "stone";
        }
        else if (type == 2000)
        {
            return "money";
        }
        else if (type == 3000)
        {
            return "clock";
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 改變訊息盒的金錢顏色
    /// </summary>
    /// <param name="type">類型</param>
    /// <returns>顏色</returns>
    private Color CostTypeColor(int type)
    {
        // Returns blue for 1000 and yellow for 2000. All other types, 3000 included, are black.
        if (type == 1000)
        {
            return Color.blue;
        }
        else if (type == 2000)
        {
            return new Color(1.0f, 0.96f, 0.42f);
        }
        else if (type == 3000)
        {
            return Color.black;
        }
        else
        {
            return Color.black;
        }
    }

    /// <summary>
    /// 移除按鈕實體
    /// </summary>
    /// <param name="liObj">按鈕UI實體</param>
    private void RemoveAnsBtn(List<GameObject> liObj)
    {
        // An empty list is left alone, and the panel's selected answer is only reset to 0 when
        // buttons were removed.
        if (liObj.Count > 0)
        {
            for (int i = 0; i < liObj.Count; i++)
            {
                DestroyImmediate(liObj[i]);
            }
            liObj.Clear();
            panel.GetComponent<TalkwindowPagePanel>().GetSelectAnsIs = 0;
        }
    }

    /// <summary>
    /// 當提供禮物時顯示的對話方塊
    /// </summary>
    /// <param name="GiftId">禮物ID</param>
    public void GetGiftId(int GiftId)
    {
        // Restores every gift button and closes any old preview before opening a new one.
        ReseDelegate();
        GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/ShowGift") as GameObject;
        showBox = NGUITools.AddChild(panel, go);
        showBox.transform.localPosition = new Vector3(0, 115, -100f);
        // The preview forwards to the panel's passGiftInvoke, while the tapped gift button is
        // switched to the preview's passGift, so a second tap on it sends the gift.
        showBox.GetComponent<ShowGift>().PassGift = panel.GetComponent<TalkwindowPagePanel>().passGiftInvoke;//不一樣的傳遞方式
        showBox.GetComponent<ShowGift>().id = GiftId;
        showBox.GetComponent<ShowGift>().Count = GetPlayerGift(GiftId); //player count
        showBox.GetComponent<ShowGift>().Icon.spriteName = CommonData.Instance.favorpicTable.Get_SpriteName(GiftId);
        showBox.GetComponent<ShowGift>().Value.text = CommonData.Instance.uiContentTable.FindString(1047).Replace("%value", CommonData.Instance.favorpicTable.Get_Amount(GiftId).ToString());
        showBox.GetComponent<ShowGift>().Cancel = ReseDelegate;
        SelectGiftId = GiftId;
        if (GetPlayerGift(GiftId) == 0)
        {
            showBox.GetComponent<ShowGift>().No.enabled=(true);
        }
        else
        {
            showBox.GetComponent<ShowGift>().No.enabled = (false);
        }

        for (int i = 0; i < GiftObj.Count; i++)
        {
            if (GiftObj[i].GetComponent<TalkGiftItem>().GiftId == GiftId)
            {
                GiftObj[i].GetComponent<TalkGiftItem>().GetGift = null;
                GiftObj[i].GetComponent<TalkGiftItem>().passGift = showBox.GetComponent<ShowGift>().passGift;
            }
            
        }

        // During the favor tutorial, opening a gift moves the tutorial on to its next page.
        if (TeachScript.teachScript.useFavorTeach && notFavorEnoughGo != null)
        {
            notFavorEnoughGo.GetComponent<TalkwindowTutorialController>().ChangePage();
        }
    }

    /// <summary>
    /// 清空先前送出禮物實體的資料
    /// </summary>
    private void ReseDelegate()
    {
        // Points every gift button back at the panel's passGiftId, clears their preview route, and
        // destroys the preview.
        for (int i = 0; i < GiftObj.Count; i++)
        {
            GiftObj[i].GetComponent<TalkGiftItem>().GetGift = panel.GetComponent<TalkwindowPagePanel>().passGiftId;
            GiftObj[i].GetComponent<TalkGiftItem>().passGift = null;
        }
        if (showBox!=null)
        {
            DestroyImmediate(showBox);
            showBox = null;
        }
    }

    /// <summary>
    /// 呼叫設定主選單按鈕的委託
    /// </summary>
    /// <param name="b">啟動與否</param>
    public void SetmainBtn(bool b)
    {
        // Forwards to the delegate only when one was assigned.
        if (SetMainBtn != null)
        {
            SetMainBtn(b);
        }
    }

    /// <summary>
    /// 等待偶像回話並新增偶像的訊息
    /// </summary>
    /// <param name="waitTime">等待秒數</param>
    /// <param name="idolid">偶像ID</param>
    /// <returns></returns>
    IEnumerator WaitIdolLine(float waitTime, int idolid)
    {
        // Registers the idol as having a pending reply so the load path and the queue rebuilds do
        // not start a second wait for it. Every exit below removes it again, the rebuild by
        // clearing the whole list.
        InvokeList.Add(idolid);
        // The newest chat id is kept. If the event changes during a wait, the coroutine drops its
        // entry and stops.
        int NowChatID = IdolData.GetBestNewTalkEvent().GetChatId;
        // Long waits are split: waitTime - 2.5 s, then marking read, then 2 s. A 10 s wait gives
        // 7.5 s plus 2 s. Waits of 3 s or less skip the first sleep.
        if (waitTime > 3f)
        {
            yield return new WaitForSeconds(waitTime - 2.5f);
            if (NowChatID != IdolData.GetBestNewTalkEvent().GetChatId)
            {
                InvokeList.Remove(idolid);
                yield break;
            }
        }
        // The idol's messages are marked read before the reply. The open window also updates when
        // it shows this idol.
        Game.GameApp.Instance.SelfData.SelectIdol(idolid).ReadAllMsg();
        if (IdolId == idolid && manager.GetTopPage().Name == "TalkwindowPage")
        {
            TWC.PlayerMsgRead();
        }

        yield return new WaitForSeconds(2f);
        if (NowChatID != IdolData.GetBestNewTalkEvent().GetChatId)
        {
            InvokeList.Remove(idolid);
            yield break;
        }
        // When the delay end moved into the future during the wait, every queued wait is rebuilt
        // from the stored end times and this coroutine ends.
        if (Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetDelayEnd > ServerTime.Now.DateTime)
        {
            PauseResetCoroutines();
            yield break;
        }
        // The idol is put on quick while its reply is delivered, so PlayerEnterCheck does not
        // charge for a quick reply and the quick button is drawn inactive.
        Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetOnQuick = true;
        // Cancels the notification scheduled for this chat in SetIdolLine.
        LocalNotificationController.Instance.Cancel(int.Parse(IdolData.GetBestNewTalkEvent().GetChatId.ToString()));

        if (manager.GetTopPage().Name == "TalkwindowPage" && idolid == IdolId)
        {
            // Any open answer buttons are replaced by the quick-reply button.
            if (this.AnsObj.Count > 0)
            {
                OnQuickBtn(true);
            }
            if (panel.GetComponent<TalkwindowPagePanel>().InputBackGround != null)
            {
                // When the player's gift earns a gift back, it is shown 0.5 s before the idol's
                // text.
                string ReGiftName = DataProcessing.m_DataProcessing.CheckPlayerPassSprite(idolid, Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetBestNewTalkEvent().GetChatId);
                if (ReGiftName != string.Empty)
                {
                    yield return new WaitForSeconds(0.5f);
                    Add_TalkGift_idol(ReGiftName, idolid);
                }
                // Input and gift buttons are locked while the idol's lines are added, and unlocked
                // further down.
                panel.GetComponent<TalkwindowPagePanel>().InputBackGround.collider.enabled = false;
                panel.GetComponent<TalkwindowPagePanel>().IdolPassLine = true;
                SetOnAddIdolLine(true);
            }
        }

        yield return new WaitForSeconds(0.6f);
        Game.GameApp.Instance.SelfData.IdolDelayTimeEnd(idolid);
        string[] SSplit = { "<page>" };
        // The message is split on "<page>", and each page is delivered 0.2 s apart as its own
        // line.
        string[] ChatMsg = CommonData.Instance.talkDataTable.Get_Massage(Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetBestNewTalkEvent().GetChatId).Split(SSplit, System.StringSplitOptions.RemoveEmptyEntries);
        if (ChatMsg.Length > 1)
        {
            for (int Cl = 0; Cl < ChatMsg.Length; Cl++)
            {
                CheckMsgBeforeAddIdolLine(idolid, Cl);
                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            CheckMsgBeforeAddIdolLine(idolid, 0);
        }
        SetOnAddIdolLine(false);
        // The idol is removed from the queue once its lines are delivered.
        InvokeList.Remove(idolid);

        if (manager.GetTopPage().Name == "TalkwindowPage" && panel.GetComponent<TalkwindowPagePanel>().InputBackGround != null && idolid == IdolId)
        {
            panel.GetComponent<TalkwindowPagePanel>().InputBackGround.collider.enabled = true;
            panel.GetComponent<TalkwindowPagePanel>().IdolPassLine = false;
        }
        // Refreshes the main page badge and saves the idol's data.
        manager.mainPage.SetMessageCount();
        SaveTalkEvent(idolid);
    }

    /// <summary>
    /// 進入AVG事件頁面
    /// </summary>
    /// <param name="ChatId">事件的對話ID</param>
    public void GoToEvent(int ChatId)
    {
        // Hides the main heading and menu, and destroys the chat content before pushing the event
        // page.
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(false);
        FakeHiding();
        meetEventPage = manager.PushPage("MeetEventPage") as MeetEventPage;
        IdolData.ReSetTalkEventIndexId();
        // Event types 2 and 3 open the newest event in normal mode. Other types replay the event
        // for ChatId in review mode, with the transition effect.
        if (IdolData.GetBestNewTalkEvent().GetEventType == 2 || IdolData.GetBestNewTalkEvent().GetEventType == 3)
        {
            meetEventPage.SetUpUseNormalMode(IdolId, IdolData.GetBestNewTalkEvent().GetChatId);
        }
        else
        {
            meetEventPage.SetUpUseReviewMode(IdolId, IdolData.FindTalkEventIndexWithChatId(ChatId));
            PlayTransOutSFX();
        }
        // Rebuilds the chat log when the event page closes.
        meetEventPage.m_OnClosePage = LoadLogDateAfterTransOut;
    }

    /// <summary>
    /// 前往偶像詳細資料頁面
    /// </summary>
    public void GotoIdolInfo()
    {
        // The completion method is passed by name, so GotoIdolInfoCompleted must keep its name.
        PlayLeaveAnimation("GotoIdolInfoCompleted");
    }

    /// <summary>
    /// 離開動畫結束後開啟偶像詳細資料頁面
    /// </summary>
    private void GotoIdolInfoCompleted()
    {
        // Hides the chat content, pushes idol info, passes the main-button delegate when one is
        // set, and opens this idol.
        FakeHiding();
        idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage;
        if (SetMainBtn != null)
        {
            idolInfoPage.GetComponent<IdolInfoPage>().SetMainBtn = SetmainBtn;
        }
        idolInfoPage.GetComponent<IdolInfoPage>().SetIdolIDAndInfo(IdolId, "TalkWindowPage");
    }

    /// <summary>
    /// 播放轉場特效
    /// </summary>
    private void PlayTransOutSFX()
    {
        // The transition effect is scaled to 860 by 640 and turned 270 degrees around X under the
        // panel.
        GameObject sfx = NGUITools.AddChild(panel, panel.GetComponent<TalkwindowPagePanel>().F4_sfx_trans_out);
        sfx.transform.localScale = new Vector3(860f, 640f, 640f);
        sfx.transform.Rotate(new Vector3(270f, 0f, 0f));
    }

    /// <summary>
    /// 設定未讀訊息數量
    /// </summary>
    private void SetMessageCount()
    {
        // The count comes from MainPage. A count of 0 or less hides the badge's parent, and a
        // missing label skips the update.
        MainPage MP = manager.GetPage("MainPage") as MainPage;
        UILabel MessageCount = panel.GetComponent<TalkwindowPagePanel>().MessageCount;
        int Count = MP.GetMessageCount();
        if (MessageCount != null)
        {
            if (Count > 0)
            {
                MessageCount.transform.parent.gameObject.SetActive(true);
                MessageCount.text = Count.ToString();
            }
            else
            {
                MessageCount.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 購買禮物
    /// </summary>
    /// <param name="ProductType">商品類型</param>
    /// <param name="Cost">花費</param>
    /// <param name="CharPicId">禮物圖片ID</param>
    /// <param name="CostType">付費類型</param>
    /// <param name="Amount">購買量</param>
    private void Cost(Game.ProductType ProductType, int Cost, int CharPicId, int CostType, int Amount)
    {
        // Builds the JSON keys Cost, CostType, GiftId, Amount and IdolId. The gift id comes from
        // the favorpic table and is kept in statGiftId with statamount for _Cost.
        manager.DelayShowWaitingBox(0.5f);
        Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _Cost;
        Dictionary<string, string> CostData = new Dictionary<string, string>();
        CostData.Add("Cost", Cost.ToString());
        CostData.Add("CostType", CostType.ToString());
        // When Amount or CharPicId is 0, the gift keys are left out and statGiftId is unchanged.
        if (Amount != 0 && CharPicId != 0)
        {
            int GiftId = CommonData.Instance.favorpicTable.Get_GiftId(CharPicId);
            CostData.Add("GiftId", GiftId.ToString());
            CostData.Add("Amount", Amount.ToString());
            statGiftId = GiftId;
            statamount = Amount;
        }
        CostData.Add("IdolId", IdolId.ToString());
        string Json = MiniJSON.Json.Serialize(CostData);
        Game.GameApp.Instance.MsgHandler.PurchaseProduct(ProductType, Json);
        manager.OnDealWithFailConnect = BackBtn;
    }

    /// <summary>
    /// 購買聊天相關的商品
    /// </summary>
    /// <param name="ProductType">商品類型</param>
    /// <param name="Cost">花費</param>
    /// <param name="m_CostType">付費類型</param>
    private void Cost(Game.ProductType ProductType, int Cost, PassCostType m_CostType)
    {
        // Each product type gets its own purchase listener. Only one listener slot exists, so a
        // new purchase replaces the handler of any earlier one.
        manager.DelayShowWaitingBox(0.5f);
        Dictionary<string, string> CostData = new Dictionary<string, string>();
        if (ProductType == Game.ProductType.ChatHurry)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _HurryCost;
        }
        else if (ProductType == Game.ProductType.ChatOption)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _OptionCost;
        }
        else if (ProductType == Game.ProductType.ChatRecoverBattery)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _OnRecoverAllStamina;
        }
        else if (ProductType == Game.ProductType.ChatReplayStory)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _OnReStory;
        }
        else if (ProductType == Game.ProductType.ChatReplayChapter)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _OnReChat;
            // A chapter replay also sends the newest event's chat id.
            CostData.Add("ChatId", IdolData.GetBestNewTalkEvent().GetChatId.ToString());
        }
        else
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = _Cost;
        }
        CostData.Add("Cost", Cost.ToString());
        CostData.Add("CostType", ((int)m_CostType).ToString());
        CostData.Add("IdolId", IdolId.ToString());
        string Json = MiniJSON.Json.Serialize(CostData);
        Game.GameApp.Instance.MsgHandler.PurchaseProduct(ProductType, Json);
        manager.OnDealWithFailConnect = BackBtn;
    }

    /// <summary>
    /// 購買禮物的回呼函數
    /// </summary>
    /// <param name="Msg">購買的結果</param>
    private void _Cost(WebMsg Msg)
    {
        // Success and Duplicated both count as bought. The cards are added under statGiftId, then
        // the first gift page and the counts are rebuilt.
        Game.PurchaseProductMsg temp = (Game.PurchaseProductMsg)Msg;
        if (statGiftId != 0)
        {
            if (temp.m_Result == Game.PurchaseProductResult.Success || temp.m_Result == Game.PurchaseProductResult.Duplicated)
            {
                Game.GameApp.Instance.SelfData.AddCard(statGiftId.ToString(), statamount);
                CreatGiftBtn(0);
                statGiftId = 0;
                ResetGiftCount();
            }
        }
        manager.CloseWaitingBox();
    }

    /// <summary>
    /// 購買催促回話的回呼函數
    /// </summary>
    /// <param name="Msg">購買的結果</param>
    private void _HurryCost(WebMsg Msg)
    {
        // After a successful charge the panel's AddTalkLine posts the pending line. On any other
        // result only the waiting box closes.
        Game.PurchaseProductMsg temp = (Game.PurchaseProductMsg)Msg;
        if (temp.m_Result == Game.PurchaseProductResult.Success || temp.m_Result == Game.PurchaseProductResult.Duplicated)
        {
            statGiftId = 0;
            panel.GetComponent<TalkwindowPagePanel>().AddTalkLine();
        }
        manager.CloseWaitingBox();
    }

    /// <summary>
    /// 購買付費選項的回呼函數
    /// </summary>
    /// <param name="Msg">購買的結果</param>
    private void _OptionCost(WebMsg Msg)
    {
        // Same flow for a paid answer option: the panel adds the line once the charge succeeded.
        Game.PurchaseProductMsg temp = (Game.PurchaseProductMsg)Msg;
        if (temp.m_Result == Game.PurchaseProductResult.Success || temp.m_Result == Game.PurchaseProductResult.Duplicated)
        {
            statGiftId = 0;
            panel.GetComponent<TalkwindowPagePanel>().AddTalkLine();
        }
        manager.CloseWaitingBox();
    }

    /// <summary>
    /// 儲存清單資訊
    /// </summary>
    /// <param name="idolid">偶像ID</param>
    private void SaveTalkEvent(int idolid)
    {
        // Writes the idol's data, its talk list and its talk gifts through SelfData.
        Game.GameApp.Instance.SelfData._setIdolData(idolid);
        Game.GameApp.Instance.SelfData._setIdolTalkListData(idolid);
        Game.GameApp.Instance.SelfData._setIdolTalkGiftData(idolid);
    }

    #region 防Error Code

    /// <summary>
    /// 取消正在排隊的偶像對話並重新排列
    /// </summary>
    private void PauseResetCoroutines()
    {
        // Copies and clears InvokeList, then stops every coroutine, which includes the voice
        // timers and the waiting-box closer.
        List<int> tempList = new List<int>();

        for (int i = 0; i < InvokeList.Count; i++)
        {
            tempList.Add(InvokeList[i]);
        }
        InvokeList.Clear();
        StopAllCoroutines();
        for (int i = 0; i < tempList.Count; i++)
        {
            DateTime tempIdolDelayTimeEnd = Game.GameApp.Instance.SelfData.SelectIdol(tempList[i]).GetDelayEnd;
            long LongEndTime = GUtTime.DateTimeToTimeStamp(tempIdolDelayTimeEnd);
            long LongNowTime = GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);

            // Each wait is rebuilt from the stored end time plus one second. An end 30 s away
            // gives 31 s, and a reply already due starts at once.
            double passTime = (LongEndTime - LongNowTime) + 1;

            if (passTime <= 0)
            {
                StartCoroutine(WaitIdolLine(0f, tempList[i]));
            }
            else
            {
                StartCoroutine(WaitIdolLine((float)passTime, tempList[i]));
            }
        }
        tempList.Clear();
    }

    /// <summary>
    /// 當下回到程式時 
    /// </summary>
    private void PauseBackCheck()
    {
        // The waits from before the pause are stopped with the voice timers, and the voice
        // timers are released, so CheckVoiceTime and each chat as it loads start them again.
        PauseResetCoroutines();
        foreach (Game.IdolTalkData idol in Game.GameApp.Instance.SelfData.GetIdolTalk)
        {
            talkwindowVoice.StartCotoutuneDone(idol.GetId);
        }
        CheckVoiceTime();
    }


    /// <summary>
    /// Runs only when the app resumes. It refreshes stamina from the server behind a waiting box,
    /// then rebuilds the reply waits and voice timers from the stored end times.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
			manager.DelayShowWaitingBox(0.5f);
            Game.GameApp.Instance.MsgHandler.Listener.OnRefreshStamina = RefreshStamina;
            Game.GameApp.Instance.MsgHandler.RefreshStamina();
            PauseBackCheck();
        }
    }
    #endregion 防Error Code
    #endregion Set Function
}
