/*
 * Lets the player pick favorite idols from four swipeable area pages and saves the picks to
 * PlayerPrefs. Start builds one element grid per area from the boys data table, then restores
 * earlier picks from the per-account UserSelectIdol slots. Each element reports toggles through
 * _ToggleCheck, which keeps the picks in m_IdolSelectInfoList in pick order, up to
 * GetMaxCountFavor. Every frame, Update turns horizontal swipes into area changes, clamps the
 * vertical scroll of the shown area and labels each pick with its rank. OnConfirmButtonClick
 * writes the picks back in order and then raises m_OnPageConfirmEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainIdolSelectPagePanel : MonoBehaviour
{
	public delegate void OnPageConfirmEnd();
	/// <summary>
	/// Raised after the picks are written in OnConfirmButtonClick, but not when nothing is picked.
	/// </summary>
	public OnPageConfirmEnd m_OnPageConfirmEnd = null;

	public GameObject m_Content = null;
	public GameObject m_MainIdolSelectElementPrefab = null;
	public List<GameObject> m_AreaLabelList = new List<GameObject>();
	public UILabel m_TopTitleLabel = null;
	public UISprite m_AreaSelectSprite = null;
	public UIDragObject m_AreaDragBound = null;
	public List<GameObject> m_AreaIdolList = new List<GameObject>();
	public List<UIDragObject> m_AreaIdolDragBoundList = new List<UIDragObject>();
	public List<GameObject> m_AreaIdolParentList = new List<GameObject>();
	public GameObject m_SubWindow = null;

	/// <summary>
	/// One inner list per entry of m_AreaIdolParentList, created in Start; _AddElement fills them,
	/// and an element's position in its list is the m_Index stored in IdolSelectInfo.
	/// </summary>
	private List<List<MainIdolSelectElement> > m_MainIdolSelectElementList = new List<List<MainIdolSelectElement> >();
	/// <summary>
	/// Scroll limits for the shown area's list on the y axis; the minimum stays 0 and
	/// _UpdateDragBound sets the maximum.
	/// </summary>
	private float m_CurMinDragOffset = 0;
	private float m_CurMaxDragOffset = 0;
	private int m_CurAreaIndex = 0;
	/// <summary>
	/// Saved IDs read back in _GetIdolIDList, including IDs that match no element.
	/// </summary>
	private List<int> m_IdolIDList = new List<int>();

	/// <summary>
	/// Picked elements as (area, index) pairs in pick order; the order gives the rank labels and
	/// the order in which the slots are saved.
	/// </summary>
	private List<IdolSelectInfo> m_IdolSelectInfoList = new List<IdolSelectInfo>();
	class IdolSelectInfo
	{
		public int m_AreaIndex = 0;
		public int m_Index = 0;
	}

	/// <summary>
	/// Turns a horizontal drag of the area bar into an area change. Pulling more than 30 units left
	/// moves to the next area, up to index 3, and pulling 30 units right moves back, down to 0. The
	/// drag target is snapped to zero after each change and for as long as the highlight tween
	/// runs, so one long drag moves only one area.
	/// </summary>
	private void _UpdateAreaDragBound()
	{
		TweenPosition areaSpriteTween = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
		if( areaSpriteTween.enabled == true )
		{
			m_AreaDragBound.target.transform.localPosition = Vector3.zero;
		}
		else
		{
			if( m_AreaDragBound.target.transform.localPosition.x <= -30.0f &&
			    m_CurAreaIndex != 3 )
			{
				areaSpriteTween.from = new Vector3( m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x,
			                                   0.0f, 0.0f );
				areaSpriteTween.to = new Vector3( m_AreaLabelList[m_CurAreaIndex+1].transform.localPosition.x,
				                                 0.0f, 0.0f );
				areaSpriteTween.enabled = true;
				areaSpriteTween.Reset();
				areaSpriteTween.Play(true);
				m_AreaDragBound.target.transform.localPosition = Vector3.zero;
				m_CurAreaIndex++;
			}
			if( m_AreaDragBound.target.transform.localPosition.x >= 30.0f &&
			    m_CurAreaIndex != 0 )
			{
				areaSpriteTween.from = new Vector3( m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x,
				                                   0.0f, 0.0f );
				areaSpriteTween.to = new Vector3( m_AreaLabelList[m_CurAreaIndex-1].transform.localPosition.x,
				                                 0.0f, 0.0f );
				areaSpriteTween.enabled = true;
				areaSpriteTween.Reset();
				areaSpriteTween.Play(true);
				m_AreaDragBound.target.transform.localPosition = Vector3.zero;
				
				m_CurAreaIndex--;
			}
		}
	}

	/// <summary>
	/// Toggle callback for each element; curValue is the state before the click. Turning a pick off
	/// removes it from the pick list and is always allowed. Turning one on is refused (returns
	/// false) once the list holds GetMaxCountFavor entries; otherwise the element is looked up and
	/// appended, so it gets the next rank.
	/// </summary>
	private bool _ToggleCheck( int idolID, bool curValue )
	{
		if( curValue == true )
		{
			int removeIndex = -1;
			for( int i = 0; i < m_IdolSelectInfoList.Count; ++i )
			{
				if( idolID == m_MainIdolSelectElementList[m_IdolSelectInfoList[i].m_AreaIndex][m_IdolSelectInfoList[i].m_Index].IdolID )
				{
					removeIndex = i;
					break;
				}
			}

			if( removeIndex >= 0 )
			{
				m_IdolSelectInfoList.RemoveAt(removeIndex);
			}

			return true;
		}
		else
		{
			if( m_IdolSelectInfoList.Count >= Game.GameApp.Instance.SelfData.GetMaxCountFavor )
			{
				return false;
			}

			IdolSelectInfo addInfo = new IdolSelectInfo();
			if( _FindIdolID( idolID, ref addInfo.m_AreaIndex, ref addInfo.m_Index ) == true )
			{
				m_IdolSelectInfoList.Add(addInfo);
			}

			return true;
		}
	}

	/// <summary>
	/// Lays elements out four to a row, 165 units apart across and 205 down. For example, when the
	/// list already holds 5 elements, the new one goes to column 1, row 1, at (165, -205), and is
	/// named "Ele5". An area index with no parent object is ignored.
	/// </summary>
	private void _AddElement( int areaIndex, int idolID )
	{
		if( areaIndex >= m_AreaIdolParentList.Count )
		{
			return;
		}

		List<MainIdolSelectElement> elementList = m_MainIdolSelectElementList[areaIndex];
		GameObject go = Instantiate( m_MainIdolSelectElementPrefab ) as GameObject;
		MainIdolSelectElement element = go.GetComponent<MainIdolSelectElement>();
		element.transform.parent = m_AreaIdolParentList[areaIndex].transform;

		int index0 = elementList.Count%4;
		int index1 = elementList.Count/4;
		element.transform.localPosition = new Vector3( 165*index0, -205*index1, 0 );
		element.transform.localRotation = new Quaternion(0,0,0,1);
		element.transform.localScale = Vector3.one;
		element.name = "Ele"+elementList.Count;

		// The element starts unpicked; saved picks are applied later in _GetIdolIDList.
		element.SetUp( idolID, false );
		element.m_OnToggleCheck = _ToggleCheck;

		elementList.Add(element);
	}

	/// <summary>
	/// Rows are counted rounding up, and three rows fit without scrolling. For example, 14 elements
	/// make 4 rows, leaving 1 extra row, so dragging is enabled with a maximum offset of 205. With
	/// 12 or fewer elements, dragging is turned off.
	/// </summary>
	private void _UpdateDragBound()
	{
		List<MainIdolSelectElement> elementList = m_MainIdolSelectElementList[m_CurAreaIndex];
		int rowNum = elementList.Count/4;
		if( elementList.Count%4 != 0 )
		{
			rowNum++;
		}
		rowNum -= 3;
		if( rowNum <= 0 )
		{
			rowNum = 0;
		}

		if( rowNum == 0 )
		{
			m_AreaIdolDragBoundList[m_CurAreaIndex].enabled = false;
		}
		else
		{
			m_AreaIdolDragBoundList[m_CurAreaIndex].enabled = true;
			m_CurMaxDragOffset = 205*rowNum;
		}
	}
	/// <summary>
	/// Keeps the shown list's y position between m_CurMinDragOffset and m_CurMaxDragOffset, pushing
	/// it back after each frame's drag.
	/// </summary>
	private void _LimitCurList()
	{
		Vector3 pos = m_AreaIdolDragBoundList[m_CurAreaIndex].target.transform.localPosition;
		if( pos.y <= m_CurMinDragOffset )
		{
			pos.y = m_CurMinDragOffset;
		}
		if( pos.y >= m_CurMaxDragOffset )
		{
			pos.y = m_CurMaxDragOffset;
		}
		m_AreaIdolDragBoundList[m_CurAreaIndex].target.transform.localPosition = pos;
	}

	/// <summary>
	/// Activates only the chosen area's idol object. Indexes at or past the number of element lists
	/// are ignored.
	/// </summary>
	private void _SelectArea( int areaIndex )
	{
		if( areaIndex >= m_MainIdolSelectElementList.Count )
		{
			return;
		}

		for( int i = 0; i < m_AreaIdolList.Count; i++ )
		{
			if( i == areaIndex )
			{
				m_AreaIdolList[i].SetActive(true);
			}
			else
			{
				m_AreaIdolList[i].SetActive(false);
			}
		}
		_UpdateDragBound();
		m_CurAreaIndex = areaIndex;
	}

	/// <summary>
	/// An entry with zone 0 is skipped, and zone n goes to area n-1.
	/// </summary>
	private void _GetListFromTable()
	{
		foreach (KeyValuePair<int,Game.BoysData> kvp in CommonData.Instance.boysDataTable.Data)
		{
			if( kvp.Value.m_Zone != 0 )
			{
				_AddElement( kvp.Value.m_Zone-1, kvp.Value.m_ID );
			}
		}
	}

	private void _SetUpSubWindow()
	{
		m_SubWindow.SetActive(true);
		TweenPosition pos = m_SubWindow.GetComponent<TweenPosition>();
		if( pos != null )
		{
			pos.enabled = true;
			pos.Reset();
			pos.Play(true);
		}
	}

	/// <summary>
	/// Appends the IDs of the elements toggled on in one area; the caller owns the list and it is
	/// not cleared here.
	/// </summary>
	private void _GetToggleIdolID( int areaIndex, List<int> idolIDList )
	{
		if( areaIndex >= m_MainIdolSelectElementList.Count )
		{
			return;
		}

		int num = 0;
		List<MainIdolSelectElement> elementList = m_MainIdolSelectElementList[areaIndex];
		for( int i = 0; i < elementList.Count; i++ )
		{
			if( elementList[i].ToggleButton == true )
			{
				idolIDList.Add(elementList[i].IdolID);
			}
		}
	}

	/// <summary>
	/// Finds the position of an idol in one area's list; tagIndex is -1 when the idol is missing or
	/// the area does not exist.
	/// </summary>
	private bool _FindIdolID( int areaIndex, int idolID, ref int tagIndex )
	{
		if( areaIndex >= m_MainIdolSelectElementList.Count )
		{
			tagIndex = -1;
			return false;
		}
		
		bool isFind = false;
		List<MainIdolSelectElement> elementList = m_MainIdolSelectElementList[areaIndex];
		for( int i = 0; i < elementList.Count; i++ )
		{
			if( idolID == elementList[i].IdolID )
			{
				tagIndex = i;
				isFind = true;
				break;
			}
		}

		if( isFind == false )
		{
			tagIndex = -1;
		}

		return isFind;
	}
	/// <summary>
	/// Searches areas 0 to 3 in order and stops at the first match. areaIndex is left unchanged
	/// when the idol is not found.
	/// </summary>
	private bool _FindIdolID( int idolID, ref int areaIndex, ref int tagIndex )
	{
		bool isFind = false;
		if( _FindIdolID( 0, idolID, ref tagIndex ) == true )
		{
			areaIndex = 0;
			isFind = true;
		}
		else if( _FindIdolID( 1, idolID, ref tagIndex ) == true )
		{
			areaIndex = 1;
			isFind = true;
		}
		else if( _FindIdolID( 2, idolID, ref tagIndex ) == true )
		{
			areaIndex = 2;
			isFind = true;
		}
		else if( _FindIdolID( 3, idolID, ref tagIndex ) == true )
		{
			areaIndex = 3;
			isFind = true;
		}

		return isFind;
	}

	/// <summary>
	/// Restores saved picks, so it must run after _GetListFromTable has built the elements. Each
	/// slot i is read from the key AccountID + "UserSelectIdol" + i, with -1 meaning empty.
	/// Non-negative IDs go to m_IdolIDList, but only IDs found in an area are toggled on and added
	/// to the pick list, in slot order.
	/// </summary>
	private void _GetIdolIDList()
	{
		List<int> list = new List<int>();
		m_IdolIDList.Clear();
		m_IdolSelectInfoList.Clear();

		for( int i = 0; i < Game.GameApp.Instance.SelfData.GetMaxCountFavor; ++i )
		{
			list.Add( PlayerPrefs.GetInt( Game.GameApp.Instance.SelfData.AccountID + "UserSelectIdol" + i.ToString(), -1 ) );
			if( list[i] >= 0 )
			{
				m_IdolIDList.Add( list[i] );
				IdolSelectInfo info = new IdolSelectInfo();
				if( _FindIdolID( list[i], ref info.m_AreaIndex, ref info.m_Index ) == true)
				{
					m_MainIdolSelectElementList[info.m_AreaIndex][info.m_Index].ToggleButton = true;
					m_IdolSelectInfoList.Add(info);
				}
			}
		}
	}
	private bool _FindIdolID( int idolID )
	{
		bool isFind = false;
		for( int i = 0; i < m_IdolIDList.Count; i++ )
		{
			if( m_IdolIDList[i] == idolID )
			{
				isFind = true;
				break;
			}
		}
		return isFind;
	}
	/// <summary>
	/// Labels each pick with its 1-based rank. For example, after picking A then B and unpicking A,
	/// B is relabelled "1".
	/// </summary>
	private void _UpdateToggleString()
	{
		for( int i = 0; i < m_IdolSelectInfoList.Count; ++i )
		{
			m_MainIdolSelectElementList[m_IdolSelectInfoList[i].m_AreaIndex][m_IdolSelectInfoList[i].m_Index].ToggleString = (i+1).ToString();
		}
	}

	/// <summary>
	/// Fills the title from content entry 77, putting the player name in place of "&lt;Player&gt;"
	/// and a newline in place of "&lt;br&gt;".
	/// </summary>
	private void _UpdateTopTitleLabel()
	{
		string playerName = Game.GameApp.Instance.SelfData.Name;
		string msgStr = CommonData.Instance.uiContentTable.Data[77].m_Content;
		string newStr = msgStr.Replace("<Player>", playerName);
		m_TopTitleLabel.text = newStr.Replace("<br>", "\n");
	}

	/// <summary>
	/// Shows the area at m_CurAreaIndex, which has already been updated by the swipe or button that
	/// started the tween.
	/// </summary>
	private void OnAreaSpriteTweenEnd()			{	_SelectArea(m_CurAreaIndex);		}
	private void OnSubWindowTweenEnd()			{	m_SubWindow.SetActive(false);		}

	/// <summary>
	/// Does nothing while the highlight is still moving. Otherwise it slides the highlight from the
	/// current label to the first one and sets the index at once; the area content is switched by
	/// OnAreaSpriteTweenEnd.
	/// </summary>
	private void OnAreaButton0Click()
	{
		TweenPosition areaSpriteTween = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
		if( areaSpriteTween.enabled == true )
		{
			return;
		}
		
		areaSpriteTween.from = new Vector3( m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x,
		                                   0.0f, 0.0f );
		areaSpriteTween.to = new Vector3( m_AreaLabelList[0].transform.localPosition.x,
		                                 0.0f, 0.0f );
		areaSpriteTween.enabled = true;
		areaSpriteTween.Reset();
		areaSpriteTween.Play(true);
		m_CurAreaIndex = 0;
	}
	/// <summary>
	/// Areas 1 to 3 only show the message from content entry 187.
	/// </summary>
	private void OnAreaButton1Click()
	{
		CDaemon<CUIManager>.Instance.UIMessage( transform, CommonData.Instance.uiContentTable.Data[187].m_Content, gameObject, string.Empty );
	}
	private void OnAreaButton2Click()
	{
		CDaemon<CUIManager>.Instance.UIMessage( transform, CommonData.Instance.uiContentTable.Data[187].m_Content, gameObject, string.Empty );
	}
	private void OnAreaButton3Click()
	{
		CDaemon<CUIManager>.Instance.UIMessage( transform, CommonData.Instance.uiContentTable.Data[187].m_Content, gameObject, string.Empty );
	}

	/// <summary>
	/// With no picks, the sub window slides in and nothing is saved. Otherwise the IDs are saved in
	/// pick order and the remaining slots up to GetMaxCountFavor are set to -1. For example, with a
	/// maximum of 5 and 2 picks, slots 0 and 1 hold the IDs and slots 2 to 4 hold -1.
	/// </summary>
	private void OnConfirmButtonClick()
	{
		if( m_IdolSelectInfoList.Count == 0 )
		{
			_SetUpSubWindow();
		}
		else
		{
			List<int> idolIDList = new List<int>();
			for( int i = 0; i < m_IdolSelectInfoList.Count; ++i )
			{
				idolIDList.Add(m_MainIdolSelectElementList[m_IdolSelectInfoList[i].m_AreaIndex][m_IdolSelectInfoList[i].m_Index].IdolID );
			}

			int addIdolNum = Game.GameApp.Instance.SelfData.GetMaxCountFavor-idolIDList.Count;
			for( int i = 0; i < addIdolNum; ++i )
			{
				idolIDList.Add(-1);
			}
			for( int i = 0; i < idolIDList.Count; ++i )
			{
				PlayerPrefs.SetInt( Game.GameApp.Instance.SelfData.AccountID + "UserSelectIdol" + i.ToString(), idolIDList[i] );
			}

			if( m_OnPageConfirmEnd != null )
			{
				m_OnPageConfirmEnd();
			}
		}
	}
	// Use this for initialization
	void Start()
	{
		// The element lists must exist before _AddElement indexes them, and picks can be restored
		// only after the elements are built, hence this order.
		for( int i = 0; i < m_AreaIdolParentList.Count; i++ )
		{
			m_MainIdolSelectElementList.Add( new List<MainIdolSelectElement>() );
		}

		_GetListFromTable();
		_SelectArea(0);
		_GetIdolIDList();

		_UpdateTopTitleLabel();
	}
	
	// Update is called once per frame
	void Update()
	{
		// The area switch runs first so that the scroll bound, clamp and rank labels that follow
		// use the current area.
		_UpdateAreaDragBound();
		_UpdateDragBound();
		_LimitCurList();
		_UpdateToggleString();
	}
}
