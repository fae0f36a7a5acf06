/*
 * Relays back-button and voice-item clicks to delegates set by the owning page; each relay does
 * nothing while its delegate is unset.
 */
using UnityEngine;

public class CallingInfoPagePanel : MonoBehaviour
{
	public delegate void backBtnClick();
	public delegate void voiceItemClick(GameObject btn);
	
	public GameObject Contents;
	public UILabel TopLabel;
	public UIGrid VoiceList;
	public backBtnClick OnBackBtnClick;
	public voiceItemClick OnVoiceItemClick;
	
	public void BackBtnClick()
	{
		if(OnBackBtnClick != null)
			OnBackBtnClick();
	}
	
	public void VoiceItemClick(GameObject btn)
	{
		if(OnVoiceItemClick != null)
			OnVoiceItemClick(btn);
	}
}
