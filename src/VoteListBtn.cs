/*
 * Drives one entry in the vote list. It loads its picture on start and, when clicked, opens the
 * activity if the server time falls inside the activity's window. Opening also clears the entry's
 * new marker, which is stored per account in PlayerPrefs. A closed window shows a message whose
 * callback hides the button and calls OnResetVoteBtn.
 */
using UnityEngine;
using System.Collections;
using System;

public class VoteListBtn : MonoBehaviour {

	public delegate void SendActivityID(int activityID,int voteID,DateTime stime,DateTime etime,bool isWholeDay);
	public delegate void ResetVoteBtn();

	public GameObject Panel;
	public UILabel dateLabel;
	public int BtnType;
	public string picName;
	public GameObject ActivityPic;
	public GameObject ActivitySprite;
	public UILabel	Title;
	public UILabel	Info;
	public GameObject EnterActivityBtn;
	public int activityID;
	public int voteID;
	public GameObject NewPoint;
	public SendActivityID OnSendActivityID;
	public ResetVoteBtn OnResetVoteBtn;
	public bool IsWholeDay;
	public DateTime StartTime;
	public DateTime EndTime;

	// Use this for initialization
	void Start () {
		// BtnType 0 loads the defult picture, 1 fetches picName as a URL, and 2 loads picName
		// through DownloadAgent. Types 1 and 2 also hide the title and info. Any other value does
		// nothing.
		switch(BtnType){
		case 0:
			SetActivityPic("defult");
			break;
		case 1:
			StartCoroutine ("GetWebPic");
			CloseFontView();
			break;
		case 2:
			SetActivityPic(picName);
			CloseFontView();
			break;
		}
	}

	IEnumerator GetWebPic()
	{
		string url = picName;
		WWW www = new WWW(url);
		yield return www; // Wait until request completes.
		if(www!=null){
			ActivityPic.GetComponent<UITexture> ().mainTexture = www.texture;
		}
	}

	void SetActivityPic(string pName){
		// An empty name starts no download.
		if (pName != string.Empty) {
			DownloadAgent Agent = gameObject.AddComponent<DownloadAgent> ();
			Agent.DownloadWithTexture (ActivityPic.GetComponent<UITexture>(), pName, null, null, WebAsync.DType.Png, "VoteListBtn");
		}
	}

	void UnloadAsset(){
		AssetModel.Instance.UnloadAsset(new string[]{picName});
	}
	
	void CloseSpriteView(){
		ActivityPic.SetActive(false);
	}
	void CloseTextView(){
		ActivityPic.SetActive(false);
	}
	void CloseFontView(){
		Title.gameObject.SetActive(false);
		Info.gameObject.SetActive(false);

	}
	
	void OnDestroy(){
		UnloadAsset();
		// Destroy Self's Ref List;
		MRelease.ClearAllObjectPoint (this);
	}
	
	void OnEnable(){
	}
	void OnDisable(){
	}
		
	void OnBtnClick(){
		bool isInTime;
		// Both times are compared with ServerTime.Now: the window is open from StartTime onward
		// and closed from EndTime onward.
		if(IsWholeDay){
			isInTime=true;
		}else{
			isInTime = (EndTime>ServerTime.Now&&StartTime<=ServerTime.Now);
		}

		if(isInTime){
			if(OnSendActivityID!=null){
				// The stored JSON maps activity IDs to numbers. This entry is set to 0 and the
				// object is rebuilt, so every stored value must parse as an int.
				JSONObject obj=new JSONObject(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID+"VoteNewPointStr"));
				System.Collections.Generic.Dictionary<string,string> dic = obj.ToDictionary();
				dic[activityID.ToString()]=0.ToString();
				obj=new JSONObject();
				foreach(System.Collections.Generic.KeyValuePair<string,string> pair in dic){
					obj.AddField(pair.Key,int.Parse(pair.Value));
				}
				PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID+"VoteNewPointStr",obj.ToString());
				OnSendActivityID(activityID,voteID,this.StartTime,this.EndTime,this.IsWholeDay);
				if(NewPoint!=null&&NewPoint.activeSelf){
					NewPoint.SetActive(false);
				}
			}else{
				// Reached when no handler is set, even inside the time window.
				ShowNotOpenYet();
			}
		}else{
			string content1 = CommonData.Instance.uiContentTable.FindString (215);
			string content2 = CommonData.Instance.offlineContentTable.FindString (4);
			CDaemon<CUIManager>.Instance.UIMessage ( this.Panel.transform, content1, content2, this.gameObject, "CallReSetVoteBtn", true );	
		}
	}

	void ShowNotOpenYet(){
		string content1 = CommonData.Instance.uiContentTable.FindString (29);
		content1=content1.Replace("<br>","\n");
		CDaemon<CUIManager>.Instance.UIMessage (null, content1, null, string.Empty);	
	}
	
	void CallReSetVoteBtn(){
		this.gameObject.SetActive (false);
		if(OnResetVoteBtn!=null){
			OnResetVoteBtn();
		}
	}
	void SelfDestroyFunction(){
		Destroy (this.gameObject);
	}
}
