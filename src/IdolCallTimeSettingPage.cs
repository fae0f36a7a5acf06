/*
 * Full-screen page for the idol call hours and on/off switch. On first Show it builds the panel
 * prefab under the previous page's panel and wires the back and switch delegates. It then loads
 * both wheels' default hours and the saved switch flag from account-keyed PlayerPrefs and places
 * the switch bar without animation; later Shows only reactivate the panel until Hide destroys it.
 * Pressing back saves the two selected hours, while the switch stores the on/off flag, and both
 * refuse equal start and end hours. Init must supply the settings page before the switch is turned
 * on, or before back is pressed while it is on.
 */
using UnityEngine;
using System;

public class IdolCallTimeSettingPage : UIPageManager.UIPage
{
    GameObject panel;
    GameObject Contents;

    MainPage main;
    UIPageManager manager;
    IdolCallTimeSettingPagePanel CIdolCallTimeSettingPagePanel;

    bool _IsSwitchOn;

    IdolCallSettingPage _IdolCallSettingPage;

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
       get{ return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get{ return "IdolCallTimeSettingPage"; }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        if ( panel != null )
        {
            Contents.SetActive(true);
            return;
        }

        // Hide clears panel, so a page shown again after Hide is rebuilt and re-reads PlayerPrefs.
        SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate(panel); 
        CleanUp();	
    }

    private void CleanUp()
    {
        panel = null;
    }
	
	public void Init(IdolCallSettingPage page)
	{
		_IdolCallSettingPage = page;
	}
	
    private void SetupUI(GameObject parent)
    {
        manager.mainPage.EnableAllMenuBar(false);

        UnityEngine.Object prefab = Resources.Load("UI/Prefabs/IdolCallTimeSettingPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, (GameObject) prefab);
        Contents = panel;
        panel.transform.localPosition = new Vector3(0, 0, -50);

        CIdolCallTimeSettingPagePanel = panel.GetComponent<IdolCallTimeSettingPagePanel>();
        CIdolCallTimeSettingPagePanel.OnBackBtnClick = OnBackBtnClick; 
        CIdolCallTimeSettingPagePanel.OnSwitchClick = OnSwitchClick;

        // The back handler is registered by method name, so renaming OnBackBtnClick breaks this
        // link.
        manager.SetBackFunction(gameObject, "OnBackBtnClick");
		
		CIdolCallTimeSettingPagePanel.TimeList1.DefaultTime = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallStartTime");
		CIdolCallTimeSettingPagePanel.TimeList2.DefaultTime = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallEndTime");

        //HeadingPanel hide;
        manager.mainPage.HeadingEnable(false);

        //Init Switch
        if (PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting", 0) == 1)
        {
            _IsSwitchOn = true;
        }
        else
        {
            _IsSwitchOn = false;
        }
        // A missing IdolCallIsSetting key reads as 0 and leaves the switch off; passing true snaps
        // the bar into place instead of tweening it.
        SetSwitchStatus(true);
    }

    /// <summary>
    /// Hours are saved even when the switch is off, but the settings page is told only while the
    /// switch is on, after this page has been popped.
    /// </summary>
    private void OnBackBtnClick()
    {
		if ( CIdolCallTimeSettingPagePanel.TimeList1.TimeString[3].Substring(0, 2) == CIdolCallTimeSettingPagePanel.TimeList2.TimeString[3].Substring(0, 2) )
		{
			CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6615), null, string.Empty);
			return;
		}
		
		PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallStartTime", System.Convert.ToInt32(CIdolCallTimeSettingPagePanel.TimeList1.TimeString[3].Substring(0, 2)));
		PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallEndTime", System.Convert.ToInt32(CIdolCallTimeSettingPagePanel.TimeList2.TimeString[3].Substring(0, 2)));
		
        manager.PopPage();
		
		if ( _IsSwitchOn )
			_IdolCallSettingPage.OnSettingDone();
    }

    private void OnSwitchClick()
    {
        // Turning on checks the hours but does not save them; only the on flag is stored here, and
        // the hours are written when back is pressed.
        if (!_IsSwitchOn)
        {
			if ( CIdolCallTimeSettingPagePanel.TimeList1.TimeString[3].Substring(0, 2) == CIdolCallTimeSettingPagePanel.TimeList2.TimeString[3].Substring(0, 2) )
			{
				CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(6615), null, string.Empty);
				return;
			}
            _IsSwitchOn = true;
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting", 1);
            _IdolCallSettingPage.OnSettingDone();
            ShowSwitchTipBox(1);
        }
        else
        {
            // Turning off stores 0, resets calls through IdolCallManager and skips the hour check.
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallIsSetting", 0);
			CDaemon<IdolCallManager>.Instance.ResetIdolCall();
            _IsSwitchOn = false;
            ShowSwitchTipBox(2);
        }

        SetSwitchStatus();
    }

    /// <summary>
    /// A bar x of 29 means on and 186 means off, at a fixed y of 272.5; isInit sets the position
    /// directly, otherwise a 0.05 second tween moves it.
    /// </summary>
    private void SetSwitchStatus(bool isInit = false)
    {
        if (_IsSwitchOn)//ON
        {
            if (isInit)
            {
                CIdolCallTimeSettingPagePanel.SwitchBar.transform.localPosition = new Vector3(29, 272.5f, 0);
            }
            else
            {
                TweenPosition.Begin(CIdolCallTimeSettingPagePanel.SwitchBar, 0.05f, new Vector3(29, 272.5f, 0));
            }
        }
        else//OFF
        {
            if (isInit)
            {
                CIdolCallTimeSettingPagePanel.SwitchBar.transform.localPosition = new Vector3(186, 272.5f, 0);
            }
            else
            {
                TweenPosition.Begin(CIdolCallTimeSettingPagePanel.SwitchBar, 0.05f, new Vector3(186, 272.5f, 0));
            }
        }
    }

    GameObject SwitchTipBox;
	/// <summary>
	/// Type 1 activates the on tip, type 2 the off tip, and any other value activates neither. The
	/// tip is parented to GUI2Panel rather than to this page and is destroyed one second later
	/// through Invoke by method name.
	/// </summary>
	private void ShowSwitchTipBox(int type)
	{
        UnityEngine.Object prefab = Resources.Load("UI/Prefabs/IdolCallSwitchTipBox") as GameObject;
        SwitchTipBox = NGUITools.AddChild(manager.GUI2Panel, (GameObject) prefab);
        SwitchTipBox.transform.localPosition = new Vector3(0, 0, -50);
        
        if (type == 1)
        {
            SwitchTipBox.transform.FindChild("1OnTip").gameObject.SetActive(true);
        }
        else if (type == 2)
        {
            SwitchTipBox.transform.FindChild("2OffTip").gameObject.SetActive(true);
        }

        Invoke("DestroySwitchTipBox", 1);
    }

    private void DestroySwitchTipBox()
	{
        Destroy(SwitchTipBox);
    }
}
