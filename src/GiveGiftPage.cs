/*
 * Runs the gift-giving screen for one selected idol. Show builds the panel and its four gift
 * slots, then asks the server for competitor abilities; OnShowGiftPage ranks every idol by total
 * and by each of four stats. A click on a slot spends a free card or gold, raises that stat
 * locally, re-ranks the idol, shows a result box and adds the gift to costCount. Queued gifts go
 * to the server in one SendMultiGift batch at these points: every 15 seconds while a gather
 * activity is active, when the rank page opens, when the accept-gift button asks, on back, and on
 * destroy. A failed response puts the counts back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

/// <summary>
/// Initialize stores the manager that every other member reads, so it must run before Show. Update
/// and OnDestroy are Unity callbacks; the class uses StartCoroutine and gameObject, so it runs as a
/// MonoBehaviour.
/// </summary>
public class GiveGiftPage : UIPageManager.UIPage
{
	private GameObject parentObj;
	private GameObject panel;
	private GameObject Teaching;
	private UIPageManager manager;
	private GiveGiftPagePanel GGPPanel;
	public bool IsPopToNewMainPage = false;
	private GameObject BuyGoldSubWin;
	private GameObject BuySilverSubWin;	
	private GameObject tempGiftInfoBox;
	/// <summary>
	/// Idol id taken from the manager's activity info in OnShowGiftPage; initialIdolInfo matches it
	/// to pick selectIdolData.
	/// </summary>
	public int SelectID = -1;
	/// <summary>
	/// Id of the gather activity whose time window holds server time, or -1. While it is -1, Update
	/// neither flashes the buttons nor flushes costs.
	/// </summary>
	public int activityID = -1;
	/// <summary>
	/// One-based gift id, 1 to 4, set as slot index plus one. It keys GatherGoodsTable prices, the
	/// costCount slot (clickItemID-1) and the free card id (clickItemID+3).
	/// </summary>
	private int clickItemID = -1;
	/// <summary>
	/// True when the current gift is paid for with a free card, which makes OnComfirmBtnClick skip
	/// the gold check and deduction.
	/// </summary>
	private bool IsUseFreeItem;
	private GameObject giveGiftResultBox;
	private int pageCount = 5;
	public List<idolAbilityInfo> idolData;
	private idolAbilityInfo selectIdolData;
	/// <summary>
	/// Each rank dictionary maps a position in the sorted idol list (1..n) to that idol's value, so
	/// equal values repeat. ValueAtRank turns a dense rank into a value by skipping the repeats.
	/// </summary>
	public Dictionary<int,int> idolTRankDataDic;
	public Dictionary<int,int> idolBRankDataDic;
	public Dictionary<int,int> idolFRankDataDic;
	public Dictionary<int,int> idolVRankDataDic;
	public Dictionary<int,int> idolARankDataDic;
	/// <summary>
	/// Order is total, beauty, fashion, vital, action, so SetGiftItem reaches a slot's dictionary
	/// with index slot+1.
	/// </summary>
	private List<Dictionary<int,int>> RankDicList;
	/// <summary>
	/// Per slot: true when the current GatherUp activity doubles that gift's value. It is filled by
	/// GetGatherUp and stays false until then.
	/// </summary>
	private bool[] GatherUpItem = new bool[4];
	public AnimationClip[] GiveGiftPageAni;
	public AnimationClip HeadIconAni;
	private GameObject acceptGiftBtn;
	private AcceptGiftBtn AGBtn;
	private Vector3 TipPos;
	/// <summary>
	/// Seconds since the last button flash or gift click; OnComfirmBtnClick resets it, so the flash
	/// only plays after 7 idle seconds.
	/// </summary>
	private float BtnUpdateCount = 0.0f;
	/// <summary>
	/// Last thanks voice number (1..6). It starts at 0, so the first pick can be any of the six.
	/// </summary>
	private int LastTimeVoice;
	/// <summary>
	/// Seconds since the last batch send; sendInfoToServer resets it as well as Update.
	/// </summary>
	private float tempTime = 0.0f;
	private float sendServerTime = 15.0f;
	/// <summary>
	/// Gifts given per slot that the server has not been told about yet.
	/// </summary>
	private int[] costCount = new int[4];
	/// <summary>
	/// Set to 1 by sendInfoToServer. A successful response decrements it, and when it reaches 0 the
	/// gift box opens.
	/// </summary>
	private int snedSeverItemCount = 0;
	/// <summary>
	/// Copy of the counts in the request in flight, added back to costCount if that request fails.
	/// </summary>
	private int[] sentCount = new int[4];
	/// <summary>
	/// True from a send until its response arrives; SendServerCost does nothing while it is set.
	/// </summary>
	private bool IsStartSendServer = false;
	/// <summary>
	/// Slot colours for beauty, fashion, vital and action, plus a grey at index 4 that marks a rank
	/// gap over 100.
	/// </summary>
	private Color[] ItemBgColor = new Color[]{new Color(254f/255f,101f/255f,180f/255f,1.0f)
											  ,new Color(79f/255f,157f/255f,254f/255f,1.0f)
											  ,new Color(254f/255f,165f/255f,41f/255f,1.0f)
											  ,new Color(111f/255f,216f/255f,33f/255f,1.0f)
											  ,new Color(60f/255f,60f/255f,60f/255f,1.0f)};
	
	private Color[] ItemSupBarColor = new Color[]{new Color(255f/255f,193f/255f,206f/255f,1.0f)
											  ,new Color(98f/255f,150f/255f,255f/255f,1.0f)
											  ,new Color(255f/255f,138f/255f,49f/255f,1.0f)
											  ,new Color(112f/255f,212f/255f,44f/255f,1.0f)};
	/// <summary>
	/// Text id for the next tutorial hint; each beauty gift during the tutorial shows it and moves
	/// to the next id.
	/// </summary>
	private int LabelId = 1086;
	/// <summary>
	/// Starts by method name, which lets the coroutine be found by that name.
	/// </summary>
	private void ShowButtonLight()
	{
		StartCoroutine("displaylight");
	}	
	/// <summary>
	/// Sweeps the four gift buttons: each is hovered for 0.2 seconds and then reset to a white
	/// default. The whole sweep takes about 0.8 seconds.
	/// </summary>
	IEnumerator displaylight()
	{
		for(int i=0;i<4;i++)
		{
			if(GGPPanel.giftItem[i]!=null)
			{
				UIButtonColor bc = GGPPanel.giftItem[i].GiftBtn.GetComponent<UIButtonColor>();
				if(bc!=null)
				{
					bc.enabled = true;	
					bc.OnHover(true);
					yield return new WaitForSeconds(0.2f);
					bc.defaultColor = new Color(1.0f,1.0f,1.0f,1.0f);
					bc.OnHover(false);
				}	
			}
		}
	}
	void Update()
	{
		// Fires every 7 seconds, but only during an active gather activity.
		BtnUpdateCount += Time.deltaTime;
		if(BtnUpdateCount>7.0f && activityID!=-1)
		{
			BtnUpdateCount = 0.0f;
			ShowButtonLight();
		}
		// Periodic flush of queued gifts. SendServerCost skips when a send is still in flight, so
		// the counts wait for the next tick.
		if(tempTime>sendServerTime && activityID!=-1)
		{
			SendServerCost();
			tempTime = 0.0f;
		}
		tempTime+=Time.deltaTime;
		// Keeps the accept button's label in step with the count on the main page on every frame.
		if(AGBtn!=null)
		{
			AGBtn.count.text = manager.mainPage.GiftItemCount.ToString();
		}
	}
	
	/// <summary>
	/// Response to the GetCompetitorAbility request made in Show or on reconnect. The order
	/// matters. SelectID must be set before the idol list is built so the selected idol can be
	/// found. initIdolData must follow, because GetAllRank creates new dictionaries and RankDicList
	/// has to hold those references. setIdolValue then reads both.
	/// </summary>
	private void OnShowGiftPage (WebMsg msg)
	{
	    if (msg.ErrorCode == 0)
		{
			SelectID = manager.m_ActivityInfo.SelectIdolID;
			 // Tutorial steps up to 8 (the key defaults to 1) use the newbie response type.
			 if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey,1)<=8)
			{
				 initialIdolInfo_newbie(msg);
			}
			else{
				 initialIdolInfo(msg);
				}
			initIdolData();
			setIdolValue();
			activityID = GetNowGaterInfo();
			GetThanksMusic();
			manager.CloseWaitingBox();
		}
	}
	
	/// <summary>
	/// Fetches the six thanks voice clips numbered 01 to 06, which match the numbers
	/// RandomThanksVoice returns.
	/// </summary>
	private void GetThanksMusic()
	{
		DownloadAgent agent = panel.AddComponent<DownloadAgent>();
 		agent.Download(SelectID + "-Thank01", null, null, WebAsync.DType.Voice, "GiveGiftPage");
 		agent.Download(SelectID + "-Thank02", null, null, WebAsync.DType.Voice, "GiveGiftPage");
 		agent.Download(SelectID + "-Thank03", null, null, WebAsync.DType.Voice, "GiveGiftPage");
 		agent.Download(SelectID + "-Thank04", null, null, WebAsync.DType.Voice, "GiveGiftPage");
 		agent.Download(SelectID + "-Thank05", null, null, WebAsync.DType.Voice, "GiveGiftPage");
		agent.Download(SelectID + "-Thank06", null, null, WebAsync.DType.Voice, "GiveGiftPage");
	}
	
	private int RandomThanksVoice()
	{
		// The integer Range excludes its upper bound, so r is 1..6. The loop redraws until it
		// differs from the last voice, so the same clip never plays twice in a row.
		int r = UnityEngine.Random.Range(1,7);
		while(LastTimeVoice == r)
		{
			r = UnityEngine.Random.Range(1,7);
		}
		LastTimeVoice = r;
		return LastTimeVoice;
	}
	
	/// <summary>
	/// Returns the id of the first table entry whose start and end strictly enclose the server
	/// time, or -1 if there is none. Server time is converted through its string form for each
	/// entry.
	/// </summary>
	public int GetNowGaterInfo()
	{
		foreach (KeyValuePair<int,GatherActivityInfo> info in CommonData.Instance.GatherActivityTable.Data)
		{
			System.DateTime nowTime;
			System.DateTimeOffset offset = ServerTime.Now;
			
			nowTime = GLib.GUtTime.StringToDateTime(offset.ToString());
			if(nowTime>info.Value.m_StartTime && nowTime<info.Value.m_EndTime)
			{
				return info.Value.m_ID;
			}
		}
			
		return -1;
	}
	
	#region implemented abstract members of UIPage
	public override void Initialize (UIPageManager manager)
	{
		this.manager = manager;
	}

	public override UIPanel PagePanel {
		get {
			return panel.GetComponent<UIPanel>();
		}
	}
	public override GameObject PageContents
	{
		get {
			return panel.GetComponent<GiveGiftPagePanel>().Contents;
		}
	}
	public override string Name {
		get {
			return "GiveGiftPage";
		}
	}

	public override void Show (UIPageManager.UIPage p)
	{
		// The waiting box stays up until OnShowGiftPage closes it.
		manager.ShowWaitingBox();
		manager.mainPage.SetMainMenuEnble(false);
		manager.mainPage.OldHeadingEnable(true);
		manager.mainPage.HeadingEnable(false);
		manager.mainPage.HeadingBackBtnEnable(true);
		manager.mainPage.HeadingInfoBtnEnable(false);
		
		// Drops a panel left from an earlier Show so only one panel exists.
		if(panel!=null){
			MonoBehaviour.DestroyImmediate(panel);
		}
		
		parentObj = p.PagePanel.gameObject;
		SetupUI(parentObj);
		// The listener is set before the request so the response reaches OnShowGiftPage. The
		// reconnect handler repeats the same kind of request.
		if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey,1)<=8)
		{
			GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = new MsgListener.Callback (OnShowGiftPage);
			GameApp.Instance.MsgHandler.GetCompetitorAbility_Newbie(GetNowGaterInfo());
			manager.OnDealWithFailConnect=new UIPageManager.DealWithFailConnect(ReConnectNew);
		}
		else{
			GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = new MsgListener.Callback (OnShowGiftPage);
			GameApp.Instance.MsgHandler.GetCompetitorAbility(GetNowGaterInfo());
			manager.OnDealWithFailConnect=new UIPageManager.DealWithFailConnect(ReConnect);
		}
	}
	
	private void SetupUI(GameObject parent)
	{
		// The prefab path comes from Name, so here it loads GiveGiftPagePanel.
		GameObject obj = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild(parent,obj);
		panel.name = Name + "Panel";
		panel.transform.localPosition = new Vector3(0f, 0f, -150f);
		
		GGPPanel = panel.GetComponent<GiveGiftPagePanel>();
		GGPPanel.manager = manager;
		// Wires the panel to this page; TeachClick lets the tutorial open the first slot's info
		// box.
		GGPPanel.ReAddParticleObj();
		GGPPanel.TeachClick = new GiveGiftPagePanel.OnTeachClick(TeachingShowGiftInfoBox);
		
		manager.mainPage.SetMainMenuEnble(false);
		manager.mainPage.OldHeadingEnable(true);
		manager.mainPage.HeadingEnable(false);
		manager.mainPage.HeadingBackBtnEnable(true);
		manager.mainPage.HeadingInfoBtnEnable(false);
		// Both the on-screen back button and the manager's back hook lead to BackBtnClick, which
		// flushes queued gifts first.
		manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(BackBtnClick);
		manager.SetBackFunction(this.gameObject,"BackBtnClick");
		
		if(!manager.IsAbilityRankPanelCreate)
		{
			manager.IsGiveGiftPanelCreate = true;
		}
		GameObject acceptGiftBtnObj = Resources.Load("UI/Prefabs/AcceptGiftBtn") as GameObject;
		// The accept button sits on the manager's GUI2 panel, outside this page's panel, so Hide
		// and FakeHiding destroy it on their own.
		acceptGiftBtn = NGUITools.AddChild(manager.GUI2Panel,acceptGiftBtnObj);
		
		JSONObject limitedGiftSetting = CommonData.Instance.GameSettings.Get("LimitedGift");
		string RaffleUrl = limitedGiftSetting.GetField("LimitedGift").str;
		
		// The raffle button is hidden on iPhone without the IOSRoulette flag, on Android without
		// the AndroidRoulette flag, or when the raffle URL setting is empty. On other platforms
		// only the URL test applies.
		if(
			(Application.platform == RuntimePlatform.IPhonePlayer && 
			 !GameApp.Instance.SelfData.Flags.Contains("IOSRoulette")) ||
			(Application.platform == RuntimePlatform.Android && 
			 !GameApp.Instance.SelfData.Flags.Contains("AndroidRoulette")) ||
			 RaffleUrl==string.Empty)
		{
			GGPPanel.RaffleObj.SetActive(false);
		}
		
		AGBtn = acceptGiftBtn.GetComponent<AcceptGiftBtn>();
		AGBtn.BtnIconEnable(true);
		// These callbacks let the accept button ask this page for a batch send, restore the back
		// hook, and refresh free-card counts when a gift box finishes opening.
		AGBtn.OnSendInfoToServer = new AcceptGiftBtn.SendInfoToServer(sendInfoToServer);
		AGBtn.manager = manager;
		AGBtn.OnSetBackFuncDel = new AcceptGiftBtn.SetBackFuncDel(SetBackFuncDel);
		AGBtn.OnOpenGiftFinish = new AcceptGiftBtn.OpenGiftFinish(ResetFreeItemCount);
		// A count of zero or less shows an empty label rather than a number.
		if(manager.mainPage.GiftItemCount>0)
		{
			AGBtn.count.text = manager.mainPage.GiftItemCount.ToString();
		}
		else
		{
			AGBtn.count.text = string.Empty;
		}
		
		if(manager.mainPage.GiftItemCount<0)
		{
			AGBtn.count.text = string.Empty;
		}
	
		AddMarquee(GGPPanel);
		// The four slots must exist before SetBonusLimitTime and later SetGiftItem index
		// giftItem[0..3].
		AddGiftItem();
		GGPPanel.RaffleBtn.target = this.gameObject;
		GGPPanel.RaffleBtn.functionName = "AddRaffleView";
		// Adding 0 only refreshes the raffle label from the stored count.
		SetRaffleNum(0);
		SetBonusLimitTime();
		SetAnimation(GiveGiftPageAni[0],GiveGiftPageAni[1]);
		SetAnimation(HeadIconAni,"HeadIconAni");
		GGPPanel.OnPlayHeadIconAni = new GiveGiftPagePanel.PlayHeadIconAni(PlayHeadIconAni);
		PlayEnterAnimation();
		
		// Tutorial hooks run after the UI is built, because the step-5 teaching is given this
		// panel.
		NewPlayerTeaching(panel);
		PagePanel.GetComponent<GiveGiftPagePanel>().m_Animation.Play("move_center_R_in");
	}
	
	/// <summary>
	/// Reconnect handlers repeat the request from Show; the OnShowGiftPage listener set there is
	/// still registered.
	/// </summary>
	private void ReConnectNew()
	{
		GameApp.Instance.MsgHandler.GetCompetitorAbility_Newbie(GetNowGaterInfo());
		manager.ShowWaitingBox();
	}
	private void ReConnect()
	{
		GameApp.Instance.MsgHandler.GetCompetitorAbility(GetNowGaterInfo());
		manager.ShowWaitingBox();
	}
	
	/// <summary>
	/// Takes no arguments so it can be passed to GiveGiftResultBox as its tutorial callback. Step 5
	/// starts the gift teaching and step 6 the back teaching.
	/// </summary>
	private void NewPlayerTeaching()
	{
		if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey)==5)
		{
			TeachScript.teachScript.GiveGiftTeaching(manager);
		}
		else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey)==6)
		{
			TeachScript.teachScript.GiveGiftBackTeaching(manager);
		}
	}
	
	/// <summary>
	/// Same choice as the parameterless overload, but step 5 is delayed by a second and gets the
	/// panel.
	/// </summary>
	private void NewPlayerTeaching(GameObject panel)
	{
		if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey)==5)
		{
			StartCoroutine(RunGiveGiftTeach(1.0f,panel));
		}
		else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey)==6)
		{
			TeachScript.teachScript.GiveGiftBackTeaching(manager);
		}
	}
	
	IEnumerator RunGiveGiftTeach(float wt,GameObject panel)
	{
		// Input is locked at once and stays locked through the wait, until the teaching takes
		// over.
		TeachScript.teachScript.lockAction=true;
		yield return new WaitForSeconds(wt);
		TeachScript.teachScript.GiveGiftTeaching(manager,panel);
	}
	
	public void SetBackFuncDel()
	{
		manager.SetBackFunction(this.gameObject,"BackBtnClick");
	}

	
	/// <summary>
	/// Destroys everything Show created and unloads the selected idol's body picture.
	/// selectIdolData must therefore be set, which OnShowGiftPage guarantees once a response has
	/// matched SelectID.
	/// </summary>
	public override void Hide ()
	{
		if(acceptGiftBtn!=null)
		{
			GameObject.DestroyImmediate(acceptGiftBtn);
		}
	
		manager.IsGiveGiftPanelCreate = false;
		GameObject.DestroyImmediate(panel);
		GameObject.DestroyImmediate(GGPPanel.particleGiftBox);
		AssetModel.Instance.UnloadAsset(new string[]{selectIdolData.bodyPicName});
		GGPPanel.Hide();
		CleanUp();
	}
	
	private void CleanUp()
	{
		panel = null;
		GGPPanel.particleGiftBox = null;
	}
	
	/// <summary>
	/// Used before the rank page is pushed: it destroys only the contents and the accept button and
	/// keeps the panel object.
	/// </summary>
	private void FakeHiding()
	{
		TeachScript.teachScript.CloseNewTeaching();
		if(acceptGiftBtn!=null)
		{
			GameObject.DestroyImmediate(acceptGiftBtn);
		}
		GameObject.DestroyImmediate(GGPPanel.Contents);
		CleanPart();
	}
	
	private void CleanPart()
	{
	}
	
	public void OnCompetitorIconClick()
	{
		
	}
	
    private void PlayHeadIconAni()
	{
		PlayAnimations("HeadIconAni");
	}
	
	/// <summary>
	/// Must run after GetAllRank, which replaces the five dictionaries; otherwise the list would
	/// hold old or null references.
	/// </summary>
	public void initIdolData()
	{
		RankDicList = new List<Dictionary<int,int>>();
		RankDicList.Add(idolTRankDataDic);
		RankDicList.Add(idolBRankDataDic);
		RankDicList.Add(idolFRankDataDic);
		RankDicList.Add(idolVRankDataDic);
		RankDicList.Add(idolARankDataDic);
	}
	
	/// <summary>
	/// Builds idol entries straight from the server values. Unlike initialIdolInfo it neither reads
	/// nor writes the client cache.
	/// </summary>
	public void initialIdolInfo_newbie(WebMsg msg)
	{
		if (msg.ErrorCode == 0)
		{
			GetCompetitorAbility_Newbie AbilityInfo = (GetCompetitorAbility_Newbie)msg;
			
			idolData = new List<idolAbilityInfo>();
			
			foreach (GetCompetitorAbility_Newbie.CompetitorAbilityInfo info in AbilityInfo.m_CompetitorInfo)
			{
				idolAbilityInfo idolInfo = new idolAbilityInfo();
				
				idolInfo.id = info.ID;
				idolInfo.idolName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_Name;
				idolInfo.picName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_HeadPic;
				idolInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_BodyPic;
				
				idolInfo.Beauty = info.Beauty;
				idolInfo.Fashion = info.Fashion;
				idolInfo.Action = info.Action;
				idolInfo.Vital = info.Vital;

				// Total is the sum of the four stats, for example 120+80+60+40 = 300.
				idolInfo.TotalValue = idolInfo.Beauty+idolInfo.Fashion+idolInfo.Action+idolInfo.Vital;
				idolData.Add(idolInfo);
			}
			
			// If several entries match, the last wins. If none match, selectIdolData keeps its
			// earlier value, and setIdolValue skips drawing when that is null.
			foreach (idolAbilityInfo j in idolData)
			{			
				if(SelectID == j.id)
				{
					selectIdolData = j;
					manager.mainPage.SetTitleString(j.idolName);
				}		
			}
			GGPPanel.RankBtn.target = this.gameObject;
			GGPPanel.RankBtn.functionName = "OnRankBtnClick";
			GetAllRank();
		}
	}
	
	/// <summary>
	/// Merges server abilities with the client cache in manager.mainPage.ClientidolData, which
	/// OnComfirmBtnClick raises on every gift.
	/// </summary>
	public void initialIdolInfo (WebMsg msg)
	{
		if (msg.ErrorCode == 0)
		{
			GetCompetitorAbility AbilityInfo = (GetCompetitorAbility)msg;
			
			idolData = new List<idolAbilityInfo>();
			
			foreach (GetCompetitorAbility.CompetitorAbilityInfo info in AbilityInfo.m_CompetitorInfo)
			{
				// For an idol already cached, each stat is the larger of server and cache. Server
				// beauty 400 with cached 420 gives 420, so a gift the server has not counted yet
				// is not shown lower.
				if(manager.mainPage.ClientidolData.ContainsKey(info.ID))
				{
					idolAbilityInfo OldInfo = manager.mainPage.ClientidolData[info.ID];
					idolAbilityInfo idolInfo = new idolAbilityInfo();
					
					idolInfo.id = info.ID;
					idolInfo.idolName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_Name;
					idolInfo.picName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_HeadPic;
					idolInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_BodyPic;
					
					idolInfo.Beauty = info.Beauty>=OldInfo.Beauty?info.Beauty:OldInfo.Beauty;
					idolInfo.Fashion = info.Fashion>=OldInfo.Fashion?info.Fashion:OldInfo.Fashion;
					idolInfo.Action = info.Action>=OldInfo.Action?info.Action:OldInfo.Action;
					idolInfo.Vital = info.Vital>=OldInfo.Vital?info.Vital:OldInfo.Vital;

					idolInfo.TotalValue = idolInfo.Beauty+idolInfo.Fashion+idolInfo.Action+idolInfo.Vital;
					idolData.Add(idolInfo);
				}
				else
				{
					// For an idol not yet cached, server values are used and also stored with the
					// total-rank fields. The cache is only written for new ids here.
					idolAbilityInfo ClientInfo = new idolAbilityInfo();
					idolAbilityInfo idolInfo = new idolAbilityInfo();
					
					idolInfo.id = info.ID;
					idolInfo.idolName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_Name;
					idolInfo.picName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_HeadPic;
					idolInfo.bodyPicName = CommonData.Instance.boysDataTable.Data[idolInfo.id].m_BodyPic;
					
					idolInfo.Beauty = info.Beauty;
					idolInfo.Fashion = info.Fashion;
					idolInfo.Action = info.Action;
					idolInfo.Vital = info.Vital;

					idolInfo.TotalValue = idolInfo.Beauty+idolInfo.Fashion+idolInfo.Action+idolInfo.Vital;
					idolData.Add(idolInfo);
					
					ClientInfo.id = info.ID;
					ClientInfo.Beauty = info.Beauty;
					ClientInfo.Fashion = info.Fashion;
					ClientInfo.Action = info.Action;
					ClientInfo.Vital = info.Vital;
					ClientInfo.TotalRankBeauty = info.TotalRankBeauty;
					ClientInfo.TotalRankFashion = info.TotalRankFashion;
					ClientInfo.TotalRankAction = info.TotalRankAction;
					ClientInfo.TotalRankVital = info.TotalRankVital;
					
					manager.mainPage.ClientidolData.Add(ClientInfo.id,ClientInfo);
				}
			}
			
			foreach (idolAbilityInfo j in idolData)
			{			
				if(SelectID == j.id)
				{
					selectIdolData = j;
					manager.mainPage.SetTitleString(j.idolName);
				}		
			}
			GGPPanel.RankBtn.target = this.gameObject;
			GGPPanel.RankBtn.functionName = "OnRankBtnClick";
			GetAllRank();
		}
	}
	
	/// <summary>
	/// Free cards for slot i have id i+4; the event marker shows when at least one is held.
	/// </summary>
	private void ResetFreeItemCount()
	{
		for(int i=0;i<4;i++)
		{
			GGPPanel.giftItem[i].GiftCount.text = AGBtn.GetFreeItemCount(i+4).ToString();
			
			if(AGBtn.GetFreeItemCount(i+4)>0)
			{
				GGPPanel.giftItem[i].EventPoint.SetActive(true);
			}
			else
			{
				GGPPanel.giftItem[i].EventPoint.SetActive(false);	
			}
		}
	}
	
	public void OnRankBtnClick()
	{
		OnShowRankPage(-1);
	}
	
	/// <summary>
	/// Takes the first GatherUp activity that is a cycle-day one or whose window holds server time.
	/// It copies that activity's four m_Up flags (1 means true) into GatherUpItem and returns true.
	/// With no match it returns false and leaves GatherUpItem as it was.
	/// </summary>
	private bool GetGatherUp()
	{
		foreach (KeyValuePair<int,Activity> pair in GameApp.Instance.ActivityData.Activities)
		{
			System.DateTime nowTime;
			System.DateTimeOffset offset = ServerTime.Now;
			
			nowTime = GLib.GUtTime.StringToDateTime(offset.ToString());
			
			if (pair.Value.Type == ActivityType.GatherUp)
			{
				if (pair.Value.IsCycleDay == true)
				{
					for(int j=0;j<4;j++)
					{
						GatherUpItem[j] = CommonData.Instance.GatherUpTable.Data[pair.Value.Info.m_VoteID].m_Up[j]==1?true:false;
					}
					return true;
				}
				else if(pair.Value.Info.m_StartTime <= nowTime && pair.Value.Info.m_EndTime >= nowTime)
				{
					for(int j=0;j<4;j++)
					{
						GatherUpItem[j] = CommonData.Instance.GatherUpTable.Data[pair.Value.Info.m_VoteID].m_Up[j]==1?true:false;
					}
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Assigns dense ranks per measure: equal values share a rank and the next distinct value takes
	/// the next number. Values 900, 700, 700, 500 get ranks 1, 2, 2, 3. Each pass sorts in
	/// descending order, and on equal values the higher id comes first. Each dictionary records
	/// value by list position for ValueAtRank.
	/// </summary>
	private void GetAllRank()
	{
		idolTRankDataDic = new Dictionary<int,int>();
		idolBRankDataDic = new Dictionary<int,int>();
		idolFRankDataDic = new Dictionary<int,int>();
		idolVRankDataDic = new Dictionary<int,int>();
		idolARankDataDic = new Dictionary<int,int>();
		// Reset to 1 at the start of each pass, so the five rankings do not affect each other.
		int nextPoint=1;
		idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) {return -RankCompare(x,y,x.TotalValue.CompareTo(y.TotalValue));});
		for(int i = 0;i<idolData.Count;i++)
		{
			if(i==0)
			{
				idolData[i].tRank = 1;
				nextPoint = 1;
			}
			else if(idolData[i-1].TotalValue == idolData[i].TotalValue)
			{
				idolData[i].tRank = idolData[i-1].tRank;
			}
			else
			{
				nextPoint++;
				idolData[i].tRank = nextPoint;
			}
			idolTRankDataDic.Add(i+1,idolData[i].TotalValue);
		}
		
		idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) {return -RankCompare(x,y,x.Beauty.CompareTo(y.Beauty));});
		for(int i = 0 ; i<idolData.Count ;i++)
		{
			if(i==0)
			{
				idolData[i].bRank=1;
				nextPoint = 1;
			}
			else if(idolData[i-1].Beauty == idolData[i].Beauty)
			{
				idolData[i].bRank = idolData[i-1].bRank;
			}
			else
			{
				nextPoint++;
				idolData[i].bRank = nextPoint;
			}
			idolBRankDataDic.Add(i+1,idolData[i].Beauty);
		}
	
		idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) {return -RankCompare(x,y,x.Fashion.CompareTo(y.Fashion));});
		for(int i = 0 ; i<idolData.Count ;i++)
		{	
			if(i==0)
			{
				idolData[i].fRank=1;
				nextPoint=1;
			}
			else if(idolData[i-1].Fashion == idolData[i].Fashion)
			{
				idolData[i].fRank = idolData[i-1].fRank;
			}
			else
			{
				 nextPoint++;
				 idolData[i].fRank = nextPoint;
			}
			idolFRankDataDic.Add(i+1,idolData[i].Fashion);
		}
		
		idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) {return -RankCompare(x,y,x.Vital.CompareTo(y.Vital));});
		for(int i = 0 ; i<idolData.Count ;i++)
		{
			if(i==0)
			{
				idolData[i].vRank = 1;
				nextPoint =1;
			}
			else if(idolData[i-1].Vital == idolData[i].Vital)
			{
				idolData[i].vRank = idolData[i-1].vRank;
			}
			else
			{
				nextPoint ++;
				idolData[i].vRank = nextPoint;
			}
			idolVRankDataDic.Add(i+1,idolData[i].Vital);
		}
		
		idolData.Sort(delegate(idolAbilityInfo x, idolAbilityInfo y) {return -RankCompare(x,y,x.Action.CompareTo(y.Action));});
		for(int i = 0 ; i<idolData.Count ;i++)
		{			
			if(i==0)
			{
				idolData[i].aRank = 1;
				nextPoint=1;
			}
			else if(idolData[i-1].Action == idolData[i].Action)
			{
				idolData[i].aRank = idolData[i-1].aRank;
			}
			else
			{
				 nextPoint++;
            	 idolData[i].aRank = nextPoint;
			}
			idolARankDataDic.Add(i+1,idolData[i].Action);
		}
	}
	/// <summary>
	/// Passes a nonzero value comparison through unchanged. When the values are equal it orders by
	/// id, returning 1 when x has the larger id. The callers negate the result, which sorts
	/// descending and puts the higher id first.
	/// </summary>
	private int RankCompare(idolAbilityInfo idolx,idolAbilityInfo idoly,int i)
	{
		if(i==0)
		{
			if(idolx.id>idoly.id)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			return i;
		}
	}
	
	/// <summary>
	/// Creates four slots named GiftItem01 to GiftItem04. Their order in GGPPanel.giftItem is the
	/// slot index used across the page: 0 beauty, 1 fashion, 2 vital, 3 action.
	/// </summary>
	private void AddGiftItem()
	{
		GameObject obj = Resources.Load ("UI/Prefabs/" + "GiftItem") as GameObject;
		
		for(int i=0;i<4;i++)
		{
			GameObject itemObj = NGUITools.AddChild(GGPPanel.GiftItemGrid.gameObject,obj);
			itemObj.name = "GiftItem0" + (i+1);
			GiftItem tempItem = itemObj.GetComponent<GiftItem>();
			
			// A click on the slot body goes to its OnShowRankClick, and a click on its button goes
			// to OnGiftItemBtnClick, both on the slot object.
			tempItem.GetComponent<UIButtonMessage>().target = itemObj;
			tempItem.GetComponent<UIButtonMessage>().functionName = "OnShowRankClick";
			tempItem.GiftBtn.GetComponent<UIButtonMessage>().target = itemObj;
			tempItem.GiftBtn.GetComponent<UIButtonMessage>().functionName = "OnGiftItemBtnClick";
			
			GGPPanel.giftItem.Add(itemObj.GetComponent<GiftItem>());
		}
		
		GGPPanel.GiftItemGrid.Reposition();
	}
	
	/// <summary>
	/// Shows 1 plus a tenth of the gather count. 25 shows 3.5, zero or less shows 1, and anything
	/// over 990 shows 100.
	/// </summary>
	private void SetRaffleNum(int addnum)
	{
		GameApp.Instance.SelfData.GatherCount += addnum;
		GGPPanel.RaffleNum.text = GameApp.Instance.SelfData.GatherCount>990?"100":GameApp.Instance.SelfData.GatherCount>0?(1+(GameApp.Instance.SelfData.GatherCount*0.1)).ToString():"1";
	}
		
	private void AddRaffleView()
	{
		JSONObject limitedGiftSetting = CommonData.Instance.GameSettings.Get("LimitedGift");
		string RaffleUrl = limitedGiftSetting.GetField("LimitedGift").str;
		manager.ShowWebPage(RaffleUrl);
	}
	
	/// <summary>
	/// Fills all four slots from selectIdolData, so it must run after ranks are assigned. Stats are
	/// listed in slot order: beauty, fashion, vital, action.
	/// </summary>
	public void SetGiftItem()
	{
		Color tempColor = new Color();
		string level,emblem;
		int[] idolCategory = {selectIdolData.Beauty,selectIdolData.Fashion,selectIdolData.Vital,selectIdolData.Action};
		int[] idolRank = {selectIdolData.bRank,selectIdolData.fRank,selectIdolData.vRank,selectIdolData.aRank};

		manager.SetGiftItemAtlas();
		for(int i = 0 ; i < 4 ; i++)
		{
			// Callbacks receive the slot index; ShowGiftInfoBox and OnShowRankPage add one to get
			// the gift id.
			GGPPanel.giftItem[i].id = i;
			GGPPanel.giftItem[i].OnShowGiftInfoBox = new GiftItem.ShowGiftInfoBox(ShowGiftInfoBox);
			GGPPanel.giftItem[i].OnShowRankPage = new GiftItem.ShowRankPage(OnShowRankPage);
			UIButtonColor tempColorButton = GGPPanel.giftItem[i].GiftBtn.GetComponent<UIButtonColor>();
			if(tempColorButton==null)
			{
				tempColorButton = GGPPanel.giftItem[i].GiftBtn.AddComponent<UIButtonColor>();
			}
			
			// Slot titles are text ids 112 to 115; ShowSpecialMParticle uses the same ids as
			// 111+clickItemID.
			GGPPanel.giftItem[i].Title.text = CommonData.Instance.uiContentTable.FindString(112+i);
			GGPPanel.giftItem[i].ChangeColor(ItemBgColor[i]);
			GGPPanel.giftItem[i].ValueBar.color = ItemSupBarColor[i];
			tempColorButton.pressed = ItemBgColor[i];
			tempColorButton.hover = ItemSupBarColor[i];
			
			GGPPanel.giftItem[i].GiftIcon.atlas = manager.SetAtlasReference("F4_RankIconAtlas");
			// Gift icons are table entries 4 to 7, the same ids as the free cards.
			GGPPanel.giftItem[i].GiftIcon.spriteName =CommonData.Instance.GiftListTable.Data[4+i].m_PicName;
			GGPPanel.giftItem[i].Value.text = idolCategory[i].ToString();
			GGPPanel.giftItem[i].SetBarLength(idolCategory[i]);
			GGPPanel.giftItem[i].RankNo.text = "  " + idolRank[i].ToString();
			
			// The gap to the next rank is the value of the rank above minus the
			// idol's own value. With next 480 and own 400, " 80" is shown in the item colour and
			// pulses. A gap over 100 is shown smaller, in grey, with the pulse off.
			if(idolRank[i] != 1)
			{
				// RankDicList[i+1] skips the total dictionary at index 0, so it reads this slot's
				// stat dictionary.
				if(ValueAtRank(RankDicList[i+1],idolRank[i]-1) - idolCategory[i] > 100)
				{
					GGPPanel.giftItem[i].RankDistance.gameObject.GetComponent<TweenScale>().enabled = false;
					GGPPanel.giftItem[i].RankDistance.color = ItemBgColor[4];
					GGPPanel.giftItem[i].RankDistance.gameObject.transform.localScale = new Vector3( 32f , 32f , 1f);
				}
				else
				{
					GGPPanel.giftItem[i].RankDistance.gameObject.GetComponent<TweenScale>().enabled = true;
					GGPPanel.giftItem[i].RankDistance.color = ItemBgColor[i];
					GGPPanel.giftItem[i].RankDistance.gameObject.transform.localScale = new Vector3( 50f , 50f , 1f);
				}
				GGPPanel.giftItem[i].RankDistance.text = " " + (ValueAtRank(RankDicList[i+1],idolRank[i]-1) - idolCategory[i]).ToString();
				GGPPanel.giftItem[i].SetTopRankValue(false);
			}
			else
			{
				GGPPanel.giftItem[i].RankDistance.gameObject.GetComponent<TweenScale>().enabled = false;
				GGPPanel.giftItem[i].RankDistance.gameObject.transform.localScale = new Vector3( 32f , 32f , 1f);
				GGPPanel.giftItem[i].RankDistance.text = CommonData.Instance.uiContentTable.FindString(107+i);
				GGPPanel.giftItem[i].SetTopRankValue(true);
			}

			GGPPanel.giftItem[i].GiftCount.text = AGBtn.GetFreeItemCount(i+4).ToString();
			
			if(AGBtn.GetFreeItemCount(i+4)>0)
			{
				GGPPanel.giftItem[i].EventPoint.SetActive(true);
			}
			else
			{
				GGPPanel.giftItem[i].EventPoint.SetActive(false);
			}
			
			// A slot flagged by the panel shows the result box and the bar-full effect once, and
			// the flag is then cleared.
			if(GGPPanel.giftItem[i].IsPlayParticle)
			{
				ShowGiveGiftResult(clickItemID);
				GGPPanel.giftItem[i].IsPlayParticle = false;
				//判斷送完禮物進度條是否滿了
				ShowSpecialMParticle();
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
			}
		}
	}
	
	/// <summary>
	/// Called after each gift, so it redraws the whole header and all four slots.
	/// </summary>
	public void setIdolValue()
	{
		GGPPanel.RankObj.transform.localPosition = new Vector3(-40f,365f,0f);
		
		if(selectIdolData!=null)
		{
			DownloadAgent.Instance.DownloadWithTexture(GGPPanel.Icon,selectIdolData.picName, null, null, WebAsync.DType.Png, "Name");
			
			// Ranks 1 to 3 use their own medal sprites and hide the digits; other ranks draw
			// digits through IconNum.
			if(selectIdolData.tRank == 1)
			{
				GGPPanel.TopRankIcon.gameObject.SetActive(true);
				GGPPanel.RankNumIcon[0].gameObject.SetActive(false);
				GGPPanel.RankNumIcon[1].gameObject.SetActive(false);
				GGPPanel.TopRankIcon.spriteName = "F4_p42";
			}
			else if(selectIdolData.tRank == 2)
			{
				GGPPanel.TopRankIcon.gameObject.SetActive(true);
				GGPPanel.RankNumIcon[0].gameObject.SetActive(false);
				GGPPanel.RankNumIcon[1].gameObject.SetActive(false);
				GGPPanel.TopRankIcon.spriteName = "F4_p42_1";
			}
			else if(selectIdolData.tRank == 3)
			{
				GGPPanel.TopRankIcon.gameObject.SetActive(true);
				GGPPanel.RankNumIcon[0].gameObject.SetActive(false);
				GGPPanel.RankNumIcon[1].gameObject.SetActive(false);
				GGPPanel.TopRankIcon.spriteName = "F4_p42_2";
			}
			else
			{
				GGPPanel.TopRankIcon.gameObject.SetActive(false);
				GGPPanel.RankNumIcon[0].gameObject.SetActive(true);
				GGPPanel.RankNumIcon[1].gameObject.SetActive(true);
				IconNum(selectIdolData.tRank);
			}
			GGPPanel.TopRankIcon.MakePixelPerfect();
			GGPPanel.Name.text = selectIdolData.idolName;
			GGPPanel.TotalValue.text = CommonData.Instance.uiContentTable.FindString(117) +  ": " + selectIdolData.TotalValue.ToString();
			GGPPanel.SetToTalBarLength(selectIdolData.TotalValue);
			SetGiftItem();
		}
	}
	
	/// <summary>
	/// Below 10 one digit is drawn at x -40. Otherwise two digits at x -64: rank 27 gives time_02
	/// and time_07.
	/// </summary>
	private void IconNum(int num)
	{
		if(num < 10)
		{
			GGPPanel.RankNumIcon[1].gameObject.SetActive(false);
			GGPPanel.RankNumIcon[0].spriteName = "time_0" + num.ToString();
			GGPPanel.RankObj.transform.localPosition = new Vector3(-40f,365f,0f);
		}
		else
		{
			GGPPanel.RankNumIcon[0].spriteName = "time_0" + (num/10).ToString();
			GGPPanel.RankNumIcon[1].spriteName = "time_0"	+ (num%10).ToString();
			GGPPanel.RankObj.transform.localPosition =new Vector3(-64f,365f,0f);
		}
	}
	
	/// <summary>
	/// Free gift cards are counted from the player's card album by id; no card means zero.
	/// </summary>
	public int GetFreeItemCount(int itemID)
	{
		if(GameApp.Instance.SelfData.FindCard(itemID.ToString())==null)
		{
			return 0;
		}
		else
		{
			return GameApp.Instance.SelfData.CardAlbum[itemID.ToString()].Amount;
		}
	}
	
	/// <summary>
	/// Passing -1 consumes one card.
	/// </summary>
	public void SetFreeItem(int itemID,int amount)
	{
		GameApp.Instance.SelfData.AddPlayerAttrByItemId(itemID,amount);
	}
	
	public void TeachingShowGiftInfoBox()
	{
		ShowGiftInfoBox(0);
	}
	
	/// <summary>
	/// Receives a zero-based slot. The tip position and clickItemID are set before the offline
	/// check, so they change even when the click is ignored. The offline check applies only from
	/// tutorial step 18 on.
	/// </summary>
	public void ShowGiftInfoBox(int id)
	{
		TipPos = GGPPanel.giftItem[id].gameObject.transform.localPosition;
		GameAudioManager.PlaySound("Sound/SE/Click");
		clickItemID = id+1;
		
		if(!manager.WebConnectState() && PlayerPrefs.GetInt(TeachScript.teachScript.PFKey,1)>=18)
		{
			return;
		}
			
		// Free card id is clickItemID+3, that is slot+4. With a card held, one is used and the
		// gift goes through with no box and no gold.
		if(GetFreeItemCount(clickItemID+3)>0)
		{
			SetFreeItem(clickItemID+3,-1);
			IsUseFreeItem = true;
			OnComfirmBtnClick();
		}
		else
		{
			IsUseFreeItem = false;
			if(manager.mainPage.GiftInfoBoxEnable)
			{
				// The box is built only when none is open, so repeated clicks do not stack boxes.
				if(tempGiftInfoBox==null)
				{
					GameObject obj = Resources.Load ("UI/Prefabs/" + "GiftInfoBox") as GameObject;
					tempGiftInfoBox = NGUITools.AddChild(panel,obj);
					tempGiftInfoBox.transform.localPosition = new Vector3(0f,0f,-100f);
					GiftInfoBox GIBox = tempGiftInfoBox.GetComponent<GiftInfoBox>();
					GIBox.OnChangeInfoBoxEnable = new GiftInfoBox.ChangeInfoBoxEnable(OnGiftInfoBoxEnable);
				
					string GiftIconName = GGPPanel.giftItem[id].GiftIcon.spriteName;
					
					GIBox.GiftIcon.GetComponent<UISprite>().spriteName = GiftIconName;
					GIBox.BgPlate.GetComponent<UIButtonMessage>().target = this.gameObject;
					GIBox.BgPlate.GetComponent<UIButtonMessage>().functionName = "OnGiftInfoBoxCancelClick";
					GIBox.GiftBtn.GetComponent<UIButtonMessage>().target = this.gameObject;
					GIBox.GiftBtn.GetComponent<UIButtonMessage>().functionName = "OnComfirmBtnClick";
				
					// Text ids 123 to 126 hold each slot's description. Each "<br>" becomes a
					// newline and the "<$t>" marker is replaced by the price: "Give <$t> gold"
					// with price 30 reads "Give 30 gold". Without the marker the text is left as
					// the prefab has it.
					string content = CommonData.Instance.uiContentTable.Data[123+id].m_Content;
					int Price = CommonData.Instance.GatherGoodsTable.Data[id+1].m_Price;
					
					string[] Res = content.Split (new string[]{"<br>"},System.StringSplitOptions.None);
					
					string CopyStr = string.Empty;
					for (int i = 0; i < Res.Length; i++) 
					{
						CopyStr += Res [i];
						if (i != Res.Length - 1) 
						{
							CopyStr += "\n";
						}
					}
					string[] st;
					st = CopyStr.Split (new string[]{"<$t>"},System.StringSplitOptions.None);
					if(st.Length>=2)
					{
						GIBox.Info.text = st[0] + Price.ToString() + st[1];
					}	
				}
			}
			else
			{
				// With the info box turned off, a paid gift goes straight to confirmation.
				OnComfirmBtnClick();
			}
		}
	}
	
	/// <summary>
	/// Queued gifts are flushed before leaving. From the rank button id is -1, so clickItemID
	/// becomes 0.
	/// </summary>
	public void OnShowRankPage(int id)
	{
		SendServerCost();
		GameAudioManager.PlaySound("Sound/SE/Click07");
		FakeHiding();
		clickItemID = id+1;
		OnShowAbilityRankPage();
	}
	
	private void OnShowAbilityRankPage()
	{
		// If the rank page already exists below this one, popping returns to it instead of pushing
		// a new one. Either way, back now leads to the menu page.
		if(!manager.IsAbilityRankPanelCreate)
		{
			FakeHiding();
			AbilityRankPage arp = manager.PushPage("AbilityRankPage") as AbilityRankPage;
			arp.PopIdolid = SelectID;
			arp.GetmidType = clickItemID;
			arp.IsPopToNewMainPage = false;
		}
		else
		{
			manager.PopPage();
		}
		manager.mainPage.OnBackBtnClick = new MainPage.HeadingBtnClick(manager.BackToMenuPageFunc);
		manager.SetBackFunction(manager.gameObject,"BackToMenuPageFunc");
	}
	
	/// <summary>
	/// The box's toggle is stored on the main page, so later paid clicks skip the box once it is
	/// turned off.
	/// </summary>
	private void OnGiftInfoBoxEnable(bool b,int itemId)
	{
		manager.mainPage.GiftInfoBoxEnable = b;	
	}
	
	private void OnGiftInfoBoxCancelClick()
	{
		GameObject.DestroyImmediate(tempGiftInfoBox);	
	}
	
	private void AddMarquee(GiveGiftPagePanel panel)
	{
		GameObject obj = (GameObject)Resources.Load("UI/Prefabs/"+"Marquee");
		panel.Marquee = NGUITools.AddChild(panel.Contents,obj);
		panel.Marquee.transform.localPosition = new Vector3(0f,0f,-50f);
		Marquee scrollmarquee = panel.Marquee.GetComponent<Marquee>();
		scrollmarquee.manager = manager;
		scrollmarquee.Mtype = Marquee.MarqueeType.HorizontalMove;
		scrollmarquee.defultInfo = CommonData.Instance.uiContentTable.FindString(238);
		scrollmarquee.DefultInfoPos = new Vector3(-350f,480f,-5f);
		scrollmarquee.GetGatherMarqueeInfoList();
	}
	
	/// <summary>
	/// Called by the accept button. With gifts queued it shows the waiting box and sends them, and
	/// OnClickSendServerCost opens the gift box when snedSeverItemCount falls to 0. With nothing
	/// queued the box opens at once, if there are gifts to open or the countdown has finished.
	/// </summary>
	private void sendInfoToServer()
	{
		int sendFlag = 0;
		snedSeverItemCount = 1;
		for(int i=0;i<4;i++)
		{
			if(costCount[i]>0)
			{
				sendFlag = 1;
			}
		}
		
		if(sendFlag==1)
		{
			manager.ShowWaitingBox();
			ClickSendServerCost();
		}
		else if(sendFlag==0)
		{
			if(manager.mainPage.GiftItemCount>0 || AGBtn.CountDownFinish)
			{
				AGBtn.ShowGiftBoxOpen();
			}
		}
		// Restarts the 15-second timer, so Update does not flush again right after this send.
		tempTime = 0f;
	}
	
	private void SetBonusLimitTime()
	{
		GetGatherUp();
		for(int i=0;i<4;i++)
		{
			// Bonus badges stay hidden before tutorial step 18.
			if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey,1)<18)
			{
				GGPPanel.GetComponent<GiveGiftPagePanel>().giftItem[i].Bonus.SetActive(false);
			}
			else
			{
				GGPPanel.GetComponent<GiveGiftPagePanel>().giftItem[i].Bonus.SetActive(GatherUpItem[i]);
			}
		}
	}
	/// <summary>
	/// Completes one gift. It charges gold unless a free card was used, raises the chosen stat, and
	/// checks for a rank-up in that stat and in the total. It then adds the gift to costCount and
	/// redraws the page. clickItemID must be 1 to 4 before the call.
	/// </summary>
	private void OnComfirmBtnClick()
	{
		if(!IsUseFreeItem)
		{
			// Gold is checked and deducted locally; the server only hears of the gift in the next
			// batch.
			if(GameApp.Instance.SelfData.GoldCoin<CommonData.Instance.GatherGoodsTable.Data[clickItemID].m_Price)
			{
				manager.ShowGoldNotEnough();
				return;
			}
			GameApp.Instance.SelfData.GoldCoin-=CommonData.Instance.GatherGoodsTable.Data[clickItemID].m_Price;
		}
		manager.mainPage.GiftItemCount++;
		BtnUpdateCount = 0;
		AGBtn.AddGiftCount();

		AGBtn.ShowAddAnimation();
		GameAudioManager.PlaySound("Sound/SE/Score04");
		GGPPanel.playGiveParticle(clickItemID);
		GGPPanel.IsShowSpacial = false;
		SetRaffleNum(1);
		
		// The branches below add the gift's table value to the stat, doubled when its GatherUpItem
		// flag is set: a value of 10 adds 20. Outside the tutorial they also add it to the client
		// cache, so the next initialIdolInfo keeps it.
		if(clickItemID == 1)
		{
			// During the tutorial, beauty gifts change only the shown idol, not the cache, and
			// move the teaching hint to the next text.
			if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey,1) <= 8)
			{
				if(selectIdolData != null)
				{
					selectIdolData.Beauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value;
					
					GameObject tempTeach = TeachScript.teachScript.getTeachObj();
					if(tempTeach!=null)
					{
						UILabel tempLabel = tempTeach.GetComponent<GiveGiftTeaching>().TeachingInfoBox.GetComponent<TeachingInfoBox>().infoLabel;
						tempLabel.text = CommonData.Instance.uiContentTable.FindString(LabelId);
						LabelId++;
					}
				}
			}
			else if(GatherUpItem[0])
			{
				selectIdolData.Beauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value*2;
				manager.mainPage.ClientidolData[selectIdolData.id].Beauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value*2;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankBeauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value*2;
			}
			else
			{
				selectIdolData.Beauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].Beauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankBeauty += CommonData.Instance.GatherGoodsTable.Data[1].m_Value;
			}
			
			// Rank-up is detected by beating the value of the rank just above.
			// ResetAbilityRank then climbs as many ranks as the new value passes.
			// ShowGiveGiftResult must run before ShowSpecialRParticle, which uses
			// giveGiftResultBox.
			if(selectIdolData!=null && selectIdolData.bRank!=1 && selectIdolData.Beauty > ValueAtRank(idolBRankDataDic,selectIdolData.bRank-1))
			{
				ShowGiveGiftResult(clickItemID);
				ShowSpecialRParticle();
				int tempIndex = CommonData.Instance.GatherGoodsTable.Data[clickItemID].m_WordList[5];
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().ResultInfo.text = CommonData.Instance.uiContentTable.FindString(tempIndex);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankName.text = CommonData.Instance.uiContentTable.FindString(112);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankValue.text = selectIdolData.Beauty.ToString();
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				// The rank dictionaries keep the values captured by GetAllRank, so every later
				// gift is compared with those same values.
				selectIdolData.bRank = ResetAbilityRank(selectIdolData.bRank,selectIdolData.Beauty,idolBRankDataDic);
			}
		}
		else if(clickItemID == 2)
		{
			if(GatherUpItem[1])
			{
				selectIdolData.Fashion += CommonData.Instance.GatherGoodsTable.Data[2].m_Value*2;
				manager.mainPage.ClientidolData[selectIdolData.id].Fashion += CommonData.Instance.GatherGoodsTable.Data[2].m_Value*2;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankFashion += CommonData.Instance.GatherGoodsTable.Data[2].m_Value*2;
			}
			else
			{
				selectIdolData.Fashion += CommonData.Instance.GatherGoodsTable.Data[2].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].Fashion += CommonData.Instance.GatherGoodsTable.Data[2].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankFashion += CommonData.Instance.GatherGoodsTable.Data[2].m_Value;
			}
			if(selectIdolData.fRank!=1 && selectIdolData.Fashion > ValueAtRank(idolFRankDataDic,selectIdolData.fRank -1))
			{
				ShowGiveGiftResult(clickItemID);
				ShowSpecialRParticle();
				int tempIndex = CommonData.Instance.GatherGoodsTable.Data[clickItemID].m_WordList[5];
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().ResultInfo.text = CommonData.Instance.uiContentTable.FindString(tempIndex);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankName.text = CommonData.Instance.uiContentTable.FindString(113);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankValue.text = selectIdolData.Fashion.ToString();
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				selectIdolData.fRank = ResetAbilityRank(selectIdolData.fRank,selectIdolData.Fashion,idolFRankDataDic);
			}
		}
		else if(clickItemID == 3)
		{
			if(GatherUpItem[2])
			{
				selectIdolData.Vital += CommonData.Instance.GatherGoodsTable.Data[3].m_Value*2 ;
				manager.mainPage.ClientidolData[selectIdolData.id].Vital += CommonData.Instance.GatherGoodsTable.Data[3].m_Value*2;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankVital += CommonData.Instance.GatherGoodsTable.Data[3].m_Value*2;
			}
			else
			{
				selectIdolData.Vital += CommonData.Instance.GatherGoodsTable.Data[3].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].Vital += CommonData.Instance.GatherGoodsTable.Data[3].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankVital += CommonData.Instance.GatherGoodsTable.Data[3].m_Value;
			}

			if(selectIdolData.vRank!=1 && selectIdolData.Vital > ValueAtRank(idolVRankDataDic,selectIdolData.vRank-1))
			{
				ShowGiveGiftResult(clickItemID);
				ShowSpecialRParticle();
				int tempIndex = CommonData.Instance.GatherGoodsTable.Data[clickItemID].m_WordList[5];
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().ResultInfo.text = CommonData.Instance.uiContentTable.FindString(tempIndex);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankName.text = CommonData.Instance.uiContentTable.FindString(114);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankValue.text = selectIdolData.Vital.ToString();
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				selectIdolData.vRank = ResetAbilityRank(selectIdolData.vRank,selectIdolData.Vital,idolVRankDataDic);
			}					
		}
		else if(clickItemID == 4)
		{
			if(GatherUpItem[3])
			{
				selectIdolData.Action += CommonData.Instance.GatherGoodsTable.Data[4].m_Value*2 ;
				manager.mainPage.ClientidolData[selectIdolData.id].Action += CommonData.Instance.GatherGoodsTable.Data[4].m_Value*2;
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankAction += CommonData.Instance.GatherGoodsTable.Data[4].m_Value*2;
			}
			else
			{
				selectIdolData.Action += CommonData.Instance.GatherGoodsTable.Data[4].m_Value;
				manager.mainPage.ClientidolData[selectIdolData.id].Action += CommonData.Instance.GatherGoodsTable.Data[4].m_Value; 
				manager.mainPage.ClientidolData[selectIdolData.id].TotalRankAction += CommonData.Instance.GatherGoodsTable.Data[4].m_Value;
			}
			
			if(selectIdolData.aRank!=1 && selectIdolData.Action > ValueAtRank(idolARankDataDic,selectIdolData.aRank-1))
			{
				ShowGiveGiftResult(clickItemID);
				ShowSpecialRParticle();
				int tempIndex = CommonData.Instance.GatherGoodsTable.Data[clickItemID].m_WordList[5];
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().ResultInfo.text = CommonData.Instance.uiContentTable.FindString(tempIndex);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankName.text = CommonData.Instance.uiContentTable.FindString(115);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankValue.text = selectIdolData.Action.ToString();
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				GameAudioManager.PlayMultiSound("Sound/SE/GatherFinish");
				selectIdolData.aRank = ResetAbilityRank(selectIdolData.aRank,selectIdolData.Action,idolARankDataDic);
			}
		}
		
		if(selectIdolData!=null)
		{
			// Unlike the stat ranks, the total rank moves up at most one place per gift.
			selectIdolData.TotalValue = selectIdolData.Beauty+selectIdolData.Fashion+selectIdolData.Vital+selectIdolData.Action;
			if(selectIdolData.tRank!=1 && selectIdolData.TotalValue > ValueAtRank(idolTRankDataDic,selectIdolData.tRank -1))
			{
				selectIdolData.tRank--;
			}
			
			// Queues the gift for the next SendMultiGift batch.
			costCount[clickItemID-1]++;
			setIdolValue();
			GameObject.DestroyImmediate(tempGiftInfoBox);
			
			ShowUpValueTip();
			// A rank-up already created and filled the result box; otherwise a plain result box is
			// shown here.
			if(giveGiftResultBox==null)
			{
				ShowGiveGiftResult(clickItemID);
				giveGiftResultBox.GetComponent<GiveGiftResultBox>().ShowResultInfoBox(GiveGiftResultBox.infoType.Normal,clickItemID);
			}
		}
	}
	
	/// <summary>
	/// Needs giveGiftResultBox to exist, so ShowGiveGiftResult must run first. The accept icon and
	/// heading it hides come back through OpenAGBtn when the box closes.
	/// </summary>
	private void ShowSpecialRParticle()
	{
		AGBtn.BtnIconEnable(false);
		manager.mainPage.OldHeadingEnable(false);
		GGPPanel.IsShowSpacial = true;
		GGPPanel.OpenPlate(3, true);
		GGPPanel.ReAddParticleObj();
		giveGiftResultBox.GetComponent<GiveGiftResultBox>().ShowResultInfoBox(GiveGiftResultBox.infoType.RankUp,clickItemID);
	}
	
	/// <summary>
	/// Same effect as ShowSpecialRParticle with the bar-full message. For a new player the tutorial
	/// panel is closed and the box gets the callback that continues the teaching.
	/// </summary>
	private void ShowSpecialMParticle()
	{
		AGBtn.BtnIconEnable(false);
		manager.mainPage.OldHeadingEnable(false);
		GGPPanel.IsShowSpacial = true;
		GGPPanel.OpenPlate(3, true);
		GGPPanel.ReAddParticleObj();
		if(GameApp.Instance.SelfData.IsNewPlayer)
		{
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().OnNewPlayerTeaching = new GiveGiftResultBox.NewPlayerTeaching(NewPlayerTeaching);
			TeachScript.teachScript.CloseNewTeaching();
		}
		giveGiftResultBox.GetComponent<GiveGiftResultBox>().ShowResultInfoBox(GiveGiftResultBox.infoType.BarMax,clickItemID);
		giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankName.text = CommonData.Instance.uiContentTable.FindString(111+clickItemID);
		// Any clickItemID other than 1, 2 or 3 shows the action value.
		giveGiftResultBox.GetComponent<GiveGiftResultBox>().RankValue.text = clickItemID == 1?selectIdolData.Beauty.ToString():clickItemID == 2?selectIdolData.Fashion.ToString():clickItemID == 3?selectIdolData.Vital.ToString():selectIdolData.Action.ToString();
	}
	
	/// <summary>
	/// Climbs while the value beats the value of the rank above. Example: with the dictionary
	/// {1:900, 2:700, 3:500}, a value of 800 at rank 3 moves to rank 2 and stops, because 800 does
	/// not exceed 900. Rank 1 is never passed.
	/// </summary>
	private int ResetAbilityRank(int nowRank,int abilityValue,Dictionary<int,int> DataDic)
	{
		bool Isended = true;
		
		while(Isended == true)
		{
			if(nowRank != 1 && abilityValue > ValueAtRank(DataDic,nowRank-1))
			{
				nowRank--;
			}
			else
			{
				Isended = false;
			}
		}
		
		return nowRank;
	}
	
	/// <summary>
	/// Walks positions 1..Count and counts each new value as the next dense rank. With {1:900,
	/// 2:700, 3:700, 4:500}, rank 3 returns 500. Past the last distinct value it returns the
	/// smallest value, and an empty dictionary returns 0.
	/// </summary>
	private int ValueAtRank(Dictionary<int,int> DataDic,int rank)
	{
		int r = 0;
		int last = 0;
		for(int i=1;i<=DataDic.Count;i++)
		{
			if(i==1 || DataDic[i]!=last)
			{
				r++;
				last = DataDic[i];
			}
			if(r==rank)
			{
				return last;
			}
		}
		return last;
	}
	
	/// <summary>
	/// Builds the result box only when none exists. Unity's null check is also true for a destroyed
	/// object, so a closed box is built anew. The integer Range excludes its upper bound, so the
	/// random text comes from word slots 0 to MAX_WORD_SIZE-2.
	/// </summary>
	private void ShowGiveGiftResult(int id)
	{
		if(giveGiftResultBox==null)
		{
			GameObject obj = Resources.Load ("UI/Prefabs/" + "GiveGiftResultBox") as GameObject;
			int randIndex = UnityEngine.Random.Range(0,Game.GatherGoodsInfo.MAX_WORD_SIZE-1);
			int index = CommonData.Instance.GatherGoodsTable.Data[id].m_WordList[randIndex];
			giveGiftResultBox = NGUITools.AddChild(panel,obj);
			giveGiftResultBox.transform.localPosition = new Vector3(0f,0f,-600f);
			giveGiftResultBox.transform.localScale = new Vector3(1f,1f,1f);
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().ResultInfo.text = CommonData.Instance.uiContentTable.FindString(index);
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().IdolID = selectIdolData.id;
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().SetIdolPic(selectIdolData.bodyPicName);
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().IdolName = selectIdolData.idolName;
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().OnGetVoiceID = new GiveGiftResultBox.GetVoiceID(RandomThanksVoice);
			// The fans-info listener is registered before the request, so the response fills this
			// box.
			GameApp.Instance.MsgHandler.Listener.OnGetIdolSupportInfo = new MsgListener.Callback (giveGiftResultBox.GetComponent<GiveGiftResultBox>().SetFansInfo);
			GameApp.Instance.MsgHandler.GetIdolSupportInfo();
	
			giveGiftResultBox.layer = LayerMask.NameToLayer("GUI2");
			giveGiftResultBox.GetComponent<GiveGiftResultBox>().OnInfoBoxCloseCallBack = new GiveGiftResultBox.InfoBoxCloseCallBack(OpenAGBtn);
		}
	}
	
	/// <summary>
	/// Close callback of the result box; it restores what ShowSpecialRParticle and
	/// ShowSpecialMParticle hid.
	/// </summary>
	private void OpenAGBtn()
	{
		manager.mainPage.OldHeadingEnable(true);
		AGBtn.BtnIconEnable(true);
	}
	
	/// <summary>
	/// Tip text ids 128 to 131 follow the gift id. The tween is moved 100 to the left and runs from
	/// 150 to 350 above the clicked slot. A slot at y -200 floats from -50 to 150.
	/// </summary>
	private void ShowUpValueTip()
	{
		GameObject obj = (GameObject)Resources.Load ("UI/Prefabs/" + "ButtonSupportTip");
		GameObject tempTipobj = NGUITools.AddChild(panel,obj);
		switch(clickItemID)
		{
		case 1:
			tempTipobj.GetComponent<ButtonSupportTip>().TipInfo.text = CommonData.Instance.uiContentTable.FindString(128);
			break;
		case 2:
			tempTipobj.GetComponent<ButtonSupportTip>().TipInfo.text = CommonData.Instance.uiContentTable.FindString(129);
			break;
		case 3:
			tempTipobj.GetComponent<ButtonSupportTip>().TipInfo.text = CommonData.Instance.uiContentTable.FindString(130);
			break;
		case 4:
			tempTipobj.GetComponent<ButtonSupportTip>().TipInfo.text =CommonData.Instance.uiContentTable.FindString(131);
			break;
		}
		tempTipobj.GetComponent<ButtonSupportTip>().TipInfo.color = Color.black;
		Vector3 FromPosition = tempTipobj.GetComponent<TweenPosition>().from;
		FromPosition.x-=100f;
		FromPosition.y = TipPos.y + 150f;
		FromPosition.z = -150f;
		tempTipobj.GetComponent<TweenPosition>().from = FromPosition;
		FromPosition = tempTipobj.GetComponent<TweenPosition>().to;
		FromPosition.x-=100f;
		FromPosition.y = TipPos.y + 350f;
		FromPosition.z = -150f;
		tempTipobj.GetComponent<TweenPosition>().to = FromPosition;
	}
	
	/// <summary>
	/// Batches the per-item counts into one SendMultiGift call. It is skipped while a send is in
	/// flight, and costCount then keeps growing, so the next call includes those gifts. The counts
	/// are zeroed before the request. IsStartSendServer is cleared by any response, and a response
	/// with a nonzero ErrorCode puts the sent counts back.
	/// </summary>
	private void SendServerCost()
	{
		if(!IsStartSendServer)
		{
			GameApp.Instance.MsgHandler.Listener.OnSendMultiGift = new MsgListener.Callback(OnClickSendServerCost);
			List<int> itemID = new List<int>();
			List<int> amount = new List<int>();
			bool flag = false;
			for(int i=0;i<4;i++)
			{
				// All four ids are always sent, with zero for unused slots: counts {2,0,1,0} give
				// ids [1,2,3,4] and amounts [2,0,1,0].
				itemID.Add(i+1);
				amount.Add(costCount[i]);
				sentCount[i] = costCount[i];
				if(costCount[i]>0)
				{
					flag = true;
				}
				costCount[i] = 0;
			}
			
			if(flag)
			{
				IsStartSendServer = true;
				GameApp.Instance.MsgHandler.SendMultiGift(activityID,selectIdolData.id,itemID,amount);
			}
		}
	}
	
	/// <summary>
	/// Same batch as SendServerCost but without the in-flight check, so a click from the accept
	/// button always sends.
	/// </summary>
	private void ClickSendServerCost()
	{
		GameApp.Instance.MsgHandler.Listener.OnSendMultiGift = new MsgListener.Callback(OnClickSendServerCost);
		List<int> itemID = new List<int>();
		List<int> amount = new List<int>();
		bool flag = false;
		for(int i=0;i<4;i++)
		{
			itemID.Add(i+1);
			amount.Add(costCount[i]);
			sentCount[i] = costCount[i];
			if(costCount[i]>0)
			{
				flag = true;
			}
			costCount[i] = 0;
		}
		
		if(flag)
		{
			IsStartSendServer = true;
			GameApp.Instance.MsgHandler.SendMultiGift(activityID,selectIdolData.id,itemID,amount);
		}
	}
	
	/// <summary>
	/// Any response clears the in-flight flag and the waiting box. On success each reward entry
	/// adds its amount to the main page's gift info and counts one more reward.
	/// </summary>
	private void OnClickSendServerCost(WebMsg msg)
	{
		manager.CloseWaitingBox();
		IsStartSendServer = false;
		if (msg.ErrorCode == 0)
		{
			IsStartSendServer = false;
			SendMultiGift Info = (SendMultiGift)msg;
			for(int i=0;i<Info.m_RewardList.Count;i++)
			{
				manager.mainPage.GiftInfoDic[Info.m_RewardList[i].ID].amount+=Info.m_RewardList[i].Amount;
				manager.mainPage.GiftInfoDic[Info.m_RewardList[i].ID].count+=1;
			}
			// The periodic and rank-page flushes use this callback too, so they also decrement the
			// counter.
			snedSeverItemCount--;
			if(snedSeverItemCount==0)
			{
				AGBtn.ShowGiftBoxOpen();
			}
		}
		else
		{
			RestoreSentCount();
		}
	}
	
	private void RestoreSentCount()
	{
		for(int i=0;i<4;i++)
		{
			costCount[i] += sentCount[i];
		}
	}
	
	/// <summary>
	/// Leaving waits for queued gifts to reach the server. With nothing queued it leaves at once.
	/// If the send fails, the counts are restored and the page stays open.
	/// </summary>
	public void BackBtnClick()
	{
		GameApp.Instance.MsgHandler.Listener.OnSendMultiGift = new MsgListener.Callback(OnBackBtnClick);
		List<int> itemID = new List<int>();
		List<int> amount = new List<int>();
		bool flag = false;
		for(int i=0;i<4;i++)
		{
			itemID.Add(i+1);
			amount.Add(costCount[i]);
			sentCount[i] = costCount[i];
			if(costCount[i]>0)
			{
				flag = true;
			}
			costCount[i] = 0;
		}
		
		if(flag)
		{
			IsStartSendServer = true;
			GameApp.Instance.MsgHandler.SendMultiGift(activityID,selectIdolData.id,itemID,amount);
		}
		else
		{
			OnBackBtnClick();
		}
	}
	
	/// <summary>
	/// Response to the batch sent on back. On success rewards are recorded and the leave animation
	/// starts; on failure the counts return to costCount.
	/// </summary>
	private void OnBackBtnClick(WebMsg msg)
	{
		IsStartSendServer = false;
		if (msg.ErrorCode == 0)
		{
			SendMultiGift Info = (SendMultiGift)msg;
			for(int i=0;i<Info.m_RewardList.Count;i++)
			{
				manager.mainPage.GiftInfoDic[Info.m_RewardList[i].ID].amount+=Info.m_RewardList[i].Amount;
				manager.mainPage.GiftInfoDic[Info.m_RewardList[i].ID].count+=1;
			}
			GameAudioManager.PlaySound("Sound/SE/Return");
			// The animation calls BackLeaveAniDone by name when it ends.
			PlayLeaveAnimation("BackLeaveAniDone");
			Debug.Log("SendGiftCostItemFinish!");
		}
		else
		{
			RestoreSentCount();
		}
	}
	
	private void OnBackBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		PlayLeaveAnimation("BackLeaveAniDone");
		Debug.Log("SendGiftCostItemFinish!");
	}
	
	/// <summary>
	/// Final step of leaving: hides the heading and pops this page.
	/// </summary>
	private void BackLeaveAniDone()
	{
		manager.mainPage.HeadingEnable(false);
		manager.PopPage();
	}
	#endregion
	
	/// <summary>
	/// Last flush, so gifts queued since the last send are still reported when the object goes
	/// away.
	/// </summary>
	void OnDestroy()
	{
		SendServerCost();
	}
}
