/*
 * Runs a new-player tutorial as a numbered step stored in PlayerPrefs under a per-account key,
 * reached through one eagerly created shared instance. Each step method does its work only when
 * the stored step equals the value it expects. It then loads an overlay prefab under a given
 * parent, fills a TeachingInfoBox label from the UI content table, and turns the box's background
 * into a button that sends a named message to a target object. Finally it writes the next step to
 * PlayerPrefs and TeachID, so callers must hit the steps in order. The AVG helpers seed talk data,
 * push MeetEventPage and run a stored callback when that page closes, while the page-specific
 * tutorials at the end are gated by separate HasKey flags instead of the step counter.
 */
using UnityEngine;
using System;

public class TeachScript
{
    /// <summary>
    /// Signature of the callback stored in m_OnAVGEnd, which the MeetEventPage close handlers
    /// invoke once the scripted conversation page is closed.
    /// </summary>
    public delegate void OnAVGEnd();
    /// <summary>
    /// Not set or read anywhere within this class.
    /// </summary>
    public bool useFavorTeach = false;
    /// <summary>
    /// Set by ShowTeachAddidol. While true, ShowTalkTeaching and ShowTeachAddidol skip their work
    /// even when the stored step matches, so the talk-list overlay is added at most once per
    /// instance.
    /// </summary>
    public bool useTalkTeach = false;
    /// <summary>
    /// Set true by ShowGatherTeaching when it shows the gather overlay.
    /// </summary>
    public bool useGatherTeach = false;
    /// <summary>
    /// Set true by RankTeaching when it shows the rank overlay.
    /// </summary>
    public bool useRankTeach = false;
    /// <summary>
    /// Cleared to false by RankTeaching and both GiveGiftTeaching overloads.
    /// </summary>
    public bool lockAction = false;
    /// <summary>
    /// Step key built from the account ID plus a fixed suffix. As a field initializer on the
    /// singleton it is evaluated once when the instance is constructed, so it keeps the account ID
    /// from that moment.
    /// </summary>
    public string PFKey = Game.GameApp.Instance.SelfData.AccountID + "NewPlayerSteps";
    /// <summary>
    /// Overlay currently owned by the step methods, and the only object CloseNewTeaching destroys.
    /// Overlays created by ShowTeachAddidol, ShowTeachTalkWindow and ShowTeachFavorNotEnough are
    /// returned to the caller and never stored here.
    /// </summary>
    private GameObject TeachingObj = null;
    /// <summary>
    /// Parent saved by RankUpTeaching so that RankBackTeaching, which runs later as a callback with
    /// no arguments, can attach its overlay to the same panel.
    /// </summary>
    private GameObject ParentPanel;
    /// <summary>
    /// Mirrors the step value most recently written by a step method.
    /// </summary>
    public int TeachID = 0;
    /// <summary>
    /// Idol passed to the latest ClearTeachData call.
    /// </summary>
    public int IdolId;
    /// <summary>
    /// Page manager saved by RankUpTeaching for use inside the argument-less RankBackTeaching
    /// callback.
    /// </summary>
    private UIPageManager uimanager;

    /// <summary>
    /// Callback to run when the AVG page closes. It is replaced on each OpenAVGTeachMode or
    /// OpenAVGTeachModeForSecondTime call.
    /// </summary>
    private OnAVGEnd m_OnAVGEnd = null;
    private int m_LastAVGIdolID = 0;
    /// <summary>
    /// Manager that pushed the last AVG page. The close handlers and OnSecondAVGEnd use it to pop
    /// pages and re-enable the back function.
    /// </summary>
    private UIPageManager m_LastAVGUIPageManager = null;

    /// <summary>
    /// Created eagerly when the class is first used, so PFKey is computed at that point.
    /// </summary>
    private static TeachScript _teachScript = new TeachScript();
    public static TeachScript teachScript
    {
        get
        {
            return _teachScript;
        }
    }


