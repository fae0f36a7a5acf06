/*
 * Page that shows the SelectedIdolPKPagePanel prefab at z -50 under the parent page's panel,
 * rebuilding it on each Show and destroying it on Hide. No callbacks are connected to the panel.
 */
using UnityEngine;

using Game;

public class SelectedIdolPKPage : UIPageManager.UIPage 
{
    private GameObject  panel = null;
    private GameObject Contents;

    private MainPage main;
    private UIPageManager manager = null;

    //-----------------------------------------------------

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

	//-----------------------------------------------------
	
	public override UIPanel PagePanel
	{
		// Dereferences panel without a check, so this is only usable between Show and Hide.
		get { return panel.transform.GetComponent<UIPanel>(); }
	}

    public override string Name
    {
        get { return "SelectedIdolPKPage"; }
    } 

    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            GameObject.DestroyImmediate(panel);
        }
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

	private void SetupUI(GameObject parent)
	{
        GameObject panelPrefabs = Resources.Load("UI/Prefabs/SelectedIdolPKPagePanel") as GameObject; 
        panel = NGUITools.AddChild(parent, panelPrefabs);
        panel.transform.localPosition = new Vector3(0, 0, -50);
	}
}
