/*
 * Runs a page where the player picks one idol, sorted into up to four area tabs. Start builds one
 * element grid per area from the idol data table, opens the configured priority area, and restores
 * saved picks from PlayerPrefs with checked toggles and order numbers. Each frame, Update handles
 * horizontal swipes on the area drag pad, recomputes the vertical scroll limit for the shown grid,
 * and refreshes the order numbers. A checked toggle reports its ID through _ToggleCheck. The
 * confirm button either opens a sliding notice when nothing is chosen or raises
 * m_OnPageConfirmEnd.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;

public class IdolSelectPagePanel : MonoBehaviour
{
    public delegate void OnPageConfirmEnd();
    /// <summary>
    /// Raised by OnConfirmButtonClick, but only after _ToggleCheck has stored a nonzero idol ID.
    /// </summary>
    public OnPageConfirmEnd m_OnPageConfirmEnd = null;

    public delegate void pKButtonClick();
    /// <summary>
    /// Forwarded by PKButtonClick when set; nothing else in this class calls it.
    /// </summary>
    public pKButtonClick OnPKButtonClick = null;

    public delegate void CloseEvent();
    /// <summary>
    /// Forwarded by click() when set.
    /// </summary>
    public CloseEvent OnClick = null;

    public GameObject Contents;

    /// <summary>
    /// The per-area lists below are indexed by area index 0..3. Label x positions give the
    /// highlight tween its endpoints, and _SelectArea shows only the matching entries of
    /// m_AreaIdolList and m_ScrollBar.
    /// </summary>
    public List<GameObject> m_AreaLabelList = new List<GameObject>();
    public List<GameObject> m_ScrollBar = new List<GameObject>();
    public List<GameObject> m_AreaIdolList = new List<GameObject>();
    /// <summary>
    /// The drag targets here are the ones _LimitCurList clamps vertically for the current area.
    /// </summary>
    public List<UIDragObject> m_AreaIdolDragBoundList = new List<UIDragObject>();
    /// <summary>
    /// The number of parents sets how many element lists Start creates, so it bounds which areas
    /// can receive elements.
    /// </summary>
    public List<GameObject> m_AreaIdolParentList = new List<GameObject>();
    public GameObject m_FirstSelectIdolSelectElementPrefab = null; // Boy Element Prefab

    /// <summary>
    /// One inner list per area, in order of addition. An element's position in its list is also its
    /// slot in the four-column grid.
    /// </summary>
    private List<List<FirstSelectIdolSelectElement>> m_FirstSelectIdolSelectElementList = new List<List<FirstSelectIdolSelectElement>>();

    /// <summary>
    /// Also the number of PlayerPrefs slots read by _GetIdolIDList.
    /// </summary>
    private int m_MaxFavor = 7; //已选中的偶像最大個數

    /// <summary>
    /// Saved IDs in slot order, including IDs that no area list contains.
    /// </summary>
    private List<int> m_IdolIDList = new List<int>();

    private class IdolSelectInfo
    {
        public int m_AreaIndex;
        public int m_Index;

        public IdolSelectInfo()
        {
        }
    }
    // [Selected Idol index, AreaIndex, Index]
    private List<IdolSelectInfo> m_IdolSelectInfoList = new List<IdolSelectInfo>();

    // Top Title
    public UILabel m_TopTitleLabel;

    // Area Sprite
    public UISprite m_AreaSelectSprite = null;
    // Area Idol List Drag Bound
    public UIDragObject m_AreaDragBound = null;

    // Left Top Sub Window
    public GameObject m_SubWindow;

    /// <summary>
    /// Vertical clamp range used by _LimitCurList. The max side is recomputed from the current
    /// area's element count.
    /// </summary>
    private float m_CurMinDragOffset = 0.0f;
    private float m_CurMaxDragOffset = 0.0f;

    /// <summary>
    /// Index of the area tab currently highlighted. Button handlers change it as soon as the tween
    /// starts, not when it ends.
    /// </summary>
    private int m_CurAreaIndex = 0;
    public Transform RadioButtonRoot;

    /// <summary>
    /// Stays 0 until a toggle fires. OnConfirmButtonClick treats 0 as "nothing chosen".
    /// </summary>
    private int _SelectedIdolID;
    public int GetSelectedIdolID
    {
        get { return _SelectedIdolID; }
    }

    /// <summary>
    /// Turns a horizontal swipe on the area drag pad into a move to the neighbouring area. A pull
    /// past 30 units either way starts the highlight tween and recenters the pad.
    /// </summary>
    void _UpdateAreaDragBound()
    {
        TweenPosition ta = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
        // While the highlight is still moving, swipes are ignored and the pad snaps back, so one
        // swipe moves only one area.
        if (ta.enabled)
        {
            m_AreaDragBound.target.transform.localPosition = Vector3.zero;
            return;
        }

        // A leftward pull (x at or below -30) goes to the next area. For example, from area 1 the
        // highlight tweens to label 2's x and the index becomes 2.
        if (m_AreaDragBound.target.transform.localPosition.x <= -30.0f)
        {
            // Area 3 is the last tab, so a further left swipe does nothing and the pad is not
            // recentered.
            if (m_CurAreaIndex == 3)
                return;

            ta.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0.0f, 0.0f);
            ta.to = new Vector3(m_AreaLabelList[m_CurAreaIndex + 1].transform.localPosition.x, 0.0f, 0.0f);
            ta.enabled = true;
            ta.Reset();
            ta.Play(true);

            // Recentering keeps the following right-swipe check from also firing this frame, and
            // stops the same pull from triggering again next frame.
            m_AreaDragBound.target.transform.localPosition = Vector3.zero;

            m_CurAreaIndex++;
        }

        if (m_AreaDragBound.target.transform.localPosition.x >= 30.0f)
        {
            // Area 0 is the first tab, so a right swipe there does nothing.
            if (m_CurAreaIndex == 0)
                return;

            ta.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0.0f, 0.0f);
            ta.to = new Vector3(m_AreaLabelList[m_CurAreaIndex - 1].transform.localPosition.x, 0.0f, 0.0f);
            ta.enabled = true;
            ta.Reset();
            ta.Play(true);

            m_AreaDragBound.target.transform.localPosition = Vector3.zero;

            m_CurAreaIndex--;
        }
    }

    /// <summary>
    /// Callback set on every element in _AddElement. It stores the checked idol's ID, passes it on
    /// to TeachScript, and plays the click sound.
    /// </summary>
    private void _ToggleCheck(int idolID)
    {
        Debug.Log(idolID.ToString());

        _SelectedIdolID = idolID;

        TeachScript.teachScript.IdolId = _SelectedIdolID;

        GameAudioManager.PlaySound("Sound/SE/Click");
    }

    /// <summary>
    /// Creates one idol element and lays it out in the given area's four-column grid.
    /// </summary>
    private void _AddElement(int areaIndex, int idolID)
    {
        // Areas with no parent object are skipped, so idols whose zone exceeds the configured
        // areas are never shown.
        if (areaIndex >= m_AreaIdolParentList.Count)
            return;

        List<FirstSelectIdolSelectElement> curFirstSelectIdolSelectElementList = m_FirstSelectIdolSelectElementList[areaIndex];

        GameObject btn = GameObject.Instantiate(m_FirstSelectIdolSelectElementPrefab) as GameObject;
        // Every toggle shares RadioButtonRoot, so NGUI treats them as one radio group across all
        // areas and only one stays checked.
        btn.transform.FindChild("ToggleButton").GetComponent<UICheckbox>().radioButtonRoot = RadioButtonRoot;
        FirstSelectIdolSelectElement script = btn.GetComponent<FirstSelectIdolSelectElement>();

        script.transform.parent = m_AreaIdolParentList[areaIndex].transform;
        // Row-major grid, 163 units per column and 205 per row downward. The sixth element (Count
        // 5) lands at x=1, y=1, that is (163, -205).
        int x = curFirstSelectIdolSelectElementList.Count % 4;
        int y = curFirstSelectIdolSelectElementList.Count / 4;
        script.transform.localPosition = new Vector3(163 * x, -205 * y, 0.0f);
        script.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
        script.transform.localScale = Vector3.one;
        script.name = "Ele" + curFirstSelectIdolSelectElementList.Count;
        script.SetUp(idolID, false);
        // The element reports its checked state back through _ToggleCheck.
        script.m_OnToggleCheck = _ToggleCheck;

        curFirstSelectIdolSelectElementList.Add(script);
    }

    /// <summary>
    /// Computes how far the current area's grid may scroll. Rows are the element count rounded up
    /// to whole rows of four, and three rows fit without scrolling.
    /// </summary>
    private void _UpdateDragBound()
    {
        List<FirstSelectIdolSelectElement> curFirstSelectIdolSelectElementList = m_FirstSelectIdolSelectElementList[m_CurAreaIndex];

        // Bound
        int line = curFirstSelectIdolSelectElementList.Count / 4;
        if (curFirstSelectIdolSelectElementList.Count % 4 != 0)
            line++;
        // Example: 14 elements give 4 rows, minus 3 is 1, so the max offset is 205. Eight or fewer
        // elements give 0, so there is no scroll.
        line -= 3;	// bound offset
        if (line <= 0)
            line = 0;

        if (line == 0)
            m_CurMaxDragOffset = 205 * line;
        else
            m_CurMaxDragOffset = 205 * line;
    }

    /// <summary>
    /// Clamps the current area's drag target y into [m_CurMinDragOffset, m_CurMaxDragOffset].
    /// </summary>
    private void _LimitCurList()
    {
        Vector3 pos = m_AreaIdolDragBoundList[m_CurAreaIndex].target.transform.localPosition;
        if (pos.y <= m_CurMinDragOffset)
            pos.y = m_CurMinDragOffset;
        if (pos.y >= m_CurMaxDragOffset)
            pos.y = m_CurMaxDragOffset;
        m_AreaIdolDragBoundList[m_CurAreaIndex].target.transform.localPosition = pos;
    }

    /// <summary>
    /// Shows only the grid and scrollbar of areaIndex, records it as current, and moves the
    /// highlight there through ChangeUpBtn. Indices past the created lists are ignored.
    /// </summary>
    private void _SelectArea(int areaIndex)
    {
        if (areaIndex >= m_FirstSelectIdolSelectElementList.Count)
            return;

        for (int i = 0; i < m_AreaIdolList.Count; ++i)
        {
            if (i == areaIndex)
            {
                m_AreaIdolList[i].SetActive(true);
                m_ScrollBar[i].SetActive(true);
            }
            else
            {
                m_AreaIdolList[i].SetActive(false);
                m_ScrollBar[i].SetActive(false);
            }
        }
        // The bound is also recomputed every frame in Update.
        _UpdateDragBound();
        m_CurAreaIndex = areaIndex;

        // For areas 1 to 3 this may show a notice instead of moving the highlight when that zone
        // has no idol on show.
        ChangeUpBtn(areaIndex);
    }

    /// <summary>
    /// Routes an area index to its tab handler. Values outside 0..3 do nothing.
    /// </summary>
    private void ChangeUpBtn(int areaIndex)
    {
        if (areaIndex == 0)
        {
            OnAreaButton0Click();
        }
        else if (areaIndex == 1)
        {
            OnAreaButton1Click();
        }
        else if (areaIndex == 2)
        {
            OnAreaButton2Click();
        }
        else if (areaIndex == 3)
        {
            OnAreaButton3Click();
        }

    }

    /// <summary>
    /// Fills the area grids from the idol data table with idols that have a zone and are not in the
    /// player's unlocked list. They are added in ascending m_Sort order.
    /// </summary>
    private void _GetListFromTable()
    {
        Dictionary<int, int>    idolList = new Dictionary<int, int>();

        foreach (KeyValuePair<int, BoysData> pair in CommonData.Instance.boysDataTable.Data)
        {
            if (pair.Value.m_Zone != 0 &&
                !GameApp.Instance.SelfData.UnlockIdolList.Contains(pair.Value.m_ID))
            {
                // Keyed by ID, so two table rows with the same m_ID would make Dictionary.Add
                // throw.
                idolList.Add(pair.Value.m_ID, pair.Value.m_Sort);
            }
        }

        List<KeyValuePair<int, int>> idolListVector = new List<KeyValuePair<int, int>>(idolList);
        // Ascending by sort value. Within each area this order becomes the grid order, because
        // _AddElement appends.
        idolListVector.Sort(
            delegate (KeyValuePair<int, int> firstPair,
                KeyValuePair<int, int> nextPair)
            {
                return firstPair.Value.CompareTo(nextPair.Value);
            }
        );
        foreach (KeyValuePair<int, int> pair in idolListVector)
        {
            // Zones are 1-based and area indices 0-based: zone 1 goes to area 0.
            _AddElement(CommonData.Instance.boysDataTable.Get_Zone(pair.Key) - 1, pair.Key);
        }
    }

    /// <summary>
    /// Activates the sub window and replays its slide tween from the start. OnSubWindowTweenEnd
    /// hides it again.
    /// </summary>
    private void _SetUpSubWindow()
    {
        m_SubWindow.SetActive(true);
        TweenPosition pos = m_SubWindow.GetComponent<TweenPosition>();
        if (pos != null)
        {
            pos.enabled = true;
            pos.Reset();
            pos.Play(true);
        }
    }

    /// <summary>
    /// Appends the ID of every checked element in one area to the caller's list. The list is not
    /// cleared first.
    /// </summary>
    private void _GetToggleIdolID(int areaIndex, List<int> idolIDList)
    {
        if (areaIndex >= m_FirstSelectIdolSelectElementList.Count)
            return;

        int ToggleCount = 0;
        List<FirstSelectIdolSelectElement> curList = m_FirstSelectIdolSelectElementList[areaIndex];
        for (int i = 0; i < curList.Count; ++i)
        {
            if (curList[i].ToggleButton == true)
            {
                idolIDList.Add(curList[i].IdolID);
                ToggleCount++;
            }
        }
    }

    /// <summary>
    /// Linear search of one area for an idol ID. tagIndex receives its grid position, or -1 when
    /// the area is missing or the ID is absent.
    /// </summary>
    private bool _FindIdolID(int areaIndex, int idolID, ref int tagIndex)
    {
        if (areaIndex >= m_FirstSelectIdolSelectElementList.Count)
        {
            tagIndex = -1;
            return false;
        }

        bool res = false;

        List<FirstSelectIdolSelectElement> curList = m_FirstSelectIdolSelectElementList[areaIndex];
        for (int i = 0; i < curList.Count; ++i)
        {
            if (idolID == curList[i].IdolID)
            {
                tagIndex = i;
                res = true;
                break;
            }
        }
        if (res == false)
            tagIndex = -1;

        return res;
    }

    /// <summary>
    /// Searches areas 0 to 3 in that order and reports the first match. On a miss areaIndex is left
    /// unchanged and tagIndex ends as -1.
    /// </summary>
    private bool _FindIdolID(int idolID, ref int areaIndex, ref int tagIndex)
    {
        bool res = false;

        if (_FindIdolID(0, idolID, ref tagIndex))
        {
            areaIndex = 0;
            res = true;
        }
        else if (_FindIdolID(1, idolID, ref tagIndex))
        {
            areaIndex = 1;
            res = true;
        }
        else if (_FindIdolID(2, idolID, ref tagIndex))
        {
            areaIndex = 2;
            res = true;
        }
        else if (_FindIdolID(3, idolID, ref tagIndex))
        {
            areaIndex = 3;
            res = true;
        }
        return res;
    }

    /// <summary>
    /// Restores saved picks. It reads m_MaxFavor PlayerPrefs slots, keeps non-negative IDs in slot
    /// order, checks the matching toggles, and records their locations for numbering.
    /// </summary>
    private void _GetIdolIDList()
    {
        List<int> res = new List<int>();
        for (int i = 0; i < m_MaxFavor; ++i)
        {
            // Keys join the account ID, "UserSelectIdol" and the slot number, so account 12's
            // first slot is "12UserSelectIdol0". A missing slot reads as -1.
            res.Add(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol" + i, -1));
        }
        // idolID
        m_IdolIDList.Clear();
        // select idol info
        m_IdolSelectInfoList.Clear();
        for (int i = 0; i < res.Count; ++i)
        {
            // Negative values mark empty slots and are skipped.
            if (res[i] >= 0)
            {
                m_IdolIDList.Add(res[i]);

                IdolSelectInfo selInfo = new IdolSelectInfo();
                // IDs not found in any area stay in m_IdolIDList but get neither a checked toggle
                // nor a number.
                if (_FindIdolID(res[i], ref selInfo.m_AreaIndex, ref selInfo.m_Index))
                {
                    // Toggle Check
                    m_FirstSelectIdolSelectElementList[selInfo.m_AreaIndex][selInfo.m_Index].ToggleButton = true;
                    // real idol info list
                    m_IdolSelectInfoList.Add(selInfo);
                }
            }
        }
    }

    /// <summary>
    /// True when the ID is one of the saved picks in m_IdolIDList.
    /// </summary>
    private bool _FindIdolID(int idolID)
    {
        bool res = false;
        for (int i = 0; i < m_IdolIDList.Count; ++i)
        {
            if (m_IdolIDList[i] == idolID)
            {
                res = true;
                break;
            }
        }
        return res;
    }

    /// <summary>
    /// Labels each restored pick with its 1-based position in the saved order: the first found pick
    /// shows "1", the second "2", and so on.
    /// </summary>
    private void _UpdateToggleString()
    {
        for (int i = 0; i < m_IdolSelectInfoList.Count; ++i)
        {
           m_FirstSelectIdolSelectElementList[m_IdolSelectInfoList[i].m_AreaIndex][m_IdolSelectInfoList[i].m_Index].ToggleString = (i + 1).ToString();
        }
    }


    private void _UpdateTopTitleLabel()
    {
        string name = GameApp.Instance.SelfData.Name;
    }

    /// <summary>
    /// Order matters. The per-area lists must exist before _GetListFromTable adds to them, and
    /// elements must exist before _GetIdolIDList checks toggles.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < m_AreaIdolParentList.Count; ++i)
        {
            m_FirstSelectIdolSelectElementList.Add(new List<FirstSelectIdolSelectElement>());
        }

        _GetListFromTable();

        int ZoneIndex = 1;
        // PriorityArea is a 1-based zone number, and 1 (area 0) is used when it is absent.
        // Convert.ToInt32 throws on a non-numeric value.
        if (CommonData.Instance.GameSettings.Get("PriorityArea") != null )
        {
            ZoneIndex = Convert.ToInt32(CommonData.Instance.GameSettings.Get("PriorityArea").ToString());
        }
        _SelectArea(ZoneIndex - 1);

        _GetIdolIDList();

        _UpdateTopTitleLabel();
    }

    /// <summary>
    /// Runs swipe handling, scroll-limit recomputation and pick numbering every frame.
    /// </summary>
    private void Update()
    {
        _UpdateAreaDragBound();
        _UpdateDragBound();
        _UpdateToggleString();
    }

    /// <summary>
    /// Commits the area change once the highlight tween finishes, by showing the grid for
    /// m_CurAreaIndex.
    /// </summary>
    private void OnAreaSpriteTweenEnd()
    {
        _SelectArea(m_CurAreaIndex);
    }

    /// <summary>
    /// Hides the notice window once its slide tween ends.
    /// </summary>
    private void OnSubWindowTweenEnd()
    {
        m_SubWindow.SetActive(false);
    }

    /// <summary>
    /// Tweens the highlight from the current label to area 0's label. Area 0 has no zone check,
    /// unlike the other tabs.
    /// </summary>
    private void OnAreaButton0Click()
    {
        TweenPosition ta = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
        // A click during a running highlight tween is dropped.
        if (ta.enabled)
            return;

        ta.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0.0f, 0.0f);
        ta.to = new Vector3(m_AreaLabelList[0].transform.localPosition.x, 0.0f, 0.0f);
        ta.enabled = true;
        ta.Reset();
        ta.Play(true);

        m_CurAreaIndex = 0;

        GameAudioManager.PlaySound("Sound/SE/Click");
    }

    private void OnAreaButton1Click()
    {
        //ヒロインするが選択特典対象エリア外かをチェック:がいする場合
        if ( !CommonData.Instance.boysDataTable.ThisZoneHasIdolInShow(2) )
        {
            CDaemon<CUIManager>.Instance.UIMessage(
                this.gameObject.transform,
                CommonData.Instance.uiContentTable.FindString(187),
                this.gameObject,
                string.Empty);
            return;
        }

        TweenPosition ta = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
        if (ta.enabled)
            return;

        ta.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0.0f, 0.0f);
        ta.to = new Vector3(m_AreaLabelList[1].transform.localPosition.x, 0.0f, 0.0f);
        ta.enabled = true;
        ta.Reset();
        ta.Play(true);

        m_CurAreaIndex = 1;

        GameAudioManager.PlaySound("Sound/SE/Click");
    }

    private void OnAreaButton2Click()
    {
        //ヒロインするが選択特典対象エリア外かをチェック:がいする場合
        if (!CommonData.Instance.boysDataTable.ThisZoneHasIdolInShow(3))
        {
            CDaemon<CUIManager>.Instance.UIMessage(
                this.gameObject.transform,
                CommonData.Instance.uiContentTable.FindString(187),
                this.gameObject,
                string.Empty);
            return;
        }

        TweenPosition ta = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
        if (ta.enabled)
            return;

        ta.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0.0f, 0.0f);
        ta.to = new Vector3(m_AreaLabelList[2].transform.localPosition.x, 0.0f, 0.0f);
        ta.enabled = true;
        ta.Reset();
        ta.Play(true);

        m_CurAreaIndex = 2;

        GameAudioManager.PlaySound("Sound/SE/Click");
    }

    private void OnAreaButton3Click()
    {
        //ヒロインするが選択特典対象エリア外かをチェック:がいする場合
        if (!CommonData.Instance.boysDataTable.ThisZoneHasIdolInShow(4))
        {
            CDaemon<CUIManager>.Instance.UIMessage(
                this.gameObject.transform,
                CommonData.Instance.uiContentTable.FindString(187),
                this.gameObject,
                string.Empty);
            return;
        }

        TweenPosition ta = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
        if (ta.enabled)
            return;

        ta.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0.0f, 0.0f);
        ta.to = new Vector3(m_AreaLabelList[3].transform.localPosition.x, 0.0f, 0.0f);
        ta.enabled = true;
        ta.Reset();
        ta.Play(true);

        m_CurAreaIndex = 3;

        GameAudioManager.PlaySound("Sound/SE/Click");
    }

    /// <summary>
    /// With no idol chosen (_SelectedIdolID still 0) this opens the notice window instead of
    /// confirming. Otherwise it raises m_OnPageConfirmEnd when set.
    /// </summary>
    private void OnConfirmButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click07");
        if (_SelectedIdolID == 0)
        {
            _SetUpSubWindow();
            return;
        }
        if (m_OnPageConfirmEnd != null)
            m_OnPageConfirmEnd();
    }
    public void click()
    {
        if (OnClick != null)
            OnClick();
    }

    private void PKButtonClick()
    {
        if (OnPKButtonClick != null)
            OnPKButtonClick();
    }
}
