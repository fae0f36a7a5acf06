/*
 * Runs the idol selection page under a UIPageManager. Show builds the selection panel from a
 * prefab and routes its confirm, PK and back callbacks to this page. On confirm, the chosen ID
 * goes to the player data's SelectIdol, and only a null result starts the leave animation that
 * leads to IdolInfoPage. Back and back-to-main also leave by animation and clear Main.AddNewIdol.
 * The panel field marks the page as built: Hide destroys it and sets it to null so the next Show
 * builds it again.
 */
using UnityEngine;
using Game;

public class IdolSelectPage : UIPageManager.UIPage {
    public delegate void OnPageConfirmEnd();

    public delegate void OnClosePage();

    public OnPageConfirmEnd m_OnPageConfirmEnd;
    public OnClosePage m_OnClosePage;
    public pKButtonClick OnPKButtonClick;

    GameObject panel;
    UIPageManager manager;
    IdolSelectPagePanel pagePanel;
    IdolInfoPage idolInfoPage;

    int selectid;

    public AnimationClip[] m_BankMainPageAni;

    public delegate void setMainBtn(bool b);

    public setMainBtn SetMainBtn;

    public setMainBtn SetTopBtn;


    public delegate void pKButtonClick();

    public override void Initialize(UIPageManager manager) {
        this.manager = manager;
    }

    public override UIPanel PagePanel {
        get {
            return panel.transform.GetComponent<UIPanel>();
        }
    }

    public override string Name {
        get {
            return "IdolSelectPage";
        }
    }

    public override void Show(UIPageManager.UIPage p) {
        // A panel that still exists means the page is already built, so a repeated Show keeps it
        // and does not add a second copy.
        if (panel != null) {
            return;
        }
        SetupUI(p.PagePanel.gameObject);
    }

    public override void Hide() {
        if (m_OnClosePage != null) {
            m_OnClosePage();
        }
        Object.DestroyImmediate(panel);
        CleanUp();
    }

    /// <summary>
    /// Removes only the panel's contents; panel stays non-null, so a later Show returns early and
    /// does not rebuild them.
    /// </summary>
    public void FakeHiding() {
        Object.DestroyImmediate(pagePanel.Contents);
    }

    void CleanUp() {
        panel = null;
    }

    void SetupUI(GameObject parent) {
        TopBtn(false);
        manager.CloseWaitingBox();
        manager.mainPage.SetMainMenuEnble(true);
        GameObject Obj = Resources.Load("UI/Prefabs/talkPrefabs/IdolSelectPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, Obj) as GameObject;
        panel.transform.localPosition = new Vector3(0, 0, -50);
        panel.name = "IdolSelectPagePanel";
        pagePanel = panel.GetComponent<IdolSelectPagePanel>();
        pagePanel.m_OnPageConfirmEnd = SelectItemId;
        pagePanel.OnPKButtonClick = PKButtonClick;
        pagePanel.OnClick = SelectIdolBackBtn;
    }

    private void PKButtonClick() {
        manager.PopPage();
        if (OnPKButtonClick != null) {
            OnPKButtonClick();
        }
    }


    public void SelectItemId() {
        selectid = pagePanel.GetSelectedIdolID;
        // Any non-null return leaves the selection page where it is.
        var idol = GameApp.Instance.SelfData.SelectIdol(selectid);
        if (idol == null) {
            // The string matches the method name OnSelectCompleted below; keep the two in step
            // when renaming either.
            PlayLeaveAnimation("OnSelectCompleted");
        }
    }

    void OnSelectCompleted() {
        Debug.Log("ShowIdolSelectPgae");
        SetTopBtn(true);
        manager.mainPage.OldHeadingEnable(false);
        manager.mainPage.SetMainMenuEnble(false);
        idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage;
        // Gives the info page this page's SetmainBtn, so its main-button requests reach whoever
        // set SetMainBtn. The ID is set after the push, once the page instance exists.
        idolInfoPage.SetMainBtn = SetmainBtn;
        idolInfoPage.SetIdolId(selectid);
    }

    public void SetmainBtn(bool b) {
        if (SetMainBtn != null) {
            SetMainBtn(b);
        }
    }

    public void TopBtn(bool b) {
        if (SetTopBtn != null) {
            SetTopBtn(b);
        }
    }

    public void SelectIdolBackBtn() {
        PlayLeaveAnimation("OnBackCompleted");
    }

    void OnBackCompleted() {
        Main.AddNewIdol = false;
        manager.PopPage();
    }

    public void BackToMainPage() {
        PlayLeaveAnimation("OnBackToMainPageCompleted");
    }

    void OnBackToMainPageCompleted() {
        Main.AddNewIdol = false;
        manager.mainPage.ShowNewMainPageFromIdolInfo();
    }

    void IdolBeSelect(GameObject Obj) {
        Obj.GetComponent<SelectItem>().Selectitem.SetActive(true);
        Obj.GetComponent<SelectItem>().Icon.GetComponent<UISprite>().color = Color.gray;
    }
}
