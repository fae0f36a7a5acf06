/*
 * Runs the prediction screen: a five-slot carousel of idol portraits whose centre entry (index 2
 * of mIdolData) can be predicted, shows a finished prediction, or reveals the result with vote
 * bars and a win streak. SetupUI builds the panel from prefabs when the page is shown. PanelInit
 * later fills mIdolData, mItemData and the tips from a server reply and PredictionTable rows. Both
 * end in ResetSetCompetitorInfo, which redraws every slot for the current rotation. Tapping a
 * portrait hides the contents and pushes IdolPredictionPage, which reports back through
 * ReSetIdolData and AddOnlineNum. voteID and activityID survive that push, so showing this page
 * again rebuilds it from cached data; Hide resets them to -1.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class PredictionPage : UIPageManager.UIPage {
	private GameObject panel = null;
	private GameObject acceptGiftBtn;
	private AcceptGiftBtn AGBtn;
	/// <summary>
	/// Both IDs are -1 until a caller assigns them. Update polls only while voteID is set, and
	/// SetupUI restores cached state only while both are set.
	/// </summary>
	public int activityID = -1;
	public int voteID = -1;
	/// <summary>
	/// The five answer options built by SetSelectItem. The option with item ID n sits at index n-1,
	/// so item IDs 1–5 map to indexes 0–4.
	/// </summary>
	public List<itemData> mItemData;//limit cnt = 5
	public class itemData{
		public int nameID;
		public int infoWordID;
		public string iconName = string.Empty;
	}
	
	private UIPageManager manager;
	private PredictionPagePanel PPPanel;
	private IdolPredictionPage idolPredictionPage;
	
	/// <summary>
	/// Idols of the current vote in carousel order. ResetSetCompetitorInfo rotates this list and
	/// draws indexes 0–4, and index 2 is the centre that every prediction, tip and result method
	/// reads. It needs at least five entries, since those methods index 0 to 4 directly.
	/// </summary>
	public List<idolData> mIdolData;//limit cnt = 5
	public class idolData{
		public int id;
		public string name = string.Empty;
		public string picName = string.Empty;
		public bool IsPrediction;
		/// <summary>
		/// Chosen item IDs from 1 to 5, where 0 means no pick in that slot. The -1 values last only
		/// until PanelInit fills them.
		/// </summary>
		public int[] predictID = new int[2]{-1,-1};
		public int totalVoteNum;//投票總數
		public int[] itemVoteNum = new int[5];//項目的投票數
		/// <summary>
		/// ShowResultPage reads index ResultItemID-1, so this must be 1–5 before a result is
		/// revealed.
		/// </summary>
		public int ResultItemID = -1;
	}
	
	public PredictionPage () {
	}
	
	public override void Initialize (UIPageManager manager) {
		this.manager = manager;
	}
	
	public override UIPanel PagePanel {
		get {
			return this.panel.GetComponent<UIPanel>();
		}
	}
	
	public override GameObject PageContents {
		get { 
			return this.panel.GetComponent<PredictionPagePanel>().Contents;
		}
	}
		
	public override string Name { 
		get { 
			return "PredictionPage";
		}
	}
	
	private List<string> atlasList;
	/// <summary>
	/// Destroys any panel left from an earlier showing before building a fresh one under the given
	/// page's panel, so repeated Show calls don't stack copies.
	/// </summary>
	public override void Show(UIPageManager.UIPage p) {
		if( this.panel != null )
		{
			GameObject.DestroyImmediate( this.panel );
		}
			
		SetupUI( p.PagePanel.gameObject );	
	}

	/// <summary>
	/// Shows a message box on this panel built from three content-table strings, turning the body's
	/// &lt;br&gt; tags into newlines.
	/// </summary>
	public void AddAnnouncement()
	{
		string re 		= CommonData.Instance.uiContentTable.FindString( 542 );
		string reTitle 	= CommonData.Instance.uiContentTable.FindString( 515 );
		string reClose 	= CommonData.Instance.uiContentTable.FindString( 541 );
		
		re = re.Replace( "<br>", "\n" );
		
		CDaemon<CUIManager>.Instance.UIMessage(panel.transform, re, reTitle, this.gameObject, string.Empty, true, reClose, true);
	}

	float updateOnlineNumTime = 0f;
	/// <summary>
	/// Refreshes the participant count after more than 30 seconds by re-requesting the vote data.
	/// The timer keeps growing while voteID is -1, so the first frame after a vote is loaded sends
	/// a request at once. The handler is assigned just before each request because the listener
	/// slot holds a single callback.
	/// </summary>
	void Update() {
		updateOnlineNumTime += Time.deltaTime;
		if (updateOnlineNumTime > 30){
			if (voteID != -1){
				GameApp.Instance.MsgHandler.Listener.OnGetPredictionIdolData = ResetOnlineNum;
				GameApp.Instance.MsgHandler.GetPredictionIdolData(activityID);
				updateOnlineNumTime = 0f;
			}
		}
	}

	private void SetupUI(GameObject parent)
	{
		// The header back button and the named back function both route to BackBtnClick.
		if (manager != null)
		{
			manager.mainPage.SetHeading(MainPage.HeadingType.Info, 527);
			manager.mainPage.OnBackBtnClick = this.BackBtnClick;
			manager.SetBackFunction(this.gameObject, "BackBtnClick");
			manager.mainPage.SetMainMenuEnble(true);
			manager.mainPage.HeadingInfoBtnEnable(false);
		}	

		// Builds eleven atlas names: the rank icon atlas, item atlases 01–09, and 11. SearchAtlas
		// looks through this list when an item icon isn't in a sprite's current atlas.
		atlasList = new List<string>();
		atlasList.Add("F4_RankIconAtlas");
		for(int i = 1; i < 10; i++){
			atlasList.Add("F4_ItemAtlas_0"+i);
		}
		atlasList.Add("F4_ItemAtlas_11");
		manager.SetPredictionItemAtlas(atlasList);
		
		//gen panel
		GameObject PPPrefab = Resources.Load( "UI/Prefabs/PredictionPagePanel" ) as GameObject;
		this.panel = NGUITools.AddChild(parent, PPPrefab);
		this.PPPanel = panel.GetComponent<PredictionPagePanel>();
		// Lets the panel trigger ResetSetCompetitorInfo with a turn direction.
		PPPanel.OnResetInfo = ResetSetCompetitorInfo;
		// Must follow the PPPanel assignment, because the marquee is parented under
		// PPPanel.Contents.
		AddMarquee();
		
		GameObject AGBPrefab = Resources.Load( "UI/Prefabs/AcceptGiftBtn" ) as GameObject;
		acceptGiftBtn = NGUITools.AddChild(this.panel,AGBPrefab);
		AGBtn = acceptGiftBtn.GetComponent<AcceptGiftBtn>();
		AGBtn.OnGiftBtnClick = GiftOpen;
		AGBtn.manager = manager;
		// The badge shows the pending gift count and is left blank at zero.
		if(manager.mainPage.GiftItemCount > 0)
			AGBtn.count.text = manager.mainPage.GiftItemCount.ToString();
		else
			AGBtn.count.text = string.Empty;
		acceptGiftBtn.transform.localPosition = new Vector3(0f,0f,-550f);
		
		// Portraits and data bars must exist before ResetSetCompetitorInfo or ShowResultPage index
		// idolPicList and DataBarList.
		AddCompetitorPic();
		// LookResultBtn calls ShowResultPage by name, so renaming that method breaks the button.
		PPPanel.LookResultBtn.target = this.gameObject;
		PPPanel.LookResultBtn.functionName = "ShowResultPage";

		AddDataBar();
		
		// Both IDs are still set when the page is shown again after FakeHiding, which keeps them,
		// whereas Hide clears them. In that case the page is redrawn from the cached mIdolData,
		// onlineNum and CWin without waiting for a server reply.
		if(voteID != -1 && activityID != -1){
			PPPanel.setNum(onlineNum,CWin);
			
			int TID = CommonData.Instance.PredictionTable.Data[voteID].m_TipID;
			PPPanel.Marquee.GetComponent<Marquee>().MarqueeLabel.text = CommonData.Instance.uiContentTable.FindString(TID);
			TID = CommonData.Instance.PredictionTable.Data[voteID].m_TipID2;
			PPPanel.Tip.text = CommonData.Instance.uiContentTable.FindString(TID);
			
			ResetSetCompetitorInfo(0); 
		}
	}
	
	/// <summary>
	/// Records, per idol ID, whether that idol's result has been revealed. ShowResultPage uses it
	/// so the streak changes once per idol, and ResetSetCompetitorInfo uses it to reopen a revealed
	/// result directly.
	/// </summary>
	public Dictionary<int,bool> IsShowResult;
	private int showResultActivityID = -1;
	/// <summary>
	/// Clears both IDs so the next Show waits for PanelInit instead of taking SetupUI's cached
	/// branch. mIdolData, IsShowResult, onlineNum and CWin are kept.
	/// </summary>
	public override void Hide () {
		GameObject.DestroyImmediate(panel);
		GameObject.DestroyImmediate(PPPanel);
		
		//reset ans
		voteID = -1;
		activityID = -1;
		
		CleanUp();
	}
	
	private void CleanUp() {
		panel = null;
		PPPanel = null;
	}
	
	/// <summary>
	/// Removes only the visible contents when a child page is pushed. Panel, IDs and data stay, so
	/// Show can rebuild later and pending portrait callbacks stop at their Contents check.
	/// </summary>
	private void FakeHiding(){
		GameObject.DestroyImmediate(PPPanel.Contents);
		CleanPart();
	}
	
	private void CleanPart()
	{
	}
	
	/// <summary>
	/// Builds mIdolData from the table row's idol IDs, pairing slot i of the row with entry i of
	/// the server message's prediction info.
	/// </summary>
	public void PanelInit(int id,WebMsg msg){
		GetPredictionIdolData MsgHandler = (GetPredictionIdolData)msg;
		mIdolData = new List<idolData>();
		for(int i =0;i <= PredictionInfo.MAX_IDOL_SIZE;i++){
			// Table slots are filled up to the first zero ID. The rest of the setup runs in the
			// branch for that first empty slot, or after the last slot, and the break then ends the loop.
			if(i < PredictionInfo.MAX_IDOL_SIZE && CommonData.Instance.PredictionTable.Data[id].m_idolID[i] != 0){
				idolData tempData = new idolData();
				tempData.id = CommonData.Instance.PredictionTable.Data[id].m_idolID[i];
				tempData.name = CommonData.Instance.boysDataTable.Data[tempData.id].m_Name;
				tempData.picName = CommonData.Instance.boysDataTable.Data[tempData.id].m_BodyPic;
				tempData.IsPrediction = MsgHandler.m_PredictionInfo[i].IsPredicted;
				// Stays true only while every idol read so far is unpredicted; the guard keeps it
				// false once any idol is predicted. For example, predictions no, yes, no leave it
				// false.
				if(firstPrediction)
					firstPrediction = tempData.IsPrediction == true? false : true;
				tempData.predictID[0] = MsgHandler.m_PredictionInfo[i].PredictionItem1;
				tempData.predictID[1] = MsgHandler.m_PredictionInfo[i].PredictionItem2;
				tempData.totalVoteNum = MsgHandler.m_PredictionInfo[i].PredictionTotal;
				tempData.itemVoteNum[0] = MsgHandler.m_PredictionInfo[i].PredictionOption1;
				tempData.itemVoteNum[1] = MsgHandler.m_PredictionInfo[i].PredictionOption2;
				tempData.itemVoteNum[2] = MsgHandler.m_PredictionInfo[i].PredictionOption3;
				tempData.itemVoteNum[3] = MsgHandler.m_PredictionInfo[i].PredictionOption4;
				tempData.itemVoteNum[4] = MsgHandler.m_PredictionInfo[i].PredictionOption5;
				tempData.ResultItemID = MsgHandler.m_PredictionInfo[i].PredictionResultItem;
				mIdolData.Add(tempData);
			}else{
				onlineNum = MsgHandler.participants;
				PPPanel.setNum(onlineNum,CWin);
				
				int TID = CommonData.Instance.PredictionTable.Data[id].m_TipID;
				PPPanel.Marquee.GetComponent<Marquee>().MarqueeLabel.text = CommonData.Instance.uiContentTable.FindString(TID);
				TID = CommonData.Instance.PredictionTable.Data[id].m_TipID2;
				PPPanel.Tip.text = CommonData.Instance.uiContentTable.FindString(TID);
				
				// Option data must be loaded before ResetSetCompetitorInfo, whose tip and result
				// paths index mItemData.
				SetSelectItem(id);
				// Created again only for another activity, so the shown-result flags (and the
				// streak rule that depends on them) survive the page being rebuilt.
				if(IsShowResult == null || showResultActivityID != activityID){
					showResultActivityID = activityID;
					IsShowResult = new Dictionary<int, bool>();
					for(int j = 0; j < mIdolData.Count;j++)
						IsShowResult.Add(mIdolData[j].id,false);
				}
				
				ResetSetCompetitorInfo(0); 
				break;//資料塞完,跳離該table ReadData迴圈
			}
		}
	}
	
	/// <summary>
	/// Plays the opening effect, which its SelfDestroy removes after 10 seconds, and lists the
	/// gifts. Only then does it zero each count and amount in the shared gift dictionary and the
	/// pending count, since ShowGiftItem receives that dictionary.
	/// </summary>
	private void ShowGiftBoxOpen(){
		GameObject go = NGUITools.AddChild ( manager.ParticleCamera, AGBtn.ParticleGiftBoxOpenRef ); 
		go.transform.localPosition = new Vector3 ( 0, -0.45f, 0);
		
		go.GetComponent<SelfDestroy>().timeToDestroy = 10.0f;
		AGBtn.ShowGiftItem(manager.mainPage.GiftInfoDic);
		
		foreach(KeyValuePair<int, MainPage.GiftItemInfo> pair in manager.mainPage.GiftInfoDic){
			pair.Value.count = 0;
			pair.Value.amount = 0;
		}
		AGBtn.count.text = string.Empty;
		manager.mainPage.GiftItemCount = 0;
	}
	
	/// <summary>
	/// Tapping the button with nothing pending does nothing.
	/// </summary>
	private void GiftOpen(){
		if(manager.mainPage.GiftItemCount > 0)
			ShowGiftBoxOpen();
	}
	
	/// <summary>
	/// Creates the five portrait slots in order, named 00CompetitorPic to 04CompetitorPic. Every
	/// slot sends ShowIdolPredictionPage to this object, and that method always opens the centre
	/// idol rather than the tapped one.
	/// </summary>
	public void AddCompetitorPic(){
		GameObject CPPrefab = Resources.Load( "UI/Prefabs/CompetitorPic" ) as GameObject;
		PPPanel.idolPicList = new List<GameObject>();
		for(int i = 0;i < 5;i++){
			GameObject go = NGUITools.AddChild(PPPanel.IdolGrid.gameObject,CPPrefab);
			go.name = "0" + i + "CompetitorPic";
			go.GetComponent<UIButtonMessage>().target = this.gameObject;
			go.GetComponent<UIButtonMessage>().functionName = "ShowIdolPredictionPage";
			go.GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.Normal);
			PPPanel.idolPicList.Add(go);
		}
		PPPanel.IdolGrid.Reposition();
	}
	
    //IdolPrediction
	public void ShowIdolPredictionPage()
	{
		FakeHiding();
		idolPredictionPage = manager.PushPage("IdolPredictionPage") as IdolPredictionPage;
		idolPredictionPage.activityID = activityID;
		idolPredictionPage.voteID = voteID;
		idolPredictionPage.selectIdolID = mIdolData[2].id;
		idolPredictionPage.IsFirstPrediction = firstPrediction;
		idolPredictionPage.OnReSetIdolData = ReSetIdolData;
		idolPredictionPage.OnFakeAddOnlineNum = AddOnlineNum;
		idolPredictionPage.PanelInit(voteID);
	}
	
	/// <summary>
	/// Places the marquee in front of the contents at z -50 in vertical-drag mode. SetupUI and
	/// PanelInit fill its label afterwards.
	/// </summary>
	private void AddMarquee(){
		GameObject MQResource = Resources.Load( "UI/Prefabs/Marquee" ) as GameObject;
		PPPanel.Marquee = NGUITools.AddChild(PPPanel.Contents,MQResource);
		PPPanel.Marquee.transform.localPosition = new Vector3(0f,0f,-50f);
		Marquee a = PPPanel.Marquee.GetComponent<Marquee>();
		a.Mtype = Marquee.MarqueeType.verticalDrag;
	}
	
	//換人
	public void ResetSetCompetitorInfo(int turnTo)
	{
		if(turnTo<0){
			mIdolData.Add(mIdolData [0]);
			mIdolData.RemoveRange(0,1);
		}else if(turnTo>0){
			mIdolData.Insert(0,mIdolData[mIdolData.Count-1]);
			mIdolData.RemoveRange(mIdolData.Count-1,1);
		}
				
		string[] picName = {mIdolData[0].picName,mIdolData[1].picName,mIdolData[2].picName,
							mIdolData[3].picName,mIdolData[4].picName};
		GetIdolPic(picName);
		
		// Every slot is first reset to the normal, disabled look without the finish icon, so the
		// previous centre's finished or result state doesn't linger after a turn.
		for(int i = 0;i < 5;i++){
			
			DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[i].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[i].picName
				,null,null,WebAsync.DType.Png,"PredictionPage");
			PPPanel.idolPicList[i].GetComponent<CompetitorPic>().CName.text = mIdolData[i].name;
			PPPanel.idolPicList[i].GetComponent<CompetitorPic>().IdolPicEnable(false);	
			PPPanel.idolPicList[i].GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.Normal);
			PPPanel.idolPicList[i].GetComponent<CompetitorPic>().FinishIcon.SetActive(false);
		}
		
		// Only the centre decides the tip panel. An unpredicted idol shows the tip and enables its
		// portrait; a predicted but unrevealed idol shows the finished summary; a revealed result
		// is shown again through ShowResultPage.
		if(mIdolData[2].IsPrediction == false){
			//可被預測
			PPPanel.SetTipInfo(PredictionPagePanel.TipType.TipPage);
			PPPanel.idolPicList[2].GetComponent<CompetitorPic>().IdolPicEnable(true);
		}else{
			//已被預測
			PPPanel.idolPicList[2].GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.FinishPredictionType);
			
			if(IsShowResult[mIdolData[2].id] == false){
				SetFTypeTip();
				//finish
				PPPanel.SetTipInfo(PredictionPagePanel.TipType.FinishPage);
			}else{
				ShowResultPage();
			}
		}
	}
	
	/// <summary>
	/// Requests each slot's texture with a per-slot callback that checks the download against
	/// whichever idol occupies that slot when it completes.
	/// </summary>
	private void GetIdolPic(string[] pName){
		DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[0].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[0].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic1 ),null,WebAsync.DType.Png,"PredictionPage");
		DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[1].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[1].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic2 ),null,WebAsync.DType.Png,"PredictionPage");
		DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[2].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[2].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic3 ),null,WebAsync.DType.Png,"PredictionPage");
		DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[3].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[3].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic4 ),null,WebAsync.DType.Png,"PredictionPage");
		DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[4].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[4].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic5 ),null,WebAsync.DType.Png,"PredictionPage");
	}
	
	/// <summary>
	/// Runs when slot 0's download finishes. While the panel and its contents exist, it compares
	/// the texture's name with the slot's current picName and, if they differ, requests again with
	/// itself as the callback. This covers a turn that moved another idol into the slot before the
	/// earlier download landed, and it repeats until the names match or the page is torn down.
	/// </summary>
	private void SetIdolPic1(string s){
		if(PPPanel != null && PPPanel.Contents != null)
			if(mIdolData[0].picName != PPPanel.idolPicList[0].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().GetComponent<UITexture>().mainTexture.name )
				DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[0].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[0].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic1 ),null,WebAsync.DType.Png,"PredictionPage");
	}
	/// <summary>
	/// Same check as SetIdolPic1, for slot 1.
	/// </summary>
	private void SetIdolPic2(string s){
		if(PPPanel != null && PPPanel.Contents != null)
			if(mIdolData[1].picName != PPPanel.idolPicList[1].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().GetComponent<UITexture>().mainTexture.name )
				DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[1].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[1].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic2 ),null,WebAsync.DType.Png,"PredictionPage");
	}
	private void SetIdolPic3(string s){
		if(PPPanel != null && PPPanel.Contents != null)
			if(mIdolData[2].picName != PPPanel.idolPicList[2].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().GetComponent<UITexture>().mainTexture.name )
				DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[2].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[2].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic3 ),null,WebAsync.DType.Png,"PredictionPage");
	}
	private void SetIdolPic4(string s){
		if(PPPanel != null && PPPanel.Contents != null)
			if(mIdolData[3].picName != PPPanel.idolPicList[3].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().GetComponent<UITexture>().mainTexture.name )
				DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[3].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[3].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic4 ),null,WebAsync.DType.Png,"PredictionPage");
	}
	/// <summary>
	/// Same check as SetIdolPic1, for slot 4.
	/// </summary>
	private void SetIdolPic5(string s){
		if(PPPanel != null && PPPanel.Contents != null)
			if(mIdolData[4].picName != PPPanel.idolPicList[4].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().GetComponent<UITexture>().mainTexture.name )
				DownloadAgent.Instance.DownloadWithTexture(PPPanel.idolPicList[4].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[4].picName
			,new DownloadAgent.CompleteCallBack( SetIdolPic5 ),null,WebAsync.DType.Png,"PredictionPage");
	}
	
	/// <summary>
	/// Records the child page's prediction in the centre entry locally. Item IDs are 1-based and 0
	/// means no pick. {3,0} adds one vote to itemVoteNum[2] and raises totalVoteNum by 1; {3,5}
	/// adds to indexes 2 and 4 and raises the total by 2.
	/// </summary>
	public void ReSetIdolData(int idolID,int[] itemID){
		mIdolData[2].IsPrediction = true;
		mIdolData[2].predictID[0] = itemID[0];
		mIdolData[2].predictID[1] = itemID[1];
		if(itemID[0] != 0){
			mIdolData[2].itemVoteNum[itemID[0]-1]++;
			mIdolData[2].totalVoteNum += 1;
		}
		if(itemID[1] != 0){
			mIdolData[2].itemVoteNum[itemID[1]-1]++;
			mIdolData[2].totalVoteNum += 1;
		}
		firstPrediction = false;	
	}
	
	/// <summary>
	/// Fills the finished-prediction summary: one pick uses group 0, two picks use group 1 with
	/// icons 1 and 2. Before each sprite is set, the atlas found by SearchAtlas is swapped in if
	/// the current atlas lacks that sprite. Percentages are option votes over total votes rounded
	/// by the "0" format, so 3 of 12 gives 25%, and a zero total shows 0% instead of dividing. With
	/// no first pick, neither branch runs.
	/// </summary>
	private void SetFTypeTip(){
		if(mIdolData[2].predictID[0] != 0 && mIdolData[2].predictID[1] == 0){//SingleType
			SetItemText(mIdolData[2].predictID[0]);
			PPPanel.SelectFTypeItem[0].SetActive(true);
			PPPanel.SelectFTypeItem[1].SetActive(false);
			if(!manager.IsSpriteInAtlas(PPPanel.FTypeIcon[0].atlas,mItemData[mIdolData[2].predictID[0]-1].iconName)){
				string atlasName = manager.SearchAtlas(mItemData[mIdolData[2].predictID[0]-1].iconName,atlasList);
				PPPanel.FTypeIcon[0].atlas = manager.SetAtlasReference(atlasName);
			}
			PPPanel.FTypeIcon[0].spriteName = mItemData[mIdolData[2].predictID[0]-1].iconName;
			if(mIdolData[2].totalVoteNum != 0){
				PPPanel.FTypePercent[0].text = ((float)mIdolData[2].itemVoteNum[mIdolData[2].predictID[0]-1]/(float)mIdolData[2].totalVoteNum*100f).ToString("0") + "%";
			}else{
				PPPanel.FTypePercent[0].text = "0%";
			}

		}else if(mIdolData[2].predictID[0] != 0 && mIdolData[2].predictID[1] != 0){
			SetItemText(-2);
			PPPanel.SelectFTypeItem[0].SetActive(false);
			PPPanel.SelectFTypeItem[1].SetActive(true);
			if(!manager.IsSpriteInAtlas(PPPanel.FTypeIcon[1].atlas,mItemData[mIdolData[2].predictID[0]-1].iconName)){
				string atlasName = manager.SearchAtlas(mItemData[mIdolData[2].predictID[0]-1].iconName,atlasList);
				PPPanel.FTypeIcon[1].atlas = manager.SetAtlasReference(atlasName);
			}
			PPPanel.FTypeIcon[1].spriteName = mItemData[mIdolData[2].predictID[0]-1].iconName;
			if(mIdolData[2].predictID[1] != 0){
				if(!manager.IsSpriteInAtlas(PPPanel.FTypeIcon[2].atlas,mItemData[mIdolData[2].predictID[1]-1].iconName)){
					string atlasName = manager.SearchAtlas(mItemData[mIdolData[2].predictID[1]-1].iconName,atlasList);
					PPPanel.FTypeIcon[2].atlas = manager.SetAtlasReference(atlasName);
				}
				PPPanel.FTypeIcon[2].spriteName = mItemData[mIdolData[2].predictID[1]-1].iconName;
			}

			if(mIdolData[2].totalVoteNum != 0){
				PPPanel.FTypePercent[1].text = ((float)mIdolData[2].itemVoteNum[mIdolData[2].predictID[0]-1]/(float)mIdolData[2].totalVoteNum*100f).ToString("0") + "%";
				PPPanel.FTypePercent[2].text = ((float)mIdolData[2].itemVoteNum[mIdolData[2].predictID[1]-1]/(float)mIdolData[2].totalVoteNum*100f).ToString("0") + "%";
			}else{
				PPPanel.FTypePercent[1].text = "0%";
				PPPanel.FTypePercent[2].text = "0%";
			}
		}
	}
	
	/// <summary>
	/// Copies icon, name string ID and description string ID of the five options. The parameter
	/// hides the field of the same name, so the row read is the argument.
	/// </summary>
	public void SetSelectItem(int voteID){
		mItemData = new List<itemData>();
		for(int i = 0;i < 5; i++){
			itemData a = new itemData();
			a.iconName = CommonData.Instance.PredictionTable.Data[voteID].m_icon[i];
			a.nameID = CommonData.Instance.PredictionTable.Data[voteID].m_option[i];
			a.infoWordID = CommonData.Instance.PredictionTable.Data[voteID].m_word[i];
			mItemData.Add(a);
		}
	}
	
	/// <summary>
	/// A positive ID appends that option's description to string 530, and -2 appends the row's
	/// plural wording, read through the voteID field. &lt;$t&gt; is then replaced with the centre
	/// idol's name anywhere in the joined text. Any other ID shows string 529 alone.
	/// </summary>
	private void SetItemText(int id){
		string idolName = mIdolData[2].name;
		PPPanel.FTypeTitle.text = CommonData.Instance.uiContentTable.FindString(530);
		if(id>0){
			PPPanel.FTypeTitle.text += CommonData.Instance.uiContentTable.FindString(mItemData[id-1].infoWordID);
			PPPanel.FTypeTitle.text = PPPanel.FTypeTitle.text.Replace("<$t>", idolName);
		}
		else if(id == -2){
			int infoWordID = CommonData.Instance.PredictionTable.Data[voteID].PluralWord;
			PPPanel.FTypeTitle.text += CommonData.Instance.uiContentTable.FindString(infoWordID);
			PPPanel.FTypeTitle.text = PPPanel.FTypeTitle.text.Replace("<$t>", idolName);
		}else{
			PPPanel.FTypeTitle.text =  CommonData.Instance.uiContentTable.FindString(529);
		}
	}
	
	/// <summary>
	/// Reveals the centre idol's result. It is a win if either pick equals ResultItemID, so an
	/// empty second pick of 0 never matches a valid result.
	/// </summary>
	private void ShowResultPage(){
		bool win = false;
		if(mIdolData[2].predictID[0] == mIdolData[2].ResultItemID ||
				mIdolData[2].predictID[1] == mIdolData[2].ResultItemID)
			win = true;
		
		PPPanel.SetTipInfo(PredictionPagePanel.TipType.ResultPage);
		PPPanel.idolPicList[2].GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.ResultPredictionType);
		PPPanel.idolPicList[2].GetComponent<CompetitorPic>().FinishIcon.SetActive(win);
		
		if(!manager.IsSpriteInAtlas(PPPanel.idolPicList[2].GetComponent<CompetitorPic>().BottomIcon.atlas,
			mItemData[mIdolData[2].ResultItemID-1].iconName)){
			string atlasName = manager.SearchAtlas(mItemData[mIdolData[2].ResultItemID-1].iconName,atlasList);
			PPPanel.idolPicList[2].GetComponent<CompetitorPic>().BottomIcon.atlas = manager.SetAtlasReference(atlasName);
		}
		PPPanel.idolPicList[2].GetComponent<CompetitorPic>().BottomIcon.spriteName = 
			mItemData[mIdolData[2].ResultItemID-1].iconName;
		
		string dataTitle = CommonData.Instance.uiContentTable.FindString(
						CommonData.Instance.PredictionTable.Data[voteID].m_word[mIdolData[2].ResultItemID-1]);
		// The "<$t> " token, including its trailing space, becomes the name plus a line break; a
		// token without that space is left unchanged.
		PPPanel.idolPicList[2].GetComponent<CompetitorPic>().CName.text = dataTitle.Replace("<$t> ",mIdolData[2].name + "\n");
		
		//bar
		int maxVote=0;
		for(int i =0;i < 5;i++){
			if(maxVote<mIdolData[2].itemVoteNum[i])
				maxVote = mIdolData[2].itemVoteNum[i];
		}
		
		for(int i =0;i < 5;i++){
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().DataNameLabel.text =  
				CommonData.Instance.uiContentTable.FindString(mItemData[i].nameID);
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().DataValueLabel.text = mIdolData[2].itemVoteNum[i].ToString();
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().MaxLength = 90f;
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().MaxVoteNum = maxVote;
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().DataValue = mIdolData[2].itemVoteNum[i];
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().DataBarSize = new Vector3(120f,90f,1f);
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().setBarLength();
			
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().SIconEnable(false);
			PPPanel.DataBarList[i].GetComponent<UIDataBar>().PIconEnable(false);
			// SIcon marks the winning option and PIcon each picked option. Both are cleared first
			// because the bars are reused between idols.
			if(i == mIdolData[2].ResultItemID - 1)
			    PPPanel.DataBarList[i].GetComponent<UIDataBar>().SIconEnable(true);
			
			if(i == mIdolData[2].predictID[0]-1 || i == mIdolData[2].predictID[1]-1)
				PPPanel.DataBarList[i].GetComponent<UIDataBar>().PIconEnable(true);
		}
		
		// The streak changes only on an idol's first reveal: a win adds one and a miss resets it
		// to 0. Later reveals, such as turning back to that idol or pressing LookResultBtn, leave
		// it alone.
		if(!IsShowResult[mIdolData[2].id])	{
			if(mIdolData[2].predictID[0] == mIdolData[2].ResultItemID || 
				mIdolData[2].predictID[1] == mIdolData[2].ResultItemID)
				CWin ++;
			else
				CWin = 0;
			
			PPPanel.setNum(onlineNum,CWin);
		}
		IsShowResult[mIdolData[2].id] = true;
	}
	
	/// <summary>
	/// Creates the five result bars, tinting bar i and its value label from the panel's colour
	/// arrays at index i, so each array needs five entries.
	/// </summary>
	private void AddDataBar(){
		GameObject DBPrefab = Resources.Load( "UI/Prefabs/DataBar" ) as GameObject;
		PPPanel.DataBarList = new List<GameObject>();
		for(int i = 0;i < 5; i++){
			GameObject go = NGUITools.AddChild(PPPanel.ResultTypeGrid.gameObject,DBPrefab);
			go.GetComponent<UIDataBar>().DataValueLabel.effectColor = PPPanel.DataNumColor[i];
			go.GetComponent<UIDataBar>().DataBar.GetComponent<UISprite>().color = PPPanel.DataBarColor[i];
			PPPanel.DataBarList.Add(go);
		}
		PPPanel.ResultTypeGrid.Reposition();
	}
	
	/// <summary>
	/// Bumps the count locally when the child page reports a prediction; the next poll replaces it
	/// with the server's figure.
	/// </summary>
	void AddOnlineNum(int id){
		onlineNum++;
	}
	
	private int onlineNum = 0;
	/// <summary>
	/// Counts consecutive correct predictions, shown beside the participant count; only
	/// ShowResultPage changes it.
	/// </summary>
	private int CWin = 0;
	/// <summary>
	/// Reply handler for Update's poll. It updates only the count, not the idol data.
	/// </summary>
	void ResetOnlineNum(WebMsg msg){
		GetPredictionIdolData MsgHandler = (GetPredictionIdolData)msg;
		onlineNum = MsgHandler.participants;
		PPPanel.setNum(onlineNum,CWin);	
	}
	
	/// <summary>
	/// Handed to IdolPredictionPage. Once false, nothing in this class sets it back to true.
	/// </summary>
	bool firstPrediction = true;
	
	/// <summary>
	/// Plays the return sound and leave animation. The page is popped only in BackLeaveAniDone,
	/// which is referenced by the string passed here, so renaming it breaks leaving.
	/// </summary>
	public void BackBtnClick () {
		GameAudioManager.PlaySound("Sound/SE/Return");
		PlayLeaveAnimation( "BackLeaveAniDone" );
	}
	
	/// <summary>
	/// Popping waits until the leave animation has finished.
	/// </summary>
	void BackLeaveAniDone()
	{
		manager.PopPage();
	}
}
