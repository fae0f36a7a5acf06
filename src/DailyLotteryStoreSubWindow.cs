/*
 * A purchase dialog for one store entry. The player picks a quantity from 1 to 99, and the total
 * shows quantity times the unit price. Buy sends the request through the message handler and shows
 * the waiting box. PurchaseEnd passes the response to m_OnBuyEnd and destroys the window unless
 * that callback returns false. m_IsBuying locks every button while a request is pending.
 */
using System;
using System.Collections.Generic;

public class DailyLotteryStoreSubWindow : UnityEngine.MonoBehaviour
{
    public delegate bool OnBuyEnd(Game.PurchaseStoreProduct msg, 
        int entryID, int itemID, int price, int amount, bool isMoneyPurchase);
    /// <summary>
    /// Returns true to close the window and false to keep it open for another attempt.
    /// </summary>
    public OnBuyEnd m_OnBuyEnd;

    public UILabel m_ItemNameLabel;
    public UILabel m_ItemInfoLabel;
    public UISprite m_ItemIconSprite;
    public UILabel m_BuyAmountLabel;
    public UISprite m_BuyTypeIconSprite;
    public UILabel m_TotalCostLabel;
    public UnityEngine.GameObject m_ItemDiscount;
    public UILabel m_ItemDiscountLabel;

    private int m_EntryID;
    private int m_ItemID;
    private int m_Price;
    private int m_CurAmount;
    private bool m_IsMoneyPurchase;
    /// <summary>
    /// Set by Buy. Cleared only when m_OnBuyEnd returns false, so the buttons unlock after a failed
    /// purchase.
    /// </summary>
    private bool m_IsBuying;

    private UIPageManager m_UIPageManager = null;
    
    private void _UpdateTotalCost()
    {
        m_TotalCostLabel.text = (m_CurAmount * m_Price).ToString();
    }

    /// <summary>
    /// A response with a nonzero ErrorCode is dropped: the window stays open and m_IsBuying stays
    /// set. With no callback assigned, the window closes.
    /// </summary>
    private void PurchaseEnd(WebMsg msg)
    {
        Game.PurchaseStoreProduct subMsg = msg as Game.PurchaseStoreProduct;
        if (subMsg.ErrorCode != 0)
        {
            return;
        }
        bool closeWin = true;
        if (m_OnBuyEnd != null)
        {
            closeWin = m_OnBuyEnd(subMsg, m_EntryID, m_ItemID, m_Price, m_CurAmount, m_IsMoneyPurchase);
            if (!closeWin)
            {
                m_IsBuying = false;
            }
        }
        if (closeWin)
        {
            UnityEngine.Object.DestroyObject(gameObject);
        }
    }

    private void OnCloseButtonClick()
    {
        if (m_IsBuying) return;
        GameAudioManager.PlaySound("Sound/SE/Click05");

        UnityEngine.Object.DestroyObject(gameObject);
    }

    /// <summary>
    /// Upper cap of 99: going from 99 gives 100, which is reset to 99.
    /// </summary>
    private void OnAddButtonClick()
    {
        if (m_IsBuying) return;
        
        GameAudioManager.PlaySound("Sound/SE/Coin02");

        m_CurAmount++;
        if (m_CurAmount >= 100)
        {
            m_CurAmount = 99;
        }
        m_BuyAmountLabel.text = m_CurAmount.ToString();
        _UpdateTotalCost();
    }

    /// <summary>
    /// Lower cap of 1: going from 1 gives 0, which is reset to 1.
    /// </summary>
    private void OnSubButtonClick()
    {
        if (m_IsBuying) return;

        GameAudioManager.PlaySound("Sound/SE/Coin02");

        m_CurAmount--;
        if (m_CurAmount <= 0)
        {
            m_CurAmount = 1;
        }
        m_BuyAmountLabel.text = m_CurAmount.ToString();
        _UpdateTotalCost();
    }

    /// <summary>
    /// The listener is registered before the request is sent, so the response reaches PurchaseEnd.
    /// The retry handler is set for a failed connection.
    /// </summary>
    private void OnBuyButtonClick()
    {
        if (m_IsBuying) return;
        m_IsBuying = true;

        Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseStoreProduct = new MsgListener.Callback(PurchaseEnd);
        Game.GameApp.Instance.MsgHandler.PurchaseStoreProduct(m_EntryID, m_CurAmount, m_Price);
       
        m_UIPageManager.OnDealWithFailConnect = new UIPageManager.DealWithFailConnect(OnFailPurchaseStoreProductMsg);
        m_UIPageManager.ShowWaitingBox();
    }

    /// <summary>
    /// Resends the same entry, amount and price, and shows the waiting box again.
    /// </summary>
    void OnFailPurchaseStoreProductMsg()
    {	
        Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseStoreProduct = new MsgListener.Callback(PurchaseEnd);
        Game.GameApp.Instance.MsgHandler.PurchaseStoreProduct(m_EntryID, m_CurAmount, m_Price);
        m_UIPageManager.ShowWaitingBox();
    }


    /// <summary>
    /// The price arrives already discounted from the slot, so the discount here only drives the
    /// badge. The amount starts at 1, so the first total equals the price.
    /// </summary>
    public void SetUp(int entryID, int itemID, int price, bool isMoneyPurchase, int discount, UIPageManager uiPageManager)
    {
        List<string> SearchIndex= new List<string>();
        m_UIPageManager = uiPageManager;

        m_EntryID = entryID;
        m_ItemID = itemID;
        m_Price = price;
        m_ItemNameLabel.text = CommonData.Instance.uiContentTable.Data[int.Parse(CommonData.Instance.GiftListTable.Data[m_ItemID].m_UIC)].m_Content;
        int tmpInt = CommonData.Instance.GiftListTable.Data[m_ItemID].m_TipUICID;
        m_ItemInfoLabel.text = CommonData.Instance.uiContentTable.Data[tmpInt].m_Content; ;
        m_CurAmount = 1;
        m_BuyAmountLabel.text = m_CurAmount.ToString();
        _UpdateTotalCost();
        m_IsMoneyPurchase = isMoneyPurchase;
        if (discount == 0)
        {
            m_ItemDiscount.SetActive(false);
        }
        else
        {
            m_ItemDiscount.SetActive(true);
            m_ItemDiscountLabel.text = discount.ToString();
        }

        SearchIndex.Add("F4_RankIconAtlas");
		
		m_UIPageManager.SetGiftItemAtlas();
		if(!m_UIPageManager.IsSpriteInAtlas(m_ItemIconSprite.atlas,CommonData.Instance.GiftListTable.Data[m_ItemID].m_PicName))
		{
			string Search = m_UIPageManager.SearchAtlas(CommonData.Instance.GiftListTable.Data[m_ItemID].m_PicName,SearchIndex);
            m_ItemIconSprite.atlas = m_UIPageManager.SetAtlasReference(Search);
		}
        m_ItemIconSprite.spriteName = CommonData.Instance.GiftListTable.Data[m_ItemID].m_PicName;

        if (isMoneyPurchase)
        {
            m_BuyTypeIconSprite.spriteName = "money";
        }
        else
        {
            m_BuyTypeIconSprite.spriteName = "stone";
        }

        m_BuyAmountLabel.text = m_CurAmount.ToString();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
