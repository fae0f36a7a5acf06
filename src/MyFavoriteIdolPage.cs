/*
 * Runs the favourite-idol screen: it builds the panel that lists the player's chosen idols, sets
 * up the shared heading bar and back handling, and opens other pages when a slot reports a click.
 * Show builds the panel from a prefab the first time, and rebuilds it later only when the panel
 * says its slot count no longer matches player data or an unlock has set bDirty. SetupUI wires the
 * panel's delegate fields to the handlers here. Talking to a locked idol goes through a confirm or
 * buy dialog, then an asynchronous purchase and unlock request; m_LastUnlockIdolID carries the
 * idol through those callbacks. After a successful unlock the talk list is updated locally and the
 * talk page opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyFavoriteIdolPage : UIPageManager.UIPage
{
    /// <summary>
    /// Root of the instantiated panel prefab. It is null before the first Show and after Hide, and
    /// the rest of the class reads the panel component through it.
    /// </summary>
    private GameObject panel;
    private UIPageManager manager;
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        // Reads the UIPanel from the current panel instance, so it depends on panel having been
        // created by SetupUI.
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "MyFavoriteIdolPage"; }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        // Every Show first puts the shared heading bar and back handlers into this page's state,
        // because pages opened from here change them.
        manager.CloseWaitingBox();
        manager.mainPage.ResetMenuIcon(0);
        manager.mainPage.HeadingEnable(false);
        manager.mainPage.OldHeadingEnable(true);
        manager.mainPage.SetMainMenuEnble(false);
        manager.mainPage.HeadingInfoBtnEnable(true);
        manager.mainPage.HeadingBackBtnEnable(true);
        manager.mainPage.SetTitleString(192);
        manager.mainPage.OnInfoBtnClick = GoToIdolSelectPageFunction;
        manager.mainPage.OnBackBtnClick = BackBtnClick;
        manager.SetBackFunction(gameObject, "BackBtnClick");

        // An existing panel is reused: its content is reactivated, because the click handlers hide
        // it before pushing another page, and its red points are refreshed.
        if (panel != null)
        {
            PageContents.SetActive(true);
            panel.gameObject.GetComponent<MyFavoriteIdolPagePanel>().RefreshRedPoint();
        
            // True when the number of focused idols in player data differs from the panel's idol
            // slots. For example, deleting a favourite on another page leaves 3 slots for 2 idols.
            bool bRemakeUI = panel.gameObject.GetComponent<MyFavoriteIdolPagePanel>().ReSetUpFromPlayerData();
            if (bRemakeUI || bDirty)
            {
                // The old panel is destroyed at once, and panel is nulled so that SetupUI below
                // builds a fresh one from current player data.
                GameObject.DestroyImmediate(panel);
                CleanUp();
                bDirty = false;
            }
            else
            {
                // Nothing changed and no unlock is pending, so the existing panel and its slots
                // are kept as they are.
                return;
            }
        }
        // The new panel is parented under the panel of the page passed in.
        SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide()
    {
        // The panel is destroyed on every hide, so the next Show always goes through SetupUI.
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    public override GameObject PageContents
    {
        // The object that click handlers switch off before pushing another page and that Show
        // switches back on.
        get { return PagePanel.gameObject.GetComponent<MyFavoriteIdolPagePanel>().m_Content; }
    }

    private void CleanUp()
    {
        panel = null;
    }

    private void SetupUI(GameObject parent)
    {
        // Name plus "Panel" resolves to the prefab at UI/Prefabs/MyFavoriteIdolPagePanel.
        GameObject tPanel = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, tPanel);
        panel.name = "MyFavoriteIdolPagePanel";
        // The callbacks are assigned right after instantiation. Unity calls the panel's Start
        // later, and Start fires m_OnInitStart, so these handlers are already set when it runs.
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnInitStart = OnPanelInitStart;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnInitEnd = OnPanelInitEnd;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnIdolClick = OnPanelIdolClick;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnRankClick = OnPanelRankClick;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnStarClick = OnPanelStarClick;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnTalkClick = OnPanelTalkClick;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnLevelInfoClick = OnPanelLevelInfoClick;
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().m_OnAddSlotClick = OnPanelAddSlotClick;
    }

    bool _IsNewPlayerStepState()
    {
        // Reads the tutorial step saved under the TeachScript key. Steps 17, 18 and 19 count as
        // the new-player step, and any other value, including a missing key read as 0, does not.
        int tStepKey = PlayerPrefs.GetInt(TeachScript.teachScript.PFKey);
        bool bIsInNewPlayerStep = false;
        switch (tStepKey)
        {
            case 17:
            case 18:
            case 19:
                bIsInNewPlayerStep = true;
                break;
        }
        return bIsInNewPlayerStep;
    }
    private void BackBtnClick()
    {
        manager.PopPage();
    }

    private void GoToIdolSelectPageFunction()
    {
        // Leaves this page and tells the heading bar to show its display page 2. The add-slot
        // button also uses this path.
        manager.PopPage();
        manager.mainPage.SetUpHeadingBarDisplayPage(2);
    }


    void OnPanelInitStart()
    {
        manager.ShowWaitingBox();
    }

    void OnPanelInitEnd()
    {
        manager.CloseWaitingBox();
    }
    

    void OnPanelIdolClick(int idolID)
    {
        // The content is hidden before the push and shown again by Show when this page returns.
        // The pushed page also receives this page's name.
        PageContents.SetActive(false);
        IdolInfoPage tPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage;
        tPage.SetIdolIDAndInfo(idolID, "MyFavoriteIdolPage");
    }
    void OnPanelRankClick(int idolID)
    {
        PageContents.SetActive(false);
        manager.mainPage.HeadingInfoBtnEnable(false);
        manager.mainPage.NowPage = string.Empty;
        // The selected idol is stored on the manager's activity info before GiveGiftPage is
        // pushed.
        manager.m_ActivityInfo.SelectIdolID = idolID;
        GiveGiftPage tPage = manager.PushPage("GiveGiftPage") as GiveGiftPage;
        tPage.IsPopToNewMainPage = true;
    }
    void OnPanelStarClick(int idolID)
    {
    }
    
    void OnPanelShowTalkPage()
    {
        PageContents.SetActive(false);
        manager.mainPage.HeadingInfoBtnEnable(false);
        manager.mainPage.NowPage = string.Empty;

        TalkPage tPage = manager.PushPage("talkPrefabs/TalkPage") as TalkPage;

        // These are assigned after the push, so they replace the back handlers in place when the
        // push returns. Back from the talk page then pops straight to this page.
        manager.mainPage.OnBackBtnClick = _PopPageToSelf;
        manager.SetBackFunction(gameObject, "_PopPageToSelf");
    }
    
    void OnPanelShowTalkWindowPage(int idolID)
    {
        PageContents.SetActive(false);
        manager.mainPage.HeadingInfoBtnEnable(false);
        manager.mainPage.NowPage = string.Empty;

        TalkwindowPage tPage = manager.PushPage("talkPrefabs/TalkWindowPage") as TalkwindowPage;
        // When the talk window pops, _JustPopPage runs and the red points are refreshed. The
        // window is also given the main-menu toggle to use.
        tPage.gameObject.AddComponent<PopPageEventHandler>().m_OnPopPageEvent = _JustPopPage;
        tPage.SetIdolId(idolID);
        tPage.SetMainBtn = manager.mainPage.SetMainMenuEnble;

    }

    /// <summary>
    /// The idol involved in the current unlock, from the dialog through the purchase and unlock
    /// responses. Only one unlock can be tracked at a time.
    /// </summary>
    int m_LastUnlockIdolID;
    void OnPanelTalkClick(int idolID)
    {
        bool bIsIdolUnLock = false;
        // An idol counts as unlocked when its id is in the player's idol talk list. _IsIdolUnlock
        // in the panel uses the same test.
        for (int i = 0; i < Game.GameApp.Instance.SelfData.GetIdolTalk.Count; i++)
        {
            if (Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID)
            {
                bIsIdolUnLock = true;
                break;
            }
        }

        if (bIsIdolUnLock)
        {
            // During the new-player step the plain talk page opens; otherwise the talk window
            // opens for this idol.
            if (_IsNewPlayerStepState())
            {
                OnPanelShowTalkPage();
            }
            else
            {
                OnPanelShowTalkWindowPage(idolID);
            }
        }
        else
        {
            // If the player holds any card of type 9, a plain confirm dialog offers the unlock.
            // Otherwise a buying dialog offers to pay for it.
            if (Game.GameApp.Instance.SelfData.GetCardAmount(9) > 0)
            {
                m_LastUnlockIdolID = idolID;
                string tMessage = CommonData.Instance.uiContentTable.Data[218].m_Content.Replace("<idol>", CommonData.Instance.boysDataTable.Data[idolID].m_Name);
                CDaemon<CUIManager>.Instance.UIMessage(PagePanel.transform, string.Empty, tMessage, CommonData.Instance.uiContentTable.Data[89].m_Content, CommonData.Instance.uiContentTable.Data[26].m_Content, gameObject, "OnCheckUnLockIdolConfirm", true);
            }
            else
            {
                m_LastUnlockIdolID = idolID;
                string tMessage = CommonData.Instance.uiContentTable.Data[231].m_Content.Replace("<idol>", CommonData.Instance.boysDataTable.Data[idolID].m_Name);
                string tCostMessage = CommonData.Instance.uiContentTable.Data[227].m_Content;
                string tCost = CommonData.Instance.uiContentTable.FindString(236);
                // The icon id for the buying dialog is stored as text in the UI content table and
                // parsed here.
                int tIconId = int.Parse(CommonData.Instance.uiContentTable.FindString(229));
                CDaemon<CUIManager>.Instance.BuyingMessage(PagePanel.transform, tCostMessage, "111", tCost, tIconId, tMessage, gameObject, "OnCheckUnLockIdolAndPayConfirm");
            }
        }
    }

    void OnCheckUnLockIdolConfirm(ResultPacket res)
    {
        // In this page's dialog callbacks, an m_id of 1 means the confirm button; any other result
        // does nothing.
        if (res.m_id == 1)
        {
            // The listener is registered before the request is sent, so the server reply reaches
            // OnIdolUnlockEnd.
            Game.GameApp.Instance.MsgHandler.Listener.OnUnlockIdol = OnIdolUnlockEnd;
            Game.GameApp.Instance.MsgHandler.UnlockIdol(m_LastUnlockIdolID);
            manager.ShowWaitingBox();
            // Marks the panel stale, so the next Show rebuilds it even if the slot count is
            // unchanged.
            bDirty = true;
        }
    }

    void OnCheckUnLockIdolAndPayConfirm(ResultPacket res)
    {
        if (res.m_id == 1)
        {
            // The price is read from the "Card" game setting and compared against the player's
            // gold coins.
            int tCost = (int)CommonData.Instance.GameSettings.Get("Card").n;
            if (Game.GameApp.Instance.SelfData.GoldCoin >= tCost)
            {
                int tCostType = 1000;
                Dictionary<string, string> productSettings = new Dictionary<string, string>();
                productSettings.Add("Cost", tCost.ToString());
                productSettings.Add("CostType", tCostType.ToString());
                productSettings.Add("IdolId", m_LastUnlockIdolID.ToString());
                // With a cost of 50 and idol 7, the payload is
                // {"Cost":"50","CostType":"1000","IdolId":"7"}. OnPayEnd then handles the reply.
                string productData = MiniJSON.Json.Serialize(productSettings);
                Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = OnPayEnd;
                Game.GameApp.Instance.MsgHandler.PurchaseProduct(Game.ProductType.UnlockIdolInfo, productData);
                manager.ShowWaitingBox();
                bDirty = true;
            }
            else
            {
                // When gold is short, the prompt to buy more is shown 0.5 seconds later by
                // name-based Invoke.
                Invoke("OnShowBuyMessage", 0.5f);
            }            
        }
    }

    void OnShowBuyMessage()
    {
        CDaemon<CUIManager>.Instance.UIMessage(PagePanel.transform, string.Empty, CommonData.Instance.uiContentTable.Data[1320].m_Content, CommonData.Instance.uiContentTable.Data[25].m_Content, CommonData.Instance.uiContentTable.Data[26].m_Content, gameObject, "OnShowBankBuyStoneSubWindow", true);
    }


    

    
    /// <summary>
    /// Set by the unlock paths and cleared when Show rebuilds the panel.
    /// </summary>
    bool bDirty = false;

    void OnIdolUnlockEnd(WebMsg msg)
    {
        // The waiting box is closed before the result is checked, so it closes on failure too. On
        // the purchase path, this is where it closes.
        manager.CloseWaitingBox();
        Game.UnlockIdol tWebMsg = (Game.UnlockIdol)msg;
        if (msg.ErrorCode == ErrorCode.Success)
        {
            // The local stock of idol fragment cards drops by one to match the unlock.
            Game.GameApp.Instance.SelfData.AddCard(System.Convert.ToInt32(Game.RewardType.IdolFragment).ToString(), -1);

            Game.IdolTalkData tTalkData = new Game.IdolTalkData();
            tTalkData.GetId = tWebMsg.m_IdolID;
            tTalkData.GetIcon = CommonData.Instance.boysDataTable.Get_HeadPic(tWebMsg.m_IdolID);
            tTalkData.GetName = CommonData.Instance.boysDataTable.Get_Name(tWebMsg.m_IdolID);

            Game.TalkEvent talkEvent = new Game.TalkEvent();
            talkEvent.GetChatId = CommonData.Instance.boysDataTable.Get_BeginTalk(tWebMsg.m_IdolID);
            // The new talk entry starts with the idol's begin-talk chat, timestamped with server
            // time and typed from the talk table.
            talkEvent.GetCreatTime = ServerTime.Now.DateTime;
            talkEvent.GetEventType = CommonData.Instance.talkDataTable.Get_Type(talkEvent.GetChatId);

            tTalkData.AddTalkEvent(talkEvent);
            Game.GameApp.Instance.SelfData.GetIdolTalk.Add(tTalkData);
            // The local talk list is refreshed, and the new entry is then sent through the message
            // handler.
            Game.GameApp.Instance.SelfData._setTalkList();
            Game.GameApp.Instance.MsgHandler.SaveChatIdol(tTalkData);

            m_LastUnlockIdolID = tWebMsg.m_IdolID;
            string tMessage = CommonData.Instance.uiContentTable.Data[220].m_Content.Replace("<idol>", CommonData.Instance.boysDataTable.Data[tWebMsg.m_IdolID].m_Name);
            // Confirming this success message calls OnConfirmUnlockIdol, which opens the
            // conversation with the just-unlocked idol.
            CDaemon<CUIManager>.Instance.UIMessage(PagePanel.transform, tMessage, CommonData.Instance.uiContentTable.Data[25].m_Content, gameObject, "OnConfirmUnlockIdol", true);
        }       
    }

    void OnPayEnd(WebMsg msg)
    {
        Game.PurchaseProductMsg tWebMsg = (Game.PurchaseProductMsg)msg;
        if (tWebMsg.ErrorCode == ErrorCode.Success)
        {
            // A successful purchase first adds one fragment card. The unlock that follows removes
            // it again in OnIdolUnlockEnd, so the count nets to zero.
            Game.GameApp.Instance.SelfData.AddCard(System.Convert.ToInt32(Game.RewardType.IdolFragment).ToString(), 1);
            Game.GameApp.Instance.MsgHandler.Listener.OnUnlockIdol = OnIdolUnlockEnd;
            Game.GameApp.Instance.MsgHandler.UnlockIdol(m_LastUnlockIdolID);            
        }
    }


    void OnConfirmUnlockIdol()
    {
        // Uses the same routing as talking to an already unlocked idol.
        if (_IsNewPlayerStepState())
        {
            OnPanelShowTalkPage();
        }
        else
        {
            OnPanelShowTalkWindowPage(m_LastUnlockIdolID);
        }
    }

    void OnShowBankBuyStoneSubWindow(ResultPacket res)
    {
        if (res.m_id == 1)
        {
            // Confirming the low-gold prompt opens the manager's gold purchase page.
            manager.ShowBuyGoldPage();
        }
    }

    void OnPanelOpenIdolSelectPage(ResultPacket res)
    {
        if (res.m_id == 1)
        {
            PageContents.SetActive(false);
            manager.mainPage.HeadingInfoBtnEnable(false);
            TalkPage tPage = manager.PushPage("talkPrefabs/TalkPage") as TalkPage;
            manager.mainPage.OnBackBtnClick = _PopPageToSelf;
            manager.SetBackFunction(gameObject, "_PopPageToSelf");
        }
    }
    

    void OnPanelLevelInfoClick()
    {
        PageContents.SetActive(false);
        manager.mainPage.HeadingInfoBtnEnable(false);
        // Unlike the other pushes, this one turns the main menu on, and back is handed to the
        // manager's BackToMenuPageFunc instead of a handler on this page.
        manager.mainPage.SetMainMenuEnble(true);
        manager.mainPage.NowPage = string.Empty;

        AbilityRankPage tPage = manager.PushPage("AbilityRankPage") as AbilityRankPage;
        tPage.IsPopToNewMainPage = true;        

        manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
    }

    void OnPanelAddSlotClick()
    {
        // The add slot leads to the same place as the heading info button.
        GoToIdolSelectPageFunction();
    }


    void _JustPopPage()
    {
        // Pops only the top page, then updates the red points, since talking may have cleared
        // new-content flags.
        manager.PopPage();
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().RefreshRedPoint();
    }

    void _PopPageToSelf()
    {
        // Pops every page above this one, then updates the red points.
        manager.PopPagesTo("MyFavoriteIdolPage");
        PagePanel.GetComponent<MyFavoriteIdolPagePanel>().RefreshRedPoint();
    }
}
