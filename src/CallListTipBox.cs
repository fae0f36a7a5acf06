/*
 * Fills a tip box's two labels from fixed UI content table IDs on Start. On OK it saves the
 * per-account don't-show flag if the checkbox was ticked, then shrinks the "1Box" child before
 * destroying the box.
 */
using UnityEngine;

public class CallListTipBox : MonoBehaviour
{
	public UILabel MainTip;
	public UILabel SubTip;
	private bool dontShowNextTime;
	// Use this for initialization
	void Start () 
	{
		MainTip.text = CommonData.Instance.uiContentTable.FindString(6611);
		SubTip.text = CommonData.Instance.uiContentTable.FindString(6612);
	}
	
	private void OKClick()
	{
		if(dontShowNextTime)
		{
			// Save don't show this window next time.
			PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "DontShowCallListTip", 1);
		}
		
		// Destroy waits for the tween's onFinished, so the shrink plays out first.
		TweenScale.Begin(gameObject.transform.FindChild("1Box").gameObject, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
		
		(gameObject.transform.FindChild("1Box").gameObject.GetComponent("TweenScale") as TweenScale).onFinished = delegate(UITweener a) {
			Destroy(gameObject);
		};
	}
	
	private void OnCheckboxClick(bool isChecked)
	{
		dontShowNextTime = isChecked;
	}
}
