/*
 * Shows the idols of one of four zones from the boys data table and lets the player pick one, mark
 * or unmark favorites, and leave for an info page or back to the menu. Show builds the panel from
 * a prefab in SetupUI and hooks the panel's zone, picture, favor, drag and waiting-box delegates
 * to this page's methods. Each zone switch rebuilds the id list and hands it to the panel's Init.
 * Leaving runs PlayLeaveAnimation with the name of the method to call once the animation ends, and
 * selectid carries the clicked id into that method.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class IdolPage : UIPageManager.UIPage
{
    /// <summary>
    /// Instance of the IdolPagePanel prefab; most members reach the panel's components through it,
    /// so they expect it to exist between SetupUI and Hide.
    /// </summary>
    private GameObject panel;
    private UIPageManager manager;
    private IdolInfoPage idolInfoPage;
    public GameObject F4_sfx_love_big;

    /// <summary>
    /// Ids shown for the current zone, rebuilt on every zone change and cleared when the page
    /// hides.
    /// </summary>
    private List<int> IdolTextureName = new List<int>();
    private bool WaitTextureLoad = false;
    /// <summary>
    /// Stays -1 until a picture is clicked; the completion methods pass it on to IdolInfoPage.
    /// </summary>
    private int selectid = -1;
    public IdolPage()
    {

    }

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

    public override GameObject PageContents
    {
        get
        {
            return panel.GetComponent<IdolPagePanel>().Contents;
        }
    }


    public override string Name
    {
        get
        {
            return "IdolPage";
        }
    }

    /// <summary>
    /// Any earlier panel is destroyed first, so calling Show again replaces the UI instead of
    /// stacking a second copy under the parent.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            UnityEngine.Object.DestroyImmediate(panel);
        }
        SetupUI(p.PagePanel.gameObject);
    }

    /// <summary>
    /// CleanUp nulls panel, so later use of panel needs a new Show.
    /// </summary>
    public override void Hide()
    {
        UnityEngine.Object.DestroyImmediate(panel);
        CleanUp();
    }

    private void CleanUp()
    {
        panel = null;
        IdolTextureName.Clear();
    }

    /// <summary>
    /// Only the panel's Contents are destroyed; the panel object stays, which lets the page stay on
    /// the manager's stack while IdolInfoPage is pushed on top.
    /// </summary>
    private void FakeHiding()
    {
        manager.mainPage.HeadingBackBtnEnable(true);
        manager.mainPage.SetMainMenuEnble(true);
        UnityEngine.Object.DestroyImmediate(panel.GetComponent<IdolPagePanel>().Contents);
        CleanPart();
    }

    private void CleanPart()
    {
        IdolTextureName.Clear();
    }

    private void SetupUI(GameObject parent)
    {
        manager.mainPage.OldHeadingEnable(false);
        manager.mainPage.HeadingEnable(true);
        manager.mainPage.SetMainMenuEnble(true);
        manager.mainPage.EnableAllMenuBar(true);
        manager.mainPage.ResetMenuIcon(-1);

        // Only in the add-new-idol flow does the back button route to BackFunction; otherwise any
        // earlier back handler is cleared.
        if (Main.AddNewIdol)
        {
            manager.SetBackFunction(this.gameObject, "BackFunction");
        }
        else
        {
            manager.SetBackFunction(null, string.Empty);
        }


        Object prefabsObject = Resources.Load("UI/Prefabs/IdolPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, prefabsObject as GameObject);
        // The panel goes to z -50; the marquee and the heart effect use their own z offsets.
        panel.transform.localPosition = new Vector3(0f, 0f, -50f);

        // Every delegate must be set before InitIdolData runs, since that call already hands the
        // list to the panel.
        panel.GetComponent<IdolPagePanel>().OnZone1 = new IdolPagePanel.EventDel(this.ChangeToZone1);
        panel.GetComponent<IdolPagePanel>().OnZone2 = new IdolPagePanel.EventDel(this.ChangeToZone2);
        panel.GetComponent<IdolPagePanel>().OnZone3 = new IdolPagePanel.EventDel(this.ChangeToZone3);
        panel.GetComponent<IdolPagePanel>().OnZone4 = new IdolPagePanel.EventDel(this.ChangeToZone4);
        panel.GetComponent<IdolPagePanel>().idolPicClick = new IdolPagePanel.PicEventDel(this.ClickIdolPic);
        panel.GetComponent<IdolPagePanel>().addFaver = new IdolPagePanel.PicEventDel(this.AddFavor);
        panel.GetComponent<IdolPagePanel>().fixFavor = new IdolPagePanel.PicEventDel(this.FixFavor);
        panel.GetComponent<IdolPagePanel>().OnIdolDragRight = new IdolPagePanel.IdolDragRight(this.DoIdolDragRight);
        panel.GetComponent<IdolPagePanel>().WaitFun = new IdolPagePanel.WaitCallback(this.WaitFun);
        panel.GetComponent<IdolPagePanel>().CloseWaitFun = new IdolPagePanel.CloseWaitCallback(this.CloseWaitFun);

        // Zone 1 is the default view each time the page opens.
        InitIdolData(1);
        SetZoneName();

        AddMarquee();

        // PagePanel is the UIPanel on the panel object, so this reaches the same IdolPagePanel as
        // panel does.
        this.PagePanel.GetComponent<IdolPagePanel>().m_Animation.Play("move_center_R_in");
    }

    private void WaitFun()
    {
        manager.ShowWaitingBox();
    }

    private void CloseWaitFun()
    {
        manager.CloseWaitingBox();
    }
    private void AddMarquee()
    {

        
        Object prefabsObject = Resources.Load("UI/Prefabs/Marquee") as GameObject;
        // The marquee is a child of Contents, so FakeHiding destroys it along with the idol list.
        panel.GetComponent<IdolPagePanel>().Marquee = NGUITools.AddChild(panel.GetComponent<IdolPagePanel>().Contents, prefabsObject as GameObject);
        panel.GetComponent<IdolPagePanel>().Marquee.transform.localPosition = new Vector3(0, 200, -15);
        panel.GetComponent<IdolPagePanel>().Marquee.layer = LayerMask.NameToLayer("GUI2");
        Marquee tempMarquee = panel.GetComponent<IdolPagePanel>().Marquee.GetComponent<Marquee>();
        tempMarquee.manager = manager;
        tempMarquee.Mtype = Marquee.MarqueeType.HorizontalMove;
        tempMarquee.SetMenuMarqueeType();
        // Text from ui string 237 is the marquee's default, placed at (-240, 480, -5).
        tempMarquee.defultInfo = CommonData.Instance.uiContentTable.FindString(237);
        tempMarquee.DefultInfoPos = new Vector3(-240f, 480f, -5f);

        tempMarquee.GetGatherMarqueeInfoList();
    }

    public void DoIdolDragRight()
    {
        manager.mainPage.OnTopHeadingButton0Drag();
    }
    /// <summary>
    /// All four branches differ only in the zone they match: entries whose m_OutTime is "0" and
    /// whose m_Zone equals Zone are mapped through Sort and added. A Zone outside 1 to 4 leaves the
    /// list and panel unchanged.
    /// </summary>
    private void InitIdolData(int Zone)
    {
        Debug.Log("IdolTextureName: " + IdolTextureName.Count);
        if (Zone == 1)
        {
            IdolTextureName.Clear();
            WaitTextureLoad = true;
            foreach (KeyValuePair<int, BoysData> pair in CommonData.Instance.boysDataTable.Data)
            {
                if (pair.Value.m_OutTime.CompareTo("0") == 0
                    && pair.Value.m_Zone == 1)
                {
                    IdolTextureName.Add(Sort(pair.Value.m_ID));
                }
            }
            panel.GetComponent<IdolPagePanel>().OnInitComplete = new IdolPagePanel.InitComplete(this.InitComplete);
            panel.GetComponent<IdolPagePanel>().Init(IdolTextureName);
            // An empty zone closes the waiting box and shows ui string 187 through ZoneNodIdolDo.
            if (IdolTextureName.Count == 0)
                ZoneNodIdolDo();
        }
        else if (Zone == 2)
        {
            IdolTextureName.Clear();
            WaitTextureLoad = true;
            foreach (KeyValuePair<int, BoysData> pair in CommonData.Instance.boysDataTable.Data)
            {
                if (pair.Value.m_OutTime.CompareTo("0") == 0
                    && pair.Value.m_Zone == 2)
                {
                    IdolTextureName.Add(Sort(pair.Value.m_ID));
                }
            }
            panel.GetComponent<IdolPagePanel>().OnInitComplete = new IdolPagePanel.InitComplete(this.InitComplete);
            panel.GetComponent<IdolPagePanel>().Init(IdolTextureName);
            if (IdolTextureName.Count == 0)
                ZoneNodIdolDo();
        }
        else if (Zone == 3)
        {
            IdolTextureName.Clear();
            WaitTextureLoad = true;
            foreach (KeyValuePair<int, BoysData> pair in CommonData.Instance.boysDataTable.Data)
            {
                if (pair.Value.m_OutTime.CompareTo("0") == 0
                    && pair.Value.m_Zone == 3)
                {
                    IdolTextureName.Add(Sort(pair.Value.m_ID));
                }
            }
            panel.GetComponent<IdolPagePanel>().OnInitComplete = new IdolPagePanel.InitComplete(this.InitComplete);
            panel.GetComponent<IdolPagePanel>().Init(IdolTextureName);
            if (IdolTextureName.Count == 0)
                ZoneNodIdolDo();
        }
        else if (Zone == 4)
        {
            IdolTextureName.Clear();
            WaitTextureLoad = true;
            foreach (KeyValuePair<int, BoysData> pair in CommonData.Instance.boysDataTable.Data)
            {
                if (pair.Value.m_OutTime.CompareTo("0") == 0
                    && pair.Value.m_Zone == 4)
                {
                    IdolTextureName.Add(Sort(pair.Value.m_ID));
                }
            }
            panel.GetComponent<IdolPagePanel>().OnInitComplete = new IdolPagePanel.InitComplete(this.InitComplete);
            panel.GetComponent<IdolPagePanel>().Init(IdolTextureName);
            if (IdolTextureName.Count == 0)
                ZoneNodIdolDo();
        }
        Debug.Log("IdolTextureName: " + IdolTextureName.Count);
    }

    /// <summary>
    /// Looks up the entry whose m_Sort equals the given value and returns that entry's m_ID, so the
    /// list is ordered by sort position. It expects entries under keys 1 through Count. For
    /// example, if key 5 has m_Sort 3 and m_ID 5, Sort(3) returns 5; when nothing matches it
    /// returns 0.
    /// </summary>
    private int Sort(int id)
    {
        int count = CommonData.Instance.boysDataTable.Data.Count;
        for (int i = 1; i < count + 1; i++)
        {
            if (CommonData.Instance.boysDataTable.Data[i].m_Sort == id)
            {
                return CommonData.Instance.boysDataTable.Data[i].m_ID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Called back by the panel when its Init has finished, closing the waiting box that WaitFun
    /// opened.
    /// </summary>
    private void InitComplete()
    {
        Debug.Log("IdolPage Complete");
        manager.CloseWaitingBox();
    }

    private void SetZoneName()
    {
        // The four zone labels come from ui strings 1221 to 1224, in zone order.
        string[] zones = { CommonData.Instance.uiContentTable.FindString(1221)
                         , CommonData.Instance.uiContentTable.FindString(1222)
                         , CommonData.Instance.uiContentTable.FindString(1223)
                         , CommonData.Instance.uiContentTable.FindString(1224) };
        panel.GetComponent<IdolPagePanel>().SetZone(zones.Length, zones);
    }

    public void ChangeToZone1()
    {
        InitIdolData(1);
    }

    public void ChangeToZone2()
    {
        InitIdolData(2);
    }

    public void ChangeToZone3()
    {
        InitIdolData(3);
    }

    public void ChangeToZone4()
    {
        InitIdolData(4);
    }

    /// <summary>
    /// In the add-new-idol flow the page leaves only when SelectIdol returns null; any other result
    /// leaves the page in place. Outside that flow a click always opens the idol's info page.
    /// </summary>
    public void ClickIdolPic(int id)
    {
        
        selectid = id;
        if (Main.AddNewIdol)
        {
            //交友選角
            if (GameApp.Instance.SelfData.SelectIdol(id) == null)
            {
                PlayLeaveAnimation("OnSelectCompleted");
            }
        }
        else
        {
            //女朋友
            PlayLeaveAnimation("GotoIdolInfoCompleted");
            return;
        }
    }

    public void AddFavor(int id)
    {
        // The effect, sound and Android dialog (ui string 203) only happen when AddFocusIdol
        // returns true.
        if (GameApp.Instance.SelfData.AddFocusIdol(id))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                string dialogStr = CommonData.Instance.uiContentTable.FindString(203);
                AndroidCommonMethod.ShowDialog(this.gameObject.name, dialogStr);
            }
            Debug.Log("add 203");
            // The heart effect is created at (0, 0, -5) with an identity rotation.
            GameObject.Instantiate(F4_sfx_love_big, new Vector3(0, 0, -5), new Quaternion(0, 0, 0, 1));
            GameAudioManager.PlaySound("Sound/SE/Like");
            
        }
    }

    /// <summary>
    /// Unlike AddFavor, the Android dialog (ui string 206) and the delete run without checking for
    /// a result.
    /// </summary>
    public void FixFavor(int id)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string dialogStr = CommonData.Instance.uiContentTable.FindString(206);
            AndroidCommonMethod.ShowDialog(this.gameObject.name, dialogStr);
        }
        Debug.Log("fix 206");
        GameApp.Instance.SelfData.DeleteForcusIdol(id);
    }

    /// <summary>
    /// Runs after the leave animation of a selection. The main menu stays enabled, and the info
    /// page gets only the id through SetIdolId.
    /// </summary>
    private void OnSelectCompleted()
    {
        Debug.Log("ShowIdolSelectPgae");
        this.FakeHiding();
        manager.mainPage.SetMainMenuEnble(true);
        idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage;
        idolInfoPage.SetMainBtn = new IdolInfoPage.setMainBtn(manager.mainPage.SetMainMenuEnble);
        idolInfoPage.SetIdolId(selectid);
    }

    /// <summary>
    /// Opens the info page with the main menu turned off. "IdolPage" tells IdolInfoPage where it
    /// was opened from, and the music fades to the AVG track.
    /// </summary>
    private void GotoIdolInfoCompleted()
    {
        Debug.Log("show IdolInfoPage");
        FakeHiding();
        idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage;
        manager.mainPage.SetMainMenuEnble(false);
        idolInfoPage.SetIdolIDAndInfo(selectid, "IdolPage");
        idolInfoPage.SetMainBtn = new IdolInfoPage.setMainBtn(manager.mainPage.SetMainMenuEnble);
        GameAudioManager.FadeTo(1.0f, "Sound/Music/AVG");
    }

    public void BackToMainPage()
    {
        PlayLeaveAnimation("OnBackToMainPageCompleted");
    }

    /// <summary>
    /// Resets the add-new-idol flag before the main page is rebuilt from the info view.
    /// </summary>
    private void OnBackToMainPageCompleted()
    {
        Main.AddNewIdol = false;
        manager.mainPage.ShowNewMainPageFromIdolInfo();
    }

    public void IdolPageBackBtn()
    {
        PlayLeaveAnimation("BackFunction");
    }

    /// <summary>
    /// Resets the add-new-idol flag, pops this page and plays MenuPage's entrance animation; it
    /// runs either from the back button or at the end of the leave animation.
    /// </summary>
    private void BackFunction()
    {
        Main.AddNewIdol = false;
        manager.PopPage();
        MenuPage page = manager.GetPage("MenuPage") as MenuPage;
        page.PlayAnimationLIn();
    }

    private void ZoneNodIdolDo()
    {       
        manager.CloseWaitingBox();
        // The dialog calls Cancel on this object when it is dismissed.
        CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString(187), this.gameObject, "Cancel");
    }

    private void Cancel()
    {
        // Simulates a click on zone 1, which reloads the default zone.
        panel.GetComponent<IdolPagePanel>().Zone1Click();
    }
}
