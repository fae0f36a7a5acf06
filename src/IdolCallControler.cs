/*
 * Times one scheduled idol call whose idol ID and round come from the object's name. Each Update
 * compares server time with the stored start plus this call's fire offset. Inside a 60-second
 * window it fires the call page; later it logs a missed call. After that, or once the schedule end
 * passes, CancelIdolCall clears the notification, stored offset and list entry, then destroys the
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

public class IdolCallControler : MonoBehaviour 
{	
	public delegate void callFire(IdolCallPage CIdolCallPage);
	
	private int _IdolID = -1;
	private int _Round = -1;
	private DateTime _IdolCallSetStartDateTime;
	private DateTime _IdolCallSetEndDateTime;
	private int _FireSecond;
	
	public IdolCallControler.callFire OnCallFire;
	
	void Start() 
	{	
		// The ID is everything after the first underscore, and the round is the single character
		// after the first dash. For example, "Call-2_12" gives ID 12 and round 2; other shapes
		// throw.
		_IdolID = System.Convert.ToInt32(gameObject.name.Substring(gameObject.name.IndexOf('_') + 1));
		_Round = System.Convert.ToInt32(gameObject.name.Substring(gameObject.name.IndexOf('-') + 1, 1));
				
		if(PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "IdolCallSetStartDateTime"))
		{
			_IdolCallSetStartDateTime = DateTime.Parse(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "IdolCallSetStartDateTime"));
		}
		
		if(PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "IdolCallEndDateTime"))
		{
			_IdolCallSetEndDateTime = DateTime.Parse(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "IdolCallEndDateTime"));
		}
		
		// The offset key appends ID then round to the account prefix, so ID 12, round 2 reads
		// "IdolCallFireSecond122".
		if(PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "IdolCallFireSecond" + _IdolID.ToString() + _Round.ToString()))
		{
			_FireSecond = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "IdolCallFireSecond" + _IdolID.ToString() + _Round.ToString());
		}
	}
	
	void Update () 
	{
		if(_IdolID == -1)
		{
			return;	
		}
		
		if(PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "IdolCallFireSecond" + _IdolID.ToString() + _Round.ToString()) && 
			PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "IdolCallSetStartDateTime"))
		{
			TimeSpan SpanFromCallSetStart = ServerTime.Now.DateTime - _IdolCallSetStartDateTime;
			// Seconds until due: with an offset of 3600 and 3590 seconds elapsed, 10 remain;
			// negative means late.
			double fireTimeLeft = _FireSecond - SpanFromCallSetStart.TotalSeconds;
				
			// Past the schedule end, a call that is upcoming or under 60 seconds late is dropped
			// without firing or counting as missed.
			if(ServerTime.Now.DateTime  > _IdolCallSetEndDateTime && fireTimeLeft > -60)
			{
				CancelIdolCall();
				
				return;
			}

		    // While IsCalling exists the call waits, and it may later count as missed.
		    if(PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "IsCalling"))
			{
                return;
			}

            if (fireTimeLeft <= 0 && fireTimeLeft > -60)
            {
				// Firetime arrived, ready to play phone
                if (PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + 
                    "IdolCallTutorial", 0) == 0)
				{
					/// Tutorial Control
                    PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID +
                     "IdolCallTutorial", 1);
				}
				
				FireIdolCall();
                CancelIdolCall();
            }
            else if (fireTimeLeft <= -60)
            {
                HandleMissCalling(fireTimeLeft);
                CancelIdolCall();
            }
		}
	}
	
	private void HandleMissCalling(double FireTimeLeft)
	{
        // Keeps the least late miss seen; the huge negative default means the first miss is always
        // stored.
        if (FireTimeLeft > PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime", -999999999))
        {
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "LastMissIdolCallTime", (int)FireTimeLeft);
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "LastMissIdolCallID", _IdolID);
        }

		DateTime callComeTime = _IdolCallSetStartDateTime.AddSeconds(_FireSecond);

        MissingCallData temp = new MissingCallData();
        temp.IdolID = _IdolID;
        temp.CallComeTime = callComeTime;

        CDaemon<IdolCallManager>.Instance.TempMissingCallList.Add(temp);
        CDaemon<IdolCallManager>.Instance.MissCallNeedUpdate = true;
	}
	
	public void CancelIdolCall()
	{
		// Round 2, ID 12 gives 91000 + 200 + 12 = 91212.
		int notificationId = 91000 + (_Round * 100) + _IdolID;
        LocalNotificationController.Instance.Cancel(notificationId);
        PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "IdolCallFireSecond" + _IdolID.ToString() + _Round.ToString());
		DeleteIdolCallIDInList();
		Destroy(this.gameObject);
	}
	
	public void FireIdolCall()
	{
		// With no call times left nothing is shown, yet Update still cancels the call right after.
		if(!CDaemon<IdolCallManager>.Instance.HasCallTimesLeft())
		{
            return;
        }
		
		IdolCallPage newPage = (UnityEngine.GameObject.Instantiate(Resources.Load("UI/Prefabs/IdolCallPage")) as GameObject).GetComponent("IdolCallPage") as IdolCallPage;
		
		newPage.Init(_IdolID);
		
		Game.GameApp.Instance.SelfData.TodayCalledTimes += 1;
		Game.GameApp.Instance.SelfData.SetIdolCallTimes();
		
		if(OnCallFire != null)
			OnCallFire(newPage);
	}
	
	private void DeleteIdolCallIDInList()
	{
		// Removes the last entry whose Round and IdolID match; if none matches, the list is saved
		// unchanged.
		List<System.Object> idolCallIDList = MiniJSON.Json.Deserialize(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "IdolCallList")) as List<System.Object>;		
		
		string json = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "IdolCallList");

		System.Object toBeDel = null;
		foreach(System.Object item in idolCallIDList)
		{
			Dictionary<string, System.Object> record = item as Dictionary<string, System.Object>;
			if(System.Convert.ToInt32(record["Round"]) == _Round && System.Convert.ToInt32(record["IdolID"]) == _IdolID)
			{
				toBeDel = item;
			}
		}
		
		idolCallIDList.Remove(toBeDel);
		
		PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "IdolCallList", MiniJSON.Json.Serialize(idolCallIDList));
	}
}
