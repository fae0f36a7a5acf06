/*
 * Page wrapper that UIPageManager shows and hides for the album grid. Show reuses an existing
 * panel by reactivating and refreshing it; otherwise it instantiates the panel prefab under the
 * previous page's panel and wires its callbacks. Hide destroys the panel, so the next Show
 * rebuilds it. A slot click hides this page's contents and pushes the single-picture page with the
 * texture name, while the add-mode slot pushes the lottery page.
 */
using UnityEngine;

public class IdolMainAlbumPage : UIPageManager.UIPage
{
    GameObject panel;
    UIPageManager manager;
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }
    public override UIPanel PagePanel
    {
        get
        {
            return panel.transform.GetComponent<UIPanel>();
        }
    }
    public override string Name
    {
        get { return "IdolMainAlbumPage"; }
    }
    public override void Show(UIPageManager.UIPage p)
    {

        // The main page's back button and the manager's back function both point at BackBtnClick,
        // which pops this page.
        manager.mainPage.SetMainMenuEnble(false);
        manager.mainPage.OnBackBtnClick = BackBtnClick;
        manager.SetBackFunction(gameObject, "BackBtnClick");
        if (panel != null)
        {
            PageContents.SetActive(true);
            PagePanel.gameObject.GetComponent<IdolMainAlbumPagePanel>().Refresh();
            return;
        }
        else
        {
            SetupUI(p.PagePanel.gameObject);
        }
    }
    public override void Hide()
    {
        DestroyImmediate(panel);
        CleanUp();
    }
    public override GameObject PageContents
    {
        get { return PagePanel.gameObject.GetComponent<IdolMainAlbumPagePanel>().m_Content; }
    }
    void CleanUp()
    {
        panel = null;
    }
    void SetupUI(GameObject parent)
    {
        // The prefab path is built from Name, so renaming the page changes which prefab loads.
        GameObject prefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, prefab);
        panel.name = "IdolMainAlbumPagePanel";
        PagePanel.GetComponent<IdolMainAlbumPagePanel>().m_OnBackButtonClick = BackBtnClick;
        PagePanel.GetComponent<IdolMainAlbumPagePanel>().m_OnSlotClick = OnSlotClick;
        PagePanel.GetComponent<IdolMainAlbumPagePanel>().m_OnAddModeSlotClick = OnAddModeSlotClick;
    }
    void BackBtnClick()
    {
        manager.PopPage();
    }
    void OnSlotClick(string textureName)
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        PageContents.SetActive(false);
        IdolAlbumPage page = manager.PushPage("IdolAlbumPage") as IdolAlbumPage;
        page.PagePanel.GetComponent<IdolAlbumPagePanel>().SetUp(textureName);
    }
    void OnAddModeSlotClick()
    {
        PageContents.SetActive(false);
        InLotteryPage page = manager.PushPage("InLotteryPage") as InLotteryPage;
        page.InitPage(5);
    } 
}
