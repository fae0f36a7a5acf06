/*
 * Turns game actions into WebMsg requests and sends each one either over the network through a
 * WebAPI instance or, in "Standalone" mode, to the in-process VirtualServerApp, then sends every
 * reply to a handler written for that request. Each request goes through _SendMsg, which stamps a
 * serial number and stores the reply callback on the message. The handler calls _ProcessReceiveMsg
 * to recover the message, fill it from the JSON body and set its ErrorCode. Most handlers then
 * follow one pattern: on no error they update GameApp.Instance.SelfData or other shared game state
 * and notify the MsgListener or a caller's callback; when HandleErrorByCallback is set they pass
 * the failed message on instead; otherwise HandleErrors decides whether a dialog appears. Some
 * handlers skip this pattern and forward every reply, or act only on success.
 */
using System;
using System.Collections.Generic;
using GLib;
using Game;
using UnityEngine;
using WebService;

/// <summary>
/// One handler owns one WebAPI connection and one MsgListener. The serial counter and the pending
/// unlock ID are per-instance state shared by every request it sends.
/// </summary>
public class MessageHandler
{
    /// <summary>
    /// Signature of the dialog hook used by HandleErrors. For a network error, the callbacks array
    /// holds the retry action followed by GameApp.Instance.BackToLogin, in that order.
    /// </summary>
    public delegate UIMessageBox ErrorDialogDelegate( UIMessageBoxInfo info, params System.Action[] callbacks);
    private WebAPI _WebAPI;
    private MsgListener _Listener = new MsgListener();
    /// <summary>
    /// Pre-incremented by _SendMsg, so the first message gets SerialNo 1, the next 2, and so on for
    /// the life of this handler.
    /// </summary>
    private long _SerialCount;
    /// <summary>
    /// Set by UnlockIdol and read back by its reply handler instead of any ID in the reply, so it
    /// always holds the ID from the most recent UnlockIdol call.
    /// </summary>
    private int _UnlockIdolID;
    public bool HandleErrorByCallback;//是否把網路錯誤交由外部處理，不需開啟UI顯示錯誤

    /// <summary>
    /// Stays null until a caller assigns ShowErrorDialog. While it is null, network errors that
    /// reach HandleErrors produce no dialog, no retry and no return to login.
    /// </summary>
    private ErrorDialogDelegate _ShowErrorDialog;

    /// <summary>
    /// Creates the WebAPI and initializes it with url. In any mode other than "Standalone", every
    /// request goes through this WebAPI instance.
    /// </summary>
    public MessageHandler(string url)
    {
        _Listener = new MsgListener();
        _WebAPI = new WebAPI();
        _WebAPI.Initialize(url);
    }

    public MsgListener Listener
    {
        get { return _Listener; }
    }
    /// <summary>
    /// Passes straight through to hooks on the WebAPI used by RequestWithUI. Standalone requests
    /// never go through WebAPI, so these hooks are not used for them.
    /// </summary>
    public WebAPI.ConnectionAction ShowConnectingDialog
    {
        get { return _WebAPI.ShowConnectingDialog; }
        set { _WebAPI.ShowConnectingDialog = value; }
    }
    public WebAPI.ConnectionAction HideConnectingDialog
    {
        get { return _WebAPI.HideConnectingDialog; }
        set { _WebAPI.HideConnectingDialog = value; }
    }
    public ErrorDialogDelegate ShowErrorDialog
    {
        get { return _ShowErrorDialog; }
        set { _ShowErrorDialog = value; }
    }

    /// <summary>
    /// Reads and writes the WebAPI's address directly. Requests in standalone mode never use it.
    /// </summary>
    public string BaseURL
    {
        get { return _WebAPI.BaseURL; }
        set { _WebAPI.BaseURL = value; }
    }

    /// <summary>
    /// Dispatches on GameApp.Instance.Mode. Only the exact string "Standalone" sends msg to
    /// VirtualServerApp, which receives just msg and callback. Any other mode sends the request
    /// over the network and passes paramList along as extra data. HandleErrors also calls this
    /// method directly to retry a message, so a retry keeps its existing SerialNo.
    /// </summary>
    public void SendMsg(WebMsg msg, System.Action<WebService.CWebServiceResult> callback, params object[] paramList)
    {
        if (Game.GameApp.Instance.Mode != "Standalone")
            _WebAPI.RequestWithUI(msg, callback, paramList);
        else
            Game.VirtualServerApp.Instance.handleMsg(msg, callback);
    }

    /// <summary>
    /// Entry point for every request method below. The message itself is passed as the extra
    /// parameter, and _ProcessReceiveMsg later expects to find it at userData[0] of the result.
    /// </summary>
    private void _SendMsg(WebMsg msg, System.Action<WebService.CWebServiceResult> callback)
    {
        // Storing the callback on msg lets HandleErrors resend the message to the same reply
        // handler.
        msg.SerialNo = ++_SerialCount;
        msg.Callback = callback;
        System.Action<WebService.CWebServiceResult> f = msg.Callback;
        this.SendMsg(msg, f, msg);
    }

    /// <summary>
    /// Turns a raw result into its typed message. A transport error sets ErrorCode.Network and
    /// leaves the body unread. Otherwise msg.UseJsonValue chooses how the body is read: through
    /// msg.Read on jsonValue, or through a GUtJsSerializeRead over jsonObject. Callers cast the
    /// returned message back to the type they sent.
    /// </summary>
    private WebMsg _ProcessReceiveMsg(WebService.CWebServiceResult rslt)
    {
        WebMsg msg = rslt.userData[0] as WebMsg;

        if (rslt.IsError)
            msg.ErrorCode = ErrorCode.Network;
        else
        {
            if (msg.UseJsonValue)
            {
                msg.Read(rslt.jsonValue);
                // The message fields are read before the code is checked, so they are filled even
                // when the reply carries a nonzero error code. A reply with no "errorcode" field
                // reads as 0.
                int errorcode = rslt.jsonValue.Get<int>("errorcode", 0);
                msg.ErrorCode = (ErrorCode)errorcode;
            }
            else
            {
                GUtJsSerializeRead reader = new GUtJsSerializeRead(rslt.jsonObject);
                msg.Serialize(reader);
                int errorcode = 0;
                reader.Serialize("errorcode", ref errorcode);
                msg.ErrorCode = (ErrorCode)errorcode;
            }
        }
        System.Console.Write("...\n");
        return msg;
    }

    /// <summary>
    /// The Conditional attribute removes every call to this method from builds that do not define
    /// UNITY_EDITOR.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void TestErrorDialog()
    {

    }

    /// <summary>
    /// Only ErrorCode.Network produces visible output. None, Session, Logical, Unknown and Version
    /// return without doing anything, and any other code falls through and also does nothing. Reply
    /// handlers call this only when HandleErrorByCallback is false, and none of them notifies a
    /// listener or callback afterwards, so the requesting UI gets no result for that request.
    /// </summary>
    private void HandleErrors(WebMsg msg)
    {
        ErrorCode error_code = msg.ErrorCode;

        // Retry action for the dialog. It resends the same message object with its stored callback
        // through SendMsg rather than _SendMsg, so SerialNo is not renewed.
        System.Action cb = delegate { this.SendMsg(msg, msg.Callback, msg); };
        if (error_code == ErrorCode.None)
            return;

        if (error_code == ErrorCode.Session)
        {
            return;
        }
        else if (error_code == ErrorCode.Logical || error_code == ErrorCode.Unknown)
        {
            return;
        }
        else if (error_code == ErrorCode.Version)
        {
            return;
        }
        else if (error_code == ErrorCode.Network)
        {

            // The dialog texts are fixed strings. The retry action and BackToLogin are handed to
            // the hook in that order.
            UIMessageBoxInfo info = new UIMessageBoxInfo();
            info.title = "Connection Failed";
            info.infomation = "info";
            info.infoPivot = UIWidget.Pivot.Left;
            info.okString = "Ok";
            info.cancelBtnstring = "Cancel";

            if (ShowErrorDialog != null)
                ShowErrorDialog.Invoke(info, cb, Game.GameApp.Instance.BackToLogin);

            return;
        }
 
    }

