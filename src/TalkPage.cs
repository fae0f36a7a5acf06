/*
 * Page controller that instantiates the talk page panel under the calling page's panel. It then
 * pushes the talk list page, may push the day-pass page, and plays the enter animation. Initialize
 * must run before Show because SetupUI uses the stored manager. It relays menu and main-button
 * toggles to callbacks set by its owner, and hides its own contents while the list page is shown.
 */
using UnityEngine;


public class TalkPage : UIPageManager.UIPage {

	
	private GameObject panel;
	public VoteListPage voteListPage;
	public TalkListPage talkListPage;
	public IdolSelectPage idolSelectPage;

	public delegate void SetMainmenu(bool b);
	public SetMainmenu OnSetMenuEnable;

	public delegate void setMainBtn(bool b);
	public setMainBtn SetMainBtn;
	
	private MainPage mainpage;
	private UIPageManager manager;

	public AnimationClip[] TalkPageAni;

	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}

	public override UIPanel PagePanel
	{	
		
		get
		{
			// Works only while a panel exists; Hide sets panel to null.
			return panel.transform.GetComponent<UIPanel>();
		}
	}
	
	public override GameObject PageContents
	{	
		get
		{
			return panel.GetComponent<TalkPagePanel>().Contents;
		}
	}
	
	public override string Name
	{
		get
		{
			return "talkPrefabs/TalkPage";
		}
	}
	
	public override void Show(UIPageManager.UIPage p)
	{
		if (panel != null)
		{
			// Any panel left from an earlier Show is destroyed first, so only one copy is attached
			// at a time.
			GameObject.DestroyImmediate(panel);
		}
		
		SetupUI((p.PagePanel).gameObject);
	}
	
	public override void Hide()
	{
		// Clearing the reference afterwards keeps PagePanel and PageContents from pointing at the
		// destroyed panel.
		GameObject.DestroyImmediate(panel);
		CleanUp();
	}
	
	private void CleanUp()
	{
		panel = null;
	}
	
	
	private void FakeHiding()
	{	
		CleanPart();
	}
	
	private void CleanPart()
	{
	}


	
	private void SetupUI(GameObject parent)
	{
		GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkPagePanel") as GameObject;


		panel = NGUITools.AddChild(parent, go);
		panel.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
		ShowTalkListPage();
		// The day-pass page is pushed only when a day has passed and the player is not new.
		if (DayPassPage.DayPast&&!Game.GameApp.Instance.SelfData.IsNewPlayer) 
		{
			manager.PushPage("DayPassPage");
		}

		//動畫
		this.SetAnimation(TalkPageAni[0],TalkPageAni[1]);
		this.PlayEnterAnimation();
	}

	//顯示好友列表
	public void ShowTalkListPage()
	{

		Debug.Log ("ShowTalkListPage");
		talkListPage = manager.PushPage("talkPrefabs/TalkListPage") as TalkListPage;
		// This lets the list page toggle this page's contents through SetTop; they start hidden.
		talkListPage.SetTopBtn = SetTop;
		SetTop (false);
	}

	//GetTalkListPage
	public TalkListPage GetTalkListPage()
	{
		return talkListPage;
	}

	public void SetMenuEnable(bool b)
	{
		// No null check, so OnSetMenuEnable must be assigned before this is called.
		OnSetMenuEnable(b);
	}
	
	//選擇偶像界面
	public void ShowIdolSelectPage()
	{
		Debug.Log("ShowIdolSelectPgae");
		SetmainBtn (false);
		if(talkListPage != null)
		{
			// The list is hidden rather than popped before the selection page is pushed over it.
			talkListPage.FakeHidingTalkList();
		}
		
		idolSelectPage = manager.PushPage("talkPrefabs/IdolSelectPage") as IdolSelectPage;
		// The selection page is wired only when this page's own SetMainBtn callback is set, and it
		// then routes through SetmainBtn.
		if(SetMainBtn!=null)
		{
			idolSelectPage.GetComponent<IdolSelectPage>().SetMainBtn =SetmainBtn;
		}
	}

	
	public void SetmainBtn(bool b)
	{
		if(SetMainBtn!=null)
		{
			SetMainBtn(b);
		}
	}

	public void SetTop(bool b)
	{
		PageContents.SetActive(b);
	}

}
