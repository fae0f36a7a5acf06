/*
 * Page object for the bank stone screen, built the same way as the money page. Show loads the
 * panel prefab under the given page's panel, wires only the back button to
 * m_OnPanelBackButtonClick, and hides the main page's headings and main menu. Hide destroys the
 * panel and clears the reference so the page can be shown again.
 */
using UnityEngine;

public class BankReceiveStonePage:UIPageManager.UIPage
{
	public delegate void OnPanelBackButtonClick();
	public OnPanelBackButtonClick	m_OnPanelBackButtonClick;
	
	private	GameObject		panel;
	private UIPageManager	manager;

	public AnimationClip[]	m_BankMainPageAni;

	//初始化Page持有Manager
	public override void Initialize( UIPageManager manager ) { this.manager = manager; }
	
	
	/// <summary>
	/// Valid only while the page is shown, because panel is null before Show and after Hide.
	/// </summary>
	public override UIPanel PagePanel{ get{ return panel.transform.GetComponent<UIPanel>(); } }			//取Panel (required)
	//取Page Name (required)
	public override string Name{ get{ return "BankReceiveStonePage"; } }
	
	
	//当Manager要Show这个Page时调用
	public override void Show( UIPageManager.UIPage p )
	{
		//避免重复show
		if( panel != null ) return;
		SetupUI( p.PagePanel.gameObject );
	}
	
	//当Manager要Hide这个Page时调用
	public override void Hide(){ Object.DestroyImmediate( panel); CleanUp(); }
	
	//取出BankReceiveStonePage的内容Gameobject给Acts Manager用
	public override GameObject PageContents
	{
		get
		{
			return	PagePanel.gameObject.GetComponent<BankReceiveStonePagePanel>().m_Content;
		}
	}
	
	//清掉Panel
	void CleanUp(){ panel = null; }
	//设定ＵＩ
	void SetupUI( GameObject parent )
	{
		GameObject pp = Resources.Load( "UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild( parent, pp);
		panel.name = "BankReceiveStonePagePanel";

		// Without this component the panel still appears, but its back click is never forwarded.
		BankReceiveStonePagePanel	panelComponent = panel.GetComponent<BankReceiveStonePagePanel>();
		if( panelComponent != null )
		{
			panelComponent.m_OnBackButttonClick = OnBackButtonClick;
		}
		
		//设定Page ActiveMenu
		manager.mainPage.HeadingEnable(false);
		manager.mainPage.OldHeadingEnable(false);
		manager.mainPage.SetMainMenuEnble(false);
	}
	//回退Page
	void OnBackButtonClick()
	{
			
		// The back click is dropped when no delegate is assigned.
		if( m_OnPanelBackButtonClick != null )
		{
			m_OnPanelBackButtonClick();
		}
	}
}
