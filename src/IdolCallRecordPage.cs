/*
 * Lists today's idol calls, stored as JSON in PlayerPrefs under the account's "CallRecord" key,
 * and lets the player call back an unanswered idol. IdolCallRecordPage builds the panel in
 * SetupUI, fills a grid of rows in SetCallLog, and receives row clicks through
 * IdolCallRecordPagePanel's delegates. A recall first opens a confirmation dialog whose reply
 * reaches RecallByTimesLeft or RecallByDiamond by method name, and the diamond path then waits for
 * a purchase reply in ReCallCallBack. Each successful path starts the call through
 * IdolCallManager, marks the row via ModifyCallRecord, and hooks OnCallFinish so the list is
 * rebuilt after the call. _RecallIdolID and _RecallObject carry the clicked row across these
 * asynchronous steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
using MiniJSON;

public class IdolCallRecordPage : UIPageManager.UIPage
{
    #region Properties and Variables
    private GameObject panel = null;
    private GameObject Contents = null;
    private MainPage main = null;
    private UIPageManager manager;
    private IdolCallRecordPagePanel CIdolCallRecordPagePanel;
    /// <summary>
    /// Idol ID parsed from the clicked row's name in OnRecallBtnClick and read later by the dialog
    /// and purchase callbacks.
    /// </summary>
    private int _RecallIdolID;
    /// <summary>
    /// The clicked row; ModifyCallRecord reads its hidden call time and changes its icon and
    /// button, so it must still exist when the callback arrives.
    /// </summary>
    private GameObject _RecallObject;
    #endregion
    #region Methods
    #region From UIPage
    public IdolCallRecordPage() { }
    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get
        {
            return panel.transform.GetComponent<UIPanel>();
        }
    }

    public override string Name
    {
        get
        {
            return "IdolCallRecordPage";
        }
    }

    /// <summary>
    /// Reactivates an existing panel; otherwise builds a new one under the previous page's panel.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            panel.SetActive(true);
        }
        else
        {
            SetupUI(p.PagePanel.gameObject);
        }
    }

    public override void Hide()
    {
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    void CleanUp()
    {
        panel = null;
    }
    #endregion

    /// <summary>
    /// Setup the UI.
    /// </summary>
    private void SetupUI(GameObject parent)
    {
        // The menu bars stay disabled while this page is open.
        manager.mainPage.EnableAllMenuBar(false);
        GameObject GoPanel = Resources.Load("UI/Prefabs/IdolCallRecordPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, GoPanel);
        panel.transform.localPosition = new Vector3(0, 0, -50);
        CIdolCallRecordPagePanel = panel.GetComponent<IdolCallRecordPagePanel>();
        CIdolCallRecordPagePanel.OnBackBtnClick = OnBackBtnClick;
        CIdolCallRecordPagePanel.OnRecallBtnClick = OnRecallBtnClick;
        // Registers OnBackBtnClick by name on this object as the manager's back handler.
        manager.SetBackFunction(gameObject, "OnBackBtnClick");

        this.SetCallLog();
    }

    /// <summary>
    /// Call back page.
    /// </summary>
    private void OnBackBtnClick()
    {
        manager.PopPage();
    }

    /// <summary>
    /// Recall the idol.
    /// </summary>
    /// <param name="goLogObj">Go log object.</param>
    private void OnRecallBtnClick(GameObject goLogObj)
    {
        // Works because SetCallLog names each row after its idol ID and RecallBtnClick passes the
        // row, not the button.
        _RecallIdolID = System.Convert.ToInt32(goLogObj.name);
        _RecallObject = goLogObj;
        // The two dialogs differ in text and in the method that gets the reply:
        // "RecallByTimesLeft" while free calls remain, otherwise "RecallByDiamond".
        if (CDaemon<IdolCallManager>.Instance.HasCallTimesLeft())
        {
            CDaemon<CUIManager>.Instance.UIDialog(null, CommonData.Instance.uiContentTable.FindString(7020), gameObject, "RecallByTimesLeft");
        }
        else
        {
            CDaemon<CUIManager>.Instance.UIDialog(null, CommonData.Instance.uiContentTable.FindString(7021), gameObject, "RecallByDiamond");
        }
    }

    /// <summary>
    /// Only a reply whose m_id is 1 proceeds; any other value does nothing.
    /// </summary>
    private void RecallByTimesLeft(ResultPacket packet)
    {
        if (packet.m_id == 1)
        {
            // If FireIdolCall returns null no finish hook is set, but the record is still marked
            // and the call state reset.
            var idolCallPage = CDaemon<IdolCallManager>.Instance.FireIdolCall(_RecallIdolID);
            if (idolCallPage != null)
            {
                idolCallPage.OnCallFinish = OnCallFinish;
            }          
            ModifyCallRecord();

            CDaemon<IdolCallManager>.Instance.ResetIdolCall();
        }
    }

    void OnCallFinish()
    {
        Debug.Log("RefreshCallLog");
        // Refreshes only while this page is on top, since the grid belongs to it.
        if (manager.GetTopPage().Name == "IdolCallRecordPage")
        {
            SetCallLog();
        }
    }

    private void RecallByDiamond(ResultPacket packet)
    {
        if (packet.m_id == 1)
        {
            // Gold is checked against the "CallBack" game setting before any purchase request;
            // when short, the gold prompt appears 0.1 seconds later via Invoke.
            if (GameApp.Instance.SelfData.GoldCoin >= (int)CommonData.Instance.GameSettings.Get("CallBack").n)
            {
                manager.ShowWaitingBox();
                // The purchase listener is replaced before the request is sent, so the reply is
                // routed here.
                GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = ReCallCallBack;
                Dictionary<string, string> param = new Dictionary<string, string>();
                GameApp.Instance.MsgHandler.PurchaseProduct(ProductType.IdolCallBack, Json.Serialize(param));
            }
            else
            {
                Invoke("ShowGoldNotEnough", 0.1f);
            }
        }
    }

    /// <summary>
    /// ReCalls the callback.
    /// </summary>
    /// <param name="Msg">Message.</param>
    private void ReCallCallBack(WebMsg Msg)
    {
        manager.CloseWaitingBox();
        PurchaseProductMsg rMsg = (PurchaseProductMsg)Msg;

        // A Duplicated result is treated like Success and also starts the call.
        if (rMsg.m_Result == PurchaseProductResult.Success || rMsg.m_Result == PurchaseProductResult.Duplicated)
        {
            var idolCallPage = CDaemon<IdolCallManager>.Instance.FireIdolCallByDiamond(_RecallIdolID);
            if (idolCallPage != null)
            {
                idolCallPage.OnCallFinish = OnCallFinish;
            }       
            ModifyCallRecord();
        }
        else
        {
            Invoke("RecallByDiamondFaild", 0.1f);
        } 
    }

    private void RecallByDiamondFaild()
    {
        CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(9005), gameObject, string.Empty, true);
    }

    private void ModifyCallRecord()
    {
        // The hidden label holds CallTime.ToString() written by SetCallLog; parsing it back gives
        // the key for the stored record, and status 2 marks it as called back.
        DateTime ns = System.Convert.ToDateTime(_RecallObject.transform.FindChild("6HideingCallTimeInfo").GetComponent<UILabel>().text);
        CDaemon<IdolCallManager>.Instance.ModifyCallLogToCallRecord(ns, 2);
        _RecallObject.transform.FindChild("0Icon").GetComponent<UISprite>().spriteName = "F4_p200_c";
        _RecallObject.transform.FindChild("4RecallButton").gameObject.SetActive(false);
    }

    private void ShowGoldNotEnough()
    {
        manager.ShowGoldNotEnough();
    }

    void ClearRecordList()
    {
        // Children are collected first and destroyed afterwards so destroying does not shift the
        // indices being walked.
        List<GameObject> lstDelMail = new List<GameObject>();
        for (int i = 0; i < CIdolCallRecordPagePanel.Grid.transform.childCount; ++i)
        {
            lstDelMail.Add(CIdolCallRecordPagePanel.Grid.transform.GetChild(i).gameObject);
        }
        foreach (GameObject it in lstDelMail)
        {
            GameObject.DestroyImmediate(it);
        }
    }

    public void SetCallLog()
    {
        ClearRecordList();
        string Records = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "CallRecord"); 
        // A missing or non-list value leaves the method with the grid already cleared and storage
        // untouched.
        List<object> msgLog = Json.Deserialize(Records) as List<object>;
        if (msgLog == null)
        {
            return;
        }
        List<object> DeleteLog = new List<object>();
        // Ascending by call time, so the oldest call of the day is at the top of the grid.
        msgLog.Sort((object x, object y) =>
        {
            var xc = x as Dictionary<string, object>;
            var yc = y as Dictionary<string, object>;
            return System.Convert.ToDateTime(Json.Deserialize(xc["CallTime"].ToString())).CompareTo(System.Convert.ToDateTime(Json.Deserialize(yc["CallTime"].ToString())));
        });
        foreach (object obj in msgLog)
        {
            var dict = obj as Dictionary<string, object>;
            DateTime CallTime = System.Convert.ToDateTime(Json.Deserialize(dict["CallTime"].ToString()));
            // Records from another day of year are hidden and later removed from storage; only
            // DayOfYear is compared, so the same date in another year counts as today.
            if (ServerTime.Now.DateTime.DayOfYear != CallTime.DayOfYear)
            {
                DeleteLog.Add(obj);
                continue;
            }
            int IDolID = System.Convert.ToInt32(Json.Deserialize(dict["IdolID"].ToString()));
            // CatchCall 0 shows the recall button with the "_b" icon, 1 the plain icon, and any
            // other value, such as the 2 written by ModifyCallRecord, the "_c" icon.
            int catchcall = System.Convert.ToInt32(Json.Deserialize(dict["CatchCall"].ToString()));

            var GoBtn = Resources.Load("UI/Prefabs/CallRecordItem") as GameObject;
            var btn = NGUITools.AddChild(CIdolCallRecordPagePanel.Grid.gameObject, GoBtn);
            btn.transform.localPosition = new Vector3(0, 0, 0);
            btn.name = IDolID.ToString();
            CallRecordItem CCallRecordItem = btn.GetComponent<CallRecordItem>();
            CCallRecordItem.IdolName.text = CommonData.Instance.boysDataTable.Get_Name(IDolID);
            CCallRecordItem.GetCallDate.text = CallTime.Year.ToString() + "/" + CallTime.Month.ToString() + "/" + CallTime.Day.ToString();
            CCallRecordItem.GetCallTime.text = CallTime.Hour.ToString().PadLeft(2, '0') + ":" + CallTime.Minute.ToString().PadLeft(2, '0');
            CCallRecordItem.Button.SetActive(catchcall == 0 ? true : false);
            // Button messages go to the panel, where IdolCallRecordPagePanel.RecallBtnClick
            // receives them.
            CCallRecordItem.Button.GetComponent<UIButtonMessage>().target = panel;
            if(catchcall == 1)
            {
                CCallRecordItem.Icon.GetComponent<UISprite>().spriteName = "F4_p200";
            }
            else if (catchcall == 0)
            {
                CCallRecordItem.Icon.GetComponent<UISprite>().spriteName = "F4_p200_b";
            }
            else
            {
                CCallRecordItem.Icon.GetComponent<UISprite>().spriteName = "F4_p200_c";
            }
            // Hidden copy of the full call time that ModifyCallRecord parses to find this record.
            CCallRecordItem.HideingCallTimeInfo.text = CallTime.ToString();
        }
        CIdolCallRecordPagePanel.Grid.Reposition();
        foreach(object obj in DeleteLog)
        {
            msgLog.Remove(obj);
        }
        // Rewrites storage without the old-day records; the Remove calls run after the loop
        // because removing while iterating msgLog would throw.
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "CallRecord", Json.Serialize(msgLog));
    }
    #endregion
}

/// <summary>
/// Forwards the prefab's button clicks to the delegates set by IdolCallRecordPage; the return sound
/// plays even when no delegate is set.
/// </summary>
public class IdolCallRecordPagePanel : MonoBehaviour
{
    public delegate void backBtnClick();
    public delegate void recallBtnClick(GameObject goLogObj);

    public UIGrid Grid;

    public backBtnClick OnBackBtnClick;
    public recallBtnClick OnRecallBtnClick;

    public void BackBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        if (OnBackBtnClick != null)
        {
            OnBackBtnClick();
        }
    }

    public void RecallBtnClick(GameObject btn)
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        if (OnRecallBtnClick != null)
        {
            // The button's parent is the row object named by idol ID.
            OnRecallBtnClick(btn.transform.parent.gameObject);
        }
    }
}
