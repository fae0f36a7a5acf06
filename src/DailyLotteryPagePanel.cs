/*
 * A two-tab page with a gift list and a store grid, plus labels for the player's two coin
 * balances. On Start it builds one store slot for each non-hidden store-table entry, four to a
 * row, and each slot's click opens a purchase sub-window under m_Content. That window reports the
 * server result back through OnStoreBuyEnd, which either charges the balance or shows a prompt.
 * Each frame that the store content is active, Update clamps the dragged list, syncs the scroll
 * bar and refreshes slot prices unless a sub-window is open. SetUP must supply the page manager
 * before Start, because building each slot calls into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyLotteryPagePanel : MonoBehaviour
{
    public delegate void OnTopBarBackButtonClick();
    /// <summary>
    /// Invoked by OnBackButtonClick after the back sound plays.
    /// </summary>
    public OnTopBarBackButtonClick m_OnTopBarBackButtonClick;
    public delegate void OnShowPurchaseWindow(bool isMoneyPurchase);
    /// <summary>
    /// Invoked with m_LastIsMoneyPurchase when the failure prompt reports a result whose m_id is 1.
    /// </summary>
    public OnShowPurchaseWindow m_OnShowPurchaseWindow;
    
    public delegate void AddCoin();
	
	// Ad UI
    public AddCoin OnAddGoldCoin;
    public AddCoin OnAddSilverCoin;
    public GameObject MainAdvertisingObj;
    public GameObject NextAdvertisingObj;
    public Texture2D DefultAdText ;
    public GameObject PagePointObj;
    public GameObject AdvertisingObj;
    public GameObject AdTipArrow;
    public Animation m_Animation;

    public GameObject m_Content;

    // player info
    public UILabel m_PlayerInfoStoneAmount;
    public UILabel m_PlayerInfoMoneyAmount;
    public UISprite m_PlayerInfoSelectedDisplaySprite;
    public TweenPosition m_PlayerInfoSelectedDisplayTween;

    // store
    public GameObject m_StoreSlotPrefab;
    public GameObject m_SubWindowPrefab;
    public UIDragObject m_StoreListDragObject;
    /// <summary>
    /// Clamp range for the list's local y, recomputed by _CalStoreDragBound only when the grid is
    /// taller than the view.
    /// </summary>
    public float m_StoreMinDragOffset;
    public float m_StoreMaxDragOffset;
    public GameObject m_StoreListParent;
    public UIScrollBar m_StoreScrollBar;

    /// <summary>
    /// 0 is the gift tab and 1 is the store tab. The default is 0, so a first click on the gift tab
    /// only plays the sound.
    /// </summary>
    private int m_CurTabIndex;

    public List<GameObject> m_TabButtonList = new List<GameObject>();
    /// <summary>
    /// Index 0 is the gift content and index 1 the store content. Update and the tab handlers rely
    /// on this order.
    /// </summary>
    public List<GameObject> m_ListContentList = new List<GameObject>();

    /// <summary>
    /// Slots in the order they were added. A slot's index fixes its grid column and row.
    /// </summary>
    private List<DailyLotteryStoreSlot> m_StoreSlotList = new List<DailyLotteryStoreSlot>();
    /// <summary>
    /// The last opened purchase window. Unity compares a destroyed object equal to null, so this
    /// reads null again once the window destroys itself.
    /// </summary>
    private DailyLotteryStoreSubWindow m_StoreSubWin = null;

    /// <summary>
    /// Saved on a failed purchase, because the prompt's callback arrives later and carries only a
    /// ResultPacket.
    /// </summary>
    private bool m_LastIsMoneyPurchase;

    private UIPageManager m_UIPageManager = null;

    /// <summary>
    /// Runs on Start and every frame, so any label text set elsewhere is overwritten on the next
    /// frame from SelfData.
    /// </summary>
    private void _SyncPlayerInfoFromPlayerData()
    {
        m_PlayerInfoStoneAmount.text = Game.GameApp.Instance.SelfData.GoldCoin.ToString();
        m_PlayerInfoMoneyAmount.text = Game.GameApp.Instance.SelfData.SilverCoin.ToString();
    }

    /// <summary>
    /// Clamps the list target's local y into [min, max]. For example, with a max of 212.5, a drag
    /// to y 300 snaps back to 212.5.
    /// </summary>
    private void _LimitStoreList()
    {
        Vector3 vt = m_StoreListDragObject.target.transform.localPosition;
        if (vt.y < m_StoreMinDragOffset)
        {
            vt.y = m_StoreMinDragOffset;
        }
        if (vt.y > m_StoreMaxDragOffset)
        {
            vt.y = m_StoreMaxDragOffset;
        }
        m_StoreListDragObject.target.transform.localPosition = vt;
    }

    /// <summary>
    /// Rows are the slot count divided by 4, rounded up. Each row is 212.5 high against an 850-high
    /// view, which holds 4 rows. For example, 18 slots give 5 rows and 1062.5 units, so the max
    /// offset is 212.5. With 16 or fewer slots, dragging is turned off and the offsets are left as
    /// they were.
    /// </summary>
    private void _CalStoreDragBound()
    {
        int rowCount = m_StoreSlotList.Count / 4;
        if (m_StoreSlotList.Count % 4 != 0)
        {
            rowCount += 1;
        }
        float totalHeight = 212.5f * rowCount;
        if (totalHeight <= 850) // this is golden number!! the height of dragPanel!
        {
            m_StoreListDragObject.enabled = false;
        }
        else
        {
            m_StoreListDragObject.enabled = true;
            m_StoreMinDragOffset = 0.0f;
            m_StoreMaxDragOffset = totalHeight - 850;
        }
    }
        
    /// <summary>
    /// barSize is the visible fraction and scrollValue is y over the scrollable range. With 18
    /// slots the bar is 850/1062.5 = 0.8, and y 106.25 gives 0.5. A grid that fits gets a full bar.
    /// </summary>
    private void _UpdateStoreScrollBar()
    {
        int rowCount = m_StoreSlotList.Count / 4;
        if (m_StoreSlotList.Count % 4 != 0)
        {
            rowCount += 1;
        }
        float totalHeight = 212.5f * rowCount;
        if (totalHeight <= 850) // this is golden number!! the height of dragPanel!
        {
            m_StoreScrollBar.barSize = 1.0f;
            m_StoreScrollBar.scrollValue = 1.0f;
        }
        else
        {
            m_StoreScrollBar.barSize = 850.0f / totalHeight;
            Vector3 vt = m_StoreListDragObject.target.transform.localPosition;
            m_StoreScrollBar.scrollValue = vt.y / (totalHeight - 850);
        }
    }

    /// <summary>
    /// Hidden entries get no slot. The current count gives column i (0–3) and row j. For example,
    /// the fifth slot (count 4) sits at (0, -212.5): the first column, one row down.
    /// </summary>
    private void _AddStoreSlot(Game.StoreEntry entry)
    {
        if (entry.m_IsHide == true)
        {
            return;
        }
        GameObject go = GameObject.Instantiate(m_StoreSlotPrefab) as GameObject;
        if (go == null)
        {
            return;
        }
        DailyLotteryStoreSlot slot = go.GetComponent<DailyLotteryStoreSlot>();
        slot.gameObject.name = "Slot" + m_StoreSlotList.Count;
        int i = m_StoreSlotList.Count %  4;
        int j = m_StoreSlotList.Count / 4;
        slot.gameObject.transform.parent = m_StoreListParent.transform;
        slot.gameObject.transform.localPosition = new Vector3(162.5f * i, -212.5f * j, 0);
        slot.gameObject.transform.localRotation = new Quaternion(0, 0, 0, 1);
        slot.gameObject.transform.localScale = Vector3.one;
        slot.m_OnClick = OnStroeBuy;
		// Set before SetUp, because SetUp calls UpdateDate, which uses the manager for the icon
		// atlas.
		slot.SetUIPageManager = m_UIPageManager;
		slot.SetUp(entry);
        m_StoreSlotList.Add(slot);

        // Recomputed after every add, so the bounds match the final row count once the table is
        // fully read.
        _CalStoreDragBound();
    }

    /// <summary>
    /// Slots follow the dictionary's enumeration order, and that order sets grid positions.
    /// </summary>
    private void _AddStoreSlotFromTable()
    {
        foreach (KeyValuePair<int, Game.StoreEntry> d in CommonData.Instance.StoreTable.GetData())
        {
            _AddStoreSlot(d.Value);
        }
    }

    /// <summary>
    /// Re-runs each slot's UpdateDate, so a discount shows or disappears as the current time enters
    /// or leaves the entry's date window.
    /// </summary>
    private void _UpdateSlotDate()
    {
        Dictionary<int, Game.StoreEntry> d = CommonData.Instance.StoreTable.GetData();
        for(int i=0; i<m_StoreSlotList.Count; i++)
        {
			m_StoreSlotList[i].SetUIPageManager = m_UIPageManager;
			m_StoreSlotList[i].UpdateDate();
        }
    }

    /// <summary>
    /// The window sits at z -300 in front of the content. m_StoreSubWin is replaced, which pauses
    /// slot refreshing in Update.
    /// </summary>
    private void _OpenStoreSubWindow(int enteryID, int itemID, int price, bool isMoneyPurchase, int discount)
    {
        GameObject go = GameObject.Instantiate(m_SubWindowPrefab) as GameObject;
        if (go == null)
        {
            return;
        }
        DailyLotteryStoreSubWindow win = go.GetComponent<DailyLotteryStoreSubWindow>();
        win.transform.parent = m_Content.transform;
        win.transform.localPosition = new Vector3(0, 0, -300);
        win.transform.localRotation = new Quaternion(0, 0, 0, 1);
        win.transform.localScale = Vector3.one;
        win.m_OnBuyEnd = OnStoreBuyEnd;
        win.SetUp(enteryID, itemID, price, isMoneyPurchase, discount, m_UIPageManager);
        m_StoreSubWin = win;
    }

    private void OnBackButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Retrun");

        if (m_OnTopBarBackButtonClick != null)
        {
            m_OnTopBarBackButtonClick();
        }
    }

    /// <summary>
    /// Clicking the tab that is already current only plays the sound. Otherwise the indicator
    /// tweens from where it is now to the tab button. It is Reset before Play so it replays from
    /// the start.
    /// </summary>
    private void OnTabGiftClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Check02");

        if (m_CurTabIndex == 0)
        {
            return;
        }
        m_CurTabIndex = 0;

        m_PlayerInfoSelectedDisplayTween.from = m_PlayerInfoSelectedDisplayTween.gameObject.transform.localPosition;
        m_PlayerInfoSelectedDisplayTween.to = m_TabButtonList[0].transform.localPosition;
        m_PlayerInfoSelectedDisplayTween.Reset();
        m_PlayerInfoSelectedDisplayTween.enabled = true;
        m_PlayerInfoSelectedDisplayTween.Play(true);

        m_ListContentList[0].SetActive(true);
        m_ListContentList[1].SetActive(false);
    }

    /// <summary>
    /// Same as the gift tab, for index 1. Public, so it can be called from outside.
    /// </summary>
    public void OnTabStoreClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Check02");

        if (m_CurTabIndex == 1)
        {
            return;
        }
        m_CurTabIndex = 1;

        m_PlayerInfoSelectedDisplayTween.from = m_PlayerInfoSelectedDisplayTween.gameObject.transform.localPosition;
        m_PlayerInfoSelectedDisplayTween.to = m_TabButtonList[1].transform.localPosition;
        m_PlayerInfoSelectedDisplayTween.Reset();
        m_PlayerInfoSelectedDisplayTween.enabled = true;
        m_PlayerInfoSelectedDisplayTween.Play(true);
        
        m_ListContentList[0].SetActive(false);
        m_ListContentList[1].SetActive(true);
    }

    private void OnStroeBuy(int id, int itemID, int price, bool isMoneyPurchase, int discount)
    {
        _OpenStoreSubWindow(id, itemID, price, isMoneyPurchase, discount);
    }

    /// <summary>
    /// Fills the template's &lt;$item&gt; with the item's name and &lt;$t&gt; with the amount. The
    /// name comes from the gift row's m_UIC, parsed as an int and looked up in uiContentTable.
    /// </summary>
    private string _GetBuySuccessString(int itemID, int amount)
    {
        string str = CommonData.Instance.uiContentTable.Data[9004].m_Content;
        string itemName = CommonData.Instance.uiContentTable.Data[int.Parse(CommonData.Instance.GiftListTable.Data[itemID].m_UIC)].m_Content;
        string itemAmount = amount.ToString();
        str = str.Replace("<$item>", itemName);
        str = str.Replace("<$t>", itemAmount);
        return str;
    }

    /// <summary>
    /// Named as a string in the UIMessage calls in OnStoreBuyEnd and reached through that name.
    /// Only a result whose m_id is 1 opens the purchase window.
    /// </summary>
    private void OnStoreShowPurchaseWindow(ResultPacket res)
    {
        if (res.m_id == 1 && m_OnShowPurchaseWindow != null)
        {
            m_OnShowPurchaseWindow(m_LastIsMoneyPurchase);
        }
    }
    
    /// <summary>
    /// The return value tells the sub-window whether to close: true on success or discount timeout,
    /// false on failure so it stays open, and false for any other code. The waiting box closes
    /// first in every case.
    /// </summary>
    private bool OnStoreBuyEnd(Game.PurchaseStoreProduct msg, 
        int entryID, int itemID, int price, int amount, bool isMoneyPurchase)
    {
        bool res = false;
        m_UIPageManager.CloseWaitingBox();
        switch (msg.resultCode)
        {
            case Game.PurchaseStoreProduct.eResultCode.Purchase_Success:
                GameAudioManager.PlaySound("Sound/SE/Check");
                CDaemon<CUIManager>.Instance.UIMessage(transform, _GetBuySuccessString(itemID, amount), null, string.Empty);
                // The item is granted locally, and the server-reported iCharge is taken from the
                // currency the slot chose.
                Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(itemID, amount);
                if (isMoneyPurchase)
                {
                    Game.GameApp.Instance.SelfData.SilverCoin -= msg.iCharge;
                    m_PlayerInfoMoneyAmount.text = Game.GameApp.Instance.SelfData.SilverCoin.ToString();
                }
                else
                {
                    Game.GameApp.Instance.SelfData.GoldCoin -= msg.iCharge;
                    m_PlayerInfoStoneAmount.text = Game.GameApp.Instance.SelfData.GoldCoin.ToString();
                }

                res = true;
                break;
            case Game.PurchaseStoreProduct.eResultCode.Purchase_Failed:
                // Kept for OnStoreShowPurchaseWindow, since the prompt passes only this object and
                // a method name.
                m_LastIsMoneyPurchase = isMoneyPurchase;
                if (isMoneyPurchase)
                {
                    CDaemon<CUIManager>.Instance.UIMessage(transform, string.Empty, 
                        CommonData.Instance.uiContentTable.Data[9006].m_Content, 
                            CommonData.Instance.uiContentTable.Data[1209].m_Content, 
                            CommonData.Instance.uiContentTable.Data[26].m_Content,
                            gameObject, "OnStoreShowPurchaseWindow", true);
                }
                else
                {
                    CDaemon<CUIManager>.Instance.UIMessage(transform, string.Empty, 
                        CommonData.Instance.uiContentTable.Data[1320].m_Content, 
                            CommonData.Instance.uiContentTable.Data[1209].m_Content, 
                            CommonData.Instance.uiContentTable.Data[26].m_Content,
                            gameObject, "OnStoreShowPurchaseWindow", true);
                }
                res = false;
                break;
            case Game.PurchaseStoreProduct.eResultCode.Purchase_Discount_Timeout:
                CDaemon<CUIManager>.Instance.UIMessage(transform, 
                    CommonData.Instance.uiContentTable.Data[9005].m_Content, null, string.Empty);
                res = true;
                break;
        }
        return res;
    }

    /// <summary>
    /// Forwards to OnAddGoldCoin when one is assigned. AddSilverClick does the same for silver.
    /// </summary>
    private void AddGoldClick()
    {
        if (OnAddGoldCoin != null)
        {
            OnAddGoldCoin();
        }
    }

    private void AddSilverClick()
    {
        if (OnAddSilverCoin != null)
        {
            OnAddSilverCoin();
        }
    }

	/// <summary>
	/// Must run before Start, because slot creation needs the manager.
	/// </summary>
	public void SetUP(UIPageManager uiPageManager)
	{
		m_UIPageManager = uiPageManager;
	}

    private void Start()
    {
        _AddStoreSlotFromTable();
        _SyncPlayerInfoFromPlayerData();
    }
	
    private void Update()
    {
        if (m_ListContentList[1].activeSelf)
        {
            _LimitStoreList();
            _UpdateStoreScrollBar();

            // While a purchase window exists, slot prices are frozen, so the window's price stays
            // consistent with its slot.
            if (m_StoreSubWin == null)
            {
                _UpdateSlotDate();
            }
        }

        _SyncPlayerInfoFromPlayerData();
    }
}
