/*
 * Page controller for the "MyPage" screen under UIPageManager. The first Show creates the
 * MyPagePanel prefab under the previous page's panel and wires the panel's button and drag
 * delegates to handlers here. Later Shows reuse that panel, turn its contents back on and refresh
 * the desktop picture. Each button handler opens another screen, hides this page's contents and
 * clears mainPage.NowPage. Hide destroys the panel so that the next Show builds it again.
 */
using UnityEngine;
using Game;

public class MyPage : UIPageManager.UIPage{
    private GameObject panel;
	private GameObject Contents;
    private MainPage main;
    private UIPageManager manager;
	private MyPagePanel CMyPagePanel;
	
	#region implemented abstract members of UIPage
	public override void Initialize (UIPageManager manager)
	{
	    this.manager = manager;
	}
	
	/// <summary>
	/// PagePanel and PageContents dereference panel, so they are only usable between SetupUI and
	/// Hide.
	/// </summary>
	public override UIPanel PagePanel {
		get {
		    return this.panel.transform.GetComponent<UIPanel>();
		}
	}
	
	public override GameObject PageContents {
		get {
			
			return this.panel.GetComponent<MyPagePanel>().Contents;
		}
	}
	public override string Name {
		get {
		    return "MyPage";
		}
	}
	
	/// <summary>
	/// The menu bar, heading and back setup runs on every Show. The back action is set both as a
	/// delegate and by method name through SetBackFunction.
	/// </summary>
	public override void Show (UIPageManager.UIPage p)
	{
		manager.mainPage.EnableAllMenuBar(true);
		manager.mainPage.SetHeading(MainPage.HeadingType.Main, 79);
		manager.mainPage.SetMainMenuEnble(true);
		manager.mainPage.ResetMenuIcon(0);
		manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
		manager.SetBackFunction(this.manager.gameObject, "BackToMenuPageFunc");
		// A live panel means the page was shown before and is only being brought back.
		if(this.panel != null){
	        this.PageContents.SetActive(true);
			this.PagePanel.GetComponent<MyPagePanel>().UpdateDesktop();
			// 檢查我的愛豆是否有新東東
			if ( GameApp.Instance.SelfData.AnyFavoriteIdolHasNewPhotoOrVoiceOrAudio() )
				CMyPagePanel.MyFavoriteNewIcon.SetActive ( true );
			else
				CMyPagePanel.MyFavoriteNewIcon.SetActive ( false );
		}else{
		    this.SetupUI(p.PagePanel.gameObject);
		}

	}
	
	public override void Hide ()
	{
		// CleanUp nulls the destroyed panel so the next Show takes the SetupUI branch.
		GameObject.DestroyImmediate(this.panel);
        this.CleanUp();
	}
	
	#endregion
	private void CleanUp(){
	    panel = null;
	}
	
    private void SetupUI(UnityEngine.GameObject parent){
		GameObject goPrefab = Resources.Load("UI/Prefabs/MyPagePanel") as GameObject;
	    this.panel = NGUITools.AddChild(parent, goPrefab);
	    panel.transform.localPosition = new Vector3(0,0,-50);
		
		CMyPagePanel = this.panel.GetComponent<MyPagePanel>();
		
		CMyPagePanel.OnFavoriteButtonClick = OnFavoriteButtonClick;
	    CMyPagePanel.OnBankButtonClick = OnBankButtonClick;
        CMyPagePanel.OnBackPackClick = OnBackPackClick;
        CMyPagePanel.OnDesktopButtonClick = OnDesktopButtonClick;
		
		CMyPagePanel.OnDragLeft = GragLeft;
		CMyPagePanel.OnDragRight = GragRight;
		
		// 檢查我的愛豆是否有新東東
		if ( GameApp.Instance.SelfData.AnyFavoriteIdolHasNewPhotoOrVoiceOrAudio() )
			CMyPagePanel.MyFavoriteNewIcon.SetActive ( true );
		else
			CMyPagePanel.MyFavoriteNewIcon.SetActive ( false );

		// Runs after the delegates are wired, so the first desktop picture is requested as soon as
		// the panel exists.
		this.PagePanel.GetComponent<MyPagePanel>().UpdateDesktop();
		
		// DayPassPage is pushed on top of this page only when a day has passed and the player is
		// not new.
		if ( DayPassPage.DayPast && GameApp.Instance.SelfData.IsNewPlayer == false )
			manager.PushPage("DayPassPage");
		
		
		PlayAnimation();
	}
	
	/// <summary>
	/// Setting m_bDirty makes the panel's Update call Resources.UnloadUnusedAssets once the
	/// slide-in animation has stopped.
	/// </summary>
	private void PlayAnimation(){
		this.PagePanel.GetComponent<MyPagePanel>().m_Animation.Play( "move_center_L_in");
		Animation animation = this.PagePanel.GetComponent<MyPagePanel>().m_Animation;
		this.PagePanel.GetComponent<MyPagePanel>().m_bDirty = true;
	}
	
	/// <summary>
	/// Horizontal drags on the panel are passed to mainPage: right to the sub-menu drag, left to
	/// the top-heading drag.
	/// </summary>
	private void GragRight()
	{
		manager.mainPage.OnSubMenuButtonDrag();
	}
	
	private void GragLeft()
	{
		manager.mainPage.OnTopHeadingButton0Drag();
	}
	
	/// <summary>
	/// Every navigation handler hides this page's contents, clears NowPage and plays the same click
	/// sound.
	/// </summary>
	void OnFavoriteButtonClick()
	{
		manager.PushPage("MyFavoriteIdolPage");
	    PageContents.SetActive(false);
		manager.mainPage.NowPage = string.Empty;
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	void OnBankButtonClick()
	{
		this.PageContents.SetActive(false);
		manager.PushPage("InvestmentPage");
		manager.mainPage.NowPage = string.Empty;
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	void OnBackPackClick()
	{
		manager.PushPage("BackPackPage");
		this.PageContents.SetActive(false);
		manager.mainPage.NowPage = string.Empty;
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
	
	void OnDesktopButtonClick()
	{
	    // The desktop button opens the album through mainPage rather than pushing a page on the
	    // manager.
	    manager.mainPage.ShowIdolMainAlbumPage();
		this.PageContents.SetActive(false);
		manager.mainPage.NowPage = string.Empty;
		GameAudioManager.PlaySound("Sound/SE/Click07");
	}
}
