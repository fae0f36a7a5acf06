/*
 * Hosts the meet event chat panel as a page in UIPageManager. Show instantiates the panel prefab
 * under the given page's panel once, wires the panel's callbacks to this page, hides the main page
 * headings and registers OnBack as the back action; one of the SetUp methods must follow to pick
 * the idol and starting point. Paid chat options send a purchase request and resume the panel when
 * it answers, and bank pages pushed on top disable the panel until they close. Leaving through
 * OnChangeToTalk plays a transition effect, pops the page two seconds later and fires
 * m_OnClosePage.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;
using MiniJSON;

public class MeetEventPage : UIPageManager.UIPage {
	public delegate void OnClosePage();
	public OnClosePage	m_OnClosePage;

    private GameObject panel;
    private UIPageManager manager;
	private GameObject	goSFX_Trans_in		=	null;

	/// <summary>
	/// Last purchase request, kept so OnFailPurchaseProductMsg can resend it unchanged.
	/// </summary>
	private string m_LastCostMsgData = string.Empty;
	private ProductType m_LastCostMsgProductType;

	public PopPageEventHandler m_PopPageEventHandler;
	/// <summary>
	/// Set from the talk event index by SetUp and SetUpUseReviewMode; OnPopPage leaves the page
	/// only when it is not -1.
	/// </summary>
	int StopToBack	= 	0;
    public override void Initialize(UIPageManager manager) {
        this.manager = manager;
    }

    public override UIPanel PagePanel {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name {
        get { return "MeetEventPage"; }
    }

    public override void Show(UIPageManager.UIPage p) {
        // A second Show while the panel exists does nothing; Hide destroys the panel and CleanUp
        // clears the field so the next Show rebuilds it.
        if (panel != null) return;
        SetupUI(p.PagePanel.gameObject);        
    }
   
    public override void Hide() {
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }
    public override GameObject PageContents { get { return PagePanel.gameObject.GetComponent<MeetEventPagePanel>().m_Content; } }

    private void CleanUp() 
	{
        panel = null;
    }

	private void SetupUI(GameObject parent) 
	{
		// Loads the prefab named after the page, here UI/Prefabs/MeetEventPagePanel.
		object res = UnityEngine.Resources.Load("UI/Prefabs/" + Name + "Panel");
		GameObject prefab = res as GameObject;
		
        panel = NGUITools.AddChild(parent, prefab);
        panel.name = "MeetEventPagePanel";
        MeetEventPagePanel mPanel = panel.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) 
		{
            mPanel.SetUp(manager);            
            mPanel.m_OnOpenBankReceiveStonePage = this.OnPanelOpenBankReceiveStonePage;
            mPanel.m_OnOpenBankReceiveMoneyPage = this.OnPanelOpenBankReceiveMoneyPage;
            mPanel.m_OnChangeTalkPage = this.OnChangeToTalk;            
            mPanel.m_OnBackButtonClick = this.OnPanelBackButtonClick;
            mPanel.m_OnCost = this.OnPanelCost;
        }

        if (manager.mainPage != null) {
            manager.mainPage.SetMainMenuEnble(false);
            manager.mainPage.HeadingEnable(false);
            manager.mainPage.OldHeadingEnable(false);
        }

        // Registers OnBack by name on this object as the manager's back action.
        manager.SetBackFunction(this.gameObject, "OnBack");

        manager.SetGiftItemAtlas();
    }

    public void SetUp(int idolID, int talkEventIndex) {
        StopToBack = talkEventIndex;
        if (m_PopPageEventHandler != null) {
            m_PopPageEventHandler.m_OnPopPageEvent = this.OnPopPage;
        }

        // Without a panel, that is before Show or after Hide, only the pop handler is wired and no
        // start point is set.
        if (panel == null)
            return;

        MeetEventPagePanel mPanel = this.panel.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            int idolIndex = -1;
            // Linear search for the first talk entry whose ID matches; a missing idol logs and
            // leaves the panel's start point unset.
            for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; ++i) {
                if (GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID) {
                    idolIndex = i;
                    break;
                }
            }

            if (idolIndex < 0) {
                Debug.Log("Idol id not exist!");
                return;
            }

            mPanel.SetUpIdolIndex(idolIndex);

            // A negative index plays the newest talk event: with three events, entry 2's chat ID
            // becomes the start point. A zero or positive index opens that event for review
            // instead.
            if (talkEventIndex < 0) {
                int talkEventCount = GameApp.Instance.SelfData.GetIdolTalk[idolIndex].GetTalkEventList.Count;

                if (talkEventCount == 0) {
                    Debug.Log("TalkEventList is empty!");
                    return;
                }

                TalkEvent tEvent = GameApp.Instance.SelfData.GetIdolTalk[idolIndex].GetTalkEventList[talkEventCount - 1];
                mPanel.SetUpStartPlayID(tEvent.GetChatId);
            }
            else {
                mPanel.SetUpStartReviewIndex(talkEventIndex);
            }
        }
    }

    // 聊天劇情直接使用normal mode 播放
    public void SetUpUseNormalMode(int idolID, int talkDataID)
    {
        // Unlike the other two SetUp methods this leaves StopToBack unchanged, so OnPopPage's
        // check uses whatever value it already holds.
        if (m_PopPageEventHandler != null) {
            m_PopPageEventHandler.m_OnPopPageEvent = this.OnPopPage;
        }
        
        if (panel == null)
            return;

        MeetEventPagePanel mPanel = this.panel.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            int idolIndex = -1;
            for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; ++i) {
                if (GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID) {
                    idolIndex = i;
                    break;
                }
            }
            
            if (idolIndex < 0) {
                Debug.Log("Idol id not exist!");
                return;
            }

            mPanel.SetUpIdolIndex(idolIndex);

            mPanel.SetUpStartPlayID(talkDataID);
        }       
    }

    public void SetUpUseReviewMode(int idolID, int talkEventIndex) {
        StopToBack = talkEventIndex;
        if (m_PopPageEventHandler != null) {
            m_PopPageEventHandler.m_OnPopPageEvent = this.OnPopPage;
        }

        if (panel == null)
            return;

        MeetEventPagePanel mPanel = this.panel.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            int idolIndex = -1;
            for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; ++i) {
                if (GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID) {
                    idolIndex = i;
                    break;
                }
            }

            if (idolIndex < 0) {
                Debug.Log("Idol id not exist!");
                return;
            }

            mPanel.SetUpIdolIndex(idolIndex);
            mPanel.SetUpStartReviewIndex(talkEventIndex);
        }

        manager.mainPage.OldHeadingEnable(false);
    }

    void _Cost(ProductType ProductType, int Cost, int m_CostType) {
        // The listener is set before the request is sent so the reply reaches OnCostMsg.
        GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = this.OnCostMsg;
		
		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add ("Cost", Cost.ToString());
		dic.Add ("CostType", m_CostType.ToString());

        m_LastCostMsgProductType = ProductType;
        // Cost and CostType go out as a JSON object of strings, for example
        // {"Cost":"5","CostType":"1"}.
        m_LastCostMsgData = Json.Serialize(dic);
        GameApp.Instance.MsgHandler.PurchaseProduct(m_LastCostMsgProductType, m_LastCostMsgData);

		// A failed connection resends the same product and data through OnFailPurchaseProductMsg.
		manager.OnDealWithFailConnect	=	OnFailPurchaseProductMsg;
		manager.ShowWaitingBox(); 
	}

	void OnCostMsg(WebMsg Msg) {
        PurchaseProductMsg msg = (PurchaseProductMsg)Msg;
		manager.CloseWaitingBox();

        MeetEventPagePanel mPanel = this.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();
        // Completes the cost flow started by OnPanelCost: once the reply arrives the waiting box
        // closes and the panel goes on with its last option.
        mPanel.PlayerSelectLastOption();
    }

    void OnFailPurchaseProductMsg()
    {
        GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = this.OnCostMsg;
        GameApp.Instance.MsgHandler.PurchaseProduct(m_LastCostMsgProductType, m_LastCostMsgData);
    }

    void OnPanelCost(int costNum, int costType) {
        _Cost(ProductType.ChatOption, costNum, costType);
    }

    void OnChangeToTalk(int nextDataID) {
		PlayTransInSFX();
		// PopPageAfterTransInSFX is invoked by name two seconds later, giving the transition
		// effect time to play before the page is popped.
		Invoke("PopPageAfterTransInSFX",2f);
    }

    void OnPanelCloseBankReceiveStonePage() {
        // Pops the stone page pushed by OnPanelOpenBankReceiveStonePage, then re-enables the panel
        // and refreshes its options.
        manager.PopPage();
                
        MeetEventPagePanel mPanel = this.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            mPanel.EnableContent(true);
            mPanel.RefreshOption();
        }
    }

    void OnPanelOpenBankReceiveStonePage() {
        MeetEventPagePanel mPanel = this.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            // The panel content is disabled while the bank page is on top.
            mPanel.EnableContent(false);
        }

        manager.mainPage.HeadingEnable(false);
        BankReceiveStonePage page = manager.PushPage("BankReceiveStonePage") as BankReceiveStonePage;

        if (page != null) {
            // The pushed page is moved to z = -100 relative to its parent.
            page.PagePanel.transform.localPosition = new Vector3(0, 0, -100);
            page.m_OnPanelBackButtonClick = this.OnPanelCloseBankReceiveStonePage;
            
            PopPageEventHandler peh = page.gameObject.GetComponent<PopPageEventHandler>();

            if (peh != null) {
                peh.m_OnPopPageEvent = this.OnPanelCloseBankReceiveStonePage;
            }

            // All four back routes, the page's own button, its pop event, the main page back
            // button and the manager's back function, lead to the same close handler.
            manager.mainPage.OnBackBtnClick = this.OnPanelCloseBankReceiveStonePage;

            manager.SetBackFunction(this.gameObject, "OnPanelCloseBankReceiveStonePage");
        }
    }

    void OnPanelCloseBankReceiveMoneyPage() {
        manager.PopPage();

        MeetEventPagePanel mPanel = this.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            mPanel.EnableContent(true);
            mPanel.RefreshOption();
        }
    }

    /// <summary>
    /// Switches from the money page to the stone page: pops the first and pushes the second, whose
    /// opener disables the panel again.
    /// </summary>
    void OnGoToReceiveStonePagePanel() {
        manager.PopPage();
        OnPanelOpenBankReceiveStonePage();
    }

    void OnPanelOpenBankReceiveMoneyPage() {
        MeetEventPagePanel mPanel = this.PagePanel.gameObject.GetComponent<MeetEventPagePanel>();

        if (mPanel != null) {
            mPanel.EnableContent(false);
        }

        manager.mainPage.HeadingEnable(false);
        BankReceiveMoneyPage page = manager.PushPage("BankReceiveMoneyPage") as BankReceiveMoneyPage;

        if (page != null) {
            page.PagePanel.transform.localPosition = new Vector3(0, 0, -100);
            page.m_OnPanelBackButtonClick = this.OnPanelCloseBankReceiveMoneyPage;
            page.m_OnGoToReceiveStonePagePanel = this.OnGoToReceiveStonePagePanel;
            PopPageEventHandler peh = page.gameObject.GetComponent<PopPageEventHandler>();

            if (peh != null)
            {
                peh.m_OnPopPageEvent = this.OnPanelCloseBankReceiveMoneyPage;
            }

            manager.mainPage.OnBackBtnClick = this.OnPanelCloseBankReceiveMoneyPage;

            manager.SetBackFunction(this.gameObject, "OnPanelCloseBankReceiveMoneyPage");
        }
    }

    void OnPanelBackButtonClick() {
        OnChangeToTalk(0);
    }

    /// <summary>
    /// With StopToBack at -1 a pop event is ignored and the page stays.
    /// </summary>
    void OnPopPage(){
        if (StopToBack != -1)
        {
            OnChangeToTalk(0);
        }
    }

	void PopPageAfterTransInSFX(){
		manager.PopPage();

		// Runs after the pop, so the listener sees this page already removed.
		if (m_OnClosePage != null) {
			m_OnClosePage();
		}
	}

	void PlayTransInSFX(){
		GameAudioManager.PlaySound("Sound/SE/Show");

		// The effect object is instantiated from the panel's F4_sfx_trans_in field as a child of
		// the panel and scaled to 860 by 640.
		goSFX_Trans_in			=	NGUITools.AddChild(panel, panel.GetComponent<MeetEventPagePanel>().F4_sfx_trans_in) as GameObject;
		goSFX_Trans_in.transform.localScale = 	new Vector3(860f, 640f, 640f);
	}

    public void OnBack() {
        OnChangeToTalk(0);
    }

}
