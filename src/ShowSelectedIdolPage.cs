/*
 * Builds the page that shows the player's favorite idols and handles the page's button events.
 * SetupUI loads the panel prefab, sets up the main menu and heading, hooks the panel's delegates
 * to this page's handlers and builds one item per saved UserSelectIdol slot. When slot 0 is empty
 * it pushes MainIdolSelectPage instead and pops it once the picks are confirmed. Deleting an idol
 * rewrites the saved slots and refreshes NewMainPage. While the page is open, Update turns on each
 * item's new-content alert from unread talk events and a saved JSON list of idol IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class ShowSelectedIdolPage : UIPageManager.UIPage {
	public delegate void OnIdolItemSelected( int idolID );
	public OnIdolItemSelected m_OnIdolItemSelected = null;

	private GameObject panel;
	private GameObject Contents;
	
	private MainPage main;
	private UIPageManager manager;
	
	/// <summary>
	/// Set only here, to -1.
	/// </summary>
	private int _DisplayIdolID = -1;
	private int _ClickedIdolID;
	/// <summary>
	/// IDs of the filled slots with duplicates removed; it is the source for the slots rewritten
	/// after a delete.
	/// </summary>
	private List<int> _SelectedIdolList = new List<int>();
	public AnimationClip[] ShowSelectedIdolPageAni;

	private List<MainPageIdolItem> m_MainPageIdolItemList = new List<MainPageIdolItem>();
	/// <summary>
	/// Set by Hide, so that Update stops checking alerts once the panel is destroyed.
	/// </summary>
	private bool m_IsClosePage = false;

	public override void Initialize (UIPageManager manager) {
		this.manager = manager;
	}
	
	public override UIPanel PagePanel
	{
		get { return panel.transform.GetComponent<UIPanel>(); }
	}
	
	public override GameObject PageContents
	{
		get { return panel.GetComponent<ShowSelectedIdolPagePanel>().Contents; }
	}
	
	public override string Name {
		get { return "ShowSelectedIdolPage"; }
	}
	
	/// <summary>
	/// Destroys any panel left from an earlier Show before building a new one under the given
	/// page's panel.
	/// </summary>
	public override void Show(UIPageManager.UIPage p) {
		if (panel != null)
		{
			Object.DestroyImmediate(panel);
		}
		m_IsClosePage = false;
		SetupUI( p.PagePanel.gameObject );
	}
	
	public override void Hide() {
		m_IsClosePage = true;
		Object.DestroyImmediate(panel);
		CleanUp();
	}
	
	private void CleanUp() {
		panel = null;
	}
	
	void SetupUI(GameObject parent){
		manager.mainPage.SetMainMenuEnble(true);
		manager.mainPage.HeadingEnable(true);
		manager.mainPage.OldHeadingEnable(false);
		manager.mainPage.EnableAllMenuBar(true);
		manager.mainPage.ResetMenuIcon(0);
		
		GameObject PagePrefab = Resources.Load ("UI/Prefabs/ShowSelectedIdolPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, PagePrefab);
		panel.transform.localPosition = new Vector3(0,0,-50);
		
		ShowSelectedIdolPagePanel showSelectedIdolPagePanel = panel.GetComponent<ShowSelectedIdolPagePanel>();
		
		Contents = showSelectedIdolPagePanel.Contents;
		
		showSelectedIdolPagePanel.TopLabel.text = CommonData.Instance.uiContentTable.FindString(79);

		showSelectedIdolPagePanel.OnBackBtnClick = OnBackBtnClick;
		showSelectedIdolPagePanel.OnAddIdolBtnClick = OnAddIdolBtnClick;
		showSelectedIdolPagePanel.OnIdolItemClick = OnIdolItemClick;
		showSelectedIdolPagePanel.OnEditBtnClick = OnEditBtnClick;
		showSelectedIdolPagePanel.OnDeleteIdolClick = OnDeleteIdolClick;
		
		InitSelectedIdolItem();
		
		SetAnimation(ShowSelectedIdolPageAni[0], ShowSelectedIdolPageAni[1]);
		PlayEnterAnimation();
		
		// Stores a per-account flag of 1 while this page is open; leaving by Back or by an idol
		// click stores 0.
		PlayerPrefs.SetInt( Game.GameApp.Instance.SelfData.AccountID + "OnShowSelectIdolPage", 1 );
	}
	
	void OnAddIdolBtnClick () {
		GameAudioManager.PlaySound("Sound/SE/Click02");
		manager.BackToMenuPageFunc();
		
		manager.mainPage.SetUpHeadingBarDisplayPage(2);
	}
	
	/// <summary>
	/// Reads every slot first, with -1 meaning empty. Each filled slot gets an item named
	/// "&lt;slot&gt;_&lt;id&gt;", such as "3_1024", which the panel and OnDeleteIdolClick split
	/// after two characters to get the ID. At the first empty slot, building stops: slot 0 opens
	/// the selection page, and any later slot gets one blank "+" item. The trailing blank item is
	/// added only when no slot is empty.
	/// </summary>
	void InitSelectedIdolItem() {
		int[] selectedIdol = new int[(int)Game.GameApp.Instance.SelfData.GetMaxCountFavor];
		for (int index = 0; index < Game.GameApp.Instance.SelfData.GetMaxCountFavor; ++index) {
			selectedIdol[index] = PlayerPrefs.GetInt( Game.GameApp.Instance.SelfData.AccountID + "UserSelectIdol" + index.ToString(), -1 );
		}

		ShowSelectedIdolPagePanel showSelectedIdolPagePanel = panel.GetComponent<ShowSelectedIdolPagePanel>();
		m_MainPageIdolItemList.Clear();
		_SelectedIdolList.Clear();

		for (int index = 0; index < Game.GameApp.Instance.SelfData.GetMaxCountFavor; ++index) {
			if (selectedIdol[index] == -1) {
				if (index == 0) {
					MainIdolSelectPage pop = (MainIdolSelectPage)manager.PushPage("MainIdolSelectPage");
					pop.m_OnPageConfirmEnd = MainIdolSelectPagenConfirmEnd;
					return;
				} else {
					GameObject obj = Resources.Load("UI/Prefabs/MainPageIdolItem") as GameObject;
					GameObject idol = NGUITools.AddChild(showSelectedIdolPagePanel.IdolList.gameObject, obj);
					idol.name = index.ToString() + "_Blank";
					MainPageIdolItem script = idol.GetComponent<MainPageIdolItem>();
					script.Plus.SetActive(true);
					script.InitialName.gameObject.SetActive(false);
					script.Name.gameObject.SetActive(false);
					script.GetComponent<UIButtonMessage>().target = panel;
					script.GetComponent<UIButtonMessage>().functionName = "AddIdolBtnClick";

					return;
				}
			} else {
				// Duplicate IDs still get an item but are listed once.
				if(!_SelectedIdolList.Contains(selectedIdol[index])) {
					_SelectedIdolList.Add(selectedIdol[index]);
				}
				GameObject obj = Resources.Load("UI/Prefabs/MainPageIdolItem") as GameObject;
				GameObject idol = NGUITools.AddChild(showSelectedIdolPagePanel.IdolList.gameObject, obj);
				idol.name = index.ToString() + "_" + selectedIdol[index];
				MainPageIdolItem script = idol.GetComponent<MainPageIdolItem>();
				
				// The first character of the name goes to InitialName and the rest to Name.
				script.IdolSprite.spriteName = CommonData.Instance.boysDataTable.Get_HeadPic( selectedIdol[index] );
				
				script.InitialName.text = CommonData.Instance.boysDataTable.Get_Name(selectedIdol[index])[0].ToString();
				script.Name.text = CommonData.Instance.boysDataTable.Get_Name(selectedIdol[index]).Substring(1);
				
				idol.GetComponent<UIButtonMessage>().target = panel;
				idol.transform.FindChild("6MinusButton").GetComponent<UIButtonMessage>().target = panel;
				script.m_IdolID = selectedIdol[index];
				m_MainPageIdolItemList.Add(script);
			}
		}
		
		GameObject obj1 = Resources.Load("UI/Prefabs/MainPageIdolItem") as GameObject;
		GameObject idol1 = NGUITools.AddChild(showSelectedIdolPagePanel.IdolList.gameObject, obj1);
		idol1.name = "5_Blank";
		MainPageIdolItem script1 = idol1.GetComponent<MainPageIdolItem>();
		script1.Plus.SetActive(true);
		script1.InitialName.gameObject.SetActive(false);
		script1.Name.gameObject.SetActive(false);
		script1.GetComponent<UIButtonMessage>().target = panel;
		script1.GetComponent<UIButtonMessage>().functionName = "AddIdolBtnClick";
	}
	
	void OnBackBtnClick() {
		GameAudioManager.PlaySound("Sound/SE/Return");
		PlayerPrefs.SetInt( Game.GameApp.Instance.SelfData.AccountID + "OnShowSelectIdolPage", 0 );
		// The pop to NewMainPage waits for the leave animation to call OnBackBtnClickAniDone.
		PlayLeaveAnimation("OnBackBtnClickAniDone");
	}

	void OnBackBtnClickAniDone() {
		manager.PopPagesTo("NewMainPage");
	}
	
	void OnIdolItemClick(int idolID) {
		GameAudioManager.PlaySound("Sound/SE/Click07");
		PlayerPrefs.SetInt( Game.GameApp.Instance.SelfData.AccountID + "OnShowSelectIdolPage", 0 );
		_ClickedIdolID = idolID;
		// The ID is kept in _ClickedIdolID until the leave animation ends and
		// OnIdolItemClickAniDone passes it to m_OnIdolItemSelected.
		PlayLeaveAnimation("OnIdolItemClickAniDone");
	}

	void OnIdolItemClickAniDone() {
		if( m_OnIdolItemSelected != null )
		{
			m_OnIdolItemSelected(_ClickedIdolID);
		}
	}

	/// <summary>
	/// Toggles the minus buttons: a shown button is hidden, and a hidden one is shown only on items
	/// whose "5Plus" child is inactive, so blank items get no minus button.
	/// </summary>
	private void OnEditBtnClick()
	{
		ShowSelectedIdolPagePanel showSelectedIdolPagePanel = panel.GetComponent<ShowSelectedIdolPagePanel>();
		int childNum = showSelectedIdolPagePanel.IdolList.gameObject.transform.childCount;
		for( int i = 0; i < childNum; ++i )
		{
			GameObject minusBtnObj = showSelectedIdolPagePanel.IdolList.gameObject.transform.GetChild(i).FindChild("6MinusButton").gameObject;
			if( minusBtnObj.activeSelf == true )
			{
				minusBtnObj.SetActive(false);
			}
			else
			{
				bool state = showSelectedIdolPagePanel.IdolList.gameObject.transform.GetChild(i).FindChild("5Plus").gameObject.activeSelf;
				if( state == false )
				{
					minusBtnObj.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Turns the item into a blank slot, then reads the idol ID from the item name after its first
	/// two characters. The remaining IDs are sorted in ascending order and written to five fixed
	/// slots, with -1 in each unused slot. For example, deleting 7 from {9, 3, 7} saves 3, 9, -1,
	/// -1, -1. If the deleted idol was the one shown on NewMainPage, that page switches to its
	/// first idol; otherwise it shows the same idol again.
	/// </summary>
	private void OnDeleteIdolClick( GameObject btn )
	{
		btn.SetActive(false);
		btn.transform.parent.FindChild("5Plus").gameObject.SetActive(true);
		btn.transform.parent.FindChild("0InitialName").gameObject.SetActive(false);
		btn.transform.parent.FindChild("1Name").gameObject.SetActive(false);
		btn.transform.parent.GetComponent<UIButtonMessage>().functionName = "AddIdolBtnClick";

		int removeID = System.Convert.ToInt32(btn.transform.parent.gameObject.name.Substring(2));

		_SelectedIdolList.Remove(removeID);
		_SelectedIdolList.Sort();
		string[] saveKey = {"UserSelectIdol0","UserSelectIdol1","UserSelectIdol2","UserSelectIdol3","UserSelectIdol4" };
		int index = 0;
		foreach( int idolID in _SelectedIdolList)
		{
			PlayerPrefs.SetInt( Game.GameApp.Instance.SelfData.AccountID + saveKey[index], idolID );
			index++;
		}
		for( int i = index; i < 5; i++ )
		{
			PlayerPrefs.SetInt( Game.GameApp.Instance.SelfData.AccountID + saveKey[i], -1 );
		}

		NewMainPage main = (NewMainPage)manager.GetPage("NewMainPage");
		NewMainPagePanel newMainPage = main.PagePanel.GetComponent<NewMainPagePanel>();
		int currentDisplayIdolID = newMainPage.GetDisplayIdolID();

		newMainPage.SetUpFromPlayerData();
		if( removeID == currentDisplayIdolID )
		{
			newMainPage.SetUpDisplayIdolByIndex(0);
		}
		else
		{
			newMainPage.SetUpDisplayIdol( currentDisplayIdolID );
		}
	}

	private void MainIdolSelectPagenConfirmEnd()
	{
		manager.PopPage();
	}

	/// <summary>
	/// True when the idol has a talk entry whose best new event exists and has not been read yet.
	/// </summary>
	private bool _IdolHasNewTalk( int idolID )
	{
		bool hasNewInfo = false;
		for( int i = 0; i < Game.GameApp.Instance.SelfData.GetIdolTalk.Count; ++i )
		{
			if( Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetId != idolID )
			{
				continue;
			}

			if( Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent() != null &&
			    Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent().GetPlayerRead == false )
			{
				hasNewInfo = true;
				break;
			}
		}
		return hasNewInfo;
	}

	/// <summary>
	/// Reads the per-account NewPhotoIdolIDList key as a JSON array, parses each entry as an
	/// integer and returns true if it matches. A missing or non-list value gives false.
	/// </summary>
	private bool _IdolHasNewInfo( int idolID )
	{
		bool hasNewInfo = false;
		List<object> data = Json.Deserialize ( PlayerPrefs.GetString ( Game.GameApp.Instance.SelfData.AccountID + "NewPhotoIdolIDList", string.Empty ) ) as List<object>;
		if (data != null) {
			for (int i = 0; i < data.Count; ++i) {
				int tempID = int.Parse(data[i].ToString());
				if( tempID == idolID)
				{
					hasNewInfo = true;
					break;
				}
			}
		}
		return hasNewInfo;
	}

	private void _UpdateAlertNew()
	{
		for( int i = 0; i < m_MainPageIdolItemList.Count; i++ )
		{
			if( _IdolHasNewTalk( m_MainPageIdolItemList[i].m_IdolID ) || _IdolHasNewInfo( m_MainPageIdolItemList[i].m_IdolID ) == true )
			{
				m_MainPageIdolItemList[i].m_AlertNewSprite.enabled = true;
			}
			else
			{
				m_MainPageIdolItemList[i].m_AlertNewSprite.enabled = false;
			}
		}
	}


	/// <summary>
	/// Runs both alert checks for every item on every frame, including the JSON parse from
	/// PlayerPrefs.
	/// </summary>
	private void Update()
	{
		if( m_IsClosePage == false )
		{
			_UpdateAlertNew();
		}
	}
}
