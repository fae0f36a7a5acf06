/*
 * Builds the album grid, a scrollable three-column list whose first slot is an add-mode entry and
 * whose other slots are the pictures the player may view. Refresh gathers picture names with the
 * same unlock rules as IdolAlbumPagePanel, rebuilds the slots and recomputes the drag range.
 * Update then clamps the dragged content to that range and updates the scroll bar. Slot clicks are
 * passed out through delegates that the owning page assigns.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

public class IdolMainAlbumPagePanel : MonoBehaviour
{
    public delegate void OnBackButtonClick();
    public delegate void OnSlotClick(string textureName);
    public delegate void OnAddModeSlotClick();
    public OnBackButtonClick m_OnBackButtonClick;
    public OnSlotClick m_OnSlotClick;
    public OnAddModeSlotClick m_OnAddModeSlotClick;
    public Animation m_Animation;
    public GameObject m_Content;
    public UIDragObject m_DragBound;
    /// <summary>
    /// Vertical drag limits for the content; _CalDragBound overwrites them when the list is taller
    /// than the view.
    /// </summary>
    public float m_MinDragOffset;
    public float m_MaxDragOffset;
    public GameObject m_SlotParent;
    public GameObject m_IdolMainAlbumSlotPrefab;
    public UIScrollBar m_ScrollBar;
    private System.Collections.Generic.List<IdolMainAlbumSlot> m_IdolMainAlbumSlotList = new List<IdolMainAlbumSlot>();
    private System.Collections.Generic.List<string> m_AllPictureList = new List<string>();
    #region  自定义函数

    /// <summary>
    /// 取得图片
    /// </summary>
    private List<string> _GetPhotoList(int index, int IdolID)
    {
        string str = string.Empty;
        // Uses the same group mapping as IdolAlbumPagePanel: 0..3 select the four picture lists,
        // and anything else gives an empty list.
        switch (index)
        {
            case 0:
                return CommonData.Instance.boysDataTable.Get_Pic01List(IdolID);
            case 1:
                return CommonData.Instance.boysDataTable.Get_Pic02List(IdolID);
            case 2:
                return CommonData.Instance.boysDataTable.Get_Pic03List(IdolID);
            case 3:
                return CommonData.Instance.boysDataTable.Get_Pic04List(IdolID);
            default:
                return new List<string>();
        }
    }

    /// <summary>
    /// 已解锁的偶像
    /// </summary>
    private IdolTalkData _CheckIdolUnLock(int id)
    {
        // A missing record becomes a new IdolTalkData, so its heart values can still be read.
        if (GameApp.Instance.SelfData.SelectIdol(id) == null)
        {
            IdolTalkData newIDD = new IdolTalkData();
            return newIDD;
        }
        else {
            return GameApp.Instance.SelfData.SelectIdol(id);
        }
    }
    /// <summary>
    /// 当前可显示的图片列表
    /// </summary>
    private List<string> _GetCanViewPhotoList(int index, int IdolID)
    {
        List<string> pictureList = _GetPhotoList(index, IdolID);
        List<string> canViewList = new List<string>();

        
        // Visibility follows the full-screen panel's rules, all gated by CanOpen: pay type 1
        // compares level*100+heart against the amount, type 2 needs a purchase, and other types
        // are free.
        int totalHeart = _CheckIdolUnLock(IdolID).GetHeartLv * 100 + _CheckIdolUnLock(IdolID).GetHeart;
        foreach(string item in pictureList){
            if (CommonData.Instance.boysShowTable.CanOpen(item))
            {
                //显示消耗
                if (CommonData.Instance.boysShowTable.Get_PayType(item) == 1)
                {
                    if (totalHeart >= CommonData.Instance.boysShowTable.Get_Amount(item))
                    {
                        canViewList.Add(item);
                    }
                }
                else if (CommonData.Instance.boysShowTable.Get_PayType(item) == 2)
                {
                    //购买过图片
                    if (GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(item))
                    {
                        canViewList.Add(item);
                    }
                }
                else
                {
                    canViewList.Add(item);
                }
            }
        }
        return canViewList;
    }

    /// <summary>
    /// 所有可以浏览的图片
    /// </summary>
    private List<string> _GetAllCanViewPhotoList(int IdolID)
    {
        List<string> canViewList = new List<string>();
        for (int i = 0; i < 4; ++i)
        {
            foreach (string item in _GetCanViewPhotoList(i,IdolID))
            {
                canViewList.Add(item);
            }
        }
        
        return canViewList;
    }

    /// <summary>
    /// 限制拖拽边界
    /// </summary>
    void _LimitDragBound()
    {
        // Clamps only y; x and z stay as dragged.
        Vector3 pos = m_DragBound.target.transform.localPosition;
        if (pos.y < m_MinDragOffset)
        {
            pos.y = m_MinDragOffset;
        }
        if (pos.y > m_MaxDragOffset)
        {
            pos.y = m_MaxDragOffset;
        }
        m_DragBound.target.transform.localPosition = pos;
    }

    /// <summary>
    /// 计算拖拽边界
    /// </summary>
    void _CalDragBound()
    {
        float totalHeight = 0.0f;
        //若每列是三个,则有多少行
        int row = m_IdolMainAlbumSlotList.Count / 3;
        if (m_IdolMainAlbumSlotList.Count % 3 != 0)
        {
            row += 1;
        }
        //每行的间距是225
        totalHeight = 225 * row;
        //多算30
        totalHeight += 30;

        //列表可见区域高度
        float viewHeight = m_DragBound.gameObject.GetComponent<BoxCollider>().size.y;

        // The view height is the drag collider's y size. If the content fits, dragging is switched
        // off on the bound and on every slot, and the limits are not changed. Otherwise, with a
        // 600-unit view, the 705-unit example allows y from 0 to 105.
        if (totalHeight <= viewHeight)
        {
            m_DragBound.enabled = false;
            for (int i = 0; i < m_IdolMainAlbumSlotList.Count; ++i)
            {
                m_IdolMainAlbumSlotList[i].m_DragObject.enabled = false;
            }
        }
        else
        {
            m_DragBound.enabled = true;
            for (int i = 0; i < m_IdolMainAlbumSlotList.Count; ++i)
            {
                m_IdolMainAlbumSlotList[i].m_DragObject.enabled = true;
            }
            m_MinDragOffset = 0;
            m_MaxDragOffset = totalHeight - viewHeight;
        }
    }

    /// <summary>
    /// 更新滚动条
    /// </summary>
    void _UpdateScrollBar()
    {
        //每列三个,则有多少行
        float totalHeight = 0.0f;
        int row = m_IdolMainAlbumSlotList.Count / 3;
        if (m_IdolMainAlbumSlotList.Count % 3 != 0)
        {
            row += 1;
        }
        //每行间距是225
        totalHeight = 225 * row;
        //多算30
        totalHeight += 30;

        //列表可见区域高度
        float viewHeight = m_DragBound.gameObject.GetComponent<BoxCollider>().size.y;

        // Uses the same height calculation as _CalDragBound, and a list that fits fills the bar.
        // Otherwise the bar size is the visible fraction (600/705 ≈ 0.85 in the example), and the
        // value is y divided by the 105-unit range.
        if (totalHeight <= viewHeight)
        {
            m_ScrollBar.barSize = 1;
            m_ScrollBar.scrollValue = 1;
        }
        else
        {
            m_ScrollBar.barSize = viewHeight / totalHeight;
            Vector3 pos = m_DragBound.target.transform.localPosition;
            m_ScrollBar.scrollValue = pos.y / (totalHeight - viewHeight);
        }
    }

    /// <summary>
    /// 添加一个按钮[添加PicCode的图片]
    /// </summary>
    void _AddSlot(string textureName)
    {
        GameObject slotObject = Instantiate(m_IdolMainAlbumSlotPrefab) as GameObject;
        IdolMainAlbumSlot script = slotObject.GetComponent<IdolMainAlbumSlot>();
        script.name = "Slot" + m_IdolMainAlbumSlotList.Count;
        script.gameObject.transform.parent = m_SlotParent.transform;
        // Slot n goes to column n%3 and row n/3, spaced 226 units across and 225 down; slot 4
        // lands at (226, -225).
        int column = m_IdolMainAlbumSlotList.Count % 3;
        int row = m_IdolMainAlbumSlotList.Count / 3;
        script.gameObject.transform.localPosition = new Vector3(226 * column, -225 * row, 1);
        script.gameObject.transform.localRotation = new Quaternion(0, 0, 0, 1);
        script.gameObject.transform.localScale = Vector3.one;
        script.m_OnClick = OnListSlotClick;
        script.SetUp(textureName);
        // Each slot's drag moves the shared content target, so dragging on any slot scrolls the
        // whole list.
        script.m_DragObject.target = m_DragBound.target;
        m_IdolMainAlbumSlotList.Add(script);
    }

    /// <summary>
    /// 添加一个按钮
    /// </summary>
    void _AddSlotUseAddMode()
    {
        GameObject slotObject = Instantiate(m_IdolMainAlbumSlotPrefab) as GameObject;
        IdolMainAlbumSlot script = slotObject.GetComponent<IdolMainAlbumSlot>();
        script.name = "Slot" + m_IdolMainAlbumSlotList.Count;
        script.gameObject.transform.parent = m_SlotParent.transform;
        int column = m_IdolMainAlbumSlotList.Count % 3;
        int row = m_IdolMainAlbumSlotList.Count / 3;
        script.gameObject.transform.localPosition = new Vector3(226 * column, -225 * row, 1);
        script.gameObject.transform.localRotation = new Quaternion(0, 0, 0, 1);
        script.gameObject.transform.localScale = Vector3.one;
        script.m_OnClick = OnListAddModeSlotClick;
        // The add-mode slot uses the same grid placement but calls SetUpUseAddMode and reports
        // clicks through OnListAddModeSlotClick.
        script.SetUpUseAddMode();
        script.m_DragObject.target = m_DragBound.target;
        m_IdolMainAlbumSlotList.Add(script);
    }

    /// <summary>
    /// 从PlayerData中取得图片
    /// </summary>
    void _GetPictureFromPlayerData()
    {
        // The enumeration order of boysDataTable.Data decides grid order, matching the list that
        // IdolAlbumPagePanel.SetUp searches.
        m_AllPictureList.Clear();
        foreach (var item in CommonData.Instance.boysDataTable.Data)
        {
            List<string> canViewList = _GetAllCanViewPhotoList(item.Value.m_ID);
            m_AllPictureList.AddRange(canViewList);
        }
    }

    void OnTopBarBackButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        if (m_OnBackButtonClick != null)
        {
            m_OnBackButtonClick();
        }
    }

    void OnListSlotClick(string textureName)
    {
        //在关闭前将之销毁
        for (int i = 0; i < m_IdolMainAlbumSlotList.Count; ++i)
        {
            // All slots are destroyed before handing off to the picture page; when this page shows
            // again, Refresh rebuilds them.
            Destroy(m_IdolMainAlbumSlotList[i].gameObject);
        }

        m_IdolMainAlbumSlotList.Clear();
        if (m_OnSlotClick != null)
        {
            m_OnSlotClick(textureName);
        }
    }

    void OnListAddModeSlotClick(string textureName)
    {
        // The texture name is ignored for the add-mode slot.
        if (m_OnAddModeSlotClick != null)
        {
            m_OnAddModeSlotClick();
        }
    }

    public void Refresh()
    {
        //销毁当前Slot
        for (int i = 0; i < m_IdolMainAlbumSlotList.Count; ++i)
        {
            // Unity removes these objects at the end of the frame, but the list is cleared below
            // so the new slots are numbered and placed from zero.
            Destroy(m_IdolMainAlbumSlotList[i].gameObject);
        }
        m_AllPictureList.Clear();
        //重新取图片
        _GetPictureFromPlayerData();

        //重新取Slot
        m_IdolMainAlbumSlotList.Clear();
        // The add-mode slot is added first so it occupies the top-left cell, and pictures follow
        // from index 1.
        _AddSlotUseAddMode();
        for (int i = 0; i < m_AllPictureList.Count; ++i)
        {
            _AddSlot(m_AllPictureList[i]);
        }
        _CalDragBound();
    }
    #endregion

    #region  系统函数
    // Use this for initialization
    void Start()
    {
        // With no viewable pictures, a message box is shown whose button calls
        // OnTopBarBackButtonClick on this object. Refresh still runs, so the add-mode slot is
        // built either way.
        _GetPictureFromPlayerData();
        if (m_AllPictureList.Count == 0)
        {
            string content = CommonData.Instance.uiContentTable.FindString(213);
            string offlineMsg = CommonData.Instance.offlineContentTable.FindString(4);
            CDaemon<CUIManager>.Instance.UIMessage(gameObject.transform, content, offlineMsg, this.gameObject, "OnTopBarBackButtonClick", true);
        }


        Refresh();
    }

    // Update is called once per frame
    void Update()
    {
        // Clamping runs only while dragging is enabled; the scroll bar is updated every frame
        // either way.
        if (m_DragBound.enabled == true)
        {
            _LimitDragBound();
        }
        _UpdateScrollBar();
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_IdolMainAlbumSlotList.Count; ++i)
        {
            Destroy(m_IdolMainAlbumSlotList[i].gameObject);
        }
        m_IdolMainAlbumSlotList.Clear();
    }
    #endregion
}
