/*
 * Runs the page where the player picks a score between 60 and 150 for the idol in idolID and sends
 * it. Show builds the panel prefab once and wires its buttons to methods here by name. The arrow
 * buttons step GiveScore, and Update repeats the step while a button is held. SendScore checks the
 * activity time and gold, then opens a confirmation box. OnCheckOkClick deducts gold and sends the
 * request, and OnFinishScend applies the rewards, reports through OnSetFinishState and pops the
 * page after five seconds. Hide destroys the panel and resets the score and the one-shot response
 * guard.
 */
using UnityEngine;
using System;

public class GiveScorePage : UIPageManager.UIPage
{
	public delegate void SetFinishState (int ID, int giveScore,bool enable);

	private GameObject BuyGoldSubWin;
	private GameObject BuySilverSubWin;
	private GameObject panel;
	private UIPageManager manager;
	public int idolID;
	private GameObject CheckSendScoreBox;
	/// <summary>
	/// Set while the left mouse button is down. Hold-to-repeat runs only while this flag and one of
	/// the direction flags are set.
	/// </summary>
	private bool OnPressState;
	private bool OnPressAdd;
	private bool OnPressSubtract;
	private float tempTime;
	private GameObject acceptGiftBtn;
	private AcceptGiftBtn AGBtn;
	public SetFinishState OnSetFinishState;
	public AnimationClip[] GiveScorePageAni;
	private GiveScorePagePanel GSPPanel;
	/// <summary>
	/// The current score. AddScore and SubtractScore keep it between 60 and MaxScoreValue, and Hide
	/// sets it back to 60.
	/// </summary>
	private int GiveScore=60;
	private int MaxScoreValue=150;
	/// <summary>
	/// Makes sure a send-score response is applied only once. OnFinishScend clears it and Hide sets
	/// it again.
	/// </summary>
	private bool SendScoreBtnEnable=true;

	/// <summary>
	/// Steps the score once every tenth of a second while the press flags hold. OnPressAddBtn or
	/// OnPressSubtractBtn picks the direction, and releasing the mouse clears all three flags.
	/// tempTime resets each time it passes 0.1 s, whether or not a step ran.
	/// </summary>
	void Update(){
		tempTime+= Time.deltaTime;
		if(Input.GetMouseButtonDown(0)){
			OnPressState=true;
		}
		if(Input.GetMouseButtonUp(0)){
			OnPressState=false;
			OnPressAdd=false;
			OnPressSubtract=false;
		}
		if(tempTime>0.1f){
			if(OnPressState){
				if(OnPressAdd)
					AddScore();
				else if(OnPressSubtract)
					SubtractScore();
			}
			tempTime=0;
		}
	}
	public override void Initialize (UIPageManager manager)
	{
		this.manager = manager;
	}

	public override UIPanel PagePanel {
		get {
			return panel.GetComponent<UIPanel>();
		}
	}

	public override GameObject PageContents {
		get {
			return panel.GetComponent<GiveScorePagePanel>().Contents;
		}
	}

	public override string Name {
		get {
			return "GiveScorePage";
		}
	}

	public override void Show (UIPageManager.UIPage p)
	{
		// The panel is built only once, so a second Show before Hide does nothing.
		if(panel != null)
			return;

		SetupUI (p.PagePanel.gameObject);
	}

