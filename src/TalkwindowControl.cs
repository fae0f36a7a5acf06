/*
 * Builds and maintains a scrolling chat log of NGUI line objects under a talk window panel.
 * LoadLogDate turns a list of talk events into idol, player, voice, gift, event and date-separator
 * lines stacked downward. LoadOfficialLogDate does the same for inbox mails, and AddTalkLine
 * appends single lines later. Every line goes into TalkLineMap, and the last entry's y position
 * and background height decide where the next line sits, so lines must be added in display order.
 * The icon texture loads asynchronously: UITextures created before it arrives wait in
 * AddTextureBuff until LoadTextureDone fills them. Scrolling runs through the SetGotoDown
 * delegate, which Update invokes each frame until the target scroll value is reached.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DataProcessing;

/// <summary>
/// Lives on the same GameObject as TalkwindowPage, whose IdolId, Content and GoToEvent it reads
/// directly through GetComponent.
/// </summary>
public class TalkwindowControl : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it refers to the most recently started instance.
    /// </summary>
    public static TalkwindowControl TWC;

    /// <summary>
    /// 暫定 滾動模式
    /// </summary>
    /// 

    public delegate void Eve();
    /// <summary>
    /// Per-frame action run by Update while panel is set. GotoDown, GotoTop and LoadOfficialLogDate
    /// assign it, and the scroll methods set it back to null once the scroll bar reaches the wanted
    /// value.
    /// </summary>
    public Eve SetGotoDown;

    //對話框位置
    public Vector3 Origenpoint;
	//對話框size
    public Vector4 OrigenClip;
	
    //scrollverView
    public TalkwindowPagePanel panel;

    //panel
    public UIPanel TalkwindowUIPanel;

    //draggablePanel
    public UIDraggablePanel TalkwindowUIDraggablePanel;

    //存放對話行
    public List<GameObject> TalkLineMap = new List<GameObject>();

    //僅留存事件專用
    public List<GameObject> EventLineMap = new List<GameObject>();

    //僅留存Idol專用
    public List<GameObject> IdolLineMap = new List<GameObject>();
    
    //僅留存Player專用
    public List<GameObject> PlayerLineMap = new List<GameObject>();
    //是否要捲動到最下新對話行
	private bool ViweNewLine;
    //對話列間距
    private int space;

    /// <summary>
    /// Idol or official icon shared by all lines that show it. While it is null, new icon
    /// UITextures are queued in AddTextureBuff instead of being assigned.
    /// </summary>
    private Texture2D IconTexture;

    /// <summary>
    /// Icon UITextures waiting for LoadTextureDone. Only clear() empties this list.
    /// </summary>
    private List<UITexture> AddTextureBuff = new List<UITexture>();

    /// <summary>
    /// In LoadLogDate this is replaced by the UITexture on panel.TextureBuff, which serves as the
    /// target of the icon download; LoadTextureDone destroys it.
    /// </summary>
    private UITexture Temp = new UITexture();

	/// <summary>
	/// Vertical gap added below each line's background height when the next line is placed. Half of
	/// it, integer-divided to 15, pads GotoDown(GameObject).
	/// </summary>
	private int Loadspace = 30;

    /// <summary>
    /// Newest-line window used by SetHide to keep lines active and by ShowOdlMessage to bound how
    /// many hidden lines it reactivates per call.
    /// </summary>
    private int KeepRange = 20;
    
    /// <summary>
    /// Marker that splits one idol message into several bubbles.
    /// </summary>
    private string[] SSplit = new string[] { "<page>" };

    /// <summary>
    /// Midnight after the date of the last separator shown. Any line created later than this gets a
    /// new date separator first.
    /// </summary>
    private DateTime CheckDate;

    /// <summary>
    /// Write-only alternative to assigning the public panel field.
    /// </summary>
    public TalkwindowPagePanel Setpanel
    {
        set
        {
            panel = value;
        }
    }
	
	/// <summary>
	/// The "TalkwindowControl" key registered here is the same tag LoadLogDate passes to
	/// LoadTexture; OnDestroy cancels the status.
	/// </summary>
	void Start () 
    {
        TWC = this;
        AssetModel.Instance.CheckBundleDownloadStatus("TalkwindowControl");
    }

    /// <summary>
    /// 添加載入
    /// </summary>
    /// <param name="Talkwindow"></param>
    /// <param name="temp"></param>
    public void AddTalkLine(GameObject Talkwindow, GameObject temp)
    {
        // Read before the Talkwindow null check, so temp needs a TalkLineObject even when nothing
        // is added.
        ViweNewLine = temp.GetComponent<TalkLineObject>().REsetTextPoint;

        if (Talkwindow != null)
        {
            
            Vector3 BoundSizePoint = Talkwindow.GetComponent<UIDraggablePanel>().bounds.size;

            if (TalkLineMap == null)
            {
                Debug.Log("TalkMap Error");
                return;
            }


            // Idol lines, recognised by "Idol" in the object name, use the negated offset so they
            // shift the opposite way from player lines.
            int poivionx = GetTalkLineObjXOffSet();
            if (temp.name.IndexOf("Idol") >= 0)
            {
                poivionx *= -1;
            }
            

            float BoundSize;
            //初次
            if (TalkLineMap.Count <= 0)
            {
                // Summed before temp is added, so BoundSize is the total height of the earlier
                // lines. On the first line it is 0, and the object keeps its instantiated
                // position.
                BoundSize = GetBoundSize();

                TalkLineMap.Add(temp);

                // Sub-list routing depends on name substrings. A name containing several of the
                // keywords lands in several lists, and a name containing none lands only in
                // TalkLineMap.
                if (temp.name.IndexOf("Idol") >= 0)
                {
                    IdolLineMap.Add(temp);
                }
                if (temp.name.IndexOf("Player") >= 0)
                {
                    PlayerLineMap.Add(temp);
                }
                if (temp.name.IndexOf("Event") >= 0)
                {
                    EventLineMap.Add(temp);
                }
            }
            //非初次
            else
            {
                BoundSize = GetBoundSize();

                TalkLineMap.Add(temp);

                if (temp.name.IndexOf("Idol") >= 0)
                {
                    IdolLineMap.Add(temp);
                }
                if (temp.name.IndexOf("Player") >= 0)
                {
                    PlayerLineMap.Add(temp);
                }
                if (temp.name.IndexOf("Event") >= 0)
                {
                    EventLineMap.Add(temp);
                }
                
                // Example: two earlier lines with background heights 80 and 100 give
                // (80+30)+(100+30)=240, so temp is placed at y=-240 with the side offset as x.
                temp.transform.localPosition = new Vector3(poivionx, -BoundSize, temp.transform.localPosition.z);
            }
			
			//如果開啟自動捲動
            if (ViweNewLine)
            {
                // The new line's height is the larger of its background and icon y scales. If one
                // of the two is missing, the other is used.
                float NewOjbHeight;

                if (temp.GetComponent<TalkLineObject>().BackGround == null)
                {
                    NewOjbHeight = temp.GetComponent<TalkLineObject>().Icon.transform.localScale.y;
                }
                else if (temp.GetComponent<TalkLineObject>().Icon == null)
                {
                    NewOjbHeight = temp.GetComponent<TalkLineObject>().BackGround.transform.localScale.y;
                }
                else
                {
                    NewOjbHeight = (temp.GetComponent<TalkLineObject>().BackGround.transform.localScale.y > temp.GetComponent<TalkLineObject>().Icon.transform.localScale.y) ? temp.GetComponent<TalkLineObject>().BackGround.transform.localScale.y : temp.GetComponent<TalkLineObject>().Icon.transform.localScale.y;
                }

                // Scrolls only when the new line's bottom passes the panel clip height. Example:
                // BoundSize 240, height 100, clip w 300 gives 340>300 and BeySpace 40. GotoDown
                // then schedules SetScrollValue after 0.25 seconds.
                if (BoundSize + NewOjbHeight > Talkwindow.GetComponent<UIPanel>().clipRange.w)
                {
                    float BeySpace = (BoundSize + NewOjbHeight) - Talkwindow.GetComponent<UIPanel>().clipRange.w;

                    GotoDown(Talkwindow, BeySpace);
                }
            }
            // Runs after every append, so the oldest lines go inactive as the log grows.
            SetHide();
        }
    }
    /// <summary>
    /// Sums each line's background y scale plus Loadspace; every entry must have a BackGround. An
    /// empty list yields 0.
    /// </summary>
    private float GetBoundSize()
    {
        float BoundSize = 0;

        if (TalkLineMap == null || TalkLineMap.Count <= 0)
            return 0;

        for (int i = 0; i < TalkLineMap.Count; i++)
        {
            BoundSize += TalkLineMap[i].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace;
        }
        return BoundSize;
    }
    /// <summary>
    /// 讀取資料
    /// </summary>
    /// <param name="Talkwindow"></param>
    public void LoadLogDate(GameObject Talkwindow, List<Game.TalkEvent> L_GTE)
    {
        // A null window returns before any prefab is loaded or any state is touched.
        if (Talkwindow == null)
            return;
		
        // All prefabs are loaded on each call. Voice lines use their own prefab, while gifts and
        // quick replies reuse the idol or player prefab.
        GameObject TalkLine_IdolPrefabs = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Idol") as GameObject;
        GameObject TalkLine_PlayerPrefabs = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Player") as GameObject;
        GameObject TalkLine_VoicePrefabs = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Voice") as GameObject;
        GameObject TalkLine_EventPrefabs = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Event") as GameObject;

        // The download below fills this UITexture; LoadTextureDone then copies the texture to
        // every queued icon.
        Temp = panel.TextureBuff.GetComponent<UITexture>();

        // Lines built before the callback fires find IconTexture null and are queued; lines built
        // afterward get the texture directly.
        AssetModel.Instance.LoadTexture(Temp, Game.GameApp.Instance.SelfData.SelectIdol(gameObject.GetComponent<TalkwindowPage>().IdolId).GetIcon, WebAsync.DType.Png, "TalkwindowControl", LoadTextureDone);

        GameObject NewObj;

        int poivionx = GetTalkLineObjXOffSet();// 在大螢幕時由於頭像的位置會往右因此將訊息往右邊些
        Game.IdolTalkData IdolTalkDate = Game.GameApp.Instance.SelfData.SelectIdol(gameObject.GetComponent<TalkwindowPage>().IdolId);

        // L_GTE must hold at least one event because its first item is read here. CheckDate
        // becomes the midnight after the first event's day, so the first day gets no separator.
        // The first event dated later than that midnight triggers one.
        CheckDate = DateTime.Parse(L_GTE[0].GetCreatTime.ToString("yyyy/MM/dd")).AddDays(1);
        // Events are rendered strictly in list order, and each new line is placed relative to the
        // previously added one.
        for (int j = 0; j < L_GTE.Count; j++)
        {
            if (Talkwindow != null)
            {
                #region  idol播放對話

                // Event types 0 and 1 take the idol branch; type 2 takes the event branch further
                // down.
                if (L_GTE[j].GetEventType == 0 || L_GTE[j].GetEventType == 1)
                {
                    // Example: a message "A<page>B" yields two pieces and so two idol bubbles with
                    // the same time and ChatId. Empty pieces are dropped.
                    string[] SSS = CommonData.Instance.talkDataTable.Get_Massage(L_GTE[j].GetChatId).Split(SSplit, StringSplitOptions.RemoveEmptyEntries);

                    // With one piece or none, the else branch builds a single line through
                    // SetTalkLine_Idol, which reads the full message from the table again.
                    if (SSS.Length > 1)
                    {
                        for (int q = 0; q < SSS.Length; q++)
                        {
                            CheckAddTalkLine_Date(Talkwindow, L_GTE[j].GetCreatTime);
                            NewObj = NGUITools.AddChild(Talkwindow, TalkLine_IdolPrefabs);
                            // The very first line keeps its prefab position. Each later one sits
                            // under the last entry: for example, a previous y of -200 and a
                            // background height of 90 give -200-(90+30)=-320.
                            if (TalkLineMap.Count > 0)
                            {
                                NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                            }

                            NewObj.GetComponent<TalkLineObject>().time.text = L_GTE[j].GetCreatTime.ToString("HH:mm");
                            NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);
                            NewObj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = SSS[q];
                            NewObj.GetComponent<TalkLineObject>().ChatId = L_GTE[j].GetChatId;

                            #region 修正Obj位置

                            // Init runs after the text is set and before the object joins
                            // TalkLineMap, where the next placement reads this object's BackGround
                            // height.
                            NewObj.GetComponent<TalkLineObject>().Init();

                            #endregion
                            // Icon assignment waits for the download if it has not finished; see
                            // LoadTextureDone.
                            if (IconTexture == null)
                            {
                                AddTextureBuff.Add(NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>());
                            }
                            else
                                NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = IconTexture;

                            NewObj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = L_GTE[j].GetCreatTime.ToString("HH:mm");
                            // Bubble clicks are sent to the page panel, while icon clicks are sent
                            // to this component's GameObject.
                            NewObj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

                            NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;

                            TalkLineMap.Add(NewObj);
                        }
                    }
                    else
                    {
                        CheckAddTalkLine_Date(Talkwindow, L_GTE[j].GetCreatTime);
                        NewObj = NGUITools.AddChild(Talkwindow, TalkLine_IdolPrefabs);
                        if (TalkLineMap.Count > 0)
                        {
                            NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                        }
                        SetTalkLine_Idol(NewObj, L_GTE[j]);

                        NewObj.GetComponent<TalkLineObject>().ChatId = L_GTE[j].GetChatId;

                        #region 修正Obj位置

                        NewObj.GetComponent<TalkLineObject>().Init();

                        #endregion
                        if (IconTexture == null)
                        {
                            AddTextureBuff.Add(NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>());
                        }
                        else
                            NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = IconTexture;

                        NewObj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = L_GTE[j].GetCreatTime.ToString("HH:mm");
                        NewObj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

                        NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;

                        TalkLineMap.Add(NewObj);
                    }
                    //播放人聲
                    if (IdolTalkDate.GetTalkGift != null && IdolTalkDate.GetTalkGift.ContainsKey(L_GTE[j].GetChatId) && IdolTalkDate.GetTalkGift.Count > 0 && IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetBeforPlayerAns.Count > 0)
                    {
                        for (int a = 0; a < IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetBeforPlayerAns.Count; a++)
                        {
                            // The separator check parses the time string with DateTime.Parse,
                            // while the line's own time label goes through
                            // GLib.GUtTime.StringToDateTime.
                            CheckAddTalkLine_Date(Talkwindow, DateTime.Parse(IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetCreatTime[a]));
                            TalkWindowDataClass TWDC = new TalkWindowDataClass();

                            string s = IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetBeforPlayerAns[a];

                            // Classifies the stored string, which chooses the prefab and the side
                            // below.
                            TWDC = m_DataProcessing.TalkWindowGetGiftAndQuictData(s);
                            /*禮物*/
                            if (TWDC.GetType == TalkWindowDataType.IdolGift)
                            {
                                // IdolGift and Voice entries go on the idol side with -poivionx.
                                // Every other type, such as Gift or Quick, uses the player prefab
                                // on the +poivionx side.
                                NewObj = NGUITools.AddChild(Talkwindow, TalkLine_IdolPrefabs);
                                // No empty-list check is needed here because the idol branch above
                                // has already added at least one line.
                                NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);

                                // Dispatches on the already-parsed type to the matching
                                // SetTalkLine_* setter.
                                CheckTalkWindowData(NewObj, IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId], a, TWDC);

                                #region 修正Obj位置

                                NewObj.GetComponent<TalkLineObject>().Init();

                                #endregion

                                NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;

                                TalkLineMap.Add(NewObj);
                                IdolLineMap.Add(NewObj);

                            }
                            else if (TWDC.GetType == TalkWindowDataType.Voice)
                            {
                                NewObj = NGUITools.AddChild(Talkwindow, TalkLine_VoicePrefabs);
                                NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);

                                CheckTalkWindowData(NewObj, IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId], a, TWDC);

                                #region 修正Obj位置

                                NewObj.GetComponent<TalkLineObject>().Init();

                                #endregion

                                NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;

                                TalkLineMap.Add(NewObj);
                                IdolLineMap.Add(NewObj);
                            }
                            else
                            {
                                NewObj = NGUITools.AddChild(Talkwindow, TalkLine_PlayerPrefabs);
                                NewObj.transform.localPosition = new Vector3(poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);

                                CheckTalkWindowData(NewObj, IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId], a, TWDC);

                                #region 修正Obj位置

                                NewObj.GetComponent<TalkLineObject>().Init();

                                #endregion

                                // Player-side gift or quick lines copy the event's read flag into
                                // their read tag.
                                if (L_GTE[j].GetReaded)
                                {
                                    NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(true);
                                }
                                else
                                {
                                    NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);
                                }

                                TalkLineMap.Add(NewObj);
                                PlayerLineMap.Add(NewObj);
                            }
                        }
                    }
                }
                #endregion
                #region 事件處理
                else if (L_GTE[j].GetEventType == 2)
                {
                    // Passing CheckDate itself never exceeds CheckDate, so no separator is
                    // inserted before an event line.
                    CheckAddTalkLine_Date(Talkwindow, CheckDate);
                    NewObj = NGUITools.AddChild(Talkwindow, TalkLine_EventPrefabs);

                    if (TalkLineMap.Count > 0)
                    {
                        // Event lines are centred with x=0 instead of using the side offset.
                        NewObj.transform.localPosition = new Vector3(0, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                    }
                    NewObj.GetComponent<TalkLineObject>().ChatId = L_GTE[j].GetChatId;

                    // Clicking the event background calls TalkwindowPage.GoToEvent through the
                    // Even_Item delegate.
                    NewObj.GetComponent<TalkLineObject>().BackGround.GetComponent<Even_Item>().GoToEvent = new Even_Item.passid(gameObject.GetComponent<TalkwindowPage>().GoToEvent);

                    TalkLineMap.Add(NewObj);
                    // The order of EventLineMap sets the 1-based index SetAVGText uses for each
                    // event's text.
                    EventLineMap.Add(NewObj);
                }
                #endregion
                #region 播放主角對話
                // The player's reply is only drawn for event types 0 and 1, after all the idol
                // lines of that event.
                if (L_GTE[j].GetPlayerAns != string.Empty)
                {
                    if (L_GTE[j].GetEventType == 0 || L_GTE[j].GetEventType == 1)
                    {
                        CheckAddTalkLine_Date(Talkwindow, L_GTE[j].GetCreatTime);
                        NewObj = NGUITools.AddChild(Talkwindow, TalkLine_PlayerPrefabs);
                        // No empty check is needed because the idol lines of this event were
                        // already added.
                        NewObj.transform.localPosition = new Vector3(poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                        SetTalkLine_Player(NewObj, L_GTE[j]);

                        #region 修正Obj位置

                        NewObj.GetComponent<TalkLineObject>().Init();

                        #endregion

                        NewObj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);

                        NewObj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

                        // The player icon is copied from the main page at build time and never
                        // waits in AddTextureBuff.
                        NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = Main.Instance.PageManager.mainPage.GetPlayerIconTexture().mainTexture;

                        if (L_GTE[j].GetReaded)
                        {
                            NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(true);
                        }
                        else
                        {
                            NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);
                        }
                        TalkLineMap.Add(NewObj);
                        PlayerLineMap.Add(NewObj);

                        //播放人聲
                        if (IdolTalkDate != null)
                        {
                            // Lines stored after the player's answer, placed with the same
                            // idol/voice/player split as the earlier loop.
                            if (IdolTalkDate.GetTalkGift.ContainsKey(L_GTE[j].GetChatId) && IdolTalkDate.GetTalkGift.Count > 0 && IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetAfterPlayerAns.Count > 0)
                            {
                                for (int a = 0; a < IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetAfterPlayerAns.Count; a++)
                                {
                                    CheckAddTalkLine_Date(Talkwindow, DateTime.Parse(IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetCreatTime[a]));

                                    TalkWindowDataClass TWDC = new TalkWindowDataClass();

                                    string s = IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId].GetAfterPlayerAns[a];

                                    TWDC = m_DataProcessing.TalkWindowGetGiftAndQuictData(s);
                                    /*禮物*/
                                    if (TWDC.GetType == TalkWindowDataType.IdolGift)
                                    {
                                        NewObj = NGUITools.AddChild(Talkwindow, TalkLine_IdolPrefabs);
                                        NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                                        CheckTalkWindowData(NewObj, IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId], a, TWDC);

                                        #region 修正Obj位置

                                        NewObj.GetComponent<TalkLineObject>().Init();

                                        #endregion

                                        NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;

                                        TalkLineMap.Add(NewObj);
                                        IdolLineMap.Add(NewObj);
                                    }
                                    else if (TWDC.GetType == TalkWindowDataType.Voice)
                                    {
                                        NewObj = NGUITools.AddChild(Talkwindow, TalkLine_VoicePrefabs);
                                        NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                                        CheckTalkWindowData(NewObj, IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId], a, TWDC);

                                        #region 修正Obj位置

                                        NewObj.GetComponent<TalkLineObject>().Init();

                                        #endregion

                                        NewObj.GetComponent<TalkLineObject>().Icon.GetComponent<UIButtonMessage>().target = this.gameObject;

                                        TalkLineMap.Add(NewObj);
                                        IdolLineMap.Add(NewObj);
                                    }
                                    else
                                    {
                                        NewObj = NGUITools.AddChild(Talkwindow, TalkLine_PlayerPrefabs);
                                        NewObj.transform.localPosition = new Vector3(poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);

                                        CheckTalkWindowData(NewObj, IdolTalkDate.GetTalkGift[L_GTE[j].GetChatId], a, TWDC);

                                        #region 修正Obj位置

                                        NewObj.GetComponent<TalkLineObject>().Init();

                                        #endregion

                                        if (L_GTE[j].GetReaded)
                                        {
                                            NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(true);
                                        }
                                        else
                                        {
                                            NewObj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);
                                        }
                                        TalkLineMap.Add(NewObj);
                                        PlayerLineMap.Add(NewObj);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }
        // Event texts are filled once every event line exists, so their numbering covers the whole
        // list.
        SetAVGText();
        
        //無法立刻取得高寬 0.1秒後再做
        object[] sendData ={ 0.1f, Talkwindow };

        // A coroutine started by name takes a single argument, so the delay and the window travel
        // together in an object array.
        StartCoroutine("GoDownAndSetHide", sendData);

    }

    /// <summary>
    /// delay function.
    /// </summary>
    /// <param name="Data"></param>
    /// <returns></returns>
    private IEnumerator GoDownAndSetHide(object[] Data)
    {
        // Unpacks in the order the array was built: delay first, then window.
        float waittime = (float)Data[0];
        GameObject talkwindow = (GameObject)Data[1];

        yield return new WaitForSeconds(waittime);

        float BSize = talkwindow.GetComponent<UIDraggablePanel>().bounds.size.y;
        float CSize = talkwindow.GetComponent<UIPanel>().clipRange.w;
        // Jumps straight to the bottom only when the content is taller than the clip area. Either
        // way, older lines are hidden afterwards.
        if (talkwindow.GetComponent<UIDraggablePanel>().bounds.size.y > talkwindow.GetComponent<UIPanel>().clipRange.w)
        {
            GotoDown(talkwindow);
        }
        SetHide();
    }

    public void SetScrollValue()
    {
        // The delegate is cleared only once the bar reports 1 within 0.0001. If the bar adjusts
        // the value, Update calls this again on the next frame.
        panel.ScrollBar.scrollValue = 1;

        if (1f - panel.ScrollBar.scrollValue <= 0.0001f)
        {
            SetGotoDown = null;
        }
    }

    public void SetScrollToTop()
    {
        // Same rule toward 0: the delegate stays set, and Update retries each frame until the bar
        // reports a value at or below 0.0001.
        panel.ScrollBar.scrollValue = 0;

        if (panel.ScrollBar.scrollValue <= 0.0001f)
        {
            SetGotoDown = null;
        }
    }

    /// <summary>
    /// 讀取公告資料
    /// </summary>
    /// <param name="Talkwindow"></param>
    public void LoadOfficialLogDate(GameObject Talkwindow, List<Game.TalkEvent> L_GTE)
    {
        if (Talkwindow == null)
            return;

        // Every mail uses the mail prefab, with the idol-side x offset.
        GameObject TalkLine_IdolPrefabs = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Mail") as GameObject;

        // The official icon is loaded synchronously, so lines get it at once unless the resource
        // is missing, in which case they queue in AddTextureBuff.
        IconTexture = Resources.Load("Picture/OfficialIcon") as Texture2D;

        int poivionx = GetTalkLineObjXOffSet();// 在大螢幕時由於頭像的位置會往右因此將訊息往右邊些

        // Mail ids are sorted ascending, so display order follows the id and not the dictionary's
        // enumeration order.
        List<int> MailIDSort = new List<int>();

        foreach (KeyValuePair<int, Game.Mail> kp in Game.GameApp.Instance.SelfData.Inbox)
        {
            MailIDSort.Add(kp.Key);
        }
        MailIDSort.Sort();

        for (int j = 0; j < MailIDSort.Count; j++)
        {
            if (Talkwindow != null)
            {
                GameObject NewObj = NGUITools.AddChild(Talkwindow, TalkLine_IdolPrefabs);
                if (TalkLineMap.Count > 0)
                {
                    NewObj.transform.localPosition = new Vector3(-poivionx, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);
                }
                else
                {
                    // The first mail keeps the prefab y position but still takes the side offset.
                    NewObj.transform.localPosition = new Vector3(-poivionx, NewObj.transform.localPosition.y, NewObj.transform.localPosition.z);
                }

                SetTalkLine_Official(NewObj, Game.GameApp.Instance.SelfData.Inbox[MailIDSort[j]]);

                NewObj.GetComponent<TalkLineObject>().ChatId = Game.GameApp.Instance.SelfData.Inbox[MailIDSort[j]].MailID;

                // 設定資料 附件與獎勵
                Debug.Log("mail type:" + Game.GameApp.Instance.SelfData.Inbox[MailIDSort[j]].m_Attachment.m_Type);

                int type = Game.GameApp.Instance.SelfData.Inbox[MailIDSort[j]].m_Attachment.m_Type;

                // Attachment type 100 shows neither badge, 101 shows only Reward, and any other
                // nonzero type shows Attachment until AttachmentGot is true.
                if (type == 100)
                {
                    NewObj.GetComponent<TalkLineObject>().Attachment.SetActive(false);
                    NewObj.GetComponent<TalkLineObject>().Reward.SetActive(false);
                }
                else if (type == 101)
                {
                    NewObj.GetComponent<TalkLineObject>().Attachment.SetActive(false);
                    NewObj.GetComponent<TalkLineObject>().Reward.SetActive(true);
                }
                else
                {
                    NewObj.GetComponent<TalkLineObject>().Attachment.SetActive(Game.GameApp.Instance.SelfData.Inbox[MailIDSort[j]].m_Attachment.m_Type != 0 && Game.GameApp.Instance.SelfData.Inbox[MailIDSort[j]].AttachmentGot == false);
                    NewObj.GetComponent<TalkLineObject>().Reward.SetActive(false);
                }

                #region 修正Obj位置

                NewObj.GetComponent<TalkLineObject>().Init();

                #endregion

                TalkLineMap.Add(NewObj);
            }
        }
        // Scrolling is deferred to Update because the content bounds only exceed the clip once the
        // new lines are measured.
        SetGotoDown = new Eve(OfficGotoDown);
    }

    /// <summary>
    /// Polled every frame. It scrolls and clears itself only after the content bounds grow taller
    /// than the clip height; until then it stays set.
    /// </summary>
    public void OfficGotoDown()
    {
        if (panel != null && panel.Talkwindow != null)
        {
            if (panel.Talkwindow.GetComponent<UIDraggablePanel>().bounds.size.y > panel.Talkwindow.GetComponent<UIPanel>().clipRange.w)
            {
                GotoDown();
                SetGotoDown = null;
            }
        }
    }

    void Update()
    {

        // The scroll delegates all use panel.ScrollBar, so nothing runs until panel is assigned.
        if (panel != null)
        {
            if (SetGotoDown != null)
            {
                SetGotoDown();
            }
        }
    }
    /// <summary>
    /// Marks every player-side line as read, but only when the owning page has a Content object.
    /// </summary>
    public void PlayerMsgRead()
    {
        GameObject Content = gameObject.GetComponent<TalkwindowPage>().Content;
        if (Content != null)
        {
            for (int i = 0; i < PlayerLineMap.Count; i++)
            {
                PlayerLineMap[i].GetComponent<TalkLineObject>().ReadTage.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Returns the text between the first fpase and the next bparse after it. Example:
    /// "x&lt;code&gt;AB&lt;/code&gt;y" gives findex 1, subInfo "AB&lt;/code&gt;y", bindex 2 and the
    /// result "AB". An empty input or a missing marker yields an empty string.
    /// </summary>
    private string getCopyText(string info, string fpase, string bparse)
    {
        string result = string.Empty;
        if (info == null || info.Length == 0)
        {
            return string.Empty;
        }

        int findex = info.IndexOf(fpase);
        Debug.Log("findex:" + findex);
        if (findex == -1)
            return result;

        string subInfo = info.Substring(findex + fpase.Length);

        Debug.Log("subInfo:" + subInfo);

        int bindex = subInfo.IndexOf(bparse);
        if (bindex == -1)
            return result;

        result = subInfo.Substring(0, bindex);

        Debug.Log("result:" + result);

        return result;
    }

    /// <summary>
    /// 公告
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="Mail"></param>
    public void SetTalkLine_Official(GameObject Obj, Game.Mail Mail)
    {
        // Mail lines share IconTexture, which LoadOfficialLogDate normally sets before this runs.
        if (IconTexture == null)
        {
            AddTextureBuff.Add(Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>());
        }
        else
        {
            Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = IconTexture;
        }
        // Mail icons get a fixed 92x65 scale that overrides the prefab's.
        Obj.GetComponent<TalkLineObject>().Icon.transform.localScale = new Vector3(92, 65, 1);

        Obj.GetComponent<TalkLineObject>().time.text = Mail.SendTime.ToString("HH:mm");

        // The read tag shows whether the mail's attachment has been collected.
        Obj.GetComponent<TalkLineObject>().ReadTage.SetActive(Mail.AttachmentGot);

        int type = Mail.m_Attachment.m_Type;
        if (type == 100)
        {
            Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = Mail.Title + "\n\n" + Mail.Content;
        }
        else if (type == 101)
        {
            string ctxt = Mail.Content;
            Debug.Log("json:" + ctxt);
            // Type 101 content is a JSON object whose "uic", "code" and "url" strings drive the
            // text and the link.
            LitJson.JsonReader reader = new LitJson.JsonReader(ctxt);
            LitJson.JsonData jsonContent = LitJson.JsonMapper.ToObject(reader);

            string uic = jsonContent["uic"].ToString();
            string code = jsonContent["code"].ToString();
            string url = jsonContent["url"].ToString();

            Debug.Log("uic:" + uic);
            Debug.Log("code:" + code);
            Debug.Log("url:" + url);

            // The link is the table string for url followed by "?code=<code>&id=<account id>".
            string urlx = CommonData.Instance.uiContentTable.FindString(url) + "?code=" + code + "&id=" + Game.GameApp.Instance.SelfData.AccountID;

            // The uic template receives the code as {0} and the link as {1}. Its <code> and <url>
            // markers are used to extract the copy text and the link, then stripped from what is
            // displayed.
            string text = string.Format(CommonData.Instance.uiContentTable.FindString(uic), code, urlx);

            string copyTxt = getCopyText(text, "<code>", "</code>");

            string LinkUrl = getCopyText(text, "<url>", "</url>");

            text = text.Replace("<code>", string.Empty);

            text = text.Replace("</code>", string.Empty);

            text = text.Replace("<url>", string.Empty);

            text = text.Replace("</url>", string.Empty);

            Obj.GetComponent<TalkLineObject>().CopyText = copyTxt;
    
            Obj.GetComponent<TalkLineObject>().LinkUrl = LinkUrl;

            Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1280) + "\n\n" + text;

            // For this type, bubble clicks go to the line object itself as OnLinkClick instead of
            // to the panel.
            Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = Obj;

            Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().functionName = "OnLinkClick";

        }
        else
        {
            Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = Mail.Title + "\n\n" + Mail.Content;

            Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;
        }

        // The attachment label always gets table string 1272 and a fixed colour, whatever the mail
        // type.
        Obj.GetComponent<TalkLineObject>().Attachment.transform.GetChild(0).GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1272);

        Obj.GetComponent<TalkLineObject>().Attachment.transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 0.3019608f, 0.89411765f, 1f);
  
    }

    /// <summary>
    /// Looks the mail up in Inbox by the event's ChatId and shows its title and content.
    /// </summary>
    public void SetTalkLine_Official(GameObject Obj, Game.TalkEvent GTE)
    {
        if (IconTexture == null)
        {
            AddTextureBuff.Add(Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>());
        }
        else
        {
            Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = IconTexture;
        }

        Obj.GetComponent<TalkLineObject>().time.text = GTE.GetCreatTime.ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().ReadTage.SetActive(GTE.GetReaded);

        Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = Game.GameApp.Instance.SelfData.Inbox[GTE.GetChatId].Title + "\n\n" + Game.GameApp.Instance.SelfData.Inbox[GTE.GetChatId].Content;
    }

    /// <summary>
    /// Inserts a "MM/dd (weekday)" separator when CreatTime is later than CheckDate, then moves
    /// CheckDate to the midnight after CreatTime. Example: with CheckDate at the start of day 2, a
    /// 09:00 line on day 2 gets a separator and CheckDate moves to the start of day 3.
    /// </summary>
    public void CheckAddTalkLine_Date(GameObject parent, DateTime CreatTime)
    {
        if (CreatTime > CheckDate)
        {
            GameObject LogDatePrefabs = Resources.Load("UI/Prefabs/talkPrefabs/TalkLine_Date") as GameObject;
            GameObject NewObj = NGUITools.AddChild(parent, LogDatePrefabs);
            NewObj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CreatTime.ToString("MM/dd") + " (" + GetDayOfWeek(CreatTime.DayOfWeek) + ")";

            // TalkLineMap must be non-empty here. That holds in LoadLogDate because the first
            // event never passes the initial CheckDate.
            NewObj.transform.localPosition = new Vector3(0, (TalkLineMap[TalkLineMap.Count - 1].transform.localPosition.y - (TalkLineMap[TalkLineMap.Count - 1].GetComponent<TalkLineObject>().BackGround.transform.localScale.y + Loadspace)), NewObj.transform.localPosition.z);

            NewObj.GetComponent<TalkLineObject>().Init();

            // Separators go only into TalkLineMap, so they count toward SetHide and placement but
            // not toward the per-speaker lists.
            TalkLineMap.Add(NewObj);

            // Formatting to a date string and parsing it back drops the time of day before adding
            // one day.
            CheckDate = DateTime.Parse(CreatTime.ToString("yyyy/MM/dd")).AddDays(1);
        }
    }

    /// <summary>
    /// Answer "1", "2" or "3" selects the matching reply text for the chat. Any other value leaves
    /// the prefab's text in place. The time shown is the answer time, not the creation time.
    /// </summary>
    private void SetTalkLine_Player(GameObject Obj, Game.TalkEvent GTE)
    {
        Obj.GetComponent<TalkLineObject>().time.text = GTE.GetPlayerAnsTime.ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().ReadTage.SetActive(false);

        if (GTE.GetPlayerAns == "1")
        {
            Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Reply01(GTE.GetChatId);
        }
        if (GTE.GetPlayerAns == "2")
        {
            Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Reply02(GTE.GetChatId);
        }
        if (GTE.GetPlayerAns == "3")
        {
            Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Reply03(GTE.GetChatId);
        }
    }

    /// <summary>
    /// BOA false reads the before-answer list and true the after-answer list. Types without a
    /// setter leave the object as built.
    /// </summary>
    private void CheckTalkWindowData(GameObject Obj, Game.TalkGift GTG, int Index, bool BOA)
    {
        TalkWindowDataClass TWDC = new TalkWindowDataClass();
        if (BOA == false)
        {
            string s = GTG.GetBeforPlayerAns[Index];
            TWDC = m_DataProcessing.TalkWindowGetGiftAndQuictData(s);
        }
        else
        {
            string s = GTG.GetAfterPlayerAns[Index];
            TWDC = m_DataProcessing.TalkWindowGetGiftAndQuictData(s);
        }

        if (TWDC.GetType == TalkWindowDataType.Gift)
        {
            SetTalkLine_Gift(Obj, GTG.GetCreatTime[Index], TWDC);
        }
        else if (TWDC.GetType == TalkWindowDataType.IdolGift)
        {
            SetTalkLine_Gift_Idol(Obj, GTG.GetCreatTime[Index], TWDC);
        }
        else if (TWDC.GetType == TalkWindowDataType.Quick)
        {
            SetTalkLine_Quick(Obj, GTG.GetCreatTime[Index], TWDC);
        }
        else if (TWDC.GetType == TalkWindowDataType.Voice)
        {
            SetTalkLine_Voice(Obj, GTG.GetCreatTime[Index], TWDC);
        }
    }

    /// <summary>
    /// Takes data that was already parsed, so the caller's classification and the setter agree
    /// without parsing twice.
    /// </summary>
    private void CheckTalkWindowData(GameObject Obj, Game.TalkGift GTG, int Index, TalkWindowDataClass TWDC)
    {
        if (TWDC.GetType == TalkWindowDataType.Gift)
        {
            SetTalkLine_Gift(Obj, GTG.GetCreatTime[Index], TWDC);
        }
        else if (TWDC.GetType == TalkWindowDataType.IdolGift)
        {
            SetTalkLine_Gift_Idol(Obj, GTG.GetCreatTime[Index], TWDC);
        }
        else if (TWDC.GetType == TalkWindowDataType.Quick)
        {
            SetTalkLine_Quick(Obj, GTG.GetCreatTime[Index], TWDC);
        }
        else if (TWDC.GetType == TalkWindowDataType.Voice)
        {
            SetTalkLine_Voice(Obj, GTG.GetCreatTime[Index], TWDC);
        }
    }

    /// <summary>
    /// Uses the raw stored string as the sprite name, without classifying it.
    /// </summary>
    private void SetTalkLine_Gift(GameObject Obj, Game.TalkGift GTG, int Index, bool BOA)
    {
        // Text is cleared on gift lines, which display a sprite instead; code reading Text on
        // these objects gets null.
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        if (BOA == false)
        {
            Obj.GetComponent<TalkLineObject>().GiftSprite.spriteName = GTG.GetBeforPlayerAns[Index];
        }
        else
        {
            Obj.GetComponent<TalkLineObject>().GiftSprite.spriteName = GTG.GetAfterPlayerAns[Index];
        }
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = GLib.GUtTime.StringToDateTime(GTG.GetCreatTime[Index]).ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);
    }

    /// <summary>
    /// Player-sent gift: the sprite comes from the parsed value and the icon from the main page's
    /// player icon.
    /// </summary>
    private void SetTalkLine_Gift(GameObject Obj, string CreatTime, TalkWindowDataClass TWDC)
    {
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        Obj.GetComponent<TalkLineObject>().GiftSprite.spriteName = TWDC.GetValue;
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = GLib.GUtTime.StringToDateTime(CreatTime).ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);

        Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = Main.Instance.PageManager.mainPage.GetPlayerIconTexture().mainTexture;
    }

    /// <summary>
    /// Idol-sent gift: same as the player gift, but with the idol icon, queued if it has not loaded
    /// yet.
    /// </summary>
    private void SetTalkLine_Gift_Idol(GameObject Obj, string CreatTime, TalkWindowDataClass TWDC)
    {
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        Obj.GetComponent<TalkLineObject>().GiftSprite.spriteName = TWDC.GetValue;
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = GLib.GUtTime.StringToDateTime(CreatTime).ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);

        if (IconTexture == null)
        {
            AddTextureBuff.Add(Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>());
        }
        else
        {
            Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = IconTexture;
        }
    }

    /// <summary>
    /// 設定Voice
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="CreatTime"></param>
    /// <param name="TWDC"></param>
    private void SetTalkLine_Voice(GameObject Obj, string CreatTime, TalkWindowDataClass TWDC)
    {
        // The voice prefab must carry a TalkLine_Voice component, which receives the parsed value
        // as VoiceName.
        Obj.GetComponent<TalkLineObject>().Text = null;
        Obj.GetComponent<TalkLineObject>().GiftSprite.gameObject.SetActive(true);
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = GLib.GUtTime.StringToDateTime(CreatTime).ToString("HH:mm");

        Obj.GetComponent<TalkLine_Voice>().VoiceName = TWDC.GetValue;

        if (IconTexture == null)
        {
            AddTextureBuff.Add(Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>());
        }
        else
        {
            Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = IconTexture;
        }
    }

    private void SetTalkLine_Quick(GameObject Obj, string CreatTime, TalkWindowDataClass TWDC)
    {
        // The parsed value must be an integer table id; int.Parse throws FormatException
        // otherwise.
        Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(int.Parse(TWDC.GetValue));
        Obj.GetComponent<TalkLineObject>().time.GetComponent<UILabel>().text = GLib.GUtTime.StringToDateTime(CreatTime).ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().BCollider.gameObject.GetComponent<UIButtonMessage>().target = panel.gameObject;

        Obj.GetComponent<TalkLineObject>().ReadTage.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(1205);

        Obj.GetComponent<TalkLineObject>().Icon.GetComponent<UITexture>().mainTexture = Main.Instance.PageManager.mainPage.GetPlayerIconTexture().mainTexture;
    }

    /// <summary>
    /// Single idol bubble: the time comes from the event's creation time and the text from the
    /// message table for its ChatId.
    /// </summary>
    private void SetTalkLine_Idol(GameObject Obj, Game.TalkEvent GTE)
    {
        Obj.GetComponent<TalkLineObject>().time.text = GTE.GetCreatTime.ToString("HH:mm");

        Obj.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.talkDataTable.Get_Massage(GTE.GetChatId);
    }

    /// <summary>
    /// A null asset keeps the current IconTexture, which may itself be null, and still writes it to
    /// every queued icon.
    /// </summary>
    private void LoadTextureDone(Texture2D asset)
    {
        if (asset != null)
        {
            IconTexture = asset;
        }

        for (int i = 0; i < AddTextureBuff.Count; i++)
        {
            AddTextureBuff[i].mainTexture = IconTexture;
        }

        // Temp is destroyed after the texture is copied out of it and cleared, so a later
        // LoadLogDate must fetch a new one from panel.TextureBuff.
        GameObject.Destroy(Temp);
        Temp = null;
    }

    /// <summary>
    /// 設定位置
    /// </summary>
    /// <param name="Talkwindow"></param>
    /// <param name="NewOjbHeight"></param>
    public void GotoDown(GameObject Talkwindow, float NewOjbHeight)
    {
        // Delays the scroll by 0.25 seconds so the new line is in place first; SetScrollValue then
        // runs once via Invoke.
        Invoke("SetScrollValue", 0.25f);
    }

    public void GotoTop()
    {
        // ForceUpdate refreshes the bar before its value is compared.
        panel.ScrollBar.ForceUpdate();

        if (panel.ScrollBar.scrollValue == 0)
        {
            // A value already at 0 is moved to 0.001, so the next frame's assignment of 0 in
            // SetScrollToTop changes it.
            panel.ScrollBar.scrollValue = 0.001f;
        }
        SetGotoDown = new Eve(SetScrollToTop);
    }

    public void GotoDown()
    {
        panel.ScrollBar.ForceUpdate();
        // A value already at 1 is moved to 0.999, so SetScrollValue's assignment of 1 on the next
        // frame changes it.
        if (panel.ScrollBar.scrollValue == 1f)
        {
            panel.ScrollBar.scrollValue = 0.999f;
        }
        SetGotoDown = new Eve(SetScrollValue);
    }

    public void GotoDown(GameObject Talkwindow)
    {
        // Example with origin y 0, bounds height 800, clip height 600: the window moves to
        // 0+800-600+15=215. The clip centre below becomes -(300+800-600)=-500, so the view shows
        // the bottom of the content.
        Talkwindow.transform.localPosition = new Vector3(0, (Origenpoint.y + Talkwindow.GetComponent<UIDraggablePanel>().bounds.size.y) - Talkwindow.GetComponent<UIPanel>().clipRange.w + Loadspace / 2, Talkwindow.transform.localPosition.z);

        Talkwindow.GetComponent<UIPanel>().clipRange = new Vector4(0f, -((Talkwindow.GetComponent<UIPanel>().clipRange.w / 2) + Talkwindow.GetComponent<UIDraggablePanel>().bounds.size.y - Talkwindow.GetComponent<UIPanel>().clipRange.w), Talkwindow.GetComponent<UIPanel>().clipRange.z, Talkwindow.GetComponent<UIPanel>().clipRange.w);
    }

    //關閉資料
    public void UpdatePositionAfterCloset()
    {
        Vector3 NowVector = panel.Talkwindow.transform.localPosition;
        if (NowVector.y - Origenpoint.y < 0.1f)
        {
            panel.Talkwindow.transform.localPosition = Origenpoint;
            panel.Talkwindow.GetComponent<UIPanel>().clipRange = OrigenClip;
        }
        else if ((NowVector.y - Origenpoint.y > 0.1f))
        {
            if (panel.Talkwindow.GetComponent<UIDraggablePanel>().bounds.size.y < panel.Talkwindow.GetComponent<UIPanel>().clipRange.w)
            {
                panel.Talkwindow.transform.localPosition = Origenpoint;
                panel.Talkwindow.GetComponent<UIPanel>().clipRange = OrigenClip;
            }
        }
    }
    /// <summary>
    /// Hides lines from the oldest forward, stopping once i exceeds Count-KeepRange. Example: 25
    /// lines hide indices 0 to 5 and leave 19 active. With fewer than KeepRange lines, nothing is
    /// hidden.
    /// </summary>
    private void SetHide()
    {
        for (int i = 0; i < TalkLineMap.Count; i++)
        {
            if (i > (TalkLineMap.Count - KeepRange))
            {
                return;
            }
            TalkLineMap[i].SetActive(false);
        }
    }
    /// <summary>
    /// Shifts every line by the first line's y so the first sits at y=0; for example, a first line
    /// at -50 moves every line up by 50. The list must not be empty.
    /// </summary>
    public void resize()
    {
        Vector3 ResizeF = TalkLineMap[0].transform.localPosition;

        for (int i = 0; i < TalkLineMap.Count; i++)
        {
            TalkLineMap[i].transform.localPosition = new Vector3(TalkLineMap[i].transform.localPosition.x, TalkLineMap[i].transform.localPosition.y - ResizeF.y, TalkLineMap[i].transform.localPosition.z);
        }
    }
    /// <summary>
    /// Records the panel components and the starting position and clip. UpdatePositionAfterCloset,
    /// ReSetTalkWindowPoint and GotoDown(GameObject) restore or offset from these values.
    /// </summary>
    public void init(GameObject talkwindow)
    {
        GameObject TF = talkwindow;
        TalkwindowUIDraggablePanel = TF.GetComponent<UIDraggablePanel>();
        TalkwindowUIPanel = TF.GetComponent<UIPanel>();

        Origenpoint = TF.transform.localPosition;
        OrigenClip = TF.GetComponent<UIPanel>().clipRange;
    }

    /// <summary>
    /// Destroys the line objects but keeps their entries in the lists; clear() is what empties
    /// them.
    /// </summary>
    public void LineDestroyImmediate()
    {
        for (var i = 0; i < TalkLineMap.Count; i++)
        {
            GameObject.DestroyImmediate(TalkLineMap[i]);
        }
    }
    /// <summary>
    /// Restores the position and clip captured by init.
    /// </summary>
    public void ReSetTalkWindowPoint()
    {
        panel.Talkwindow.transform.localPosition = Origenpoint;
        panel.Talkwindow.GetComponent<UIPanel>().clipRange = OrigenClip;
    }
    /// <summary>
    /// Opens a message box under GUI2Panel with title table string 188 and the given text. The
    /// caller receives the new object.
    /// </summary>
    public GameObject ShowGiftListBox(string s)
    {
        GameObject ShowBoxPrefabs = Resources.Load("UI/Prefabs/ShowBox") as GameObject;
        GameObject NewObj = NGUITools.AddChild(Main.Instance.PageManager.GUI2Panel, ShowBoxPrefabs);
        NewObj.GetComponent<ShowBox>().Title.text = CommonData.Instance.uiContentTable.FindString(188);
        NewObj.GetComponent<ShowBox>().Tip.text = string.Empty;
        NewObj.GetComponent<ShowBox>().Message.text = s;
        NewObj.GetComponent<ShowBox>().SetResult(false);
        return NewObj;
    }
    /// <summary>
    /// Drops all references without destroying objects. IconTexture is reset, so the next load
    /// queues icons again until its texture arrives.
    /// </summary>
    public void clear()
    {
        TalkLineMap.Clear();
        PlayerLineMap.Clear();
        EventLineMap.Clear();
        IdolLineMap.Clear();
        AddTextureBuff.Clear();
        IconTexture = null;
    }
    private int GetTalkLineObjXOffSet()
    {
        // Uses the height/width ratio. Example: 1280x800 gives 1.6 and an offset of 40, 1600x960
        // gives about 1.667 and 20, and 1920x1080 gives about 1.778 and 0. Any ratio up to 1.5,
        // including landscape, also gives 0.
        float s = (float)Screen.height / (float)Screen.width;
        if ((s > 1.5f) && (s <= 1.63f))
        {
            return 40;
        }
        else if ((s > 1.63f) && (s <= 1.73f))
        {
            return 20;
        }
        else if ((s > 1.73f) && (s <= 1.8f))
        {
            return 0;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Maps the weekday to the single character shown in the date separator.
    /// </summary>
    private string GetDayOfWeek(DayOfWeek DOK)
    {
        if (DOK == DayOfWeek.Monday)
        {
            return "一";
        }
        if (DOK == DayOfWeek.Tuesday)
        {
            return "二";
        }
        if (DOK == DayOfWeek.Wednesday)
        {
            return "三";
        }
        if (DOK == DayOfWeek.Thursday)
        {
            return "四";
        }
        if (DOK == DayOfWeek.Friday)
        {
            return "五";
        }
        if (DOK == DayOfWeek.Saturday)
        {
            return "六";
        }
        if (DOK == DayOfWeek.Sunday)
        {
            return "日";
        }
        return string.Empty;
    }
    /// <summary>
    /// Numbers event lines from 1 in EventLineMap order and takes each label from the idol's
    /// SelectAVGIconText for that number. Running it again renumbers from 1.
    /// </summary>
    public void SetAVGText()
    {
        int i = 0;
        foreach (var a in EventLineMap)
        {
            a.GetComponent<TalkLineObject>().Text.GetComponent<UILabel>().text = CommonData.Instance.uiContentTable.FindString(Game.GameApp.Instance.SelfData.SelectIdol(gameObject.GetComponent<TalkwindowPage>().IdolId).SelectAVGIconText(++i));
        }
    }
    /// <summary>
    /// Walks from the newest line backward and reactivates hidden lines. It stops only when the
    /// counter drops below zero, so up to KeepRange+1 lines come back per call. Example: with 50
    /// lines and indices 0 to 30 hidden, indices 30 down to 10 reappear.
    /// </summary>
    public void ShowOdlMessage()
    {
        if (TalkLineMap == null || TalkLineMap.Count <= 0)
            return;

        int TempKeepRange = KeepRange;
        for (int i = TalkLineMap.Count - 1; i >= 0; i--)
        {
            if (TempKeepRange < 0)
            {
                return;
            }
            else
            {
                if (TalkLineMap[i].activeSelf == false)
                {
                    TalkLineMap[i].SetActive(true);
                    --TempKeepRange;
                }
            }
        }
    }
    void OnDestroy()
    {
        // Matches the registration made in Start.
        AssetModel.Instance.CancelBundleDownloadStatus();
    }
}
