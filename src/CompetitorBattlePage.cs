/*
 * Page that shows the head-to-head pairs of a versus activity. Show builds the panel and wires its
 * callbacks. PanelInit takes the server's support data and builds the idol records, an opponent
 * map and the ordered list of pairs. ResetSetCompetitorInfo shows one pair at a time: it downloads
 * both pictures, sets the names, support bars, win icons and page dots, and pages through the
 * pairs with wraparound. Clicking an idol opens ButtonSupportPage for that pair. Update refreshes
 * the remaining-time label once a second, and Hide unloads the pictures and clears all
 * collections.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CompetitorBattlePage : UIPageManager.UIPage
{
	private GameObject panel;
	private RaffleView raffleView;
	private UIPageManager manager;
	private CompetitorBattlePagePanel CBPPanel;
	private ButtonSupportPage BSPage;
	private GameObject shareView;

	public DateTime StartTime;
	public DateTime EndTime;
	public List<idolData> mIdolData;
	/// <summary>
	/// Looks up an idol's record by its id; filled by PanelInit.
	/// </summary>
	private Dictionary<int ,idolData> mIdolDataMap;
	private float controlTime;
	/// <summary>
	/// Maps each paired idol id to its opponent in both directions.
	/// </summary>
	private Dictionary<int ,int> mIdolVSid;
	/// <summary>
	/// Left-hand idol id of each pair, in table order; VSIdx is the index of the pair on screen.
	/// </summary>
	private List<int> VSList;
	private int VSIdx;

	public delegate void SetMenuEnable(bool b);
	public SetMenuEnable OnSetMenuEnable;
	public AnimationClip[] CompetitorBattlePageAni;
	public AnimationClip[] VSAnimation;

	void Update()
	{
		controlTime += Time.deltaTime;
		
		// Refreshes the countdown label at most once per second of accumulated frame time.
		if (controlTime >= 1)
		{
			ShowLeavingTime();
			controlTime = 0;
		}
	}
	
	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}
	
	public override UIPanel PagePanel
	{
		get { return panel.GetComponent<UIPanel>(); }
	}
	
	public override GameObject PageContents
	{
		get { return panel.GetComponent<CompetitorBattlePagePanel>().Contents; }
	}
	
	public override string Name
	{
		get { return "CompetitorBattlePage"; }
	}
	
	public override void Show(UIPageManager.UIPage p)
	{
		// Destroys any previous panel so that only one copy is ever parented.
		if (panel != null)
			DestroyImmediate(panel);
		
		SetupUI(p.PagePanel.gameObject);
	}

	public void AddAnnouncement()
	{
		string content = CommonData.Instance.uiContentTable.FindString(522);
		string title = CommonData.Instance.uiContentTable.FindString(515);
		string btn = CommonData.Instance.uiContentTable.FindString(521);
		
		content = content.Replace ("<br>", "\n");
		CDaemon<CUIManager>.Instance.UIMessage(panel.transform, content, title, gameObject, string.Empty, true, btn, true);
	}

	/// <summary>
	/// Builds the panel under parent and hooks the main page's back and info buttons. If PanelInit
	/// has already stored data, it also draws the first pair here.
	/// </summary>
	private void SetupUI(GameObject parent)
	{
		if (manager.mainPage != null) 
		{
			int titleContent = CommonData.Instance.VersusActivityTable.Data[manager.m_ActivityInfo.VoteID].m_TitleID;
			manager.mainPage.SetHeading(MainPage.HeadingType.Info, titleContent);
			manager.mainPage.OnBackBtnClick = BackBtnClick;
			manager.SetBackFunction(gameObject, "BackBtnClick");
			
			manager.mainPage.OnInfoBtnClick = ShowTipInfoBox;

			manager.mainPage.SetMainMenuEnble(true);
		}

		GameObject obj = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;	
		panel = NGUITools.AddChild(parent, obj);
		panel.name = Name + "Panel";
		CBPPanel = panel.GetComponent<CompetitorBattlePagePanel>();

		SetAnimation(VSAnimation[0],"CBPPanel_VS_in");
		SetAnimation(VSAnimation[1],"CBPPanel_VS_out");
		
		CBPPanel.OnResetInfo = ResetSetCompetitorInfo;
		CBPPanel.OnIdolPicClick = ShowButtonSupportPage;
		CBPPanel.OnPlayVSAni = PlayVSAni;
		PlayVSAni(true);
		CBPPanel.SetIdolInfo();

		// mIdolData is non-null only after PanelInit; CleanUp sets it back to null on Hide.
		if (mIdolData != null)
		{
			AddPagePoint();
			ResetSetCompetitorInfo(0);
		}
		TeachScript.teachScript.ShowCompetitorBattlePageTeaching(manager);

		PagePanel.GetComponent<CompetitorBattlePagePanel>().m_Animation.Play("move_center_R_in");
	}
	
	/// <summary>
	/// For each idol, unloads its picture asset and drops it from PngDic, then empties all lookups;
	/// CleanUp nulls mIdolData so the next SetupUI waits for fresh data.
	/// </summary>
	public override void Hide()
	{
		DestroyImmediate(panel);		
		if(mIdolData != null)
		{
			for(int i=0 ; i<mIdolData.Count ; i++)
			{				
				AssetModel.Instance.UnloadAsset(new string[]{mIdolData[i].picName});							
				DownLoadManager.Instance.PngDic.Remove(mIdolData[i].picName);				
			}
			
			mIdolData.Clear();

		}

		if(mIdolVSid != null)
		{
			mIdolVSid.Clear();
		}
		if(VSList != null)
		{
			VSList.Clear();
		}

		if(mIdolDataMap != null)
		{
			mIdolDataMap.Clear();
		}
		

		CleanUp();
	}
	
	private void CleanUp()
	{
		panel = null;
		if (mIdolData != null)
		{
			mIdolData = null;
		}
	}
	
	private void FakeHiding()
	{
		// Destroys only the panel's contents, which makes the picture callbacks stop retrying
		// through their Contents check.
		DestroyImmediate(CBPPanel.Contents);
		CleanPart();
	}
	
	private void CleanPart()
	{
	}

	private void SetBackFuncDel()
	{
		manager.SetBackFunction(raffleView.gameObject, "OnBackClick");
	}

	/// <summary>
	/// Needs CBPPanel from SetupUI and the activity's VoteID on the manager. The server entries are
	/// matched by index with the table's idol list, and entries whose table id is 0 are skipped.
	/// </summary>
	public void PanelInit(WebMsg msg)
	{
		if (msg.ErrorCode == Game.EnumErrorCode.ERROR_SUCCESS)
		{
			Game.GetCompetitorSup getCompetitorSup = (Game.GetCompetitorSup)msg;
			int VSid = getCompetitorSup.m_ActivityId;
			
			VSIdx = 0;
			mIdolData = new List<idolData>();
			mIdolVSid = new Dictionary<int, int>();
			VSList = new List<int>();
			mIdolDataMap = new Dictionary<int, idolData>();
			// Must run before AddPagePoint, which creates one dot per entry in VSList.
			BuildOpponentIDMap();
			for (int i = 0; i < getCompetitorSup.m_CompetitorInfo.Count; i++)
			{
				idolData data = new idolData();
				if (CommonData.Instance.VersusActivityTable.Data[VSid].m_IdolList[i] == 0)
					continue;
				
				data.id = CommonData.Instance.VersusActivityTable.Data[VSid].m_IdolList[i];
				// Uses the first comma-separated name from Get_Pic04, with "_ss" appended.
				data.picName = CommonData.Instance.boysDataTable.Get_Pic04(data.id).Split(',')[0] + "_ss";
				data.picName2 = CommonData.Instance.boysDataTable.Get_BodyPic(data.id);
				data.name = CommonData.Instance.boysDataTable.Get_Name(data.id);
				data.supportValue = getCompetitorSup.m_CompetitorInfo[i].Support;
				data.btnClickCount = getCompetitorSup.m_CompetitorInfo[i].SupportCost;
				// The bar maximum is raised to 1.25 times any larger value; for example, a support
				// of 800 sets it to 1000.
				if(CBPPanel.maxSupValue < data.supportValue )
					CBPPanel.maxSupValue = (int)((float)data.supportValue*1.25f) ;
				
				mIdolData.Add(data);
				mIdolDataMap.Add(data.id,data);
			}
			AddPagePoint();
			ResetSetCompetitorInfo(0);
		
			manager.CloseWaitingBox();
		}
		
	}

	private void PlayVSAni(bool enable)
	{
		if(enable)
			PlayAnimations("CBPPanel_VS_in");
		else
			PlayAnimations("CBPPanel_VS_out");
	}

	private void ShowTipInfoBox()
	{
		int contentID = CommonData.Instance.VersusActivityTable.Data[manager.m_ActivityInfo.VoteID].m_TipID;
		CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(contentID), null, string.Empty);
	}

	/// <summary>
	/// Adds one page dot per pair, then moves the grid left by half its span to centre it; for
	/// example, 3 pairs with a cellWidth of 40 shift it by 40.
	/// </summary>
	private void AddPagePoint()
	{
		CBPPanel.PagePoint = new List<UISprite>();

		GameObject GoExp = Resources.Load("UI/Prefabs/PagePoint") as GameObject;
		for(int i = 0; i < VSList.Count; i ++)
		{
			GameObject Exp = NGUITools.AddChild(CBPPanel.TipPointObj, GoExp);
			Exp.transform.localScale = new Vector3(30f,30f,1f);
			CBPPanel.PagePoint.Add(Exp.GetComponent<UISprite>());
		}
		Vector3 pos = CBPPanel.TipPointObj.transform.localPosition;
		pos.x = pos.x - (CBPPanel.TipPointObj.GetComponent<UIGrid>().cellWidth * (VSList.Count-1) )/ 2;
		CBPPanel.TipPointObj.transform.localPosition = pos;
	}

	/// <summary>
	/// Reads the idol list in pairs at even indices and skips pairs whose left id is 0. For
	/// example, {3,7,0,0,5,9} gives 3↔7 and 5↔9, with VSList {3,5}. An id used twice makes
	/// Dictionary.Add throw.
	/// </summary>
	private void BuildOpponentIDMap()
	{
		Game.VersusActivityInfo currentVSInfo = CommonData.Instance.VersusActivityTable.Data[manager.m_ActivityInfo.VoteID];
		for(int i=0 ;i<currentVSInfo.m_IdolList.Length;i++)
		{
			if(i%2 == 0)
			{
				if (currentVSInfo.m_IdolList[i] == 0)
					continue;
				int idolL = currentVSInfo.m_IdolList[i];
				int idolR = currentVSInfo.m_IdolList[i+1];
				mIdolVSid.Add(idolL,idolR);
				mIdolVSid.Add(currentVSInfo.m_IdolList[i+1],currentVSInfo.m_IdolList[i]);
				VSList.Add(idolL);
			}
		
		}
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for an id with no pair or no record.
	/// </summary>
	private idolData FindOpponentData(int playerID)
	{
		int opponenetID = mIdolVSid[playerID];
		return mIdolDataMap[opponenetID];
	}

	/// <summary>
	/// A negative turnTo moves forward and a positive one moves back, both wrapping at the ends; 0
	/// only redraws. With 3 pairs, VSIdx 2 and turnTo -1 give 0.
	/// </summary>
	public void ResetSetCompetitorInfo(int turnTo)
	{
		if(turnTo<0)
		{
			//left
			GameAudioManager.PlaySound("Sound/SE/Score04");
			if(VSIdx < VSList.Count-1)
			{
				VSIdx ++;
			}
			else
			{
				VSIdx = 0;
			}
		}else if(turnTo>0)
		{
			//right
			GameAudioManager.PlaySound("Sound/SE/Score04");
			if(VSIdx > 0)
			{
				VSIdx --;
			}
			else
			{
				VSIdx = VSList.Count-1;
			}
		}
		//左側資料-------------------------
		CBPPanel.LIdolInfo.IdolID = VSList[VSIdx];
		// The default texture is shown until the download finishes; SetPIdolPic then checks the
		// result.
		CBPPanel.LIdolInfo.m_IdolPic.mainTexture = CBPPanel.DefultPic;
		DownloadAgent.Instance.DownloadWithTexture(CBPPanel.LIdolInfo.m_IdolPic, mIdolDataMap[VSList[VSIdx]].picName, SetPIdolPic, null, WebAsync.DType.Png, "CompetitorBattlePage");
		CBPPanel.LIdolInfo.m_IdolName.text = mIdolDataMap[VSList[VSIdx]].name;
		CBPPanel.LIdolInfo.m_SupportValue.text = mIdolDataMap[VSList[VSIdx]].supportValue.ToString();
		CBPPanel.SetBarLength(mIdolDataMap[VSList[VSIdx]].supportValue, CBPPanel.LIdolInfo.m_BarClip);

		//右側資料-------------------------
		CBPPanel.RIdolInfo.IdolID = FindOpponentData(VSList[VSIdx]).id;
		CBPPanel.RIdolInfo.m_IdolPic.mainTexture = CBPPanel.DefultPic;
		DownloadAgent.Instance.DownloadWithTexture(CBPPanel.RIdolInfo.m_IdolPic, FindOpponentData(VSList[VSIdx]).picName, SetOIdolPic, null, WebAsync.DType.Png, "CompetitorBattlePage");
		CBPPanel.RIdolInfo.m_IdolName.text = FindOpponentData(VSList[VSIdx]).name;
		CBPPanel.RIdolInfo.m_SupportValue.text = FindOpponentData(VSList[VSIdx]).supportValue.ToString();
		CBPPanel.SetBarLength(FindOpponentData(VSList[VSIdx]).supportValue, CBPPanel.RIdolInfo.m_BarClip);
	
		// A win icon is shown only for a strictly higher support value; on a tie both are hidden.
		if(mIdolDataMap[CBPPanel.LIdolInfo.IdolID].supportValue >  mIdolDataMap[CBPPanel.RIdolInfo.IdolID].supportValue)
		{
			CBPPanel.LIdolInfo.m_WinIcon.SetActive(true);
			CBPPanel.RIdolInfo.m_WinIcon.SetActive(false);
		}else if(mIdolDataMap[CBPPanel.LIdolInfo.IdolID].supportValue <  mIdolDataMap[CBPPanel.RIdolInfo.IdolID].supportValue)
		{
			CBPPanel.LIdolInfo.m_WinIcon.SetActive(false);
			CBPPanel.RIdolInfo.m_WinIcon.SetActive(true);
		}else
		{
			CBPPanel.LIdolInfo.m_WinIcon.SetActive(false);
			CBPPanel.RIdolInfo.m_WinIcon.SetActive(false);
		}


		// Sets every dot to one sprite and then marks the current pair's dot with another.
		for(int i = 0; i 	< CBPPanel.PagePoint.Count; i ++)
		{
			CBPPanel.PagePoint[i].spriteName = "F4_p59";
		}
		CBPPanel.PagePoint[VSIdx].spriteName = "F4_p58";
	}
	
	/// <summary>
	/// Download callback. If the page still has contents but the shown texture's name differs from
	/// the current pair's picName, it requests the picture again with itself as the callback, so
	/// the request repeats until they match.
	/// </summary>
	private void SetPIdolPic(string s)
	{
		if((CBPPanel.Contents != null) && mIdolDataMap[VSList[VSIdx]].picName != CBPPanel.LIdolInfo.m_IdolPic.mainTexture.name)
		{
			CBPPanel.LIdolInfo.m_IdolPic.mainTexture = CBPPanel.DefultPic;
			DownloadAgent.Instance.DownloadWithTexture(CBPPanel.LIdolInfo.m_IdolPic, mIdolDataMap[VSList[VSIdx]].picName, SetPIdolPic, null, WebAsync.DType.Png, "CompetitorBattlePage");
		}
	}	
	
	private void SetOIdolPic(string s)
	{
		if((CBPPanel.Contents != null) && FindOpponentData(VSList[VSIdx]).picName != CBPPanel.RIdolInfo.m_IdolPic.mainTexture.name)
		{
			CBPPanel.RIdolInfo.m_IdolPic.mainTexture = CBPPanel.DefultPic;
			DownloadAgent.Instance.DownloadWithTexture(CBPPanel.RIdolInfo.m_IdolPic, FindOpponentData(VSList[VSIdx]).picName, SetOIdolPic, null, WebAsync.DType.Png, "CompetitorBattlePage");
		}
	}

	/// <summary>
	/// Uses the absolute gap between server time and the activity end. At one day or more it shows
	/// a fixed string; otherwise it shows hours and minutes, for example 5 and 12 for a gap of 5 h
	/// 12 min.
	/// </summary>
	private void ShowLeavingTime()
	{
		DateTime s = GLib.GUtTime.StringToDateTime(ServerTime.Now.ToString());
		TimeSpan nowTime = new TimeSpan(s.Ticks);
		TimeSpan eventTime = new TimeSpan(manager.m_ActivityInfo.ActivityEndTime.Ticks);
		TimeSpan DiffTime = eventTime.Subtract(nowTime).Duration();
		
		if(DiffTime.Days > 0)
		{
			CBPPanel.LeavingTime.text = CommonData.Instance.uiContentTable.FindString(543);
		}else
		{
			CBPPanel.LeavingTime.text = CommonData.Instance.uiContentTable.FindString(250) + DiffTime.Hours + CommonData.Instance.uiContentTable.FindString(120) + DiffTime.Minutes + CommonData.Instance.uiContentTable.FindString(121);
		}
	}
	
	/// <summary>
	/// When ChickActivityTime is true, it clears this page's contents and pushes ButtonSupportPage
	/// with the idol's record, its opponent and the side clicked. Otherwise it shows a message that
	/// calls BackBtnClick.
	/// </summary>
	public void ShowButtonSupportPage(int idolID, bool IsClickLeft)
	{
		if (manager.ChickActivityTime())
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			FakeHiding();
			BSPage = manager.PushPage("ButtonSupportPage") as ButtonSupportPage;
			BSPage.PanelInit(manager.m_ActivityInfo.ActivityID, mIdolDataMap[idolID], FindOpponentData(idolID), IsClickLeft);
		}
		else
		{
			string content = CommonData.Instance.uiContentTable.FindString(215);
			string title = CommonData.Instance.offlineContentTable.FindString(4);
			
			CDaemon<CUIManager>.Instance.UIMessage(panel.transform, content, title, gameObject, "BackBtnClick", true);
		}
	}

	private void ShowShareView()
	{
		GameObject shareObj = Resources.Load("UI/Prefabs/ShareView") as GameObject;
		shareView = NGUITools.AddChild(panel, shareObj);
		shareView.transform.localPosition = new Vector3(0, 0, -50);
		
		shareView.GetComponent<ShareView>().InfoInit(mIdolData[2].id, mIdolData[2].btnClickCount, ShareView.InfoType.Battle);
		
		shareView.GetComponent<ShareView>().Cancel = closeShowShareView;
		shareView.GetComponent<ShareView>().SetUIPageManager = manager;
	}
	
	private void closeShowShareView()
	{
		DestroyImmediate(shareView);
	}
	
	public void BackBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		// Passes the name of BackLeaveAniDone, which pops this page from the manager.
		PlayLeaveAnimation("BackLeaveAniDone");
	}
	
	private void BackLeaveAniDone()
	{
		manager.PopPage();
	}
	
	/// <summary>
	/// Display data for one competitor, built in PanelInit; id is the table idol id and also the
	/// key in mIdolDataMap.
	/// </summary>
	public class idolData
	{
		public int id;
		public string name = string.Empty;
		public string picName = string.Empty;
		public string picName2 = string.Empty;
		public int supportValue;
		public int oppenentID;
		public int btnClickCount;
	}
}
