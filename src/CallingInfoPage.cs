/*
 * A page that, when shown, turns off the main menu and adds the CallingInfoPagePanel prefab under
 * the previous page's panel. It then fills the panel's grid with one VoiceItem per unlocked voice
 * in the call data with ID 3. The panel forwards clicks here: back pops this page, and a voice
 * item shows that voice's hint as a UI message. Initialize must run before Show, since SetupUI and
 * OnBackBtnClick use the stored manager.
 */
using System;
using UnityEngine;
using Game;

public class CallingInfoPage : UIPageManager.UIPage 
{
	private GameObject panel;
	private GameObject Contents;
    private UIPageManager manager;
	private MainPage main;
	
	public CallingInfoPage() { }
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }
    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }
    public override string Name
    {
        get { return "CallingInfoPage"; }
    }
    public override void Show(UIPageManager.UIPage p)
    {
        // Destroying a leftover panel first keeps a repeated Show from stacking two panels.
        if (panel != null)
            DestroyImmediate(panel);

        SetupUI(p.PagePanel.gameObject);
    }
    public override void Hide()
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
		manager.mainPage.SetMainMenuEnble(false);
		
		var g = Resources.Load("UI/Prefabs/CallingInfoPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, g);
		panel.transform.localPosition = new Vector3(0, 0, -50);

		CallingInfoPagePanel p = panel.GetComponent<CallingInfoPagePanel>();
		
		Contents = p.Contents;
		p.OnBackBtnClick = OnBackBtnClick;
		p.OnVoiceItemClick = OnVoiceItemClick;
		
		InitVoiceList();
	}
	
	private void OnBackBtnClick()
	{
		manager.PopPage();
	}
	
	private void InitVoiceList()
	{
		UIGrid grid = panel.GetComponent<CallingInfoPagePanel>().VoiceList;
		foreach (string var_callID in Game.GameApp.Instance.SelfData.GetIdolCallDataByID(3).UnLockVoiceList)
		{
				UnityEngine.GameObject more = Resources.Load("UI/Prefabs/VoiceItem") as UnityEngine.GameObject;
				UnityEngine.GameObject ChartItem = NGUITools.AddChild(grid.gameObject, more);
				// Each item is named after its call ID, which OnVoiceItemClick reads back from
				// btn.name to look up the hint.
				ChartItem.name = var_callID;
				ChartItem.GetComponent<UIButtonMessage>().target = panel;
		}
		
		grid.Reposition();
	}
	
	private void OnVoiceItemClick(GameObject btn)
	{
		string maydayName = CommonData.Instance.boysDataTable.Get_Name(3);
		// Every "<Idol>" in the hint becomes the name wrapped in double quotes.
		string voice = CommonData.Instance.CallTimeTable.Get_Hint(btn.name).Replace("<Idol>", '"' + maydayName + '"');
			
		CDaemon<CUIManager>.Instance.UIMessage(panel.transform, voice, gameObject, string.Empty);
	}
}
