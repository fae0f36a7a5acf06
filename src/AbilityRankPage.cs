/*
 * Shows a ranking page for idols, ranked by an overall score and by four ability stats, with each
 * ranking kept as two lists. Five tabs and a two-way toggle switch between those lists. SetupUI
 * builds the panel and picks a data source by the tutorial step stored under TeachScript's PFKey:
 * a replayed newbie response, a newbie server request, a cached list younger than ten minutes, or
 * a fresh server request. Each source that gets data fills idolData and then calls GetAllRank,
 * SetRangeRankBtn and SetTabBtn in that order. GetAllRank sorts idolData ten times to fill
 * tabClass with ranked rows, and ContentReset and ShowRank turn the selected tab's list into row
 * objects in two grids: ranks up to three go in the upper grid and the rest go below. midType
 * picks the tab and RankRangType picks the list, and clicking a row hands that idol to the gift
 * page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using GLib;

/// <summary>
/// One tab of the ranking view, built by GetAllRank. RankList ranks idols by their plain ability
/// values (Beauty, Fashion, Vital, Action or their sum), and TotalRankList ranks the same idols by
/// the matching TotalRank values. Both lists hold one row per idol in idolData, so they always have
/// the same length, which ShowRank relies on.
/// </summary>
public class TabClass
{
	/// <summary>
	/// Rows sorted by descending ability value; ShowRank displays this list when RankRangType is 1.
	/// </summary>
	public List<RankListClass> RankList = new List<RankListClass>();
	/// <summary>
	/// Rows sorted by descending TotalRank value; ShowRank displays this list when RankRangType is
	/// anything other than 1.
	/// </summary>
	public List<RankListClass> TotalRankList = new List<RankListClass>();
	public int RankId;
	public string RankName;
}

/// <summary>
/// One display row produced by GetAllRank and consumed by CreatRankObj or CreatRankOutOf3.
/// </summary>
public class RankListClass
{
	public int id;
	public string idolName;
	public string picName;
	public string bodyPicName;
	/// <summary>
	/// Dense rank: tied values share a rank and the next distinct value gets the next integer, so
	/// values 50, 50, 40 give ranks 1, 1, 2.
	/// </summary>
	public int Rank;
    /// <summary>
    /// Gap between this row's value and the nearest row above it with a strictly higher value; 0
    /// for the first row and for rows tied with the top.
    /// </summary>
    public int LostNumber;
	/// <summary>
	/// The value the row was ranked by, shown as "&lt;stat name&gt;: &lt;value&gt;" on the row.
	/// </summary>
	public int FanceNumber;
    /// <summary>
    /// Rank-movement code copied from the server message; 0 and 1 each select their own arrow
    /// sprite, and any other value selects a third one.
    /// </summary>
    public int RankChang;
}

/// <summary>
/// Page controller for the ranking screen, driven by UIPageManager through Initialize, Show and
/// Hide. Its buttons are bound by method-name strings through UIButtonMessage and Invoke, so
/// renaming Onclick, RangRankBtnClick, LeftBtnClick, RightBtnClick, ColseWait, OnRangRankBtnClick
/// or SetScrollBar silently breaks those bindings.
/// </summary>
public class AbilityRankPage : UIPageManager.UIPage
{
    /// <summary>
    /// Root of the instantiated AbilityRankPagePanel prefab; SetupUI recreates it and Hide destroys
    /// it and sets it to null.
    /// </summary>
    private GameObject panel;
	/// <summary>
	/// Grid parent for rows ranked 3 or better (RankObject prefab).
	/// </summary>
	private GameObject RankObjectPanel;
    /// <summary>
    /// Grid parent for rows ranked below 3 (RankObject2 prefab); SetRankOutOf3Position moves it
    /// down below the upper grid.
    /// </summary>
    private GameObject RankObjectOutOf3Panel;
    private GameObject Teaching;
    /// <summary>
    /// Marker object that is reparented under whichever tab is selected; GetKingText reads its
    /// parent's name, so that name must be one of "01" to "05" for the rank-1 title to show.
    /// </summary>
    private GameObject Tag;
    private TabBtnObj MidTab;
    private TabBtnObj LeftTab;
    private TabBtnObj RightTab;
	private int nowRankview = 0;
    public int PopIdolid = 0;
	private UIPageManager manager;
    /// <summary>
    /// Last newbie response, kept so initialIdolInfo_newbie_fake can rebuild the list without a
    /// request; only the two newbie handlers set it.
    /// </summary>
    private WebMsg lastMsg;
    public List<int> CallBackIdolid = new List<int>();
    public List<GameObject> TagObj;
	/// <summary>
	/// Five tabs in fixed order after GetAllRank: 0 total, 1 beauty, 2 fashion, 3 vital, 4 action.
	/// Indexes line up with midType, with tab objects "01" to "05" and with GetMidTypeContent.
	/// </summary>
	public List<TabClass> tabClass = new List<TabClass>();
	/// <summary>
	/// Working list of idols that GetAllRank re-sorts in place; after GetAllRank it is left ordered
	/// by TotalRankAction. The cached path shares it with SelfData.GetAbilityidolData, so its
	/// per-idol rank fields are written on the cached objects too.
	/// </summary>
	public List<Game.idolAbilityInfo> idolData;
	/// <summary>
	/// Every row object currently shown in either grid, in creation order; ContentReset destroys
	/// and clears it before each rebuild.
	/// </summary>
	public List<GameObject> RankObjectList;
	/// <summary>
	/// Selected tab index; ChangeRankView and ChangeRankView2 keep it within 0 to tabClass.Count -
	/// 1.
	/// </summary>
	private int midType;
    /// <summary>
    /// Only accepts 0 to 4; any other value is ignored and midType keeps its old value.
    /// </summary>
    public int GetmidType
    {
        get { return midType; }
        set
        {
            if (value >= 0 && value < 5)
            {
                midType = value;
            }
        }
    }
    /// <summary>
    /// Debounce flag for the range toggle: set to false on click and set back to true one second
    /// later by OnRangRankBtnClick.
    /// </summary>
    private bool RankRangChangTag = true;
    /// <summary>
    /// Set back to true after tab changes, range toggles and on every left mouse button release.
    /// </summary>
    private bool DragTag = true;
    /// <summary>
    /// 1 shows RankList and 0 shows TotalRankList; it starts at 1 and CleanUp resets it to 1.
    /// </summary>
    public int RankRangType = 1;
    /// <summary>
    /// Only accepts 0 or 1; other values are ignored.
    /// </summary>
    public int GetRankRangType
    {
        get { return RankRangType; }
        set
        {
            if (value >= 0 && value < 2)
            {
                RankRangType = value;
            }
        }
    }
    /// <summary>
    /// Chooses the back behaviour in PopPage: true returns to the menu, false returns to the gift
    /// page. SetupUI always sets it to true.
    /// </summary>
    public bool IsPopToNewMainPage;
    public bool First_IsPopToNewMainPage;
    /// <summary>
    /// Summed collider height of the upper-grid rows, rebuilt on every ShowRank and used to place
    /// the lower grid.
    /// </summary>
    private float Height;
    /// <summary>
    /// One-based row counter shared by both grids during a ShowRank, used to alternate row
    /// backgrounds.
    /// </summary>
    private int Count = 1;

	// 假隱藏，用來給假推頁機制使用的
	public void FakeHide()
	{
        TeachScript.teachScript.CloseNewTeaching();
		// Only the page contents are destroyed; panel stays alive, so PagePanel and the panel
		// component remain usable afterwards.
		DestroyImmediate(this.panel.GetComponent<AbilityRankPagePanel>().Contents);	
	}
	
    public override void Initialize(UIPageManager manager)
    {
        // Kept for every later call; all other methods assume Initialize has run before Show.
        this.manager = manager;
    }
	
    public override UIPanel PagePanel
    {
        // Reads from panel, so it is only valid between SetupUI and Hide.
        get { return panel.GetComponent<UIPanel>(); }
    }
    public override GameObject PageContents
    {
        get { return panel.GetComponent<AbilityRankPagePanel>().Contents; }
    }
    public override string Name
    {
        get { return "AbilityRankPage"; }
    }

    public override void Show(UIPageManager.UIPage p)
    {
        // A leftover panel from an earlier Show is destroyed before a new one is built under the
        // calling page's panel.
        if (panel != null)
        {
            DestroyImmediate(panel);
        }
        SetupUI(p.PagePanel.gameObject);
    }

    public void Showback(UIPageManager.UIPage p)
    {
    }

    public override void Hide()
    {
        // Any open tutorial prompt is closed except at tutorial step 11.
        if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) != 11)
        TeachScript.teachScript.CloseNewTeaching();
        // Clears the flag that SetupUI set, so other pages stop treating this panel as present.
        manager.IsAbilityRankPanelCreate = false;
        manager.mainPage.HeadingUpdateBtnEnable(false);
        // The panel is destroyed before CleanUp nulls the reference and resets the tab and range
        // selection for the next Show.
        DestroyImmediate(panel);
        CleanUp();
    }

    /// <summary>
    /// Resets state so the next Show opens on tab 0 with RankList (range 1).
    /// </summary>
    private void CleanUp()
    {
        RankRangType = 1;
        GetmidType = 0;
        panel = null; 
    }
	
	/// <summary>
	/// Used before pushing the gift page: it destroys only the contents and turns the heading, back
	/// button and main menu back on for the next page.
	/// </summary>
	private void FakeHiding()
	{
		
        TeachScript.teachScript.CloseNewTeaching();
		manager.mainPage.HeadingEnable(true);
		manager.mainPage.HeadingBackBtnEnable(true);
		manager.mainPage.SetMainMenuEnble(true);
		DestroyImmediate( panel.GetComponent<AbilityRankPagePanel>().Contents );
		
		CleanPart();
	}
	
	private void CleanPart()
	{
	}
    /// <summary>
    /// Builds the page under parent, wires the heading and buttons, then loads data from one of
    /// four sources. Each source ends in GetAllRank, SetRangeRankBtn and SetTabBtn (SkinLoad for
    /// the cache), which need panel, RankObjectPanel and Tag to be set here first.
    /// </summary>
    private void SetupUI(GameObject parent)
    {
        IsPopToNewMainPage = true;
        // The heading handlers installed below replace whatever the previous page set, so this
        // page owns the back and update buttons while it is shown.
        manager.mainPage.EnableAllMenuBar(true);

        // 標題顯示
        manager.mainPage.SetHeading(MainPage.HeadingType.Main, 101);

        // Tab啟用
        manager.mainPage.SetMainMenuEnble(true);

        // Back按件按下時的事件
        manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(PopPage);

        // Back按鈕EventHandler AddComponet實作
        manager.SetBackFunction(gameObject, "PopPage");

        // 更新按鈕事件
        manager.mainPage.HeadingUpdateBtnEnable(true);
        // The heading's update button forces a fresh server request through LoadData, whatever the
        // cache age.
        manager.mainPage.OnUpdateBtnClick = new MainPage.HeadingBtnClick(LoadData);

        //reset MenuIcon
        manager.mainPage.ResetMenuIcon(1);

        // When the gift panel is already open the flag is left unchanged; IdolRankClick and
        // PopPage check the gift-panel flag to decide between pushing and popping.
        if (!manager.IsGiveGiftPanelCreate)
            manager.IsAbilityRankPanelCreate = true;

        // for 選單EventHandler AddComponet實作
        gameObject.AddComponent<PopPageEventHandler>().m_OnPopPageEvent = OnBackCompleted;

        // 產生主頁面
        RankObjectList = new List<GameObject>();
        // Loaded from Resources by path, so moving or renaming the prefab breaks this page.
        GameObject res = Resources.Load("UI/Prefabs/AbilityRankPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, res);
        RankObjectPanel = panel.GetComponent<AbilityRankPagePanel>().RankContent;
        RankObjectOutOf3Panel = panel.GetComponent<AbilityRankPagePanel>().RankObjectOutOf3;
        // The panel component's tag field (not the Unity tag string) is the movable selection
        // marker.
        Tag = panel.GetComponent<AbilityRankPagePanel>().tag;

        //綁上按鈕事件
        panel.GetComponent<AbilityRankPagePanel>().Tab1.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().Tab1.GetComponent<UIButtonMessage>().functionName = "Onclick";
        panel.GetComponent<AbilityRankPagePanel>().Tab2.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().Tab2.GetComponent<UIButtonMessage>().functionName = "Onclick";
        panel.GetComponent<AbilityRankPagePanel>().Tab3.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().Tab3.GetComponent<UIButtonMessage>().functionName = "Onclick";
        panel.GetComponent<AbilityRankPagePanel>().Tab4.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().Tab4.GetComponent<UIButtonMessage>().functionName = "Onclick";
        panel.GetComponent<AbilityRankPagePanel>().Tab5.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().Tab5.GetComponent<UIButtonMessage>().functionName = "Onclick";
        // Moves the update button onto the "GUI2" layer.
        panel.GetComponent<AbilityRankPagePanel>().UpdateBtn.layer = LayerMask.NameToLayer("GUI2");
        // The range toggle, left arrow and right arrow also report by method name, to
        // RangRankBtnClick, LeftBtnClick and RightBtnClick.
        panel.GetComponent<AbilityRankPagePanel>().RankTypeBtnConturl.target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().RankTypeBtnConturl.functionName = "RangRankBtnClick";
        panel.GetComponent<AbilityRankPagePanel>().LeftTabBtn.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().LeftTabBtn.GetComponent<UIButtonMessage>().functionName = "LeftBtnClick";
        panel.GetComponent<AbilityRankPagePanel>().RightTabBtn.GetComponent<UIButtonMessage>().target = gameObject;
        panel.GetComponent<AbilityRankPagePanel>().RightTabBtn.GetComponent<UIButtonMessage>().functionName = "RightBtnClick";


        panel.GetComponent<AbilityRankPagePanel>().TeachClick = new AbilityRankPagePanel.OnTeachClick(TeachingIdolRankClick);

        // A missing key counts as 1 here, so a fresh install takes the newbie request branch. Step
        // 7 replays lastMsg with no request, steps up to 8 ask the newbie endpoint, and later
        // steps use the cache or the normal request.
        if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) == 7)
        {
            NewPlayerTeaching(panel);
            // Runs at once with whatever lastMsg this component kept from an earlier newbie
            // response.
            initialIdolInfo_newbie_fake(lastMsg);
        }
        else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) <= 8)
        {
            NewPlayerTeaching(panel);
            manager.ShowWaitingBox();
            // The listener is set before the request so the reply goes to the newbie handler;
            // NewPlayerLoadData relies on this listener still being in place when it retries.
            GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = initialIdolInfo_newbie;
            GameApp.Instance.MsgHandler.GetCompetitorAbility_Newbie(GetNowGaterInfo());
            manager.OnDealWithFailConnect = NewPlayerLoadData;
        }
        else
        {
            // The refresh time is stored per account as a DateTime.Now string.
            string lastabilityTime = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "AbilityUpdatetime", string.Empty);
            // 0 means nothing is stored yet, which becomes DateTime.MinValue and forces a reload.
            int datestyle = lastabilityTime.CompareTo(string.Empty);
            System.DateTime dt = datestyle == 0 ? System.DateTime.MinValue : System.DateTime.Parse(lastabilityTime);
            bool TN1 = dt == System.DateTime.MinValue;
            bool TN2 = System.DateTime.Now - dt > System.TimeSpan.FromMinutes(10);
            bool TN3 = GameApp.Instance.SelfData.GetAbilityidolData.Count <= 0;

            // Reloads when there is no stored time, the stored time is over ten minutes old, or
            // the cached list is empty. For example, a time stored 5 minutes ago with a non-empty
            // cache uses the cache, and one stored 11 minutes ago reloads.
            if (dt == System.DateTime.MinValue || (System.DateTime.Now - dt > System.TimeSpan.FromMinutes(10)) || GameApp.Instance.SelfData.GetAbilityidolData.Count <= 0)
            {
                // Clears the old lists before the asynchronous reload refills them in
                // RuninitialIdolInfo.
                if (idolData != null)
                    idolData.Clear();
                if (RankObjectList != null)
                    RankObjectList.Clear();
                if (tabClass != null)
                    tabClass.Clear();
                // The timestamp below is written right after the request is sent, not when the
                // reply arrives.
                LoadData();
                //设置绝对时间//
                PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "AbilityUpdatetime", System.DateTime.Now.ToString());
            }
            else 
            {
                // The cache path reuses the shared list object itself, so the merge below changes
                // SelfData's cached entries in place.
                idolData = GameApp.Instance.SelfData.GetAbilityidolData;
                foreach (Game.idolAbilityInfo data in idolData)
                {
                    // Idols with local data take the larger of cached and local values per stat.
                    // For example, cached Beauty 40 with local 45 becomes 45, and the totals are
                    // then recomputed from the merged stats.
                    if (manager.mainPage.ClientidolData.ContainsKey(data.id))
                    {
                        data.Fashion = data.Fashion >= manager.mainPage.ClientidolData[data.id].Fashion ? data.Fashion : manager.mainPage.ClientidolData[data.id].Fashion;
                        data.Action = data.Action >= manager.mainPage.ClientidolData[data.id].Action ? data.Action : manager.mainPage.ClientidolData[data.id].Action;
                        data.Beauty = data.Beauty >= manager.mainPage.ClientidolData[data.id].Beauty ? data.Beauty : manager.mainPage.ClientidolData[data.id].Beauty;
                        data.Vital = data.Vital >= manager.mainPage.ClientidolData[data.id].Vital ? data.Vital : manager.mainPage.ClientidolData[data.id].Vital;
                        data.TotalValue = data.Fashion + data.Action + data.Beauty + data.Vital;

                        data.TotalRankFashion = data.TotalRankFashion >= manager.mainPage.ClientidolData[data.id].TotalRankFashion ? data.TotalRankFashion : manager.mainPage.ClientidolData[data.id].TotalRankFashion;
                        data.TotalRankAction = data.TotalRankAction >= manager.mainPage.ClientidolData[data.id].TotalRankAction ? data.TotalRankAction : manager.mainPage.ClientidolData[data.id].TotalRankAction;
                        data.TotalRankBeauty = data.TotalRankBeauty >= manager.mainPage.ClientidolData[data.id].TotalRankBeauty ? data.TotalRankBeauty : manager.mainPage.ClientidolData[data.id].TotalRankBeauty;
                        data.TotalRankVital = data.TotalRankVital >= manager.mainPage.ClientidolData[data.id].TotalRankVital ? data.TotalRankVital : manager.mainPage.ClientidolData[data.id].TotalRankVital;
                        // TotalRankTotalValue is always the sum of the four TotalRank stats, never
                        // a merged value itself.
                        data.TotalRankTotalValue = data.TotalRankFashion + data.TotalRankAction + data.TotalRankBeauty + data.TotalRankVital;
                    }
                }

                // No request is made on this path, so SkinLoad builds the view directly from the
                // merged cache.
                SkinLoad();
            }
            // If a later request fails, the manager's retry goes through the normal LoadData path.
            manager.OnDealWithFailConnect = LoadData;     
        }

        panel.GetComponent<AbilityRankPagePanel>().m_Animation.Play("move_center_R_in");
        // When a day has passed and the player is not new, the day-pass page is pushed over this
        // one.
        if (DayPassPage.DayPast && !GameApp.Instance.SelfData.IsNewPlayer)
            manager.PushPage("DayPassPage");
    }

    /// <summary>
    /// Requests ability data for the current gather activity (-1 if none is active) and routes the
    /// reply to initialIdolInfo. It shows a waiting box that the reply handler closes, and
    /// registers itself as the retry for failed connections.
    /// </summary>
    private void LoadData()
    {
        manager.ShowWaitingBox();
        GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = initialIdolInfo;
        GameApp.Instance.MsgHandler.GetCompetitorAbility(GetNowGaterInfo());
        manager.OnDealWithFailConnect = LoadData;
    }

    /// <summary>
    /// Retry for the newbie request; it does not set the listener again, so it depends on SetupUI
    /// having pointed it at initialIdolInfo_newbie.
    /// </summary>
    private void NewPlayerLoadData()
    {
        manager.ShowWaitingBox();
        GameApp.Instance.MsgHandler.GetCompetitorAbility_Newbie(GetNowGaterInfo());
    }

    /// <summary>
    /// Closes a tutorial prompt left over from before and shows a waiting box, then starts the
    /// prompt for the current step (4, 7 or 8). Other steps start nothing here.
    /// </summary>
    private void NewPlayerTeaching(GameObject panel)
    {
        if (Teaching != null)
        {
            CloseNewTeaching();
            manager.ShowWaitingBox();
        }
        // Step 4 starts its prompt after a one-second delay through RunRankTeach.
        if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) == 4)
        {
            StartCoroutine(RunRankTeach(1f, panel));
        }
        else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) == 7)
        {
            TeachScript.teachScript.RankUpTeaching(manager, panel.GetComponent<AbilityRankPagePanel>());
        }
        else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) == 8)
        {
            TeachScript.teachScript.RankBackTeaching();
        }
    }

    IEnumerator RunRankTeach(float wt, GameObject panel)
    {
        // Tutorial actions are locked before the wait, so IdolRankClickWithTeach ignores clicks by
        // new players during the delay.
        TeachScript.teachScript.lockAction = true;
        yield return new WaitForSeconds(wt);
        TeachScript.teachScript.RankTeaching(manager, panel.GetComponent<AbilityRankPagePanel>(), gameObject);
    }

    private void CloseNewTeaching()
    {
        if (Teaching != null)
        {
            DestroyImmediate(Teaching);
            Teaching = null;
        }
    }

    /// <summary>
    /// Moves the selected tab by a relative step (-1 or +1 from the arrows). For example, midType 0
    /// with -1 gives -1, which is rejected, and midType 4 with +1 gives 5, which is rejected when
    /// tabClass has five tabs.
    /// </summary>
    private void ChangeRankView(int action)
    {
        
        int ChangeID = midType + action;
        if (ChangeID > -1 && tabClass.Count > ChangeID)
        {
            GameAudioManager.PlaySound("Sound/SE/Slide");
            midType += action;
            SetTabBtn(midType);
            // DragTag is set back to true one second after a successful change.
            Invoke("ColseWait", 1f);
        }
    }

    /// <summary>
    /// Jumps to an absolute tab index, with the same bounds check and rebuild as ChangeRankView.
    /// </summary>
    private void ChangeRankView2(int action)
    {
        if (action > -1 && tabClass.Count > action)
        {
            GameAudioManager.PlaySound("Sound/SE/Slide");
            midType = action;
            SetTabBtn(action);
            Invoke("ColseWait", 1f);
        }
    }

    private void ChangeRankRang(int RangeType)
    {
        // Adds and wraps into 0 or 1, so a step of 1 toggles: 1 becomes 0 and 0 becomes 1.
        RankRangType = (RankRangType + RangeType) % 2;
        SetRangeRankBtn(RankRangType);
        // The current tab is rebuilt so the other list shows right away.
        SetTabBtn(midType);
    }

    public void RangRankBtnClick()
    {
        
        // Clicks within one second of the last accepted one are dropped; OnRangRankBtnClick sets
        // the flag back to true.
        if(RankRangChangTag)
        {
            GameAudioManager.PlaySound("Sound/SE/Click");
            RankRangChangTag = false;
            ChangeRankRang(1);
            Invoke("OnRangRankBtnClick", 1f);
        }
        
    }

    private void OnRangRankBtnClick()
    {
        DragTag = true;
        RankRangChangTag = true;
    }

    public void ColseWait()
    {
        DragTag = true;
    }

    /// <summary>
    /// Tab click handler reached by UIButtonMessage. Names "01" to "05" select tabs 0 to 4: the
    /// marker moves under the clicked tab and slides to it, then the list is rebuilt. Any other
    /// name does nothing.
    /// </summary>
    public void Onclick( GameObject Obj ) 
	{		
    
        if (Obj.name == "01")
            {
        // The marker is reparented before ChangeRankView2 rebuilds, so the rank-1 row reads the
        // new tab's name for its title.
        Tag.transform.parent = Obj.transform;
        TagAnimation(Tag);
            ChangeRankView2(0);
            }
        else if (Obj.name == "02")
            {
         Tag.transform.parent = Obj.transform;
        TagAnimation(Tag);
            ChangeRankView2(1);
            }
        else if (Obj.name == "03")
            {
        Tag.transform.parent = Obj.transform;
        TagAnimation(Tag);
            ChangeRankView2(2);
            }
        else if (Obj.name == "04")
            {
        Tag.transform.parent = Obj.transform;
        TagAnimation(Tag);
            ChangeRankView2(3);
            }
        else if (Obj.name == "05")
            {
        Tag.transform.parent = Obj.transform;
        TagAnimation(Tag);
            ChangeRankView2(4);
            }
				
	}

    /// <summary>
    /// Does the same as Onclick but starts from the current midType, finding the tab object on the
    /// panel; a midType outside 0 to 4 does nothing.
    /// </summary>
    public void SetTab() 
	{
        if (midType == 0)
        {
            Tag.transform.parent = panel.GetComponent<AbilityRankPagePanel>().Tab1.transform;
            TagAnimation(Tag);
            ChangeRankView2(0);
        }
        else if (midType == 1)
        {
            Tag.transform.parent = panel.GetComponent<AbilityRankPagePanel>().Tab2.transform;
            TagAnimation(Tag);
            ChangeRankView2(1);
        }
        else if (midType == 2)
        {
            Tag.transform.parent = panel.GetComponent<AbilityRankPagePanel>().Tab3.transform;
            TagAnimation(Tag);
            ChangeRankView2(2);
        }
        else if (midType == 3)
        {
            Tag.transform.parent = panel.GetComponent<AbilityRankPagePanel>().Tab4.transform;
            TagAnimation(Tag);
            ChangeRankView2(3);
        }
        else if (midType == 4)
        {
            Tag.transform.parent = panel.GetComponent<AbilityRankPagePanel>().Tab5.transform;
            TagAnimation(Tag);
            ChangeRankView2(4);
        }
	}

    /// <summary>
    /// After reparenting, the marker's local position is its offset from the new tab. Tweening from
    /// there to zero slides it onto the tab; a marker without TweenPosition stays where it is and
    /// only logs.
    /// </summary>
    private void TagAnimation(GameObject Tag)
    {
        TweenPosition tween = Tag.GetComponent<TweenPosition>();
        if (tween != null)
        {
            Debug.Log(Tag.transform.parent.name);
            tween.from = Tag.transform.localPosition;
            tween.to = Vector3.zero;
            tween.Play(true);
            tween.Reset();
        }
        else
        {
            Debug.Log("Tag Not Tween");
        }
    }

    /// <summary>
    /// Highlights button RangeType (grey label and visible sprite) and resets every other button to
    /// a white label and a hidden sprite. RankTypeBtn must have more than RangeType entries.
    /// </summary>
    private void SetRangeRankBtn(int RangeType)
    {
        List<GameObject> targetObject = panel.GetComponent<AbilityRankPagePanel>().RankTypeBtn;
        for (int i = 0; i < targetObject.Count; i++)
        {
            targetObject[i].GetComponent<PassObj>().Label.color = Color.white;
            targetObject[i].GetComponent<PassObj>().Sprite.enabled = false;
        }
        // The grey label is RGB 136/255 on each channel.
        targetObject[RangeType].GetComponent<PassObj>().Label.color = new Color(136 / 255f, 136 / 255f, 136 / 255f);
        targetObject[RangeType].GetComponent<PassObj>().Sprite.enabled = true;
        targetObject = null;

    }

    private void SetTabBtn(int Typeid)
    {

        // Every change of tab or range goes through a full rebuild of the rows.
        ContentReset( Typeid);

    }

    /// <summary>
    /// Copies the name and id of tabClass[Typeid] onto the left tab button; Typeid must be a valid
    /// tab index.
    /// </summary>
    private void SetLeftTabBtn(int Typeid)
    {
        LeftTab.RankName.text = tabClass[Typeid].RankName;
        LeftTab.RankId = tabClass[Typeid].RankId;
    }

    private void SetRightTabBtn(int Typeid)
    {
        RightTab.RankName.text = tabClass[Typeid].RankName;
        RightTab.RankId = tabClass[Typeid].RankId;
    }

    /// <summary>
    /// Bound by name to the left arrow; steps one tab back.
    /// </summary>
    private void LeftBtnClick()
    {
        ChangeRankView(-1);
    }
    /// <summary>
    /// Bound by name to the right arrow; steps one tab forward.
    /// </summary>
    private void RightBtnClick()
    {
        ChangeRankView(1);
    }
    void Update()
    {
        // Any left mouse button release sets DragTag back to true, whatever it was before.
        if(Input.GetMouseButtonUp(0))
        {
            DragTag = true;
        }
    }

    /// <summary>
    /// 拿到偶像信息 
    /// </summary>
    /// <param name="msg"></param>
    public void initialIdolInfo(WebMsg msg)
    {
        // Listener for LoadData's reply; the list is built one second later in a coroutine.
        StartCoroutine(RuninitialIdolInfo(1f, msg));
    }

    IEnumerator RuninitialIdolInfo(float wt, WebMsg msg)
    {
        yield return new WaitForSeconds(wt);
        // The cast assumes the reply is a GetCompetitorAbility; newbie replies go to the _newbie
        // handler instead.
        GetCompetitorAbility recvMsg = (GetCompetitorAbility)msg;
        idolData = new List<Game.idolAbilityInfo>();

        // A reply with no competitor list only closes the waiting box, leaving idolData as a new
        // empty list and the current rows unchanged.
        if (recvMsg.m_CompetitorInfo == null)
        {
            manager.CloseWaitingBox();
            yield break;
        }

        // Names and pictures come from boysDataTable indexed by the server's idol id, so every
        // returned id must exist in that table.
        for (int i = 0; i < recvMsg.m_CompetitorInfo.Count; i++)
        {
            // Idols with local client data take the larger of server and local value for each of
            // the eight stats, as on the cache path. Rank-change codes always come from the
            // server.
            if (manager.mainPage.ClientidolData.ContainsKey(recvMsg.m_CompetitorInfo[i].ID))
            {
                Game.idolAbilityInfo Cdata = manager.mainPage.ClientidolData[recvMsg.m_CompetitorInfo[i].ID];
                Game.idolAbilityInfo tempIdolAbilityInfo = new Game.idolAbilityInfo();
                tempIdolAbilityInfo.id = recvMsg.m_CompetitorInfo[i].ID;
                tempIdolAbilityInfo.idolName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_Name;
                tempIdolAbilityInfo.picName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_HeadPic;
                tempIdolAbilityInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_BodyPic;
                tempIdolAbilityInfo.Beauty = recvMsg.m_CompetitorInfo[i].Beauty >= Cdata.Beauty ? recvMsg.m_CompetitorInfo[i].Beauty : Cdata.Beauty;
                tempIdolAbilityInfo.Fashion = recvMsg.m_CompetitorInfo[i].Fashion >= Cdata.Fashion ? recvMsg.m_CompetitorInfo[i].Fashion : Cdata.Fashion;
                tempIdolAbilityInfo.Action = recvMsg.m_CompetitorInfo[i].Action >= Cdata.Action ? recvMsg.m_CompetitorInfo[i].Action : Cdata.Action;
                tempIdolAbilityInfo.Vital = recvMsg.m_CompetitorInfo[i].Vital >= Cdata.Vital ? recvMsg.m_CompetitorInfo[i].Vital : Cdata.Vital;
                // The total is recomputed from the merged stats; for example 10 + 20 + 30 + 40
                // gives 100.
                tempIdolAbilityInfo.TotalValue = tempIdolAbilityInfo.Beauty + tempIdolAbilityInfo.Fashion + tempIdolAbilityInfo.Action + tempIdolAbilityInfo.Vital;

                tempIdolAbilityInfo.TotalRankBeauty = recvMsg.m_CompetitorInfo[i].TotalRankBeauty >= Cdata.TotalRankBeauty ? recvMsg.m_CompetitorInfo[i].TotalRankBeauty : Cdata.TotalRankBeauty;
                tempIdolAbilityInfo.TotalRankFashion = recvMsg.m_CompetitorInfo[i].TotalRankFashion >= Cdata.TotalRankFashion ? recvMsg.m_CompetitorInfo[i].TotalRankFashion : Cdata.TotalRankFashion;
                tempIdolAbilityInfo.TotalRankAction = recvMsg.m_CompetitorInfo[i].TotalRankAction >= Cdata.TotalRankAction ? recvMsg.m_CompetitorInfo[i].TotalRankAction : Cdata.TotalRankAction;
                tempIdolAbilityInfo.TotalRankVital = recvMsg.m_CompetitorInfo[i].TotalRankVital >= Cdata.TotalRankVital ? recvMsg.m_CompetitorInfo[i].TotalRankVital : Cdata.TotalRankVital;
                tempIdolAbilityInfo.TotalRankTotalValue = tempIdolAbilityInfo.TotalRankBeauty + tempIdolAbilityInfo.TotalRankFashion + tempIdolAbilityInfo.TotalRankAction + tempIdolAbilityInfo.TotalRankVital;

                tempIdolAbilityInfo.RankChangBeauty = recvMsg.m_CompetitorInfo[i].RankChangBeauty;
                tempIdolAbilityInfo.RankChangFashion = recvMsg.m_CompetitorInfo[i].RankChangFashion;
                tempIdolAbilityInfo.RankChangAction = recvMsg.m_CompetitorInfo[i].RankChangAction;
                tempIdolAbilityInfo.RankChangVital = recvMsg.m_CompetitorInfo[i].RankChangVital;
                tempIdolAbilityInfo.RankChangTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotal;

                tempIdolAbilityInfo.RankChangTotalRankBeauty = recvMsg.m_CompetitorInfo[i].RankChangTotalRankBeauty;
                tempIdolAbilityInfo.RankChangTotalRankFashion = recvMsg.m_CompetitorInfo[i].RankChangTotalRankFashion;
                tempIdolAbilityInfo.RankChangTotalRankAction = recvMsg.m_CompetitorInfo[i].RankChangTotalRankAction;
                tempIdolAbilityInfo.RankChangTotalRankVital = recvMsg.m_CompetitorInfo[i].RankChangTotalRankVital;
                tempIdolAbilityInfo.RankChangTotalRankTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotalRankTotal;
                idolData.Add(tempIdolAbilityInfo);
                // Stores the list reference as the shared cache that the next SetupUI within ten
                // minutes will reuse.
                GameApp.Instance.SelfData.GetAbilityidolData = idolData;
            }
            else
            {
                // Idols with no local data take every value from the server unchanged.
                Game.idolAbilityInfo tempIdolAbilityInfo = new Game.idolAbilityInfo();
                tempIdolAbilityInfo.id = recvMsg.m_CompetitorInfo[i].ID;
                tempIdolAbilityInfo.idolName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_Name;
                tempIdolAbilityInfo.picName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_HeadPic;
                tempIdolAbilityInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_BodyPic;
                tempIdolAbilityInfo.Beauty = recvMsg.m_CompetitorInfo[i].Beauty;
                tempIdolAbilityInfo.Fashion = recvMsg.m_CompetitorInfo[i].Fashion;
                tempIdolAbilityInfo.Action = recvMsg.m_CompetitorInfo[i].Action;
                tempIdolAbilityInfo.Vital = recvMsg.m_CompetitorInfo[i].Vital;
                tempIdolAbilityInfo.TotalValue = tempIdolAbilityInfo.Beauty + tempIdolAbilityInfo.Fashion + tempIdolAbilityInfo.Action + tempIdolAbilityInfo.Vital;
                tempIdolAbilityInfo.TotalRankBeauty = recvMsg.m_CompetitorInfo[i].TotalRankBeauty;
                tempIdolAbilityInfo.TotalRankFashion = recvMsg.m_CompetitorInfo[i].TotalRankFashion;
                tempIdolAbilityInfo.TotalRankAction = recvMsg.m_CompetitorInfo[i].TotalRankAction;
                tempIdolAbilityInfo.TotalRankVital = recvMsg.m_CompetitorInfo[i].TotalRankVital;
                tempIdolAbilityInfo.TotalRankTotalValue = tempIdolAbilityInfo.TotalRankBeauty + tempIdolAbilityInfo.TotalRankFashion + tempIdolAbilityInfo.TotalRankAction + tempIdolAbilityInfo.TotalRankVital;

                tempIdolAbilityInfo.RankChangBeauty = recvMsg.m_CompetitorInfo[i].RankChangBeauty;
                tempIdolAbilityInfo.RankChangFashion = recvMsg.m_CompetitorInfo[i].RankChangFashion;
                tempIdolAbilityInfo.RankChangAction = recvMsg.m_CompetitorInfo[i].RankChangAction;
                tempIdolAbilityInfo.RankChangVital = recvMsg.m_CompetitorInfo[i].RankChangVital;
                tempIdolAbilityInfo.RankChangTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotal;

                tempIdolAbilityInfo.RankChangTotalRankBeauty = recvMsg.m_CompetitorInfo[i].RankChangTotalRankBeauty;
                tempIdolAbilityInfo.RankChangTotalRankFashion = recvMsg.m_CompetitorInfo[i].RankChangTotalRankFashion;
                tempIdolAbilityInfo.RankChangTotalRankAction = recvMsg.m_CompetitorInfo[i].RankChangTotalRankAction;
                tempIdolAbilityInfo.RankChangTotalRankVital = recvMsg.m_CompetitorInfo[i].RankChangTotalRankVital;
                tempIdolAbilityInfo.RankChangTotalRankTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotalRankTotal;
                idolData.Add(tempIdolAbilityInfo);
                GameApp.Instance.SelfData.GetAbilityidolData = idolData;
            }

        }
        // The list is rebuilt only after every competitor has been processed, and the waiting box
        // closes last.
        GetAllRank();
        SetRangeRankBtn(RankRangType);
        SetTabBtn(midType);
        manager.CloseWaitingBox();
    }

    /// <summary>
    /// 拿到偶像信息  SK
    /// </summary>
    private void SkinLoad()
    {   
        // Builds the view from the cache, then selects tab 1 through Onclick. That moves the
        // marker, sets midType to 0 and rebuilds once more for tab 0.
        GetAllRank();
        SetRangeRankBtn(RankRangType);
        SetTabBtn(midType);
        Onclick(panel.GetComponent<AbilityRankPagePanel>().Tab1);
        manager.CloseWaitingBox();
    }

    /// <summary>
    /// (GetCompetitorAbility_Newbie) 新手引導專用
    /// </summary>
    /// <param name="msg"></param>
    public void initialIdolInfo_newbie(WebMsg msg)
    {
        // Listener for the newbie request; it also waits one second before building.
        StartCoroutine(RuninitialIdolInfo_Newbie(1f, msg));
    }

    IEnumerator RuninitialIdolInfo_Newbie(float wt, WebMsg msg)
    {
        yield return new WaitForSeconds(wt);
        // The reply is stored so tutorial step 7 can later rebuild the same list through
        // initialIdolInfo_newbie_fake.
        lastMsg = msg;
        AbilityRankPagePanel ARPPanel = panel.GetComponent<AbilityRankPagePanel>();
        GetCompetitorAbility_Newbie recvMsg = (GetCompetitorAbility_Newbie)msg;
        idolData = new List<Game.idolAbilityInfo>();

            // Newbie data is taken from the server as is, with no merge of local client values.
            for (int i = 0; i < recvMsg.m_CompetitorInfo.Count; i++)
            {
                Game.idolAbilityInfo tempIdolAbilityInfo = new Game.idolAbilityInfo();
                tempIdolAbilityInfo.id = recvMsg.m_CompetitorInfo[i].ID;
                tempIdolAbilityInfo.idolName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_Name;
                tempIdolAbilityInfo.picName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_HeadPic;
                tempIdolAbilityInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_BodyPic;
                tempIdolAbilityInfo.Beauty = recvMsg.m_CompetitorInfo[i].Beauty;
                tempIdolAbilityInfo.Fashion = recvMsg.m_CompetitorInfo[i].Fashion;
                tempIdolAbilityInfo.Action = recvMsg.m_CompetitorInfo[i].Action;
                tempIdolAbilityInfo.Vital = recvMsg.m_CompetitorInfo[i].Vital;
                tempIdolAbilityInfo.TotalValue = tempIdolAbilityInfo.Beauty + tempIdolAbilityInfo.Fashion + tempIdolAbilityInfo.Action + tempIdolAbilityInfo.Vital;

                tempIdolAbilityInfo.TotalRankBeauty = recvMsg.m_CompetitorInfo[i].TotalRankBeauty;
                tempIdolAbilityInfo.TotalRankFashion = recvMsg.m_CompetitorInfo[i].TotalRankFashion;
                tempIdolAbilityInfo.TotalRankAction = recvMsg.m_CompetitorInfo[i].TotalRankAction;
                tempIdolAbilityInfo.TotalRankVital = recvMsg.m_CompetitorInfo[i].TotalRankVital;
                tempIdolAbilityInfo.TotalRankTotalValue = tempIdolAbilityInfo.TotalRankBeauty + tempIdolAbilityInfo.TotalRankFashion + tempIdolAbilityInfo.TotalRankAction + tempIdolAbilityInfo.TotalRankVital;

                tempIdolAbilityInfo.RankChangBeauty = recvMsg.m_CompetitorInfo[i].RankChangBeauty;
                tempIdolAbilityInfo.RankChangFashion = recvMsg.m_CompetitorInfo[i].RankChangFashion;
                tempIdolAbilityInfo.RankChangAction = recvMsg.m_CompetitorInfo[i].RankChangAction;
                tempIdolAbilityInfo.RankChangVital = recvMsg.m_CompetitorInfo[i].RankChangVital;
                tempIdolAbilityInfo.RankChangTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotal;

                tempIdolAbilityInfo.RankChangTotalRankBeauty = recvMsg.m_CompetitorInfo[i].RankChangTotalRankBeauty;
                tempIdolAbilityInfo.RankChangTotalRankFashion = recvMsg.m_CompetitorInfo[i].RankChangTotalRankFashion;
                tempIdolAbilityInfo.RankChangTotalRankAction = recvMsg.m_CompetitorInfo[i].RankChangTotalRankAction;
                tempIdolAbilityInfo.RankChangTotalRankVital = recvMsg.m_CompetitorInfo[i].RankChangTotalRankVital;
                tempIdolAbilityInfo.RankChangTotalRankTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotalRankTotal;
                idolData.Add(tempIdolAbilityInfo);
            }

        GetAllRank();
        SetRangeRankBtn(RankRangType);
        SetTabBtn(midType);
        manager.CloseWaitingBox();
    }

    public void initialIdolInfo_newbie_fake(WebMsg msg)
    {
        // Replays a stored newbie reply synchronously, with no waiting box; msg must be a
        // GetCompetitorAbility_Newbie.
        lastMsg = msg;
        GetCompetitorAbility_Newbie recvMsg = (GetCompetitorAbility_Newbie)msg;

        idolData = new List<Game.idolAbilityInfo>();
        Game.idolAbilityInfo tempIdolAbilityInfo;
        // 屬性增益
        int firstSelectIdol = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 3);

        // The idol whose id matches the account's stored FirstSelectIdol (3 if none is stored)
        // gets +10 on Beauty and +10 on TotalRankBeauty.
        for (int i = 0; i < recvMsg.m_CompetitorInfo.Count; i++)
        {
            tempIdolAbilityInfo = new Game.idolAbilityInfo();
            tempIdolAbilityInfo.id = recvMsg.m_CompetitorInfo[i].ID;
            tempIdolAbilityInfo.idolName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_Name;
            tempIdolAbilityInfo.picName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_HeadPic;
            tempIdolAbilityInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[tempIdolAbilityInfo.id].m_BodyPic;
            tempIdolAbilityInfo.Beauty = recvMsg.m_CompetitorInfo[i].Beauty;
            // For example, a server Beauty of 20 becomes 30 for the selected idol, and its
            // TotalValue rises by 10 as well.
            if (tempIdolAbilityInfo.id == firstSelectIdol)
                tempIdolAbilityInfo.Beauty += 10;
            tempIdolAbilityInfo.Fashion = recvMsg.m_CompetitorInfo[i].Fashion;
            tempIdolAbilityInfo.Action = recvMsg.m_CompetitorInfo[i].Action;
            tempIdolAbilityInfo.Vital = recvMsg.m_CompetitorInfo[i].Vital;
            tempIdolAbilityInfo.TotalValue = tempIdolAbilityInfo.Beauty + tempIdolAbilityInfo.Fashion + tempIdolAbilityInfo.Action + tempIdolAbilityInfo.Vital;

            tempIdolAbilityInfo.TotalRankBeauty = recvMsg.m_CompetitorInfo[i].TotalRankBeauty;
            if (tempIdolAbilityInfo.id == firstSelectIdol)
                tempIdolAbilityInfo.TotalRankBeauty += 10;
            tempIdolAbilityInfo.TotalRankFashion = recvMsg.m_CompetitorInfo[i].TotalRankFashion;
            tempIdolAbilityInfo.TotalRankAction = recvMsg.m_CompetitorInfo[i].TotalRankAction;
            tempIdolAbilityInfo.TotalRankVital = recvMsg.m_CompetitorInfo[i].TotalRankVital;
            tempIdolAbilityInfo.TotalRankTotalValue = tempIdolAbilityInfo.TotalRankBeauty + tempIdolAbilityInfo.TotalRankFashion + tempIdolAbilityInfo.TotalRankAction + tempIdolAbilityInfo.TotalRankVital;

            tempIdolAbilityInfo.RankChangBeauty = recvMsg.m_CompetitorInfo[i].RankChangBeauty;
            tempIdolAbilityInfo.RankChangFashion = recvMsg.m_CompetitorInfo[i].RankChangFashion;
            tempIdolAbilityInfo.RankChangAction = recvMsg.m_CompetitorInfo[i].RankChangAction;
            tempIdolAbilityInfo.RankChangVital = recvMsg.m_CompetitorInfo[i].RankChangVital;
            tempIdolAbilityInfo.RankChangTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotal;

            tempIdolAbilityInfo.RankChangTotalRankBeauty = recvMsg.m_CompetitorInfo[i].RankChangTotalRankBeauty;
            tempIdolAbilityInfo.RankChangTotalRankFashion = recvMsg.m_CompetitorInfo[i].RankChangTotalRankFashion;
            tempIdolAbilityInfo.RankChangTotalRankAction = recvMsg.m_CompetitorInfo[i].RankChangTotalRankAction;
            tempIdolAbilityInfo.RankChangTotalRankVital = recvMsg.m_CompetitorInfo[i].RankChangTotalRankVital;
            tempIdolAbilityInfo.RankChangTotalRankTotalValue = recvMsg.m_CompetitorInfo[i].RankChangTotalRankTotal;
            idolData.Add(tempIdolAbilityInfo);
        }
        // Unlike the other loaders, this one does not touch the waiting box.
        GetAllRank();
        SetRangeRankBtn(RankRangType);
        SetTabBtn(midType);
    }

    /// <summary>
    /// Destroys every existing row in both grids and rebuilds from tabClass[typid]. typid must be a
    /// valid index, so GetAllRank must have run first.
    /// </summary>
    public void ContentReset(int typid)
    {
        if (RankObjectList != null)
        {
            for (int i = 0; i < RankObjectList.Count; i++)
            {
                DestroyImmediate(RankObjectList[i]);
            }
            RankObjectList.Clear();
        }
        // ShowRank reads RankRangType, so the same tab shows a different list after the range
        // toggle.
        ShowRank(tabClass[typid]);
    }

    /// <summary>
    /// idol之Rank排行, Rank若相同，以ID比, 0代表相同 1代表第一個升冪, -1代表則第二個升冪
    /// </summary>
    /// <param name="idolx"></param>
    /// <param name="idoly"></param>
    /// <returns></returns>
    private int RankCompare(idolAbilityInfo idolx, idolAbilityInfo idoly , int i)
    {
        // Passes a non-zero value comparison through and breaks ties by id. The callers negate the
        // result, which sorts values descending and, for equal values, puts the larger id first:
        // values 50 (id 2) and 50 (id 7) sort as id 7, then id 2.
        if (i == 0)
        {
            if (idolx.id > idoly.id)
                return 1;
            else
                return -1;
        }
        else
            return i;
    }

    /// <summary>
    /// Rebuilds tabClass from idolData. Five tabs are each filled by two sort-and-rank passes, one
    /// for RankList and one for TotalRankList. Each pass re-sorts idolData descending, writes that
    /// pass's rank and gap fields onto each idol, and copies a row. The same loop body is repeated
    /// ten times with a different field.
    /// </summary>
    private void GetAllRank()
    {
        // Rebuilt from scratch each time, so tab indexes always follow the add order below.
        tabClass.Clear();
        // Holds the next rank for a new distinct value; every pass sets it to 2 at i == 0.
        int RankFriend = 1;
        int j = 0;
        TabClass ComprehensiveRank = new TabClass();
        ComprehensiveRank.RankId = 0;
        ComprehensiveRank.RankName = CommonData.Instance.uiContentTable.FindString(106);
        // The top idol comes first, so the row at index 0 always has rank 1.
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalValue.CompareTo(y.TotalValue)); });
        #region 綜合排行
        for (int i = 0; i < idolData.Count; i++)
        {
            // For example, TotalValue 50, 50, 40 gives ranks 1, 1, 2 (dense ranking), and gaps 0,
            // 0, 10.
            if (i == 0)
            {
                idolData[i].tRank = 1;
                idolData[i].tLose = 0;
                RankFriend = 2;
            }
            else
            {
                // Ties copy the rank of the row above and do not advance RankFriend.
                if (idolData[i - 1].TotalValue == idolData[i].TotalValue)
                {
                    idolData[i].tRank = idolData[i - 1].tRank;
                }
                else
                {
                    idolData[i].tRank = RankFriend;
                    RankFriend++;
                }
                // Walks upward past rows with equal or lower value to find the nearest strictly
                // higher one. If none is found, j ends at 0, so a row tied with the top gets a gap
                // of 0.
                j = i - 1;
                while (idolData[j].TotalValue <= idolData[i].TotalValue)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            // The gap is measured against row j: in 50, 50, 40 the row with 40 stops at j = 1 and
            // gets 50 - 40 = 10.
            idolData[i].tLose = i > 0 ? (idolData[j].TotalValue) - (idolData[i].TotalValue) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].tRank;
            temp.LostNumber = idolData[i].tLose;
            temp.FanceNumber = idolData[i].TotalValue;
            temp.RankChang = idolData[i].RankChangTotalValue;
            ComprehensiveRank.RankList.Add(temp);
        }
        #endregion
        // Second pass of the total tab: the same ranking applied to the summed TotalRank stats,
        // filling TotalRankList.
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalRankTotalValue.CompareTo(y.TotalRankTotalValue)); });
        #region 稱號
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].TotalRanktRank = 1;
                idolData[i].TotalRanktLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].TotalRankTotalValue == idolData[i].TotalRankTotalValue)
                {
                    idolData[i].TotalRanktRank = idolData[i - 1].TotalRanktRank;
                }
                else
                {
                    idolData[i].TotalRanktRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].TotalRankTotalValue <= idolData[i].TotalRankTotalValue)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }

            idolData[i].TotalRanktLose = i > 0 ? (idolData[j].TotalRankTotalValue) - (idolData[i].TotalRankTotalValue) : 0;


            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].TotalRanktRank;
            temp.LostNumber = idolData[i].TotalRanktLose;
            temp.FanceNumber = idolData[i].TotalRankTotalValue;
            temp.RankChang = idolData[i].RankChangTotalRankTotalValue;
            ComprehensiveRank.TotalRankList.Add(temp);
        }
        #endregion
        // Tab 0 (total) is added; the beauty, fashion, vital and action tabs follow, in that
        // order.
        tabClass.Add(ComprehensiveRank);
        TabClass BeautyRank = new TabClass();
        BeautyRank.RankId = 1;
        BeautyRank.RankName = CommonData.Instance.uiContentTable.FindString(102);
        // Beauty tab (index 1) ranks by Beauty and then by TotalRankBeauty.
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Beauty.CompareTo(y.Beauty)); });
        #region 美麗排行
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].bRank = 1;
                idolData[i].bLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].Beauty == idolData[i].Beauty)
                {
                    idolData[i].bRank = idolData[i - 1].bRank;
                }
                else
                {
                    idolData[i].bRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].Beauty <= idolData[i].Beauty)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].bLose = i > 0 ? (idolData[j].Beauty) - (idolData[i].Beauty) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].bRank;
            temp.LostNumber = idolData[i].bLose;
            temp.FanceNumber = idolData[i].Beauty;
            temp.RankChang = idolData[i].RankChangBeauty;
            BeautyRank.RankList.Add(temp);
        }
        #endregion
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalRankBeauty.CompareTo(y.TotalRankBeauty)); });
        #region 稱號
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].TotalRankbRank = 1;
                idolData[i].TotalRankbLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].TotalRankBeauty == idolData[i].TotalRankBeauty)
                {
                    idolData[i].TotalRankbRank = idolData[i - 1].TotalRankbRank;
                }
                else
                {
                    idolData[i].TotalRankbRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].TotalRankBeauty <= idolData[i].TotalRankBeauty)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].TotalRankbLose = i > 0 ? (idolData[j].TotalRankBeauty) - (idolData[i].TotalRankBeauty) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].TotalRankbRank;
            temp.LostNumber = idolData[i].TotalRankbLose;
            temp.FanceNumber = idolData[i].TotalRankBeauty;
            temp.RankChang = idolData[i].RankChangTotalRankBeauty;
            BeautyRank.TotalRankList.Add(temp);
        }
        #endregion
        tabClass.Add(BeautyRank);
        TabClass FashionRank = new TabClass();
        FashionRank.RankId = 2;
        FashionRank.RankName = CommonData.Instance.uiContentTable.FindString(103);
        // Fashion tab (index 2) ranks by Fashion and then by TotalRankFashion.
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Fashion.CompareTo(y.Fashion)); });
        #region 時尚排行
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].fRank = 1;
                idolData[i].fLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].Fashion == idolData[i].Fashion)
                {
                    idolData[i].fRank = idolData[i - 1].fRank;
                }
                else
                {
                    idolData[i].fRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].Fashion <= idolData[i].Fashion)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].fLose = i > 0 ? (idolData[j].Fashion) - (idolData[i].Fashion) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].fRank;
            temp.LostNumber = idolData[i].fLose;
            temp.FanceNumber = idolData[i].Fashion;
            temp.RankChang = idolData[i].RankChangFashion;
            FashionRank.RankList.Add(temp);
        }
        #endregion
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalRankFashion.CompareTo(y.TotalRankFashion)); });
        #region 稱號
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].TotalRankfRank = 1;
                idolData[i].TotalRankfLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].TotalRankFashion == idolData[i].TotalRankFashion)
                {
                    idolData[i].TotalRankfRank = idolData[i - 1].TotalRankfRank;
                }
                else
                {
                    idolData[i].TotalRankfRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].TotalRankFashion <= idolData[i].TotalRankFashion)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].TotalRankfLose = i > 0 ? (idolData[j].TotalRankFashion) - (idolData[i].TotalRankFashion) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].TotalRankfRank;
            temp.LostNumber = idolData[i].TotalRankfLose;
            temp.FanceNumber = idolData[i].TotalRankFashion;
            temp.RankChang = idolData[i].RankChangTotalRankFashion;
            FashionRank.TotalRankList.Add(temp);
        }
        #endregion
        tabClass.Add(FashionRank);
        TabClass BodyRank = new TabClass();
        BodyRank.RankId = 3;
        BodyRank.RankName = CommonData.Instance.uiContentTable.FindString(104);
        // Vital tab (index 3) ranks by Vital and then by TotalRankVital.
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Vital.CompareTo(y.Vital)); });
        #region 體魄排行
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].vRank = 1;
                idolData[i].vLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].Vital == idolData[i].Vital)
                {
                    idolData[i].vRank = idolData[i - 1].vRank;
                }
                else
                {
                    idolData[i].vRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].Vital <= idolData[i].Vital)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].vLose = i > 0 ? (idolData[j].Vital) - (idolData[i].Vital) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].vRank;
            temp.LostNumber = idolData[i].vLose;
            temp.FanceNumber = idolData[i].Vital;
            temp.RankChang = idolData[i].RankChangVital;
            BodyRank.RankList.Add(temp);
        }
        #endregion
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalRankVital.CompareTo(y.TotalRankVital)); });
        #region 稱號
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].TotalRankvRank = 1;
                idolData[i].TotalRankvLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].TotalRankVital == idolData[i].TotalRankVital)
                {
                    idolData[i].TotalRankvRank = idolData[i - 1].TotalRankvRank;
                }
                else
                {
                    idolData[i].TotalRankvRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].TotalRankVital <= idolData[i].TotalRankVital)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].TotalRankvLose = i > 0 ? (idolData[j].TotalRankVital) - (idolData[i].TotalRankVital) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].TotalRankvRank;
            temp.LostNumber = idolData[i].TotalRankvLose;
            temp.FanceNumber = idolData[i].TotalRankVital;
            temp.RankChang = idolData[i].RankChangTotalRankVital;
            BodyRank.TotalRankList.Add(temp);
        }
        #endregion
        tabClass.Add(BodyRank);
        TabClass TecchineRank = new TabClass();
        // This tab sits at index 4 in tabClass; its RankId is 0, the same as the total tab.
        TecchineRank.RankId = 0;
        TecchineRank.RankName = CommonData.Instance.uiContentTable.FindString(105);
        // Action tab ranks by Action and then by TotalRankAction.
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Action.CompareTo(y.Action)); });
        #region 技術排行
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].aRank = 1;
                idolData[i].aLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].Action == idolData[i].Action)
                {
                    idolData[i].aRank = idolData[i - 1].aRank;
                }
                else
                {
                    idolData[i].aRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].Action <= idolData[i].Action)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].aLose = i > 0 ? (idolData[j].Action) - (idolData[i].Action) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].aRank;
            temp.LostNumber = idolData[i].aLose;
            temp.FanceNumber = idolData[i].Action;
            temp.RankChang = idolData[i].RankChangAction;
            TecchineRank.RankList.Add(temp);
        }
        #endregion
        idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalRankAction.CompareTo(y.TotalRankAction)); });
        #region 稱號
        for (int i = 0; i < idolData.Count; i++)
        {
            if (i == 0)
            {
                idolData[i].TotalRankaRank = 1;
                idolData[i].TotalRankaLose = 0;
                RankFriend = 2;
            }
            else
            {
                if (idolData[i - 1].TotalRankAction == idolData[i].TotalRankAction)
                {
                    idolData[i].TotalRankaRank = idolData[i - 1].TotalRankaRank;
                }
                else
                {
                    idolData[i].TotalRankaRank = RankFriend;
                    RankFriend++;
                }
                j = i - 1;
                while (idolData[j].TotalRankAction <= idolData[i].TotalRankAction)
                {
                    j--;
                    if (j < 0)
                    {
                        j = 0;
                        break;
                    }
                }
            }
            idolData[i].TotalRankaLose = i > 0 ? (idolData[j].TotalRankAction) - (idolData[i].TotalRankAction) : 0;
            RankListClass temp = new RankListClass();
            temp.id = idolData[i].id;
            temp.idolName = idolData[i].idolName;
            temp.picName = idolData[i].picName;
            temp.bodyPicName = idolData[i].bodyPicName;
            temp.Rank = idolData[i].TotalRankaRank;
            temp.LostNumber = idolData[i].TotalRankaLose;
            temp.FanceNumber = idolData[i].TotalRankAction;
            temp.RankChang = idolData[i].RankChangTotalRankAction;
            TecchineRank.TotalRankList.Add(temp);
        }
        #endregion
        // An empty idolData still yields five tabs, each with empty lists.
        tabClass.Add(TecchineRank);
    }

    /// <summary>
    /// Maps tab indexes 0 to 4 to the rank-1 title strings 111 and 107 to 110; any other index
    /// gives an empty string.
    /// </summary>
    private string GetKingText(int RankType)
    {
        switch (RankType)
        {
            case 0:
                return CommonData.Instance.uiContentTable.FindString(111);

            case 1:
                return CommonData.Instance.uiContentTable.FindString(107);

            case 2:
                return CommonData.Instance.uiContentTable.FindString(108);

            case 3:
                return CommonData.Instance.uiContentTable.FindString(109);

            case 4:
                return CommonData.Instance.uiContentTable.FindString(110);

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same mapping keyed by tab object name "01" to "05". CreatRankObj passes the marker's parent
    /// name, so the title follows the tab the marker sits under.
    /// </summary>
    private string GetKingText(string RankType)
    {
        switch (RankType)
        {
            case "01":
                return CommonData.Instance.uiContentTable.FindString(111);

            case "02":
                return CommonData.Instance.uiContentTable.FindString(107);

            case "03":
                return CommonData.Instance.uiContentTable.FindString(108);

            case "04":
                return CommonData.Instance.uiContentTable.FindString(109);

            case "05":
                return CommonData.Instance.uiContentTable.FindString(110);

            default:
                return string.Empty;
        }
    }

    private void ShowRank(TabClass Data)
    {
        // Height and Count restart for each rebuild, so row striping and the lower grid's position
        // depend only on this list.
        Height = 0;
        Count = 1;
        // Only 1 picks RankList; 0 and any other value show TotalRankList.
        switch (RankRangType)
        {
            case 0:
            default:
                for (int i = 0; i < Data.RankList.Count; i++)
                {
                    // Ranks are dense, so ties can put more than three rows in the upper grid:
                    // ranks 1, 1, 2, 3 give four upper rows.
                    if (Data.TotalRankList[i].Rank <= 3)
                        CreatRankObj(Data.TotalRankList[i]);
                    else
                        CreatRankOutOf3(Data.TotalRankList[i]);
                }
                break;

            case 1:
                for (int i = 0; i < Data.RankList.Count; i++)
                {
                    if (Data.RankList[i].Rank <= 3)
                        CreatRankObj(Data.RankList[i]);
                    else
                        CreatRankOutOf3(Data.RankList[i]);
                }
                break;
        }
        // Both grids lay out their new children on their next update.
        RankObjectPanel.GetComponent<UIGrid>().repositionNow = true;
        RankObjectOutOf3Panel.GetComponent<UIGrid>().repositionNow = true;
        // The lower grid is moved at once, using Height as summed during row creation.
        SetRankOutOf3Position();
    }

    private void SetRankOutOf3Position()
    {
        // Reads the first and last created rows, so at least one row must exist. For example,
        // three upper rows 100 high give Height 300; with a last row 80 high, Height becomes 300 -
        // 50 + 40 = 290.
        Height -= RankObjectList[0].GetComponent<BoxCollider>().size.y / 2;
        Height += RankObjectList[RankObjectList.Count - 1].GetComponent<BoxCollider>().size.y / 2;
        // The lower grid is placed at y = -Height, keeping its depth.
        RankObjectOutOf3Panel.transform.localPosition = new Vector3(0, -Height, RankObjectOutOf3Panel.transform.localPosition.z);
        // The scroll bar is reset 0.1 s later, after the grids have had time to reposition.
        Invoke("SetScrollBar", 0.1f);
    }

    private void SetScrollBar()
    {
        panel.GetComponent<AbilityRankPagePanel>().ScrollBar.scrollValue = 0;
    }

    /// <summary>
    /// Builds one upper-grid row for ranks 1 to 3. It adds the row's collider height to Height and
    /// starts an icon download.
    /// </summary>
    private void CreatRankObj(RankListClass Data)
    {
        GameObject res = Resources.Load("UI/Prefabs/RankObject") as GameObject;
        res = NGUITools.AddChild(RankObjectPanel, res);
        RankObjectList.Add(res);
        // Only upper rows add to Height, which SetRankOutOf3Position uses to place the lower grid.
        Height += res.GetComponent<BoxCollider>().size.y;
        RankObject RankObj = res.GetComponent<RankObject>();
        // Rows are named by rank, so tied rows share a name.
        res.name = Data.Rank.ToString();
        RankObj.FanceNimber = Data.FanceNumber;
        RankObj.Fance.text = GetMidTypeContent() + ": " + Data.FanceNumber.ToString();
        RankObj.LoseNumber = Data.LostNumber;
        RankObj.IdolId = Data.id;
        RankObj.Click = IdolRankClick;
        // The favour marker reflects whether SelfData lists this idol as a focus idol.
        RankObj.SetOnFavor(GameApp.Instance.SelfData.ContainsFocusIdol(Data.id));
        /// 前3名專屬畫面
        RankObj.Rank.text = Data.Rank == 1 ? "TOP1" : Data.Rank == 2 ? "TOP2" : Data.Rank == 3 ? "TOP3" : string.Empty;
        // Rank 1 keeps the prefab's label colour; ranks 2 and 3 get fixed colours.
        RankObj.Rank.color = Data.Rank == 1 ? RankObj.Rank.color : Data.Rank == 2 ? new Color(176 / 255f, 76 / 255f, 255 / 255f) : Data.Rank == 3 ? new Color(255 / 255f, 17/ 255f, 123 / 255f) : RankObj.RankKing.color;
        // Fills the "<$t>" placeholder of the LoseContent template with the gap, the current stat
        // name and a newline; for example, gap 10 gives "10<stat name>" followed by a newline.
        string CountryLost = Data.LostNumber.ToString() + GetMidTypeContent() + "\n";
        // Rank 1 shows the title of the current tab instead of a gap text.
        RankObj.RankKing.text = Data.Rank == 1 ? GetKingText(Tag.transform.parent.name) : LoseContent(Data.Rank).Replace("<$t>", CountryLost);
        RankObj.RankKing.color = Data.Rank == 1 ? RankObj.RankKing.color : Data.Rank == 2 ? new Color(255 / 255f, 10 / 255f, 102 / 255f) : Data.Rank == 3 ? new Color( 92 / 255f ,108 / 255f ,255 / 255f) : RankObj.RankKing.color;
        // Sprite "F4_p94_01" is used for change code 0, "F4_p94_02" for 1, and "F4_p94_03" for any
        // other value.
        RankObj.SortChange.spriteName = Data.RankChang == 0 ? "F4_p94_01" : Data.RankChang == 1 ? "F4_p94_02" : "F4_p94_03";

        // The picture is registered with DownLoadManager before the agent downloads it into the
        // row's icon; the callbacks below only log.
        DownLoadManager.Instance.addCatchPngDic(Data.picName);
        RankObj.Icon.gameObject.GetComponent<DownloadAgent>().DownloadWithTexture(RankObj.Icon, Data.picName, OnComplete, OnError, WebAsync.DType.Png, "AblityRankPage");
        RankObj.Name.text = Data.idolName;
        // Count is shared with the lower grid, so striping continues across both. Three upper rows
        // use counts 1 to 3 (rows 1 and 3 clear), and the first lower row uses count 4.
        if (Count % 2 == 1)
            RankObj.BackGround.alpha = 0;
        Count++;
    }
    private void OnComplete(string fileName)
    {
        UnityEngine.Debug.Log("Agent OnComplete:" + fileName);
    }
    private void OnError(string msg)
    {
        UnityEngine.Debug.Log("Agent OnError:" + msg);
    }

    /// <summary>
    /// Builds one lower-grid row for ranks above 3, showing the plain rank number and no icon.
    /// </summary>
    private void CreatRankOutOf3(RankListClass Data)
    {
        GameObject Second = Resources.Load("UI/Prefabs/RankObject2") as GameObject;
        Second = NGUITools.AddChild(RankObjectOutOf3Panel, Second);
        RankObjectList.Add(Second);
        RankObject RankObj = Second.GetComponent<RankObject>();
        Second.name = Data.Rank.ToString();
        RankObj.IdolId = Data.id;
        RankObj.Rank.text = Data.Rank.ToString();
        RankObj.FanceNimber = Data.FanceNumber;
        RankObj.Fance.text = GetMidTypeContent() + ": " + Data.FanceNumber.ToString();
        RankObj.LoseNumber = Data.LostNumber;
        string CountryLost = Data.LostNumber.ToString() + GetMidTypeContent() + "\n";
        // Same gap text as the upper rows, built from the LoseContent template of this rank.
        RankObj.RankKing.text = Data.Rank == 1 ? string.Empty : LoseContent(Data.Rank).Replace("<$t>", CountryLost);
        RankObj.Click = IdolRankClick;
        RankObj.SetOnFavor(GameApp.Instance.SelfData.ContainsFocusIdol(Data.id));
        RankObj.SortChange.spriteName = Data.RankChang == 0 ? "F4_p94_01" : Data.RankChang == 1 ? "F4_p94_02" : "F4_p94_03";
        // No download is started for lower rows; the icon is simply disabled.
        RankObj.Icon.enabled = false;
        RankObj.Name.text = Data.idolName;
        if (Count % 2 == 1)
            RankObj.BackGround.alpha = 0;
        Count++;
    }

    /// <summary>
    /// Maps midType 0 to 4 to stat-name strings 116 and 112 to 115, matching the tab order in
    /// tabClass; any other value gives an empty string.
    /// </summary>
    private string GetMidTypeContent()
    {
        return midType == 0 ? CommonData.Instance.uiContentTable.FindString(116) : midType == 1 ? CommonData.Instance.uiContentTable.FindString(112) : midType == 2 ? CommonData.Instance.uiContentTable.FindString(113) : midType == 3 ? CommonData.Instance.uiContentTable.FindString(114) : midType == 4 ? CommonData.Instance.uiContentTable.FindString(115) : string.Empty;
    }

    /// <summary>
    /// Hands the clicked idol to the gift page. If the gift panel does not exist, this page's
    /// contents are torn down and GiveGiftPage is pushed. Otherwise this page is popped and the
    /// back button is pointed at the gift page's OnRankBtnClick.
    /// </summary>
    public void IdolRankClick(int Idolid)
    {
        // The selection is stored on the manager before any page change, so the gift page can read
        // it.
        manager.m_ActivityInfo.SelectIdolID = Idolid;

        if (!manager.IsGiveGiftPanelCreate)
        {
            FakeHiding();
            manager.mainPage.HeadingUpdateBtnEnable(false);

            GiveGiftPage GG = manager.PushPage("GiveGiftPage") as GiveGiftPage;
        }
        else
        {
            manager.PopPage();
            // Both back paths, the name-based one and the heading delegate, are rebound to the
            // page that is now on top.
            manager.SetBackFunction(manager.GetTopPage().gameObject, "OnRankBtnClick");
            manager.mainPage.OnBackBtnClick = manager.GetTopPage().GetComponent<GiveGiftPage>().OnRankBtnClick;
        }
    }

    /// <summary>
    /// Opens the gift page for the first entry of SelfData.GetIdolTalk. For new players the click
    /// is ignored while the tutorial lock is set, for example during RunRankTeach's delay.
    /// </summary>
    public void IdolRankClickWithTeach()
    {
        if(GameApp.Instance.SelfData.IsNewPlayer)
        {
            if (!TeachScript.teachScript.lockAction)
                IdolRankClick(GameApp.Instance.SelfData.GetIdolTalk[0].GetId);
        }
        else
            IdolRankClick(GameApp.Instance.SelfData.GetIdolTalk[0].GetId);
    }

    /// <summary>
    /// Wired to the panel's TeachClick, so a tutorial prompt opens the gift page for the idol
    /// chosen by TeachScript.
    /// </summary>
    private void TeachingIdolRankClick()
    {
        IdolRankClick(TeachScript.teachScript.IdolId);
    }

    public void PopPage()
    {
        manager.mainPage.HeadingUpdateBtnEnable(false);
        // SetupUI always sets this flag to true, so from this page the back button returns to the
        // menu.
        if (IsPopToNewMainPage)
        {
            manager.BackToMenuPageFunc();
        }
        else
        {
            // When returning to the gift page, PopIdolid is restored as the selected idol, and
            // both back paths are pointed at the gift page's BackBtnClick.
            manager.m_ActivityInfo.SelectIdolID = PopIdolid;
            manager.PopPage();

            manager.mainPage.OnBackBtnClick = manager.GetTopPage().GetComponent<GiveGiftPage>().BackBtnClick;
            manager.SetBackFunction(manager.GetTopPage().gameObject, "BackBtnClick");
        }
    }

    /// <summary>
    /// Sorts idolData by one tab's value: 0 total, 1 beauty, 2 fashion, 3 vital, 4 action. It uses
    /// the same descending, id-tiebreak order as GetAllRank; any other Type leaves the order
    /// unchanged.
    /// </summary>
    private void SortForType(int Type)
    {
        if (Type == 0)
        {
            idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.TotalValue.CompareTo(y.TotalValue)); });
        }
        if (Type == 1)
        {
            idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Beauty.CompareTo(y.Beauty)); });
        }
        if (Type == 2)
        {
            idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Fashion.CompareTo(y.Fashion)); });
        }
        if (Type == 3)
        {
            idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Vital.CompareTo(y.Vital)); });
        }
        if (Type == 4)
        {
            idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) { return -RankCompare(x, y, x.Action.CompareTo(y.Action)); });
        }
    }

    /// <summary>
    /// Returns the gap template for ranks 2, 3 and 4, or a shared one for any other rank. Callers
    /// fill its "&lt;$t&gt;" placeholder.
    /// </summary>
    private string LoseContent(int Rank)
    {
        if (Rank == 2)
            return CommonData.Instance.uiContentTable.FindString(153);
        if (Rank == 3)
            return CommonData.Instance.uiContentTable.FindString(154);
        if (Rank == 4)
            return CommonData.Instance.uiContentTable.FindString(155);
        return CommonData.Instance.uiContentTable.FindString(156);
    }


    /// <summary>
    /// Shows a message box over the panel and routes the back key to the box's OnCancel.
    /// </summary>
    private void ShowTip()
    {
        CUIMessageBox MB = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(158), CommonData.Instance.offlineContentTable.FindString(4), this.gameObject, string.Empty, true, CommonData.Instance.uiContentTable.FindString(157), true);
        manager.SetBackFunction(MB.gameObject, "OnCancel");
    }

    /// <summary>
    /// Called by the PopPageEventHandler added in SetupUI. It plays a click, then runs whatever
    /// back handler the heading currently holds, if any.
    /// </summary>
    private void OnBackCompleted()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        if (manager.mainPage.OnBackBtnClick != null)
            manager.mainPage.OnBackBtnClick();
    }

    /// <summary>
    /// Returns the id of the gather activity running at server time, or -1 when none is.
    /// </summary>
    public int GetNowGaterInfo()
    {
        // Returns the first match in the table's enumeration order, so overlapping activities
        // yield only one id.
        foreach (KeyValuePair<int, Game.GatherActivityInfo> temp in CommonData.Instance.GatherActivityTable.Data)
        {
            System.DateTime NowTime;
            // Server time is turned into a DateTime through its string form before comparing.
            System.DateTimeOffset ndt = ServerTime.Now;
            NowTime = GLib.GUtTime.StringToDateTime(ndt.ToString());

            // Both bounds are exclusive. For an activity running 10:00 to 12:00, 11:00 matches,
            // but exactly 10:00 or 12:00 does not.
            if (NowTime > temp.Value.m_StartTime && NowTime < temp.Value.m_EndTime)
                return temp.Value.m_ID;
        }
        // The requests in LoadData and the newbie loaders pass this -1 on unchanged when no
        // activity matches.
        return -1;//Error//
    }
}
