/*
 * Shows a ranked list of idols for the current gather activity, plus an optional raffle view. Show
 * sends a competitor-ability request for the active activity. GetIdolRank turns that reply into a
 * rank per idol id and only then asks for support info. OnGetIdolSupInfo and AddBtn build one
 * InvestmentBtn per idol from that reply, reading the ranks stored earlier. That order matters,
 * because AddBtn looks up every idol in the rank dictionary. A button click stores the chosen
 * idol, clears this page's contents and pushes GiveGiftPage.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;
using System;
/// <summary>
/// 偶像组合投资btn
/// </summary>
public class InvestmentBtn : MonoBehaviour
{
    public delegate void GiveGiftPageBtnClick(int idolID);
    public int idolID = -1;
    public UITexture IdolIcon;
    public UILabel IdolNameLabel;
    public UILabel RankLabel;
    public UILabel FansInfo;
    public UILabel GiftValue;
    public UILabel GoldValue;
    public GiveGiftPageBtnClick OnGiveGiftPageBtnClick;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Plays the click sound and reports idolID only when a handler is attached; idolID stays -1
    /// until AddBtn assigns it.
    /// </summary>
    void BtnClick()
    {
        if (OnGiveGiftPageBtnClick != null)
        {
            GameAudioManager.PlaySound("Sound/SE/Click03");
            OnGiveGiftPageBtnClick(idolID);
        }
    }
}
public class InvestmentPage : UIPageManager.UIPage
{
    /// <summary>
    /// One idol's id and its weekly score, the sum of its four ability values.
    /// </summary>
    class idolData
    {
        public int id = -1;
        public int weekRankValue=0;
    }
    InvestmentPagePanel IPPanel;
    List<idolData> iodlWeekTotalRank;
    Dictionary<int, int> iodlWeekTotalRankDic;
   RaffleView raffleView;
    UIPageManager.UIPage uiPage;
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
        get
        {
            return "InvestmentPage";
        }
    }

    /// <summary>
    /// Unlike the promo page, an existing panel is destroyed and rebuilt on every Show. The
    /// listener is set before the request is sent, and a failed connection pops this page.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        manager.ShowWaitingBox();
        if (panel != null)
        {
            GameObject.DestroyImmediate(panel);
        }
        uiPage = p;
        SetupUI(uiPage.PagePanel.gameObject);
        GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = new MsgListener.Callback(GetIdolRank);
        GameApp.Instance.MsgHandler.GetCompetitorAbility(GetNowGaterInfo());
         manager.OnDealWithFailConnect = new UIPageManager.DealWithFailConnect(BackBtnClick);
    }

    /// <summary>
    /// On a nonzero error code nothing is built and no support request is sent. Example: idols with
    /// ids 3 and 5, both scoring 40, and id 7 scoring 55 sort to 7, 5, 3, giving ranks 7→1, 5→2,
    /// 3→3.
    /// </summary>
    void GetIdolRank(WebMsg msg)
    {
        if (msg.ErrorCode == 0)
        {
            GetCompetitorAbility IdolRankMsg = (GetCompetitorAbility)msg;
            iodlWeekTotalRank = new List<idolData>();
            iodlWeekTotalRankDic = new Dictionary<int, int>();
            foreach(GetCompetitorAbility.CompetitorAbilityInfo inf in IdolRankMsg.m_CompetitorInfo)
            {
                idolData data = new idolData();
                data.id = inf.ID;
                data.weekRankValue = inf.Beauty + inf.Fashion + inf.Action + inf.Vital;
                iodlWeekTotalRank.Add(data);
            }
                // Negating the comparison sorts by score from high to low. On a tie, RankCompare
                // returns 1 when x's id is larger, and the negation puts the higher id first.
                iodlWeekTotalRank.Sort((x, y) => 
                {
                    return   -RankCompare(x,y,x.weekRankValue.CompareTo(y.weekRankValue));
                });
                // Ranks are 1-based positions in the sorted list; Dictionary.Add throws if the
                // same id appears twice.
                for (int i = 0; i < iodlWeekTotalRank.Count; i++)
                {
                    iodlWeekTotalRankDic.Add(iodlWeekTotalRank[i].id, i + 1);
                }
                GameApp.Instance.MsgHandler.Listener.OnGetIdolSupportInfo = new MsgListener.Callback(OnGetIdolSupInfo);
                GameApp.Instance.MsgHandler.GetIdolSupportInfo();
           
            
        }
    }

    /// <summary>
    /// Returns the id of the first table entry whose window strictly contains the current server
    /// time, or -1 if none does. An activity is not matched at exactly its start or end time.
    /// </summary>
    int GetNowGaterInfo()
    {
        foreach (KeyValuePair<int, GatherActivityInfo> GatherActivityInfoPair in CommonData.Instance.GatherActivityTable.Data)
        {
            DateTime now = GLib.GUtTime.StringToDateTime(ServerTime.Now.ToString());
            if (now > GatherActivityInfoPair.Value.m_StartTime && now < GatherActivityInfoPair.Value.m_EndTime)
            {
                return GatherActivityInfoPair.Value.m_ID;
            }
        }
        return -1;
    }
    void OnGetIdolSupInfo(WebMsg msg)
    {
        GetIdolSupportInfo invesmentInfo = (GetIdolSupportInfo)msg;
       
        AddBtn(invesmentInfo);
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    public override GameObject PageContents
    {
        get
        {
            return this.PagePanel.gameObject.GetComponent<InvestmentPagePanel>().Contents;
        }
    }

    void CleanUp()
    {
        panel = null;
    }

    void FakeHiding()
    {
        GameObject.DestroyImmediate(IPPanel.Contents);
        CleanPart();
    }
    void CleanPart()
    {
        
    }
    /// <summary>
    /// The prefab path comes from Name, giving "UI/Prefabs/InvestmentPagePanel".
    /// </summary>
    void SetupUI(GameObject parent)
    {

        GameObject go = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, go);
        panel.name = ("InvestmentPagePanel");
        IPPanel = panel.GetComponent<InvestmentPagePanel>();
        if (manager != null)
        {
            manager.mainPage.SetHeading(MainPage.HeadingType.Info, 193);
            manager.mainPage.SetMainMenuEnble(false);
            manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(BackBtnClick);
            manager.mainPage.OnInfoBtnClick = new MainPage.HeadingBtnClick(AddRaffleView);
            manager.SetBackFunction(this.gameObject, "BackBtnClick");
        }
        // On iPhone or Android the raffle entry is hidden unless the player's flags include that
        // platform's roulette flag. On other platforms only the URL check below applies.
        if (
            (Application.platform == RuntimePlatform.IPhonePlayer && !(GameApp.Instance.SelfData.Flags.Contains("IOSRoulette"))) ||
            (Application.platform == RuntimePlatform.Android && !(GameApp.Instance.SelfData.Flags.Contains("AndroidRoulette")))
           )
        {
            IPPanel.RaffleObj.SetActive(false);
            manager.mainPage.HeadingInfoBtnEnable(false);
        }
        // An empty SupprotGift URL hides the raffle entry on every platform; AddRaffleView reads
        // the same setting again.
        JSONObject obj = CommonData.Instance.GameSettings.Get("SupprotGift");
        string url = obj.GetField("SupprotGift").str;
        if (url == string.Empty)
        {
            IPPanel.RaffleObj.SetActive(false);
            manager.mainPage.HeadingInfoBtnEnable(false);
        }
        IPPanel.OnShowRoulettePage = new InvestmentPagePanel.ShowRoulettePage(manager.mainPage.ShowRoulettePage);
        PagePanel.GetComponent<InvestmentPagePanel>().m_Animation.Play("move_center_R_in");
    }

    /// <summary>
    /// The multiplier is 1 for zero or fewer gathers, 1 + count × 0.1 up to 990, and 100 above
    /// that. For example, 15 gathers give 2.5 and 990 gives exactly 100, so the cap meets the
    /// formula.
    /// </summary>
    void AddBtn(GetIdolSupportInfo msg)
    {
        if (msg.ErrorCode == 0)
        {
            IPPanel.SetNumValue(GameApp.Instance.SelfData.GatherCount > 990 ? 100 : (GameApp.Instance.SelfData.GatherCount > 0 ? (float)(1 + (GameApp.Instance.SelfData.GatherCount * 0.1)) : 1));
            GameObject investBtn = Resources.Load("UI/Prefabs/InvestmentBtn") as GameObject;
            foreach (GetIdolSupportInfo.IdolSupportInfo data in msg.m_IdolSupportInfoList)
            {
                GameObject btn = NGUITools.AddChild(IPPanel.DragPanel, investBtn);
                // The head picture and name come from the boys table keyed by the idol id, so an
                // id missing from that table throws.
                DownloadAgent.Instance.DownloadWithTexture(btn.GetComponent<InvestmentBtn>().IdolIcon, CommonData.Instance.boysDataTable.Data[data.IdolID].m_HeadPic, null, null, WebAsync.DType.Png, "InvestPage");
                btn.GetComponent<InvestmentBtn>().IdolNameLabel.text = CommonData.Instance.boysDataTable.Data[data.IdolID].m_Name;
                // Every listed idol must also appear in the rank reply; an id missing from
                // iodlWeekTotalRankDic throws KeyNotFoundException.
                string rankLabel = CommonData.Instance.uiContentTable.FindString(118).Replace("<$t>", iodlWeekTotalRankDic[data.IdolID].ToString());
                btn.GetComponent<InvestmentBtn>().idolID = data.IdolID;
                string fansInfoLable = CommonData.Instance.uiContentTable.FindString(197);
                fansInfoLable = fansInfoLable.Replace("<$t>", CommonData.Instance.FansTitleTable.GetFansTitle(data.SupportValue));
                // A support rank of 0 is shown as 50000.
                if (data.SupportRank != 0)
                {
                    fansInfoLable = fansInfoLable + "\n" + CommonData.Instance.uiContentTable.FindString(198) + data.SupportRank;
                }
                else
                {
                    fansInfoLable = fansInfoLable + "\n" + CommonData.Instance.uiContentTable.FindString(198) + 50000;
                }
                fansInfoLable = fansInfoLable + "\n" + CommonData.Instance.uiContentTable.FindString(199) + data.SupportValue;
                btn.GetComponent<InvestmentBtn>().FansInfo.text = fansInfoLable;
                btn.GetComponent<InvestmentBtn>().GiftValue.text = CommonData.Instance.uiContentTable.FindString(202) + data.TotalGiftSent;
                // The displayed gold is the reported TotalGoldSpent multiplied by 20.
                btn.GetComponent<InvestmentBtn>().GoldValue.text = CommonData.Instance.uiContentTable.FindString(201) + (data.TotalGoldSpent * 20);
                btn.GetComponent<InvestmentBtn>().OnGiveGiftPageBtnClick = new InvestmentBtn.GiveGiftPageBtnClick(ShowGiveGiftPage);
                btn.GetComponent<InvestmentBtn>().RankLabel.text = rankLabel;

            }
            // With fewer than three entries, dragging is turned off and the scrollbar is
            // destroyed, since the grid shows the whole list without scrolling.
            IPPanel.DragPanel.GetComponent<UIGrid>().Reposition();
            if (msg.m_IdolSupportInfoList.Count < 3)
            {
                IPPanel.DragPanel.GetComponent<UIDraggablePanel>().enabled = false;
                GameObject.DestroyImmediate(IPPanel.DragPanel.GetComponent<UIDraggablePanel>().verticalScrollBar);
            }
        manager.CloseWaitingBox();
        }
    }
    /// <summary>
    /// Runs from the heading's info button. It opens the SupprotGift URL in a RaffleView under
    /// GUI2Panel at z = -650 with its raffle button hidden, and sends the back key to that view.
    /// </summary>
    void AddRaffleView()
    {
        JSONObject obj = CommonData.Instance.GameSettings.Get("SupprotGift");
        string url = obj.GetField("SupprotGift").str;
        if (url != string.Empty)
        {
            GameAudioManager.PlaySound("Sound/SE/Click07");
            GameObject raffleViewObj = Resources.Load("UI/Prefabs/RaffleView") as GameObject;
            raffleView = NGUITools.AddChild(manager.GUI2Panel, raffleViewObj).GetComponent<RaffleView>();
            raffleView.RaffleBtn.SetActive(false);
            raffleView.gameObject.transform.localPosition = new Vector3(0,0,-650);
            raffleView.OpenWebView(url);
            manager.SetBackFunction(raffleView.gameObject, "OnBackClick");
        }
    }
    /// <summary>
    /// FakeHiding destroys only this page's Contents, so the panel stays under GiveGiftPage while
    /// both back routes point to that page.
    /// </summary>
    void ShowGiveGiftPage(int idolID)
    {
        manager.m_ActivityInfo.SelectIdolID = idolID;
        FakeHiding();
        GiveGiftPage ggPage = manager.PushPage("GiveGiftPage") as GiveGiftPage;
        manager.SetBackFunction(ggPage.gameObject, "BackBtnClick");
        manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(ggPage.BackBtnClick);
    }
    /// <summary>
    /// i is the result of comparing the two scores. A nonzero value is returned unchanged. On a tie
    /// the larger id counts as greater, and equal ids also give -1.
    /// </summary>
    int RankCompare(idolData idolx,idolData idoly,int i)
    {
        if (i == 0)
        {
            if (idolx.id > idoly.id)
            {
                return 1;
            }
            else {
                return -1;
            }
        }
        else
        { 
        return i;
        }

    }
    void BackBtnClick()
    {
            manager.PopPage(); 
    }
}
public class InvestmentPagePanel : MonoBehaviour
{
    public delegate void ShowRoulettePage();

    public Animation m_Animation;
    /// <summary>
    /// 内容面板
    /// </summary>
    public GameObject Contents;
    /// <summary>
    /// 偶像列表拖拽面板
    /// </summary>
    public GameObject DragPanel;
    /// <summary>
    /// 抽奖按钮
    /// </summary>
    public GameObject RaffleObj;
    /// <summary>
    ///  转盘页面回调
    /// </summary>
    public ShowRoulettePage OnShowRoulettePage;

    public UILabel[] NumValue;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Checks the platform flag again at click time, so on platforms other than iPhone and Android
    /// the roulette page is never opened from here.
    /// </summary>
    void OnHeadingBarClick()
    {
        if (OnShowRoulettePage != null)
        {
            if ((Application.platform == RuntimePlatform.IPhonePlayer && (Game.GameApp.Instance.SelfData.Flags.Contains("IOSRoulette")))
                || (Application.platform == RuntimePlatform.Android) && (Game.GameApp.Instance.SelfData.Flags.Contains("AndroidRoulette")))
            {
                GameAudioManager.PlaySound("Sound/SE/Click03");
                OnShowRoulettePage();
            }
            
        }
    }

    /// <summary>
    /// Scales num by 10, drops the fraction and splits the result into four digits. Leading zeros
    /// are blanked until the first nonzero digit. For example, 2.5 gives 25, shown as "", "", "2",
    /// "5", and 100 gives "1", "0", "0", "0". A value of 0 blanks all four labels.
    /// </summary>
    public void SetNumValue(float num)
    {
        float f =num * 10;
        int val = (int)f;
        NumValue[0].text = (val/1000).ToString();
        NumValue[1].text = (val % 1000/100).ToString();
        NumValue[2].text =(val % 100/10).ToString();
        NumValue[3].text =(val % 10).ToString();
        for (int i = 0; i < 4; i++)
        {
            NumValue[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < 4; i++)
        {
            if (NumValue[i].text == "0")
            {
                NumValue[i].text = string.Empty;
            }
            else
            {
                break;
            }
        }
    }
}
