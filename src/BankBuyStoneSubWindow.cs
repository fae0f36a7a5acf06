/*
 * Lists stone packs for sale and runs a purchase through to server verification. Start asks
 * AppStoreManager to download products and picks the first payment kind. Update polls until the
 * product list arrives, then builds one slot per server product of that kind, sorted by price, and
 * sizes the drag bounds and scroll bar to the stacked slot heights. A slot's buy callback
 * (OnBuyStone) disables every buy button and starts the purchase; OnPurchaseEnd re-enables them
 * and sends the result to one of two server verify calls, whose replies credit the stones.
 * Feedback-style verification stores the order in PlayerPrefs so a Wait reply can be retried a
 * limited number of times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class BankBuyStoneSubWindow : MonoBehaviour
{
    public delegate void OnClose();
    /// <summary>
    /// Invoked by OnCloseButtonClick, which OnPurchaseConfirm also calls after a verified purchase;
    /// null means closing does nothing here.
    /// </summary>
    public OnClose m_OnClose;

    public GameObject m_BankReceiveStoneSlotPrefab;
    public GameObject m_Content;
    public GameObject m_StoneSlotBase;
    public UIDragObject m_StoneListDragObject;
    /// <summary>
    /// Bounds for the list's local y. _CalStoneDragBound overwrites them with 0 and the total
    /// height minus 750 once the list is built, so inspector values only matter before that.
    /// </summary>
    public float m_MinStoneListDragOffset;
    public float m_MaxStoneListDragOffset;
    public UIScrollBar m_StoneListScrollBar;
    public GameObject m_Loading;

    /// <summary>
    /// Stones to credit after IAP verification. OnBuyStone sets it to the pack amount plus the
    /// slot's bonus, and _OnIAPVerify adds it to the player's totals.
    /// </summary>
    private int m_LastBuyStoneAmount = 0;
    private List<BankReceiveStoneSlot> m_StoneSlotList = new List<BankReceiveStoneSlot>();

    /// <summary>
    /// Set once the product list has been seen, so Update builds the slots a single time.
    /// </summary>
    private bool m_IsGotStoneItemList = false;

    /// <summary>
    /// Chosen in Start as the first entry of PaymentSet; if that set is empty it keeps the enum's
    /// default value. It selects which server product list is shown and which verification path
    /// OnPurchaseEnd takes.
    /// </summary>
    private Game.PaymentKind paymentKind;

    private UIPageManager m_UIPageManager;
    
    // Use this for initialization
    void Start()
    {
        // The list is not built here: Update polls ProductList until it is non-null.
        AppStoreManager.Instance.DownloadProducts();

        if (AppStoreManager.Instance.PaymentSet.Count > 0)
        {
            paymentKind = AppStoreManager.Instance.PaymentSet[0];
        }
        UnityEngine.Debug.Log(string.Format("paymentKind = {0}", paymentKind.ToString()));
    }

    // Update is called once per frame
    void Update()
    {
        // Clamping runs every frame only while dragging is allowed, which _CalStoneDragBound turns
        // on only for lists taller than 750.
        if (m_StoneListDragObject.enabled == true)
        {
            _LimitStoneList();
        }

        _UpdateStoneListScrollBar();

        // The flag is set before building, so the slot build, bound calculation and hiding of the
        // loading indicator happen exactly once.
        if ((m_IsGotStoneItemList == false) && (AppStoreManager.Instance.ProductList != null))
        {
            m_IsGotStoneItemList = true;
            _SetUpStoreList();
            _CalStoneDragBound();
            m_Loading.SetActive(false);
        }
    }

    public void EnableContent(bool enable)
    {
        m_Content.SetActive(enable);
    }

    public void SetUp(UIPageManager uiPageManager)
    {
        m_UIPageManager = uiPageManager;
    }

    /// <summary>
    /// Clamps the dragged list's local y into [min, max] after the drag component has moved it, so
    /// the list cannot be pulled past its first or last slot.
    /// </summary>
    private void _LimitStoneList()
    {
        Vector3 objectPos = m_StoneListDragObject.target.transform.localPosition;
        if (objectPos.y < m_MinStoneListDragOffset)
        {
            objectPos.y = m_MinStoneListDragOffset;
        }

        if (objectPos.y > m_MaxStoneListDragOffset)
        {
            objectPos.y = m_MaxStoneListDragOffset;
        }

        m_StoneListDragObject.target.transform.localPosition = objectPos;
    }

    /// <summary>
    /// Recomputed every frame from the summed slot heights. At or below 750 the bar fills the
    /// track. Otherwise the bar size is 750 / total and the value is the list's y over the
    /// scrollable range: with slots totalling 1000, the size is 0.75 and y = 125 gives 125 / 250 =
    /// 0.5.
    /// </summary>
    private void _UpdateStoneListScrollBar()
    {
        float maxHeight = 0;
        for (int i = 0; i < m_StoneSlotList.Count; i++)
        {
            maxHeight += m_StoneSlotList[i].GetSlotHeight();
        }
        if (maxHeight <= 750.0f)
        {
            m_StoneListScrollBar.barSize = 1;
            m_StoneListScrollBar.scrollValue = 1;
        }
        else
        {
            m_StoneListScrollBar.barSize = 750.0f / maxHeight;
            Vector3 objectPos = m_StoneListDragObject.target.transform.localPosition;
            m_StoneListScrollBar.scrollValue = objectPos.y / (maxHeight - 750.0f);
        }
    }

    /// <summary>
    /// With no slots or a total height of at most 750, dragging is turned off and the old offsets
    /// are left as they were. Otherwise y may range from 0 to the total minus 750, so a 1200-high
    /// list gives 0 to 450.
    /// </summary>
    private void _CalStoneDragBound()
    {
        float maxHeight = 0;
        for (int i = 0; i < m_StoneSlotList.Count; i++)
        {
            maxHeight += m_StoneSlotList[i].GetSlotHeight();
        }

        if (maxHeight <= 750.0f)
        {
            m_StoneListDragObject.enabled = false;
            return;
        }

        m_StoneListDragObject.enabled = true;
        m_MinStoneListDragOffset = 0;
        m_MaxStoneListDragOffset = maxHeight - 750.0f;
    }

    /// <summary>
    /// Instantiates one slot and stacks it below the existing ones: its y is minus the sum of the
    /// heights already in the list, so three 150-high slots sit at 0, -150 and -300. The buy
    /// callback is routed to OnBuyStone before SetUp, and the slot is appended, so its index
    /// follows creation order.
    /// </summary>
    private void _AddStoneSlot(string productID, float price, int productNum, string iconName, int saleState)
    {
        BankReceiveStoneSlot script = (Instantiate(m_BankReceiveStoneSlotPrefab) as GameObject).GetComponent<BankReceiveStoneSlot>();
        if (script == null) { return; }

        // Slot names count up from Slot0 in creation order.
        script.name = "Slot" + m_StoneSlotList.Count.ToString();
        script.transform.parent = m_StoneSlotBase.transform;

        float pos = 0;
        for (int i = 0; i < m_StoneSlotList.Count; i++)
        {
            pos += m_StoneSlotList[i].GetSlotHeight();
        }
        // NGUITools.SetLayer moves the clone and all its children onto the GUI2 layer.
        NGUITools.SetLayer(script.gameObject, LayerMask.NameToLayer("GUI2"));
        script.transform.localPosition = new Vector3(0, pos * -1.0f, 0);
        // Reparenting through transform.parent keeps the world transform, so identity rotation and
        // unit scale are set afterwards to fit the slot into the list's local space.
        script.transform.localRotation = new Quaternion(0, 0, 0, 1);
        script.transform.localScale = Vector3.one;

        script.m_OnBuy = new BankReceiveStoneSlot.OnBuy(OnBuyStone);
        script.SetUp(productID, price, productNum, iconName, saleState);
        m_StoneSlotList.Add(script);
    }

    /// <summary>
    /// Builds the slots from the server's product lists; the downloaded ProductList is only checked
    /// for null.
    /// </summary>
    private void _SetUpStoreList()
    {
        // 来自AppStore的商品列表
        AppStoreProductList productList = AppStoreManager.Instance.ProductList;
        if (productList == null)
        {
            UnityEngine.Debug.Log("ERROR:Product list was empty!");
            return;
        }

        // Only the current payment kind's products are collected. Other keys in the server set are
        // ignored, and if the key is absent no slots are made.
        List<AppStore.Product> ProductLists = new List<AppStore.Product>();

        // 来自服务器的商品列表
        Dictionary<Game.PaymentKind, List<AppStore.Product>> setlist = AppStoreManager.Instance.ServerProductListSet;
        foreach (KeyValuePair<Game.PaymentKind, List<AppStore.Product>> kv in setlist)
        {
            // 当前渠道对应的商品列表
            if (this.paymentKind == kv.Key)
            {
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    ProductLists.Add(kv.Value[i]);
                }
            }
        }

        // Ascending by LocalPrice, so the cheapest pack becomes the top slot.
        ProductLists.Sort(
            delegate(AppStore.Product x, AppStore.Product y)
            {
                return x.LocalPrice.CompareTo(y.LocalPrice);
            }
            );
        
        for (int i = 0; i < ProductLists.Count; i++)
        {
            // The base stone count is the price times IAPRatio, truncated toward zero: a price of
            // 6 with ratio 10 gives 60, and 6.55 with ratio 10 gives 65.
            int productNum = (int)(ProductLists[i].LocalPrice * Game.GameApp.Instance.ActivityData.IAPRatio);

            _AddStoneSlot(ProductLists[i].ID, ProductLists[i].LocalPrice, productNum, ProductLists[i].Icon, ProductLists[i].SaleState);
        }

        // This second pass sets each slot's bonus label and relies on slot i having been created
        // from product i in the loop above.
        if (m_StoneSlotList.Count != 0)
        {
            for (int i = 0; i < ProductLists.Count; i++)
            {
                int specialProductNum = (int)(ProductLists[i].LocalPrice * Game.GameApp.Instance.ActivityData.IAPRatio);

                // The bonus is how far the product's Num exceeds the base count, never below zero:
                // Num 66 against a base of 60 shows 6, and Num 50 shows 0.
                int PlusAmount = ProductLists[i].Num - specialProductNum;

                if (PlusAmount < 0)
                {
                    PlusAmount = 0;
                }
                m_StoneSlotList[i].SetUpStonePlusAmountLabel(PlusAmount);
            }
        }
    }

    void OnCloseButtonClick()
    {
        if (m_OnClose != null)
            m_OnClose();
    }

    /// <summary>
    /// Named as the callback of the purchase-success message; it closes the whole window through
    /// m_OnClose.
    /// </summary>
    void OnPurchaseConfirm()
    {
        OnCloseButtonClick();
    }

    /// <summary>
    /// Named as the callback of failure messages and dialogs; acknowledging them does nothing
    /// further.
    /// </summary>
    void OnPurchaseProcessFail()
    {

    }

    /// <summary>
    /// Kept from the last non-cancelled purchase so the reconnect handlers can resend the same
    /// verification request.
    /// </summary>
    private Dictionary<string, string> m_LastPurchaseParam;

    /// <summary>
    /// Receives the purchase result from AppStoreManager. Buy buttons are re-enabled first, so a
    /// cancel or failure leaves the list usable. A cancelled purchase returns before anything is
    /// stored. With an empty error, standalone mode and each payment kind pick either the IAP
    /// verify call or the feedback verify call, each registering its reply handler and a reconnect
    /// handler on the page manager. A non-empty error closes the waiting box and shows message
    /// 9005.
    /// </summary>
    void OnPurchaseEnd(Dictionary<string, string> mapParam, string error)
    {
        for (int i = 0; i < m_StoneSlotList.Count; i++)
        {
            m_StoneSlotList[i].EnableBuyButtonInput(true);
        }
        UnityEngine.Debug.Log("OnPurchaseEnd : Mode = " + Game.GameApp.Instance.Mode);

        if (mapParam.ContainsKey("purchase_cancel"))
        {
            return;
        }

        m_LastPurchaseParam = mapParam;

        if (string.IsNullOrEmpty(error))
        {
            if (Game.GameApp.Instance.Mode == "Standalone")
            {
                // In standalone mode a failed connection calls OnFailPaymentMethodMsg rather than
                // resending the verification.
                m_UIPageManager.OnDealWithFailConnect = OnFailPaymentMethodMsg;
                m_UIPageManager.ShowWaitingBox();

                // The listener is assigned before the request is sent so that the reply reaches
                // _OnIAPVerify.
                Game.GameApp.Instance.MsgHandler.Listener.OnIAPVerify = _OnIAPVerify;

                mapParam.Add("store", "standalone");
                mapParam.Add("productID", error);
                Game.GameApp.Instance.MsgHandler.VerifyIAP(mapParam);
                return;
            }

            UnityEngine.Debug.Log("OnPurchaseEnd : paymentKind = " + paymentKind.ToString());
            // Three payment kinds share this feedback path and differ only in call order and log
            // text. Each stores the serialized parameters under the account ID plus "TempOrder"
            // with a retry budget of 5 under "TempOrderConnect"; _OnVerifyFeedback and
            // ReconnetVerifyFeedback read both when the server answers Wait.
            if (paymentKind == Game.PaymentKind.Baidu)
            {
                UnityEngine.Debug.Log("OnPurchaseEnd : Baidu");
                Game.GameApp.Instance.MsgHandler.Listener.OnVerifyFeedback = _OnVerifyFeedback;
                Game.GameApp.Instance.MsgHandler.VerifyFeedback(mapParam);
                m_UIPageManager.ShowWaitingBox();
                m_UIPageManager.OnDealWithFailConnect = OnFailVerifyFeedbackMsg;
                // 将webmsg的内容传放到临时信息里面
                string temp = Json.Serialize(mapParam);
                PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "TempOrder", temp);
                PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", 5);
                UnityEngine.Debug.Log(string.Format("TempOrder : {0}", temp));
            }
            else if (paymentKind == Game.PaymentKind.QH360)
            {
                UnityEngine.Debug.Log("OnPurchaseEnd : QH360");
                m_UIPageManager.ShowWaitingBox();
                Game.GameApp.Instance.MsgHandler.Listener.OnVerifyFeedback = _OnVerifyFeedback;
                Game.GameApp.Instance.MsgHandler.VerifyFeedback(mapParam);
                m_UIPageManager.OnDealWithFailConnect = OnFailVerifyFeedbackMsg;
                // 将webmsg的内容传放到临时信息里面
                string temp = Json.Serialize(mapParam);
                PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "TempOrder", temp);
                PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", 5);
                UnityEngine.Debug.Log(string.Format("TempOrder : {0}", temp));
            }
            else if (paymentKind == Game.PaymentKind.UC)
            {
                UnityEngine.Debug.Log("OnPurchaseEnd : UC");
                m_UIPageManager.ShowWaitingBox();
                Game.GameApp.Instance.MsgHandler.Listener.OnVerifyFeedback = _OnVerifyFeedback;
                Game.GameApp.Instance.MsgHandler.VerifyFeedback(mapParam);
                m_UIPageManager.OnDealWithFailConnect = OnFailVerifyFeedbackMsg;
                // 将webmsg的内容传放到临时信息里面
                string temp = Json.Serialize(mapParam);
                PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "TempOrder", temp);
                PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", 5);
                UnityEngine.Debug.Log(string.Format("TempOrder : {0}", temp));
            }
            else if (paymentKind == Game.PaymentKind.Unity)
            {
                UnityEngine.Debug.Log("OnPurchaseEnd : UnitySDK");
                m_UIPageManager.OnDealWithFailConnect = OnFailVerifyFeedbackMsg;
                m_UIPageManager.ShowWaitingBox();
                Game.GameApp.Instance.MsgHandler.Listener.OnVerifyFeedback = _OnVerifyFeedback;
                Game.GameApp.Instance.MsgHandler.VerifyFeedback(mapParam);
                // 将webmsg的内容传放到临时信息里面
                string temp = Json.Serialize(mapParam);
                PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "TempOrder", temp);
                // This kind gets a retry budget of 15 instead of 5.
                PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", 15);
                UnityEngine.Debug.Log(string.Format("TempOrder : {0}", temp));
            }
            else
            {
                // Any other payment kind goes through the IAP verify call, whose success credits
                // m_LastBuyStoneAmount on the client.
                Game.GameApp.Instance.MsgHandler.Listener.OnIAPVerify = _OnIAPVerify;
                AppStoreManager.Instance.SetPaymentMethod(paymentKind);

                Game.GameApp.Instance.MsgHandler.VerifyIAP(mapParam);

// 调用验证接口
                m_UIPageManager.ShowWaitingBox();
                m_UIPageManager.OnDealWithFailConnect = OnFailVerifyIAPMsg;
            }
        }
        else
        {
            UnityEngine.Debug.Log("Purchase failed.Msg:" + error);
            m_UIPageManager.CloseWaitingBox();
            // The waiting box is closed here directly because no verification request follows a
            // failed purchase.
            CDaemon<CUIManager>.Instance.UIMessage(transform, CommonData.Instance.uiContentTable.Data[9005].m_Content, gameObject, "OnPurchaseProcessFail", true);
        }
    }

    /// <summary>
    /// Registered as the page manager's reconnect handler; resends the stored parameters to the
    /// feedback verify call and shows the waiting box again.
    /// </summary>
    void OnFailVerifyFeedbackMsg()
    {
        Game.GameApp.Instance.MsgHandler.Listener.OnVerifyFeedback = _OnVerifyFeedback;
        Game.GameApp.Instance.MsgHandler.VerifyFeedback(m_LastPurchaseParam);
        m_UIPageManager.ShowWaitingBox();
    }

    /// <summary>
    /// Reconnect handler for the IAP path; resends the stored parameters to the IAP verify call.
    /// </summary>
    void OnFailVerifyIAPMsg()
    {
        Game.GameApp.Instance.MsgHandler.Listener.OnIAPVerify = _OnIAPVerify;
        Game.GameApp.Instance.MsgHandler.VerifyIAP(m_LastPurchaseParam);
        m_UIPageManager.ShowWaitingBox();
    }
    /// <summary>
    /// Closes the waiting box on every reply. On success it shows message 1327 with %value replaced
    /// by m_LastBuyStoneAmount and adds that amount to both the bought-stone total and GoldCoin,
    /// naming OnPurchaseConfirm as the callback that closes the window. Any other code shows dialog
    /// 1326 and credits nothing.
    /// </summary>
    void _OnIAPVerify(WebMsg msg)
    {
        m_UIPageManager.CloseWaitingBox();

        Game.VerifyIAPMsg iapmsg = msg as Game.VerifyIAPMsg;

        if (iapmsg.ErrorCode == WebErrorCode.SERVER_RESPONSED_SUCCESS)
        {
            string message = CommonData.Instance.uiContentTable.Data[1327].m_Content;
            CDaemon<CUIManager>.Instance.UIMessage(null, message.Replace("%value", m_LastBuyStoneAmount.ToString()), gameObject, "OnPurchaseConfirm", true);
            Game.GameApp.Instance.SelfData.BuyStoneTotalAmount += m_LastBuyStoneAmount;
            Game.GameApp.Instance.SelfData.GoldCoin += m_LastBuyStoneAmount;
        }else 
        {
            CDaemon<CUIManager>.Instance.UIDialog(transform, CommonData.Instance.uiContentTable.Data[1326].m_Content, gameObject, "OnPurchaseProcessFail");
        }
    }

    /// <summary>
    /// Handles feedback verification replies and reports the purchase finished to AppStoreManager
    /// before checking the result. Success, Failed, Already and UnknowFault all clear the stored
    /// order. Wait keeps it and retries after 2 seconds while the stored counter is above 0: with a
    /// budget of 5 the order is resent five times, and a Wait arriving with the counter at 0 ends
    /// in the failure message.
    /// </summary>
    void _OnVerifyFeedback(WebMsg _msg)
    {
        AppStoreManager.Instance.SetPaymentMethod(this.paymentKind);

        AppStoreManager.Instance.OnPurchaseVerifyFinish();

        Game.VerifyFeedbackMsg msg = _msg as Game.VerifyFeedbackMsg;

        UnityEngine.Debug.Log(string.Format("_OnVerifyFeedback Result:{0}, ProductID:{1}, Number:{2}, GoldCoin:{3}",msg.m_Result.ToString(),msg.m_ProductID,msg.m_Number,msg.m_GoldCoins));

        // On success GoldCoin takes the server's total rather than being incremented, while the
        // bought-stone total grows by m_Number. Both updates and the analytics are skipped when
        // m_Number is not positive, but the message still shows.
        if (msg.m_Result == Game.VerifyFeedbackMsg.Result.Success)
        {
            m_UIPageManager.CloseWaitingBox();
            string message = CommonData.Instance.uiContentTable.Data[1327].m_Content;
            CDaemon<CUIManager>.Instance.UIMessage(transform, message.Replace("%value", msg.m_Number.ToString()), gameObject, "OnPurchaseConfirm", true);

            if (msg.m_Number > 0)
            {
                Game.GameApp.Instance.SelfData.BuyStoneTotalAmount += msg.m_Number;
                Game.GameApp.Instance.SelfData.GoldCoin = msg.m_GoldCoins;
                // 充值的话，需要统计Session的充值，
                for (int i = 0; i < m_StoneSlotList.Count; i++)
                {
                    if (m_StoneSlotList[i].ProductID == msg.m_ProductID)
                    {
                        // iPhone players report under the AppStore source. Other platforms map the
                        // channel name to a source and fall back to Source9 for unlisted names.
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            UMGameAnalyticsFunction.Pay(m_StoneSlotList[i].Price, UMGameAnalyticsFunction.PaySource.AppStore, msg.m_Number);
                            UMGameAnalyticsFunction.EventLog("Pay_IOS_" + msg.m_ProductID);
                        }
                        else
                        {
                            UMGameAnalyticsFunction.PaySource source = UMGameAnalyticsFunction.PaySource.Source9;
                            if (CDaemon<UnityMediator>.Instance.ChannelName == "BAIDU")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source10;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "QIHOO360")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source11;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "XIAOMI")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source12;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "UC")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source13;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "DOWNJOY")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source14;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "OPPO")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source15;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "WANDOUJIA")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source16;
                            }
                            else if (CDaemon<UnityMediator>.Instance.ChannelName == "OURPALM")
                            {
                                source = UMGameAnalyticsFunction.PaySource.Source17;
                            }
                            UMGameAnalyticsFunction.Pay(m_StoneSlotList[i].Price, source, msg.m_Number);
                            UMGameAnalyticsFunction.EventLog("Pay_Android_" + msg.m_ProductID);
                        }
                        break;
                    }
                }
            }

            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrder");
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect");
        }
        else if (msg.m_Result == Game.VerifyFeedbackMsg.Result.Failed)
        {
            // 验证失败
            m_UIPageManager.CloseWaitingBox();
            string message = CommonData.Instance.uiContentTable.Data[9005].m_Content;
            CDaemon<CUIManager>.Instance.UIMessage(transform, message, gameObject, "OnPurchaseProcessFail", true);
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrder");
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect");
        }
        else if (msg.m_Result == Game.VerifyFeedbackMsg.Result.Already)
        {
            // 已经购买
            m_UIPageManager.CloseWaitingBox();
            string message = CommonData.Instance.uiContentTable.Data[9005].m_Content;
            CDaemon<CUIManager>.Instance.UIMessage(transform, message, gameObject, "OnPurchaseProcessFail", true);
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrder");
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect");
        }
        else if (msg.m_Result == Game.VerifyFeedbackMsg.Result.Wait)
        {
            // A missing counter reads as 0, so a Wait without a stored budget fails at once. The
            // waiting box stays open during retries.
            if (PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", 0) > 0) 
            {
                // Invoke looks the method up by name, so renaming ReconnetVerifyFeedback breaks
                // the retries.
                Invoke("ReconnetVerifyFeedback", 2);
            }
            else 
            {
                m_UIPageManager.CloseWaitingBox();
                string message = CommonData.Instance.uiContentTable.Data[9005].m_Content;
                CDaemon<CUIManager>.Instance.UIMessage(transform, message, gameObject, "OnPurchaseProcessFail", true);
                PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrder");
                PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect");
            }
        }
        else if (msg.m_Result == Game.VerifyFeedbackMsg.Result.UnknowFault)
        {
            m_UIPageManager.CloseWaitingBox();
            string message = CommonData.Instance.uiContentTable.Data[9005].m_Content;
            CDaemon<CUIManager>.Instance.UIMessage(transform, message, gameObject, "OnPurchaseProcessFail", true);
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrder");
            PlayerPrefs.DeleteKey(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect");
        }
    }

    /// <summary>
    /// Rebuilds the saved order from PlayerPrefs, converting each JSON value to a string with null
    /// becoming empty. It resends the order to the feedback verify call and decrements the stored
    /// counter by one.
    /// </summary>
    public void ReconnetVerifyFeedback()
    {
        string tempMsg = PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "TempOrder", string.Empty);
        Dictionary<string, object> dictObj = Json.Deserialize(tempMsg) as Dictionary<string, object>;
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> data in dictObj)
        {
            dict.Add(data.Key, data.Value == null ? string.Empty : data.Value.ToString());
        }

        Game.GameApp.Instance.MsgHandler.Listener.OnVerifyFeedback = _OnVerifyFeedback;
        Game.GameApp.Instance.MsgHandler.VerifyFeedback(dict);
        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "TempOrderConnect", 0) - 1);

        UnityEngine.Debug.Log(string.Format("ReconnetVerifyFeedback : {0}", tempMsg));
    }

    /// <summary>
    /// Runs when a slot's buy button is pressed. It binds OnPurchaseEnd as the purchase callback
    /// and records the amount to credit as the pack count plus the matching slot's bonus, so 60
    /// plus 6 gives 66. It disables every buy button until OnPurchaseEnd, then starts a fake
    /// purchase in standalone mode or the real purchase otherwise.
    /// </summary>
    void OnBuyStone(string productID, float price, int productNum)
    {
        AppStoreManager.Instance.PurchaseCallback = OnPurchaseEnd;
        AppStoreManager.Instance.SetPaymentMethod(this.paymentKind);
        m_LastBuyStoneAmount = productNum;

        for (int i = 0; i < m_StoneSlotList.Count; i++)
        {
            m_StoneSlotList[i].EnableBuyButtonInput(false);
            if (m_StoneSlotList[i].ProductID == productID)
            {
                m_LastBuyStoneAmount += m_StoneSlotList[i].PlusAmount;
            }
        }

        if (Game.GameApp.Instance.Mode == "Standalone")
        {
            AndroidStoreManger.Instance.FakingPurchase(productID);
        }
        else
        {
            AppStoreManager.Instance.PurchaseItem(productID);
        }
    }

    /// <summary>
    /// Reconnect handler for standalone mode: rebinds the purchase callback and payment method and
    /// shows the waiting box, but sends no request itself.
    /// </summary>
    void OnFailPaymentMethodMsg()
    {
        AppStoreManager.Instance.PurchaseCallback = OnPurchaseEnd;
        AppStoreManager.Instance.SetPaymentMethod(this.paymentKind);
        m_UIPageManager.ShowWaitingBox();
    }
}
