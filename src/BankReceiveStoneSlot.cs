/*
 * One purchasable row in the stone store. SetUp stores a product's ID, price and count, writes
 * them to labels, and shows sale badges according to the sale state. A buy button click forwards
 * the stored product values through m_OnBuy, which the owning panel assigns. GetSlotHeight gives
 * the fixed row height the panel uses to stack rows and size scrolling.
 */
using System;
using UnityEngine;

public class BankReceiveStoneSlot : MonoBehaviour 
{
    public delegate void OnBuy(string productID, float price, int productNum);
    public OnBuy m_OnBuy;

    public UISprite m_IconSprite;
    public UILabel m_CostLabel;
    public UILabel m_StoneAmountLabel;
    public UILabel m_StonePlusAmountLabel;
    public UISprite m_DiscountSprite;
    public UISprite m_GoodPriceSprite;
    public GameObject m_BuyButton;
    public Animation m_Animation;
    
    /// <summary>
    /// Set only by the two-argument SetUp and not read anywhere in this class.
    /// </summary>
    private int m_CurCost;
    private int m_CurStoneAmount;
    private float m_Price;
    private int m_ProductNum;
    private int m_PlusAmount;
    private string m_ProductID = string.Empty;

    public int PlusAmount
    {
        get { return m_PlusAmount; }
    }

    public float Price
    {
        get { return m_Price; }
    }

    public string ProductID
    {
        get { return m_ProductID; }
    }

    public int ProductNum
    {
        get { return m_ProductNum; }
    }

    /// <summary>
    /// Fixed row height; the panel multiplies it by the slot count to place rows and to work out
    /// the scroll range.
    /// </summary>
    public float GetSlotHeight()
    {
        return 147.0f;
    }

    private void OnBuyButtonClick() 
    {
        // With no handler assigned the click is ignored. Otherwise the values from the
        // string-based SetUp are passed on.
        if (m_OnBuy != null)
        {
            m_OnBuy(m_ProductID, m_Price, m_ProductNum);
        }
    }
 
    /// <summary>
    /// Sets only the cost and stone labels; the product ID, price and count used by the buy click
    /// are left unchanged.
    /// </summary>
    public void SetUp(int cost, int stoneAmount)
    {
        m_CurCost = cost;
        m_CurStoneAmount = stoneAmount;

        m_CostLabel.text = cost.ToString();
        m_StoneAmountLabel.text = stoneAmount.ToString();
    }

    /// <summary>
    /// 设置icon,历史原因，这个和save.txt中的id对应有关，注意
    /// </summary>
    /// <param name="productNum"></param>
    private void _SetUpIcon(int productNum)
    {
        //60,1260,5350
        switch (productNum)
        {
            // Counts 60, 1260 and 5350 hide the discount sprite, while 625, 3175 and 11000 only
            // change its sprite name. Any other count leaves the sprite as it was.
            case 60:
                m_DiscountSprite.enabled = false;
                break;

            case 625:
                m_DiscountSprite.spriteName = "F4_p174";
                break;

            case 1260:
                m_DiscountSprite.enabled = false;
                break;

            case 3175:
                m_DiscountSprite.spriteName = "F4_p174";
                break;

            case 5350:
                m_DiscountSprite.enabled = false;
                break;

            case 11000:
                m_DiscountSprite.spriteName = "F4_p175";
                break;

            default:
                break;
                      
        }

        // The button animation plays only when the discount sprite stayed enabled.
        if (m_DiscountSprite.enabled)
        {
            m_Animation.Play("BankReceiveStoneSlot_button");
        }
    }

    public void EnableBuyButtonInput(bool enable)
    {
        // NGUI takes input through the collider, so disabling it stops clicks on the buy button.
        BoxCollider bc = m_BuyButton.GetComponent<BoxCollider>();
        bc.enabled = enable;
    }

    public void SetUpStonePlusAmountLabel(int plusAmount)
    {
        m_PlusAmount = plusAmount;

        // A zero bonus hides the label and skips the template lookup.
        if (plusAmount == 0)
        {
            m_StonePlusAmountLabel.enabled = false;
            return;
        }

        string[] splitStr = CommonData.Instance.uiContentTable.Data[1323].m_Content.Split(new string[] { "%value" }, StringSplitOptions.None);
     
        // The bonus is filled in only when the template holds exactly one %value marker; otherwise
        // the label keeps its previous state.
        if (splitStr.Length == 2)
        {
            m_StonePlusAmountLabel.enabled = true;
            m_StonePlusAmountLabel.text = splitStr[0] + plusAmount.ToString() + splitStr[1];
        }        
    }
  
    public void SetUp(string productID, float price, int productNum, string iconName, int saleState) 
    {
        // State 0 hides both badges, state 1 shows the discount badge and state 2 the good-price
        // badge. States 1 and 2 also play the button animation, and any other value leaves the
        // badges as they were.
        switch (saleState)
        {
            case 0:
                m_DiscountSprite.gameObject.SetActive(false);
                m_GoodPriceSprite.gameObject.SetActive(false);
                break;
			
			case 1:
				m_DiscountSprite.gameObject.SetActive(true);
                m_GoodPriceSprite.gameObject.SetActive(false);
                
				m_Animation.Play("BankReceiveStoneSlot_button");
				break;
				
			case 2:
				m_DiscountSprite.gameObject.SetActive(false);
				m_GoodPriceSprite.gameObject.SetActive(true);
				
				m_Animation.Play("BankReceiveStoneSlot_button");
				break;				
        }

        // These stored values are what OnBuyButtonClick passes to m_OnBuy.
        m_IconSprite.spriteName = iconName;
        m_ProductID = productID;
        m_Price = price;
        m_ProductNum = productNum;

        m_CostLabel.text = price.ToString();
        m_StoneAmountLabel.text = productNum.ToString();
    }
}
