/*
 * Shows one granted reward: the icon sprite from GiftListTable by id within the given atlas, and
 * the amount as "X" plus the number.
 */
using UnityEngine;

public class LoginGiftShowItemSlot : MonoBehaviour 
{
	public UISprite m_Icon = null;
	public UILabel m_Amount = null;
	
	public void SetUp(UIAtlas atlas, int uiContentID, int amount)
	{
		m_Icon.atlas = atlas;
		m_Icon.spriteName = CommonData.Instance.GiftListTable.Data[uiContentID].m_PicName;
		m_Amount.text = "X" + amount;
	}
}
