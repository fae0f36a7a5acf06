/*
 * Presents a list of idols to pick from, split into four zone tabs, and passes the chosen idol on
 * to an IdolInfoPage. Show rebuilds the panel under the given page, sets up the main page's
 * heading and menu, and wires the panel's callbacks back to this class. Zone 1 lists every idol
 * whose m_OutTime is "0"; zones 2 to 4 get an empty list, a dialog and a call to the panel's
 * Zone1Click. Main.AddNewIdol switches the behaviour: when it is set, a click calls SelectIdol and
 * a back handler is registered with the manager; otherwise a click opens the idol's info.
 */
using UnityEngine;
using System.Collections.Generic;
public class NewShowSelectedIdolPage : UIPageManager.UIPage
{
    GameObject panel;
    UIPageManager manager;

    /// <summary>
    /// Holds the m_ID values currently listed; InitIdolData fills it and hands it to the panel's
    /// Init.
    /// </summary>
    List<int> IdolTextureName = new List<int>();
    /// <summary>
    /// Stays -1 until an idol is clicked; ClickIdolPic stores the ID so the completion handlers can
    /// pass it to IdolInfoPage.
    /// </summary>
    int selectid = -1;
    IdolInfoPage idolInfoPage;


    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }
    public override UIPanel PagePanel { get { return panel.transform.GetComponent<UIPanel>(); } }
    public override GameObject PageContents { get { return panel.GetComponent<NewShowSelectedIdolPagePanel>().Contents; } }
    public override string Name { get { return "NewShowSelectedIdolPage"; } }


    public override void Show(UIPageManager.UIPage p)
    {
        // Rather than returning early, an existing panel is destroyed first, so every Show starts
        // from a fresh panel showing zone 1.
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
        IdolTextureName.Clear();
    }
    /// <summary>
    /// Partial teardown before IdolInfoPage is pushed. It re-enables the back button and main menu,
    /// destroys only the panel's Contents and clears the list, leaving the panel object in place.
    /// </summary>
    private void FakeHiding()
    {

        manager.mainPage.HeadingBackBtnEnable(true);
        manager.mainPage.SetMainMenuEnble(true);
        GameObject.DestroyImmediate(panel.GetComponent<NewShowSelectedIdolPagePanel>().Contents);
        CleanPart();
    }

    private void CleanPart()
    {
        IdolTextureName.Clear();
    }





    void SetupUI(GameObject parent)
    {
        // Sets up the main page's chrome: menu bars off, heading with info and back buttons on,
        // and both buttons routed to methods of this class.
        manager.mainPage.EnableAllMenuBar(false);
        manager.mainPage.ResetMenuIcon(0);
        manager.mainPage.OldHeadingEnable(true);
        manager.mainPage.SetMainMenuEnble(true);
        manager.mainPage.HeadingInfoBtnEnable(true);
        manager.mainPage.HeadingBackBtnEnable(true);
        manager.mainPage.SetTitleString(192);
        manager.mainPage.OnInfoBtnClick = GoToIdolSelectPageFunction;
        manager.mainPage.OnBackBtnClick = BackFunction;


        // Only in add-new-idol mode is this object's BackFunction, named by string, registered
        // with the manager; otherwise null and an empty name are passed.
        if (Main.AddNewIdol)
        {
            manager.SetBackFunction(gameObject,"BackFunction");
        }
        else {
            manager.SetBackFunction(null, string.Empty);
        }

        GameObject res = Resources.Load("UI/Prefabs/NewShowSelectedIdolPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, res);
        panel.transform.localPosition = new Vector3(0, 0, -50);
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnZone1 = ChangeToZone1;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnZone2 = ChangeToZone2;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnZone3 = ChangeToZone3;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnZone4 = ChangeToZone4;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().idolPicClick = ClickIdolPic;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().addFaver = AddFavor;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().fixFavor = FixFavor;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnBackButtonClick = BackFunction;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnGoToIdolSelectPage = GoToIdolSelectPageFunction;
        panel.GetComponent<NewShowSelectedIdolPagePanel>().OnHideHead = HideHead;
       
        // Order matters: zone 1 is listed first, then the zone titles are set, then the entry
        // animation plays.
        InitIdolData(1);
        SetZoneName();
        // PagePanel is the UIPanel on the panel object, so GetComponent finds the same
        // NewShowSelectedIdolPagePanel used above.
        PagePanel.GetComponent<NewShowSelectedIdolPagePanel>().m_Animation.Play("move_center_R_in");
    }

    private void HideHead()
    {
        manager.mainPage.OldHeadingEnable(false);
    }


    #region click event

    private void GoToIdolSelectPageFunction()
    {
        // Pops this page first, then sets the heading bar up again on the main page.
        manager.PopPage();
        manager.mainPage.SetUpHeadingBarDisplayPage(2);
    }

    private void InitIdolData(int Zone)
    {

        // Zone 1 keeps each boysDataTable entry whose m_OutTime string equals "0"; for example,
        // entries with "0", "5" and "0" yield two IDs. Zones 2, 3 and 4 pass an empty list and
        // then run ZoneNodIdolDo, and any other value changes nothing.
        if (Zone == 1)
        {
            IdolTextureName.Clear();
            foreach (KeyValuePair<int, Game.BoysData> e in CommonData.Instance.boysDataTable.Data)
            {
                if (e.Value.m_OutTime.CompareTo("0") == 0)
                {
                    IdolTextureName.Add(e.Value.m_ID);
                }
            }

            panel.GetComponent<NewShowSelectedIdolPagePanel>().Init(IdolTextureName);
        }
        else if (Zone == 2)
        {
            IdolTextureName.Clear();
            panel.GetComponent<NewShowSelectedIdolPagePanel>().Init(IdolTextureName);
            ZoneNodIdolDo();
        }
        else if (Zone == 3)
        {
            IdolTextureName.Clear();
            panel.GetComponent<NewShowSelectedIdolPagePanel>().Init(IdolTextureName);
            ZoneNodIdolDo();
        }
        else if (Zone == 4)
        {
            IdolTextureName.Clear();
            panel.GetComponent<NewShowSelectedIdolPagePanel>().Init(IdolTextureName);
            ZoneNodIdolDo();
        }

    }

    private void SetZoneName()
    {
        // Four title strings are looked up by ID and passed to the panel's SetZone with their
        // count, 4.
        string[] texts = {
                         CommonData.Instance.uiContentTable.FindString(1221),
                         CommonData.Instance.uiContentTable.FindString(1222),
                         CommonData.Instance.uiContentTable.FindString(1223),
                         CommonData.Instance.uiContentTable.FindString(1224) 
                         };
        panel.GetComponent<NewShowSelectedIdolPagePanel>().SetZone(texts.Length, texts);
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
    /// In add-new-idol mode, the leave animation starts only when SelectIdol returns null; a
    /// non-null result leaves the page as it is. Outside that mode, every click heads for the info
    /// page.
    /// </summary>
    public void ClickIdolPic(int id)
    {
        selectid = id;
        if (Main.AddNewIdol)
        {
           if (Game.GameApp.Instance.SelfData.SelectIdol(id)==null)
           {
               // The string names OnSelectCompleted, one of the handlers below.
               PlayLeaveAnimation("OnSelectCompleted");
            }
          
        }
        else
        {
            PlayLeaveAnimation("GotoIdolInfoCompleted");
        }

    }
    public void AddFavor(int id)
    {
        // A false result from AddFocusIdol is treated as the favourites limit being reached, and a
        // dialog is shown with Cancel as its callback name. Success needs no further step.
        if (Game.GameApp.Instance.SelfData.AddFocusIdol(id))
        {

        }
        else
        {
            //我的最愛已達上限(目前只開放五位選手)
               CDaemon<CUIManager>.Instance.UIDialog(panel.transform, "我的最爱已达上限(目前只开放五位选手)", gameObject, "Cancel");
         
        }
    }
    public void FixFavor(int id)
    {
        Game.GameApp.Instance.SelfData.DeleteForcusIdol(id);
    }
   
    #endregion

    #region old function
    /// <summary>
    /// Runs after a selection in add-new-idol mode. It pushes IdolInfoPage with SetIdolId alone,
    /// whereas GotoIdolInfoCompleted also passes this page's name and fades the music.
    /// </summary>
    void OnSelectCompleted()
    {
        Debug.Log("ShowIdolSelectPgae");
        FakeHiding();
        manager.mainPage.SetMainMenuEnble(true);
        idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage; ;
        idolInfoPage.SetMainBtn = manager.mainPage.SetMainMenuEnble;
        idolInfoPage.SetIdolId(selectid);
       
       
    }
    void GotoIdolInfoCompleted()
    {
       
        Debug.Log("show IdolInfoPage");
        FakeHiding();
        idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage; ;
        idolInfoPage.SetIdolIDAndInfo(selectid,"NewShowSelectedIdolPage");
        idolInfoPage.SetMainBtn = manager.mainPage.SetMainMenuEnble;
        GameAudioManager.FadeTo(1.0f, "Sound/Music/AVG");

    }

    public void BackToMainPage()
    {

        PlayLeaveAnimation("OnBackToMainPageCompleted");
    }
    void OnBackToMainPageCompleted()
    {
        // Clears add-new-idol mode before returning to the main page.
        Main.AddNewIdol = false;
        manager.mainPage.ShowNewMainPageFromIdolInfo();
    }

    public void BackBtn()
    {
        PlayLeaveAnimation("BackFunction");

    }
    void BackFunction()
    {
        // Main.AddNewIdol is cleared before popping, so the next Show registers no back handler
        // and clicks open the info page.
        Main.AddNewIdol = false;
        manager.PopPage();
    }

    #endregion

    /// <summary>
    /// Used by zones 2 to 4: shows a dialog with text ID 187, then calls the panel's Zone1Click.
    /// </summary>
    void ZoneNodIdolDo() {
         CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString(187), gameObject, "Cancel");
         panel.GetComponent<NewShowSelectedIdolPagePanel>().Zone1Click();
            
    }

    /// <summary>
    /// Named as the dialog callback in AddFavor and ZoneNodIdolDo; the method itself does nothing.
    /// </summary>
    void Cancel() { 
        
    }
}
