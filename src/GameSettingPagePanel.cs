/*
 * Drives a settings panel with three on/off switches: music, sound and automatic notifications.
 * Each press handler recolors the On and Off labels, moves the select bar to the matching anchor,
 * applies the setting and stores 1 or 0 in PlayerPrefs. Music and sound keys are global; the
 * notification key is prefixed with the account ID. SetUpFromPlayData restores all three by
 * replaying these same handlers, so stored values and UI stay in step.
 */
using UnityEngine;
using Game;

public class GameSettingPagePanel : MonoBehaviour
{
	public delegate void OnBackPage();
	public delegate void OnOpenMainIdolSelectPage();
	
	public OnBackPage m_OnBackPage;
	public OnOpenMainIdolSelectPage m_OnOpenMainIdolSelectPage;
	
	public GameObject m_Content;
	
	/// <summary>
	/// These two colors serve both the music and sound switches: Select marks the active side,
	/// Unselect the other.
	/// </summary>
	public Color m_ShowHideTimeSelectColor = Color.white;
	public Color m_ShowHideTimeUnselectColor = Color.white;
	public UILabel m_ShowHideMusicOnLabel;
	public UILabel m_ShowHideMusicOffLabel;
	public GameObject m_ShowHideMusicOnPos;
	public GameObject m_ShowHideMusicOffPos;
	public UISprite m_ShowHideMusicSelectBarSprite;
	public UILabel m_ShowHideSoundOnLabel;
	public UILabel m_ShowHideSoundOffLabel;
	public GameObject m_ShowHideSoundOnPos;
	public GameObject m_ShowHideSoundOffPos;
	public UISprite m_ShowHideSoundSelectBarSprite;
	
	public Color m_AutoPlayPictureSelectColor = Color.white;
	public Color m_AutoPlayPictureUnselectColor = Color.white;
	public UILabel m_AutoPlayPictureOnLabel;
	public UILabel m_AutoPlayPictureOffLabel;
	public GameObject m_AutoPlayPictureOnPos;
	public GameObject m_AutoPlayPictureOffPos;
	public UISprite m_AutoPlayPictureSelectBarSprite;
	
	private void OnBackButtonClick()
	{
		// The return sound plays even when no back delegate is set.
		GameAudioManager.PlaySound("Sound/SE/Return");
		if(m_OnBackPage != null)
			m_OnBackPage();
	}
	
	private void OnShowHideMusicPressOn()
	{
		m_ShowHideMusicOnLabel.color = m_ShowHideTimeSelectColor;
		m_ShowHideMusicOffLabel.color = m_ShowHideTimeUnselectColor;
		m_ShowHideMusicSelectBarSprite.transform.localPosition = m_ShowHideMusicOnPos.transform.localPosition;
		GameAudioManager.UnMuteMusic();
		GameAudioManager.PlaySound("Sound/SE/Click");
		PlayerPrefs.SetInt("UserSetMusicFlag", 1);
	}
	
	private void OnShowHideMusicPressOff()
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		m_ShowHideMusicOnLabel.color = m_ShowHideTimeUnselectColor;
		m_ShowHideMusicOffLabel.color = m_ShowHideTimeSelectColor;
		m_ShowHideMusicSelectBarSprite.transform.localPosition = m_ShowHideMusicOffPos.transform.localPosition;
		GameAudioManager.MuteMusic();
		PlayerPrefs.SetInt("UserSetMusicFlag", 0);
	}
	
	private void OnShowHideSoundPressOn()
	{
		m_ShowHideSoundOnLabel.color = m_ShowHideTimeSelectColor;
		m_ShowHideSoundOffLabel.color = m_ShowHideTimeUnselectColor;
		m_ShowHideSoundSelectBarSprite.transform.localPosition = m_ShowHideSoundOnPos.transform.localPosition;
		// Unmuting comes before the click here, while the Off handler clicks before muting, so the
		// click is always issued while sound is unmuted.
		GameAudioManager.UnMuteSound();
		GameAudioManager.PlaySound("Sound/SE/Click");
		PlayerPrefs.SetInt("UserSetSoundFlag", 1);
	}
	
	private void OnShowHideSoundPressOff()
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		m_ShowHideSoundOnLabel.color = m_ShowHideTimeUnselectColor;
		m_ShowHideSoundOffLabel.color = m_ShowHideTimeSelectColor;
		m_ShowHideSoundSelectBarSprite.transform.localPosition = m_ShowHideSoundOffPos.transform.localPosition;
		GameAudioManager.MuteSound();
		PlayerPrefs.SetInt("UserSetSoundFlag", 0);
	}
	
	private void OnAutoNotificationPressOn()
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		m_AutoPlayPictureOnLabel.color = m_AutoPlayPictureSelectColor;
		m_AutoPlayPictureOffLabel.color = m_AutoPlayPictureUnselectColor;
		m_AutoPlayPictureSelectBarSprite.transform.localPosition = m_AutoPlayPictureOnPos.transform.localPosition;
		PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", 1);
	}
	
	private void OnAutoNotificationPressOff()
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		m_AutoPlayPictureOnLabel.color = m_AutoPlayPictureUnselectColor;
		m_AutoPlayPictureOffLabel.color = m_AutoPlayPictureSelectColor;
		m_AutoPlayPictureSelectBarSprite.transform.localPosition = m_AutoPlayPictureOffPos.transform.localPosition;
		PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", 0);
		// Turning notifications off also cancels every scheduled local notification; the On
		// handler schedules nothing.
		LocalNotificationController.Instance.CancelAll();
	}
	
	
	private void OnSelectIdolButtonClick()
	{
		if(m_OnOpenMainIdolSelectPage != null)
			m_OnOpenMainIdolSelectPage();
	}
	
	/// <summary>
	/// Toggles only the content object; this component stays active.
	/// </summary>
	public void EnableContent(bool enable)
	{
		m_Content.SetActive(enable);
	}
	
	public void SetUpFromPlayData()
	{
		// A value of -1 means the key was never written; each setting then defaults to 1 (on), and
		// that default is saved at once.
		int music = PlayerPrefs.GetInt("UserSetMusicFlag", -1);
		if(music == -1)
		{
			PlayerPrefs.SetInt("UserSetMusicFlag", 1);
			music = 1;
		}
		
		int sound = PlayerPrefs.GetInt("UserSetSoundFlag", -1);
		if(sound == -1)
		{
			PlayerPrefs.SetInt("UserSetSoundFlag", 1);
			sound = 1;
		}
		
		// The notification flag is per account, so an account new to this device starts with it
		// on, whatever another account chose.
		int AutoNoti = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", -1);
		if(AutoNoti == -1)
		{
			PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserAutoNotificationPresseFlag", 1);
			AutoNoti = 1;
		}
			
		// Any nonzero value counts as on. Replaying the handlers also plays click sounds, and an
		// off notification flag cancels all local notifications.
		if(music != 0)
			OnShowHideMusicPressOn();
		else
			OnShowHideMusicPressOff();
		
		if(sound != 0)
			OnShowHideSoundPressOn();
		else
			OnShowHideSoundPressOff();
		
		if(AutoNoti != 0)
			OnAutoNotificationPressOn();
		else
			OnAutoNotificationPressOff();
	}
}
