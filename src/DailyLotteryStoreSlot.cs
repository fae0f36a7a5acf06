/*
 * One store grid cell that shows an entry's icon and its price in one of two currencies, with a
 * discounted price while the entry's date window is current. SetUp stores the entry's IDs and
 * calls UpdateDate, which the page panel also calls every frame. A click passes the current price
 * and currency flag to m_OnClick.
 */
using System;
using System.Collections.Generic;

public class DailyLotteryStoreSlot : UnityEngine.MonoBehaviour
{
    public delegate void OnClick(int id, int itemID, int price, bool isMoneyPurchase, int discount);
    public OnClick m_OnClick;

    public UISprite m_IconSprite;
    public UISprite m_CostInfoSprite;
    public UILabel m_CostLabel0;
    public UILabel m_CostLabel1;
    public UILabel m_CostLabel2;
    public UnityEngine.GameObject m_NormalPrice;
    public UnityEngine.GameObject m_DiscountPrice;
    public UnityEngine.GameObject m_DiscountBar;
    public UILabel m_DiscountLabel;

    private int m_EntryID;
    private int m_ItemID;
    private int m_CurPrice;
    private bool m_IsMoneyPurchase;
    private int m_Discount;

    private UIPageManager manager;
	/// <summary>
	/// Write-only. It must be set before SetUp, because UpdateDate calls the manager.
	/// </summary>
	public UIPageManager SetUIPageManager
	{
		set{ manager = value;}
	}

    public int EntryID { get { return m_EntryID; } }

    /// <summary>
    /// Returns without changes if the entry is no longer in the table. The atlas is searched and
    /// swapped only when the sprite's current atlas lacks the item's picture.
    /// </summary>
    public void UpdateDate()
    {
        Dictionary<int, Game.StoreEntry> Table = CommonData.Instance.StoreTable.GetData();
        if(!Table.ContainsKey(m_EntryID))
        {
            return;
        }
		
		List<string> SearchIndex= new List<string>();
		SearchIndex.Add("F4_RankIconAtlas");
		
		manager.SetGiftItemAtlas();
		if(!manager.IsSpriteInAtlas(m_IconSprite.atlas,CommonData.Instance.GiftListTable.Data[Table[m_EntryID].m_ItemID].m_PicName))
		{
			string Search = manager.SearchAtlas(CommonData.Instance.GiftListTable.Data[Table[m_EntryID].m_ItemID].m_PicName,SearchIndex);
            m_IconSprite.atlas = manager.SetAtlasReference(Search);
		}
        m_IconSprite.spriteName = CommonData.Instance.GiftListTable.Data[Table[m_EntryID].m_ItemID].m_PicName;

        Game.StoreEntry se = Table[m_EntryID];
        // A discount applies only to dated entries, and only while now is strictly between the
        // start and end times. Undated entries never show one.
        bool dateOk = false;
        if (se.m_HasDate == true)
        {
            DateTime curTime = DateTime.Now;
            if (curTime > se.m_StartTime && curTime < se.m_EndTime)
            {
                dateOk = true;
            }
        }
        // Type 1 sets the money flag and uses m_GoldPrice. Every other type clears it and uses
        // m_StonePrice.
        if (se.m_Type == 1) // cost gold coins
        {
            m_IsMoneyPurchase = true;
            m_CostInfoSprite.spriteName = "F4_p140";
            if (se.m_Discount != 0 && dateOk)
            {
                m_NormalPrice.SetActive(false);
                m_DiscountPrice.SetActive(true);
                m_CostLabel0.text = se.m_GoldPrice.ToString();
                // The discount counts in tenths and uses integer division. For example, 150 at
                // discount 7 gives 1050/10 = 105, and 155 at 7 gives 1085/10 = 108.
                m_CostLabel1.text = ((se.m_GoldPrice * se.m_Discount) / 10).ToString();
                m_CurPrice = (se.m_GoldPrice * se.m_Discount) / 10;
                m_DiscountBar.SetActive(true);
                m_DiscountLabel.text = se.m_Discount.ToString();
            }
            else
            {
                m_NormalPrice.SetActive(true);
                m_DiscountPrice.SetActive(false);
                m_CostLabel2.text = se.m_GoldPrice.ToString();
                m_CurPrice = se.m_GoldPrice;
                m_DiscountBar.SetActive(false);
            }
        }
        else
        {
            m_IsMoneyPurchase = false;
            m_CostInfoSprite.spriteName = "F4_p139";
            if (se.m_Discount != 0 && dateOk)
            {
                m_NormalPrice.SetActive(false);
                m_DiscountPrice.SetActive(true);
                m_CostLabel0.text = se.m_StonePrice.ToString();
                m_CostLabel1.text = ((se.m_StonePrice * se.m_Discount) / 10).ToString();
                m_CurPrice = (se.m_StonePrice * se.m_Discount) / 10;
                m_DiscountBar.SetActive(true);
                m_DiscountLabel.text = se.m_Discount.ToString();
            }
            else
            {
                m_NormalPrice.SetActive(true);
                m_DiscountPrice.SetActive(false);
                m_CostLabel2.text = se.m_StonePrice.ToString();
                m_CurPrice = se.m_StonePrice;
                m_DiscountBar.SetActive(false);
            }
        }
    }

    public void SetUp(Game.StoreEntry entry)
    {
        m_EntryID = entry.m_ID;
        m_ItemID = entry.m_ItemID;
        // Copied from the entry as is, without the date check, and passed on every click.
        m_Discount = entry.m_Discount;
        UpdateDate();
    }

    private void OnSlotClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Check07");

        if (m_OnClick != null)
        {
            // m_CurPrice is the price last shown, discounted or not, as of the latest UpdateDate.
            m_OnClick(m_EntryID, m_ItemID, m_CurPrice, m_IsMoneyPurchase, m_Discount);
        }
    }
}
