/*
 * Loads the purchasable money products from the server, lays them out as a draggable list of
 * slots, and runs a confirm-then-buy flow paid from GoldCoin. Start registers a callback and sends
 * the request; the callback only copies the products and raises a flag, and the next Update builds
 * the slots, sets the drag bounds and hides the loading object. A slot click passes through
 * OnCheckBuyMoney, an optional confirm dialog and OnBuyMoney, which stores the pending purchase
 * and disables the buy buttons. OnPurchaseMoney then updates local coins, and the confirm callback
 * enables the buttons again. SetUp must supply the page manager before any purchase, because the
 * waiting box and retry handler go through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BankBuyMoneySubWindow : MonoBehaviour
{
	public delegate void OnClose();

	public delegate void OnOpenBankBuyStoneSubWindow();

	// 點擊關閉按鈕時要做的事情 // 委派型別的變數
	public BankBuyMoneySubWindow.OnClose m_OnClose;

	// 點擊打開購買魔石視窗時要做的事情
	public BankBuyMoneySubWindow.OnOpenBankBuyStoneSubWindow m_OnOpenBankBuyStoneSubWindow;
	
	// 銀行領獎的滑塊
	public GameObject m_BankReceiveMoneySlotPrefab;

	// 銀行領獎的內容列表
	public GameObject m_Content;
	
	// 銀行領獎的 ScrollView 的 Slot 的根父物件
	public GameObject m_MoneySlotBase;
	
	// 銀行領獎的拖曳物件
	public UIDragObject m_MoneyListDragObject;
	
	// 銀行領獎列表拖曳的最小值
	public float m_MinMoneyListDragOffset;
	
	// 銀行領獎列表拖曳的最大值
	public float m_MaxMoneyListDragOffset;
	
	// 銀行領獎列表的滾動條
	public UIScrollBar m_MoneyListScrollBar;
	
	// 讀取狀態的物件
	public GameObject m_Loading;
	
	/// <summary>
	/// Slots kept in creation order; slot positions, the drag bounds and the scroll bar all sum
	/// their heights in this order.
	/// </summary>
	private List<BankReceiveMoneySlot> m_MoneySlotList = new List<BankReceiveMoneySlot>();
	
	/// <summary>
	/// The three m_Last fields record the purchase in flight, so the reply handlers and the retry
	/// can use it after the request returns.
	/// </summary>
	private int m_LastBuyMoneyAmount = default(int);
	
	private string m_LastBuyItemID = string.Empty;
	
	private List<AppStore.Product> m_MoneyItemList = new List<AppStore.Product>();
	
	/// <summary>
	/// Set by the network callback and cleared in Update, so the list is built once for each reply
	/// received.
	/// </summary>
	private bool m_IsGotMoneyItemList = false;
	
	private int m_LastCostStoneAmount = default(int);
	
	private UIPageManager m_UIPageManager = null;
	
	/// <summary>
	/// The three m_CheckBuy fields hold the clicked slot's values while the confirm dialog is open.
	/// </summary>
	private string m_CheckBuyItemID = string.Empty;
	
	private int m_CheckBuyCost = default(int);
	
	private int m_CheckBuyMoneyAmount = default(int);
	
	void Start ()
	{
		this.m_IsGotMoneyItemList = false;
		// The listener is assigned before the request goes out. It replaces whatever callback was
		// in that slot.
		Game.GameApp.Instance.MsgHandler.Listener.OnGetItemListPurchaseMoney = new MsgListener.Callback(this.OnGetAppStoreMoneyItems);
		Game.GameApp.Instance.MsgHandler.GetItemListPurchaseMoney();
	}
	
	private void _LimitMoneyList() // 如果超過了設置的拖曳範圍，強制取出那個值
	{
		Vector3 currentPos = this.m_MoneyListDragObject.target.transform.localPosition;
		// Clamps only the y position, e.g. with bounds 0..250 a drag to y=300 is set back to 250.
		if (currentPos.y < this.m_MinMoneyListDragOffset) {
			currentPos.y = this.m_MinMoneyListDragOffset;
		}
		if (currentPos.y > this.m_MaxMoneyListDragOffset) {
			currentPos.y = this.m_MaxMoneyListDragOffset;
		}
		this.m_MoneyListDragObject.target.transform.localPosition = currentPos;
	}
	
	private void _UpdateMoneyListScrollBar() // 計算滾動條並顯示滾動位置
	{
		float totalHeight = default(float);
		for (int i = 0; i < this.m_MoneySlotList.Count; i++) {
			totalHeight += this.m_MoneySlotList[i].GetSlotHeight();
		}
		// 750 is the visible height of the list; content that fits fills the whole bar.
		if (totalHeight <= 750f) {
			this.m_MoneyListScrollBar.barSize = 1f;
			this.m_MoneyListScrollBar.scrollValue = 1f;
		} else {
			this.m_MoneyListScrollBar.barSize = 750f / totalHeight;
			Vector3 currentPos = this.m_MoneyListDragObject.target.transform.localPosition;
			// E.g. total 1000 gives bar size 0.75, and y=125 gives scrollValue 125/250 = 0.5.
			this.m_MoneyListScrollBar.scrollValue = currentPos.y/(totalHeight-750f);
		}
	}
	
	private void _CalMoneyDragBound() // 計算銀行領獎可拖曳的範圍
	{
		float totalHeight = default(float);
		for (int i = 0; i < this.m_MoneySlotList.Count; i++) {
			totalHeight += this.m_MoneySlotList[i].GetSlotHeight();
		}
		if (totalHeight <= 750f) {
			// With drag off, Update skips clamping, so the list stays where it is.
			this.m_MoneyListDragObject.enabled = false;
		} else {
			this.m_MoneyListDragObject.enabled = true; //(拖曳的開關要打開)
			this.m_MinMoneyListDragOffset = 0f;
			// E.g. slots totalling 1000 give a drag range of 0 to 250.
			this.m_MaxMoneyListDragOffset = totalHeight-750f; //(因為上面用了scale 所以最大拖曳要扣掉代表大小的750)
		}
	}
	
	private void _AddMoneySlot(string itemID, int cost, int moneyAmount, string iconName, int saleState) // 增加銀行領獎的 Sloet
	{
		GameObject instance = (GameObject)GameObject.Instantiate(this.m_BankReceiveMoneySlotPrefab);
		BankReceiveMoneySlot newMoneySlot = instance.GetComponent<BankReceiveMoneySlot>();
		// A prefab without the slot component is not added to the list.
		if (newMoneySlot == null) {
			return ;
		}
		
		newMoneySlot.name = "Slot" + this.m_MoneySlotList.Count;
		newMoneySlot.transform.parent = this.m_MoneySlotBase.transform;
		// Each slot sits below the earlier ones: with heights 100 and 120, the third slot goes to
		// y=-220.
		float totalY = default(float);
		for (int i = 0; i < this.m_MoneySlotList.Count; i++) {
			totalY += this.m_MoneySlotList[i].GetSlotHeight();
		}	
		NGUITools.SetLayer(newMoneySlot.gameObject, LayerMask.NameToLayer ("GUI2"));
		newMoneySlot.transform.localPosition = new Vector3(0f, totalY * -1f, 0f); // (自行控制出現的location)
		newMoneySlot.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
		newMoneySlot.transform.localScale = Vector3.one;
		newMoneySlot.m_OnBuy = new BankReceiveMoneySlot.OnBuy(this.OnCheckBuyMoney);
		newMoneySlot.SetUp(itemID, cost, moneyAmount, iconName, saleState);
		this.m_MoneySlotList.Add(newMoneySlot);
	}
	
	private void _SetUpStoreList() // 設置AppStore商店列表
	{
		List<AppStore.Product> sortMoneyItemList = new List<AppStore.Product>();
		
		// Sorting a copy leaves m_MoneyItemList in the order the server sent.
		for (int i = 0; i < this.m_MoneyItemList.Count; i++) {
			sortMoneyItemList.Add(this.m_MoneyItemList[i]);
		}
		
		//由小到大排序
		sortMoneyItemList.Sort((AppStore.Product x, AppStore.Product y) => {
			   return x.LocalPrice.CompareTo(y.LocalPrice);
		});
		
		for (int i = 0; i < sortMoneyItemList.Count; i++) {
			// The cast truncates the price, so 2.99 becomes 2 for the slot's cost.
			this._AddMoneySlot(sortMoneyItemList[i].ID, (int)sortMoneyItemList[i].LocalPrice, sortMoneyItemList[i].Num, sortMoneyItemList[i].Icon, sortMoneyItemList[i].SaleState);
		}
	}
	
	public void SetUp(UIPageManager uiPageManager)
	{
		this.m_UIPageManager = uiPageManager;
	}
	
	private void OnCloseButtonClick() // 點擊到按鈕會執行的方法
	{
		if (this.m_OnClose != null) {
			this.m_OnClose();
		}
	}
	
	private void OnPurchaseMoney(WebMsg msg)
	{
		this.m_UIPageManager.CloseWaitingBox();
		Game.PurchaseMoneyMsg msgAppStore = msg as Game.PurchaseMoneyMsg;
		if (msgAppStore.ErrorCode == Game.PURCHASE_ERRORCODE.SUCCESS) {
			string content = CommonData.Instance.uiContentTable.Data[1325].m_Content;
			// The message calls OnPurchaseConfirm to enable the buttons again. Coins change
			// locally from the stored values, not from fields of the reply.
			CDaemon<CUIManager>.Instance.UIMessage((Transform)null, content.Replace ("%value", this.m_LastBuyMoneyAmount.ToString ()), this.gameObject, "OnPurchaseConfirm", true);
			Game.GameApp.Instance.SelfData.GoldCoin -= this.m_LastCostStoneAmount;
			Game.GameApp.Instance.SelfData.SilverCoin += this.m_LastBuyMoneyAmount;
		} else {
			CDaemon<CUIManager>.Instance.UIMessage((Transform)null, CommonData.Instance.uiContentTable.Data[1326].m_Content, this.gameObject, "OnPurchaseConfirm", true);	
		}
	}
	
	private void OnGoToReceiveStone()
	{
		if (this.m_OnOpenBankBuyStoneSubWindow != null) {
			this.m_OnOpenBankBuyStoneSubWindow();
		}
		NGUITools.Destroy(this.gameObject);
	}
	
	private void OnCheckBuyMoney(string itemID, int cost, int moneyAmount)
	{
		this.m_CheckBuyItemID = itemID;
		this.m_CheckBuyCost = cost;
		this.m_CheckBuyMoneyAmount = moneyAmount;
		
		// If text 1330 is missing from the table, the purchase goes ahead without asking.
		if (CommonData.Instance.uiContentTable.Data.ContainsKey(1330)) {
			string content = CommonData.Instance.uiContentTable.Data[1330].m_Content;
			CDaemon<CUIManager>.Instance.UIMessage(this.transform
				, string.Empty
				, content.Replace ("%Value", moneyAmount.ToString())
				, CommonData.Instance.uiContentTable.Data[1209].m_Content
				, CommonData.Instance.uiContentTable.Data[26].m_Content
				, this.gameObject
				, "OnCheckEndBuyMoney"
				, true
				);
		} else {
			this.OnBuyMoney(this.m_CheckBuyItemID, this.m_CheckBuyCost, this.m_CheckBuyMoneyAmount);	
		}
	}
	
	private void OnCheckEndBuyMoney(ResultPacket res)
	{
		// Only result id 1 goes ahead. Any other result drops the purchase, and the buttons were
		// never disabled.
		if (res.m_id == 1) {
			this.OnBuyMoney(this.m_CheckBuyItemID, this.m_CheckBuyCost, this.m_CheckBuyMoneyAmount);
		}
	}
	
	private void OnBuyMoney(string itemID, int cost, int moneyAmount)
	{
		// Not enough GoldCoin: the dialog's OK handler opens the stone window and destroys this
		// one.
		if (Game.GameApp.Instance.SelfData.GoldCoin < cost) {
			CDaemon<CUIManager>.Instance.UIDialog((Transform)null
			                                      , CommonData.Instance.uiContentTable.Data[1320].m_Content
			                                      , CommonData.Instance.uiContentTable.Data[515].m_Content
			                                      , CommonData.Instance.uiContentTable.Data[516].m_Content
			                                      , new CUIMessageBox.OKEventHandler(this.OnGoToReceiveStone)
			                                      );
		} else {
			this.m_LastBuyItemID = itemID;
			this.m_LastCostStoneAmount = cost;
			this.m_LastBuyMoneyAmount = moneyAmount;
			// The listener is set before sending. The buy buttons are then disabled so a second
			// purchase cannot start while this one waits.
			Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseMoney = new MsgListener.Callback(this.OnPurchaseMoney);
			Game.GameApp.Instance.MsgHandler.PurchaseMoney(itemID);
			this.m_UIPageManager.ShowWaitingBox();
			// On a failed connection the page manager calls OnFailPurchaseMoneyMsg, which resends
			// the same item.
			this.m_UIPageManager.OnDealWithFailConnect = new UIPageManager.DealWithFailConnect(this.OnFailPurchaseMoneyMsg);
			for (int i = 0; i < this.m_MoneySlotList.Count; i++) {
				this.m_MoneySlotList[i].EnableBuyButtonInput(false);
			}
		}
	}
	
	private void OnFailPurchaseMoneyMsg()
	{
		// A retry re-registers the handler and resends m_LastBuyItemID. The buttons stay disabled
		// until a reply arrives.
		Game.GameApp.Instance.MsgHandler.Listener.OnPurchaseMoney = new MsgListener.Callback(this.OnPurchaseMoney);
		Game.GameApp.Instance.MsgHandler.PurchaseMoney(this.m_LastBuyItemID);
		this.m_UIPageManager.ShowWaitingBox();
	}
	
	private void OnPurchaseConfirm()
	{
		// Called back by the result message or dialog, after either success or failure.
		for (int i = 0; i < this.m_MoneySlotList.Count; i++) {
			this.m_MoneySlotList[i].EnableBuyButtonInput(true);
		}
	}
	
	private void OnPurchaseEnd(Dictionary<string, string> mapParam, string error)
	{
		this.m_UIPageManager.CloseWaitingBox();
		
		// A zero-length error counts as success and applies the same local coin change as
		// OnPurchaseMoney.
		if (error.Length == 0) {
			CDaemon<CUIManager>.Instance.UIDialog(this.transform, "OK", this.gameObject, "OnPurchaseConfirm");
			Game.GameApp.Instance.SelfData.GoldCoin -= this.m_LastCostStoneAmount;
			Game.GameApp.Instance.SelfData.SilverCoin += this.m_LastBuyMoneyAmount;
		} else {
			CDaemon<CUIManager>.Instance.UIDialog(this.transform, "Failed", this.gameObject, "OnPurchaseConfirm");	
		}
	}
	
	private void OnGetAppStoreMoneyItems(WebMsg msg)
	{
		Game.GetItemListPurchaseMoneyMsg msgAppStore = msg as Game.GetItemListPurchaseMoneyMsg;
		// Clearing first makes a repeated reply replace the stored products instead of adding to
		// them.
		this.m_MoneyItemList.Clear();
		for (int i = 0; i < msgAppStore.m_ProductList.Count; i++) {
			this.m_MoneyItemList.Add(msgAppStore.m_ProductList[i]);
		}
		this.m_IsGotMoneyItemList = true;
	}
	
	void Update ()
	{
		// Clamping before the scroll bar update lets the bar show the clamped position.
		if (this.m_MoneyListDragObject.enabled) { // 限制列表拖曳的範圍
			this._LimitMoneyList();
		}
		this._UpdateMoneyListScrollBar(); // 每個frame update滾動條
		
		// The slots are built here rather than in the callback, and the flag is then cleared so
		// this runs only once.
		if (this.m_IsGotMoneyItemList) {
			this._SetUpStoreList();
			this._CalMoneyDragBound(); 
			
			this.m_IsGotMoneyItemList = false;
			this.m_Loading.SetActive(false);
		}
	}
}
