/*
 * Builds a vertically scrolling list of announcement slots and keeps its drag range and scroll bar
 * in step with the slots' total height. Start loads the entries that are valid at the current
 * local time and adds one slot for each. Every AddSlot stacks the new slot below the existing ones
 * and recomputes the drag limits. Each frame, Update clamps the dragged list position to those
 * limits, then derives the scroll bar's size and value from that position. The visible window is
 * treated as 900 units high throughout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementPagePanel : MonoBehaviour {
    public delegate void OnClosePanel();
    public OnClosePanel m_OnClosePanel;

    public GameObject m_Content;

    public GameObject m_AnnouncementSlotListBase;
    public UIDragObject m_AnnouncementSlotListDragObject;
    public UIScrollBar m_AnnouncementSlotListScrollBar;
    public float m_MinDragOffset;
    public float m_MaxDragOffset;
    public GameObject m_AnnouncementSlotPrefab;

    private List<AnnouncementSlot> m_AnnouncementSlotList = new List<AnnouncementSlot> ();

    /// <summary>
    /// Clamps the drag target's y into the range from m_MinDragOffset to m_MaxDragOffset. When both
    /// are 0, the list is pinned at the top.
    /// </summary>
    private void _LimitAnnouncementSlotList()
    {
        Vector3 pos = m_AnnouncementSlotListDragObject.target.transform.localPosition;

        if ( pos.y <= m_MinDragOffset )
        {
            pos.y = m_MinDragOffset;
        }
        if ( pos.y >= m_MaxDragOffset )
        {
            pos.y = m_MaxDragOffset;
        }

        m_AnnouncementSlotListDragObject.target.transform.localPosition = pos;
    }

    /// <summary>
    /// Dragging is allowed only by the amount the list exceeds the 900-unit window. For example,
    /// slots of 600 and 570 give 1170, so the list can move from 0 to 270. A total of 900 or less
    /// disables dragging.
    /// </summary>
    private void _UpdateDragPoint()
    {
        float slotListHeight = 0.0f;
        for ( int i = 0; i < m_AnnouncementSlotList.Count; ++i )
        {
            slotListHeight += m_AnnouncementSlotList[i].CalSlotHeight();
        }

        float maxDragPointLimit = slotListHeight - 900.0f;

        if ( maxDragPointLimit <= 0.0f )
        {
            m_MinDragOffset = 0.0f;
            m_MaxDragOffset = 0.0f;
            m_AnnouncementSlotListDragObject.enabled = false;
        }
        else
        {
            m_MinDragOffset = 0.0f;
            m_MaxDragOffset = maxDragPointLimit;
            m_AnnouncementSlotListDragObject.enabled = true;
        }
    }

    /// <summary>
    /// Bar size is the visible share of the list, and value is the drag position as a fraction of
    /// the overflow. With a 1170 total and y at 135, size is 900/1170 ≈ 0.77 and value is 135/270 =
    /// 0.5. A list that fits gets a full bar at value 0, which also keeps the division away from
    /// zero.
    /// </summary>
    private void _UpdateScrollBar()
    {
        float slotListHeight = 0.0f;
        for ( int i = 0; i < m_AnnouncementSlotList.Count; ++i )
        {
            slotListHeight += m_AnnouncementSlotList[i].CalSlotHeight();
        }

        if ( slotListHeight <= 900.0f )
        {
            m_AnnouncementSlotListScrollBar.barSize = 1.0f;
            m_AnnouncementSlotListScrollBar.scrollValue = 0.0f;
            return;
        }

        m_AnnouncementSlotListScrollBar.barSize = 900.0f / slotListHeight;

        Vector3 pos = m_AnnouncementSlotListDragObject.target.transform.localPosition;
        m_AnnouncementSlotListScrollBar.scrollValue = pos.y / ( slotListHeight - 900.0f );
    }

    public void AddSlot( string content )
    {
        AnnouncementSlot slot = ( Instantiate( m_AnnouncementSlotPrefab ) as GameObject ).GetComponent<AnnouncementSlot>();
        if ( slot == null )
        {
            return;
        }
        slot.gameObject.name = "Slot" + m_AnnouncementSlotList.Count;
        slot.m_ContentLabel.text = content;

        // The slot is placed at minus the sum of the earlier slot heights, so slots stack downward
        // from the list base in insertion order.
        float offsetHeight = 0.0f;
        for ( int i = 0; i < m_AnnouncementSlotList.Count; ++i )
        {
            offsetHeight += m_AnnouncementSlotList[i].CalSlotHeight();
        }
        slot.transform.parent = m_AnnouncementSlotListBase.transform;
        slot.transform.localPosition = new Vector3( 0.0f, offsetHeight * -1.0f, 0.0f );
        slot.transform.localRotation = new Quaternion( 0.0f, 0.0f, 0.0f, 1.0f );
        slot.transform.localScale = Vector3.one;

        m_AnnouncementSlotList.Add( slot );

        _UpdateDragPoint();
    }

    public void AddSlot( Game.AnnouncementEntry entry )
    {
        AnnouncementSlot slot = ( Instantiate( m_AnnouncementSlotPrefab ) as GameObject ).GetComponent<AnnouncementSlot>();
        if ( slot == null )
        {
            return;
        }

        // Turns each "<br>" in the announcement text into a newline, with no trailing newline
        // after the last piece.
        string[] delims = { "<br>" };
        string[] words = entry.m_Announcement.Split( delims, System.StringSplitOptions.None );
        string content = string.Empty;
        for ( int i = 0; i < words.Length; ++i )
        {
            content += words[i];
            if ( i != words.Length - 1 )
            {
                content += "\n";
            }
        }


        slot.gameObject.name = "Slot" + m_AnnouncementSlotList.Count;
        // The entry type is lowered by one before the slot uses it as an index into its type
        // lists.
        slot.SetTypeSprite( entry.m_Type - 1 );
        slot.m_TitleLabel.text = entry.m_Title;
        slot.m_DateLabel.text = entry.m_Date;
        slot.SetUpContent( content );

        float offsetHeight = 0.0f;
        for ( int i = 0; i < m_AnnouncementSlotList.Count; ++i )
        {
            offsetHeight += m_AnnouncementSlotList[i].CalSlotHeight();
        }
        slot.transform.parent = m_AnnouncementSlotListBase.transform;
        slot.transform.localPosition = new Vector3( 0.0f, offsetHeight * -1.0f, 0.0f );
        slot.transform.localRotation = new Quaternion( 0.0f, 0.0f, 0.0f, 1.0f );
        slot.transform.localScale = Vector3.one;

        m_AnnouncementSlotList.Add( slot );

        _UpdateDragPoint();
    }

    private void OnConfirmButtonClick()
    {
        GameAudioManager.PlaySound( "Sound/SE/Click", false);
        if ( m_OnClosePanel != null )
            m_OnClosePanel();
    }

    /// <summary>
    /// Drag limits are computed once before any slot exists, so an empty list starts with dragging
    /// disabled.
    /// </summary>
    void Start()
    {
        _UpdateDragPoint();

        DateTime now = System.DateTime.Now;
        List<Game.AnnouncementEntry> result = new List<Game.AnnouncementEntry>();
        CommonData.Instance.AnnouncementTable.FindEntry( now, ref result );

        for ( int i = 0; i < result.Count; ++i )
        {
            AddSlot( result[i] );
        }


    }

    void Update()
    {
        _LimitAnnouncementSlotList();
        _UpdateScrollBar();
    }
}
