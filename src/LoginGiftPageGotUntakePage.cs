/*
 * Shows the untaken-login-reward panel under a parent page and forwards the panel's confirm or
 * cancel result to m_OnClosePanel. Show builds the panel only once; Hide destroys it and clears
 * the reference so it can be shown again.
 */
using UnityEngine;

public class LoginGiftPageGotUntakePage : UIPageManager.UIPage
{
	public delegate void OnClosePanel(bool isOK);
	public OnClosePanel m_OnClosePanel;
	private GameObject panel; 
	private UIPageManager manager;
	
	public override void Initialize (UIPageManager manager)
	{
		this.manager = manager;
	}
	
	public override UIPanel PagePanel {
		get {return panel.transform.GetComponent<UIPanel>();}
	}
	
	public override string Name {
	get {return "LoginGiftPageGotUntakePage";}
	}
	
	public override void Show (UIPageManager.UIPage p)
	{
		if (panel != null) {
			return;
		}
		SetupUI(p.PagePanel.gameObject);
	}
	
	public override void Hide ()
	{		
		DestroyImmediate(panel);
		CleanUp();
	}
	
	private void CleanUp()
	{
		panel = null;
	}
	
	private void SetupUI(GameObject parent)
	{
		GameObject prefab = Resources.Load("UI/Prefabs/LoginGiftPageGotUntakePanel") as GameObject;
		panel = NGUITools.AddChild(parent, prefab);
		panel.name = "LoginGiftPageGotUntakePanel";
		
		LoginGiftPageGotUntakePanel gotUntakePanel = panel.GetComponent<LoginGiftPageGotUntakePanel>();
		if(gotUntakePanel != null)
		{
			gotUntakePanel.m_OnClose = new LoginGiftPageGotUntakePanel.OnClose(OnUIClosePanel);
		}
	}
	
	/// <summary>
	/// The result is dropped if no listener is set.
	/// </summary>
	private void OnUIClosePanel(bool isOK)
	{
		if(m_OnClosePanel != null)
		{
			m_OnClosePanel(isOK);
		}
	}
}
