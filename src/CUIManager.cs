/*
 * Builds and shows the game's modal UI pieces: message boxes, heart and purchase dialogs, checkbox
 * warnings, connection and reconnect overlays, and waiting indicators. Most public overloads fill
 * defaults and funnel into private _UIMessage-style helpers, which open a prefab through CUITool,
 * find its CUIMessageBox component and call Init. Callers then get the box back with a receiver
 * object and callback name attached, or null if the prefab or component was missing. Warnings
 * tagged with a remember ID are recorded in RememberIDList and a JSON copy in PlayerPrefs, so
 * Start and OnDestroy can delete those keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Singleton-style manager; besides opening windows it keeps three pieces of shared state: the
/// pending OK handler, the pending reconnect close handler and the list of remember IDs used this
/// run.
/// </summary>
public class CUIManager : CDaemon<CUIManager>
{
    CUIMessageBox messageBox;

    CUIMessageBox.OKEventHandler m_okHander;
    /// <summary>
    /// Each handler field holds one pending callback at a time; a second call before the dialog
    /// closes replaces the first handler, and each is cleared once it has been invoked.
    /// </summary>
    CUIMessageBox.CloseEventHandler m_reconnectCloseEventHander;

    public bool m_bStateButton = true;

    /// <summary>
    /// IDs passed to UIWarning during this run, without duplicates; mirrored into the
    /// "RememberIDList" PlayerPrefs string so their keys can be deleted at the next Start.
    /// </summary>
    List<string> RememberIDList = new List<string>();

    /// <summary>
    /// Returns the transform of the first UIAnchor found whose side is Center, or null when none
    /// exists; with several centre anchors, which one wins depends on the order FindObjectsOfType
    /// returns them.
    /// </summary>
    public Transform GetDialogParent()
    {
        foreach (UIAnchor anchor in GameObject.FindObjectsOfType(typeof(UIAnchor)))
        {
            if (anchor.side == UIAnchor.Side.Center)
            {
                return anchor.transform;
            }
        }
        return null;
    }

    void Start()
    {
        // Reads the ID list saved by UIWarning; a missing or malformed string deserializes to
        // something other than a list and the cleanup loop is skipped.
        List<object> deserializedRememberID = Json.Deserialize(PlayerPrefs.GetString("RememberIDList")) as List<object>;

        if(deserializedRememberID != null)
        {
            // Deletes every stored remember flag, so a "don't show again" choice lasts only until
            // the manager starts again.
            foreach(string key in deserializedRememberID)
            {
                PlayerPrefs.DeleteKey(key);
            }
        }

        // The list key is removed separately because OnDestroy deletes only the individual ID
        // keys.
        PlayerPrefs.DeleteKey("RememberIDList");
    }

    //text :示す文章
    //goEventReceiver :コールバック関量を持っていオブジェクト
    //callWhenResult :OKボタンまたはCancelボタンを押して、メッセージボックスを消去する時に呼び出さす関数
    public CUIMessageBox UIDialog(Transform parent, string text, GameObject goEventReceiver, string callWhenResult, bool PivotCenter)
    {
        return UIDialog(parent, text, string.Empty, string.Empty, null, goEventReceiver, callWhenResult, PivotCenter);
    }
    
    public CUIMessageBox UIDialog(Transform parent, string text, GameObject goEventReceiver, string callWhenResult)
    {
        return UIDialog(parent, text, string.Empty, string.Empty, null, goEventReceiver, callWhenResult, false);
    }

    public CUIMessageBox UIDialog(Transform parent, string text, object objData, GameObject goEventReceiver, string callWhenResult, bool PivotCenter)
    {
        return UIDialog(parent, text, string.Empty, string.Empty, objData, goEventReceiver, callWhenResult, PivotCenter);
    }

    public CUIMessageBox UIDialog(Transform parent, string text, object objData, GameObject goEventReceiver, string callWhenResult)
    {
        return UIDialog(parent, text, string.Empty, string.Empty, objData, goEventReceiver, callWhenResult, false);
    }

    //text :示す文章
    //sOK :OKボタンに示す文章
    //sCancel :Cancelボタンに示す文章
    //goEventReceiver :コールバック関量を持っていオブジェクト
    //callWhenResult :OKボタンまたはCancelボタンを押して、メッセージボックスを消去する時に呼び出さす関数
    public CUIMessageBox UIDialog(Transform parent, string text, string sOK, string sCancel, GameObject goEventReceiver, string callWhenResult)
    {
        return UIDialog(parent, text, sOK, sCancel, null, goEventReceiver, callWhenResult, false);
    }

    public CUIMessageBox UIDialog(Transform parent, string text, string sOK, string sCancel, GameObject goEventReceiver, string callWhenResult, bool PivotCenter)
    {
        return UIDialog(parent, text, sOK, sCancel, null, goEventReceiver, callWhenResult, PivotCenter);
    }

    public CUIMessageBox UIDialog(Transform parent, string text, string sOK, string sCancel, GameObject goEventReceiver, string callWhenResult, bool PivotCenter, bool forQuitGame)
    {
        return UIDialog(parent, text, sOK, sCancel, null, goEventReceiver, callWhenResult, PivotCenter, forQuitGame);
    }

    /// <summary>
    /// Main two-button entry point that the shorter UIDialog overloads reach; null parent, empty
    /// texts and null objData are passed through to the helper unchanged.
    /// </summary>
    public CUIMessageBox UIDialog(Transform parent, string text, string sOK, string sCancel, object objData, GameObject goEventReceiver, string callWhenResult, bool PivotCenter)
    {
        int iKind = 0;
        iKind = 3;
        // Kind 3 is the value every two-text dialog in this class passes; the single-OK message
        // boxes below use kind 1.
        CUIMessageBox messageBox = _UIMessage(parent, text, sOK, sCancel, iKind, objData, PivotCenter);

        if (messageBox != null)
        {
            // The receiver and method name are stored on the box itself, so whatever the box does
            // with the result reaches goEventReceiver, not this manager.
            messageBox.ResultEventReceiver = goEventReceiver;
            messageBox.CallWhenResult = callWhenResult;
        }
        // A dialog whose result callback is named "CloseGame" is moved with its children onto the
        // GUI3 layer after creation.
        if (callWhenResult == "CloseGame" && messageBox != null)
        {
            NGUITools.SetLayer(messageBox.gameObject, LayerMask.NameToLayer("GUI3"));
        }
        return messageBox;
    }

    /// <summary>
    /// CameraSceneでのゲーム最終画面でメッセージボックス使用した
    /// </summary>
    public CUIMessageBox UIDialog(Transform parent, string text, string sOK, string sCancel, object objData, GameObject goEventReceiver, string callWhenResult, bool PivotCenter, bool forQuitGame)
    {
        // Same as the overload above, but forQuitGame is passed on to OpenWindow and no layer
        // change is made.
        CUIMessageBox messageBox = _UIMessage(parent, text, sOK, sCancel, 3, objData, PivotCenter, forQuitGame);

        if (messageBox != null)
        {
            messageBox.ResultEventReceiver = goEventReceiver;
            messageBox.CallWhenResult = callWhenResult;
        }

        return messageBox;
    }


    public CUIMessageBox UIHeartDialog(Transform parent, string idolName, int level, int nowExp, int maxExp, GameObject goEventReceiver, string callWhenResult)
    {
        // Two-button heart dialog: OK and Cancel labels come from uiContentTable entries 1107 and
        // 48.
        CUIMessageBox messageBox = _UIHeartMessage(parent, 3, idolName, level, nowExp, maxExp,
                                                   CommonData.Instance.uiContentTable.FindString( 1107 ),
                                                   CommonData.Instance.uiContentTable.FindString( 48 ) );

        if (messageBox != null)
        {
            messageBox.ResultEventReceiver = goEventReceiver;
            messageBox.CallWhenResult = callWhenResult;
        }
        return messageBox;
    }
    public CUIMessageBox UIHeartMessage(Transform parent, string idolName, int level, int nowExp, int maxExp, GameObject goEventReceiver, string callWhenResult)
    {
        // Kind 1 variant with only an OK label, taken from offlineContentTable entry 25, and an
        // empty Cancel text.
        CUIMessageBox messageBox = _UIHeartMessage(parent, 1, idolName, level, nowExp, maxExp,
                                                   CommonData.Instance.offlineContentTable.FindString( 25 ),
                                                   string.Empty );

        if (messageBox != null)
        {
            messageBox.ResultEventReceiver = goEventReceiver;
            messageBox.CallWhenResult = callWhenResult;
        }
        return messageBox;
    }
    public CUIMessageBoxWithCheckBox UIWarning(Transform parent, string title, string text, string tip)
    {
        return UIWarning(parent, title, text, tip, string.Empty, null, string.Empty);
    }

    public CUIMessageBoxWithCheckBox UIWarning(Transform parent, string title, string text, string tip, string rememberID)
    {
        return UIWarning(parent, title, text, tip, rememberID, null, string.Empty);
    }

    public CUIMessageBoxWithCheckBox UIWarning(Transform parent, string title, string text, string tip, GameObject goEventReceiver, string callWhenClose)
    {
        return UIWarning(parent, title, text, tip, string.Empty, goEventReceiver, callWhenClose);
    }


    public CUIMessageBoxWithCheckBox UIWarning(Transform parent, string title, string text, string tip, string rememberID, GameObject goEventReceiver, string callWhenClose)
    {
        // An empty rememberID skips the remember logic entirely and the warning always opens.
        if(rememberID != string.Empty)
        {
            if(!RememberIDList.Contains(rememberID))
            {
                // The ID is recorded before the suppression check, so its key is still cleaned up
                // at the next Start or OnDestroy even when this call shows nothing.
                RememberIDList.Add(rememberID);
                PlayerPrefs.SetString("RememberIDList", Json.Serialize(RememberIDList));
            }

            // A nonzero int stored under the ID suppresses the warning and the method returns
            // null, so callers must accept a null result.
            if(PlayerPrefs.GetInt(rememberID, 0) != 0)
            {
                return null;
            }
        }

        GameObject parentGO = null;
        if (parent != null)
        {
            parentGO = parent.gameObject;
        }
        CUIMessageBoxWithCheckBox UIMessage = null;
        // Opened as WT_ONTOP rather than as a message-box window type; rememberID is handed to the
        // box's Init together with the texts.
        GameObject go = CUITool.Instance.OpenWindow("UI/Prefabs/UIMessageBoxWithCheckBox", parentGO, CUITool.WindowType.WT_ONTOP, Vector2.zero, Vector3.one);
        if (go != null)
        {
            UIMessage = go.GetComponent<CUIMessageBoxWithCheckBox>();
            if (UIMessage != null)
            {
                UIMessage.Init(title, text, tip, rememberID);
                UIMessage.CloseEventReceiver = goEventReceiver;
                UIMessage.CallWhenClose = callWhenClose;
            }
        }
        return UIMessage;
    }

    public CUIBuyingMessageBox BuyingMessage(Transform parent, string title, string text, string tip, int cost, string ItemName, GameObject goEventReceiver, string callWhenResult)
    {
        // goEventReceiver is also passed as the box's objData, in addition to being set as the
        // result receiver below.
        CUIMessageBox messageBox = _UIBuyingMessage(parent, 3, goEventReceiver);

        if (messageBox != null)
        {
            messageBox.ResultEventReceiver = goEventReceiver;
            messageBox.CallWhenResult = callWhenResult;
        }

        // The purchase fields live on a separate CUIBuyingMessageBox component of the same object;
        // if either component is missing, null is returned even though a window may have opened.
        CUIBuyingMessageBox buyingMessageBox = messageBox != null ? messageBox.GetComponent<CUIBuyingMessageBox>() : null;

        if (buyingMessageBox != null)
        {
            // The cost is shown with int.ToString, so 1200 appears as "1200" with no grouping.
            buyingMessageBox.Cost.text = cost.ToString();
            buyingMessageBox.ItemName.text = ItemName;
            buyingMessageBox.Title.text = title;
            buyingMessageBox.Tips.text = tip;
        }
        return buyingMessageBox;
    }
    public void DownloadingTip()
    {
        GameObject UIRoot = null;
        // Looks the UI root up under two spellings of its name and logs an error and returns if
        // neither exists.
        UIRoot = GameObject.Find("UI Root (2D)");
        if (UIRoot == null)
        {
            UIRoot = GameObject.Find("UI_Root(2D)");
            if(UIRoot == null)
            {
                Debug.LogError("UI Root not found");
                return;
            }
        }
        GameObject prefab = Resources.Load("UI/Prefabs/UIToastBox") as GameObject;
        GameObject Child = NGUITools.AddChild(UIRoot, prefab);
        // Placed at z -500 in front of the root and put on the GUI2 layer; only the root object's
        // layer is changed, not its children's.
        Child.transform.localPosition = new Vector3(0, 0, -500);
        Child.layer = LayerMask.NameToLayer("GUI2");
    }

    public CUIMessageBox UIDialog(Transform parent, string text, string sOK, string sCancel, CUIMessageBox.OKEventHandler okHandler)
    {
        // The handler is kept here because the box can only call back by method name on a
        // GameObject; this manager's own object and CallWhenUIDialogOK act as the go-between.
        m_okHander = okHandler;

        return UIDialog(parent, text, sOK, sCancel, gameObject, "CallWhenUIDialogOK");
    }

    void CallWhenUIDialogOK(ResultPacket packet)
    {
        // The handler runs only when the result id is 1; any other result id just drops it.
        if ((packet.m_id == 1)
            && (null != m_okHander))
        {
            m_okHander.Invoke();
        }

        // Cleared in every case so a stale handler cannot fire on a later dialog.
        m_okHander = null;
    }

    public CUIMessageBox UIMessage(Transform parent, string text, GameObject goEventReceiver = null, string callWhenClose = "")
    {
        return UIMessage(parent, text, string.Empty, goEventReceiver, callWhenClose, false);
    }

    public CUIMessageBox UIMessage(Transform parent, string text, GameObject goEventReceiver, string callWhenClose, bool pivotCenter)
    {
        return UIMessage(parent, text, string.Empty, goEventReceiver, callWhenClose, pivotCenter);
    }


    /// <summary>
    /// Title overload: forwards to the large-box variant with isSingle and block both true.
    /// </summary>
    public CUIMessageBox UIMessage(Transform parent, string sTitle, string text, GameObject goEventReceiver, string callWhenClose)
    {
        return UIMessage(parent, text, string.Empty, goEventReceiver, callWhenClose, true, sTitle, true);
    }

    public CUIMessageBox UIMessage(Transform parent, string text, string sOK, GameObject goEventReceiver, string callWhenClose, bool isSingle, string sTitle, bool block)
    {
        // Kind 1 with an empty Cancel text, using the large prefab with a title.
        CUIMessageBox messageBox = _UIMessage(parent, text, sOK, string.Empty, 1, null, sTitle, block);

        if (messageBox != null)
        {
            messageBox.CloseEventReceiver = goEventReceiver;
            messageBox.CallWhenClose = callWhenClose;
        }
        return messageBox;
    }

    public CUIMessageBox UIMessage(Transform parent, string text, string sOK, GameObject goEventReceiver, string callWhenClose, bool pivotCenter)
    {
        CUIMessageBox messageBox = _UIMessage(parent, text, sOK, string.Empty, 1, null, pivotCenter);

        if (messageBox != null)
        {
            messageBox.CloseEventReceiver = goEventReceiver;
            messageBox.CallWhenClose = callWhenClose;
        }
        return messageBox;
    }


    /// <summary>
    /// Two-button large box that reports both result and close to goEventReceiver, but with
    /// CallWhenClose null only the result callback has a method name; objData is this manager's own
    /// object.
    /// </summary>
    public CUIMessageBox UIMessage(Transform parent, string sTitle, string text, string sOK, string sCancel, GameObject goEventReceiver, string callWhenResult, bool block)
    {
        CUIMessageBox messageBox = _UIMessage(parent, text, sOK, sCancel, 3, gameObject, sTitle, block);

        if (messageBox != null)
        {
            messageBox.ResultEventReceiver = goEventReceiver;
            messageBox.CallWhenResult = callWhenResult;
            messageBox.CloseEventReceiver = goEventReceiver;
            messageBox.CallWhenClose = null;
        }
        return messageBox;
    }

    /// <summary>
    /// Standard box: prefab UIMessageBox, window type WT_MESSAGEBOX2; Message is set after Init,
    /// and PivotCenter runs only when requested.
    /// </summary>
    CUIMessageBox _UIMessage(Transform parent, string text, string sOK, string sCancel, int iKind, object objData, bool pivotCenter)
    {
        GameObject parentGO = null;
        if (parent != null)
        {
            parentGO = parent.gameObject;
        }
        CUIMessageBox UIMessage = null;
        GameObject go = CUITool.Instance.OpenWindow("UI/Prefabs/UIMessageBox", parentGO, CUITool.WindowType.WT_MESSAGEBOX2, Vector2.zero, Vector3.one);
        if (go != null)
        {
            UIMessage = go.GetComponent<CUIMessageBox>();
            if (UIMessage != null)
            {
                UIMessage.Init(parentGO, go, sOK, sCancel, iKind, objData);
                UIMessage.Message = text;
                if (pivotCenter == true)
                {
                    UIMessage.PivotCenter();
                }
            }

        }
        return UIMessage;
    }

    /// <summary>
    /// Large box: prefab UIMessageBox_large, window type WT_MESSAGEBOX, initialised with the title
    /// through the Init overload that takes only an OK text.
    /// </summary>
    CUIMessageBox _UIMessage(Transform parent, string text, string sOK, string sCancel, int iKind, object objData, string sTitle, bool BBlocker)
    {
        GameObject parentGO = null;
        if (parent != null)
        {
            parentGO = parent.gameObject;
        }
        CUIMessageBox UIMessage = null;
        GameObject go = CUITool.Instance.OpenWindow("UI/Prefabs/UIMessageBox_large", parentGO, CUITool.WindowType.WT_MESSAGEBOX, Vector2.zero, Vector3.one);
        if (go != null)
        {
            UIMessage = go.GetComponent<CUIMessageBox>();
            if (UIMessage != null)
            {
                UIMessage.Init(parentGO, go, sOK, iKind, objData, true, true, sTitle);
                UIMessage.Message = text;
            }
        }
        return UIMessage;
    }

    /// <summary>
    /// Same as the standard box but forwards forQuitGame to OpenWindow and has no pivot option.
    /// </summary>
    CUIMessageBox _UIMessage(Transform parent, string text, string sOK, string sCancel, int iKind, object objData, bool PivotCenter, bool forQuitGame)
    {
        GameObject parentGO = null;
        if (parent != null)
        {
            parentGO = parent.gameObject;
        }
        CUIMessageBox UIMessage = null;
        GameObject go = CUITool.Instance.OpenWindow("UI/Prefabs/UIMessageBox", parentGO, CUITool.WindowType.WT_MESSAGEBOX2, Vector2.zero, Vector3.one, forQuitGame);
        if (go != null)
        {
            UIMessage = go.GetComponent<CUIMessageBox>();
            if (UIMessage != null)
            {
                UIMessage.Init(parentGO, go, sOK, sCancel, iKind, objData);
                UIMessage.Message = text;
            }
        }
        return UIMessage;
    }

    CUIMessageBox _UIHeartMessage(Transform parent, int iKind, string idolName, int level, int nowExp, int maxExp, string sOK, string sCancel)
    {
        GameObject parentGO = null;
        if (parent != null)
        {
            parentGO = parent.gameObject;
        }
        CUIMessageBox UIMessage = null;
        GameObject go = CUITool.Instance.OpenWindow("UI/Prefabs/UIHeartMessageBox", parentGO, CUITool.WindowType.WT_MESSAGEBOX2, Vector2.zero, Vector3.one);

        if (go != null)
        {
            UIMessage = go.GetComponent<CUIMessageBox>();
            if (UIMessage != null)
            {
                UIMessage.Init(parentGO, go, sOK, sCancel, iKind, null);
                // Offsets the box with MoveCenter 120 to make room for the heart contents.
                UIMessage.MoveCenter = 120f;
            }
        }

        CUIHeartMessageBox Heart = null;
        Heart = go != null ? go.GetComponent<CUIHeartMessageBox>() : null;
        if (Heart != null)
        {
            // The name label replaces the "%Name" placeholder in table entry 1106 with idolName;
            // the level label appends the number to entry 1110.
            Heart.lblName.text = CommonData.Instance.uiContentTable.FindString( 1106 ).ToString().Replace( "%Name", idolName );
            Heart.lblLevel.text = CommonData.Instance.uiContentTable.FindString( 1110 ).ToString() + level.ToString();
            Heart.lblNumber.text = nowExp.ToString() + "/" + maxExp.ToString();
            // Percentage example: nowExp 30, maxExp 120 gives 0.25 * 100 = 25, shown as "25%";
            // Convert.ToInt32 rounds halves to even, so 12.5 shows as "12%".
            Heart.lblPercentage.text = System.Convert.ToInt32((float)nowExp / (float)maxExp * 100).ToString() + "%";
            Heart.lblMessage.text = CommonData.Instance.uiContentTable.FindString( 1109 );

            // The bar width scales from a full width of 318, so 30/120 gives 79.5 while y and z
            // scale are kept.
            if (nowExp != 0)
            {
                Heart.ExpBar.transform.localScale = new Vector3(318f * ((float)nowExp / (float)maxExp),
                                                                Heart.ExpBar.transform.localScale.y,
                                                                Heart.ExpBar.transform.localScale.z);
            }
            else
            {
                // With zero experience the bar is hidden instead of being scaled to zero width.
                Heart.ExpBar.SetActive(false);
            }
        }
        return UIMessage;
    }

    CUIMessageBox _UIBuyingMessage(Transform parent, int iKind, object objData)
    {
        GameObject parentGO = null;
        if (parent != null)
        {
            parentGO = parent.gameObject;
        }
        CUIMessageBox UIMessage = null;
        // Purchase box: prefab UIBuyingMessageBox, window type WT_MESSAGEBOX, empty OK and Cancel
        // texts; labels are filled in by BuyingMessage.
        GameObject go = CUITool.Instance.OpenWindow("UI/Prefabs/UIBuyingMessageBox", parentGO, CUITool.WindowType.WT_MESSAGEBOX, Vector2.zero, Vector3.one);
        if (go != null)
        {
            UIMessage = go.GetComponent<CUIMessageBox>();
            if (UIMessage != null)
            {
                UIMessage.Init(parentGO, go, "", "", iKind, objData);
            }
        }
        return UIMessage;
    }
    
    public GameObject UIToastBox()
    {
        return null;
    }

    /// <summary>
    /// Returns null without creating anything when no centre anchor exists; otherwise the connect
    /// overlay is parented under it.
    /// </summary>
    public GameObject UIConnect()
    {
        Transform parent = GetDialogParent();

        if (null == parent)
        {
            return null;
        }
        
        Transform go = (Transform)Instantiate(Resources.Load("ScenePageData/UICommon/UIConnect", typeof(Transform)));
        go.parent = parent;
        go.localScale = Vector3.one;
        go.localPosition = Vector3.zero;
        Vector3 pos = Vector3.zero;
        pos.z = -450f;
        // The final local position is (0, 0, -450), in front of the anchor's other contents.
        go.localPosition = pos;
        return go.gameObject;
    }
    /// <summary>
    /// Named as the close callback in UIReconnect; invokes the stored handler once and clears it,
    /// and does nothing if no handler is pending.
    /// </summary>
    void CallWhenReconnectClose()
    {
        if (null != m_reconnectCloseEventHander)
        {
            m_reconnectCloseEventHander.Invoke();
            m_reconnectCloseEventHander = null;
        }
    }
    public CUIMessageBox UIReconnect(CUIMessageBox.CloseEventHandler close)
    {
        Transform parent = GetDialogParent();

        if (null == parent)
        {
            return null;
        }

        // Stored before the box opens, so a box created without a parent still leaves the handler
        // pending until the next close callback.
        m_reconnectCloseEventHander = close;

        // An empty-text single message whose close callback comes back to this manager through
        // CallWhenReconnectClose.
        CUIMessageBox message = UIMessage(parent, string.Empty, gameObject, "CallWhenReconnectClose"); ;
        if (message != null)
        {
            // Moved to z -500 so it sits in front of other dialogs under the same anchor.
            message.transform.localPosition = new Vector3(0, 0, -500);
        }

        return message;
    }

    public GameObject UIWaiting(Transform parent, int size)
    {
        return UIWaiting(parent, string.Empty, size);
    }

    public GameObject UIWaiting(Transform parent, int contentID, int size)
    {
        return null;
    }

    /// <summary>
    /// parent must not be null: it is dereferenced for its parent, position and scale.
    /// </summary>
    public GameObject UIWaiting(Transform parent, string text, int size)
    {
        GameObject prefab = Resources.Load("UI/Prefabs/UIWaiting") as GameObject;
        if (prefab)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            if (go)
            {
                // Only x and y follow size; with size 2 the scale becomes (2, 2, 1).
                Vector3 v = Vector3.one * size;
                v.z = 1f;

                go.name = "UIWaiting";
                // Attached as a sibling of parent, at parent's local x and y but at z -50.
                go.transform.parent = parent.parent;
                go.transform.localPosition = new Vector3(parent.localPosition.x, parent.localPosition.y, -50f);
                go.transform.localScale = v;

                // The prefab must carry a BoxCollider; its size is set to parent's localScale so
                // it covers the parent's area.
                go.GetComponent<BoxCollider>().size = parent.localScale;

                UILabel lb = go.GetComponent<UILabel>();
                if (lb)
                {
                    lb.text = text;
                }
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Deletes the flags of every ID shown this run; the list string itself is left for Start to
    /// remove.
    /// </summary>
    void OnDestroy()
    {
        foreach(string key in RememberIDList)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
