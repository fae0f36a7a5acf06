/*
 * Page controller for idol selection. Show builds the panel from the prefab named after this page
 * unless one already exists, and the panel's confirm callback is forwarded to m_OnPageConfirmEnd.
 * Hide first notifies m_OnClosePage, then destroys the panel and clears the reference.
 */
using UnityEngine;

public class MainIdolSelectPage : UIPageManager.UIPage {

	public delegate void OnPageConfirmEnd();

	public delegate void OnClosePage();

	public OnPageConfirmEnd m_OnPageConfirmEnd;

	public OnClosePage m_OnClosePage;
	
	GameObject panel;
	
	UIPageManager manager;

	public AnimationClip[] m_BankMainPageAni;

	public override void Initialize(UIPageManager manager){
		this.manager = manager;
	}

	public override UIPanel PagePanel {
		get { return panel.transform.GetComponent<UIPanel>(); }
	}

	public override string Name {
		get { return "MainIdolSelectPage"; }
	}

	public override void Show(UIPageManager.UIPage p) {
		
		// A second Show while the panel exists is ignored rather than rebuilding it.
		if( panel != null )
			return;
		
		SetupUI( p.PagePanel.gameObject); 
	}

	public override void Hide() {

		if( m_OnClosePage != null ) {

			m_OnClosePage();
		}
		GameObject.DestroyImmediate(panel);
		
		CleanUp();
	}

	public override GameObject PageContents {

		// Goes through PagePanel, so it needs a live panel.
		get { return PagePanel.gameObject.GetComponent<MainIdolSelectPagePanel>().m_Content; }
	}
	
	void CleanUp() {
		panel = null;
	}
	
	void SetupUI( GameObject parent ) {
		
		manager.CloseWaitingBox();

		// Through Name, this resolves to UI/Prefabs/MainIdolSelectPagePanel.
		GameObject obj = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
		
		panel = NGUITools.AddChild(parent, obj);
		
		panel.name = "MainIdolSelectPagePanel";

		var panelScript = panel.gameObject.GetComponent<MainIdolSelectPagePanel>();

		panelScript.m_OnPageConfirmEnd = OnPanelPageConfirmEnd;
	}

	void OnPanelPageConfirmEnd() {
		
		if( m_OnPageConfirmEnd != null ) {

			m_OnPageConfirmEnd();
		}
	}
}
