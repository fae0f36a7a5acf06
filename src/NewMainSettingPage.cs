/*
 * Wraps the settings panel prefab as a page for UIPageManager. Show builds the panel once under
 * the given page's panel, and Hide calls m_OnClosePage before destroying it. The panel's back and
 * idol-select events are forwarded through this page's own delegates, so the code that opens the
 * page assigns m_OnBackPage and m_OnOpenMainIdolSelectPage rather than reaching into the panel.
 */
using UnityEngine;

public class NewMainSettingPage : UIPageManager.UIPage 
{

    public delegate void OnClosePage();
    public OnClosePage m_OnClosePage;

    public delegate void OnBackPage();
    public OnBackPage m_OnBackPage;

    public delegate void OnOpenMainIdolSelectPage();
    public OnOpenMainIdolSelectPage m_OnOpenMainIdolSelectPage;

    private GameObject panel;
    private UIPageManager manager;

    public AnimationClip[] m_BankMainPageAni;

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }
 
    /// <summary>
    /// Returns null while no panel exists, that is before Show or after Hide.
    /// </summary>
    public override UIPanel PagePanel { get { return panel != null ? panel.transform.GetComponent<UIPanel>() : null; } }
    public override string Name { get { return "NewMainSettingPage"; } }


    public override void Show(UIPageManager.UIPage p) 
    {     
            // A second Show while the panel exists does nothing, so the panel is never duplicated.
            if (panel != null)
                return;

            SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide()
    {
        if (m_OnClosePage != null)
        {
            m_OnClosePage();
        }
        // The close callback has already run while the panel still existed; CleanUp then nulls the
        // reference so the guard in Show lets the next call rebuild it.
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    private void CleanUp()
    {
        panel = null;
    }

    void SetupUI(GameObject parent) 
    {
        manager.CloseWaitingBox();

        // The prefab path is built from Name, giving UI/Prefabs/NewMainSettingPagePanel.
        GameObject res = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, res);
        panel.name = "NewMainSettingPagePanel";
        NewMainSettingPagePanel newMainSettingPanal = panel.gameObject.GetComponent<NewMainSettingPagePanel>();
        if (newMainSettingPanal != null)
        {
            newMainSettingPanal.SetUpFromPlayData();
            // The panel's delegates are set after SetUpFromPlayData, so restoring saved settings
            // raises no back or select events.
            newMainSettingPanal.m_OnBackPage = new NewMainSettingPagePanel.OnBackPage(OnPanelBackPage);
            newMainSettingPanal.m_OnOpenMainIdolSelectPage = new NewMainSettingPagePanel.OnOpenMainIdolSelectPage(OnPanelOpenMainIdolSelectPage);
        }
    }

    void OnPanelBackPage()
    {
        if (m_OnBackPage != null)
        {
            m_OnBackPage();
        }
    }

    void OnPanelOpenMainIdolSelectPage() 
    {
        if (m_OnOpenMainIdolSelectPage != null) 
        {
            m_OnOpenMainIdolSelectPage();
        }
    }

}
