/*
 * Builds the activity list page. Show destroys any earlier panel, instantiates the prefab under
 * the parent page's panel, configures the main menu bar and back handling, then fills a grid with
 * one button per open Score, Versus, WebView or Predict activity. Per-account "new" markers are
 * kept as JSON in PlayerPrefs. Each button click is routed by activity type to a Show method,
 * which stores the activity on the manager and sends a server request. The matching response
 * handler destroys this page's contents and pushes the detail page.
 */
using UnityEngine;
using Game;
using GLib;
using System;
using System.Collections.Generic;
public class VoteListPage : UIPageManager.UIPage
{
	private GameObject panel;
	UIPageManager manager;
	public delegate void SetMenuEnable(bool b);
	public SetMenuEnable OnSetMenuEnable;
	public CompetitorScorePage competitorScorePage;
	public CompetitorBattlePage competitorBattlePage;
	public PredictionPage predictionPage;
	public AnimationClip[] VoteListPageAni;

	/// <summary>
	/// Replaced on every AddActiviyBtn call, and its count decides whether the grid stays
	/// draggable.
	/// </summary>
	List<GameObject> ActiviryBtnList = new List<GameObject>();
	int clickID;			//for secret vote,because when new game create,the web's vote shiled 
	int nowVoteID;			//for secret vote,because when new game create,the web's vote shiled 