    public GameObject getTeachObj()
    {
        return TeachingObj;
    }
    /// <summary>
    /// DestroyImmediate removes the overlay in the same frame, so a replacement added right after
    /// never overlaps it. Nulling the field lets repeated calls become no-ops.
    /// </summary>
    public void CloseNewTeaching()
    {
        if (TeachingObj != null)
        {
            GameObject.DestroyImmediate(TeachingObj);
            TeachingObj = null;
        }
    }
    /// <summary>
    /// Step 3 to 4. CloseNewTeaching runs before the step check, so any current overlay is removed
    /// even when the step does not match. Dragging on the menu panel is turned off while the
    /// overlay is up.
    /// </summary>
    public void ShowGatherTeaching(UIPageManager manager, MenuPagePanel MPPanel, GameObject targetPanel)
    {
        CloseNewTeaching();

        // GetInt returns 0 for a missing key, so an account that has never had a step written
        // cannot enter this branch.
        if (PlayerPrefs.GetInt(PFKey) == 3)
        {
            GameObject teachingObj = Resources.Load("UI/Prefabs/GatherTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            MPPanel.DragPanel.enabled = false;
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, -300f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1068);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            // UIButtonMessage sends functionName to target when the background is clicked. The
            // BoxCollider added below lets NGUI detect that click.
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "RankBtnClick";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 4);
            TeachID = 4;
            useGatherTeach = true;
        }
    }

    /// <summary>
    /// Step 4 to 5. Unlike ShowGatherTeaching, this does not call CloseNewTeaching first; the
    /// reference in TeachingObj is simply overwritten. The clicked background sends
    /// IdolRankClickWithTeach to targetPanel.
    /// </summary>
    public void RankTeaching(UIPageManager manager, AbilityRankPagePanel ARPPanel, GameObject targetPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 4)
        {
            GameObject teachingObj = Resources.Load("UI/Prefabs/RankTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            ARPPanel.DragPanel.enabled = false;
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, -300f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1069);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "IdolRankClickWithTeach";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 5);
            TeachID = 5;
            useRankTeach = true;
            lockAction = false;
        }

    }
    /// <summary>
    /// Step 5 to 6 without click wiring. It sets the giveTeachingFinish flag to 1 and hands the
    /// info box to the prefab's GiveGiftTeaching component. How the step continues is left to that
    /// component.
    /// </summary>
    public void GiveGiftTeaching(UIPageManager manager)
    {
        if (PlayerPrefs.GetInt(PFKey) == 5)
        {
            // This flag is written before the overlay is built, so it is set whenever the step
            // matches.
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "giveTeachingFinish", 1);
            GameObject teachingObj = Resources.Load("UI/Prefabs/GiveGiftTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, -300f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1070);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            TeachingObj.GetComponent<GiveGiftTeaching>().TeachingInfoBox = newInfoBox;
            PlayerPrefs.SetInt(PFKey, 6);
            TeachID = 6;
            lockAction = false;
        }

    }
    /// <summary>
    /// Same as the single-argument overload, except that clicking the info box background also
    /// sends TeachingShowGiftInfoBox to targetPanel.
    /// </summary>
    public void GiveGiftTeaching(UIPageManager manager, GameObject targetPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 5)
        {
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "giveTeachingFinish", 1);
            GameObject teachingObj = Resources.Load("UI/Prefabs/GiveGiftTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, -300f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1070);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            TeachingObj.GetComponent<GiveGiftTeaching>().TeachingInfoBox = newInfoBox;
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "TeachingShowGiftInfoBox";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 6);
            TeachID = 6;
            lockAction = false;
        }

    }

    /// <summary>
    /// Step 6 to 7. The BackTeaching prefab carries its own info box, so init() must run before
    /// infoBox is read. The click goes to the main page's HeadingBackBtnClick.
    /// </summary>
    public void GiveGiftBackTeaching(UIPageManager manager)
    {
        if (PlayerPrefs.GetInt(PFKey) == 6)
        {
            GameObject teachingObj = Resources.Load("UI/Prefabs/BackTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            TeachingObj.GetComponent<BackTeaching>().init();
            GameObject InfoBox = TeachingObj.GetComponent<BackTeaching>().infoBox;
            InfoBox.transform.localPosition = new Vector3(0f, 50f, -5f);
            TeachingInfoBox infoBox = TeachingObj.GetComponent<BackTeaching>().infoBox.GetComponent<TeachingInfoBox>();
            infoBox.infoLabel.text = CommonData.Instance.uiContentTable.FindString(1071);
            GameObject nextButton = infoBox.Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = manager.mainPage.gameObject;
            buttonMessage.functionName = "HeadingBackBtnClick";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 7);
            TeachID = 7;
        }

    }

    /// <summary>
    /// Step 7 to 8. The RankUpTeaching component is given RankBackTeaching as OnShowNextTeaching,
    /// so that component, not a caller, triggers step 8. The manager and parent are cached for that
    /// later call.
    /// </summary>
    public void RankUpTeaching(UIPageManager manager, AbilityRankPagePanel ARPPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 7)
        {
            GameObject teachingObj = Resources.Load("UI/Prefabs/RankUpTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            TeachingObj.GetComponent<RankUpTeaching>().init();
            TeachingObj.GetComponent<RankUpTeaching>().OnShowNextTeaching = RankBackTeaching;
            ParentPanel = manager.GUI2Panel;
            TeachingInfoBox newInfoBox = TeachingObj.GetComponent<RankUpTeaching>().infoBox.GetComponent<TeachingInfoBox>();
            newInfoBox.infoLabel.text = CommonData.Instance.uiContentTable.FindString(1072);
            ARPPanel.DragPanel.enabled = false;
            // A plain assignment replaces any handlers on the main page back button. Pressing back
            // during this step therefore only forces the idol call, until RankBackTeaching
            // restores BackToMenuPageFunc.
            manager.mainPage.OnBackBtnClick = CallIdolTeaching;
            uimanager = manager;
            PlayerPrefs.SetInt(PFKey, 8);
            TeachID = 8;
        }

    }

    /// <summary>
    /// Forces an idol call for the first entry of GetIdolTalk, keyed by that idol's id followed by
    /// "-Introduce". The list needs at least one entry.
    /// </summary>
    public void CallIdolTeaching()
    {
        CDaemon<IdolCallManager>.Instance.ForceIdolCall(Game.GameApp.Instance.SelfData.GetIdolTalk[0].GetId, Game.GameApp.Instance.SelfData.GetIdolTalk[0].GetId.ToString() + "-Introduce");
    }
    /// <summary>
    /// Step 8 to 10. It restores the normal back handler and then chains CallIdolTeaching with +=,
    /// so one back press runs BackToMenuPageFunc first and CallIdolTeaching second.
    /// </summary>
    public void RankBackTeaching()
    {
        if (PlayerPrefs.GetInt(PFKey) == 8)
        {
            CloseNewTeaching();
            uimanager.mainPage.OnBackBtnClick = uimanager.BackToMenuPageFunc;
            uimanager.mainPage.OnBackBtnClick += CallIdolTeaching;
            GameObject teachingObj = Resources.Load("UI/Prefabs/BackTeaching") as GameObject;
            // Uses the cached ParentPanel rather than a manager argument, so RankUpTeaching must
            // have run earlier on this instance.
            TeachingObj = NGUITools.AddChild(ParentPanel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
            TeachingObj.GetComponent<BackTeaching>().init();
            GameObject InfoBox = TeachingObj.GetComponent<BackTeaching>().infoBox;
            InfoBox.transform.localPosition = new Vector3(0f, 50f, -5f);
            TeachingInfoBox infoBox = TeachingObj.GetComponent<BackTeaching>().infoBox.GetComponent<TeachingInfoBox>();
            infoBox.infoLabel.text = CommonData.Instance.uiContentTable.FindString(1075);
            GameObject nextButton = infoBox.Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = uimanager.mainPage.gameObject;
            buttonMessage.functionName = "HeadingBackBtnClick";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 10);
            TeachID = 10;
        }

    }

    /// <summary>
    /// Step 10 to 11. Returns the new overlay, or null when the step does not match. It also
    /// switches on the main page's ttlSFXPos and fingerPos markers, which ShowTeachLottery switches
    /// off again.
    /// </summary>
    public GameObject ShowTeachToLottery(GameObject Obj, GameObject targetPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 10)
        {
            CloseNewTeaching();
            GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/TeachToLottery") as GameObject;
            TeachingObj = NGUITools.AddChild(Obj, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -450);
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, -100f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1073);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "ShowAcceptGiftPage";
            nextButton.AddComponent<BoxCollider>();
            // targetPanel must carry a MainPage whose panel has a MainPagePanel, or these lookups
            // fail.
            targetPanel.GetComponent<MainPage>().panel.GetComponent<MainPagePanel>().ttlSFXPos.SetActive(true);
            targetPanel.GetComponent<MainPage>().panel.GetComponent<MainPagePanel>().fingerPos.SetActive(true);
            PlayerPrefs.SetInt(PFKey, 11);
            TeachID = 11;
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 11 to 12 on the daily lottery page. The cast needs the manager's top page to be a
    /// DailyLotteryPage, because its first list entry's first child is used to stop dragging. This
    /// step writes PlayerPrefs but leaves TeachID unchanged.
    /// </summary>
    public GameObject ShowTeachLottery(GameObject Obj, UIPageManager manager)
    {
        if (PlayerPrefs.GetInt(PFKey) == 11)
        {
            manager.mainPage.gameObject.GetComponent<MainPage>().panel.GetComponent<MainPagePanel>().ttlSFXPos.SetActive(false);
            manager.mainPage.gameObject.GetComponent<MainPage>().panel.GetComponent<MainPagePanel>().fingerPos.SetActive(false);
            CloseNewTeaching();
            GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/LotteryTeach") as GameObject;
            TeachingObj = NGUITools.AddChild(Obj, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -450);
            // The step is written before the lottery page lookup and info box setup below, so a
            // failure in those lines still leaves the step at 12.
            PlayerPrefs.SetInt(PFKey, 12);
            DailyLotteryPage NewDailyLotteryPage = manager.GetTopPage() as DailyLotteryPage;
            NewDailyLotteryPage.dailyLotteryPagePanel.m_ListContentList[0].transform.GetChild(0).GetComponent<UIDraggablePanel>().enabled = false;
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, -210f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1076);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = NewDailyLotteryPage.gameObject;
            buttonMessage.functionName = "TeachBuyLottery";
            nextButton.AddComponent<BoxCollider>();
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 12 to 13. The info box sits high (y 300) and its click sends BuyOne to targetPanel.
    /// </summary>
    public GameObject ShowTeachInLotteryTeach(GameObject Obj, GameObject targetPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 12)
        {
            CloseNewTeaching();
            GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/InLotteryTeach") as GameObject;
            TeachingObj = NGUITools.AddChild(Obj, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -450);
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, 300f, -280f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1077);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "BuyOne";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 13);
            TeachID = 13;
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 13 to 14. The overlay sits at z 0, unlike the -450 used by the other lottery steps. The
    /// click sends TeachCancel to targetPanel.
    /// </summary>
    public GameObject ShowTeachLotteryShowOne(GameObject Obj, GameObject targetPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 13)
        {
            CloseNewTeaching();
            GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/LotteryShowOneTeach") as GameObject;
            TeachingObj = NGUITools.AddChild(Obj, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, 40f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1078);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "TeachCancel";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 14);
            TeachID = 14;
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 14 to 15. It reuses the BackTeaching prefab and routes the click to the main page's
    /// HeadingBackBtnClick.
    /// </summary>
    public GameObject ShowTeachInLotteryTeachBack(GameObject Obj, UIPageManager manager)
    {
        if (PlayerPrefs.GetInt(PFKey) == 14)
        {
            CloseNewTeaching();
            GameObject teachingObj = Resources.Load("UI/Prefabs/BackTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(Obj, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -450);
            TeachingObj.GetComponent<BackTeaching>().init();
            TeachingObj.GetComponent<BackTeaching>().infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1079);
            TeachingInfoBox infoBox = TeachingObj.GetComponent<BackTeaching>().infoBox.GetComponent<TeachingInfoBox>();
            GameObject nextButton = infoBox.Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = manager.mainPage.gameObject;
            buttonMessage.functionName = "HeadingBackBtnClick";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 15);
            TeachID = 15;
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 15 to 16. The click target is found by the scene object name DailyLotteryPagePanel.
    /// </summary>
    public GameObject ShowTeachLotteryBack(GameObject Obj)
    {
        if (PlayerPrefs.GetInt(PFKey) == 15)
        {
            CloseNewTeaching();
            GameObject teachingObj = Resources.Load("UI/Prefabs/BackTeaching") as GameObject;
            TeachingObj = NGUITools.AddChild(Obj, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -450);
            TeachingObj.GetComponent<BackTeaching>().init();
            TeachingObj.GetComponent<BackTeaching>().infoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1080);
            GameObject ParentLotteryPanel = GameObject.Find("DailyLotteryPagePanel");
            // If that object is missing, the overlay still shows and the step still advances, but
            // clicking the info box does nothing.
            if (ParentLotteryPanel != null)
            {
                TeachingInfoBox infoBox = TeachingObj.GetComponent<BackTeaching>().infoBox.GetComponent<TeachingInfoBox>();
                GameObject nextButton = infoBox.Background;
                UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
                buttonMessage.target = ParentLotteryPanel;
                buttonMessage.functionName = "OnBackButtonClick";
                nextButton.AddComponent<BoxCollider>();
            }

            PlayerPrefs.SetInt(PFKey, 16);
            TeachID = 16;
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 16 jumps straight to 18 and starts the second scripted conversation, with
    /// OnSecondAVGEnd as its close callback. This always returns null, whether or not the step
    /// matched.
    /// </summary>
    public GameObject TeachAVGSecondTime(UIPageManager manager)
    {
        Debug.Log("Tester_Check:" + PlayerPrefs.GetInt(PFKey));
        if (PlayerPrefs.GetInt(PFKey) == 16)
        {
            CloseNewTeaching();
            OpenAVGTeachModeForSecondTime(manager, Game.GameApp.Instance.SelfData.GetIdolTalk[0].GetId, OnSecondAVGEnd);
            PlayerPrefs.SetInt(PFKey, 18);
            TeachID = 18;
            Debug.Log("Tester_CheckTeachEnd:" + PlayerPrefs.GetInt(PFKey));
        }

        return null;
    }
    /// <summary>
    /// Close callback for the LoginGiftPage pushed by OnSecondAVGEnd: it pops that page and shows
    /// the main page again.
    /// </summary>
    private void _OnLoginGiftPageEnd()
    {
        m_LastAVGUIPageManager.PopPage();
        m_LastAVGUIPageManager.mainPage.ShowMainPage();
    }
    /// <summary>
    /// Runs after the second AVG page closes. It pops the MeetEventPage, disables the menu bar,
    /// pushes LoginGiftPage and resets the talk data of the idol stored under FirstSelectIdol,
    /// which defaults to 0 when unset.
    /// </summary>
    private void OnSecondAVGEnd()
    {
        m_LastAVGUIPageManager.PopPage();
        m_LastAVGUIPageManager.mainPage.EnableAllMenuBar(false);
        LoginGiftPage newPage = m_LastAVGUIPageManager.PushPage("LoginGiftPage") as LoginGiftPage;
        newPage.m_OnClosePage = new LoginGiftPage.OnClosePage(_OnLoginGiftPageEnd);
        _teachScript.ClearTeachData(PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0));
    }
    void UpDate()
    {
        Debug.Log(TeachingObj);
    }

    /// <summary>
    /// Step 17 to 18, blocked once useTalkTeach is true. CloseNewTeaching still runs whenever the
    /// step is 17, even if the flag blocks the rest.
    /// </summary>
    public void ShowTalkTeaching(UIPageManager manager, MenuPagePanel MPPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 17)
        {
            CloseNewTeaching();
            if (!useTalkTeach)
            {
                GameObject teachingObj = Resources.Load("UI/Prefabs/TalkTeaching") as GameObject;
                TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
                TeachingObj.transform.localPosition = new Vector3(0f, 0f, -500);
                MPPanel.DragPanel.enabled = false;
                PlayerPrefs.SetInt(PFKey, 18);
                TeachID = 18;
            }
        }
    }

    /// <summary>
    /// Step 18 to 19. It clears the manager's back function through SetBackFunction and sets
    /// useTalkTeach so a repeat call in the same session returns null. The overlay is returned
    /// rather than stored in TeachingObj, so CloseNewTeaching will not remove it.
    /// </summary>
    public GameObject ShowTeachAddidol(UIPageManager manager)
    {
        if (PlayerPrefs.GetInt(PFKey) == 18)
        {
            if (!useTalkTeach)
            {
                int FirstSelectIdol = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0);
                manager.SetBackFunction(manager.gameObject, null);
                GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/TalkListTeachAddidol") as GameObject;
                GameObject newTeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
                newTeachingObj.transform.localPosition = new Vector3(0f, 0f, -500);
                PlayerPrefs.SetInt(PFKey, 19);
                TeachID = 19;
                useTalkTeach = true;
                return newTeachingObj;
            }

            return null;
        }
        return null;
    }

    /// <summary>
    /// Step 19 to 20 without closing the previous overlay. The click sends TeachGoToTalk to
    /// targetPanel, and stamina is refreshed through the message handler.
    /// </summary>
    public GameObject ShowTeachOpenWindow(UIPageManager manager, GameObject targetPanel)
    {
        if (PlayerPrefs.GetInt(PFKey) == 19)
        {
            GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/TalkListTeachTalkWindow") as GameObject;
            TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
            TeachingObj.transform.localPosition = new Vector3(0f, 0f, -500);
            GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            GameObject newInfoBox = NGUITools.AddChild(TeachingObj, InfoBox);
            newInfoBox.transform.localPosition = new Vector3(0f, 50f, -300f);
            newInfoBox.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1028);
            newInfoBox.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);
            GameObject nextButton = newInfoBox.GetComponent<TeachingInfoBox>().Background;
            UIButtonMessage buttonMessage = nextButton.AddComponent<UIButtonMessage>();
            buttonMessage.target = targetPanel;
            buttonMessage.functionName = "TeachGoToTalk";
            nextButton.AddComponent<BoxCollider>();
            PlayerPrefs.SetInt(PFKey, 20);
            TeachID = 20;
            Game.GameApp.Instance.MsgHandler.RefreshStamina();
            return TeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Step 20 to 21. Idolid must be set before ShowInfo so the controller knows which idol to
    /// present. This step also reports step 21 through UpdatePlayerTutorialStep, and the overlay is
    /// returned without being stored in TeachingObj.
    /// </summary>
    public GameObject ShowTeachTalkWindow(GameObject Obj, int Idolid)
    {
        if (PlayerPrefs.GetInt(PFKey) == 20)
        {
            GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/TalkwindowTutorial") as GameObject;
            GameObject newTeachingObj = NGUITools.AddChild(Obj, teachingObj);
            newTeachingObj.GetComponent<TalkwindowTutorialController>().Idolid = Idolid;
            newTeachingObj.transform.localPosition = new Vector3(0f, 0f, -500);
            newTeachingObj.GetComponent<TalkwindowTutorialController>().ShowInfo();
            PlayerPrefs.SetInt(PFKey, 21);
            TeachID = 21;
            Game.GameApp.Instance.MsgHandler.UpdatePlayerTutorialStep(21);
            return newTeachingObj;
        }
        return null;
    }

    /// <summary>
    /// Shows the talk-window tutorial at a fixed page with no step check and no PlayerPrefs write,
    /// so it can be called at any time. NOWPAGE 4 and both panels are set before ShowInfo, which
    /// reads them.
    /// </summary>
    public GameObject ShowTeachFavorNotEnough(GameObject Obj, int Idolid, GameObject giftPanel, GameObject lovePanel)
    {
        GameObject teachingObj = Resources.Load("UI/Prefabs/Tutorial/TalkwindowTutorial") as GameObject;
        GameObject newTeachingObj = NGUITools.AddChild(Obj, teachingObj);
        newTeachingObj.GetComponent<TalkwindowTutorialController>().Idolid = Idolid;
        newTeachingObj.transform.localPosition = new Vector3(0f, -100f, -500);
        newTeachingObj.GetComponent<TalkwindowTutorialController>().NOWPAGE = 4;
        newTeachingObj.GetComponent<TalkwindowTutorialController>().GiftPanel = giftPanel;
        newTeachingObj.GetComponent<TalkwindowTutorialController>().LovePanel = lovePanel;
        newTeachingObj.GetComponent<TalkwindowTutorialController>().ShowInfo();
        return newTeachingObj;
    }
    //不會修改playerprep

    public void TalkEventTeachData(int IdolId)
    {

        if (Game.GameApp.Instance.SelfData.GetIdolTalk.Count != 0)
        {
            Game.GameApp.Instance.SelfData.GetIdolTalk.Clear();
        }
        Game.IdolTalkData idol = new Game.IdolTalkData();
        idol.GetId = IdolId;
        idol.GetIcon = CommonData.Instance.boysDataTable.Get_HeadPic(IdolId);
        idol.GetName = CommonData.Instance.boysDataTable.Get_Name(IdolId);
        Game.TalkEvent item = new Game.TalkEvent();
        item.GetChatId = 20001010;
        item.GetCreatTime = ServerTime.Now.DateTime;
        item.GetEventType = CommonData.Instance.talkDataTable.Get_Type(item.GetChatId);
        idol.AddTalkEvent(item);
        Game.GameApp.Instance.SelfData.GetIdolTalk.Add(idol);
        Game.GameApp.Instance.SelfData._setTalkList();
    }

    /// <summary>
    /// Appends one event with a fixed chat id to an idol already in the talk list; SelectIdol must
    /// return that idol. OpenAVGTeachModeForSecondTime then starts playback from the last event,
    /// which is this one.
    /// </summary>
    public void TalkEventTeachDataForSecondTime(int IdolId)
    {
        Game.TalkEvent item = new Game.TalkEvent();
        item.GetChatId = 20001110;
        item.GetCreatTime = ServerTime.Now.DateTime;
        item.GetEventType = CommonData.Instance.talkDataTable.Get_Type(item.GetChatId);
        Game.GameApp.Instance.SelfData.SelectIdol(IdolId).AddTalkEvent(item);
        Game.GameApp.Instance.SelfData._setTalkList();
    }

    //不會修改playerprep
    public void ClearTeachData(int IdolId)
    {
        this.IdolId = IdolId;
        if (Game.GameApp.Instance.SelfData.SelectIdol(IdolId) != null)
        {
            Game.GameApp.Instance.SelfData.SelectIdol(IdolId).GetTalkEventList.Clear();
            Game.GameApp.Instance.SelfData.SelectIdol(IdolId).GetTalkGift.Clear();
            Game.TalkEvent beginEvent = new Game.TalkEvent();

            beginEvent.GetChatId = CommonData.Instance.boysDataTable.Get_BeginTalk(IdolId);
            beginEvent.GetCreatTime = ServerTime.Now.DateTime;
            beginEvent.GetEventType = CommonData.Instance.talkDataTable.Get_Type(beginEvent.GetChatId);
            Game.GameApp.Instance.SelfData.SelectIdol(IdolId).AddTalkEvent(beginEvent);
            Game.GameApp.Instance.SelfData.SaveChatToServer = true;
            Game.GameApp.Instance.MsgHandler.SaveChatIdol(Game.GameApp.Instance.SelfData.SelectIdol(IdolId));
            Game.GameApp.Instance.SelfData.SaveChatToServer = false;
            // With two or more idols, the first two entries are swapped, for example [A, B, C]
            // becomes [B, A, C], before the list is refreshed.
            if (Game.GameApp.Instance.SelfData.GetIdolTalk.Count > 1)
            {
                Game.IdolTalkData temp = Game.GameApp.Instance.SelfData.GetIdolTalk[0];
                Game.GameApp.Instance.SelfData.GetIdolTalk[0] = Game.GameApp.Instance.SelfData.GetIdolTalk[1];
                Game.GameApp.Instance.SelfData.GetIdolTalk[1] = temp;
                temp = null;
            }
            Game.GameApp.Instance.SelfData._setTalkList();
        }
    }

    /// <summary>
    /// Close handler for the first AVG page. It re-enables the manager's back function, which
    /// OpenAVGTeachMode turned off, and then runs the stored callback if one is set.
    /// </summary>
    private void _OnCloseAVGPage()
    {
        m_LastAVGUIPageManager.EnableBackFunction = true;
        if (_teachScript.m_OnAVGEnd != null)
        {
            _teachScript.m_OnAVGEnd();
        }
    }
    /// <summary>
    /// Same behaviour as _OnCloseAVGPage, registered by OpenAVGTeachModeForSecondTime.
    /// </summary>
    private void _OnCloseAVGPageForSecondTime()
    {
        m_LastAVGUIPageManager.EnableBackFunction = true;
        if (_teachScript.m_OnAVGEnd != null)
        {
            _teachScript.m_OnAVGEnd();
        }
    }
    /// <summary>
    /// Stores the manager, idol and callback, seeds the talk data and pushes MeetEventPage. It then
    /// points the panel at the idol's first event and locks both the panel's back button and the
    /// manager's back function until the page closes.
    /// </summary>
    public void OpenAVGTeachMode(UIPageManager manager, int idolID, OnAVGEnd onAVGEnd)
    {
        m_LastAVGUIPageManager = manager;
        m_LastAVGIdolID = idolID;
        m_OnAVGEnd = onAVGEnd;

        TalkEventTeachData(idolID);
        MeetEventPage newPage = manager.PushPage("MeetEventPage") as MeetEventPage;
        if (newPage != null)
        {
            newPage.m_OnClosePage = new MeetEventPage.OnClosePage(_OnCloseAVGPage);

            MeetEventPagePanel panel = newPage.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();

            if (panel != null)
            {
                int tempIdolIndex = -1;
                //從角色選擇頁開始對話
                for (int i = 0; i < Game.GameApp.Instance.SelfData.GetIdolTalk.Count; ++i)
                {
                    if (Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID)
                    {
                        tempIdolIndex = i;
                        break;
                    }
                }
                // If the idol is not in the list, no start event is set and back stays enabled,
                // but the transition effect below is still added.
                if (tempIdolIndex >= 0)
                {
                    panel.SetUpIdolIndex(tempIdolIndex);
                    // PlayID is 1-based, so PlayID 1 reads index 0, the single event
                    // TalkEventTeachData created.
                    int PlayID = 1;
                    panel.SetUpStartPlayID(Game.GameApp.Instance.SelfData.GetIdolTalk[tempIdolIndex].GetTalkEventList[PlayID - 1].GetChatId);
                    panel.EnableBackButton(false);
                    manager.EnableBackFunction = false;
                }
                GameObject sfx_trans_out = NGUITools.AddChild(panel.gameObject, panel.F4_sfx_trans_out);
                // Scales the effect to 860 x 640 on x and y and rotates it 270 degrees about x.
                sfx_trans_out.transform.localScale = new Vector3(860, 640, 640);
                sfx_trans_out.transform.Rotate(new Vector3(270, 0, 0));
            }
        }
    }
    /// <summary>
    /// Like OpenAVGTeachMode, but it first disables the main menu and fake-hides the current top
    /// page, which must have a MenuPage component. Playback starts at the newest event instead of
    /// the first.
    /// </summary>
    public void OpenAVGTeachModeForSecondTime(UIPageManager manager, int idolID, OnAVGEnd onAVGEnd)
    {
        manager.mainPage.SetMainMenuEnble(false);
        m_LastAVGUIPageManager = manager;
        m_LastAVGIdolID = idolID;
        m_OnAVGEnd = onAVGEnd;

        // Appends the second-time event before the page is pushed, so the event count read below
        // already includes it.
        TalkEventTeachDataForSecondTime(idolID);

        manager.GetTopPage().GetComponent<MenuPage>().FakeHiding();
        MeetEventPage newPage = manager.PushPage("MeetEventPage") as MeetEventPage;
        if (newPage != null)
        {
            newPage.m_OnClosePage = new MeetEventPage.OnClosePage(_OnCloseAVGPageForSecondTime);

            MeetEventPagePanel panel = newPage.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();

            if (panel != null)
            {
                int tempIdolIndex = -1;
                //從角色選擇頁開始對話
                for (int i = 0; i < Game.GameApp.Instance.SelfData.GetIdolTalk.Count; ++i)
                {
                    if (Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID)
                    {
                        tempIdolIndex = i;
                        break;
                    }
                }
                if (tempIdolIndex >= 0)
                {
                    panel.SetUpIdolIndex(tempIdolIndex);
                    // PlayID is the event count, so the index is Count - 1. For example, with 2
                    // events, index 1 is the event just appended.
                    int PlayID = Game.GameApp.Instance.SelfData.GetIdolTalk[tempIdolIndex].GetTalkEventList.Count;
                    panel.SetUpStartPlayID(Game.GameApp.Instance.SelfData.GetIdolTalk[tempIdolIndex].GetTalkEventList[PlayID - 1].GetChatId);
                    panel.EnableBackButton(false);
                    manager.EnableBackFunction = false;
                }
            }
        }
    }

    /// <summary>
    /// Shown only while the account-specific finish key is absent; HasKey ignores the stored value.
    /// The prefab's component is given the info box and calls CloseNewTeaching when it finishes.
    /// </summary>
    public void ShowCompetitorScorePageTeaching(UIPageManager manager)
    {
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "CompetitorScorePageTeachingFinish"))
            return;

        GameObject teachingObj = Resources.Load("UI/Prefabs/CompetitorScorePageTeaching") as GameObject;
        TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
        TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
        GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        TeachingObj.GetComponent<CompetitorScorePageTeaching>().infoBox = NGUITools.AddChild(TeachingObj, InfoBox);
        TeachingObj.GetComponent<CompetitorScorePageTeaching>().infoBox.transform.localPosition = new Vector3(0f, -300f, -300f);

        TeachingObj.GetComponent<CompetitorScorePageTeaching>().OnFinishTeach = CloseNewTeaching;
    }

    /// <summary>
    /// Same pattern as the competitor score tutorial, gated by its own finish key and driven by
    /// GiveScorePageTeaching.
    /// </summary>
    public void ShowGiveScorePageTeaching(UIPageManager manager)
    {
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "GiveScorePageTeachingFinish"))
            return;

        GameObject teachingObj = Resources.Load("UI/Prefabs/GiveScorePageTeaching") as GameObject;
        TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
        TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
        GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        TeachingObj.GetComponent<GiveScorePageTeaching>().infoBox = NGUITools.AddChild(TeachingObj, InfoBox);
        TeachingObj.GetComponent<GiveScorePageTeaching>().infoBox.transform.localPosition = new Vector3(0f, -300f, -300f);

        TeachingObj.GetComponent<GiveScorePageTeaching>().OnFinishTeach = CloseNewTeaching;
    }

    /// <summary>
    /// Same pattern, gated by the CompetitoBattlePageTeachingFinish key exactly as spelled here.
    /// </summary>
    public void ShowCompetitorBattlePageTeaching(UIPageManager manager)
    {
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "CompetitoBattlePageTeachingFinish"))
            return;

        GameObject teachingObj = Resources.Load("UI/Prefabs/CompetitorBattlePageTeaching") as GameObject;
        TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
        TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
        GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        TeachingObj.GetComponent<CompetitorBattlePageTeaching>().infoBox = NGUITools.AddChild(TeachingObj, InfoBox);
        TeachingObj.GetComponent<CompetitorBattlePageTeaching>().infoBox.transform.localPosition = new Vector3(0f, -300f, -300f);

        TeachingObj.GetComponent<CompetitorBattlePageTeaching>().OnFinishTeach = CloseNewTeaching;
    }

    /// <summary>
    /// Same pattern for the button support page, driven by ButtonSupportPageTeaching.
    /// </summary>
    public void ShowButtonSupportPageTeaching(UIPageManager manager)
    {
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "ButtonSupportPageTeachingFinish"))
            return;

        GameObject teachingObj = Resources.Load("UI/Prefabs/ButtonSupportPageTeaching") as GameObject;
        TeachingObj = NGUITools.AddChild(manager.GUI2Panel, teachingObj);
        TeachingObj.transform.localPosition = new Vector3(0f, 0f, -750);
        GameObject InfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
        TeachingObj.GetComponent<ButtonSupportPageTeaching>().infoBox = NGUITools.AddChild(TeachingObj, InfoBox);
        TeachingObj.GetComponent<ButtonSupportPageTeaching>().infoBox.transform.localPosition = new Vector3(0f, -300f, -300f);

        TeachingObj.GetComponent<ButtonSupportPageTeaching>().OnFinishTeach = CloseNewTeaching;
    }

    /// <summary>
    /// Returns true only for stored steps 16, 17 and 18. Any other value, including 0 for a missing
    /// key, gives false.
    /// </summary>
    public bool IsRunTalkStep()
    {
        int step = PlayerPrefs.GetInt(PFKey);

        bool isStepRun = false;

        switch (step)
        {
            case 16:
            case 17:
            case 18:
                {
                    isStepRun = true;
                }
                break;
        }

        return isStepRun;
    }
}
