/*
 * Builds the activity menu. AddActiviyBtn creates an ActivityBtn for each web-view activity inside
 * its time window, up to eight. It then sorts them by descending ID, renames them, lays them out
 * and stretches the background to fit. SetBtnByType picks each button's callback. The score and
 * versus handlers show a waiting box, register a message listener and send a request; the listener
 * then pushes the matching page and closes the box. The web-view handler opens a RaffleView using
 * the activity's icon name as the URL.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuActivity : MonoBehaviour {
	public GameObject Panel;
	public UIPageManager manager;
	public GameObject BtnParent;
	public GameObject Bg;

	public delegate void MenuPageFakeHiding();
	public MenuPageFakeHiding OnMenuPageFakeHiding;
	public GameObject MenuObject;
    private int titleUID;
    private int infoUID;

	private List<GameObject> ActiviryBtnList = new List<GameObject>();

	public void AddActiviyBtn()
	{
		GameObject ActivityBtnObj = Resources.Load("UI/Prefabs/ActivityBtn") as GameObject;
		GameObject instance;
		int num = 0;
        foreach (var a_info in Game.GameApp.Instance.ActivityData.Activities)
        {
            var item = a_info.Value.Info;
			bool isActivtiyCorrect = false;
			
			if (item.IsWholeDay) {
				isActivtiyCorrect = true;
			} else {
				isActivtiyCorrect = (item.m_EndTime > ServerTime.Now) &&
                    (item.m_StartTime <= ServerTime.Now);
			}

			if(item.m_Type == Game.ActivityType.WebView && isActivtiyCorrect)
			{
				// The cap counts only the buttons that pass the filter, so at most eight are
				// created however many activities exist.
				if(num>=8)
					break;
				instance = (GameObject)NGUITools.AddChild(BtnParent, ActivityBtnObj);
				num++;

				// SetBtnByType runs before SetActivityInfo because, for score and versus types, it
				// stores the titleUID that the next call reads.
				SetBtnByType(item,instance);

				instance.GetComponent<ActivityBtn>().Panel = this.Panel;
				instance.GetComponent<ActivityBtn>().SetActivityInfo(item,titleUID);
				ActiviryBtnList.Add(instance);
				
				DragBehavior drag = instance.AddComponent<DragBehavior>();
				drag.Distance = 2;
				// Left and right drags that start on a button are passed on to MenuObject's
				// DragLeftClick and DragRightClick.
				drag.trigger = DragBehavior.Trigger.OnLeft;
				drag.target = MenuObject;
				drag.functionName = "DragLeftClick";
				drag.Secondtrigger = DragBehavior.Trigger.OnRight;
				drag.Secondtarget = MenuObject;
				drag.SecondfunctionName = "DragRightClick";
				drag.Ratio = 2.0f;
			}
		}

		System.Comparison<GameObject> comparison = new System.Comparison<GameObject>((x,y)=>{
			// Comparing y against x gives descending order; for example, IDs 3, 7, 5 become 7, 5,
			// 3.
			return y.GetComponent<ActivityBtn>().m_activityID.CompareTo(x.GetComponent<ActivityBtn>().m_activityID);
		});

		ActiviryBtnList.Sort(comparison);

		for(int i=0; i<ActiviryBtnList.Count; i++)
		{
			if( i < 10 )
				ActiviryBtnList[i].name = "ActivityBtn00"+i;
			else
                ActiviryBtnList[i].name = "ActivityBtn0" + i;
		}

		BtnParent.GetComponent<UIGrid>().Reposition();
		Vector3 newScale = Bg.transform.localScale;
		// The background height is one cell per button plus 100; for example, a cell height of 120
		// with four buttons gives 580.
		newScale.y = BtnParent.GetComponent<UIGrid>().cellHeight * ActiviryBtnList.Count + 100;
		Bg.transform.localScale = newScale;
	}

	void MoreBtnClick()
	{
		manager.mainPage.ShowVotePage();
		manager.mainPage.ResetMenuIcon(3);
	}

	void SetBtnByType(Game.ActivityInfo actInfo,GameObject Btn)
	{
		switch(actInfo.m_Type)
		{
			case Game.ActivityType.Score:
                titleUID = CommonData.Instance.ScoreActivityTable.Data[actInfo.m_VoteID].m_TitleID;
                infoUID = CommonData.Instance.ScoreActivityTable.Data[actInfo.m_VoteID].m_TipID;
				Btn.GetComponent<ActivityBtn>().OnSendActivityID = new ActivityBtn.SendActivityID(ShowCompetitorScorePage);
				break;
			case Game.ActivityType.Versus:
                titleUID = CommonData.Instance.VersusActivityTable.Data[actInfo.m_VoteID].m_TitleID;
                infoUID = CommonData.Instance.VersusActivityTable.Data[actInfo.m_VoteID].m_TipID;
				Btn.GetComponent<ActivityBtn>().OnSendActivityID = new ActivityBtn.SendActivityID(ShowCompetitorBattlePage);
				break;
			case Game.ActivityType.WebView:
				Btn.GetComponent<ActivityBtn>().OnSendActivityID = new ActivityBtn.SendActivityID(ShowWebActivity);
				break;
		}
	}

	public void ShowCompetitorScorePage(int id,int voteID,System.DateTime stime,System.DateTime etime,bool isWholeDay)
	{
		manager.ShowWaitingBox();
		// OnMenuPageFakeHiding is called without a null check, so it must be assigned before any
		// score or versus button is tapped.
		OnMenuPageFakeHiding();
		manager.SetActivityInfo( id, voteID, stime, etime, isWholeDay );

		// The listener is set before the request goes out so the reply reaches
		// SetCompetitorScoreState, which closes the waiting box opened above.
		Game.GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAvg = new MsgListener.Callback(SetCompetitorScoreState);
		Game.GameApp.Instance.MsgHandler.GetCompetitorAvg(id);
		manager.mainPage.ResetMenuIcon(3);
	}

	public void ShowCompetitorBattlePage(int id,int voteID,System.DateTime stime,System.DateTime etime,bool isWholeDay)
	{
		manager.ShowWaitingBox();
		OnMenuPageFakeHiding();
		manager.SetActivityInfo( id, voteID, stime, etime, isWholeDay );

		Game.GameApp.Instance.MsgHandler.Listener.OnGetCompetitorSup = new MsgListener.Callback(SetCompetitorBattleState);
		Game.GameApp.Instance.MsgHandler.GetCompetitorSup(id);
		manager.mainPage.ResetMenuIcon(3);
	}

	private void SetCompetitorScoreState(WebMsg msg){
		CompetitorScorePage page = manager.PushPage("CompetitorScorePage") as CompetitorScorePage;
		page.GetComponent<CompetitorScorePage>().PanelInit(msg);
        Debug.Log("ShowCompetitorScorePage");
		manager.CloseWaitingBox();
	}
	
	private void SetCompetitorBattleState(WebMsg msg){
		CompetitorBattlePage page = manager.PushPage("CompetitorBattlePage") as CompetitorBattlePage;
		page.GetComponent<CompetitorBattlePage>().PanelInit(msg);
		Debug.Log("CompetitorBattlePage");
		manager.CloseWaitingBox();
	}

	public void ShowWebActivity(int id,int voteID,System.DateTime stime,System.DateTime etime,bool isWholeDay){
		// id is the key into Activities, and that entry's icon name is used as the page URL.
		Debug.Log("Web:"+Game.GameApp.Instance.ActivityData.Activities[id].Info.m_iconName);

		AddRaffleView(Game.GameApp.Instance.ActivityData.Activities[id].Info.m_iconName);
	}
	
	RaffleView raffleView;
	
	private void AddRaffleView(string URL){
		if(URL!=string.Empty){
			GameAudioManager.PlaySound ("Sound/SE/Click07");

			GameObject raffleObj = Resources.Load("UI/Prefabs/RaffleView") as GameObject;
			raffleView = NGUITools.AddChild(
				manager.GUI2Panel, raffleObj).GetComponent<RaffleView>();
			raffleView.RaffleBtn.SetActive (false);
			// The view is placed at z -650 with its raffle button hidden, and it is registered as
			// the back target so the back action calls its OnBackClick.
			raffleView.gameObject.transform.localPosition = new Vector3(0f, 0f, -650f);
			raffleView.OpenWebView(URL);
			manager.SetBackFunction(raffleView.gameObject, "OnBackClick");
		}
	}
}
