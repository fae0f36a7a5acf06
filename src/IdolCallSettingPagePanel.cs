/*
 * Connects the idol call settings screen's NGUI widgets to the page that controls it. The page
 * assigns the public delegate fields, and each public click method forwards to its delegate when
 * one is set, often with a sound effect. Two draggable hour wheels report the end of a drag
 * through OnDragFinish and are then snapped back onto their nearest grid child. GetStartTime and
 * GetEndTime turn the two time labels back into hour numbers.
 */
using UnityEngine;

public class IdolCallSettingPagePanel : MonoBehaviour {

	public GameObject Contents;
	
	public IdolCallTimeSettingList TimeList1;
	public IdolCallTimeSettingList TimeList2;
	
	public UILabel TopLabel;
	
	public UILabel CallTimeSettingLabel;
	public UILabel IdolListLabel;
	public UILabel CallTimesLabel;
	public UILabel EditButonLabel;
	
	public UILabel CallPeopleNumber;
	public UILabel TodayCalledTimes;
	public UILabel CalledTimesLeft;
	
	public UIImageButton SettingDoneButton;
	
	
	public UILabel Time1;
	public UILabel Time2;
	
	public GameObject SwitchOn;
	public GameObject SwitchOff;
	public GameObject SwitchBar;
	
	public GameObject Blocker;
	public GameObject TimeBar;
	public GameObject TimeSettingSmallBG;
	public GameObject TimeSettingBigBG;
	
	public GameObject BuyingButton;
	
	public UILabel IconTimesLeft;
	
	// Event defined
	public delegate void activateClick(bool isChecked);
	/// <summary>
	/// Each delegate below is optional, and every forwarding method checks it for null, so an
	/// unassigned one makes its click do nothing beyond any sound.
	/// </summary>
	public activateClick OnActivateClick;	
	
	public delegate void settingClick(bool isChecked);
	public settingClick OnSettingClick;		
	
	public delegate void backBtnClick();
	public backBtnClick OnBackBtnClick;	
	
	public delegate void callingListClick();
	public callingListClick OnCallingListClick;	
	
	public delegate void callingRecordClick();
	public callingRecordClick OnCallingRecordClick;	
	
	public delegate void callTimesClick();
	public callTimesClick OnCallTimesClick;	
	
	public delegate void timeLeftClick();
	public timeLeftClick OnTimeLeftClick;	
	
	public delegate void todayCallTimesReset();
	public todayCallTimesReset OnTodayCallTimesReset;	
	
	public delegate void timeSettingClick();
	public timeSettingClick OnTimeSettingClick;	
	
	public delegate void settingDone();
	public settingDone OnSettingDone;	
	
	public delegate void switchClick();
	public switchClick OnSwitchClick;
	
	public delegate void callMeNowClick();
	public callMeNowClick OnCallMeNowClick;
	
	public delegate void dragFinish();
	public dragFinish OnDragFinish;
	
	public delegate void buyButtonClick();
	public buyButtonClick OnBuyButtonClick;
	

	
	public UIDraggablePanel DraggablePanel1;
	public UIDraggablePanel DraggablePanel2;
	
	/// <summary>
	/// Hooks both wheels' drag-end callbacks, so DraggablePanel1 and DraggablePanel2 must be
	/// assigned before Start or it throws a NullReferenceException.
	/// </summary>
	void Start()
	{
		DraggablePanel1.onDragFinished = DragFinish1;
		DraggablePanel2.onDragFinished = DragFinish2;
	}
	
	public void ActivateClick(bool isChecked)
	{
		if (OnActivateClick != null)
			OnActivateClick(isChecked);
	}
	
	public void SettingClick(bool isChecked)
	{
		if (OnSettingClick != null)
			OnSettingClick(isChecked);
	}

	/// <summary>
	/// Plays the return sound before forwarding, whereas the other clicks that play a sound forward
	/// first and play it afterwards.
	/// </summary>
	public void BackBtnClick()
	{
        GameAudioManager.PlaySound("Sound/SE/Return");
		
		if (OnBackBtnClick != null)
			OnBackBtnClick();
	}	

	public void CallingListClick()
	{
		if (OnCallingListClick != null)
			OnCallingListClick();
		
		GameAudioManager.PlaySound("Sound/Se/Click07");
	}	

	public void CallingRecordClick()
	{
		if (OnCallingRecordClick != null)
			OnCallingRecordClick();
		
		GameAudioManager.PlaySound("Sound/Se/Click07");
	}	

	public void CallTimesClick()
	{
		if (OnCallTimesClick != null)
			OnCallTimesClick();
		
		GameAudioManager.PlaySound("Sound/Se/Click07");
	}	

	public void TimeLeftClick()
	{
		if (OnTimeLeftClick != null)
			OnTimeLeftClick();	
	}	
	
	/// <summary>
	/// Reads the hour from the first two characters of Time1's text, so "08:00" gives 8; text
	/// shorter than two characters makes Substring throw, and a non-numeric start makes
	/// Convert.ToInt32 throw.
	/// </summary>
	public int GetStartTime()
	{
		return System.Convert.ToInt32(Time1.text.Substring(0, 2));
	}
	
	/// <summary>
	/// Same parsing as GetStartTime, applied to Time2.
	/// </summary>
	public int GetEndTime()
	{
		return System.Convert.ToInt32(Time2.text.Substring(0, 2));
	}
	
	public void SettingDone()
	{
		if (OnSettingDone != null)
			OnSettingDone();
	}	

	public void SwitchClick()
	{
		if (OnSwitchClick != null)
			OnSwitchClick();	
		
		GameAudioManager.PlaySound("Sound/Se/Slide");
	}	
	
	public void CallMeNowClick()
	{
		if (OnCallMeNowClick != null)
			OnCallMeNowClick();
		
		GameAudioManager.PlaySound("Sound/Se/Click07");
	}	

	/// <summary>
	/// Notifies first, then asks the UICenterOnChild on the child named Grid to snap the wheel to
	/// its nearest entry; a missing Grid child or component throws.
	/// </summary>
	public void DragFinish1()
	{
		if (OnDragFinish != null)
			OnDragFinish();
		
		DraggablePanel1.transform.FindChild("Grid").GetComponent<UICenterOnChild>().Recenter();
	}

	/// <summary>
	/// Mirror of DragFinish1 for the second wheel; both raise the same OnDragFinish, so a listener
	/// cannot tell which wheel stopped.
	/// </summary>
	public void DragFinish2()
	{
		if (OnDragFinish != null)
			OnDragFinish();
		
		DraggablePanel2.transform.FindChild("Grid").GetComponent<UICenterOnChild>().Recenter();
	}
	
	public void BuyButtonClick()
	{
		if (OnBuyButtonClick != null)
			OnBuyButtonClick();	
	}	
	
	private void TimeSettingClick()
	{
		if (OnTimeSettingClick != null)
			OnTimeSettingClick();
		
		GameAudioManager.PlaySound("Sound/Se/Click07");
	}
	
	private void TodayCallTimesReset()
	{
		if (OnTodayCallTimesReset != null)
			OnTodayCallTimesReset();
	}
}
