/*
 * Shows and edits one account's idol-call schedule, with the start/end hours and on/off state
 * stored in PlayerPrefs under keys prefixed by the account id. Show builds the panel through
 * SetupUI the first time, and on later shows reactivates Contents and refreshes the counters, hour
 * labels and switch from those prefs. SetupUI binds the panel's click delegates to this class's
 * handlers, runs a step-by-step tutorial on the first visit and subscribes to IdolCallManager's
 * fire and finish callbacks. The switch, the setting-done button and drags on the time controls
 * keep _IsSwitchOn, the "IdolCallIsSetting" pref and IdolCallManager's schedule in step.
 * GetFireTimeInfo and GetFireTimeSec turn the chosen hour window into a seconds offset from now
 * and a random moment within one slice of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using MiniJSON;

/// <summary>
/// A UIPageManager page; the manager calls Initialize once, then Show and Hide as the page is
/// pushed, revealed again or popped.
/// </summary>
public class IdolCallSettingPage : UIPageManager.UIPage
{
    /// <summary>
    /// Instantiated prefab root; null means the UI is not built, which Show uses to choose between
    /// SetupUI and a refresh, and Hide sets it back to null.
    /// </summary>
    GameObject panel;
    GameObject Contents;
    MainPage main;
    UIPageManager manager;
    IdolCallSettingPagePanel CIdolCallSettingPagePanel;
    private bool _showSettingDoneTip = true;
    /// <summary>
    /// True from GoIdolCallTutorial until the next runSettingDone, which passes it to
    /// IdolCallManager.SetIdolCall and then clears it, so only the first schedule made after the
    /// tutorial carries the flag.
    /// </summary>
    private bool _IsTutorial = false;
    private bool OnTutorialStep2 = false;
    private int TutorialStartTime;
    private int TutorialEndTime;
    /// <summary>
    /// Mirrors the "IdolCallIsSetting" pref when InitSwitch runs; it decides the switch layout in
    /// SetSwitchStatus and whether OnDragFinish cancels the schedule.
    /// </summary>
    private bool _IsSwitchOn = false;
    private GameObject SwitchTipBox;
    /// <summary>
    /// One overlay per tutorial step; Tutorial6 is built from the same prefab as Tutorial0, and
    /// DestroyTutorial destroys every one of them.
    /// </summary>
    private GameObject Tutorial0;
    private GameObject Tutorial1;
    private GameObject Tutorial2;
    private GameObject Tutorial3;
    private GameObject Tutorial4;
    private GameObject Tutorial5;
    private GameObject Tutorial6;
    private GameObject _teachingInfoBox;
	/// <summary>
	/// The single click handler on the info box background; each tutorial step moves it on by
	/// rewriting functionName.
	/// </summary>
	private UIButtonMessage _teachingButtonMessage;


    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "IdolCallSettingPage"; }
    }

    /// <summary>
    /// On a first show SetupUI builds everything; when the page is shown again after a child page
    /// it reactivates Contents, which the push handlers hid, and reloads the counts, hour labels
    /// and switch, since these may have changed elsewhere.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            Contents.SetActive(true);
            SetCallPeopleNumber();
            InitTimer();
            InitSwitch();
            RefreshTodayCalledTimes();
            manager.mainPage.SetMainMenuEnble(false);
        }
        else
        {
            SetupUI(p.PagePanel.gameObject);
        }
    }

    public override void Hide()
    {
        // DestroyImmediate removes the panel within the same frame, and CleanUp then clears the
        // reference so the next Show rebuilds it.
        UnityEngine.Object.DestroyImmediate(panel);
        CleanUp();
    }

    void CleanUp()
    {
        panel = null;
    }

    void Awake()
    {
    }

    void Update()
    {
    }

    private int firstTime;

    /// <summary>
    /// The panel must be instantiated and CIdolCallSettingPagePanel assigned before any other step
    /// here, because the label, tutorial and refresh methods all read them.
    /// </summary>
    private void SetupUI(GameObject parent)
    {
        GameApp.Instance.SelfData._setTalkList();
        manager.mainPage.EnableAllMenuBar(false);

        var asset = Resources.Load("UI/Prefabs/IdolCallSettingPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, asset);
        panel.transform.localPosition = new Vector3(0, 0, -50);

        manager.mainPage.HeadingEnable(false);

        CIdolCallSettingPagePanel = panel.GetComponent<IdolCallSettingPagePanel>();
        Contents = CIdolCallSettingPagePanel.Contents;
        CIdolCallSettingPagePanel.OnBackBtnClick = OnBackBtnClick;
        CIdolCallSettingPagePanel.OnCallingListClick = OnCallingListClick;
        CIdolCallSettingPagePanel.OnCallTimesClick = OnCallTimesClick;
        CIdolCallSettingPagePanel.OnTimeLeftClick = OnTimeLeftClick;
        CIdolCallSettingPagePanel.OnSettingDone = OnSettingDone;
        CIdolCallSettingPagePanel.OnSwitchClick = OnSwitchClick;
        CIdolCallSettingPagePanel.OnCallMeNowClick = OnCallMeNowClick;
        CIdolCallSettingPagePanel.OnDragFinish = OnDragFinish;
        CIdolCallSettingPagePanel.OnTimeSettingClick = OnTimeSettingClick;
        CIdolCallSettingPagePanel.OnCallingRecordClick = OnCallingRecordClick;
        CIdolCallSettingPagePanel.OnBuyButtonClick = OnBuyButtonClick;
        CIdolCallSettingPagePanel.OnTodayCallTimesReset = OnTodayCallTimesReset;

        CIdolCallSettingPagePanel.TopLabel.text = CommonData.Instance.uiContentTable.FindString(6601);
        CIdolCallSettingPagePanel.CallTimeSettingLabel.text = CommonData.Instance.uiContentTable.FindString(6617);
        CIdolCallSettingPagePanel.IdolListLabel.text = CommonData.Instance.uiContentTable.FindString(6602);
        CIdolCallSettingPagePanel.CallTimesLabel.text = CommonData.Instance.uiContentTable.FindString(6681);
        CIdolCallSettingPagePanel.EditButonLabel.text = CommonData.Instance.uiContentTable.FindString(6618);

        // Registers the back action by method name, so the manager reaches OnBackBtnClick through
        // a Unity message to this GameObject.
        manager.SetBackFunction(this.gameObject, "OnBackBtnClick");

        // The one-time message is shown only when the tutorial has already been finished (flag
        // nonzero) and the per-account marker is missing; setting the marker stops it from showing
        // again. On a first visit the tutorial runs instead and this message is skipped.
        if (!PlayerPrefs.HasKey( GameApp.Instance.SelfData.AccountID + "FirstIdolCallSettingFromLogin") && PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "IdolCallTutorial",0) != 0)
        {
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(6652), CommonData.Instance.uiContentTable.FindString(6653), this.gameObject, string.Empty);
            PlayerPrefs.SetInt( GameApp.Instance.SelfData.AccountID + "FirstIdolCallSettingFromLogin", 1);
        }

        // The tutorial flag stays 0 until OnGoToStep7 writes 1, so leaving the page before that
        // step restarts the tutorial on the next build.
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallTutorial", 0) == 0)
        {
            GoIdolCallTutorial();
        }

        SetCallPeopleNumber();
        RefreshTodayCalledTimes();
        InitButton();
        InitTimer();
        InitSwitch();

        // Plain assignment, not +=, so only the most recently built page instance receives the
        // manager's callbacks.
        CDaemon<IdolCallManager>.Instance.OnControllerCallFire = OnControllerCallFire;
        CDaemon<IdolCallManager>.Instance.OnControllerCallFinish = OnControllerCallFinish;
    }

    /// <summary>
    /// Pref value 1 means a schedule was turned on, so the setting-done button is disabled; any
    /// other value or a missing key enables it. isInit true snaps the switch bar into place without
    /// a tween.
    /// </summary>
    void InitSwitch()
    {
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting", 0) == 1)
        {
            _IsSwitchOn = true;
            EnableSettingButton(false);
        }
        else
        {
            _IsSwitchOn = false;
            EnableSettingButton(true);
        }

        SetSwitchStatus(true);
    }

    void InitButton()
    {
        firstTime = 0;


        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IdolCallSetStartDateTime"))
        {

        }
    }

    /// <summary>
    /// Hours are stored as ints and shown as "HH:00", e.g. 7 becomes "07:00"; a missing key leaves
    /// the label as the prefab set it.
    /// </summary>
    void InitTimer()
    {
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IdolCallStartTime"))
        {
            panel.GetComponent<IdolCallSettingPagePanel>().Time1.text = (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallStartTime").ToString().PadLeft(2, '0') + ":00");
        }

        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "IdolCallEndTime"))
        {
            panel.GetComponent<IdolCallSettingPagePanel>().Time2.text = (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolCallEndTime").ToString().PadLeft(2, '0') + ":00");
        }
    }

    /// <summary>
    /// Tutorial overlays are destroyed and the hour choice is saved before popping; the menu bar is
    /// turned back on because SetupUI turned it off.
    /// </summary>
    void OnBackBtnClick()
    {
        DestroyTutorial();
        RememberSettingTimes();
        manager.PopPage();
        manager.mainPage.EnableAllMenuBar(true);
    }

    /// <summary>
    /// Hours are saved first so the child page and later shows see the current choice; Show
    /// reactivates Contents when this page comes back.
    /// </summary>
    void OnCallingListClick()
    {
        RememberSettingTimes();
        manager.PushPage("IdolCallListPage");
        Contents.SetActive(false);
    }

    /// <summary>
    /// Remaining calls are MaxCallingTimes minus TodayCalledTimes, e.g. max 3 and 1 called gives
    /// "2" in place of &lt;$t&gt;. The message text is picked by the max value, with a separate
    /// text for each of 1 to 5 and a default for every other value.
    /// </summary>
    void OnCallTimesClick()
    {
        int TodayCanCallAmount = GameApp.Instance.SelfData.MaxCallingTimes - GameApp.Instance.SelfData.TodayCalledTimes;

        int IdolCallTextId = 7022;

        switch (GameApp.Instance.SelfData.MaxCallingTimes)
        {
            case 1: IdolCallTextId = 7033;
                break;
            case 2: IdolCallTextId = 7034;
                break;
            case 3: IdolCallTextId = 7035;
                break;
            case 4: IdolCallTextId = 7036;
                break;
            case 5: IdolCallTextId = 7037;
                break;
            default: IdolCallTextId = 7022;
                break;
        }

        CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(IdolCallTextId).Replace("<$t>", TodayCanCallAmount.ToString()), this.gameObject, string.Empty);
    }

    void OnTimeLeftClick()
    {
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(6688) , this.gameObject, string.Empty);
    }

    /// <summary>
    /// Cancelling before scheduling leaves only the new schedule pending with IdolCallManager; the
    /// switch is then marked on and the setting button disabled until a drag or the switch turns it
    /// off.
    /// </summary>
    void runSettingDone()
    {
        RememberSettingTimes();
        
        CancelIdolCallNotification();
            SetIdolCallNotification(_IsTutorial);

        _IsSwitchOn = true;
        EnableSettingButton(false);

        if (_IsTutorial == true)
        {
            _IsTutorial = false;
        }
    }

    void OnTimeSettingClick()
    {
        // Hands this page's component to the pushed time-setting page through Init.
        IdolCallTimeSettingPage page = manager.PushPage("IdolCallTimeSettingPage") as IdolCallTimeSettingPage;
        page.Init(gameObject.GetComponent<IdolCallSettingPage>());
        Contents.SetActive(false);
    }

    void OnCallingRecordClick()
    {
        manager.PushPage("IdolCallRecordPage");
        Contents.SetActive(false);
    }


    void OnBuyButtonClick()
    {
        Contents.SetActive(false);
        // Hides this page's contents and opens InLotteryPage, passing 4 to InitPage.
        InLotteryPage InLottery = manager.PushPage("InLotteryPage") as InLotteryPage;
        InLottery.InitPage(4);
    }

    /// <summary>
    /// InitTimer first reloads the hour labels from prefs, then runSettingDone saves the panel's
    /// current hours and reschedules. The "IdolCallIsSetting" pref is not written here, only in
    /// OnSwitchClick.
    /// </summary>
    public void OnSettingDone()
    {
        InitTimer();
        runSettingDone();
        _IsSwitchOn = true;
    }

    /// <summary>
    /// Turning on writes pref 1 and schedules through OnSettingDone. Turning off cancels the
    /// schedule, writes 0 and resets IdolCallManager. Both paths show a tip, then SetSwitchStatus
    /// tweens the bar, since isInit is left false.
    /// </summary>
    void OnSwitchClick()
    {
        if (_IsSwitchOn == false)
        {
            _IsSwitchOn = true;
            _showSettingDoneTip = false;
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting", 1);

            OnSettingDone();
            ShowSwitchTipBox(1);
        }
        else
        {
            CancelIdolCallNotification();
            _IsSwitchOn = false;
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting", 0);
            CDaemon<IdolCallManager>.Instance.ResetIdolCall();
            ShowSwitchTipBox(2);
        }
        SetSwitchStatus();
    }

    void OnCallMeNowClick()
    {
        // The dialog's result is sent back by name to CallMeNowResult.
        CDaemon<CUIManager>.Instance.UIDialog(null, CommonData.Instance.uiContentTable.FindString(7028), this.gameObject, "CallMeNowResult");
    }

    /// <summary>
    /// Acts only when the packet id is 1. Gold is compared with the "CallNow" game setting, and the
    /// purchase listener is set before the request so the reply reaches CallMeNowCallBack. The
    /// receipt data is an empty JSON object.
    /// </summary>
    void CallMeNowResult(ResultPacket packet)
    {
        if (packet.m_id == 1)
        {
            if (GameApp.Instance.SelfData.GoldCoin >= (int)CommonData.Instance.GameSettings.Get("CallNow").n)
            {
                manager.ShowWaitingBox();
                GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = CallMeNowCallBack;
                var ReceiptData = new Dictionary<string, string>();
                GameApp.Instance.MsgHandler.PurchaseProduct(ProductType.IdolCallNow,Json.Serialize(ReceiptData));
            }
            else
            {
                // The gold-shortage popup is deferred by 0.1 s through Invoke.
                Invoke("ShowGoldNotEnough", 0.1f);
            }
        }
    }

    /// <summary>
    /// A Duplicated result is handled the same as Success: the paid call fires and the counters
    /// refresh. Every other result shows the failure message 0.1 s later.
    /// </summary>
    void CallMeNowCallBack(WebMsg Msg)
    {
        manager.CloseWaitingBox();

        PurchaseProductMsg TempMsg = (PurchaseProductMsg)Msg;

        if(TempMsg.m_Result == PurchaseProductResult.Success || TempMsg.m_Result == PurchaseProductResult.Duplicated)
        {
            CDaemon<IdolCallManager>.Instance.FireIdolCallByDiamond();
            RefreshTodayCalledTimes();
        }
        else
        {
            Invoke("CallMeNowFaild", 0.1f);
        }
    }

    void CallMeNowFaild()
    {
        CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(9005), this.gameObject, string.Empty, true);
    }

    void CallTimesAttendMax()
    {
        CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6655), null, string.Empty);
    }

    /// <summary>
    /// Type 1 shows the "on" child, type 2 the "off" child, and any other value neither. The box is
    /// parented to the manager's GUI2Panel and destroyed after 1 s.
    /// </summary>
    void ShowSwitchTipBox(int type)
    {
        var asset = Resources.Load("UI/Prefabs/IdolCallSwitchTipBox") as GameObject;
        SwitchTipBox = NGUITools.AddChild(manager.GUI2Panel, asset);
        SwitchTipBox.transform.localPosition = new Vector3(0, 0, -50);
        if (type == 1)
        {
            SwitchTipBox.transform.FindChild("1OnTip").gameObject.SetActive(true);
        }
        else if(type == 2)
        {
            SwitchTipBox.transform.FindChild("2OffTip").gameObject.SetActive(true);
        }
        Invoke("DestroySwitchTipBox", 1f);
    }

    void DestroySwitchTipBox()
    {
        Destroy(SwitchTipBox);
    }

    /// <summary>
    /// On places the bar at x 29, shows TimeBar, sets the background's y scale to 170 and moves the
    /// buy button to y -60. Off uses x 186, hides TimeBar and uses 112 and -3.3. Outside init the
    /// bar slides there in a 0.05 s tween.
    /// </summary>
    void SetSwitchStatus(bool isInit = false)
    {
        if (_IsSwitchOn)
        {
            if (isInit)
            {
                CIdolCallSettingPagePanel.SwitchBar.transform.localPosition = new Vector3(29f,272.5f,0f);
            }
            else
            {
                TweenPosition.Begin(CIdolCallSettingPagePanel.SwitchBar,0.05f,new Vector3(29f,272.5f,0f));
            }
            CIdolCallSettingPagePanel.TimeBar.SetActive(true);
            CIdolCallSettingPagePanel.TimeSettingSmallBG.transform.localScale = new Vector3(CIdolCallSettingPagePanel.TimeSettingSmallBG.transform.localScale.x, 170, CIdolCallSettingPagePanel.TimeSettingSmallBG.transform.localScale.z);
            CIdolCallSettingPagePanel.BuyingButton.transform.localPosition = new Vector3(0f, -60f,0f);
        }
        else
        {
            
            if (isInit)
            {
                CIdolCallSettingPagePanel.SwitchBar.transform.localPosition = new Vector3(186f, 272.5f, 0f);
            }
            else
            {
                TweenPosition.Begin(CIdolCallSettingPagePanel.SwitchBar, 0.05f, new Vector3(186f, 272.5f, 0f));
            }
            CIdolCallSettingPagePanel.TimeBar.SetActive(false);
            CIdolCallSettingPagePanel.TimeSettingSmallBG.transform.localScale = new Vector3(CIdolCallSettingPagePanel.TimeSettingSmallBG.transform.localScale.x, 112, CIdolCallSettingPagePanel.TimeSettingSmallBG.transform.localScale.z);
            CIdolCallSettingPagePanel.BuyingButton.transform.localPosition = new Vector3(0f, -3.3f, 0f);
        }
    }

    /// <summary>
    /// Acts only when the packet id is 1. With at least 40 gold, 40 is taken from the local gold
    /// count, the cap is raised by AddCallMaxTime and the schedule is rebuilt through
    /// OnSettingDone.
    /// </summary>
    void AddMaxTimesResult(ResultPacket packet)
    {
        if (packet.m_id == 1)
        {
            if (GameApp.Instance.SelfData.GoldCoin >= 40)
            {
                GameApp.Instance.SelfData.GoldCoin -= 40;
                AddCallMaxTime();
                _showSettingDoneTip = false;
                OnSettingDone();
            }
            else
            {
                Invoke("ShowGoldNotEnough", 0.1f);
            }
        }
    }

    void ShowGoldNotEnough()
    {
        manager.ShowGoldNotEnough();
    }

    /// <summary>
    /// The cap is three calls per listed idol, e.g. 4 idols gives 12. At or above the cap a message
    /// is shown 0.1 s later; otherwise the max rises by one, the labels refresh and
    /// SetIdolCallTimes stores the new counts.
    /// </summary>
    void AddCallMaxTime()
    {
        if (GameApp.Instance.SelfData.MaxCallingTimes >= GameApp.Instance.SelfData.IdolCallDataList.Count * 3)
        {
            Invoke("AttendMaxTimes", 0.1f);
        }
        else
        {
            GameApp.Instance.SelfData.MaxCallingTimes += 1;
            RefreshTodayCalledTimes();
            GameApp.Instance.SelfData.SetIdolCallTimes();
        }
    }

    /// <summary>
    /// Fills &lt;$People&gt; with the idol count and &lt;$t&gt; with the cap, e.g. 4 and 12.
    /// </summary>
    void AttendMaxTimes()
    {
        int IdolCount = GameApp.Instance.SelfData.IdolCallDataList.Count;
        string str = CommonData.Instance.uiContentTable.FindString(6614).Replace("<$People>", IdolCount.ToString());
        str = str.Replace("<$t>", (IdolCount * 3).ToString());
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, str, this.gameObject, string.Empty);
    }

    /// <summary>
    /// Only idols with CanCatchCall set are counted; the label gets a fixed suffix after the
    /// number.
    /// </summary>
    void SetCallPeopleNumber()
    {
        int count = 0;
        foreach (var d in GameApp.Instance.SelfData.IdolCallDataList)
        {
            if (d.CanCatchCall == true)
            {
                count++;
            }
        }
        panel.GetComponent<IdolCallSettingPagePanel>().CallPeopleNumber.text = count.ToString() + "人";
    }

    /// <summary>
    /// The null check is needed because this is public and is also reached from IdolCallManager
    /// callbacks, which may fire after Hide has cleared panel.
    /// </summary>
    public void RefreshTodayCalledTimes()
    {
        if (panel == null)
        {
            return;
        }

        // With max 3, 1 normal call and 1 diamond call, TodayCalledTimes shows 3, CalledTimesLeft
        // shows 2 (normal plus diamond) and IconTimesLeft shows 2 (max minus normal only).
        int TodayCanCallAmount = GameApp.Instance.SelfData.MaxCallingTimes - GameApp.Instance.SelfData.TodayCalledTimes;

        panel.GetComponent<IdolCallSettingPagePanel>().TodayCalledTimes.text = CommonData.Instance.uiContentTable.FindString(6638).Replace("<$t>", GameApp.Instance.SelfData.MaxCallingTimes.ToString()); ;
    panel.GetComponent<IdolCallSettingPagePanel>().CalledTimesLeft.text = CommonData.Instance.uiContentTable.FindString(6638).Replace("<$t>", (GameApp.Instance.SelfData.TodayCalledTimes + GameApp.Instance.SelfData.TodayCalledTimesByDiamond).ToString());
        panel.GetComponent<IdolCallSettingPagePanel>().IconTimesLeft.text = TodayCanCallAmount.ToString();
    }

    void SetIdolCallNotification(bool IsTutorial = false)
    {
        CDaemon<IdolCallManager>.Instance.SetIdolCall(IsTutorial);
    }

    /// <summary>
    /// Runs when the manager fires a call; the labels are refreshed and the counts are stored
    /// through SetIdolCallTimes.
    /// </summary>
    void OnControllerCallFire()
    {
        RefreshTodayCalledTimes();
        GameApp.Instance.SelfData.SetIdolCallTimes();
    }

    void OnControllerCallFinish()
    {
        this.RefreshCallLog();
    }

	/// <summary>
	/// The log is refreshed only when the record page is the top page; otherwise nothing happens.
	/// </summary>
	void RefreshCallLog(){
		Debug.Log("RefreshCallLog");
		if(manager.GetTopPage().Name == "IdolCallRecordPage"){
			IdolCallRecordPage CresordPage = manager.GetTopPage() as IdolCallRecordPage;
			CresordPage.SetCallLog();
		}
	}

    public void CancelIdolCallNotification()
    {
        CDaemon<IdolCallManager>.Instance.CancelIdolCallSetting();
    }

    /// <summary>
    /// Saves the panel's current hours, which InitTimer later reads back into the labels.
    /// </summary>
    void RememberSettingTimes()
    {
        int StartTime = panel.GetComponent<IdolCallSettingPagePanel>().GetStartTime();
        int EndTime = panel.GetComponent<IdolCallSettingPagePanel>().GetEndTime();

        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallStartTime", StartTime);
        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallEndTime", EndTime);
    }

    /// <summary>
    /// Works in whole hours and wraps past midnight: start 22 and end 2 give 2+24-22 = 4 h = 14400
    /// s. Equal hours return only SecRange 0, with no StartSecFromNow key.
    /// </summary>
    Dictionary<string, int> GetFireTimeInfo()
    {
        Dictionary<string, int> FireInfo = new Dictionary<string, int>();
        RememberSettingTimes();

        int StartTime = panel.GetComponent<IdolCallSettingPagePanel>().GetStartTime();
        int EndTime = panel.GetComponent<IdolCallSettingPagePanel>().GetEndTime();

        int TimeSpan = 0;
        if (StartTime < EndTime)
        {
            TimeSpan = EndTime - StartTime;
        }
        else if (StartTime > EndTime)
        {
            TimeSpan = EndTime + 24 - StartTime;
        }
        else if (EndTime == StartTime)
        {
            FireInfo["SecRange"] = 0;
            return FireInfo;
        }
        Debug.Log("TimeSpan : " + TimeSpan.ToString());
        TimeSpan = TimeSpan * 60 * 60;

        // The current server hour decides the case. With window 9–17: at 8:15, StartSec = 3600-900
        // = 2700 and the range stays 28800. At 9:20, StartSec is 0 and the range is 28800-1200 =
        // 27600. At 10:30 the range becomes (17-10)*3600-1800 = 23400. At 18:00 the wait is
        // (9+24-18)*3600 = 54000.
        DateTime NowTime = ServerTime.Now.DateTime;

        int StartSec = 0;

        if (NowTime.Hour == StartTime)
        {
            StartSec = 0;
            TimeSpan -= (NowTime.Minute * 60);
        }
        else if (NowTime.Hour < StartTime)
        {
            StartSec = StartTime - NowTime.Hour;
            StartSec = StartSec * 60 * 60;

            StartSec -= (NowTime.Minute * 60);
        }
        else if (NowTime.Hour > StartTime)
        {
            if (StartTime < EndTime)
            {
                if (NowTime.Hour < EndTime)
                {
                    StartSec = 0;
                    TimeSpan = EndTime - NowTime.Hour;
                    TimeSpan = TimeSpan * 60 * 60;
                    TimeSpan -= (NowTime.Minute * 60);
                }
                else if (NowTime.Hour >= EndTime)
                {
                    StartSec = StartTime + 24 - NowTime.Hour;
                    StartSec = StartSec * 60 * 60;
                    StartSec -= (NowTime.Minute * 60);
                }
            }
            else if (StartTime > EndTime)
            {
                StartSec = 0;
                TimeSpan = EndTime + 24 - NowTime.Hour;
                TimeSpan = TimeSpan * 60 * 60;
                TimeSpan -= (NowTime.Minute * 60);
            }
        }

        System.Random TimeSpanRandom = new System.Random();

        // FireSec is written to the log; the returned dictionary holds only StartSecFromNow and
        // SecRange. Random.Next excludes its upper bound.
        int FireSec = StartSec + TimeSpanRandom.Next(1,TimeSpan);

        Debug.Log("FireSec : " + FireSec.ToString());

        FireInfo["StartSecFromNow"] = StartSec;
        FireInfo["SecRange"] = TimeSpan;

        return FireInfo;
    }

    /// <summary>
    /// Splits SecRange into MaxRound equal slices and picks a random second in slice Round. For
    /// range 28800 and 3 rounds the slice is 9600: round 1 falls in [1,9600), round 2 in
    /// [9601,19200) and round 3 in [19201,28800), each plus StartSecFromNow.
    /// </summary>
    int GetFireTimeSec(int Round,int MaxRound,Dictionary<string,int> FireTimeInfo)
    {
        int StartSec = FireTimeInfo["StartSecFromNow"];
        int TimeSpan = FireTimeInfo["SecRange"];

        int FireSec = 0;

        // Seeding from a new Guid's hash gives different sequences even when several generators
        // are created within the same clock tick.
        System.Random TimeSpanRandom = new System.Random(Guid.NewGuid().GetHashCode());


        if (Round == 1)
        {
            FireSec = StartSec + TimeSpanRandom.Next(1, TimeSpan / MaxRound);
        }
        else if (Round == MaxRound)
        {
            FireSec = StartSec + TimeSpanRandom.Next((TimeSpan / MaxRound) * (MaxRound - 1) + 1, TimeSpan);
        }
        else
        {
            FireSec = StartSec + TimeSpanRandom.Next((TimeSpan / MaxRound) * (Round - 1) + 1, (TimeSpan / MaxRound) * Round);
        }

        return FireSec;
    }

    /// <summary>
    /// Sets today's normal call count to 0, stores it and refreshes the labels.
    /// </summary>
    void OnTodayCallTimesReset()
    {
        GameApp.Instance.SelfData.TodayCalledTimes = 0;
        GameApp.Instance.SelfData.SetIdolCallTimes();
        RefreshTodayCalledTimes();
    }

    /// <summary>
    /// The info box sits at z -300, in front of the step overlays at -200. Its background gets a
    /// BoxCollider so the added UIButtonMessage can receive clicks, and each click calls the step
    /// named in functionName, starting with OnGoToStep2.
    /// </summary>
    void GoIdolCallTutorial()
    {
        _IsTutorial = true;

        var asset = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        _teachingInfoBox = NGUITools.AddChild(panel, asset);

        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7040);
        _teachingInfoBox.transform.localPosition = new Vector3(0f, -200f, -300f);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial0") as GameObject;
        Tutorial0 = NGUITools.AddChild(panel, asset1);
        Tutorial0.transform.localPosition = new Vector3(0f, 0f, -200f);
 
		GameObject _teachingInfoBox_Background;
	 	_teachingInfoBox_Background= _teachingInfoBox.GetComponent<TeachingInfoBox>().Background;
	 	_teachingInfoBox_Background.AddComponent<BoxCollider>();
	 	_teachingButtonMessage = _teachingInfoBox_Background.AddComponent<UIButtonMessage>();
	 	_teachingButtonMessage.target = this.gameObject;
		_teachingButtonMessage.functionName = "OnGoToStep2";
    }

    /// <summary>
    /// Each step destroys the previous overlay, sets the next text, adds the next overlay and
    /// points the click handler at the step after it.
    /// </summary>
    void OnGoToStep2()
    {
        Destroy(Tutorial0);
 
        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7041);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial1") as GameObject;
        Tutorial1 = NGUITools.AddChild(panel, asset1);
        Tutorial1.transform.localPosition = new Vector3(0f, 0f, -200f);
 
		_teachingButtonMessage.functionName = "OnGoToStep3";
    }

    void OnGoToStep3()
    {
        Destroy(Tutorial1);

        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7042);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial2") as GameObject;
        Tutorial2 = NGUITools.AddChild(panel, asset1);
        Tutorial2.transform.localPosition = new Vector3(0f, 0f, -200f);

		_teachingButtonMessage.functionName = "OnGoToStep4";
    }

    void OnGoToStep4()
    {
        Destroy(Tutorial2);

        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7043);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial3") as GameObject;
        Tutorial3 = NGUITools.AddChild(panel, asset1);
        Tutorial3.transform.localPosition = new Vector3(0f, 0f, -200f);

		_teachingButtonMessage.functionName = "OnGoToStep5";

    }

    void OnGoToStep5()
    {
        Destroy(Tutorial3);

        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7044);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial4") as GameObject;
        Tutorial4 = NGUITools.AddChild(panel, asset1);
        Tutorial4.transform.localPosition = new Vector3(0f, 0f, -200f);

		_teachingButtonMessage.functionName = "OnGoToStep6";
    }

    void OnGoToStep6()
    {
        Destroy(Tutorial4);

        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7045);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial5") as GameObject;
        Tutorial5 = NGUITools.AddChild(panel, asset1);
        Tutorial5.transform.localPosition = new Vector3(0f, 0f, -200f);

		// This step also sends the overlay's "2Button" messages to this page.
		Tutorial5.transform.FindChild("2Button").GetComponent<UIButtonMessage>().target = this.gameObject;
		_teachingButtonMessage.functionName = "OnGoToStep7";
    }

    /// <summary>
    /// Writing the tutorial flag here stops later builds from restarting it. A call is then forced
    /// from one randomly picked idol with CanCatchCall set, keyed "&lt;id&gt;-1"; if no idol
    /// qualifies, no call is made.
    /// </summary>
    void OnGoToStep7()
    {
        Destroy(Tutorial5);
        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolCallTutorial", 1);
        CDaemon<IdolCallManager>.Instance.ResetIdolCall();
  
        _teachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(7046);
 
        var asset1 = Resources.Load("UI/Prefabs/Tutorial/IdolCallTutorial0") as GameObject;
        Tutorial6 = NGUITools.AddChild(panel, asset1);
        Tutorial6.transform.localPosition = new Vector3(0f, 0f, -200f);

		_teachingButtonMessage.functionName = "OnEndStep";
  
        List<int> IdList = new List<int>();

        foreach(var d in GameApp.Instance.SelfData.IdolCallDataList)
        {
            if (d.CanCatchCall)
            {
                IdList.Add(d.IdolID);
            }
        }

        if (IdList.Count > 0)
        {
            System.Random RandomID = new System.Random();

            int IdolID = IdList[RandomID.Next(IdList.Count)];

            CDaemon<IdolCallManager>.Instance.ForceIdolCall(IdolID, IdolID.ToString()+"-1");
        }
        RefreshTodayCalledTimes();
    }

    /// <summary>
    /// Final click: removes the last overlay and the info box.
    /// </summary>
    void OnEndStep()
    {
        Destroy(Tutorial6);
		Destroy(_teachingInfoBox);
    }

    /// <summary>
    /// Enabled shows one table text and accepts clicks; disabled shows another and blocks them.
    /// </summary>
    void EnableSettingButton(bool enable)
    {
        UIImageButton _button = panel.GetComponent<IdolCallSettingPagePanel>().SettingDoneButton;
        UILabel _label = _button.transform.FindChild("Label").GetComponent<UILabel>();

        if (enable)
        {
            _button.isEnabled = true;
            _label.text = CommonData.Instance.uiContentTable.FindString(6660);
        }
        else
        {
            _button.isEnabled = false;
            _label.text = CommonData.Instance.uiContentTable.FindString(6667);
        }
    }

    /// <summary>
    /// Changing the hours after a schedule is active cancels it and re-enables the setting button,
    /// so the new hours apply only after confirming again. The "IdolCallIsSetting" pref is not
    /// changed here.
    /// </summary>
    void OnDragFinish()
    {
        if (_IsSwitchOn)
        {
            CancelIdolCallNotification();
            EnableSettingButton(true);
            _IsSwitchOn = false;
        }
    }

    /// <summary>
    /// Called from the back button, so leaving in the middle of the tutorial removes whatever
    /// overlays and info box it created.
    /// </summary>
    void DestroyTutorial()
    {
        Destroy(Tutorial0);
        Destroy(Tutorial1);
        Destroy(Tutorial2);
        Destroy(Tutorial3);
        Destroy(Tutorial4);
        Destroy(Tutorial5);
        Destroy(Tutorial6);
		Destroy(_teachingInfoBox);

    }
}
