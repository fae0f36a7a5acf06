/*
 * Builds and drives an NGUI store page for buying stones. Start asks AppStoreManager to download
 * products and fills the player labels. Update polls until the product list arrives, then builds
 * one BankReceiveStoneSlot per product sorted by price. Each frame it also clamps the list drag
 * and updates the scroll bar. A slot's buy click goes to OnBuyStone, which starts a purchase.
 * OnPurchaseEnd sends the result for server verification, and _OnIAPVerify credits the stones and
 * refreshes level, progress bar and marquee text through _SyncPlayerInfo.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using AppStore;

public class BankReceiveStonePagePanel : MonoBehaviour 
{
    #region class member
    /// <summary>
    /// One marquee entry: a line of text from the level's content string, plus its scroll state.
    /// </summary>
    private class MarqueeInfo
    {
        /// <summary>
        /// Line count taken from the label's relativeSize.y when the entry is shown; OnMarqueeEnd
        /// compares m_CurLineIndex against it.
        /// </summary>
        public int m_LineAmount;
        /// <summary>
        /// Line the tween has scrolled to; each step moves the label up by 30 units.
        /// </summary>
        public int m_CurLineIndex;
        public string m_Content = string.Empty;
    }
    #endregion

    public delegate void OnBackButttonClick();
    public OnBackButttonClick m_OnBackButttonClick;
    public GameObject m_Content;
    public UILabel m_PlayerStoneAmountLabel; 
    public UILabel m_PlayerMoneyAmountLabel;
    public UIDragObject m_StoneListDragObject;
    /// <summary>
    /// Drag bounds on the list's local y, set by _CalStoneDragBound to 0 and (total slot height -
    /// 600), and enforced by _LimitStoneList.
    /// </summary>
    public float m_MinStoneListDragOffset;
    public float m_MaxStoneListDragOffset;
    public GameObject m_StoneSlotBase;
    public UIScrollBar m_StoneListScrollBar;
    /// <summary>
    /// Ascending stone thresholds; the player's level is the count of thresholds their
    /// BuyStoneTotalAmount has reached.
    /// </summary>
    public List<int> m_PlayerLevelValueList = new List<int>();
    public UILabel m_MarqueeLabel;
    public UISprite m_ProgressBarSprite;
    public UILabel m_ProgressBarLabel;
    public GameObject m_BankReceiveStoneSlotPrefab;
    public UILabel m_PlayerNextLevelLabel0;
    public UILabel m_PlayerNextLevelLabel1;
    public UILabel m_PlayerNextLevelLabel2;
    public UISprite m_PlayerNextLevelSprite;
    /// <summary>
    /// Indexed by level - 1 to choose the level badge sprite.
    /// </summary>
    public List<string> m_PlayerNextLevelSpriteNameList = new List<string>();

    private int m_CurMarqueeIndex;
    private List<BankReceiveStoneSlot> m_StoneSlotList = new List<BankReceiveStoneSlot>();
    private List<MarqueeInfo> m_MargueeList = new List<MarqueeInfo>();
    /// <summary>
    /// Stone count of the purchase in progress, kept so _OnIAPVerify can credit it after the
    /// asynchronous verify reply.
    /// </summary>
    private int m_LastBuyStoneAmount;
    /// <summary>
    /// Set once the product list has been turned into slots, so Update builds the list only once.
    /// </summary>
    private bool m_IsGotStoneItemList;

    #region private function
    /// <summary>
    /// 限制石头列表的拖动
    /// </summary>
    private void _LimitStoneList()
    {
        // Runs only while dragging is enabled; pulls the drag target back inside the bounds that
        // _CalStoneDragBound computed.
        Vector3 objPos = m_StoneListDragObject.target.transform.localPosition;
        if (objPos.y < m_MinStoneListDragOffset)
        {
            objPos.y = m_MinStoneListDragOffset;
        }
        if (objPos.y > m_MaxStoneListDragOffset)
        {
            objPos.y = m_MaxStoneListDragOffset;
        }

        m_StoneListDragObject.target.transform.localPosition = objPos;
    }

    /// <summary>
    /// 更新石头列表的滚动条
    /// </summary>
    private void _UpdateStoneListScrollBar()
    {
        // Slots are stacked with no gap, so the list height is the sum of slot heights.
        float totalHeight = 0.0f;
        for (int index = 0; index < m_StoneSlotList.Count; index++)
        {
            totalHeight += m_StoneSlotList[index].GetSlotHeight();
        }        

        // If every slot fits in 600 units there is nothing to scroll, so the bar fills the track.
        if (totalHeight <= 600)
        {
            m_StoneListScrollBar.barSize = 1.0f;
            m_StoneListScrollBar.scrollValue = 1.0f;
        }
        else
        {
            // Bar size is the visible fraction. For example, five slots of 147 give 735, a bar
            // size of about 0.816, and a scroll value of y / 135.
            m_StoneListScrollBar.barSize = 600.0f / totalHeight;
            Vector3 vPos = m_StoneListDragObject.target.transform.localPosition;

            m_StoneListScrollBar.scrollValue = vPos.y / (totalHeight - 600);
        }
    }

    private void _CalStoneDragBound()
    {
        // Must run after the slots exist. With no slots the total is 0 and dragging is turned off.
        float totalHeight = 0.0f;
        for (int index = 0; index < m_StoneSlotList.Count; index++)
        {
            totalHeight += m_StoneSlotList[index].GetSlotHeight();
        }

        if (totalHeight <= 600)
        {
            // Update skips _LimitStoneList while this is disabled, so the bounds are left as they
            // were.
            m_StoneListDragObject.enabled = false;
        }
        else
        {
            m_StoneListDragObject.enabled = true;
            m_MinStoneListDragOffset = 0;
            m_MaxStoneListDragOffset = totalHeight - 600;
        }
    }

    /// <summary>
    /// 重置滚动信息条
    /// </summary>
    /// <param name="startIndex"></param>
    private void _ResetMarquee(int startIndex)
    {
        // With no entries the label is cleared and the tween is given equal ends, so replaying it
        // puts the label back at its start position without moving it.
        if (m_MargueeList.Count == 0)
        {
            m_MarqueeLabel.text = string.Empty;
            TweenPosition tween0 = m_MarqueeLabel.gameObject.GetComponent<TweenPosition>();
            if (tween0 != null)
            {
                tween0.to = tween0.from;               
                tween0.Reset();
                tween0.enabled = true;//位置要重新设置，所以动画是可播放的,不然设定tween位置不会生效，因为tween中to和from童话了。
                tween0.Play(true);
            }
            return;
        }

        // An out-of-range start index leaves the current marquee untouched.
        if (startIndex >= m_MargueeList.Count)
        {
            return;
        }

        m_CurMarqueeIndex = startIndex;
        m_MarqueeLabel.text = m_MargueeList[m_CurMarqueeIndex].m_Content;
        // The text must be assigned first so relativeSize reflects this entry's wrapped height.
        m_MargueeList[m_CurMarqueeIndex].m_LineAmount = (int)m_MarqueeLabel.relativeSize.y;
        m_MargueeList[m_CurMarqueeIndex].m_CurLineIndex = 0;

        // Each line is 30 units tall, so the first scroll moves from 0 to 30 with no delay; later
        // lines are scrolled by OnMarqueeEnd.
        float moveDelta = 30.0f;
        TweenPosition tween = m_MarqueeLabel.gameObject.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.delay = 0.0f;//0秒后开始滚动
            tween.from = Vector3.zero;//开始位置
            tween.to = new Vector3(0.0f, moveDelta, 0.0f);//结束位置
            tween.Reset();
            tween.enabled = true;//位置要重新设置，所以动画是可播放的,不然设定tween位置不会生效，因为tween中to和from童话了。
            tween.Play(true);
        }
    }

    private void _AddStoneSlot(string productID, float price, int productNum)
    {
        // A prefab without a BankReceiveStoneSlot component is left instantiated but not added to
        // the list.
        BankReceiveStoneSlot stoneSlot = ((GameObject)GameObject.Instantiate(
            m_BankReceiveStoneSlotPrefab)).GetComponent<BankReceiveStoneSlot>();

        if (stoneSlot == null)
        {
            return;
        }

        stoneSlot.name = "Slot" + m_StoneSlotList.Count;
        stoneSlot.transform.parent = m_StoneSlotBase.transform;

        // The new slot goes below all existing ones. For example, the third slot is named Slot2
        // and placed at y = -294 when each slot is 147 tall.
        float totalHeight = 0.0f;
        for (int index = 0; index < m_StoneSlotList.Count; index++)
        {
            totalHeight += m_StoneSlotList[index].GetSlotHeight();
        }

        //设置位置，由于它实在一个ScrollView中，所以它的NGui的scrollview会使其成为其子节点
        //所以这个位置是相对于（TabBank）TabBank是一个ScrollView组件
        stoneSlot.transform.localPosition = new Vector3(0, totalHeight * (-1), 0);
        //删除旋转
        stoneSlot.transform.localRotation = new Quaternion(0, 0, 0, 1);
        //缩放实例1
        stoneSlot.transform.localScale = Vector3.one;

        // The slot's buy button calls back into OnBuyStone with the product values given to SetUp.
        // The empty icon name and sale state 0 hide both sale badges.
        stoneSlot.m_OnBuy = OnBuyStone;
        stoneSlot.SetUp(productID, price, productNum, string.Empty, 0);

        m_StoneSlotList.Add(stoneSlot);
    }

    /// <summary>
    /// 根据玩家拥有的石头数量判断其等级
    /// </summary>
    /// <returns></returns>
    private int _CalPlayerLevel(out int nextLevelAmount)
    {
        // Worked case: thresholds [100, 500, 1000] and 600 stones. Level becomes 1 and then 2, the
        // loop stops at 1000, and nextLevelAmount is 400. If all thresholds are reached, the level
        // equals the list count and nextLevelAmount stays 0.
        int totalLevel = 0;
        int nextLevelValue = 0;
        int stoneAmount = Game.GameApp.Instance.SelfData.BuyStoneTotalAmount;
        for (int index = 0; index < m_PlayerLevelValueList.Count; index++)
        {
            if (stoneAmount < m_PlayerLevelValueList[index])
            {
                nextLevelValue = m_PlayerLevelValueList[index] - stoneAmount;
                break;
            }
            else
            {
                totalLevel++;
            }
        }

        nextLevelAmount = nextLevelValue;
        return totalLevel;
    }

    /// <summary>
    /// 同步玩家信息
    /// </summary>
    private void  _SyncPlayerInfo()
    {
        // The stone label shows GoldCoin and the money label shows SilverCoin, the same field
        // _OnIAPVerify increments when crediting stones.
        m_PlayerStoneAmountLabel.text = Game.GameApp.Instance.SelfData.GoldCoin.ToString();
        m_PlayerMoneyAmountLabel.text = Game.GameApp.Instance.SelfData.SilverCoin.ToString();

        int nextLevelAmount = 0;
        int level = _CalPlayerLevel(out nextLevelAmount);


        // Below level 5 the "stones to next level" text is shown. The amount is put in only when
        // the template holds exactly one %value marker; otherwise label 0 keeps its old text.
        if (level < 5)
        {
            m_PlayerNextLevelLabel0.enabled = true;
            m_PlayerNextLevelLabel1.enabled = true;
            m_PlayerNextLevelLabel1.text = CommonData.Instance.uiContentTable.Data[1322].m_Content;
            m_PlayerNextLevelLabel2.enabled = false;

            string[] splitStr = CommonData.Instance.uiContentTable.Data[1310].m_Content.Split(new string[] { "%value" }, StringSplitOptions.None);

            if (splitStr.Length == 2)
            {
                m_PlayerNextLevelLabel0.text = splitStr[0] + nextLevelAmount.ToString() + splitStr[1];
            }
           
            m_PlayerNextLevelLabel1.enabled = true;

            m_PlayerNextLevelSprite.spriteName = m_PlayerNextLevelSpriteNameList[level - 1];

        }
        else
        {
            m_PlayerNextLevelLabel0.enabled = false;
            m_PlayerNextLevelLabel1.enabled = false;
            m_PlayerNextLevelLabel2.enabled = true;
            m_PlayerNextLevelSprite.spriteName = m_PlayerNextLevelSpriteNameList[level - 1];
        }

        #region 滚动条相关
        // Each level from 1 to 5 has its own table entry. Any other level leaves the string empty,
        // and splitting it then yields one empty entry, so the marquee shows a blank line.
        string contentGet = string.Empty;
        switch (level)
        {
            case 1:
                contentGet = CommonData.Instance.uiContentTable.Data[1316].m_Content;
                break;

            case 2:
                contentGet = CommonData.Instance.uiContentTable.Data[1317].m_Content;
                break;

            case 3:
                contentGet = CommonData.Instance.uiContentTable.Data[1318].m_Content;
                break;

            case 4:
                contentGet = CommonData.Instance.uiContentTable.Data[1319].m_Content;
                break;

            case 5:
                contentGet = CommonData.Instance.uiContentTable.Data[1329].m_Content;
                break;

            default:
                break;
        }

        // Rebuilt on each sync, so a purchase that changes the level also replaces the scrolling
        // text and restarts it from the first line.
        m_MargueeList.Clear();
        string[] allMarquee = contentGet.Split(new string[] { "\n" }, StringSplitOptions.None);
        for (int index = 0; index < allMarquee.Length; index++)
        {
            MarqueeInfo info = new MarqueeInfo();
            info.m_Content = allMarquee[index];
            m_MargueeList.Add(info);
        }

        _ResetMarquee(0);
        #endregion

        // Once every threshold is reached, the bar shows the last threshold over itself, i.e.
        // full.
        if (level >= m_PlayerLevelValueList.Count)
        {
            int curValue = m_PlayerLevelValueList[m_PlayerLevelValueList.Count - 1];
            _SetUpProgressBar(curValue, curValue);
        }
        else
        {
            _SetUpProgressBar(
                Game.GameApp.Instance.SelfData.BuyStoneTotalAmount,
                m_PlayerLevelValueList[level]);
        }
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    /// <param name="curValue"></param>
    /// <param name="maxValue"></param>
    private void _SetUpProgressBar(int curValue, int maxValue)
    {
        // The fill is capped at 1 by raising the divisor, but the label keeps the real maximum.
        // For example, 600 of 1000 gives 0.6 and "600/1000", and 1200 of 1000 gives 1.0 and
        // "1200/1000".
        int _maxValue = maxValue;
        if (curValue > _maxValue)
        {
            _maxValue = curValue;
        }
        m_ProgressBarSprite.fillAmount = (float)curValue / (float)_maxValue;
        m_ProgressBarLabel.text = curValue.ToString() + "/" + maxValue.ToString();
    }

    /// <summary>
    /// 初始化商城列表
    /// </summary>
    private void _SetUpStoreList()
    {
        // ProductList is used only as the sign that downloading has finished; the slots themselves
        // come from ServerProductListSet.
        if (AppStoreManager.Instance.ProductList == null)
        {
            UnityEngine.Debug.Log("ERROR:Product list was empty!");
            return;
        }

        List<AppStore.Product> sortedList = new List<AppStore.Product>();

        foreach (KeyValuePair<Game.PaymentKind, List<AppStore.Product>> productPair in AppStoreManager.Instance.ServerProductListSet)
        {
            for (int index = 0; index < productPair.Value.Count; index++)
            {
                sortedList.Add(productPair.Value[index]);
            }
        }


        // Sorted by ascending LocalPrice, so the cheapest product is the topmost slot.
        sortedList.Sort(
            delegate(Product x, Product y) 
            { 
                return x.LocalPrice.CompareTo(y.LocalPrice);
            }
        );

        for (int productPos = 0; productPos < sortedList.Count; productPos++)
        {
            _AddStoneSlot(
                sortedList[productPos].ID,
                sortedList[productPos].LocalPrice,
                sortedList[productPos].Num
                );
        }
    }
    #endregion

    #region UI相应函数
    /// <summary>
    /// 当前滚动消息结束后的相应
    /// </summary>
    private void OnMarqueeEnd()
    {
        // When the current entry has scrolled through all its lines, the next entry is shown,
        // wrapping from the last back to index 0.
        if (m_MargueeList[m_CurMarqueeIndex].m_CurLineIndex >= m_MargueeList[m_CurMarqueeIndex].m_LineAmount)
        {
            m_CurMarqueeIndex++;
            if (m_CurMarqueeIndex >= m_MargueeList.Count)
            {
                m_CurMarqueeIndex = 0;
            }

            _ResetMarquee(m_CurMarqueeIndex);
        }
        else
        {
            m_MargueeList[m_CurMarqueeIndex].m_CurLineIndex++;

            TweenPosition tween = m_MarqueeLabel.gameObject.GetComponent<TweenPosition>();

            if (tween != null)
            {
                tween.delay = 2.0f;//2秒后开始滚动
                // Moves the label one more line up after a 2 second pause. For example, at line
                // index 1 it goes from 30 to 60.
                tween.from = new Vector3(0.0f, 30.0f * (m_MargueeList[m_CurMarqueeIndex].m_CurLineIndex), 0.0f);//开始位置
                tween.to = new Vector3(0.0f, 30.0f * (m_MargueeList[m_CurMarqueeIndex].m_CurLineIndex + 1), 0.0f);//结束位置
                tween.Reset();
                tween.enabled = true;//位置要重新设置，所以动画是可播放的,不然设定tween位置不会生效，因为tween中to和from童话了。
                tween.Play(true);
            }
        }
    }

    /// <summary>
    /// 按下返回按钮
    /// </summary>
    private void OnBackButtonClick()
    {
       // The owner assigns the delegate; with none assigned the click does nothing.
       if (m_OnBackButttonClick != null)
       {
           m_OnBackButttonClick();
       }
    }
    #endregion


    #region buy stone function

    /// <summary>
    /// 按下购买按钮
    /// </summary>
    private void OnBuyStone(string productID, float price, int productNum) 
    {
        // The callback is set before the purchase starts so the store result reaches this panel.
        AppStoreManager.Instance.PurchaseCallback = OnPurchaseEnd;
        m_LastBuyStoneAmount = productNum;

        //如果是standalone模式
        if (Game.GameApp.Instance.Mode == "Standalone")
        {
            // In Standalone mode the purchase goes through AndroidStoreManger.FakingPurchase
            // instead of AppStoreManager.
            AndroidStoreManger.Instance.FakingPurchase(productID);
        }
        else
        {
            AppStoreManager.Instance.PurchaseItem(productID);
        }
    }

    /// <summary>
    /// 交易结束相应函数
    /// </summary>
    /// <param name="mapParam"></param>
    private void  OnPurchaseEnd(Dictionary<string, string> mapParam, string error)
    {
        if (Game.GameApp.Instance.Mode == "Standalone")
        {
            // The verify listener is registered before VerifyIAP is sent, so the reply is routed
            // to _OnIAPVerify.
            Game.GameApp.Instance.MsgHandler.Listener.OnIAPVerify = new MsgListener.Callback(_OnIAPVerify);

            // In Standalone mode the error argument is stored in the map under "productID",
            // together with a "store" entry.
            mapParam.Add("store", "standalone");
            mapParam.Add("productID", error);
            Game.GameApp.Instance.MsgHandler.VerifyIAP(mapParam);
        }
        else if (error.Length == 0)
        {
            Game.GameApp.Instance.MsgHandler.Listener.OnIAPVerify = new MsgListener.Callback(_OnIAPVerify);
            Game.GameApp.Instance.MsgHandler.VerifyIAP(mapParam);            
        }
        else
        {
            // Any non-empty error shows a message and skips verification, so no stones are
            // credited.
            CDaemon<CUIManager>.Instance.UIMessage(transform,
                CommonData.Instance.uiContentTable.Data[28].m_Content,
                this.gameObject, "OnPurchaseConfirm", true);   
        }
    }

    private void _OnIAPVerify(WebMsg msg)
    {
        Game.VerifyIAPMsg reply = msg as Game.VerifyIAPMsg;

        // Stones are credited only after the server returns EC_OK, using the amount saved in
        // OnBuyStone.
        if (reply.ErrorCode == Game.EGameError.EC_OK)
        {
            string tempStr = CommonData.Instance.uiContentTable.Data[1327].m_Content;
            CDaemon<CUIManager>.Instance.UIMessage(transform,
                tempStr.Replace("%value", m_LastBuyStoneAmount.ToString()), 
                this.gameObject, "OnPurchaseConfirm", true);

            // Both totals must be updated before _SyncPlayerInfo so that the level, progress bar
            // and labels reflect the purchase.
            Game.GameApp.Instance.SelfData.BuyStoneTotalAmount += m_LastBuyStoneAmount;
            Game.GameApp.Instance.SelfData.GoldCoin += m_LastBuyStoneAmount;
            _SyncPlayerInfo();
        }
        else
        {
            CDaemon<CUIManager>.Instance.UIDialog(transform,
                CommonData.Instance.uiContentTable.Data[1326].m_Content,
                this.gameObject, "OnPurchaseConfirm");                    
        }
    }

    /// <summary>
    /// Named by string as the receiver for the message and dialog buttons; it has no work of its
    /// own.
    /// </summary>
    private void OnPurchaseConfirm()
    {
    }
    #endregion

    private void Start()
    {
        // The download is asynchronous. Update watches ProductList and builds the slots when it
        // becomes non-null.
        AppStoreManager.Instance.DownloadProducts();
        _SyncPlayerInfo();
    }

    private void Update()
    {
        if (m_StoneListDragObject.enabled)
        {
            _LimitStoneList();
        }
       
        _UpdateStoneListScrollBar();

        if (!m_IsGotStoneItemList)
        {
            if (AppStoreManager.Instance.ProductList != null)
            {
                m_IsGotStoneItemList = true;
                // The slots must exist before _CalStoneDragBound sums their heights.
                _SetUpStoreList();
                _CalStoneDragBound();
            }            
        }
    }
}
