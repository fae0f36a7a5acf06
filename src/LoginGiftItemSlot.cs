/*
 * Holds one login-gift slot's sprite, label and effect objects and switches them. EnableTakeEffect
 * turns on either the sound-effect object or the got-item sprite, never both. The no-animation
 * variant keeps the sound object off and shows the sprite only when enabling.
 */
using UnityEngine;

public class LoginGiftItemSlot : MonoBehaviour {
	public UISprite m_ItemSprite;
	public UILabel m_ItemLabel;
	public GameObject m_TakeEffect;
	public GameObject m_BeforeTakeEffect;
	public GameObject m_GotItemEffect;
	public GameObject m_GotItemSprite;
	public GameObject m_GetItemSFX;
	
	public bool IsEnableTakeEffect{
		get{return m_TakeEffect.activeSelf;}
	}
	
	public bool IsEnableBeforeTakeEffect{
		get{return m_BeforeTakeEffect.activeSelf;}
	}
	
	public void EnableTakeEffect(bool enable){
		if (enable) 
		{
			m_GetItemSFX.SetActive(true);
			m_GotItemSprite.SetActive(false);
		}
		else
        {
			m_GetItemSFX.SetActive(false);
			m_GotItemSprite.SetActive(true);
		}
		m_TakeEffect.SetActive(enable);
	}
	
	/// <summary>
	/// Disabling here hides the got-item sprite as well, unlike EnableTakeEffect(false), which
	/// shows it.
	/// </summary>
	public void EnableTakeEffectAndNoAnimation(bool enable){
		if (enable) 
		{
			m_GetItemSFX.SetActive(false);
			m_GotItemSprite.SetActive(true);
		}
		else
        {
			m_GetItemSFX.SetActive(false);
			m_GotItemSprite.SetActive(false);
		}
		m_TakeEffect.SetActive(enable);
	}
	
	public void EnableBeforeTakeEffect(bool enable){
		m_BeforeTakeEffect.SetActive(enable);
	}
	
}
