/*
 * Page wrapper that closes the waiting box when pushed and instantiates the panel prefab named
 * after the page under the parent page's panel. It then points the panel's confirm and PK
 * callbacks back to itself. Both callbacks pop the page from the manager, and Hide fires
 * m_OnClosePage and destroys the panel. Initialize must run before Show, because SetupUI calls the
 * stored manager.
 */
using UnityEngine;

public class FirstSelectIdolSelectPage : UIPageManager.UIPage 
{
    public delegate void OnClosePage();
    public OnClosePage m_OnClosePage = null;

    public delegate void OnPageConfirmEnd();
    public OnPageConfirmEnd m_OnPageConfirmEnd = null;

    public delegate void pKButtonClick();
    public pKButtonClick OnPKButtonClick = null;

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
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "FirstSelectIdolSelectPage"; }
    }

    /// <summary>
    /// Show does nothing while a panel exists. Only Hide resets panel to null, so pushing again
    /// without a pop keeps the first panel.
    /// </summary>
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
        if (m_OnClosePage != null)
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
        // The prefab path is built from Name, which gives
        // UI/Prefabs/FirstSelectIdolSelectPagePanel.
        panel = NGUITools.AddChild(parent, panelGO);
        panel.name = "FirstSelectIdolSelectPagePanel";

        FirstSelectIdolSelectPagePanel panelScript = panel.gameObject.GetComponent<FirstSelectIdolSelectPagePanel>();
        panelScript.m_OnPageConfirmEnd = OnPanelPageConfirmEnd;
        panelScript.OnPKButtonClick = PKButtonClick;
    }

    /// <summary>
    /// The outer confirm listener runs before PopPage, while this page is still the current one.
    /// </summary>
    private void OnPanelPageConfirmEnd()
    {
        if (m_OnPageConfirmEnd != null)
        {
            m_OnPageConfirmEnd();
        }

        manager.PopPage();
    }

    /// <summary>
    /// The order here is the reverse of the confirm path: the page is popped first, and the PK
    /// listener runs afterwards.
    /// </summary>
    private void PKButtonClick()
    {
        manager.PopPage();

        if (OnPKButtonClick != null)
        {
            OnPKButtonClick();
        }
    }
}