	void SetupUI(GameObject parent)
	{
		
		// The path is built from Name, giving UI/Prefabs/GiveScorePagePanel.
		GameObject g = Resources.Load("UI/Prefabs/"+Name+"Panel") as GameObject;
		panel = NGUITools.AddChild(parent,g);
		panel.name = Name+"Panel";
		GSPPanel=panel.GetComponent<GiveScorePagePanel>();
		
		
		manager.mainPage.SetMainMenuEnble(false);
		manager.mainPage.HeadingEnable (false);
		manager.mainPage.OldHeadingEnable(true);
		// Back presses from the main page or from the manager both run BackBtnClick, which plays
		// the leave animation before popping the page.
		manager.mainPage.OnBackBtnClick=BackBtnClick;
		manager.SetBackFunction (this.gameObject, "BackBtnClick");
		
		GSPPanel.tickIcon.SetActive (false);
		
		// Each arrow has two handlers: UIButtonMessage steps the score once, and UIButtonMessageEx
		// sets the flag that Update uses to repeat the step.
		GSPPanel.LScoreBtn.GetComponent<UIButtonMessage>().target=this.gameObject;
		GSPPanel.LScoreBtn.GetComponent<UIButtonMessage>().functionName="SubtractScore";
		GSPPanel.LScoreBtn.GetComponent<UIButtonMessageEx>().target=this.gameObject;
		GSPPanel.LScoreBtn.GetComponent<UIButtonMessageEx>().functionName="OnPressSubtractBtn";

		GSPPanel.RScoreBtn.GetComponent<UIButtonMessage>().target=this.gameObject;
		GSPPanel.RScoreBtn.GetComponent<UIButtonMessage>().functionName="AddScore";
		GSPPanel.RScoreBtn.GetComponent<UIButtonMessageEx>().target=this.gameObject;
		GSPPanel.RScoreBtn.GetComponent<UIButtonMessageEx>().functionName="OnPressAddBtn";

		GSPPanel.ScendBtn.GetComponent<UIButtonMessage>().target=this.gameObject;
		GSPPanel.ScendBtn.GetComponent<UIButtonMessage>().functionName="SendScore";

		GameObject acceptGiftBtnPreFab= Resources.Load ("UI/Prefabs/AcceptGiftBtn") as GameObject;
		acceptGiftBtn = NGUITools.AddChild (panel, acceptGiftBtnPreFab);
		AGBtn = acceptGiftBtn.GetComponent<AcceptGiftBtn> () as AcceptGiftBtn;
		AGBtn.manager=manager;
		AGBtn.count.text=manager.mainPage.GiftItemCount.ToString ();
		AGBtn.GiftBtn.SetActive (false);
		AGBtn.CountDown.gameObject.SetActive (false);

		TeachScript.teachScript.ShowGiveScorePageTeaching ( manager );

		// GiveScorePageAni must hold at least two clips, which are used as the page animations.
		SetAnimation(GiveScorePageAni[0],GiveScorePageAni[1]);
		PlayEnterAnimation ();
	}

	public override void Hide ()
	{
		// Resetting here lets the next Show start at 60 with a fresh response guard.
		SendScoreBtnEnable = true;
		GiveScore=60;
		DestroyImmediate (panel);
		DestroyImmediate (CheckSendScoreBox);

		
		CleanUp ();
	}
	
	void CleanUp ()
	{
		// Nulling panel lets Show build the page again.
		panel = null;

		CheckSendScoreBox=null;
	}

	void FakeHiding(){
		DestroyImmediate (GSPPanel.Contents);
		CleanPart ();
	}

	void CleanPart(){
		
	}

	/// <summary>
	/// Raises the score by one, up to MaxScoreValue. The tick shows once the score is above 100,
	/// where sending starts to cost gold.
	/// </summary>
	public void AddScore(){
		GameAudioManager.PlaySound("Sound/SE/Score");
		if(GiveScore<MaxScoreValue){
			GiveScore++;
			GSPPanel.SetScoreIcon(GiveScore);
		}
		if(GiveScore>100){
			SetTickEnable(true);
		}
	}

	/// <summary>
	/// Lowers the score by one but never below 60, and hides the tick at 100 or less. The sound
	/// plays even when the score is already at a limit.
	/// </summary>
	public void SubtractScore(){
		GameAudioManager.PlaySound("Sound/SE/Score");
		if(GiveScore>60){
			GiveScore--;
			GSPPanel.SetScoreIcon(GiveScore);
		}
		if(GiveScore<=100){
			SetTickEnable(false);
		}
	}

	void OnPressAddBtn(){
		OnPressAdd=true;
	}

	void OnPressSubtractBtn(){
		OnPressSubtract=true;
	}

	public void SetTickEnable(bool enable){
		GSPPanel.tickIcon.SetActive (enable);
		GSPPanel.tickIconEnable = enable;
	}