	DateTime Stime;
	DateTime Etime;
	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}
	
	/// <summary>
	/// Valid only while panel is set, that is between SetupUI and Hide.
	/// </summary>
	public override UIPanel PagePanel
	{
		get
		{
			return panel.GetComponent<UIPanel>();
		}
	}
	public override GameObject PageContents
	{
		get
		{
			return panel.GetComponent<VoteListPagePanel>().Contents;
		}
	}
	
	public override string Name
	{
		get
		{
			return "VoteListPage";
		}
	}
	
	public override void Show(UIPageManager.UIPage p)
	{
		// Removes the previous instance so repeated Show calls do not stack duplicate panels.
		if (panel != null)
			DestroyImmediate(panel);
		
		SetupUI(p.PagePanel.gameObject);
		// Runs after the old panel is destroyed, so assets used only by that panel can be freed.
		Resources.UnloadUnusedAssets();
	}
		
	void SetupUI(GameObject parent)
	{
		// Name gives the path "UI/Prefabs/VoteListPagePanel".
		GameObject res = Resources.Load("UI/Prefabs/" + Name+"Panel") as GameObject;
		panel = NGUITools.AddChild(parent, res);
		panel.name = "VoteListPagePanel";

		UIGrid voteBtnGrid = panel.GetComponent<VoteListPagePanel>().VoteBtnGrid;


		manager.mainPage.EnableAllMenuBar(true);
		manager.mainPage.SetHeading(MainPage.HeadingType.Main,501);
		manager.mainPage.SetMainMenuEnble(true);
		manager.mainPage.SetMainMenuEnble(true);


		// BackToMenuPageFunc is registered twice: as the main page's back-button delegate, and by
		// name on the manager's GameObject through SetBackFunction.
		manager.mainPage.OnBackBtnClick = manager.BackToMenuPageFunc;
		manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
		AddActiviyBtn(voteBtnGrid.gameObject);			//新增活動btn
		// Reposition runs only after all buttons are added, so the grid lays out the final set.
		voteBtnGrid.Reposition();

		VoteListPagePanel UI           = PagePanel.GetComponent<VoteListPagePanel>();
		UI.m_Animation.Play("move_center_R_in");

		// The day-pass page is pushed on top of the finished list, and only for players who are
		// not new.
		if (DayPassPage.DayPast && !GameApp.Instance.SelfData.IsNewPlayer)
		{
			manager.PushPage("DayPassPage");
		}
	}
	
	public override void Hide()
	{
		// Destroys the whole panel, while FakeHiding removes only Contents.
		DestroyImmediate(panel);
		CleanUp();
	}
	
	void CleanUp()
	{		
		// Clearing the reference lets Show's null check skip destroying again.
		panel = null;
	}
	/// <summary>
	/// 假關閉，把下層的panel destroy掉
	/// </summary>
	void FakeHiding()
	{
		// Keeps the panel and its reference alive. The response handlers call this just before
		// pushing a detail page.
		DestroyImmediate(panel.GetComponent<VoteListPagePanel>().Contents);
		CleanPart();
	}
	void CleanPart()
	{
	}	
	/// <summary>
	/// 新增活動按鈕
	/// </summary>
	void AddActiviyBtn(GameObject GridObj)
	{
		ActiviryBtnList = new List<GameObject>();
		GameObject BtnObj = Resources.Load("UI/Prefabs/VoteListBtn") as GameObject;
		GameObject newobj;
		DateTime Stime;
		DateTime Etime;
		int SerialNum = 0;
		//for save new point
		JSONObject pointDB = new JSONObject();
		// The key is the account ID plus "VoteNewPointStr", so markers are tracked per account.
		// When the key is missing, an empty string is stored and pointDB stays an empty object.
		if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "VoteNewPointStr"))
		{
			pointDB = new JSONObject(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "VoteNewPointStr"));
		}
		else
		{
			PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "VoteNewPointStr", string.Empty);
		}

		var serial = new GUtJsSerializeRead(pointDB);
		foreach(KeyValuePair<int, Activity> keyValue in GameApp.Instance.ActivityData.Activities)
		{
			ActivityInfo info = keyValue.Value.Info;
			// An activity is open if it is whole-day or the server time is within [start, end).
			// For example, with start 10:00 and end 12:00, a time of 11:59 is open and 12:00 is
			// not.
			bool IsWholeDayOpen = info.IsWholeDay || (info.m_EndTime > ServerTime.Now && info.m_StartTime <= ServerTime.Now)? true: false;			
			if( info.m_Type == ActivityType.Score ||
				info.m_Type == ActivityType.Versus ||
				info.m_Type == ActivityType.WebView ||
				info.m_Type == ActivityType.Predict)
			{
				//如果是版本更動會有的東西直接不顯示
				if(IsWholeDayOpen)
				{
					newobj = NGUITools.AddChild(GridObj, BtnObj);
					//for new point
					if(serial.ReadInteger(info.m_ID.ToString(), -1) != -1)
					{
						if(serial.ReadInteger(info.m_ID.ToString(), -1) == 0)
						{
							newobj.GetComponent<VoteListBtn>().NewPoint.SetActive(false);
						}
						else
						{
							newobj.GetComponent<VoteListBtn>().NewPoint.SetActive(true);
						}
					}
					else
					{
						pointDB.AddField (info.m_ID.ToString(),1);
						newobj.GetComponent<VoteListBtn>().NewPoint.SetActive(true);
					}
					// Pads to two digits so alphabetical order matches creation order up to 99: 3
					// gives VoteListBtn03 and 12 gives VoteListBtn12.
					if(SerialNum<10)
					{
						newobj.name = "VoteListBtn0"+SerialNum;
					}
					else
					{
						newobj.name = "VoteListBtn"+SerialNum;
					}
					SerialNum++;

					// BtnType 0 is a text card whose title and info come from the content table, 1
					// is a URL picture, and 2 is any other picture type.
					if(info.m_PicType == PicType.None)
					{
						newobj.GetComponent<VoteListBtn>().BtnType = 0;
						newobj.GetComponent<VoteListBtn>().Title.text = CommonData.Instance.uiContentTable.FindString(info.m_TitleWords);
						newobj.GetComponent<VoteListBtn>().Info.text = CommonData.Instance.uiContentTable.FindString(info.m_ContentWords);
					}
					else if(info.m_PicType== PicType.Url)
					{
						newobj.GetComponent<VoteListBtn>().BtnType = 1;
					}
					else
					{
						newobj.GetComponent<VoteListBtn>().BtnType = 2;
					}
					newobj.GetComponent<VoteListBtn>().Panel = panel;
					newobj.GetComponent<VoteListBtn>().activityID = info.m_ID;
					newobj.GetComponent<VoteListBtn>().voteID = info.m_VoteID;
					newobj.GetComponent<VoteListBtn>().picName = info.m_PicSet;
					newobj.GetComponent<VoteListBtn>().IsWholeDay = info.IsWholeDay;
					newobj.GetComponent<VoteListBtn>().StartTime = info.m_StartTime.DateTime;
					newobj.GetComponent<VoteListBtn>().EndTime = info.m_EndTime.DateTime;
					// Lets the button ask the page to re-layout the grid.
					newobj.GetComponent<VoteListBtn>().OnResetVoteBtn =ResetBtn;
					//show btn time
					Stime = info.m_StartTime.DateTime;
					Etime = info.m_EndTime.DateTime;
					string date = CommonData.Instance.uiContentTable.FindString(120);
					// For example, a start of 3/5 09:00 and an end of 3/12 18:00 give "3/5
					// 09{s}~3/12 18{s}", where {s} is content-table string 120. Cycle-day
					// activities show string 543 instead.
					if(!info.IsCycleDay)
					{
						newobj.GetComponent<VoteListBtn>().dateLabel.text = Stime.Month+"/"+Stime.Day+" " +Stime.Hour.ToString("00")+date+"~"+Etime.Month+"/"+Etime.Day+" "+Etime.Hour.ToString("00")+date;
					}
					else
					{
						newobj.GetComponent<VoteListBtn>().dateLabel.text = CommonData.Instance.uiContentTable.FindString(543);
					}
					GetBtnClickFunMsg(info.m_Type,newobj);
					ActiviryBtnList.Add(newobj);
				}
			}
		}
		//for save new point
		PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "VoteNewPointStr",pointDB.ToString());
		// With fewer than four buttons, dragging of the grid is turned off.
		if(ActiviryBtnList.Count<4)
		{
			GridObj.GetComponent<UIDraggablePanel>().enabled=false;
		}
	}
	/// <summary>
	/// 投票圖卡重新排列定位
	/// </summary>
	void ResetBtn()
	{
		// Re-lays out the grid, then enables the SpringPanel so it scrolls toward y = 480.
		panel.GetComponent<VoteListPagePanel>().VoteBtnGrid.Reposition();
		GameObject voteBtnGrid = panel.GetComponent<VoteListPagePanel>().VoteBtnGrid.gameObject;
		Vector3 pos = voteBtnGrid.GetComponent<SpringPanel>().target;
		pos.y = 480;
		voteBtnGrid.GetComponent<SpringPanel>().target = pos;
		voteBtnGrid.GetComponent<SpringPanel>().enabled = true;

	}
	/// <summary>
	/// 活動類型進入點投票與活動點擊後的訊息進入點
	/// </summary>
	/// <param name="type">Type.</param>
	void GetBtnClickFunMsg(ActivityType type,GameObject Btn)
	{
		// Num, Reserved and Topic assign nothing, so those buttons keep whatever OnSendActivityID
		// they already had.
		switch(type)
		{
			case ActivityType.Gather://力量排行活動 
				Btn.GetComponent<VoteListBtn>().OnSendActivityID =ShowAbilityRankPage;
				break;	
			case ActivityType.Num:	
				
				break;
			case ActivityType.Predict:			
				Btn.GetComponent<VoteListBtn>().OnSendActivityID =ShowPredictionPage;			
				break;
			case ActivityType.Reserved:			
				
				break;
			case ActivityType.Score:				
				Btn.GetComponent<VoteListBtn>().OnSendActivityID =ShowCompetitorScorePage;
				break;
			case ActivityType.Topic:				
				
				break;
			case ActivityType.Versus:
				Btn.GetComponent<VoteListBtn>().OnSendActivityID =ShowCompetitorBattlePage;				
				break;
			case ActivityType.WebView:				
				Btn.GetComponent<VoteListBtn>().OnSendActivityID =ShowWebActivity;
				break;
		}
	}
	#region
	//按鈕對應活動申請預備封包
	public void ShowCompetitorScorePage(int id,int voteID, System.DateTime stime, System.DateTime etime ,bool isWholeDay)
	{
		// The listener is set before the request, so the reply reaches SetCompetitorScoreState.
		manager.ShowWaitingBox();
		manager.SetActivityInfo(id,voteID,  stime,  etime , isWholeDay);
		//msg
		GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAvg = SetCompetitorScoreState;
		GameApp.Instance.MsgHandler.GetCompetitorAvg(id);
	}
	public void ShowAbilityRankPage(int id,int voteID, System.DateTime stime, System.DateTime etime ,bool IsWholeDay)
	{
		// Goes straight to AbilityRankPage with no server request.
		manager.mainPage.SetEventPoint();
		manager.PushPage("AbilityRankPage");
		OnSetMenuEnable(false);
		Debug.Log("AbilityRankPage");
	}		
	public void ShowPredictionPage(int id,int voteID, System.DateTime stime, System.DateTime etime,bool isWholeDay)
	{
		manager.ShowWaitingBox();	
		// Kept so SetPredictionState can pass them to PredictionPage when the reply arrives.
		clickID = id;
		nowVoteID = voteID;
		manager.SetActivityInfo(id,voteID, stime,  etime , isWholeDay);
		//msg
		GameApp.Instance.MsgHandler.Listener.OnGetPredictionIdolData = SetPredictionState;
		GameApp.Instance.MsgHandler.GetPredictionIdolData(id);
		Debug.Log("PredictionPage");
	}		
	public void ShowCompetitorBattlePage(int id,int voteID, System.DateTime stime, System.DateTime etime,bool isWholeDay)
	{
		manager.ShowWaitingBox();
		manager.SetActivityInfo(id,voteID,  stime,  etime, isWholeDay );
		//msg
		GameApp.Instance.MsgHandler.Listener.OnGetCompetitorSup = SetCompetitorBattleState;
		GameApp.Instance.MsgHandler.GetCompetitorSup(id);
	}
	//webview
	public void ShowWebActivity(int id,int voteID, System.DateTime stime, System.DateTime etime ,bool IsWholeDay)
	{
		// The activity's m_iconName is what gets passed to ShowWebPage.
		manager.mainPage.SetEventPoint();
		Debug.Log("Web:"+GameApp.Instance.ActivityData.Activities[id].Info. m_iconName);
		manager.ShowWebPage(GameApp.Instance.ActivityData.Activities[id].Info. m_iconName);
	}
	#endregion	
	//投票111:返回whole avg data
	void SetCompetitorScoreState(WebMsg msg)
	{
		// Replies with an error code other than OK are ignored by this handler.
		if(msg.ErrorCode == ErrorCode.OK)
		{
			manager.mainPage.SetEventPoint();
			// Contents are removed before the detail page is pushed over this page.
			FakeHiding();
			GetCompetitorAvg m_msg = (GetCompetitorAvg)msg;
			competitorScorePage = manager.PushPage("CompetitorScorePage") as CompetitorScorePage;
			competitorScorePage.GetComponent<CompetitorScorePage>().PanelInit(msg);
			Debug.Log("ShowCompetitorScorePage");
		}
	}
	//投票333
	void SetCompetitorBattleState(WebMsg msg)
	{
		if(msg.ErrorCode == ErrorCode.OK)
		{
			manager.mainPage.SetEventPoint();
			FakeHiding();
			competitorBattlePage = manager.PushPage("CompetitorBattlePage") as CompetitorBattlePage;
			GetCompetitorSup m_msg = (GetCompetitorSup)msg;
			competitorBattlePage.GetComponent<CompetitorBattlePage>().PanelInit(msg);
		}
	}
	//投票222
	void SetPredictionState(WebMsg msg)
	{
		if(msg.ErrorCode == ErrorCode.OK)
		{
			manager.mainPage.SetEventPoint();
			FakeHiding();
			predictionPage = manager.PushPage("PredictionPage") as PredictionPage;
			GetPredictionIdolData m_msg = (GetPredictionIdolData)msg;
			predictionPage.GetComponent<PredictionPage>().activityID = clickID;
			predictionPage.GetComponent<PredictionPage>().voteID = nowVoteID;
			predictionPage.GetComponent<PredictionPage>().PanelInit(nowVoteID,m_msg);	
			// Closes the waiting box only after the prediction page has been initialized.
			manager.CloseWaitingBox();
		}
	}
}
