/*
 * Component on the options panel prefab that exposes its labels and one delegate per button. Each
 * public button method calls its delegate only when one is set. Every frame, Update clamps the
 * drag target's local y to 0..400 and shows that position on the scroll bar.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class OptionPagePanel:MonoBehaviour
	{
	public GameObject Contents;
	public UILabel TopLabel;
	
	
	//UI Button
	public UILabel AnoucementLabel;
	public UILabel ProfileLabel;
	public UILabel SettingLabel;
	public UILabel IdolCallLabel;
	public UILabel VIPLabel;
	public UILabel SerialNumberLabel;
	
	
	//Scrolling List
	public UIDragObject m_DragBound;
	public UIScrollBar m_ScrollBar;
		
	public delegate void OnBackButtonClick();
	public OnBackButtonClick m_OnBackButtonClick;

	public delegate void anoucementBtnClick();
	public delegate void profileBtnClick();
	public delegate void settingBtnClick();
	public delegate void idolCallBtnClick();
	public delegate void vipBtnClick();
	public delegate void serialNumberBtnClick();
	
	
	public anoucementBtnClick	OnAnoucementBtnClick;
	public profileBtnClick		OnProfileBtnClick;
	public settingBtnClick		OnSettingBtnClick;
	public idolCallBtnClick		OnIdolCallBtnClick;
	public vipBtnClick			m_OnVIPBtnClick;
	public serialNumberBtnClick m_OnSerialNumberBtnClick;
		
	//Anoucement
	public void AnoucementBtnClick()
	{
		if(OnAnoucementBtnClick != null)
		{
			OnAnoucementBtnClick();	
		}
	}
	
	//Profile
	public void ProfileBtnClick()
	{
		if(OnProfileBtnClick != null)
		{
			OnProfileBtnClick();	
		}
	}
	
	//Setting
	public void SettingBtnClick()
	{
		if(OnSettingBtnClick != null)
		{
			OnSettingBtnClick();	
		}
	}
	
	//IdolCall
	public void IdolCallBtnClick()
	{
		if(OnIdolCallBtnClick != null)
		{
			OnIdolCallBtnClick();	
		}
	}
	
	//VIP
	public void VIPBtnClick()
	{
		if(m_OnVIPBtnClick != null)
		{
			m_OnVIPBtnClick();	
		}
	}
	
	//SerialNumber
	public void SerialNumberBtnClick()
	{
		if(m_OnSerialNumberBtnClick != null)
		{
			m_OnSerialNumberBtnClick();	
		}
	}

	//BackButtonClick
	private void OnTitleBackButtonClick()
	{
		// The return sound plays even when no back handler is set.
		GameAudioManager.PlaySound("Sound/SE/Return");
	
		if(m_OnBackButtonClick != null)
		{
			m_OnBackButtonClick();	
		}
	}			
	

	private void _UpdateDragBound()
	{
		Vector3 pos = m_DragBound.target.transform.localPosition;
		
		if(pos.y < 0)
		{
			pos.y = 0;
		}
		
		// 100 * 4 = 400 is the scroll limit and also the divisor in _UpdateScrollBar, so both must
		// change together.
		if(pos.y > 100 * 4)
		{
			pos.y = 100 * 4;
		}
		
		m_DragBound.target.transform.localPosition = pos;
	}
	
	private void _UpdateScrollBar()
	{
		Vector3 pos = m_DragBound.target.transform.localPosition;
		
		// Example: y = 200 gives scrollValue 0.5. Because _UpdateDragBound runs first in Update,
		// the value stays within 0..1.
		m_ScrollBar.scrollValue = pos.y / (100 * 4);
		// The bar size is a fixed 0.68 and does not depend on the content length.
		m_ScrollBar.barSize = 0.68f;
	}
	
	
	void Update()
	{
		_UpdateDragBound();
		_UpdateScrollBar();	
	}	
}
