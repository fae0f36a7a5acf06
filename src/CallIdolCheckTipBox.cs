/*
 * Shows a tip box. If its checkbox was ticked when OK is pressed, it saves an account-specific
 * don't-show flag, then shrinks its "1Box" child and destroys itself.
 */
using UnityEngine;

public class CallIdolCheckTipBox : MonoBehaviour
{
	private bool dontShowNextTime;
	
	public delegate void oKClick();
	public oKClick OnOKClick;
	
	private void OKClick()
	{
		if(dontShowNextTime)
		{
			// Save don't show this window next time.
			PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "DontShowIdolCheckTipTip", 1);
		}
		
		TweenScale.Begin(gameObject.transform.FindChild("1Box").gameObject, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
		
		(gameObject.transform.FindChild("1Box").gameObject.GetComponent("TweenScale") as TweenScale).onFinished = delegate(UITweener a) {
			Destroy(gameObject);
		};
		
		// Subscribers run right away, before the shrink tween ends and the box is destroyed.
		if(OnOKClick != null)
			OnOKClick();
	}
	
	private void OnCheckboxClick(bool isChecked)
	{
		dontShowNextTime = isChecked;
	}
}
