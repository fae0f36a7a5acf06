/*
 * Backs one idol entry: its handlers forward IdolId to the callback that opens the chat window or
 * the idol info, or ask for a new idol selection.
 */
using UnityEngine;

public class TalkObjectManager : MonoBehaviour {
	public string PrefName="NewTalkMsg";
	public int IdolId;//因Idol隨會有變動多一個參數
	public GameObject icon;
	public GameObject status;
	public GameObject Background;
	public GameObject BlankStatus;
	public GameObject iconObj;
	public GameObject addsprite;

	public delegate void Goto(int id,string fromPage);
	public delegate void to(bool b);
	public delegate void OnGotoIdolInfo(int id);
	public Goto GotoTalkwindows;
	public to SelectIdol;
	public OnGotoIdolInfo GotoIdolInfo;
	public void OnTalk()
	{
		if (GotoTalkwindows != null) 
		{
			// Logs the value stored in PlayerPrefs under the player's AccountID plus "AccountId",
			// or an empty string when that key is absent.
			Debug.Log("accountID:"+PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID+"AccountId",string.Empty));
			// The teaching prompt is closed before navigating, and the AVG music fade starts only
			// after GotoTalkwindows returns.
			TeachScript.teachScript.CloseNewTeaching();
            GameAudioManager.PlaySound("Sound/SE/Click");
            GotoTalkwindows (IdolId,string.Empty);
            GameAudioManager.FadeTo (1f, "Sound/Music/AVG");
		}
	}
	public void OnSelectNewIdol()
	{
		if (SelectIdol != null) 
		{
			// Passes true, unlike the select button in TalkListPagePanel, which passes false.
			SelectIdol (true);
		}
	}
	
	public void ToIdolInfo()
	{
		if(GotoIdolInfo!=null)
		{
            GameAudioManager.PlaySound("Sound/SE/Click");
			GotoIdolInfo(IdolId);
		}
	}
}
