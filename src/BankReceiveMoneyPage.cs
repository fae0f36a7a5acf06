/*
 * Page object for the bank money screen. When the page manager shows it, it loads the panel prefab
 * as a child of the given page's panel and wires the panel's back, go-to-stone-page and store-list
 * delegates to its own forwarding methods. It also turns off the main page's headings and main
 * menu. Hide destroys the panel and clears the reference, so Show can build it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BankReceiveMoneyPage:UIPageManager.UIPage
{
	public delegate void OnPanelBackButtonClick();
	public delegate void OnGoToReceiveStonePagePanel();
	public delegate void OnPanelSetUpStoreItemList(List<AppStore.Product> itemList);

	public OnPanelBackButtonClick			m_OnPanelBackButtonClick;
	public OnGoToReceiveStonePagePanel		m_OnGoToReceiveStonePagePanel;
	public OnPanelSetUpStoreItemList		m_OnPanelSetUpStoreItemList;
	
	
	private	GameObject		panel;
	private	UIPageManager	manager;
	
	public AnimationClip[] m_BankMainPageAni;
	
	//初始化Page持有Manager
	public override void Initialize( UIPageManager manager ) { this.manager = manager; }
	
	
	/// <summary>
	/// Valid only while the page is shown, because panel is null before Show and after Hide.
	/// </summary>
	public override UIPanel PagePanel{ get{ return panel.transform.GetComponent<UIPanel>(); } }			//取Panel (required)
	//取Page Name (required)
	public override string Name{ get{ return "BankReceiveMoneyPage"; } }
	
	
	//当Manager要Show这个Page时调用
	public override void Show( UIPageManager.UIPage p )
	{
		//避免重复show
		if( panel != null ) return;
		SetupUI( p.PagePanel.gameObject );
	}
	
	//当Manager要Hide这个Page时调用
	public override void Hide(){ Object.DestroyImmediate( panel); CleanUp(); }
	
	//取出BankReceiveMoneyPage的内容Gameobject给Acts Manager用
	public override GameObject PageContents
	{
		get
		{
			return	PagePanel.gameObject.GetComponent<BankReceiveMoneyPagePanel>().m_Content;
		}
	}
	
	//清掉Panel
	void CleanUp(){ panel = null; }
	
	//设定ＵＩ
	void SetupUI( GameObject parent )
	{
		// The prefab path is built from Name, giving UI/Prefabs/BankReceiveMoneyPagePanel.
		GameObject pp = Resources.Load( "UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild( parent, pp);
		panel.name = "BankReceiveMoneyPagePanel";
		
		BankReceiveMoneyPagePanel	panelComponent = panel.GetComponent<BankReceiveMoneyPagePanel>();
		// Without this component the panel still appears, but its clicks reach none of this page's
		// delegates.
		if( panelComponent != null )
		{
			panelComponent.m_OnBackButttonClick = OnBackButtonClick;
			panelComponent.m_OnGoToReceiveStonePagePanel = OnGoToReceiveStone;
			panelComponent.m_OnSetUpStoreItemList = OnSetUpStoreItemList;
		}
		
		//设定Page ActiveMenu
		manager.mainPage.HeadingEnable(false);
		manager.mainPage.OldHeadingEnable(false);
		manager.mainPage.SetMainMenuEnble(false);
	}
	
	//回退Page
	void OnBackButtonClick()
	{		
		// Each forwarding method calls the owner's delegate only when one is assigned, so an unset
		// handler makes the click do nothing.
		if( m_OnPanelBackButtonClick != null )
		{
			m_OnPanelBackButtonClick();
		}
	}
	
	void OnGoToReceiveStone()
	{
		if( m_OnGoToReceiveStonePagePanel != null )
		{
			m_OnGoToReceiveStonePagePanel();
		}
	}
	
	void OnSetUpStoreItemList(List<AppStore.Product> itemList)
	{
		if( m_OnPanelSetUpStoreItemList != null )
		{
			m_OnPanelSetUpStoreItemList( itemList );
		}
	}
}
