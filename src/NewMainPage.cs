/*
 * Page controller for "NewMainPage" under UIPageManager that mainly relays. NewMainPagePanel's
 * buttons call private handlers here, and those handlers call public delegates assigned elsewhere
 * or tell m_MainPagePanel to show or hide its button bar. The first Show loads the panel prefab by
 * name, wires those handlers, hides the main menu and headings, sets NowPage and slides the panel
 * in. Later Shows only register the back handler again and turn the panel content back on. Back
 * calls BackBtnClick, which pops the page stack.
 */
using UnityEngine;
using Game;

public class NewMainPage : UIPageManager.UIPage {
	
	
	public delegate void OnOpenAbilityRankPage( int idolID );
	public OnOpenAbilityRankPage m_OnOpenAbilityRankPage;
	
	public delegate void OnOpenTalkPage( int idolID );
	public OnOpenTalkPage m_OnOpenTalkPage;
	
	public delegate void OnOpenIdolInfoPage( int idolID );
	public OnOpenIdolInfoPage m_OnOpenIdolInfoPage;
	
	public delegate void OnOpenIdolSelectPage();
	public OnOpenIdolSelectPage m_OnOpenIdolSelectPage;
	
	public delegate void OnOpenNewMainSettingPage();
	public OnOpenNewMainSettingPage m_OnOpenNewMainSettingPage;

    public delegate void OnBackButtonClick();
	public OnBackButtonClick m_OnBackButtonClick;
	
	public delegate void newMainPageStarBtnClick();
	public newMainPageStarBtnClick OnNewMainPageStarBtnClick;
	
	public delegate void OnMainPageButtonBarTweenShow();
	public OnMainPageButtonBarTweenShow m_OnMainPageButtonBarTweenShow;
	
	public delegate void OnMainPageButtonBarTweenHide();
	public OnMainPageButtonBarTweenHide m_OnMainPageButtonBarTweenHide;
	
	public MainPagePanel m_MainPagePanel;
	
	private GameObject panel;
    
	private UIPageManager manager;
	
	public AnimationClip[] m_BankMainPageAni;
	
	public AnimationClip NewMainPageAni;
	
	#region implemented abstract members of UIPage
	public override void Initialize (UIPageManager manager)
	{
	    this.manager = manager;
	}
	
	public override UIPanel PagePanel {
		get {
		    return this.panel.transform.GetComponent<UIPanel>();
		}
	}
	
	public override string Name {
		get {
		    return "NewMainPage";
		}
	}
	
	/// <summary>
	/// The reuse branch does not hide the menu and headings again or replay the slide-in.
	/// </summary>
	public override void Show (UIPageManager.UIPage p)
	{
	    if(this.panel != null){
	        manager.mainPage.OnBackBtnClick = this.BackBtnClick;
			// BackBtnClick is looked up by its name string, so renaming it breaks this
			// registration.
			manager.SetBackFunction(this.gameObject, "BackBtnClick");
			this.panel.GetComponent<NewMainPagePanel>().EnableContent( true );
			this.panel.GetComponent<NewMainPagePanel>().IsInMainPage = true;
	    }else{
	       this.SetupUI(p.PagePanel.gameObject);
	    }
		
	}
	
	public override void Hide ()
	{
		GameObject.DestroyImmediate(this.panel);
        this.CleanUp();
	}
	
	public override UnityEngine.GameObject PageContents {
		get {
			return this.PagePanel.gameObject.GetComponent<NewMainPagePanel>().m_Content;
		}
	}
	
	#endregion
	private void CleanUp(){
	    panel = null;
	}
	