	/// <summary>
	/// The cost is the part of the score above 100: 120 costs 20, and 80 costs 0. If the player
	/// lacks that gold, the gold-shortage notice shows. Otherwise the confirmation box is built on
	/// first use, or replayed with the new score and cost. Outside the activity time, a message
	/// appears whose callback returns to VoteListPage.
	/// </summary>
	public void SendScore(){
		if(manager.ChickActivityTime()){
			tempTime=0;
			GameAudioManager.PlaySound("Sound/SE/Click");
			int cost=GiveScore-100;
			if(cost<0)
				cost=0;
			if(cost>Game.GameApp.Instance.SelfData.GoldCoin){
				manager.ShowGoldNotEnough();
				return;
			}
			if(CheckSendScoreBox==null){
				GameObject g = Resources.Load("UI/Prefabs/ScoreCheckBox") as GameObject;
				CheckSendScoreBox = NGUITools.AddChild(panel,g);
				CheckSendScoreBox.transform.localPosition = new Vector3(0f, 0f, -150f);
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().OKBtn.GetComponent<UIButtonMessage>().target=this.gameObject;
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().OKBtn.GetComponent<UIButtonMessage>().functionName="OnCheckOkClick";
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().CancelBtn.GetComponent<UIButtonMessage>().target=this.gameObject;
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().CancelBtn.GetComponent<UIButtonMessage>().functionName="OnCheckCancelClick";
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().CloseBtn.GetComponent<UIButtonMessage>().target=this.gameObject;
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().CloseBtn.GetComponent<UIButtonMessage>().functionName="OnCheckCancelClick";
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().Score.text=GiveScore.ToString();
				string content3 = CommonData.Instance.uiContentTable.FindString(525);
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().diamondCost.text=content3.Replace("<$t>",cost.ToString());
				// The response handler is registered only when the box is first built.
				Game.GameApp.Instance.MsgHandler.Listener.OnSendScore=OnFinishScend;
			}else{
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().CheckBox.Play(true);
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().plate.SetActive(true);
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().Score.text=GiveScore.ToString();
				string content3 = CommonData.Instance.uiContentTable.FindString(525);
				CheckSendScoreBox.GetComponent<ScoreCheckBox>().diamondCost.text=content3.Replace("<$t>",cost.ToString());
			}
			Debug.Log("Finish Give Score");
			
		}else{
			string content1 = CommonData.Instance.uiContentTable.FindString (215);
			string content2 = CommonData.Instance.offlineContentTable.FindString (4);
			CDaemon<CUIManager>.Instance.UIMessage ( this.panel.transform, content1, content2, this.gameObject, "BackToVoteList", true );
		}
	}

	void OnCheckOkClick(){
		int cost=GiveScore-100;
		if(cost<0)
			cost=0;
		// Gold is taken locally before the server request goes out, using the same clamped cost as
		// SendScore.
		Game.GameApp.Instance.SelfData.GoldCoin-=cost;
		// Once the request is sent, Cancel no longer closes the box and OK no longer sends.
		CheckSendScoreBox.GetComponent<ScoreCheckBox>().CancelBtn.GetComponent<UIButtonMessage>().functionName=string.Empty;
		CheckSendScoreBox.GetComponent<ScoreCheckBox>().OKBtn.GetComponent<UIButtonMessage>().functionName=string.Empty;
		Game.GameApp.Instance.MsgHandler.SendScore(manager.m_ActivityInfo.ActivityID ,this.idolID, GiveScore);
	}

	void BackToVoteList(){
		manager.PopPagesTo("VoteListPage");
	}

	/// <summary>
	/// Adds each reward's Amount to its GiftInfoDic entry and counts it, so every reward ID must
	/// already be a key there. It then shows the plate, clears the main back handler, reports the
	/// result and removes the box. Finally it schedules closeAGBtnPlate, which pops the page after
	/// five seconds.
	/// </summary>
	void OnFinishScend(WebMsg msg){
		if(SendScoreBtnEnable){
			SendScoreBtnEnable=false;
			Game.SendScore tmp = (Game.SendScore)msg;
			for(int i=0;i<tmp.m_RewardList.Count;i++){
				manager.mainPage.GiftInfoDic[tmp.m_RewardList[i].ID].amount+=tmp.m_RewardList[i].Amount;
				manager.mainPage.GiftInfoDic[tmp.m_RewardList[i].ID].count++;
			}
			manager.mainPage.GiftItemCount+=tmp.m_RewardList.Count;
			GSPPanel.plate.SetActive(true);
			base.Invoke("closeAGBtnPlate",5);
			manager.mainPage.OnBackBtnClick=null;
			OnSetFinishState(idolID,GiveScore,true);
			DestroyImmediate (CheckSendScoreBox);
			CheckSendScoreBox=null;
			AGBtn.ShowGiftBoxOpen (1);
		}
	}
	void closeAGBtnPlate(){
		GSPPanel.plate.SetActive(false);
		manager.PopPage();
	}
	/// <summary>
	/// Only hides the box. It stays alive so the next SendScore can replay it.
	/// </summary>
	void OnCheckCancelClick(){
		GameAudioManager.PlaySound("Sound/SE/Click");
		CheckSendScoreBox.GetComponent<ScoreCheckBox>().CheckBox.Play(false);
		CheckSendScoreBox.GetComponent<ScoreCheckBox>().plate.SetActive(false);
	}

	public void BackBtnClick(){
		GameAudioManager.PlaySound("Sound/SE/Return");
		PlayLeaveAnimation ("BackLeaveAniDone");
	}

	void BackLeaveAniDone(){
		manager.PopPage ();
	}

}
