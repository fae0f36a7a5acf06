/*
 * Settings page that, when pushed, closes the waiting box and instantiates the
 * GameSettingPagePanel prefab under the parent page's panel. It has the panel load its values
 * through SetUpFromPlayData and routes the panel's back request to m_OnBackPage. Hide fires
 * m_OnClosePage, then destroys the panel.
 */
using UnityEngine;

public class GameSettingPage : UIPageManager.UIPage 
{
    public delegate void OnClosePage();
    public OnClosePage m_OnClosePage = null;

    public delegate void OnBackPage();
    public OnBackPage 		m_OnBackPage			= null;

    private GameObject panel = null;
    private UIPageManager manager = null;

    public AnimationClip[] m_BankMainPageAni;

    //--------------------------------------------------------------------

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    //--------------------------------------------------------------------

	public override UIPanel PagePanel
	{
		// Returns null before Show and after Hide, instead of dereferencing a missing panel.
		get { if(panel != null){return panel.transform.GetComponent<UIPanel>();}else return null; }
	}

	public override string Name
	{
		get { return "GameSettingPage"; }
	}

    public override void Show(UIPageManager.UIPage p)
    {
        //This method is called when push into page queue
        if (panel != null)
        {
            //Already setup
            return;
        }
        SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide()
    {
        //This method is called when pop out
        if(m_OnClosePage != null)
        {
            m_OnClosePage();
        }

        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

	private void CleanUp()
	{
		panel = null;
	}

	private void SetupUI(GameObject parent)
	{
        manager.CloseWaitingBox();

		// instant panel
		GameObject panelGO = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild(parent, panelGO);
        panel.name = "GameSettingPagePanel";
        
		GameSettingPagePanel panelScript = panel.gameObject.GetComponent<GameSettingPagePanel>();

        // If the prefab lacks the panel component, both the data setup and the back hook are
        // skipped; SetUpFromPlayData runs before the callback is assigned.
        if (panelScript != null)
        {
            panelScript.SetUpFromPlayData();

			panelScript.m_OnBackPage = OnPanelBackPage;
        }
	}

	/// <summary>
	/// Back only notifies the listener; it does not pop the page itself.
	/// </summary>
	private void OnPanelBackPage()
	{
		if(m_OnBackPage != null)
		{
			m_OnBackPage();
		}
	}
}