    private void ShowAppPageAndBackToLogin() 
    {
        Game.GameApp.Instance.ShowAppPage();
        Game.GameApp.Instance.BackToLogin();
    }

    /// <summary>
    /// In standalone mode only the virtual server is logged out. Otherwise the logout request is
    /// issued with an empty body and no reply handler, and cookies are cleared in the very next
    /// statement rather than when the server replies.
    /// </summary>
    public void Logout()
    {
        if (Game.GameApp.Instance.Mode == "Standalone")
            Game.VirtualServerApp.Instance.Logout();
        else
        {
            CWebService.Request("login/logout", string.Empty);
            CWebCommon.ClearCookies();
        }
    }

    #region Message Handler
    /// <summary>
    /// detail goes to the server and also stays on the message, because the reply handler passes it
    /// to SerializeFromJson.
    /// </summary>
    public void GetPlayer(int detail)
    {
        GetPlayerMsg msg = new GetPlayerMsg();
        msg.detail = detail;
        _SendMsg(msg, _GetPlayerResponse);
    }

    /// <summary>
    /// On success, m_Exists chooses between loading the full player record into SelfData and
    /// storing only m_ID as the Account. In both cases OnPlayerEnter runs after SelfData has been
    /// updated.
    /// </summary>
    private void _GetPlayerResponse(CWebServiceResult rslt)
    {
        GetPlayerMsg msg = _ProcessReceiveMsg(rslt) as GetPlayerMsg;

        if (msg.ErrorCode == ErrorCode.None)
        {
            if (msg.m_Exists)
                Game.GameApp.Instance.SelfData.SerializeFromJson(msg.m_Data, msg.detail);
            else
                Game.GameApp.Instance.SelfData.Account = msg.m_ID;

            Listener.OnPlayerEnter(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnPlayerEnter(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// All five values are copied onto the message as given. Birthday and blood type are strings
    /// and are not checked here.
    /// </summary>
    public void CreatePlayer(string name, int type, string initType, string birthday,string bloodType)
    {
        CreatePlayerMsg msg = new CreatePlayerMsg();
        msg.m_Username = name;
        msg.m_Type = type;
        msg.m_InitType = initType;
        msg.m_Birthday = birthday;
        msg.m_BloodType = bloodType;
        _SendMsg(msg, _CreatePlayerResponse);
    }

    /// <summary>
    /// Notifies OnCreatePlayerResult for every reply, errors included, and never calls
    /// HandleErrors. The listener must therefore check msg.ErrorCode itself.
    /// </summary>
    private void _CreatePlayerResponse(CWebServiceResult rslt)
    {
        CreatePlayerMsg msg = _ProcessReceiveMsg(rslt) as CreatePlayerMsg;

        if (msg.ErrorCode == ErrorCode.None)
        {
        }

        Listener.OnCreatePlayerResult(msg);
    }

    /// <summary>
    /// Here the callback is null-checked, so passing null is allowed. FreeGachaTime in SelfData is
    /// replaced only on a reply with no error.
    /// </summary>
    public void GetFreeGachaTime(System.Action<WebMsg> callback)
    {
        GetFreeGachaTimeMsg msg = new GetFreeGachaTimeMsg();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            GetFreeGachaTimeMsg tmsg = _ProcessReceiveMsg(rslt) as GetFreeGachaTimeMsg;

            if (tmsg.ErrorCode == ErrorCode.None)
            {
                Game.GameApp.Instance.SelfData.FreeGachaTime = tmsg.m_FreeGachaTimeData;

                if (callback != null)
                    callback(tmsg);

            }
            else if (HandleErrorByCallback == true)
            {
                if (callback != null)
                    callback(tmsg);
            }
            else
                HandleErrors(tmsg);
        });

    }

    public void _OnGetFreeGachaTime(CWebServiceResult rslt)
    {
        GetFreeGachaTimeMsg msg = _ProcessReceiveMsg(rslt) as GetFreeGachaTimeMsg;

        if (msg.ErrorCode == ErrorCode.None)
        {

        }
    }

    /// <summary>
    /// The reply is only logged and forwarded. Local stamina in SelfData is not updated, unlike the
    /// decrease, refresh and recover-all replies.
    /// </summary>
    public void GetStamina()
    {
        _SendMsg(new GetStaminaMsg(), _GetStamina);
    }
    private void _GetStamina(CWebServiceResult rslt)
    {
        GetStaminaMsg msg = _ProcessReceiveMsg(rslt) as GetStaminaMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Debug.Log("Get Stamin: " + msg.Stamin + " Time: " + msg.diff);
            Listener.OnGetStamina(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnGetStamina(msg);
        }
        else
            HandleErrors(msg);

    }
    /// <summary>
    /// The client does not compute the decrease itself. The reply carries the resulting Stamin and
    /// diff, which SetStamina stores before the listener is told.
    /// </summary>
    public void PassDecreaseStamina()
    {
        _SendMsg(new DecreaseStamina(), _PassDecreaseStamina);
    }
    private void _PassDecreaseStamina(CWebServiceResult rslt)
    {
        DecreaseStamina msg = _ProcessReceiveMsg(rslt) as DecreaseStamina;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Game.GameApp.Instance.SelfData.SetStamina(msg.Stamin, msg.diff);
            Listener.OnPassDecreaseStamina(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnPassDecreaseStamina(msg);
        }
        else
            HandleErrors(msg);
    }

    public void RefreshStamina()
    {
        _SendMsg(new RefreshStamina(), _RefreshStamina);
    }
    private void _RefreshStamina(CWebServiceResult rslt)
    {
        RefreshStamina msg = _ProcessReceiveMsg(rslt) as RefreshStamina;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Debug.Log("Refresh Stamin: " + msg.Stamin + " Time: " + msg.diff);
            Game.GameApp.Instance.SelfData.SetStamina(msg.Stamin, msg.diff);
            Listener.OnRefreshStamina(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            // This log line appears only on the forwarded-error path, and the listener still
            // receives the failed message.
            Debug.Log("HandleErrorByCallback Error");
            Listener.OnRefreshStamina(msg);
        }
        else
            HandleErrors(msg);
    }

    public void RecoverAllStamina()
    {
        _SendMsg(new RecoverAllStamina(), _RecoverAllStamina);
    }
    private void _RecoverAllStamina(CWebServiceResult rslt)
    {
        RecoverAllStamina msg = _ProcessReceiveMsg(rslt) as RecoverAllStamina;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Debug.Log("RefreshAll Stamin: " + msg.Stamin + " Time: " + msg.diff);
            Game.GameApp.Instance.SelfData.SetStamina(msg.Stamin, msg.diff);
            Listener.OnRecoverAllStamina(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnRecoverAllStamina(msg);
        }
        else
            HandleErrors(msg);
    }

    //Increase Stamina Even Stamina Full
    public void IncreaseStaminaEX(int amount)
    {
        // The amount is sent as given. The reply only logs and notifies the listener, so local
        // stamina keeps its old value until another stamina reply calls SetStamina.
        IncreaseStaminaEX msg = new IncreaseStaminaEX();
        msg.amount = amount;
        _SendMsg(msg, _IncreaseStaminaEX);
    }

    private void _IncreaseStaminaEX(CWebServiceResult rslt)
    {
        IncreaseStaminaEX msg = _ProcessReceiveMsg(rslt) as IncreaseStaminaEX;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Debug.Log("Increase Stamin: " + msg.Stamin + " Time: " + msg.diff);
            Listener.OnIncreaseStaminaEX(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnIncreaseStaminaEX(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// On success and on forwarded errors, callback is invoked without a null check, so it must not
    /// be null. Cards are passed to AddCards only on a reply with no error.
    /// </summary>
    public void GetCardAlbum(System.Action<WebMsg> callback)
    {
        _SendMsg(new GetCardAlbumMsg(),
        (CWebServiceResult rslt) =>
        {
            GetCardAlbumMsg msg = _ProcessReceiveMsg(rslt) as GetCardAlbumMsg;
            if (msg.ErrorCode == ErrorCode.None)
            {
                Game.GameApp.Instance.SelfData.AddCards(msg.m_CardList);
                callback(msg);
            }
            else if (HandleErrorByCallback == true)
            {
                callback(msg);
            }
            else
                HandleErrors(msg);

        });
    }

   

    /// <summary>
    /// Refreshes local amounts only for cards whose numeric ID lies between 3 and 20 inclusive.
    /// Failed replies are dropped without a callback, a listener event or HandleErrors.
    /// </summary>
    public void UpdateCardAlbum()
    {
        _SendMsg(new GetCardAlbumMsg(),
        (CWebServiceResult rslt) =>
        {
            GetCardAlbumMsg msg = _ProcessReceiveMsg(rslt) as GetCardAlbumMsg;
            if (msg.ErrorCode == ErrorCode.None)
            {
                for (int i = 0; i < msg.m_CardList.Count; i++)
                {
                    // int.Parse throws a FormatException for an ID that is not an integer, which
                    // ends processing of the remaining cards. For example, "7" passes the range
                    // test, while "2" and "21" are skipped.
                    if (3 <= int.Parse(msg.m_CardList[i].ID) && int.Parse(msg.m_CardList[i].ID) <= 20)
                    {
                        // Writes only when the local and server amounts differ. With a local
                        // amount of 2 and a server amount of 5, the difference is -3, so the album
                        // entry becomes 5.
                        if (Game.GameApp.Instance.SelfData.GetCardAmount(msg.m_CardList[i].ID) - msg.m_CardList[i].Amount != 0)
                        {
                            Game.GameApp.Instance.SelfData.CardAlbum[msg.m_CardList[i].ID].Amount = msg.m_CardList[i].Amount;
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// The gacha group enum is sent as its int value, together with the count num.
    /// </summary>
    public void BuyGacha(Game.GachaGroupType type, int num)
    {
        BuyGachaMsg msg = new BuyGachaMsg();
        msg.m_GachaGroupType = (int)type;
        msg.m_Num = num;
        _SendMsg(msg, _OnBuyGacha);
    }

    private void _OnBuyGacha(CWebServiceResult rslt)
    {
        BuyGachaMsg msg = _ProcessReceiveMsg(rslt) as BuyGachaMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            // Coin balances are reduced locally by the charges the server reports rather than
            // replaced with server totals, so a charge of 0 leaves that balance unchanged.
            Game.GameApp.Instance.SelfData.SilverCoin -= msg.m_SilverCoinCharge;
            Game.GameApp.Instance.SelfData.GoldCoin -= msg.m_GoldCoinCharge;
            Listener.OnBuyGacha(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnBuyGacha(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// On success and on forwarded errors, callback is invoked without a null check.
    /// </summary>
    public void GetPersonalInbox(System.Action<WebMsg> callback)
    {
        GetPersonalInboxMsg msg = new GetPersonalInboxMsg();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            GetPersonalInboxMsg tmsg = _ProcessReceiveMsg(rslt) as GetPersonalInboxMsg;
            if (tmsg.ErrorCode == ErrorCode.None)
            {
                Dictionary<int, Game.Mail> inbox = Game.GameApp.Instance.SelfData.Inbox;
                // The official talk event list is emptied on every successful inbox load, before
                // the mails are merged and AddOfficialToIdolList runs.
                if (Game.GameApp.Instance.SelfData.GetOfficial.GetTalkEventList.Count != 0)
                {
                    Game.GameApp.Instance.SelfData.GetOfficial.GetTalkEventList.Clear();
                }
                // Mails are keyed by MailID. A returned ID overwrites the cached mail, and cached
                // mails missing from the reply are kept. UpdateText runs on each mail before it is
                // stored.
                foreach (Game.Mail mail in tmsg.m_List)
                {
                    mail.UpdateText();
                    inbox[mail.MailID] = mail;
                }
                Game.GameApp.Instance.SelfData.AddOfficialToIdolList();
                callback(tmsg);
            }
            else if (HandleErrorByCallback == true)
            {
                callback(tmsg);
            }
            else
                HandleErrors(tmsg);

        });
    }

    public void ReadMail(int mailID)
    {
        ReadMailMsg msg = new ReadMailMsg();
        msg.m_MailID = mailID;
        _SendMsg(msg, _OnReadMail);
    }

    private void _OnReadMail(CWebServiceResult rslt)
    {
        ReadMailMsg msg = _ProcessReceiveMsg(rslt) as ReadMailMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Game.Mail mail = null;

            // A mail ID that is not in the local inbox is skipped without notice, and the listener
            // is still told the server's result.
            if (Game.GameApp.Instance.SelfData.Inbox.TryGetValue(msg.m_MailID, out mail))
            {
                mail.m_ReadTime = msg.m_Time;
            }

            Listener.OnReadMail(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnReadMail(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// The reply handler does not remove the mail from SelfData.Inbox; it only forwards the reply
    /// to the listener.
    /// </summary>
    public void DeleteMail(int mailID)
    {
        DeleteMailMsg msg = new DeleteMailMsg();
        msg.m_MailID = mailID;
        _SendMsg(msg, _OnDeleteMail);
    }

    private void _OnDeleteMail(CWebServiceResult rslt)
    {
        DeleteMailMsg msg = _ProcessReceiveMsg(rslt) as DeleteMailMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnDeleteMail(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnDeleteMail(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// As with DeleteMail, the reply changes no local state and is only forwarded to the listener.
    /// </summary>
    public void GetAttachment(int mailID)
    {
        GetAttachmentMsg msg = new GetAttachmentMsg();
        msg.m_MailID = mailID;
        _SendMsg(msg, _OnGetAttachment);
    }

    private void _OnGetAttachment(CWebServiceResult rslt)
    {
        GetAttachmentMsg msg = _ProcessReceiveMsg(rslt) as GetAttachmentMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnGetAttachment(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnGetAttachment(msg);
        }
        else
            HandleErrors(msg);
    }

    public void SendMail(int id, string name, string content)
    {
        SendMailMsg msg = new SendMailMsg();
        msg.m_ReceiverID = id;
        msg.m_ReceiverName = name;
        msg.m_Content = content;
        _SendMsg(msg, _OnSendMail);
    }

    private void _OnSendMail(CWebServiceResult rslt)
    {
        SendMailMsg msg = _ProcessReceiveMsg(rslt) as SendMailMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnSendMail(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnSendMail(msg);
        }
        else
            HandleErrors(msg);
    }

    public void GetPromotionGift(string type)
    {
        GetPromotionGiftMsg msg = new GetPromotionGiftMsg();
        msg.m_Platform = type;
        _SendMsg(msg, _GetPromotionGift);
    }

    private void _GetPromotionGift(CWebServiceResult rslt)
    {
        GetPromotionGiftMsg msg = _ProcessReceiveMsg(rslt) as GetPromotionGiftMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnGetPromotionGift(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnGetPromotionGift(msg);
        }
        else
            HandleErrors(msg);
    }

    public void GetAppStoreProducts()
    {
        _SendMsg(new AppStoreProductsMsg(), _OnGetAppStoreProducts);
    }

    private void _OnGetAppStoreProducts(CWebServiceResult rslt)
    {
        AppStoreProductsMsg msg = _ProcessReceiveMsg(rslt) as AppStoreProductsMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnGetAppStoreProducts(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnGetAppStoreProducts(msg);
        }
        else
            HandleErrors(msg);
    }

    //針對多渠道驗證
    public void VerifyIAP(Dictionary<string, string> data)
    {
        // Each store branch reads fixed keys through the dictionary indexer, so a missing key,
        // such as "code" for apple, throws KeyNotFoundException before anything is sent. A store
        // value that matches no branch still sends the message, carrying only m_TimeStamp set to
        // 0.
        VerifyIAPMsg msg = new VerifyIAPMsg();
        string type = "apple";
        data.TryGetValue("store", out type);

        if ("apple" == type)
        {
            msg.m_Data = data["code"];
        }
        else if ("googleplay" == type)
        {
            msg.SetupGooglePlay(data["purchase"], data["sign"]);
        }
        else if ("cht" == type)
        {
            msg.SetupCHT(data["trans_id"], data["productID"], data["authReceipt"], data["sandbox"]);
        }
        else if ("twm" == type)
        {
            msg.SetupTWM(data["trans_id"], data["productID"]);
        }
        else if ("tstore" == type)
        {
            msg.SetupTStore(data["txid"], data["pid"], data["appid"], data["sign"], data["mode"]);
        }
        else if ("standalone" == type)
        {
            msg.SetupStandalone(data["productID"]);
        }
        msg.m_TimeStamp = 0;

        _SendMsg(msg, _OnIAPVeirfy);
    }

    /// <summary>
    /// On a reply with no error, the listener hears about it only when m_Success is true. A clean
    /// reply with m_Success false notifies nobody.
    /// </summary>
    private void _OnIAPVeirfy(CWebServiceResult rslt)
    {
        VerifyIAPMsg msg = _ProcessReceiveMsg(rslt) as VerifyIAPMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            if (msg.m_Success == true)
            {
                Listener.OnIAPVerify(msg);
            }
        }
        else if (HandleErrorByCallback == true || msg.ErrorCode == ErrorCode.Logical)
        {
            // A refused receipt (Logical) goes to the listener, which tells the player.
            Listener.OnIAPVerify(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// QH360 and Unity pass the whole dictionary to their setup methods, while baidu and UC read
    /// named keys and throw if one is missing. Store names are compared case-sensitively, so "uc"
    /// matches no branch and the message is sent without setup.
    /// </summary>
    public void VerifyFeedback(Dictionary<string,string> data)
    {
        VerifyFeedbackMsg msg = new VerifyFeedbackMsg();

        string type = "baidu";
        data.TryGetValue("store", out type);

        if ("baidu" == type)
        {
            msg.SetupBaidu(data["orderId"], data["amount"],data["mode"]);
        }
        else if ("UC" == type)
        {
            msg.SetupUC(data["orderId"], data["orderAmount"], data["payWayId"], data["payWayName"],data["mode"]);
        }
        else if (type == "QH360")
        {
            msg.SetupQH360(data);
        }
        else if (type == "Unity")
        {
            msg.SetupUnity(data);
        }
        _SendMsg(msg, _OnVerifyFeedback);
    }

    private void _OnVerifyFeedback(CWebServiceResult rslt)
    {
        VerifyFeedbackMsg msg = _ProcessReceiveMsg(rslt) as VerifyFeedbackMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnVerifyFeedback(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnVerifyFeedback(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// m_Timestamp is the current GUtTime.TimeStamp at call time. The overload below differs only
    /// by also sending an idol ID, and both share one reply handler.
    /// </summary>
    public void PurchaseProduct(Game.ProductType type, string parameter)
    {
        PurchaseProductMsg msg = new PurchaseProductMsg();
        msg.m_Type = type;
        msg.m_Parameter = parameter;
        msg.m_Timestamp = GUtTime.TimeStamp;
        _SendMsg(msg, _OnPurchaseProduct);
    }

    public void PurchaseProduct(Game.ProductType type, string parameter,int idolid)
    {
        PurchaseProductMsg msg = new PurchaseProductMsg();
        msg.m_idolid = idolid;
        msg.m_Type = type;
        msg.m_Parameter = parameter;
        msg.m_Timestamp = GUtTime.TimeStamp;
        _SendMsg(msg, _OnPurchaseProduct);
    }

    private void _OnPurchaseProduct(CWebServiceResult rslt)
    {
        PurchaseProductMsg msg = _ProcessReceiveMsg(rslt) as PurchaseProductMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            // Duplicated is treated like OK, so the balance update and the analytics event happen
            // for both results.
            if (msg.m_Result == Game.PurchaseProductResult.OK || msg.m_Result == Game.PurchaseProductResult.Duplicated)
            {
                // m_Coin is an absolute balance that replaces the local value. An m_Param of 1000
                // selects GoldCoin and any other value selects SilverCoin, and the same m_Param is
                // logged below as costType.
                if (msg.m_Param == 1000)
                {
                    Game.GameApp.Instance.SelfData.GoldCoin = msg.m_Coin;
                }
                else
                {
                    Game.GameApp.Instance.SelfData.SilverCoin = msg.m_Coin;
                }
                // The analytics event is named after the product type and records price and cost
                // type as strings.
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("cost", msg.m_Price.ToString());
                param.Add("costType", msg.m_Param.ToString());
                UMGameAnalyticsFunction.EventLog(msg.m_Type.ToString(), param);
            }
            Listener.OnPurchaseProduct(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnPurchaseProduct(msg);
        }
        else
            HandleErrors(msg);
    }

    public void GetItemListPurchaseMoney()
    {
        _SendMsg(new GetItemListPurchaseMoneyMsg(), _OnGetItemListPurchaseMoney);
    }

    private void _OnGetItemListPurchaseMoney(CWebServiceResult rslt)
    {
        GetItemListPurchaseMoneyMsg msg = _ProcessReceiveMsg(rslt) as GetItemListPurchaseMoneyMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnGetItemListPurchaseMoney(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnGetItemListPurchaseMoney(msg);
        }
        else
            HandleErrors(msg);
    }

    public void PurchaseMoney(string _sProductID)
    {
        PurchaseMoneyMsg msg = new PurchaseMoneyMsg();
        msg.m_sProductID = _sProductID;
        _SendMsg(msg, _OnPurchaseMoney);
    }

    private void _OnPurchaseMoney(CWebServiceResult rslt)
    {
        PurchaseMoneyMsg msg = _ProcessReceiveMsg(rslt) as PurchaseMoneyMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnPurchaseMoney(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnPurchaseMoney(msg);
        }
        else
            HandleErrors(msg);
    
    }


    /// <summary>
    /// On success and on forwarded errors, callback is invoked without a null check.
    /// </summary>
    public void GetAvaliableActivities(System.Action<WebMsg> callback)
    {
        GetActivateActivitiesMsg msg = new GetActivateActivitiesMsg();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            GetActivateActivitiesMsg tmsg = _ProcessReceiveMsg(rslt) as GetActivateActivitiesMsg;
            if (tmsg.ErrorCode == ErrorCode.None)
            {
                //Update Activity Info
                foreach(var info in tmsg.m_ActivityInfoList)
                {
                    // Received activity infos add or overwrite entries in the shared ActivityTable
                    // by ID before the active list is rebuilt, so GetInfo below sees the new data.
                    CommonData.Instance.ActivityTable.Data[info.m_ID] = info;
                }

                //Update Activities
                Game.GameApp.Instance.ActivityData.Activities.Clear();
                // The active set is rebuilt from scratch. m_Times is read at the same index as
                // m_ActivityIDs, so it must be at least as long. An ID repeated in the list is
                // added once, and an ID with no table info is skipped.
                for (int i = 0; i < tmsg.m_ActivityIDs.Count; i++)
                {
                    int activityId = tmsg.m_ActivityIDs[i];
                    long ended =  tmsg.m_Times[i];
                    if (Game.GameApp.Instance.ActivityData.Activities.ContainsKey(activityId) == false)
                    {
                        //Find ActivityInfo
                        Game.ActivityInfo info = CommonData.Instance.ActivityTable.GetInfo(activityId);

                        if (info != null)
                        {
                            //Create Activity
                            Game.Activity activity = new Game.Activity(info);

                            Game.GameApp.Instance.ActivityData.Activities.Add(activityId, activity);
                        }
                    }
                }
                Game.GameApp.Instance.ActivityData.UpdateExpiredTime();
                callback(tmsg);
            }
            else if (HandleErrorByCallback == true)
            {
                callback(tmsg);
            }
            else
                HandleErrors(tmsg);

        });
    }

    public void GetPromoCodeReward(string _sPromoCode)
    {
        PromoCodeRedeemMsg msg = new PromoCodeRedeemMsg();
        msg.m_sPromoCode = _sPromoCode;
        _SendMsg(msg, _OnGetPromoCodeReward);
    }

    private void _OnGetPromoCodeReward(CWebServiceResult rslt)
    {
        PromoCodeRedeemMsg msg = _ProcessReceiveMsg(rslt) as PromoCodeRedeemMsg;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnRedeemReward(msg);
        }
        else if (HandleErrorByCallback == true)
        {
            Listener.OnRedeemReward(msg);
        }
        else
            HandleErrors(msg);
    }

    /// <summary>
    /// Both addiction-time replies notify the listener only on success. A failed reply reaches
    /// neither the listener nor HandleErrors.
    /// </summary>
    public void AntiAddictionTime()
    {
        AntiAddictionTime msg = new AntiAddictionTime();
        _SendMsg(msg, _AntiAddictionTime);
    }

    private void _AntiAddictionTime(CWebServiceResult rslt)
    {
        AntiAddictionTime msg = _ProcessReceiveMsg(rslt) as AntiAddictionTime;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnAntiAddictionTime(msg);
        }
    }

    public void UpdateAddictionTime()
    {
        UpdateAddictionTime msg = new UpdateAddictionTime();
        _SendMsg(msg, _UpdateAddictionTime);
    }

    private void _UpdateAddictionTime(CWebServiceResult rslt)
    {
        UpdateAddictionTime msg = _ProcessReceiveMsg(rslt) as UpdateAddictionTime;
        if (msg.ErrorCode == ErrorCode.None)
        {
            Listener.OnUpdateAddictionTime(msg);
        }
    }

    /// <summary>
    /// On success, the flags go to SelfData while the feed text and IAP ratio go to ActivityData,
    /// all before the callback runs.
    /// </summary>
    public void GetSettings(System.Action<WebMsg> callback)
    {
        GetSettings msg = new GetSettings();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            GetSettings tmsg = _ProcessReceiveMsg(rslt) as GetSettings;
            if (tmsg.ErrorCode == ErrorCode.None)
            {
                Game.GameApp.Instance.SelfData.Flags = tmsg.m_Flags;
                Game.GameApp.Instance.ActivityData.WeiboFeedContent = tmsg.m_WeiboFeedContent;
                Game.GameApp.Instance.ActivityData.IAPRatio = tmsg.m_IAPRatio;
                Debug.Log(Game.GameApp.Instance.ActivityData.WeiboFeedContent);
                callback(tmsg);
            }
            else if (HandleErrorByCallback == true)
            {
                callback(tmsg);
            }
            else
                HandleErrors(tmsg);

        });
    }

    /// <summary>
    /// This request and the competitor, score, gift, support and prediction requests below forward
    /// every reply to the listener, errors included, without calling HandleErrors. A network
    /// failure therefore shows no dialog, and listeners must check ErrorCode themselves.
    /// </summary>
    public void GetCompetitorAbility(int activityId)
    {
        GetCompetitorAbility msg = new GetCompetitorAbility();
        msg.m_ActivityId = activityId;
        _SendMsg(msg, _GetCompetitorAbility);
    }

    private void _GetCompetitorAbility(CWebServiceResult rslt)
    {
        GetCompetitorAbility msg = _ProcessReceiveMsg(rslt) as GetCompetitorAbility;
        Listener.OnGetCompetitorAbility(msg);
    }

    public void GetCompetitorAbility_Newbie(int activityId)
    {
        GetCompetitorAbility_Newbie msg = new GetCompetitorAbility_Newbie();
        msg.m_ActivityId = activityId;
        _SendMsg(msg, _GetCompetitorAbility_Newbie);
    }

    /// <summary>
    /// The newbie variant reports through the same OnGetCompetitorAbility event as the regular
    /// request.
    /// </summary>
    private void _GetCompetitorAbility_Newbie(CWebServiceResult rslt)
    {
        GetCompetitorAbility_Newbie msg = _ProcessReceiveMsg(rslt) as GetCompetitorAbility_Newbie;
        Listener.OnGetCompetitorAbility(msg);
    }

    public void GetCompetitorSup(int activityId)
    {
        GetCompetitorSup msg = new GetCompetitorSup();
        msg.m_ActivityId = activityId;
        _SendMsg(msg, _GetCompetitorSup);
    }

    private void _GetCompetitorSup(CWebServiceResult rslt)
    {
        GetCompetitorSup msg = _ProcessReceiveMsg(rslt) as GetCompetitorSup;
        Listener.OnGetCompetitorSup(msg);
    }

    public void GetCompetitorAvg(int activityId)
    {
        GetCompetitorAvg msg = new GetCompetitorAvg();
        msg.m_ActivityId = activityId;
        _SendMsg(msg, _GetCompetitorAvg);
    }

    private void _GetCompetitorAvg(CWebServiceResult rslt)
    {
        GetCompetitorAvg msg = _ProcessReceiveMsg(rslt) as GetCompetitorAvg;
        Listener.OnGetCompetitorAvg(msg);
    }

    public void SendScore(int activityId, int competitorId, int score)
    {
        SendScore msg = new SendScore();
        msg.activityId = activityId;
        msg.competitorId = competitorId;
        msg.score = score;
        _SendMsg(msg, _SendScore);
    }

    private void _SendScore(CWebServiceResult rslt)
    {
        SendScore msg = _ProcessReceiveMsg(rslt) as SendScore;
        Listener.OnSendScore(msg);
    }

    public void SendGift(int activityId, int competitorId, int itemId, int itemCount)
    {
        SendGift msg = new SendGift();
        msg.activityId = activityId;
        msg.competitorId = competitorId;
        msg.itemId = itemId;
        msg.itemCount = itemCount;
        _SendMsg(msg, _SendGift);
    }

    public void SendMultiGift(int activityId, int competitorId, List<int> itemId, List<int> itemCount)
    {
        SendMultiGift msg = new SendMultiGift();
        msg.activityId = activityId;
        msg.competitorId = competitorId;
        msg.itemId = itemId;
        msg.itemCount = itemCount;
        _SendMsg(msg, _SendMultiGift);
    }

    private void _SendGift(CWebServiceResult rslt)
    {
        SendGift msg = _ProcessReceiveMsg(rslt) as SendGift;
        Listener.OnSendGift(msg);
    }
    private void _SendMultiGift(CWebServiceResult rslt)
    {
        SendMultiGift msg = _ProcessReceiveMsg(rslt) as SendMultiGift;
        Listener.OnSendMultiGift(msg);
    }

    public void SendSupportValue(int activityId, int competitorId, int supportValue, int cost)
    {
        // cost is supplied by the client. The reply handler does not change any local balance.
        SendSupportValue msg = new SendSupportValue();
        msg.activityId = activityId;
        msg.competitorId = competitorId;
        msg.supportValue = supportValue;
        msg.cost = cost;
        _SendMsg(msg, _SendSupportValue);
    }

    private void _SendSupportValue(CWebServiceResult rslt)
    {
        SendSupportValue msg = _ProcessReceiveMsg(rslt) as SendSupportValue;
        Listener.OnSendSupportValue(msg);
    }

    public void GetVersusRanking()
    {
    }

    private void _GetVersusRanking(CWebServiceResult rslt)
    {
    }

    public void GetPredictionOnlineNum(int activityId)
    {
        GetPredictionOnlineNum msg = new GetPredictionOnlineNum();
        msg.activityId = activityId;
        _SendMsg(msg, _GetPredictionOnlineNum);
    }

    private void _GetPredictionOnlineNum(CWebServiceResult rslt)
    {
        GetPredictionOnlineNum msg = _ProcessReceiveMsg(rslt) as GetPredictionOnlineNum;

        Listener.OnGetPredictionOnlineNum(msg);

    }

    public void GetPredictionIdolData(int activityId)
    {
        GetPredictionIdolData msg = new GetPredictionIdolData();
        msg.activityId = activityId;
        _SendMsg(msg, _GetPredictionIdolData);
    }
    private void _GetPredictionIdolData(CWebServiceResult rslt)
    {
        GetPredictionIdolData msg = _ProcessReceiveMsg(rslt) as GetPredictionIdolData;

        Listener.OnGetPredictionIdolData(msg);
    }

    public void SelectPredictionItem(int activityId, int competitorId, int playerPredictionItemId1, int playerPredictionItemId2)
    {
        SelectPredictionItem msg = new SelectPredictionItem();
        msg.activityId = activityId;
        msg.competitorId = competitorId;
        msg.playerPredictionItemId1 = playerPredictionItemId1;
        msg.playerPredictionItemId2 = playerPredictionItemId2;
        _SendMsg(msg, _SelectPredictionItem);
    }
    private void _SelectPredictionItem(CWebServiceResult rslt)
    {
        SelectPredictionItem msg = _ProcessReceiveMsg(rslt) as SelectPredictionItem;

        Listener.OnSelectPredictionItem(msg);
    }

    //愛偶援助

    public void GetIdolSupportInfo()
    {
        GetIdolSupportInfo msg = new GetIdolSupportInfo();
        _SendMsg(msg, _OnGetIdolSupportInfo);
    }

    private void _OnGetIdolSupportInfo(CWebServiceResult rslt)
    {
        GetIdolSupportInfo msg = _ProcessReceiveMsg(rslt) as GetIdolSupportInfo;
        Listener.OnGetIdolSupportInfo(msg);
    }

    public void DrawRouletteReward()
    {
        DrawRouletteReward msg = new DrawRouletteReward();
        _SendMsg(msg, _OnDrawRouletteReward);
    }

    /// <summary>
    /// The listener receives every reply, errors included, and no local state changes.
    /// </summary>
    private void _OnDrawRouletteReward(CWebServiceResult rslt)
    {
        DrawRouletteReward msg = _ProcessReceiveMsg(rslt) as DrawRouletteReward;

        if (msg.ErrorCode == ErrorCode.None)
        {

        }

        Listener.OnDrawRouletteReward(msg);
    }

    /// <summary>
    /// The got-item list is stored even when the reply carries an error, and the callback always
    /// runs without a null check. It receives msg, the object created here, rather than tmsg.
    /// </summary>
    public void GetLoginReward(System.Action<WebMsg> callback)
    {
        GetLoginRewardMsg msg = new GetLoginRewardMsg();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            GetLoginRewardMsg tmsg = _ProcessReceiveMsg(rslt) as GetLoginRewardMsg;
            Game.GameApp.Instance.SelfData.LoginRewardGotItemList = tmsg.m_GotItemList;
            callback(msg);
        });
    }

    private void _GetLoginReward(CWebServiceResult rslt)
    {
        GetLoginRewardMsg msg = _ProcessReceiveMsg(rslt) as GetLoginRewardMsg;
        Listener.OnGetLoginReward(msg);
    }

    public void SetLoginRewardGotUntake()
    {
        SetLoginRewardGotUntakeMsg msg = new SetLoginRewardGotUntakeMsg();
        _SendMsg(msg, _SetLoginRewardGotUntake);
    }

    private void _SetLoginRewardGotUntake(CWebServiceResult rslt)
    {
        SetLoginRewardGotUntakeMsg msg = _ProcessReceiveMsg(rslt) as SetLoginRewardGotUntakeMsg;

        // The got-item list is replaced and m_Charge is taken from GoldCoin only when ErrorCode is
        // None and m_ResultCode is 1. The listener is notified either way.
        if (msg.ErrorCode == ErrorCode.None && msg.m_ResultCode == 1)
        {
            Game.GameApp.Instance.SelfData.LoginRewardGotItemList = msg.m_GotItemList;
            Game.GameApp.Instance.SelfData.GoldCoin -= msg.m_Charge;
        }

        Listener.OnSetLoginRewardGotUntake(msg);
    }

    public void UnlockIdol(int idolID)
    {
        UnlockIdol msg = new UnlockIdol();
        msg.m_IdolID = idolID;
        _UnlockIdolID = idolID;
        _SendMsg(msg, _UnlockIdol);
    }

    private void _UnlockIdol(CWebServiceResult rslt)
    {
        UnlockIdol msg = _ProcessReceiveMsg(rslt) as UnlockIdol;
        // The ID added comes from _UnlockIdolID, not from msg, and an ID of 0 is never added. The
        // listener is told of every reply, errors included.
        if (msg.ErrorCode == ErrorCode.None && _UnlockIdolID != 0)
            Game.GameApp.Instance.SelfData.UnlockIdolList.Add(_UnlockIdolID);

        Listener.OnUnlockIdol(msg);
    }

    public void GetUnlockIdolList(System.Action<WebMsg> callback)
    {
        GetUnlockIdolList msg = new GetUnlockIdolList();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            GetUnlockIdolList gmsg = _ProcessReceiveMsg(rslt) as GetUnlockIdolList;
            // On a failed reply, the callback or HandleErrors is used, and the unlock list and
            // tutorial prefs are left as they were.
            if (gmsg.ErrorCode != ErrorCode.None)
            {
                if (HandleErrorByCallback == true)
                    callback(gmsg);
                else
                    HandleErrors(gmsg);
                return;
            }
            // The list is replaced only after an error-free reply.
            Game.GameApp.Instance.SelfData.UnlockIdolList = gmsg.m_UnlockIdolList;

            // During tutorial steps 2 to 21, the first unlocked idol is remembered per account in
            // PlayerPrefs, under AccountID followed by "FirstSelectIdol" and
            // "FirstSelectIdolSelectedID". Keys that already exist are never overwritten.
            // UnlockIdolList[0] requires the list to hold at least one idol at this point.
            if (Game.GameApp.Instance.SelfData.NewbieTutorialStep > 1 && Game.GameApp.Instance.SelfData.NewbieTutorialStep <= 21)
            {
                // TeachScript gets the idol ID only in the same branch that first writes this key.
                if (!PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "FirstSelectIdol"))
                {
                    PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", Game.GameApp.Instance.SelfData.UnlockIdolList[0]);
                    TeachScript.teachScript.IdolId = Game.GameApp.Instance.SelfData.UnlockIdolList[0];
                }

                if (!PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "FirstSelectIdolSelectedID"))
                {
                    PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "FirstSelectIdolSelectedID", Game.GameApp.Instance.SelfData.UnlockIdolList[0]);
                }
                
            }

            Game.GameApp.Instance.SelfData._getTalkList();
            // The callback receives msg, the request object, rather than gmsg, and it is not
            // null-checked.
            callback(msg);
        });
    }

    public void GetChatFavorability()
    {
        GetChatFavorability msg = new GetChatFavorability();
        _SendMsg(msg, _GetChatFavorability);
    }

    private void _GetChatFavorability(CWebServiceResult rslt)
    {
        GetChatFavorability msg = _ProcessReceiveMsg(rslt) as GetChatFavorability;
        Listener.OnGetChatFavorability(msg);
    }

    public void SetChatFavorability(int idolID, int chatID)
    {
        SetChatFavorability msg = new SetChatFavorability();
        msg.m_IdolID = idolID;
        msg.m_ChatID = chatID;
        _SendMsg(msg, _SetCharFavorability);
    }

    private void _SetCharFavorability(CWebServiceResult rslt)
    {
        SetChatFavorability msg = _ProcessReceiveMsg(rslt) as SetChatFavorability;
        Listener.OnSetChatFavorability(msg);
    }

    public void GetNewbieGift()
    {
        GetNewbieGift msg = new GetNewbieGift();
        _SendMsg(msg, _GetNewbieGift);
    }

    private void _GetNewbieGift(CWebServiceResult rslt)
    {
        GetNewbieGift msg = _ProcessReceiveMsg(rslt) as GetNewbieGift;
        Listener.OnGetNewbieGift(msg);
    }

    public void UseGift(string giftID, int IdolID, int amount, string optionParam)
    {
        UseGift msg = new UseGift();
        msg.m_GiftID = giftID;
        msg.m_IdolID = IdolID;
        msg.m_Amount = amount;
        msg.m_OptionParam = optionParam;
        _SendMsg(msg, _UseGift);
    }

    private void _UseGift(CWebServiceResult rslt)
    {
        UseGift msg = _ProcessReceiveMsg(rslt) as UseGift;
        // Success is judged by resultCode 0, not by ErrorCode. The album entry for the gift ID
        // then takes m_Amount from the message, and the listener is notified in every case.
        if (msg.resultCode == 0)
        {
            Game.GameApp.Instance.SelfData.CardAlbum[msg.m_GiftID].Amount = msg.m_Amount;
        }
        Listener.OnUseGift(msg);
    }



    //使用快速禮物
    public void UseQuick(int idolid,string str, DateTime PassTime ,int chatid)
    {
        // PassTime is converted to a timestamp before it is sent. The reply is processed but
        // changes no state and notifies no one; the same holds for UseGiftIdol below.
        UseQuick msg = new UseQuick();
        msg.m_IdolId = idolid;
        msg.m_Str  = str;
        msg.m_PassTime = GUtTime.DateTimeToTimeStamp(PassTime);
        msg.m_ChatId = chatid;
        _SendMsg(msg, _UseQuick);
    }

    private void _UseQuick(CWebServiceResult rslt)
    {
        UseQuick msg = _ProcessReceiveMsg(rslt) as UseQuick;
        if (msg.ErrorCode == ErrorCode.None)
        {

        }
    }

    //使用禮物偶像
    public void UseGiftIdol(int idolid, string str, DateTime PassTime, int chatid)
    {
        UseGiftIdol msg = new UseGiftIdol();
        msg.m_IdolId = idolid;
        msg.m_Str = str;
        msg.m_PassTime = GUtTime.DateTimeToTimeStamp(PassTime);
        msg.m_ChatId = chatid;
        _SendMsg(msg, _UseGiftIdol);
    }

    public void _UseGiftIdol(CWebServiceResult rslt)
    {
        UseGiftIdol msg = _ProcessReceiveMsg(rslt) as UseGiftIdol;
        if (msg.ErrorCode == ErrorCode.None)
        {

        }
    }

    //儲存偶像對話
    public void SaveChatIdol(Game.IdolTalkData ITD)
    {
        // Nothing is sent unless SelfData.SaveChatToServer is true. The chat saved is whichever
        // event GetBestNewTalkEvent picks from ITD.
        if (Game.GameApp.Instance.SelfData.SaveChatToServer)
        {
            SaveChatIdol msg = new SaveChatIdol();
            Game.TalkEvent TE = ITD.GetBestNewTalkEvent();
            msg.m_idolid = ITD.GetId;
            msg.m_Chatid = TE.GetChatId;
            msg.m_Creattime = GUtTime.DateTimeToTimeStamp(TE.GetCreatTime);

            _SendMsg(msg, _SaveChatIdol);
        }
    }

    private void _SaveChatIdol(CWebServiceResult rslt)
    {
        SaveChatIdol msg = _ProcessReceiveMsg(rslt) as SaveChatIdol;
        if (msg.ErrorCode == ErrorCode.None)
        {

        }
        // The listener event is null-checked, so this reply may go unobserved, and its ErrorCode
        // is not acted on.
        if (Listener.OnSaveChatIdol != null)
        {
            Listener.OnSaveChatIdol(msg);
        }

    }


    //儲存玩家回覆
    public void SaveChatPlayer(Game.IdolTalkData ITD)
    {
        // Besides the chosen event's answer and answer time, this sends the idol's current heart
        // and heart level from ITD.
        if (Game.GameApp.Instance.SelfData.SaveChatToServer)
        {
            SaveChatPlayer msg = new SaveChatPlayer();
            Game.TalkEvent TE = ITD.GetBestNewTalkEvent();
            msg.m_idolid = ITD.GetId;
            msg.m_Chatid = TE.GetChatId;
            msg.m_playerans = TE.GetPlayerAns;
            msg.m_heart = ITD.GetHeart;
            msg.m_heartlv = ITD.GetHeartLv;
            msg.m_playeranstime = GUtTime.DateTimeToTimeStamp(TE.GetPlayerAnsTime);

            _SendMsg(msg, _SaveChatPlayer);
        }
    }

    private void _SaveChatPlayer(CWebServiceResult rslt)
    {
        SaveChatPlayer msg = _ProcessReceiveMsg(rslt) as SaveChatPlayer;
        if (msg.ErrorCode == ErrorCode.None)
        {
        }
        if (Listener.OnSaveChatPlayer != null)
        {
            Listener.OnSaveChatPlayer(msg);
        }
    }

    //讀取對話
    public void LoadChat(System.Action<WebMsg> callback)
    {
        // The callback runs for every reply, errors included, without a null check. On success the
        // cached idol talk data is cleared and rebuilt.
        LoadChat msg = new LoadChat();
        _SendMsg(msg, (CWebServiceResult rslt) =>
        {
            LoadChat lmsg = _ProcessReceiveMsg(rslt) as LoadChat;
            if (lmsg.ErrorCode == ErrorCode.None)
            {
                // The order matters. LoadChatData looks idols up with SelectIdol after GetIdolTalk
                // has been cleared and refilled by LoadIdolData, and LoadChatGift matches gifts
                // against the talk events that LoadChatData added.
                Game.GameApp.Instance.SelfData.GetIdolTalk.Clear();
                LoadIdolData(lmsg);
                LoadChatData(lmsg);
                LoadChatGift(lmsg);
                Game.GameApp.Instance.SelfData._setTalkList();
            }
            callback(lmsg);
        });
    }

    //偶像
    private void LoadIdolData(LoadChat Msg)
    {
        // Each element of m_IdolData is a JSON object scanned key by key, and unknown keys are
        // ignored. The three values live outside the loop, so a record missing a key keeps the
        // previous record's value. For example, after {IdolID 5, HeartLv 3}, a following {IdolID
        // 6} also gets HeartLv 3.
        int idolid = 0;
        int heartlv = 0;
        int heartexp = 0;
        for (int i = 0; i < Msg.m_IdolData.list.Count; i++)
        {
            JSONObject o = Msg.m_IdolData.list[i] as JSONObject;
            for (int j = 0; j < o.list.Count; j++)
            {

                if (o.keys[j].ToString() == "IdolID")
                {
                    // Numbers are read from the JSON node's n field and truncated by the int cast.
                    idolid = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "HeartLv")
                {
                    heartlv = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "HeartExp")
                {
                    heartexp = (int)((JSONObject)o.list[j]).n;
                }
            }
            Game.IdolTalkData ITD = new Game.IdolTalkData();
            ITD.GetId = idolid;
            // Name and icon come from the local boys data table, not from the reply.
            ITD.GetName = CommonData.Instance.boysDataTable.Get_Name(idolid);
            ITD.GetIcon = CommonData.Instance.boysDataTable.Get_HeadPic(idolid);
            ITD.GetHeart = heartexp;
            ITD.GetHeartLv = heartlv;
            Game.GameApp.Instance.SelfData.GetIdolTalk.Add(ITD);
        }
    }

    //對話
    private void LoadChatData(LoadChat Msg)
    {
        // Uses the same key scan as LoadIdolData, and values carry over between records in the
        // same way. Before any record sets them, heartlv starts at 1 and both times start at
        // DateTime.MinValue.
        int idolid = 0;
        int chatid = 0;
        int heartlv = 1;
        int heart = 0;
        string playerans = string.Empty;
        DateTime creattime = DateTime.MinValue;
        DateTime playeranstime = DateTime.MinValue;
        for (int i = 0; i < Msg.m_LoadChat.list.Count; i++)
        {
            JSONObject o = Msg.m_LoadChat.list[i] as JSONObject;
            for (int j = 0; j < o.list.Count; j++)
            {

                if (o.keys[j].ToString() == "IdolID")
                {
                    idolid = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "ChatID")
                {
                    chatid = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "HeartLv")
                {
                    heartlv = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "Heart")
                {
                    heart = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "PlayerAns")
                {
                    playerans = ((JSONObject)o.list[j]).str;
                }
                else if (o.keys[j].ToString() == "CreatTime")
                {
                    // Timestamps are converted to local time, and the long cast drops any
                    // fraction.
                    creattime = GUtTime.TimeStampToLocalTime((long)((JSONObject)o.list[j]).n);
                }
                else if (o.keys[j].ToString() == "PlayerAnsTime")
                {
                    playeranstime = GUtTime.TimeStampToLocalTime((long)((JSONObject)o.list[j]).n);
                }

            }
            Game.TalkEvent TE = new Game.TalkEvent();
            TE.GetChatId = chatid;
            TE.GetCreatTime = creattime;
            TE.GetEventType = CommonData.Instance.talkDataTable.Get_Type(chatid);
            TE.GetHeart = heart;
            TE.GetHeartLv = heartlv;
            TE.GetPlayerAns = playerans;
            TE.GetPlayerAnsTime = playeranstime;
            // Every loaded event is marked as seen by the player. GetReaded is true only when an
            // answer string exists.
            TE.GetPlayerRead = true;
            TE.GetReaded = playerans == string.Empty ? false : true;
            // An answer string picks the next chat from the talk table's continuation columns. An
            // answer other than "1", "2" or "3", including an empty one, gives -1.
            TE.GetNextChatId = playerans == "1" ? CommonData.Instance.talkDataTable.Get_Continue01(chatid) : playerans == "2" ? CommonData.Instance.talkDataTable.Get_Continue02(chatid) : playerans == "3" ? CommonData.Instance.talkDataTable.Get_Continue01(chatid) : -1;
            // The result is used without a null check below, while LoadChatGift skips records
            // whose idol is not found.
            Game.IdolTalkData ITD = Game.GameApp.Instance.SelfData.SelectIdol(idolid);

            // For an answered event whose type is below 2, the idol's reply delay ends a random
            // number of seconds after the answer, drawn between the chat's MinSec and MaxSec. If
            // that end is still ahead of ServerTime.Now, the event is marked unread again. For
            // example, an answer at 10:00:00 with a draw of 30 ends at 10:00:30, so at 10:00:10
            // the event is unread.
            if (TE.GetPlayerAns != string.Empty && TE.GetEventType < 2)
            {
                ITD.GetDelayEnd = TE.GetPlayerAnsTime.AddSeconds(UnityEngine.Random.Range(CommonData.Instance.talkDataTable.Get_MinSec(TE.GetChatId), CommonData.Instance.talkDataTable.Get_MaxSec(TE.GetChatId)));
                if (ITD.GetDelayEnd > ServerTime.Now.DateTime)
                {
                    TE.GetReaded = false;
                }
            }

            ITD.AddTalkEvent(TE);
        }
    }

    //禮物
    private void LoadChatGift(LoadChat Msg)
    {
        // Gift records use the same key scan, with values carrying over between records. Records
        // whose idol is not found are skipped, and each chat ID gets a TalkGift entry the first
        // time it is seen.
        int idolid = 0;
        int chatid = 0;
        string data = string.Empty;
        DateTime passtime = DateTime.MinValue;
        for (int i = 0; i < Msg.m_LoadGift.list.Count; i++)
        {
            JSONObject o = Msg.m_LoadGift.list[i] as JSONObject;
            for (int j = 0; j < o.list.Count; j++)
            {

                if (o.keys[j].ToString() == "IdolID")
                {
                    idolid = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "ChatID")
                {
                    chatid = (int)((JSONObject)o.list[j]).n;
                }
                else if (o.keys[j].ToString() == "Data")
                {
                    data = ((JSONObject)o.list[j]).str;
                }
                else if (o.keys[j].ToString() == "PassTime")
                {
                    passtime = GUtTime.TimeStampToLocalTime((long)((JSONObject)o.list[j]).n);
                }

            }
            Game.IdolTalkData ITD = Game.GameApp.Instance.SelfData.SelectIdol(idolid);
            if (ITD == null)
                continue;
            if (!ITD.GetTalkGift.ContainsKey(chatid))
            {
                ITD.SetTalkGift(chatid);
            }
            // When the chat has a loaded talk event, a pass time later than the player's answer
            // time stores the data with AddBeforePlayerAns, and any other time stores it with
            // AddAfterPlayerAns. The pass time is stored in its default string form. A gift whose
            // chat has no event keeps only its empty entry.
            if (ITD.FindTalkEventWithChatId(chatid)!=null)
                if (ITD.FindTalkEventWithChatId(chatid).GetPlayerAnsTime < passtime)
                {
                    ITD.GetTalkGift[chatid].AddBeforePlayerAns(data);
                    ITD.GetTalkGift[chatid].AddCreatTime(passtime.ToString());
                }
                else
                {
                    ITD.GetTalkGift[chatid].AddAfterPlayerAns(data);
                    ITD.GetTalkGift[chatid].AddCreatTime(passtime.ToString());
                }
        }
    }


    public void CheckChat(System.Action<WebMsg> callback)
    {
        // When SelfData.CheckChat is false, nothing is sent and the callback is never called.
        // Otherwise the callback gets every reply, errors included.
        if (Game.GameApp.Instance.SelfData.CheckChat)
        {
            CheckChat msg = new CheckChat();
            msg.m_CheckData = Game.GameApp.Instance.SelfData.GetCheckChatData();
            _SendMsg(msg, (CWebServiceResult rslt) =>
            {
                CheckChat cmsg = _ProcessReceiveMsg(rslt) as CheckChat;
                if (cmsg.ErrorCode == ErrorCode.None)
                {
                }
                callback(cmsg);
            });
        }
    }
    private void _CheckChat(CWebServiceResult rslt)
    {
        CheckChat msg = _ProcessReceiveMsg(rslt) as CheckChat;
        if (msg.ErrorCode == ErrorCode.None)
        {
        }
        if (Listener.OnCheckChat != null)
        {
            Listener.OnCheckChat(msg);
        }
    }

    public void GetRandomReward(int rewardID)
    {
        GetRandomReward msg = new GetRandomReward();
        msg.rewardID = rewardID;
        _SendMsg(msg, _GetRandomReward);
    }

    private void _GetRandomReward(CWebServiceResult rslt)
    {
        GetRandomReward msg = _ProcessReceiveMsg(rslt) as GetRandomReward;
        if (msg.ErrorCode == ErrorCode.None)
        {
            // Only the first entry of m_RewardList is applied, so the list must not be empty. The
            // result is reported through OnGetShareGift, and failed replies are dropped without
            // notice.
            Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(msg.m_RewardList[0].ID, msg.m_RewardList[0].Amount);
            Listener.OnGetShareGift(msg);
        }
    }

    public void DrawRandomReward(int drawCount)
    {
        DrawRandomReward msg = new DrawRandomReward();
        msg.drawCount = drawCount;
        _SendMsg(msg, _DrawRandomReward);
    }

    private void _DrawRandomReward(CWebServiceResult rslt)
    {
        // Forwarded to the listener whatever its ErrorCode, as are the replies for the store
        // purchase, marquee info and tutorial step below.
        DrawRandomReward msg = _ProcessReceiveMsg(rslt) as DrawRandomReward;

        Listener.OnDrawRandomReward(msg);
    }

    public void PurchaseStoreProduct(int storeId, int amount, int price)
    {
        PurchaseStoreProduct msg = new PurchaseStoreProduct();
        msg.storeId = storeId;
        msg.amount = amount;
        msg.price = price;
        // storeId, amount and price are all sent as given by the caller. The reply changes no
        // local balance.
        _SendMsg(msg, _PurchaseStoreProduct);
    }

    private void _PurchaseStoreProduct(CWebServiceResult rslt)
    {
        PurchaseStoreProduct msg = _ProcessReceiveMsg(rslt) as PurchaseStoreProduct;

        Listener.OnPurchaseStoreProduct(msg);
    }

    public void GetGatherMarqueeInfo()
    {
        GetGatherMarqueeInfo msg = new GetGatherMarqueeInfo();
        _SendMsg(msg, _GetGatherMarqueeInfo);
    }

    private void _GetGatherMarqueeInfo(CWebServiceResult rslt)
    {
        GetGatherMarqueeInfo msg = _ProcessReceiveMsg(rslt) as GetGatherMarqueeInfo;
        Listener.OnGetGatherMarqueeInfo(msg);
    }

    public void UpdatePlayerTutorialStep(int step)
    {
        UpdatePlayerTutorialStep msg = new UpdatePlayerTutorialStep();
        msg.m_TutorialStep = step;
        // The reply does not update the tutorial step held in SelfData; only the listener hears of
        // it.
        _SendMsg(msg, _UpdatePlayerTutorialStep);
    }

    private void _UpdatePlayerTutorialStep(CWebServiceResult rslt)
    {
        UpdatePlayerTutorialStep msg = _ProcessReceiveMsg(rslt) as UpdatePlayerTutorialStep;
        Listener.OnUpdatePlayerTutorialStep(msg);
    }

    #endregion
}
