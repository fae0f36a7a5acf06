/*
 * Page that builds the idol album panel inside the calling page's panel and routes back input to
 * popping the page. Show reuses an existing panel and only rebinds the back handlers. Hide
 * destroys the panel and clears the field so the next Show builds a new one.
 */
using UnityEngine;

public class IdolAlbumPage : UIPageManager.UIPage 
{
	GameObject panel;
	UIPageManager manager;
	
	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}
	
	public override UIPanel PagePanel
	{
		get{ return panel.transform.GetComponent<UIPanel>();}
	}
	
	public override string Name
	{
		get{ return "IdolAlbumPage"; }
	}
	
	public override void Show(UIPageManager.UIPage p) 
	{
		manager.mainPage.SetMainMenuEnble(false);

		if(panel != null)
		{

			manager.mainPage.OnBackBtnClick = BackBtnClick;
			manager.SetBackFunction(this.gameObject,"BackBtnClick");
		}
		else
		{

			SetupUI(p.PagePanel.gameObject);
			manager.mainPage.OnBackBtnClick = BackBtnClick;
			manager.SetBackFunction(this.gameObject,"BackBtnClick");
		}
	}
	
	public override void Hide() 
	{
		DestroyImmediate(panel);
		CleanUp();
	}


	public override GameObject PageContents
	{
		// Reads through PagePanel, so it needs a panel built by Show.
		get{ return this.PagePanel.gameObject.GetComponent<IdolAlbumPagePanel>().m_Content; }
	}

	void CleanUp()
	{
		panel = null;
	}
	
	void SetupUI(GameObject parent)
	{
		GameObject prefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild(parent, prefab);
		panel.name = "IdolAlbumPagePanel";
		
		this.PagePanel.gameObject.GetComponent<IdolAlbumPagePanel>().m_OnBackButtonClick = this.BackBtnClick;
	}
	
	private void BackBtnClick()
	{	
		manager.PopPage();
	}
}
