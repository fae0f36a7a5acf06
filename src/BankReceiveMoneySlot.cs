/*
 * One buyable money item in the bank list. SetUp stores the item ID, stone cost and money amount,
 * fills the labels and shows the sale markers. The buy button then passes those stored values to
 * m_OnBuy.
 */
using UnityEngine;
using System;
using Game;

public class BankReceiveMoneySlot : MonoBehaviour
{
	public delegate void OnBuy(string itemID, int cost, int moneyAmount);
	public OnBuy		m_OnBuy;

	public UISprite		m_IconSprite;
	public UILabel		m_CostLabel;
	public UILabel		m_MoneyAmountLabel;
	public UILabel		m_MoneyPlusAmountLabel;
	
	public UISprite		DiscountLabel;
	public UISprite		m_GoodPriceSprite;
	
	public GameObject	m_BuyButton;
	
	public Animation	m_Animation;

	string	m_ItemID		= string.Empty;
	int		m_CurCost		= 0;
	int		m_CurMoneyAmount = 0;
	
	#region IDO: slider explain
	/// <summary>
	/// Gets the height of the slot.
	/// </summary>
	/// <returns>Height of the slot.</returns>
	public float GetSlotHeight()
	{
		// Fixed height that the panel sums for slot placement, drag limits and the scroll bar.
		return 147;
	}
	#endregion

	void OnBuyButtonClick()
	{
		if ( m_OnBuy != null )
		{
			m_OnBuy( m_ItemID, m_CurCost, m_CurMoneyAmount );
		}
	}
	#region set up
	/// <summary>
	/// Sets up icon.
	/// </summary>
	/// <param name="moneyAmount">Money amount.</param>
	void _SetUpIcon(int moneyAmount)
	{
		// Amounts not listed leave DiscountLabel as it is. The animation plays whenever the label
		// stays enabled.
		switch( moneyAmount )
		{
			case 200: DiscountLabel.enabled = false;	break;
			case 1000: DiscountLabel.spriteName = "F4_p174";	break;
			case 1500: DiscountLabel.spriteName = "F4_p175";	break;
			case 5000: DiscountLabel.enabled = false;	break;
			case 6500: DiscountLabel.enabled = false;	break;
			case 14000: DiscountLabel.spriteName = "F4_p175";	break;
		}
		
		if ( DiscountLabel.enabled )
		{
			m_Animation.Play("BankReceiveMoneySlot_button");
		}
	}
	#endregion

	public void EnableBuyButtonInput(bool enable)
	{
		// Turning off the collider stops the button from getting clicks.
		BoxCollider box = m_BuyButton.GetComponent<BoxCollider>();
		box.enabled = enable;
	}

	#region 重写
	public void SetUp(string itemID, int cost, int moneyAmount, string iconName, int saleState)
	{
		// Values other than 0, 1 and 2 leave both markers as they were.
		switch ( saleState )
		{
			case 0:
			{
				DiscountLabel.gameObject.SetActive(false);
				m_GoodPriceSprite.gameObject.SetActive(false);
			}
			break;

			case 1:
			{
				DiscountLabel.gameObject.SetActive(true);
				m_GoodPriceSprite.gameObject.SetActive(false);
				m_Animation.Play("BankReceiveMoneySlot_button");
			}
			break;
			
			case 2:
			{
				DiscountLabel.gameObject.SetActive(false);
				m_GoodPriceSprite.gameObject.SetActive(true);
				m_Animation.Play("BankReceiveMoneySlot_button");
			}
			break;
		}
		
		m_IconSprite.spriteName = iconName;
		
		m_ItemID		= itemID;
		m_CurCost		= cost;
		m_CurMoneyAmount = moneyAmount;
		
		m_CostLabel.text			= cost.ToString();
		m_MoneyAmountLabel.text		= moneyAmount.ToString();
		
		// When the row's text contains %value exactly once, the split gives two parts and the
		// plus-amount label is hidden.
		string[] TempStr = CommonData.Instance.uiContentTable.Data[ 1324 ].m_Content.Split(new string[]{"%value"}, StringSplitOptions.None);
		if ( TempStr.Length == 2 )
		{
			m_MoneyPlusAmountLabel.enabled = false;
		}
	}
	#endregion

}