    private void SetupUI(UnityEngine.GameObject parent){
		
		manager.CloseWaitingBox();
		
		// The path is built from Name, giving "UI/Prefabs/NewMainPagePanel".
		GameObject goPrefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
	    this.panel = NGUITools.AddChild(parent, goPrefab);
		this.panel.name = "NewMainPagePanel";
		
		NewMainPagePanel unit = this.panel.GetComponent<NewMainPagePanel>();
		
		// Uses the same clip name that PlayTalkInfoAni later stops and plays on the panel.
		SetAnimation( NewMainPageAni , "NewMainPageTalkInfoBox" );
		
		unit.OnPlayTalkInfoAni = PlayTalkInfoAni;
		
		if( unit != null )
		{
			unit.m_OnBackButtonClick = OnPanelBackButtonClick;
			unit.m_OnOpenAbilityRankPage = OnPanelOpenAbilityRankPage;
			unit.m_OnOpenTalkPage = OnPanelOpenTalkPage;
			unit.m_OnOpenIdolInfoPage = OnPanelOpenIdolInfoPage;
			unit.m_OnOpenIdolSelectPage = OnPanelOpenIdolSelectPage;
			unit.m_OnOpenSettingPage = OnPanelOpenNewMainSettingPage;
			unit.OnStarBtnClick = this.OnStarBtnClick;
			unit.m_OnMainPageButtonBarTweenShow = OnPanelMainPageButtonBarTweenShow;
			unit.m_OnMainPageButtonBarTweenHide = OnPanelMainPageButtonBarTweenHide;
		}
		
	    // The main menu and both headings stay hidden while this page is shown.
	    manager.mainPage.SetMainMenuEnble(false);
		manager.mainPage.HeadingEnable(false);
		manager.mainPage.OldHeadingEnable(false);
	    manager.mainPage.NowPage = "NewMainPage";
	    manager.mainPage.OnBackBtnClick = this.BackBtnClick;
		manager.SetBackFunction(this.gameObject, "BackBtnClick");
		this.PagePanel.GetComponent<NewMainPagePanel>().m_Animation.Play( "move_center_R_in");
	}
	
	private void PlayTalkInfoAni(){
		GameAudioManager.PlaySound("Sound/SE/Accept");
		// Stopping first makes a repeated call restart the clip, since Unity's Animation.Play does
		// not rewind a clip that is already playing.
		this.panel.animation.Stop("NewMainPageTalkInfoBox");
		this.panel.animation.Play("NewMainPageTalkInfoBox");
	}
	
	private void OnPanelBackButtonClick()
	{
		if( m_OnBackButtonClick != null )
		{
			m_OnBackButtonClick();
		}
	}
	
	/// <summary>
	/// Only this handler also hides the panel content, and only when the delegate is assigned.
	/// </summary>
	private void OnPanelOpenAbilityRankPage( int idolID )
	{
		if( m_OnOpenAbilityRankPage != null )
		{
			m_OnOpenAbilityRankPage( idolID );
			panel.GetComponent<NewMainPagePanel>().m_Content.SetActive( false );
		}
	}
	
	private void OnPanelOpenTalkPage( int idolID )
	{
		if( m_OnOpenTalkPage != null )
		{
			m_OnOpenTalkPage( idolID );
		}
	}
	
	private void OnPanelOpenIdolInfoPage( int idolID )
	{
		if( m_OnOpenIdolInfoPage != null )
		{
			m_OnOpenIdolInfoPage( idolID );
		}
	}
	
	private void OnPanelOpenIdolSelectPage()
	{
		if( m_OnOpenIdolSelectPage != null )
		{
			m_OnOpenIdolSelectPage();
		}
	}
	
	private void OnPanelOpenNewMainSettingPage()
    {
		if( m_OnOpenNewMainSettingPage != null )
        {
			m_OnOpenNewMainSettingPage();
        }
    }
	
	private void OnStarBtnClick()
	{
		if( OnNewMainPageStarBtnClick != null )
		{
			OnNewMainPageStarBtnClick();
		}
	}
	
	/// <summary>
	/// Does nothing when m_MainPagePanel has not been assigned.
	/// </summary>
	private void OnPanelMainPageButtonBarTweenShow()
	{
		if( m_MainPagePanel != null )
		{
			m_MainPagePanel.TweenShowButtonBar();
		}
	}
	
	private void OnPanelMainPageButtonBarTweenHide()
	{
		if( m_MainPagePanel != null )
		{
			m_MainPagePanel.TweenHideButtonBar();
		}
	}
	
	/// <summary>
	/// Both the delegate and the name-based back registration lead here.
	/// </summary>
	void BackBtnClick(){
		manager.PopPage();
    }
}
