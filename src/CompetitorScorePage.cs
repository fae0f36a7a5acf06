/*
 * Runs a scoring page that shows five competitors in a circular carousel, with the competitor at
 * index 2 of mIdolData as the centre one whose profile is shown and who can be scored. PanelInit
 * turns a successful server reply into idolData objects stored in two lists that share the same
 * instances: mIdolData in display order and mIdolToTalScoreData sorted by total score, from which
 * IdolDataDic maps each id to a 1-based rank. When the panel reports a drag past half a cell
 * through OnResetInfo, ResetSetCompetitorInfo rotates mIdolData and repaints all five buttons.
 * Initialize must set the manager before Show, and Hide unloads the pictures and drops the data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Game;

public class CompetitorScorePage : UIPageManager.UIPage{
	
	private GameObject panel;
	private RaffleView raffleView;
	/// <summary>
	/// Set by Initialize and used by nearly every method for the main page, the back handler and
	/// page pushes.
	/// </summary>
	UIPageManager manager;
	public int cIndex;
	public GiveScorePage giveScorePage;
	/// <summary>
	/// Stays -1 until PanelInit reads a title id, so SetupUI reapplies the title only when a page
	/// is rebuilt after data has arrived.
	/// </summary>
	private int titleIDUIC = -1;
	/// <summary>
	/// Holds the same idolData objects as mIdolData but sorted by descending total, so score
	/// updates made through either list show up in both.
	/// </summary>
	public List<idolData> mIdolToTalScoreData;
	/// <summary>
	/// Display order of the carousel: index 2 is the centre button, and indices 0 to 4 map to
	/// CompetitorBtn 0 to 4.
	/// </summary>
	public List<idolData> mIdolData;
	/// <summary>
	/// Maps competitor id to rank, where 1 is the highest total.
	/// </summary>
	public Dictionary<int, int> IdolDataDic;
	CompetitorScorePagePanel CSPPanel;
    GameObject shareView;
	public bool OpenAnnouncement = false;
	
	public AnimationClip[] CompetitorScorePageAni;
	
	public override void Initialize (UIPageManager manager) {
		this.manager = manager;
	}
	public override UIPanel PagePanel{ get{ return panel.GetComponent<UIPanel>(); }}
	public override GameObject PageContents { get { return panel.GetComponent<CompetitorScorePagePanel>().Contents; } }
	public override string Name{ get{ return "CompetitorScorePage"; }}
	/// <summary>
	/// Any old panel is destroyed first, so showing the page again never stacks two panels. The
	/// carousel is repainted only if data from PanelInit is still held.
	/// </summary>
	public override void Show(UIPageManager.UIPage p) {
		if(panel != null){
			GameObject.DestroyImmediate(panel);
		}
		SetupUI(p.PagePanel.gameObject);
		if(mIdolData != null){
			ResetSetCompetitorInfo(0);
		}
	}
	
	public void AddAnnouncement(){
		// Message body, heading and button text come from the UI content table by fixed id. Line
		// breaks written as <br> in the table become newlines.
		string str = CommonData.Instance.uiContentTable.FindString(520);
		string headingStr = CommonData.Instance.uiContentTable.FindString(515);
		
		string BtnWord = CommonData.Instance.uiContentTable.FindString(519);
		
		 str = str.Replace("<br>","\n");
		 CDaemon<CUIManager>.Instance.UIMessage(panel.transform,str,headingStr,gameObject,string.Empty,true,BtnWord,true);
	}
	
	void SetupUI (GameObject parent) {
		// Loads the prefab UI/Prefabs/CompetitorScorePagePanel, which must carry a
		// CompetitorScorePagePanel component.
		GameObject go = Resources.Load("UI/Prefabs/" + Name +"Panel") as GameObject;
		panel = NGUITools.AddChild(parent, go);
		panel.name = Name + "Panel";
		manager.mainPage.SetMainMenuEnble(true);
		manager.mainPage.HeadingEnable(false);
		manager.mainPage.OldHeadingEnable(true);
		manager.mainPage.HeadingBackBtnEnable(true);
		if(titleIDUIC != -1){
			manager.mainPage.SetTitleString(titleIDUIC);
		}
		
		// Back is wired both to the main page button and to the manager's back function, so both
		// routes end in BackBtnClick.
		manager.mainPage.OnBackBtnClick = BackBtnClick;
		
		manager.SetBackFunction(gameObject,"BackBtnClick");
		
		CSPPanel = panel.GetComponent<CompetitorScorePagePanel>();
		// The panel calls this with +1 or -1 after a drag so that the data rotates together with
		// the buttons.
		CSPPanel.OnResetInfo = ResetSetCompetitorInfo;
		// The marquee must exist before its label text is set further down. The five buttons must
		// also exist before PanelInit or ResetSetCompetitorInfo index CompetitorBtn.
		AddMarquee(CSPPanel);
		AddCompetitorPic();
		
		// The tip text is looked up through the activity's VoteID in the score activity table.
		int tipIDUIC = CommonData.Instance.ScoreActivityTable.Data[manager.m_ActivityInfo.VoteID].m_TipID;
		
		CSPPanel.Marquee.GetComponent<Marquee>().MarqueeLabel.text = CommonData.Instance.uiContentTable.FindString(tipIDUIC);
		
		PagePanel.GetComponent<CompetitorScorePagePanel>().m_Animation.Play("move_center_R_in");
		TeachScript.teachScript.ShowCompetitorScorePageTeaching(manager);
	}
	
	public override void Hide() {
		// The marquee is destroyed on its own before the panel that contains it.
		GameObject.DestroyImmediate(CSPPanel.Marquee);
		GameObject.DestroyImmediate(panel);
		
		if(mIdolData != null){
			for(int i = 0;i< mIdolData.Count;i++){
				// Each competitor picture is unloaded and also removed from the download manager's
				// PNG cache, so the next visit fetches it again.
				AssetModel.Instance.UnloadAsset(new string[]{mIdolData[i].picName});
				DownLoadManager.Instance.PngDic.Remove(mIdolData[i].picName);
			}
		}
		
		this.CleanUp();
	}
	
	void CleanUp(){
		panel = null;
		if(mIdolData != null){
			mIdolData.Clear();
			mIdolData = null;
		}
	}
	
	void FakeHiding() {
		// Only the contents are destroyed. The panel object stays, so the page can come back under
		// the pushed GiveScorePage.
		GameObject.DestroyImmediate(CSPPanel.Contents);
		CleanPart();
	}
	
	void CleanPart() {
	}
	
	public void PanelInit(WebMsg msg) {
		// Only a zero error code is handled. Any other reply leaves the lists untouched and does
		// not close the waiting box.
		if( (int)msg.ErrorCode == 0){
			GetCompetitorAvg gcac = (GetCompetitorAvg)msg;
			mIdolToTalScoreData = new List<idolData>();
			mIdolData = new List<idolData>();
			int activityID = gcac.m_ActivityId;
			
			// Reply entries and the activity's m_IdolList are matched by position i. Slots whose
			// idol id is 0 are skipped, so no idolData is made for them.
			for (int i = 0; i < gcac.m_CompetitorInfo.Count; i++) {
				if(CommonData.Instance.ScoreActivityTable.Data[activityID].m_IdolList[i] != 0){
					idolData iData = new idolData();
					iData.id = CommonData.Instance.ScoreActivityTable.Data[activityID].m_IdolList[i];
					
					// Title and marquee tip are written on each kept entry. The stored titleIDUIC
					// lets SetupUI restore the title later.
					manager.mainPage.SetTitleString(CommonData.Instance.ScoreActivityTable.Data[activityID].m_TitleID);
					titleIDUIC = CommonData.Instance.ScoreActivityTable.Data[activityID].m_TitleID;
					
					int tipIDUIC = CommonData.Instance.ScoreActivityTable.Data[activityID].m_TipID;

					CSPPanel.Marquee.GetComponent<Marquee>().MarqueeLabel.text = CommonData.Instance.uiContentTable.FindString(tipIDUIC);
					
					iData.score = gcac.m_CompetitorInfo[i].Score;
					iData.TotalScore = gcac.m_CompetitorInfo[i].TotalScores;
					iData.ScoreCount = gcac.m_CompetitorInfo[i].ScoredCount;
					iData.finishState = gcac.m_CompetitorInfo[i].IsScored;
					iData.picName =  CommonData.Instance.boysDataTable.Get_BodyPic(iData.id);
					iData.name = CommonData.Instance.boysDataTable.Get_Name(iData.id);
					iData.born = CommonData.Instance.boysDataTable.Get_Born(iData.id);
					iData.height = CommonData.Instance.boysDataTable.Get_Height(iData.id) +"cm";
					iData.weight = CommonData.Instance.boysDataTable.Get_Weight(iData.id) + "kg";
					iData.interest = CommonData.Instance.boysDataTable.Get_Interest(iData.id);
				    iData.birthday = CommonData.Instance.boysDataTable.Get_Birth(iData.id);
					
					mIdolToTalScoreData.Add(iData);
					mIdolData.Add(iData);
				}
			}
			// Sorts by descending total score, with ties put in descending id order by
			// RankCompare. For example, totals A=300, B=500, C=500 with C's id above B's give the
			// order C, B, A.
			mIdolToTalScoreData.Sort(delegate(idolData x, idolData y) {
                return -RankCompare(x,y,x.TotalScore.CompareTo(y.TotalScore));
			});
			
			IdolDataDic = new Dictionary<int, int>();
			// The display order starts as descending id. Ranks come from the total-sorted list: in
			// the example, C gets 1, B gets 2 and A gets 3.
			mIdolData.Sort(delegate(idolData x, idolData y) {
                return -RankCompare(x, y, x.id.CompareTo(y.id));
            });
			for (int i=0; i<mIdolData.Count; i++)
			{
				IdolDataDic.Add(mIdolToTalScoreData[i].id, i+1);
			}
			
			// Everything from here indexes entries 0 to 4, so the reply must leave at least five
			// kept competitors.
			string[] picname = new string[]{
				mIdolData[0].picName, 
				mIdolData[1].picName, 
				mIdolData[2].picName, 
				mIdolData[3].picName, 
				mIdolData[4].picName};
			GetIdolPic(picname);
			for(int i =0;i< 5;i++){
				CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().CName.text = mIdolData[i].name;
				// Pictures start hidden on every button, and only the centre one is enabled below.
				CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().IdolPicEnable(false);
				CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().RankValue.text = "第" + this.IdolDataDic[mIdolData[i].id] + "名";
				if (mIdolData[i].finishState) {CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.FinishScoreType);}
			}
			SetCompetitorInfo(mIdolData[2]);
			CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().IdolPicEnable(true);
			if ((mIdolData[2].score > 0)&&Game.GameApp.Instance.Flags.Contains("WeiboShare")) {
				CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().ShareIcon.SetActive(true);
			}
			// The reset with 0 re-sorts, rebuilds the ranks and repaints everything, including the
			// texture lookup that PanelInit skipped.
			this.cIndex = 0;
			this.ResetSetCompetitorInfo(0);
			manager.CloseWaitingBox();
		}
	}
	
	/// <summary>
	/// Builds the raffle view under RafflePanel with its contents hidden. The z offset of -650
	/// places it in front of the page.
	/// </summary>
	void AddRaffleView(){
		GameAudioManager.PlaySound ("Sound/SE/Click07");
		
		GameObject go = Resources.Load("UI/Prefabs/RaffleView") as GameObject;
		this.raffleView = NGUITools.AddChild(CSPPanel.RafflePanel,go).GetComponent<RaffleView>();
		raffleView.Contents.SetActive(false);
		
		raffleView.webURL = Game.GameApp.Instance.SelfData.ActivityWebURL;
		raffleView.gameObject.transform.localPosition = new Vector3(0,0,-650);
		raffleView.OnSetBackFuncDel = SetBackFuncDel;
	}
	
	void SetBackFuncDel(){
		// Points the manager's back handling at the raffle view, so back closes the raffle instead
		// of this page.
		manager.SetBackFunction(raffleView.gameObject,"OnBackClick");
	}
	
	void AddMarquee(CompetitorScorePagePanel panel){
		GameObject go = Resources.Load("UI/Prefabs/Marquee") as GameObject;
		// The marquee is a child of Contents, so FakeHiding removes it along with the rest of the
		// contents.
		panel.Marquee = NGUITools.AddChild(panel.Contents, go);
		panel.Marquee.transform.localPosition = new Vector3(0,0,-50);
		Marquee mq = panel.Marquee.GetComponent<Marquee>();
		mq.Mtype = Marquee.MarqueeType.verticalDrag;
	}
	
	public void AddCompetitorPic(){
		GameObject go = Resources.Load("UI/Prefabs/CompetitorPic") as GameObject;
		
		GameObject tempGameObject;
		// Same list instance as CSPPanel.CompetitorBtn, so each Add fills the panel's list in slot
		// order 0 to 4.
		List<GameObject> tempList = CSPPanel.CompetitorBtn;
		for(int i =0;i<5;i++){
			tempGameObject = NGUITools.AddChild(CSPPanel.BtnGrid,go);
			tempGameObject.name = "0" + i + "CompetitorPic";
			
			tempGameObject.GetComponent<UIButtonMessage>().target = gameObject;
			
			// Only the three middle buttons get click handlers here: left of centre turns right,
			// the centre opens scoring, and right of centre turns left. Buttons 0 and 4 keep
			// whatever functionName the prefab has.
			if(i == 1){
				tempGameObject.GetComponent<UIButtonMessage>().functionName = "CompetitorPicTurnR";
			}else if(i == 2){
				tempGameObject.GetComponent<UIButtonMessage>().functionName = "ShowGiveScorePage";
			}else if(i == 3){
				tempGameObject.GetComponent<UIButtonMessage>().functionName = "CompetitorPicTurnL";
			}
			tempGameObject.GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.Normal);
			//target button click set
			tempGameObject.GetComponent<CompetitorPic>().ShareIcon.GetComponent<UIButtonMessage>().target = gameObject;
			tempGameObject.GetComponent<CompetitorPic>().ShareIcon.GetComponent<UIButtonMessage>().functionName = "ShowShareView";
			tempList.Add(tempGameObject);
		}
		CSPPanel.BtnGrid.GetComponent<UIGrid>().Reposition();
	}
	
	void GetIdolPic(string[] pName){		
		
		for(int i =0;i<5;i++){
			// Every button first shows the default body texture, so a slow download never leaves
			// the previous competitor's picture on screen.
			CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture = CSPPanel.DefultBodyTextureDef;
		}
		
		// The five requests differ only in slot index. Each passes its own SetIdolPicN as the
		// callback, which checks that slot again.
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[0].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[0].picName
												,SetIdolPic1,null,WebAsync.DType.Png,"CompetitorScorePage");
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[1].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[1].picName
												,SetIdolPic2,null,WebAsync.DType.Png,"CompetitorScorePage");
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[2].picName
												,SetIdolPic3,null,WebAsync.DType.Png,"CompetitorScorePage");
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[3].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[3].picName
												,SetIdolPic4,null,WebAsync.DType.Png,"CompetitorScorePage");
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[4].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[4].picName
												,SetIdolPic5,null,WebAsync.DType.Png,"CompetitorScorePage");
	}
	
	void SetIdolPic1(string s){
		// When a download finishes, the slot is checked against mIdolData as it is now. If the
		// carousel rotated meanwhile and the texture name no longer matches the slot's picName,
		// the current picture is requested again.
		if(CSPPanel.Contents != null && 
			mIdolData[0].picName != CSPPanel.CompetitorBtn[0].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture.name){
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[0].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[0].picName
												,SetIdolPic1,null,WebAsync.DType.Png,"CompetitorScorePage");
		}
	}
	
	void SetIdolPic2(string s){
		if(CSPPanel.Contents != null && 
			mIdolData[1].picName != CSPPanel.CompetitorBtn[1].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture.name){
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[1].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[1].picName
												,SetIdolPic2,null,WebAsync.DType.Png,"CompetitorScorePage");
		}
	}
	
	void SetIdolPic3(string s){
		if(CSPPanel.Contents != null && 
			mIdolData[2].picName != CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture.name){
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[2].picName
												,SetIdolPic3,null,WebAsync.DType.Png,"CompetitorScorePage");
		}
	}
	
	void SetIdolPic4(string s){
		if(CSPPanel.Contents != null && 
			mIdolData[3].picName != CSPPanel.CompetitorBtn[3].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture.name){
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[3].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[3].picName
												,SetIdolPic4,null,WebAsync.DType.Png,"CompetitorScorePage");
		}
	}
	
	void SetIdolPic5(string s){
		if(CSPPanel.Contents != null && 
			mIdolData[4].picName != CSPPanel.CompetitorBtn[4].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture.name){
		DownloadAgent.Instance.DownloadWithTexture(CSPPanel.CompetitorBtn[4].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>(),mIdolData[4].picName
												,SetIdolPic5,null,WebAsync.DType.Png,"CompetitorScorePage");
		}
	}
	public void CompetitorPicTurnR(){
		// Moves the spring target one grid cell to the right. Once the drag panel passes half a
		// cell, the panel's Update rotates the buttons and calls OnResetInfo(1).
		Vector3 v3 = CSPPanel.DragPanel.GetComponent<SpringPanel>().target;
		v3.x += CSPPanel.BtnGrid.GetComponent<UIGrid>().cellWidth;
		CSPPanel.DragPanel.GetComponent<SpringPanel>().target = v3;
		CSPPanel.DragPanel.GetComponent<SpringPanel>().enabled = true;
	}
	
	public void CompetitorPicTurnL(){
		// Mirror of CompetitorPicTurnR. Going past half a cell to the left makes the panel call
		// OnResetInfo(-1).
		Vector3 v3 = CSPPanel.DragPanel.GetComponent<SpringPanel>().target;
		v3.x -= CSPPanel.BtnGrid.GetComponent<UIGrid>().cellWidth;
		CSPPanel.DragPanel.GetComponent<SpringPanel>().target = v3;
		CSPPanel.DragPanel.GetComponent<SpringPanel>().enabled = true;
	}
	
	public void ShowGiveScorePage(){
		
		// Outside the activity window, an offline message is shown whose button returns through
		// BackBtnClick.
		if(manager.ChickActivityTime()){
			if(!mIdolData[2].finishState){
				// The average text must be read before FakeHiding destroys the contents that hold
				// the label.
				string avgSocre = CSPPanel.AverageScore.text;
				Debug.Log ("GiveScorePage");
				GameAudioManager.PlaySound ("Sound/SE/Click04");
				FakeHiding();
				giveScorePage= manager.PushPage("GiveScorePage")  as GiveScorePage;
				giveScorePage.idolID = mIdolData[2].id;
				// GiveScorePage reports the result through SetIdolFinishState, which updates the
				// shared idolData.
				giveScorePage.GetComponent<GiveScorePage>().OnSetFinishState = SetIdolFinishState;
				giveScorePage.PagePanel.GetComponent<GiveScorePagePanel>().AverageScore.text = avgSocre;
				var name = CommonData.Instance.boysDataTable.Data[mIdolData[2].id].m_Name;
				manager.mainPage.SetTitleString(name);
			}else{
				string str = CommonData.Instance.uiContentTable.FindString(526);
				str = str.Replace("<br>","\n");
				CDaemon<CUIManager>.Instance.UIMessage(null,str, null, string.Empty);
			}
		}
		else
		{
			string str = CommonData.Instance.uiContentTable.FindString(215);
			string headingStr = CommonData.Instance.offlineContentTable.FindString(4);
			CDaemon<CUIManager>.Instance.UIMessage(panel.transform,str,headingStr,gameObject,"BackBtnClick",true);
		}
	}
	
	public void SetCompetitorInfo(idolData iData){
		CSPPanel.Born.text = iData.born;
		CSPPanel.Birthday.text = iData.birthday;
		CSPPanel.Height.text = iData.height;
		CSPPanel.Weight.text = iData.weight;
		CSPPanel.Interest.text = iData.interest;
		// A zero count shows "0" and avoids dividing by zero. A non-whole average shows one
		// decimal, so 7 over 2 gives "3.5". A whole one shows an integer, so 8 over 2 gives "4".
		if(iData.ScoreCount > 0){
		if(iData.TotalScore % iData.ScoreCount != 0){
		CSPPanel.AverageScore.text = ((float)iData.TotalScore / iData.ScoreCount).ToString("#0.0");
		}else{
			CSPPanel.AverageScore.text = (iData.TotalScore / iData.ScoreCount).ToString();
		}
		}else{
			CSPPanel.AverageScore.text = "0";
		}
		// After scoring, the average label moves up to y 15 to make room for the player's own
		// score. Otherwise it sits at y -55 and the score widget is hidden.
		if(iData.finishState){
			CSPPanel.AverageScoreGamobject.transform.localPosition = new Vector3(0 , 15, 0);
			CSPPanel.MyScoreGamobject.SetActive(true);
			CSPPanel.MyScore.text = iData.score.ToString();
		}else{
			CSPPanel.AverageScoreGamobject.transform.localPosition = new Vector3(0 , -55, 0);
			CSPPanel.MyScoreGamobject.SetActive(false);
		}	
	}
	public void ResetSetCompetitorInfo(int turnTo){
		// A negative turn moves the first entry to the end, a left rotation. A positive turn moves
		// the last entry to the front. With ids [a,b,c,d,e], +1 gives [e,a,b,c,d], so d becomes
		// the centre.
		if(turnTo < 0){
			mIdolData.Add(mIdolData[0]);
			mIdolData.RemoveRange(0,1);
		}else if(turnTo > 0){
			mIdolData.Insert(0,mIdolData[mIdolData.Count-1]);
			mIdolData.RemoveRange(mIdolData.Count - 1,1);
		}else{
			mIdolToTalScoreData.Sort(delegate(idolData x, idolData y) {
                    return -RankCompare(x, y, x.TotalScore.CompareTo(y.TotalScore));
			});
			if (IdolDataDic != null) {
				IdolDataDic.Clear();
			}
			IdolDataDic = new Dictionary<int, int>();
			for (int i=0; i<mIdolData.Count; i++){
				IdolDataDic.Add(mIdolToTalScoreData[i].id, i+1);
			}
		}
		
		string[] picname = new string[]{
			mIdolData[0].picName, 
			mIdolData[1].picName, 
			mIdolData[2].picName, 
			mIdolData[3].picName, 
			mIdolData[4].picName};
		GetIdolPic(picname);
		for(int i =0;i< 5;i++){
			// A texture bundled under Resources/Picture with the picture's name replaces the
			// default at once. Otherwise the download started by GetIdolPic fills it in.
			if(Resources.Load("Picture/" + mIdolData[i].picName) as Texture2D != null){
			CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().CPic.GetComponent<UITexture>().mainTexture = 
			Resources.Load("Picture/" + mIdolData[i].picName) as Texture2D;
			}
			
			CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().CName.text = mIdolData[i].name;
			CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().RankValue.text = "第" + this.IdolDataDic[mIdolData[i].id] + "名";
			
			// The type is reset to Normal before finished competitors are marked, so a finished
			// mark does not stay on a slot after rotation.
			CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.Normal);
			if(mIdolData[i].finishState){CSPPanel.CompetitorBtn[i].GetComponent<CompetitorPic>().SetCompetitorByType(CompetitorPic.CompetitorType.FinishScoreType);}
		}
		SetCompetitorInfo(mIdolData[2]);
		// The share icon is hidden when the centre score is not positive. It is shown only if the
		// WeiboShare flag is set, and is otherwise left as it was.
		if(mIdolData[2].score <= 0){
			CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().ShareIcon.SetActive(false);
		}else{
			if (Game.GameApp.Instance.Flags.Contains("WeiboShare"))
			{
				CSPPanel.CompetitorBtn[2].GetComponent<CompetitorPic>().ShareIcon.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Updates the first entry with a matching id: it is marked finished, its count rises by one
	/// and the score is added to its total. Since both lists share the object, the next reset with
	/// 0 reflects the new rank.
	/// </summary>
	void SetIdolFinishState(int id,int score,bool b){
		foreach (idolData data in mIdolData) {
			if (data.id == id) {
				data.finishState = b;
				data.ScoreCount ++;
				data.TotalScore += score;
				data.score = score;
				break;
			}
		}
	}
	/// <summary>
	/// Returns the given comparison unless it is 0. On a tie it orders by id, giving 1 when x's id
	/// is larger and -1 otherwise. Callers negate the result, so both sorts come out descending.
	/// </summary>
	int RankCompare(idolData idolx,idolData idoly,int i){
		if(i == 0){
			if(idolx.id > idoly.id){
				return 1;
			}
			return -1;
		}else{
			return i;
		}
	}
    void ShowShareView()
    {
        // Opens the share view only for a centre competitor with a positive score. It is parented
        // to the panel, and closeShowShareView destroys it.
        if (mIdolData[2].score > 0)
        {
            GameObject go = Resources.Load("UI/Prefabs/ShareView") as GameObject;
            shareView = NGUITools.AddChild(panel, go);
			shareView.transform.localPosition = new Vector3(0,0,-550);
            shareView.GetComponent<ShareView>().InfoInit(mIdolData[2].id, mIdolData[2].score, ShareView.InfoType.Score);
            shareView.GetComponent<ShareView>().Cancel = closeShowShareView;
			shareView.GetComponent<ShareView>().SetUIPageManager = manager;
        }
    }
    void closeShowShareView()
    {
        GameObject.DestroyImmediate(shareView);
    }
	public void BackBtnClick(){
		GameAudioManager.PlaySound("Sound/SE/Return");
		// Plays the leave animation and names BackLeaveAniDone as its callback, which pops this
		// page from the manager.
		PlayLeaveAnimation("BackLeaveAniDone");
	}
	
	void BackLeaveAniDone(){
		manager.PopPage();
	}
	
	/// <summary>
	/// Per-competitor record: scores from the server reply, and profile strings from the boys data
	/// table, with height and weight already carrying units.
	/// </summary>
	public class idolData{
		public string name = string.Empty;
		public int id = 0;
		public int score = 60;
		public bool finishState ;
		public int TotalScore;
		public int ScoreCount;
		public string picName = string.Empty;
		public string birthday = string.Empty;
		public string height = string.Empty;
		public string weight = string.Empty;
		public string born = string.Empty;
		public string interest = string.Empty;
	}
}
