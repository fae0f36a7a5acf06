/*
 * Builds the panel's scrollable two-column grid: one slot for each focused idol, then a final slot
 * in add mode. Start calls _Init, which asks the server for competitor abilities for the current
 * gather activity. OnGotRankData turns the reply into per-stat rankings, creates the slots from
 * player data, sizes the drag range and then signals the end of initialisation. Slot clicks are
 * forwarded through the public delegate fields that the owning page assigns. A star click removes
 * a favourite here after a confirm dialog. The add-mode slot is always last, so the slot count
 * minus one equals the number of focused idols.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyFavoriteIdolPagePanel : MonoBehaviour {
    public delegate void OnInitStart();
    public delegate void OnInitEnd();
    public delegate void OnIdolClick(int idolID);
    public delegate void OnRankClick(int idolID);
    public delegate void OnStarClick(int idolID);
    public delegate void OnTalkClick(int idolID);
    public delegate void OnLevelInfoClick();
    public delegate void OnAddSlotClick();

    public OnInitStart m_OnInitStart;
    public OnInitEnd m_OnInitEnd;
    public OnIdolClick m_OnIdolClick;
    public OnRankClick m_OnRankClick;
    public OnStarClick m_OnStarClick;
    public OnTalkClick m_OnTalkClick;    
    public OnLevelInfoClick m_OnLevelInfoClick;
    public OnAddSlotClick m_OnAddSlotClick;

    public UnityEngine.Animation m_Animation;
    public GameObject m_Content;
    public UIDragObject m_DragBound;
    /// <summary>
    /// Y limits for the drag target. They hold inspector values until _CalDragBound overwrites them
    /// when the content is taller than the view.
    /// </summary>
    public float m_MinDragOffset, m_MaxDragOffset;
    public GameObject m_SlotParent;
    public GameObject m_MyFavoriteIdolSlotListPrefab;


    /// <summary>
    /// Slots in grid order, idol slots first and the add-mode slot last. Each slot's position is
    /// derived from its index.
    /// </summary>
    List<MyFavoriteIdolSlot> m_MyFavoriteIdolSlotList = new List<MyFavoriteIdolSlot>();

    void _LimitDragBound()
    {
        // Clamps the dragged content's local y into [m_MinDragOffset, m_MaxDragOffset]. For
        // example, with limits 0 and 120, a y of 150 becomes 120 and a y of -20 becomes 0.
        Vector3 tPos = m_DragBound.target.transform.localPosition;
        if (tPos.y < m_MinDragOffset)
        {
            tPos.y = m_MinDragOffset;            
        }
        if (tPos.y > m_MaxDragOffset)
        {
            tPos.y = m_MaxDragOffset;
        }
        m_DragBound.target.transform.localPosition = tPos;
    }

    void _CalDragBound()
    {
        float TotalHeight = 0f;

        // Rows are the slot count divided by 2, rounded up. The height is 515 per row plus 50. For
        // example, 3 idols plus the add slot make 4 slots, 2 rows and a height of 1080.
        int row = m_MyFavoriteIdolSlotList.Count / 2;
        if ((m_MyFavoriteIdolSlotList.Count % 2) != 0)
        {
            row = row + 1;
        }
        TotalHeight = 515 * row;
        TotalHeight = TotalHeight + 50;

        float tParentHeight = m_DragBound.gameObject.GetComponent<BoxCollider>().size.y;
        // When the grid fits inside the drag collider, dragging is turned off on the bound and on
        // every slot, and Update stops clamping.
        if (TotalHeight <= tParentHeight)
        {
            m_DragBound.enabled = false;
            for (int i = 0; i < m_MyFavoriteIdolSlotList.Count; i++)
            {
                m_MyFavoriteIdolSlotList[i].EnableDragArea(false);
            }
        }
        else
        {
            m_DragBound.enabled = true;
            for (int i = 0; i < m_MyFavoriteIdolSlotList.Count; i++)
            {
                m_MyFavoriteIdolSlotList[i].EnableDragArea(true);
            }
            m_MinDragOffset = 0f;
            // Otherwise the content can move from 0 up to the overflow. For example, a height of
            // 1080 in a 960-high collider gives a maximum offset of 120.
            m_MaxDragOffset = (TotalHeight - tParentHeight);
        }
    }

    int _FindRank(List<int> rankList, int idolID)
    {
        // Returns the idol's 1-based position in a best-first list, or -1 if the idol is absent.
        // For example, in [12,7,3], idol 7 has rank 2.
        int tRank = -1;
        for (int i = 0; i < rankList.Count; i++)
        {
            if (rankList[i] == idolID)
            {
                tRank = i + 1;
                break;
            }
        }

        return tRank;
    }

    bool _IsIdolUnlock(int idolID)
    {
        // An idol is unlocked when its id appears in the player's idol talk list, and that decides
        // whether the slot's talk button is enabled.
        bool bIsUnlock = false;
        for (int i = 0; i < Game.GameApp.Instance.SelfData.GetIdolTalk.Count; i++)
        {
            if (Game.GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID)
            {
                bIsUnlock = true;
                break;
            }
        }
        return bIsUnlock;
    }



    void _AddSlot(int idolID)
    {
        GameObject tSlotObj = Instantiate(m_MyFavoriteIdolSlotListPrefab) as GameObject;
        MyFavoriteIdolSlot tSlot = tSlotObj.GetComponent<MyFavoriteIdolSlot>();
        // The slot is named after its index, and the column and row come from that index. For
        // example, the third slot (index 2) sits at (0,-515,1) and the fourth at (360,-515,1).
        tSlot.name = "Slot" + m_MyFavoriteIdolSlotList.Count.ToString();
        tSlot.gameObject.transform.parent = m_SlotParent.transform;

        int colPos = m_MyFavoriteIdolSlotList.Count % 2;
        int rowPos = m_MyFavoriteIdolSlotList.Count / 2;
        tSlot.gameObject.transform.localPosition = new Vector3(360f * (float)colPos, -515f * (float)rowPos, 1f);
        tSlot.gameObject.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
        tSlot.gameObject.transform.localScale = Vector3.one;

        tSlot.SetUpDragArea(m_DragBound.target);
        string tName = CommonData.Instance.boysDataTable.Data[idolID].m_Name;

        // Each slot receives its idol's rank in beauty, fashion, vital, action and total value.
        // The rank lists must already be filled, which OnGotRankData ensures before calling this.
        tSlot.EnableTalkButton(_IsIdolUnlock(idolID));
        tSlot.SetUp(idolID,
                    _FindRank(m_RankBeautyList, idolID),
                    _FindRank(m_RankFashionList, idolID),
                    _FindRank(m_RankVitalList,idolID),
                    _FindRank(m_RankActionList, idolID),
                    _FindRank(m_RankTotalValueList, idolID));

        tSlot.m_OnIdolClick = OnSlotIdolClick;
        tSlot.m_OnRankClick = OnSlotRankClick;
        tSlot.m_OnStarClick = OnSlotStarClick;
        tSlot.m_OnTalkClick = OnSlotTalkClick;
        tSlot.m_OnLevelInfoClick = OnSlotLevelInfoClick;

        m_MyFavoriteIdolSlotList.Add(tSlot);
    }
    void _AddSlotUseAddMode()
    {
        GameObject tSlotObj = Instantiate(m_MyFavoriteIdolSlotListPrefab) as GameObject;
        MyFavoriteIdolSlot tSlot = tSlotObj.GetComponent<MyFavoriteIdolSlot>();
        tSlot.name = "Slot" + m_MyFavoriteIdolSlotList.Count.ToString();
        tSlot.gameObject.transform.parent = m_SlotParent.transform;

        int colPos = m_MyFavoriteIdolSlotList.Count % 2;
        int rowPos = m_MyFavoriteIdolSlotList.Count / 2;
        tSlot.gameObject.transform.localPosition = new Vector3(360f * (float)colPos, -515f * (float)rowPos, 1f);
        tSlot.gameObject.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
        tSlot.gameObject.transform.localScale = Vector3.one;

        tSlot.SetUpDragArea(m_DragBound.target);
        // The add-mode slot gets only the add-slot callback; none of the idol callbacks are wired.
        tSlot.SetUpUseAddMode();
        tSlot.m_OnAddSlotClick = OnSlotAddSlotClick;

        m_MyFavoriteIdolSlotList.Add(tSlot);
    }
    void _RefreshSlotPosition()
    {
        // Recomputes every slot's position from its current index, so the grid closes up after a
        // removal.
        for (int i = 0; i < m_MyFavoriteIdolSlotList.Count; i++)
        {
            int colPos = i % 2;
            int rowPos = i / 2;
            m_MyFavoriteIdolSlotList[i].gameObject.transform.localPosition = new Vector3(360f * (float)colPos, -515f * (float)rowPos, 1f);
        }
    }

   public int _GetNowGaterInfo()
    {        
        // Returns the ID of the first gather activity, in table enumeration order, whose start and
        // end strictly enclose the current server time. Returns -1 when none does.
        foreach (KeyValuePair<int, Game.GatherActivityInfo > nowGatherInfo in CommonData.Instance.GatherActivityTable.Data)
        {
            System.DateTime currentDate = GLib.GUtTime.StringToDateTime(ServerTime.Now.ToString());

            if (currentDate > nowGatherInfo.Value.m_StartTime && currentDate < nowGatherInfo.Value.m_EndTime)
            {
                return nowGatherInfo.Value.m_ID;
            }                                     
        }
        return -1;
    }

   public bool ReSetUpFromPlayerData()
   {
       int tTotalNumber = Game.GameApp.Instance.SelfData.GetForcusIdolAmount();
       // Compares the focused-idol count with the slot count minus the add slot. For example, 3
       // focused idols and 4 slots give false. An empty list, as before the rank data arrives,
       // gives true.
       if (tTotalNumber != (m_MyFavoriteIdolSlotList.Count - 1))
       {
           return true;
       }
       return false;
   }

    void _SetUpFromPlayerData()
    {
        List<int> FoucusList = new List<int>();
        int tTotalNumber = Game.GameApp.Instance.SelfData.GetForcusIdolAmount();
        for (int i = 0; i < tTotalNumber; i++)
        {
            // Focused idol ids are read from PlayerPrefs under the account ID plus
            // "UserSelectIdol" plus the index. A missing key reads as 0.
            int tFoucusIdolID = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "UserSelectIdol" + i);
            FoucusList.Add(tFoucusIdolID);
        }


        m_MyFavoriteIdolSlotList.Clear();
        for (int i = 0; i < FoucusList.Count; i++)
        {
            _AddSlot(FoucusList[i]);
        }
        // The add-mode slot is appended after the idol slots, and the drag range is then sized for
        // the full grid.
        _AddSlotUseAddMode();
        _CalDragBound();
    }



    List<Game.idolAbilityInfo> m_IdolRankData = new List<Game.idolAbilityInfo>();
    /// <summary>
    /// Idol ids in best-first order, one list for each stat, filled by OnGotRankData.
    /// </summary>
    List<int> m_RankTotalValueList = new List<int>();
    List<int> m_RankBeautyList = new List<int>();
    List<int> m_RankFashionList = new List<int>();
    List<int> m_RankActionList = new List<int>();
    List<int> m_RankVitalList = new List<int>();

    /// <summary>
    /// i is the stat comparison. When it is not zero it is returned unchanged; when it is zero, the
    /// ids decide. Callers negate the result, giving the higher stat first. For equal stats with
    /// ids 4 and 9, the method returns -1, which negated puts 9 ahead of 4.
    /// </summary>
    int _RankCompare(Game.idolAbilityInfo idolx, Game.idolAbilityInfo idoly, int i)
    {
        if (i == 0)
        {
            if (idolx.id > idoly.id)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return i;
        }
    }

    void _Init()
    {
        if (m_OnInitStart != null)
        {
            // The page's handler shows a waiting box here, and m_OnInitEnd closes it later.
            m_OnInitStart();
        }
        // The listener is set before the request goes out. The request is keyed by the currently
        // active gather activity, or -1 if none.
        Game.GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = OnGotRankData;
        Game.GameApp.Instance.MsgHandler.GetCompetitorAbility(_GetNowGaterInfo());
    }

    void OnGotRankData(WebMsg msg)
    {
        Game.GetCompetitorAbility tMsg = (Game.GetCompetitorAbility)msg;
        m_IdolRankData.Clear();
        m_RankTotalValueList.Clear();
        m_RankBeautyList.Clear();
        m_RankFashionList.Clear();
        m_RankActionList.Clear();
        m_RankVitalList.Clear();


        Game.idolAbilityInfo temp;
        foreach (var idolInfo in tMsg.m_CompetitorInfo)
        {
            temp = new Game.idolAbilityInfo();
            temp.id = idolInfo.ID;
            temp.idolName = CommonData.Instance.boysDataTable.Data[temp.id].m_Name;
            temp.picName = CommonData.Instance.boysDataTable.Data[temp.id].m_HeadPic;
            temp.bodyPicName = CommonData.Instance.boysDataTable.Data[temp.id].m_BodyPic;

            temp.Beauty = idolInfo.Beauty;
            temp.Fashion = idolInfo.Fashion;
            temp.Action = idolInfo.Action;
            temp.Vital = idolInfo.Vital;
            // Total value is the sum of the four stats. It is computed here, not read from the
            // message.
            temp.TotalValue = temp.Beauty + temp.Fashion + temp.Action + temp.Vital;

            m_IdolRankData.Add(temp);
        }

        //total rank data
        m_IdolRankData.Sort((Game.idolAbilityInfo x, Game.idolAbilityInfo y) => { return -_RankCompare(x, y, x.TotalValue.CompareTo(y.TotalValue)); });
        for (int i = 0; i < m_IdolRankData.Count; i++)
        {
            m_RankTotalValueList.Add(m_IdolRankData[i].id);
        }
        //beauty rank data
        m_IdolRankData.Sort((Game.idolAbilityInfo x, Game.idolAbilityInfo y) => { return -_RankCompare(x, y, x.Beauty.CompareTo(y.Beauty)); });
        for (int i = 0; i < m_IdolRankData.Count; i++)
        {
            m_RankBeautyList.Add(m_IdolRankData[i].id);
        }

        //fashion rank data
        m_IdolRankData.Sort((Game.idolAbilityInfo x, Game.idolAbilityInfo y) => { return -_RankCompare(x, y, x.Fashion.CompareTo(y.Fashion)); });
        for (int i = 0; i < m_IdolRankData.Count; i++)
        {
            m_RankFashionList.Add(m_IdolRankData[i].id);
        }

        //action rank data
        m_IdolRankData.Sort((Game.idolAbilityInfo x, Game.idolAbilityInfo y) => { return -_RankCompare(x, y, x.Action.CompareTo(y.Action)); });
        for (int i = 0; i < m_IdolRankData.Count; i++)
        {
            m_RankActionList.Add(m_IdolRankData[i].id);
        }

        //vital rank data
        m_IdolRankData.Sort((Game.idolAbilityInfo x, Game.idolAbilityInfo y) => { return -_RankCompare(x, y, x.Vital.CompareTo(y.Vital)); });
        for (int i = 0; i < m_IdolRankData.Count; i++)
        {
            m_RankVitalList.Add(m_IdolRankData[i].id);
        }

        // Slots are created only after all five rankings exist, because _AddSlot looks each idol
        // up in them.
        _SetUpFromPlayerData();
        RefreshRedPoint();
        if (m_OnInitEnd != null)
        {
            m_OnInitEnd();
        }
    }
    
    void OnSlotIdolClick(int idolID)
    {
        if (m_OnIdolClick != null)
        {
            m_OnIdolClick(idolID);
        }
    }

    void OnSlotRankClick(int idolID)
    {
        if (m_OnRankClick != null)
        {
            m_OnRankClick(idolID);
        }
    }

    int m_LastDeleteIdolID = -1;

    void OnSlotStarClick(int idolID)
    {        
        string title = CommonData.Instance.uiContentTable.Data[214].m_Content;
        // The idol is remembered so that OnConfirmStarAreaClick, called by name from the dialog,
        // knows which favourite to remove.
        m_LastDeleteIdolID = idolID;
        CDaemon<CUIManager>.Instance.UIMessage(transform, string.Empty, title.Replace("<idol>", CommonData.Instance.boysDataTable.Data[idolID].m_Name), CommonData.Instance.uiContentTable.Data[25].m_Content, CommonData.Instance.uiContentTable.Data[26].m_Content, gameObject, "OnConfirmStarAreaClick", true);        
    }

    void OnConfirmStarAreaClick(ResultPacket res)
    {
        if (res.m_id == 1)
        {
            //local delete
            int tDeleteID = -1;
            // The slot is found by idol id. If no slot matches, nothing is removed locally, but
            // the owner is still notified below.
            for (int i = 0; i < m_MyFavoriteIdolSlotList.Count; i++)
            {
                if (m_MyFavoriteIdolSlotList[i].IdolID == m_LastDeleteIdolID)
                {
                    tDeleteID = i;
                    break;
                }
            }
            if (tDeleteID >= 0)
            {
                MyFavoriteIdolSlot tSlot = m_MyFavoriteIdolSlotList[tDeleteID];
                m_MyFavoriteIdolSlotList.RemoveAt(tDeleteID);
                Destroy(tSlot.gameObject);
                // After the slot is removed and destroyed, the idol is deleted from player data,
                // and the remaining slots are repacked and the drag range resized.
                Game.GameApp.Instance.SelfData.DeleteForcusIdol(m_LastDeleteIdolID);
                _RefreshSlotPosition();
                _CalDragBound();
            }

            if (m_OnStarClick != null)
            {
                m_OnStarClick(m_LastDeleteIdolID);
            }
        }
    }

    void OnSlotTalkClick(int idolID)
    {
        if (m_OnTalkClick != null)
        {
            m_OnTalkClick(idolID);
        }
    }

    void OnSlotLevelInfoClick()
    {
        if (m_OnLevelInfoClick != null)
        {
            m_OnLevelInfoClick();
        }
    }

    void OnSlotAddSlotClick()
    {
        if (m_OnAddSlotClick != null)
        {
            m_OnAddSlotClick();
        }

    }

    public void RefreshRedPoint()
    {
        for (int i = 0; i < m_MyFavoriteIdolSlotList.Count; i++)
        {
            int tIdolID = m_MyFavoriteIdolSlotList[i].IdolID;
            // A slot shows a red point when its idol has a new photo or call data with new voice
            // or audio. Call data is checked for null before it is used.
            if (Game.GameApp.Instance.SelfData.HasNewPhoto(tIdolID) ||
                ((Game.GameApp.Instance.SelfData.GetIdolCallDataByID(tIdolID) != null) && Game.GameApp.Instance.SelfData.GetIdolCallDataByID(tIdolID).HasNewVoiceOrAudio()))
            {
                m_MyFavoriteIdolSlotList[i].EnableRedPoint(true);
            }
            else
            {
                m_MyFavoriteIdolSlotList[i].EnableRedPoint(false);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Initialisation starts in Start, which runs after the owning page has assigned the
        // delegates.
        _Init();
    }

    // Update is called once per frame
    void Update()
    {
        // The position is clamped every frame, but only while dragging is enabled.
        if (m_DragBound.enabled)
        {
            _LimitDragBound();
        }
    }
}
