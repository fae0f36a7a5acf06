/*
 * Shows the login gift panel under a parent page and routes the panel's callbacks to its own
 * handlers. Show calls SetupUI, which loads the prefab, binds panel delegates and the server-reply
 * listener, fills the got-item list and plays the entry animation. Claiming untaken rewards
 * follows a fixed chain: the panel asks to open a dialog, the dialog's OK sends the request and
 * shows a waiting box, and the reply is handled in OnSetLoginRewardGotUntake. The panel field is
 * non-null only while shown; Hide destroys it and clears it so the page can be rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginGiftPage : UIPageManager.UIPage
{
	public delegate void OnClosePage();
	/// <summary>
	/// If unset, the panel's close request does nothing and no leave animation plays.
	/// </summary>
	public OnClosePage m_OnClosePage;
	private GameObject panel; 
	private UIPageManager manager;
	public AnimationClip[] LoginGiftPageAni;
	public GameObject m_LoginGiftPageSubWindowPrefab;
	
	private LoginGiftPageSubWindow m_SubWindow;
	//每日登入獎勵金幣
	public int m_MoneyPerDay = 3;
	
	public override void Initialize (UIPageManager manager)
	{
		this.manager = manager;
	}
	
	public override UIPanel PagePanel {
		get {return panel.transform.GetComponent<UIPanel>();}
	}
	
	public override string Name {
	get {return "LoginGiftPage";}
	}
	
	public override void Show (UIPageManager.UIPage p)
	{
		// A Show while the panel already exists is ignored.
		if (panel != null) {
			return;
		}
		SetupUI(p.PagePanel.gameObject);
	}
	
	public override void Hide ()
	{		
		// The sub-window lives under a different parent, so it is destroyed separately.
		DestroyImmediate(panel);
		if(m_SubWindow != null)
		{
			Destroy(m_SubWindow.gameObject);
		}
		CleanUp();
	}
	
	public override GameObject PageContents
	{
	    get { return PagePanel.gameObject.GetComponent<LoginGiftPagePanel>().m_Content; }
	}
	
	private void CleanUp()
	{
		panel = null;
	}
	
	private void SetupUI(GameObject parent)
	{
		// The main page's heading and menu are switched off while this page is open.
		manager.CloseWaitingBox();
		if(manager.mainPage != null){
			manager.mainPage.HeadingEnable(false);
			manager.mainPage.SetMainMenuEnble(false);
		}
		
		GameObject prefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild(parent, prefab);
		panel.name = "LoginGiftPagePanel";
		
		LoginGiftPagePanel loginGiftPanel = panel.GetComponent<LoginGiftPagePanel>();
		// 綁入find atals 方法
		loginGiftPanel.OnFindSpriteInAtlas = new LoginGiftPagePanel.FindSpriteInAtlas(manager.IsSpriteInAtlas);
		loginGiftPanel.OnGetAtlasName = new LoginGiftPagePanel.GetAtlasName(manager.SearchAtlas);
		
		if(loginGiftPanel != null)
		{
			loginGiftPanel.m_OnOpenGotUntakePage = new LoginGiftPagePanel.OnOpenGotUntakePage(OnOpenGotUntakePage);
			loginGiftPanel.m_OnClosePanel = new LoginGiftPagePanel.OnClosePanel(OnCloseLoginGiftPagePanel);
			loginGiftPanel.m_OnOpenSubWindow = new LoginGiftPagePanel.OnOpenSubWindow(OnOpenSubWindow);
		}
		
		// Assigning the listener replaces whatever callback it held, so only this page receives
		// got-untake replies.
		Game.GameApp.Instance.MsgHandler.Listener.OnSetLoginRewardGotUntake =
			new MsgListener.Callback(OnSetLoginRewardGotUntake);	
		
		loginGiftPanel.SetUpGotItemList(Game.GameApp.Instance.SelfData.LoginRewardGotItemList);
		
		PagePanel.GetComponent<LoginGiftPagePanel>().m_Animation.Play("move_center_R_in");
		manager.SetGiftItemAtlas();
	}
	
	public void SetUp(Game.GetLoginRewardMsg msg)
	{
		LoginGiftPagePanel loginGiftPanel = panel.GetComponent<LoginGiftPagePanel>();
		if(loginGiftPanel != null)
		{
			loginGiftPanel.SetUpGotItemList(msg.m_GotItemList);
		}
	}
	
	private void OnOpenGotUntakePage(int dayAmount)
	{
		// The template is split on "<tag>" and must have exactly three parts, otherwise no dialog
		// appears. Example: with a setting of 3 and dayAmount 4, moneyGot is 12 and the message
		// reads part0+"12"+part1+"4"+part2.
		string[] dialogMsg = CommonData.Instance.uiContentTable.Data[27].m_Content.Split(new string[]{"<tag>"}, System.StringSplitOptions.None);
	    if(dialogMsg.Length != 3)
		    return;
		m_MoneyPerDay = (int)CommonData.Instance.GameSettings.Get("Login").n;
		int moneyGot = m_MoneyPerDay * dayAmount;
		string msg = dialogMsg[0] + moneyGot.ToString() + dialogMsg[1] + dayAmount.ToString() + dialogMsg[2];

		CDaemon<CUIManager>.Instance.UIDialog(panel.transform, 
			msg, 
			CommonData.Instance.uiContentTable.Data[25].m_Content, 
			CommonData.Instance.uiContentTable.Data[26].m_Content, 
			new CUIMessageBox.OKEventHandler(OnCloseGotUntakePage));
	}
	
	private void OnCloseGotUntakePage()
	{
		LoginGiftPagePanel loginGiftPanel = panel.GetComponent<LoginGiftPagePanel>();
		if(loginGiftPanel != null)
		{
			loginGiftPanel.m_InputMask.SetActive(false);
		}
		
		Game.GameApp.Instance.MsgHandler.SetLoginRewardGotUntake();
		manager.ShowWaitingBox();
		// If the connection fails, OnFailGotUntakeMsg resends the same request and shows the
		// waiting box again.
		manager.OnDealWithFailConnect = new UIPageManager.DealWithFailConnect(OnFailGotUntakeMsg);
	}
	
	private void OnFailGotUntakeMsg()
	{
		Game.GameApp.Instance.MsgHandler.SetLoginRewardGotUntake();
		manager.ShowWaitingBox();
	}
	
	private void OnGetLoginReward(WebMsg msg)
	{
		LoginGiftPagePanel loginGiftPanel = panel.GetComponent<LoginGiftPagePanel>();
		if(loginGiftPanel != null)
		{
			loginGiftPanel.SetUpGotItemList(Game.GameApp.Instance.SelfData.LoginRewardGotItemList);
		}
	}
	
	/// <summary>
	/// The waiting box closes before any checks. Result code 1 updates the panel; any other result
	/// shows a message box that reports the button pressed to OnStoreShowPurchaseWindow on this
	/// game object.
	/// </summary>
	private void OnSetLoginRewardGotUntake(WebMsg msg){
		manager.CloseWaitingBox();
		Game.SetLoginRewardGotUntakeMsg setLoginRewardGotUntakeMsg =
			msg as Game.SetLoginRewardGotUntakeMsg;
		if(setLoginRewardGotUntakeMsg.ErrorCode != ErrorCode.None)
		{
			Debug.Log("SetLoginRewardGotUntake msg fail!");
			return;
		}
		
		if(setLoginRewardGotUntakeMsg.m_ResultCode == 1)
		{
			LoginGiftPagePanel loginGiftPanel = panel.GetComponent<LoginGiftPagePanel>();
			if(loginGiftPanel != null)
			{
				loginGiftPanel.SetUpGotUntake();
			}
		}
		else
        {
			CDaemon<CUIManager>.Instance.UIMessage(panel.transform, 
			                                       string.Empty,
			                                       CommonData.Instance.uiContentTable.Data[1320].m_Content,
			                                       CommonData.Instance.uiContentTable.Data[1209].m_Content,
			                                       CommonData.Instance.uiContentTable.Data[26].m_Content,
			                                       this.gameObject,
			                                       "OnStoreShowPurchaseWindow", true);
		}
	}
	
	/// <summary>
	/// Only button id 1 opens the gold purchase page.
	/// </summary>
	private void OnStoreShowPurchaseWindow(ResultPacket res)
	{
		if(res.m_id == 1)
		{
			manager.ShowBuyGoldPage();
		}
	}
	
	/// <summary>
	/// m_OnClosePage is called later, from BackLeaveAniDone, the name passed to the leave
	/// animation.
	/// </summary>
	private void OnCloseLoginGiftPagePanel()
	{
		if(m_OnClosePage != null)
		{
			PlayLeaveAnimation("BackLeaveAniDone");
		}
	}
	
	/// <summary>
	/// itemDataList holds two ints per reward item, so 8 entries make 4 items. An odd count drops
	/// the last entry. Counts giving 0 or more than 6 items only create the sub-window.
	/// </summary>
	private void OnOpenSubWindow(List<UIAtlas> atlasList, List<int> itemDataList)
	{
		if(m_SubWindow == null)
		{
			GameObject subWindowObj = Instantiate(m_LoginGiftPageSubWindowPrefab) as GameObject;
			subWindowObj.transform.parent = manager.GUI2Panel.transform;
			subWindowObj.transform.localPosition = Vector3.zero;
			subWindowObj.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
			subWindowObj.transform.localScale = Vector3.one;
			m_SubWindow = subWindowObj.GetComponent<LoginGiftPageSubWindow>();
		}
		
		// 共有幾個登入獎勵項目
		int itemAmount = itemDataList.Count / 2; 
		
		switch (itemAmount)
		{
		case 1:
			m_SubWindow.SetUp(atlasList, itemDataList[0], itemDataList[1]);
			break;
		case 2:
			m_SubWindow.SetUp(atlasList, itemDataList[0], itemDataList[1], itemDataList[2], itemDataList[3]);
			break;
		case 3:
			m_SubWindow.SetUp(atlasList, itemDataList[0], itemDataList[1], itemDataList[2], itemDataList[3], itemDataList[4], itemDataList[5]);
			break;
		case 4:
			m_SubWindow.SetUp(atlasList, itemDataList[0], itemDataList[1], itemDataList[2], itemDataList[3], itemDataList[4], itemDataList[5], itemDataList[6], itemDataList[7]);
			break;
		case 5:
			m_SubWindow.SetUp(atlasList, itemDataList[0], itemDataList[1], itemDataList[2], itemDataList[3], itemDataList[4], itemDataList[5], itemDataList[6], itemDataList[7], itemDataList[8], itemDataList[9]);
			break;
		case 6:
			m_SubWindow.SetUp(atlasList, itemDataList[0], itemDataList[1], itemDataList[2], itemDataList[3], itemDataList[4], itemDataList[5], itemDataList[6], itemDataList[7], itemDataList[8], itemDataList[9], itemDataList[10], itemDataList[11]);
			break;
		default:
			break;
		}
	}
	
	private void BackLeaveAniDone()
	{
		m_OnClosePage();
	}
}
