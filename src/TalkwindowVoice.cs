using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside TalkwindowPage and keeps the idols whose voice timer is running, so that the page
/// starts one timer per idol. The times themselves are the idol's voice pass time.
/// </summary>
public class TalkwindowVoice : MonoBehaviour {

	private List<int> InCoroutine = new List<int>();

	public bool CheckHasInCoroutine(int idolid)
	{
		return InCoroutine.Contains(idolid);
	}

	/// <summary>
	/// True once a voice time has been scheduled for the idol. MinValue means none ever was. A
	/// closed chat window asks for idol -1, which has none.
	/// </summary>
	public bool CheckVoicePassTime(int idolid)
	{
		Game.IdolTalkData idol = Game.GameApp.Instance.SelfData.SelectIdol(idolid);
		return idol != null && idol.GetVoicePassTime != DateTime.MinValue;
	}

	/// <summary>
	/// "0" when the voice time has come, otherwise the time left as a TimeSpan string, for example
	/// "00:01:30" for 90 s, which the page parses back.
	/// </summary>
	public string LastTime(int idolid)
	{
		TimeSpan left = Game.GameApp.Instance.SelfData.SelectIdol(idolid).GetVoicePassTime - ServerTime.Now.DateTime;
		if (left <= TimeSpan.Zero)
		{
			return "0";
		}
		return left.ToString();
	}

	public void SetStartCotoutune(int idolid)
	{
		if (!InCoroutine.Contains(idolid))
		{
			InCoroutine.Add(idolid);
		}
	}

	public void StartCotoutuneDone(int idolid)
	{
		InCoroutine.Remove(idolid);
	}
}
