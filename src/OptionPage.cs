/*
 * Options menu page. Show destroys any existing panel, then builds the OptionPagePanel prefab
 * under the parent page's panel. It hides the headings, routes back presses to
 * manager.BackToMenuPageFunc and fills the button labels from the UI content table. The settings
 * and idol-call buttons push sub-pages and hide the cached Contents. The settings page's close
 * callback shows Contents again.
 */
using UnityEngine;
using System;
using Game;
public class OptionPage:UIPageManager.UIPage
{
	public delegate void OnBackButtonClick();

	public OptionPage.OnBackButtonClick m_OnBackButtonClick;
	
	private GameObject panel;

	private GameObject Contents;
	
	private MainPage main;

	private UIPageManager manager;
	
	public OptionPage(){}
	
	public override void Initialize (UIPageManager manager)
	{
		this.manager = manager;
	}

	//Function
	public override UIPanel PagePanel
	{
		get{return panel.transform.GetComponent<UIPanel>();}
	}	
	public override GameObject PageContents
	{
		get{
				return panel.GetComponent<OptionPagePanel>().Contents;
		}
	}

	public override string Name
	{
		get{return "OptionPage";}
	}

	public override void Show( UIPageManager.UIPage p)
	{	
		//如果自己有頁面的話 把自己的頁面刪掉
		if(panel != null)
		{
			// Unlike IdolPredictionPage, a repeated Show rebuilds the panel instead of keeping the
			// existing one.
			UnityEngine.Object.DestroyImmediate(panel);
		}
	
		SetupUI(p.PagePanel.gameObject);
	}
	
	public override void Hide()
	{	
		UnityEngine.Object.DestroyImmediate(panel);	
		CleanUp();
	}

	private void CleanUp()
	{
		panel = null;
	}
						
	private void SetupUI(GameObject parent)
	{
		manager.mainPage.SetMainMenuEnble(true);

		GameObject Refab = Resources.Load("UI/Prefabs/OptionPagePanel") as GameObject;
		
	    panel = NGUITools.AddChild(parent, Refab);
     	panel.transform.localPosition = new Vector3(0,0,-50);

		manager.mainPage.HeadingEnable(false);		//設定Heading Enable
		manager.mainPage.OldHeadingEnable(false);

		// The back handler is passed by name on the manager's object; the same method is also
		// given directly to the panel's back delegate.
		manager.SetBackFunction(manager.gameObject,"BackToMenuPageFunc");

		OptionPagePanel myPanel = panel.GetComponent<OptionPagePanel>();
     	// Contents is cached so it can be hidden while a sub-page is shown on top of it.
     	Contents = myPanel.Contents;	
		
		myPanel.m_OnBackButtonClick = manager.BackToMenuPageFunc;
		myPanel.OnAnoucementBtnClick = OnAnoucementBtnClick;
		myPanel.OnProfileBtnClick = OnProfileBtnClick;
		myPanel.OnSettingBtnClick = OnSettingBtnClick;
		myPanel.OnIdolCallBtnClick = OnIdolCallBtnClick;

		//Text
		myPanel.TopLabel.text					= CommonData.Instance.uiContentTable.FindString(65);
		myPanel.AnoucementLabel.text			= CommonData.Instance.uiContentTable.FindString(66);
		myPanel.ProfileLabel.text				= CommonData.Instance.uiContentTable.FindString(67);
		myPanel.SettingLabel.text				= CommonData.Instance.uiContentTable.FindString(68);
		myPanel.IdolCallLabel.text				= CommonData.Instance.uiContentTable.FindString(69);
	}
	
	//Button funciton define
	private void OnAnoucementBtnClick()
	{
	}
	
	private void OnProfileBtnClick()
	{
	}	
	/// <summary>
	/// Given to the settings page as its back callback; it pops the top page from the manager.
	/// </summary>
	private void _OnSettingPageBackButtonClick()
	{
		manager.PopPage();
	}
	
	private void _OnSettingPageClose()
	{
		Contents.SetActive(true);
	}

	/// <summary>
	/// The page is fetched by name and cast with as, so a different page type would leave Page null
	/// before its callbacks are set.
	/// </summary>
	private void OnSettingBtnClick()
	{
		NewMainSettingPage Page = manager.PushPage("NewMainSettingPage") as NewMainSettingPage;
		Page.m_OnBackPage = _OnSettingPageBackButtonClick;
		Page.m_OnClosePage = _OnSettingPageClose; 

		Contents.SetActive(false);
	}

	private void OnIdolCallBtnClick()
	{
		// When CanGetIdolCall is false, the button has no effect.
		if (manager.CanGetIdolCall())
		{
			manager.PushPage("IdolCallSettingPage");
			
			manager.mainPage.SetMainMenuEnble(false);
			Contents.SetActive(false);
		}
	}
	
	private void OnPanelBackButtonClick()
	{
		manager.mainPage.HeadingEnable(true);
		manager.mainPage.OldHeadingEnable(false);
		manager.mainPage.SetMainMenuEnble(true);		

		if(m_OnBackButtonClick != null)
		{
			m_OnBackButtonClick();	
		}
	}		
}
