/*
 * A page that shows the first-time guide. Show loads the guide panel prefab under the given page's
 * panel, replacing any earlier copy. The panel's end button stores the "FirstGuide" flag as 1 and
 * pops this page. Hide destroys the panel and clears the reference.
 */
using UnityEngine;

public class FirstGuidePage : UIPageManager.UIPage
{
    private GameObject panel;
    private GameObject Content;
    private UIPageManager manager;
	private FirstGuidePagePanel CFirstGuidePagePanel;

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    /// <summary>
    /// Valid only after Show has created the panel. Once Hide runs, panel is null.
    /// </summary>
    public override UIPanel PagePanel
    {
        get { return panel.transform.GetComponent<UIPanel>(); }
    }

    public override string Name
    {
        get { return "FirstGuidePage"; }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
            GameObject.DestroyImmediate(panel);
        SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    void CleanUp()
    {
        panel = null;
    }

    void FakeHiding()
    {
        GameObject.DestroyImmediate(Content);
        CleanPart();
    }

    void CleanPart()
    {
    }

	private void SetupUI(GameObject parent)
    {
        GameObject go = Resources.Load("UI/Prefabs/FirstGuidePagePanel") as GameObject;
        // Added as a child of the parent page's panel, moved to z -100 and put on the GUI3 layer.
        panel = NGUITools.AddChild(parent, go);
        panel.transform.localPosition = new Vector3(0f, 0f, -100f);
        panel.layer = LayerMask.NameToLayer("GUI3");

		CFirstGuidePagePanel = panel.GetComponent<FirstGuidePagePanel>();
		CFirstGuidePagePanel.OnEndButtonClick = OnEndButtonClick;
    }
	
	private void OnEndButtonClick()
	{
		// The flag is saved before the page is popped.
		PlayerPrefs.SetInt("FirstGuide", 1);
        manager.PopPage();
	}
}
