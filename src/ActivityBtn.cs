/*
 * Shows one activity entry and, when tapped, reports its IDs and time window through
 * OnSendActivityID. SetActivityInfo must run first to fill the fields that BtnClick reads. A tap
 * outside the activity window shows a message box instead of calling the callback.
 */
using UnityEngine;

public class ActivityBtn : MonoBehaviour {
	public GameObject Panel;

	public UISprite Icon;
	public UILabel TitleLabel;
	public UILabel InfoLabel;

	public UITexture ActPic;

	public int m_activityID = -1;
	public int m_voteID = -1;

	public System.DateTime m_STime;
	public System.DateTime m_ETime;
	
	public bool IsWholeDay;

	public delegate void SendActivityID(int activityID,int voteID,System.DateTime sTime,System.DateTime eTime,bool isWholeDay);
	public SendActivityID OnSendActivityID;

	/// <summary>
	/// The title text comes from looking up titleUIC in the UI content table, and the info text
	/// comes from looking up actInfo.m_infoUID.
	/// </summary>
	public void SetActivityInfo(Game.ActivityInfo actInfo,int titleUIC){
		this.m_activityID = actInfo.m_ID;
		this.m_voteID = actInfo.m_VoteID;
		this.m_STime = actInfo.m_StartTime.DateTime;
		this.m_ETime = actInfo.m_EndTime.DateTime;
		this.IsWholeDay = actInfo.IsWholeDay;
		
		Icon.spriteName = actInfo.m_iconName;
		SetActivityPic(actInfo.m_PicSet);

		TitleLabel.text = CommonData.Instance.uiContentTable.FindString (titleUIC);
		InfoLabel.text = CommonData.Instance.uiContentTable.FindString (actInfo.m_infoUID);
	}


	private void SetActivityPic(string pName){
		// With an empty name, ActPic keeps whatever texture it already had.
		if(pName!=string.Empty)
		{
			AssetModel.Instance.LoadTexture(ActPic.GetComponent<UITexture>(),pName,WebAsync.DType.Png,null);
		}
	}

	void BtnClick()
	{
		bool isActivtiyCorrect = false;
		
		if (IsWholeDay) {
			isActivtiyCorrect = true;
		} else {
			// The start time counts as inside the window and the end time does not, so at exactly
			// m_ETime the tap shows the message instead.
			isActivtiyCorrect = (m_ETime > ServerTime.Now)&&(m_STime <= ServerTime.Now);
		}
		
		if (isActivtiyCorrect) {
			if (OnSendActivityID != null) {
				OnSendActivityID (m_activityID, m_voteID, m_STime, m_ETime, IsWholeDay);
			}
		} else {
			string message = CommonData.Instance.uiContentTable.FindString (215);
			string buttonText = CommonData.Instance.offlineContentTable.FindString (4);
			CDaemon<CUIManager>.Instance.UIMessage(Panel.transform, message, buttonText, gameObject, string.Empty, true);
		}
	}
}
