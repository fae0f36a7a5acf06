/*
 * Runs the bank screen where stones are spent to buy money. Start asks the server for the product
 * list. The response handler only stores the list and raises a flag; Update then builds one slot
 * per product, sorted by local price, and sets the drag limits. Buying checks the player's stone
 * count and sends the purchase request. On success it subtracts the stones, adds the money and
 * refreshes both labels. Update also clamps the list's drag position and refreshes the scroll bar
 * every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;

public class BankReceiveMoneyPagePanel : MonoBehaviour
{
	#region Delegate
	public delegate void OnBackButttonClick();
	public delegate void OnGoToReceiveStonePagePanel();
	public delegate void OnSetUpStoreItemList(List<AppStore.Product> itemList);
	
	public OnBackButttonClick				m_OnBackButttonClick;
	public OnGoToReceiveStonePagePanel		m_OnGoToReceiveStonePagePanel;
	public OnSetUpStoreItemList				m_OnSetUpStoreItemList;
	#endregion
	
	public GameObject	m_Content;

	public UILabel		m_PlayerStoneAmountLabel;
	public UILabel		m_PlayerMoneyAmountLabel;

	public UIDragObject	m_MoneyListDragObject;
	public float		m_MinMoneyListDragOffset;
	public float		m_MaxMoneyListDragOffset;
	
	public GameObject			m_MoneySlotBase;
	public UIScrollBar			m_MoneyListScrollBar;
	
	public GameObject			m_BankReceiveMoneySlotPrefab;
	
	/// <summary>
	/// Set true once the player accepts going to the stone page after a failed stone check. Start
	/// resets it.
	/// </summary>
	bool							m_IsGoToReceiveStonePagePanel = false;
	List<BankReceiveMoneySlot>		m_MoneySlotList = new List<BankReceiveMoneySlot>();
	
	#region appstore
	bool m_IsGotMoneyItemList = false;
	List<AppStore.Product>	m_MoneyItemList = new List<AppStore.Product>();
	/// <summary>
	/// Cost and amount of the last purchase sent, kept so the response handler can adjust the local
	/// coin counts.
	/// </summary>
	int				m_LastCostStoneAmount = 0;
	int				m_LastBuyMoneyAmount = 0;
	#endregion

	#region all
	public bool IsGoToReceiveStonePagePanel { get{ return m_IsGoToReceiveStonePagePanel;} }
	#endregion

	#region Control & GUI
	/// <summary>
	/// Clamps y into the drag limits. Update calls this only while dragging is enabled, which
	/// _CalMoneyDragBound decides.
	/// </summary>
	void _LimitMoneyList()
	{
		Vector3 pos = m_MoneyListDragObject.target.transform.localPosition;
		if ( pos.y < m_MinMoneyListDragOffset )
		{
			pos.y = m_MinMoneyListDragOffset;
		}
		
		if ( pos.y > m_MaxMoneyListDragOffset )
		{
			pos.y = m_MaxMoneyListDragOffset;
		}
		
		m_MoneyListDragObject.target.transform.localPosition = pos;
	}

	void _UpdateMoneyListScrollBar()
	{
		float _Height = 0;
		for ( int i = 0; i < m_MoneySlotList.Count; i++ )
		{
			_Height += m_MoneySlotList[i].GetSlotHeight();
		}
		
		// The bar covers the whole track when all slots fit within a height of 740. With six slots
		// of 147 (882 in all), barSize is 740/882 ≈ 0.84, and a list at y 71 gives scrollValue
		// 71/142 = 0.5.
		if ( _Height <= 740 )
		{
			m_MoneyListScrollBar.barSize = 1;
			m_MoneyListScrollBar.scrollValue = 1;
		}
		else
		{
			m_MoneyListScrollBar.barSize = 740 / _Height;
			Vector3 pos = m_MoneyListDragObject.target.transform.localPosition;
			m_MoneyListScrollBar.scrollValue = pos.y / (_Height - 740);
		}
	}

	
	
	#endregion

	//////////////////////////////////////////////////////////////////////////
	
	void _CalMoneyDragBound()
	{
		float _Height = 0;
		foreach ( BankReceiveMoneySlot _Slot in m_MoneySlotList )
		{
			_Height += _Slot.GetSlotHeight();
		}
		
		// The drag range runs from 0 to the height beyond 740, e.g. 882 - 740 = 142 for six slots.
		// When everything fits, dragging is turned off and the old limits are left as they were.
		if ( _Height <= 740 )
		{
			m_MoneyListDragObject.enabled = false;
		}
		else
		{
			m_MoneyListDragObject.enabled = true;
			m_MinMoneyListDragOffset = 0;
			m_MaxMoneyListDragOffset = _Height - 740;
		}
	}

	/// <summary>
	/// Adds the money slot.
	/// </summary>
	/// <param name="itemID">Item ID.</param>
	/// <param name="cost">Stone cost.</param>
	/// <param name="moneyAmount">Money amount.</param>
	/// <param name="iconName">Icon name.</param>
	void _AddMoneySlot(string itemID, int cost, int moneyAmount, string iconName)
	{
		// A slot's y is minus the summed height of the earlier slots, so with 147 per slot the
		// third one sits at -294.
		BankReceiveMoneySlot _Slot = ((GameObject)Instantiate(m_BankReceiveMoneySlotPrefab)).GetComponent<BankReceiveMoneySlot>();
		if ( _Slot == null )
		{
			return;
		}
		_Slot.name = "Slot" + m_MoneySlotList.Count;
		_Slot.transform.parent = m_MoneySlotBase.transform;
		
		float _Height = 0;
		for ( int i = 0; i < m_MoneySlotList.Count; i++ )
		{
			_Height += m_MoneySlotList[i].GetSlotHeight();
		}
		
		_Slot.transform.localPosition = new Vector3( 0, _Height * -1, 0 );
		_Slot.transform.localRotation = Quaternion.identity;
		_Slot.transform.localScale = Vector3.one;
		
		// Sale state 0 hides both the discount and the good-price markers.
		_Slot.SetUp( itemID, cost, moneyAmount, iconName, 0 );
		_Slot.m_OnBuy = OnBuyMoney;

		m_MoneySlotList.Add(_Slot);
	}

	//////////////////////////////////////////////////////////////////////////
	
	
	void _SyncPlayerInfo()
	{
		m_PlayerStoneAmountLabel.text	= GameApp.Instance.SelfData.GoldCoin.ToString();
		m_PlayerMoneyAmountLabel.text	= GameApp.Instance.SelfData.SilverCoin.ToString();
	}

	void _SetUpDefaultList()
	{
	}

	/// <summary>
	/// Sets up store list.
	/// </summary>
	void _SetUpStoreList()
	{
		List<AppStore.Product>	TempMoney	= new List<AppStore.Product>();
	
		for(int i=0; i <m_MoneyItemList.Count; ++i)
		{
			TempMoney.Add(m_MoneyItemList[i]);
		}
		// Sorts a copy by ascending local price. The price is cast to int to become the stone
		// cost, which drops any fraction.
		TempMoney.Sort( ( x, y ) => x.LocalPrice.CompareTo( y.LocalPrice ) );
		
		for ( int i = 0; i < TempMoney.Count; i++ )
		{
			_AddMoneySlot(TempMoney[i].ID, (int)TempMoney[i].LocalPrice, TempMoney[i].Num, string.Empty);
		}
		
	}
	
	void OnBackButtonClick()
	{
		if ( m_OnBackButttonClick != null )
		{
			m_OnBackButttonClick();
		}
	}

	#region appstore
	/// <summary>
	/// Raises the purchase money msg event.
	/// </summary>
	/// <param name="msg">Message.</param>
	void OnPurchaseMoney(WebMsg msg)
	{
		Game.PurchaseMoneyMsg TempMsg = msg as Game.PurchaseMoneyMsg;
		
		// On success, the message row's %value is replaced by the money amount. The local coin
		// counts change only here, after the server confirms.
		if ( TempMsg.ErrorCode == Game.defaultErrorCode.OK )
		{
			string TempText = CommonData.Instance.uiContentTable.Data[ 1325 ].m_Content;
			CDaemon<CUIManager>.Instance.UIMessage(transform, TempText.Replace("%value", m_LastBuyMoneyAmount.ToString()),  gameObject, "OnPurchaseConfirm", true );
			
			GameApp.Instance.SelfData.GoldCoin	-= m_LastCostStoneAmount;
			GameApp.Instance.SelfData.SilverCoin	+= m_LastBuyMoneyAmount;

			_SyncPlayerInfo();
		}
		else
		{
			CDaemon<CUIManager>.Instance.UIDialog(transform, CommonData.Instance.uiContentTable.Data[ 1326 ].m_Content,  gameObject, "OnPurchaseConfirm" );
		}
	}
	
	void OnBuyMoney(string itemID, int cost, int moneyAmount)
	{
		// With too few stones, a dialog offers to go to the stone page through OnGoToReceiveStone,
		// and no request is sent.
		if ( GameApp.Instance.SelfData.GoldCoin < cost )
		{
			CDaemon<CUIManager>.Instance.UIDialog(transform, CommonData.Instance.uiContentTable.Data[ 1320 ].m_Content, CommonData.Instance.uiContentTable.Data[ 515 ].m_Content, CommonData.Instance.uiContentTable.Data[ 516 ].m_Content,  new CUIMessageBox.OKEventHandler(OnGoToReceiveStone));
		}
		else
		{
			m_LastCostStoneAmount = cost;
			m_LastBuyMoneyAmount = moneyAmount;
			// The handler is registered before the request, and the cost and amount are stored for
			// it to use.
			GameApp.Instance.MsgHandler.Listener.OnPurchaseMoney = OnPurchaseMoney;
			GameApp.Instance.MsgHandler.PurchaseMoney(itemID);
		}
	}
	
	void OnPurchaseConfirm()
	{
	}
	
	void OnGoToReceiveStone()
	{
		m_IsGoToReceiveStonePagePanel = true;
		
		if ( m_OnGoToReceiveStonePagePanel != null )
		{
			m_OnGoToReceiveStonePagePanel();
		}
	}
	#endregion
	
	void OnPurchaseEnd(Dictionary<string, string> mapParam, string error)
	{
		// No error text counts as success, and the same local coin changes as in OnPurchaseMoney
		// are applied.
		if (error.Length == 0)
		{
			CDaemon<CUIManager>.Instance.UIDialog(transform, "OK",  gameObject, "OnPurchaseConfirm" );
			GameApp.Instance.SelfData.GoldCoin	-= m_LastCostStoneAmount;
			GameApp.Instance.SelfData.SilverCoin	+= m_LastBuyMoneyAmount;
			_SyncPlayerInfo();
		}
		else
		{
			CDaemon<CUIManager>.Instance.UIDialog(transform, "Failed",  gameObject, "OnPurchaseConfirm" );
		}
	}
	#region appstore
	void OnGetAppStoreMoneyItems(WebMsg msg)
	{
		// Replaces the stored list. The slots are built later, when Update sees the flag.
		Game.GetItemListPurchaseMoneyMsg TempMsg = msg as Game.GetItemListPurchaseMoneyMsg;
		m_MoneyItemList.Clear();

		for(int i=0; i<TempMsg.m_ProductList.Count; ++i)
		{
			m_MoneyItemList.Add(TempMsg.m_ProductList[i]);
		}
		
		m_IsGotMoneyItemList		= true;
	}
	#endregion
	
	#region Unity base Method
	// Use this for initialization
	void Start ()
	{
		m_IsGoToReceiveStonePagePanel	= false;
		
		m_IsGotMoneyItemList			= false;

		GameApp.Instance.MsgHandler.Listener.OnGetItemListPurchaseMoney = OnGetAppStoreMoneyItems;
		GameApp.Instance.MsgHandler.GetItemListPurchaseMoney();
		
		_SyncPlayerInfo();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( m_MoneyListDragObject.enabled )
		{
			_LimitMoneyList();
		}
		_UpdateMoneyListScrollBar();

		if ( m_IsGotMoneyItemList )
		{
			// Runs once per received list, because the flag is cleared right after the slots and
			// bounds are built.
			_SetUpStoreList();
			_CalMoneyDragBound();
			m_IsGotMoneyItemList = false;
		}
	}
	#endregion
}
