/*
 * Builds and runs the first idol-choice screen. Start creates one element list per area parent and
 * fills the lists from the boys data table in m_Sort order. It then picks a starting area from the
 * PriorityArea setting, where 5 means random, and marks idols saved in PlayerPrefs as favourites.
 * Area buttons set m_CurAreaIndex at once and tween the selector sprite; OnAreaSpriteTweenEnd then
 * shows that area's list. A click on an element stores its ID. Confirm either shows the sub window
 * when nothing is chosen or saves the ID and raises m_OnPageConfirmEnd.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Game;

public class FirstSelectIdolSelectPagePanel : MonoBehaviour 
{
	/// <summary>
	/// Location of one saved favourite: the area list index and the position within that area's
	/// element list, both filled in by _FindIdolID.
	/// </summary>
	class IdolSelectInfo
	{
		public int		m_AreaIndex;
		public int		m_Index;
	}
	public delegate void OnPageConfirmEnd();
	public OnPageConfirmEnd	m_OnPageConfirmEnd	= null;

	public delegate void pKButtonClick();
	public pKButtonClick 	OnPKButtonClick 		= null;

	public GameObject			m_FirstSelectIdolSelectElementPrefab = null;

	public List<GameObject>		m_AreaLabelList	= new List<GameObject>();
	public UILabel				m_TopTitleLabel = null;
	public UISprite				m_AreaSelectSprite	= null;
	public UIDragObject			m_AreaDragBound		= null;
	public GameObject			m_SubWindow			= null;
	public List<GameObject>		m_AreaIdolList		= new List<GameObject>();
	public List<GameObject>		m_ScrollBar			= new List<GameObject>();
	public List<UIDragObject>	m_AreaIdolDragBoundList	= new List<UIDragObject>();
	public Transform RadioButtonRoot;

	/// <summary>
	/// Clamp range for the y position of the current area's drag target in _LimitCurList. The
	/// maximum is set by _UpdateDragBound; the minimum is not changed after initialization.
	/// </summary>
	private float				m_CurMinDragOffset		= 0.0f;
	private float				m_CurMaxDragOffset 		= 0.0f;

	/// <summary>
	/// Current area, 0 to 3 for the four area buttons. It indexes m_AreaLabelList,
	/// m_AreaIdolDragBoundList and the element lists.
	/// </summary>
	private int					m_CurAreaIndex			= 0;
	// Ori from table
	private List<List<FirstSelectIdolSelectElement>>	m_FirstSelectIdolSelectElementList
		= new List<List<FirstSelectIdolSelectElement>>();
	/// <summary>
	/// Number of PlayerPrefs favourite slots read, with key suffixes 0 through 6.
	/// </summary>
	private int								m_MaxFavor			= 7;

	/// <summary>
	/// Zero means no idol chosen yet, and OnConfirmButtonClick checks for this.
	/// </summary>
	private int								_SelectedIdolID			= 0;			// Private Selected
	/// <summary>
	/// Holds only the favourites that were found in the grid, in saved slot order; m_IdolIDList
	/// holds every non-negative saved ID, including ones not found.
	/// </summary>
	private List<IdolSelectInfo>			m_IdolSelectInfoList	= new List<IdolSelectInfo>();
	private List<int>						m_IdolIDList = new List<int>();

	public List<GameObject>	m_AreaIdolParentList	= new List<GameObject>();
	/// <summary>
	/// Turns a horizontal drag on the area strip into an area step. While the selector tween plays,
	/// the drag target is pinned at the origin. Otherwise, a drag of 30 units or more to the left
	/// moves one area right (up to 3), and one to the right moves one area left (down to 0).
	/// Example: index 1 and target x of -35 tweens the selector from label 1 to label 2, and the
	/// index becomes 2. The target is recentred after the first branch, which keeps the second
	/// check from firing in the same call.
	/// </summary>
	private void _UpdateAreaDragBound()
	{
		TweenPosition tp = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();

		if(tp.enabled == true)
		{
			m_AreaDragBound.target.transform.localPosition = Vector3.zero;
			return;
		}

		if(m_AreaDragBound.target.transform.localPosition.x <= -30)
		{
			if(m_CurAreaIndex != 3)
			{
				tp.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0, 0);
				tp.to 	= new Vector3(m_AreaLabelList[m_CurAreaIndex+1].transform.localPosition.x, 0, 0);

				tp.enabled = true;
				tp.Reset();
				tp.Play(true);

				m_AreaDragBound.target.transform.localPosition = Vector3.zero;
				++m_CurAreaIndex;
			}			
		}
		if(m_AreaDragBound.target.transform.localPosition.x >= 30)
		{
			if(m_CurAreaIndex != 0)
			{
				tp.from = new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0, 0);
				tp.to 	= new Vector3(m_AreaLabelList[m_CurAreaIndex-1].transform.localPosition.x, 0, 0);
				
				tp.enabled = true;
				tp.Reset();
				tp.Play(true);

				m_AreaDragBound.target.transform.localPosition = Vector3.zero;
				--m_CurAreaIndex;
			}
		}
	}

	/// <summary>
	/// Shared callback for every element, so the last clicked idol wins. The choice is also copied
	/// to TeachScript.
	/// </summary>
	private void _ToggleCheck(int idolID)
	{
		Debug.Log(idolID.ToString());
		_SelectedIdolID = idolID;
        TeachScript.teachScript.IdolId = _SelectedIdolID;
		GameAudioManager.PlaySound("Sound/SE/Click");
	}

	/// <summary>
	/// Places elements in a four-column grid, 163 units apart across and 205 units down per row,
	/// using the current count as the slot. Example: count 5 gives x=163, y=-205 and the name Ele5.
	/// An area index past the parent list is dropped silently. Every element's checkbox gets the
	/// same RadioButtonRoot, so the checkboxes across all areas behave as one NGUI radio group.
	/// </summary>
	private void _AddElement(int areaIndex, int idolID)
	{
		if(areaIndex >= m_AreaIdolParentList.Count)
		{
			return;
		}

		List<FirstSelectIdolSelectElement>	eleList = m_FirstSelectIdolSelectElementList[areaIndex];
		GameObject	elementGo = GameObject.Instantiate(m_FirstSelectIdolSelectElementPrefab) as GameObject;
		elementGo.transform.FindChild("ToggleButton").GetComponent<UICheckbox>().radioButtonRoot = RadioButtonRoot;
		FirstSelectIdolSelectElement	firstSelectIdolSelectElement
			= elementGo.GetComponent<FirstSelectIdolSelectElement>();

		// Setup Hierarchy
		firstSelectIdolSelectElement.transform.parent	= m_AreaIdolParentList[areaIndex].transform;
		// Arrange
		int x = eleList.Count % 4;
		int y = eleList.Count / 4;
		firstSelectIdolSelectElement.transform.localPosition = new Vector3(163*x, -205*y, 0);
		firstSelectIdolSelectElement.transform.localRotation = new Quaternion(0, 0, 0, 1);
		firstSelectIdolSelectElement.transform.localScale 	= Vector3.one;
		// Set Up
		firstSelectIdolSelectElement.name = "Ele" + eleList.Count;
		// SetUp with false hides the number label and back sprite until _GetIdolIDList marks the
		// favourites.
		firstSelectIdolSelectElement.SetUp(idolID, false);
		firstSelectIdolSelectElement.m_OnToggleCheck = _ToggleCheck;

		eleList.Add(firstSelectIdolSelectElement);
	}

	/// <summary>
	/// Row count is the element count divided by four, rounded up. Three rows fit without dragging,
	/// so dragging is enabled only for the extra rows, at 205 units each. Example: 14 elements give
	/// 4 rows, 1 extra row, and a maximum offset of 205; 11 elements give 3 rows, and dragging is
	/// disabled.
	/// </summary>
	private void _UpdateDragBound()
	{
		List<FirstSelectIdolSelectElement>	panelList = m_FirstSelectIdolSelectElementList[m_CurAreaIndex];

		int lineCount = panelList.Count / 4;
		if(panelList.Count % 4 != 0)
		{
			++lineCount;
		}

		// OrgBoundCount = 3
		lineCount -= 3;
		if(lineCount <= 0)
		{
			lineCount = 0;
		}

		if(lineCount == 0)
		{
			m_AreaIdolDragBoundList[m_CurAreaIndex].enabled 	= false;
		}
		else
		{
			m_AreaIdolDragBoundList[m_CurAreaIndex].enabled 	= true;
			m_CurMaxDragOffset = 205*lineCount;
		}
	}

	/// <summary>
	/// Clamps the current drag target's y between the minimum and maximum offsets and writes the
	/// position back.
	/// </summary>
	private void _LimitCurList()
	{
		Vector3 tempVec = m_AreaIdolDragBoundList[m_CurAreaIndex].target.transform.localPosition;
		if(tempVec.y <= m_CurMinDragOffset)
		{
			tempVec.y = m_CurMinDragOffset;
		}
		if(tempVec.y >= m_CurMaxDragOffset)
		{
			tempVec.y = m_CurMaxDragOffset;
		}

		m_AreaIdolDragBoundList[m_CurAreaIndex].target.transform.localPosition = tempVec;
	}

	/// <summary>
	/// An index past the element lists is ignored. Otherwise only the chosen area's idol list and
	/// scroll bar are shown, so m_ScrollBar must be at least as long as m_AreaIdolList.
	/// </summary>
	private void _SelectArea(int areaIndex)
	{
		if(areaIndex >= m_FirstSelectIdolSelectElementList.Count)
		{
			return;
		}

		// Update Display
		for(int i = 0; i < m_AreaIdolList.Count; ++i)
		{
			if(i == areaIndex)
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

		m_CurAreaIndex		= areaIndex;
	}

	/// <summary>
	/// Collects idols whose zone is not zero, keyed by ID with their sort value, and orders them by
	/// ascending sort value so the grid follows m_Sort. Each one goes to area Get_Zone minus one,
	/// so zone 1 fills area 0. A repeated m_ID would make Dictionary.Add throw. The bundle download
	/// check comes first, because the elements then load textures for that bundle.
	/// </summary>
	private void _GetListFromTable()
	{
        AssetModel.Instance.CheckBundleDownloadStatus("FirstSelectIdolBox");

		Dictionary<int, int> dic = new Dictionary<int, int>();
		foreach(KeyValuePair<int, BoysData> keyValue in CommonData.Instance.boysDataTable.Data)
		{
			if(keyValue.Value.m_Zone != 0)
			{
				dic.Add(keyValue.Value.m_ID,	keyValue.Value.m_Sort);
			}
		}
		List<KeyValuePair<int, int>> vec = new List<KeyValuePair<int, int>>(dic);
		vec.Sort((firstPair,nextPair) =>
		         {
			return firstPair.Value.CompareTo(nextPair.Value);
		});

		foreach(KeyValuePair<int, int> keyValue in vec)
		{
			_AddElement(CommonData.Instance.boysDataTable.Get_Zone(keyValue.Key)-1, keyValue.Key);
		}
	}

	/// <summary>
	/// Shows the sub window and replays its tween from the start; OnSubWindowTweenEnd hides it
	/// again.
	/// </summary>
	private void _SetUpSubWindow()
	{
		m_SubWindow.SetActive(true);

		TweenPosition tp = m_SubWindow.GetComponent<TweenPosition>();
		if(tp != null)
		{
			tp.enabled = true;
			tp.Reset();
			tp.Play(true);
		}
	}

	/// <summary>
	/// Appends the IDs of that area's elements whose number label is visible; the list passed in is
	/// not cleared.
	/// </summary>
	private void _GetToggleIdolID(int areaIndex, List<int> idolIDList)
	{
		if(areaIndex >= m_FirstSelectIdolSelectElementList.Count)
		{
			return;
		}
		int maxCount = 0;
		List<FirstSelectIdolSelectElement>	curList = m_FirstSelectIdolSelectElementList[areaIndex];
		for(int i = 0; i < curList.Count; ++i)
		{
			if(curList[i].ToggleButton == true)
			{
				idolIDList.Add(curList[i].IdolID);
			}
		}
	}

	/// <summary>
	/// Linear search of one area. On a miss or an out-of-range area, tagIndex is set to -1 and the
	/// result is false.
	/// </summary>
	private bool _FindIdolID(int areaIndex, int idolID, ref int tagIndex)
	{
		if(areaIndex >= m_FirstSelectIdolSelectElementList.Count)
		{
			tagIndex = -1;
			return false;
		}

		bool bFind	= false;
		List<FirstSelectIdolSelectElement>	curList = m_FirstSelectIdolSelectElementList[areaIndex];
		for(int i = 0; i < curList.Count; ++i)
		{
			if(idolID == curList[i].IdolID)
			{
				tagIndex	= i;
				bFind		= true;

				break;
			}
		}

		if(!bFind)
		{
			tagIndex = -1;
		}
		return bFind;
	}

	/// <summary>
	/// Searches areas 0 to 3 in order, and the first hit wins. On a miss, areaIndex is left
	/// untouched and tagIndex ends at -1.
	/// </summary>
	private bool _FindIdolID(int idolID, ref int areaIndex, ref int tagIndex)
	{
		bool bFind = false;
		if(_FindIdolID(0, idolID, ref tagIndex))
		{
			areaIndex	= 0;
			bFind		= true;
		}
		else if(_FindIdolID(1, idolID, ref tagIndex))
		{
			areaIndex	= 1;
			bFind		= true;
		}
		else if(_FindIdolID(2, idolID, ref tagIndex))
		{
			areaIndex	= 2;
			bFind		= true;
		}
		else if(_FindIdolID(3, idolID, ref tagIndex))
		{
			areaIndex	= 3;
			bFind		= true;
		}

		return bFind;
	}

	/// <summary>
	/// Reads each slot with -1 as the default for an empty slot. The element lists must already be
	/// built, which the order in Start ensures. Only IDs found in the grid get an info entry and a
	/// visible number label.
	/// </summary>
	private void _GetIdolIDList()
	{
		List<int>	idolIDVec = new List<int>();
		for(int i = 0; i < m_MaxFavor; ++i)
		{
			idolIDVec.Add(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol" + i, -1));
		}

		m_IdolIDList.Clear();
		m_IdolSelectInfoList.Clear();
		for(int i = 0; i < idolIDVec.Count; ++i)
		{
			if(idolIDVec[i] >= 0)
			{
				m_IdolIDList.Add(idolIDVec[i]);
				IdolSelectInfo	info = new IdolSelectInfo();
				if(_FindIdolID(idolIDVec[i], ref info.m_AreaIndex, ref info.m_Index))
				{
					m_FirstSelectIdolSelectElementList[info.m_AreaIndex][info.m_Index].ToggleButton = true;
					m_IdolSelectInfoList.Add(info);
				}
			}
		}
	}

	/// <summary>
	/// Tells whether the ID is among the saved favourite IDs.
	/// </summary>
	private bool _FindIdolID(int idolID)
	{
		bool bFind = false;
		for(int i = 0; i < m_IdolIDList.Count; ++i)
		{
			if(m_IdolIDList[i] == idolID)
			{
				bFind = true;
				break;
			}
		}

		return bFind;
	}
	/// <summary>
	/// Numbers the favourites 1, 2, and so on in slot order, skipping empty slots. Example: slots 0
	/// and 2 filled get labels 1 and 2.
	/// </summary>
	private void _UpdateToggleString()
	{
		for(int i = 0; i < m_IdolSelectInfoList.Count; ++i)
		{
			m_FirstSelectIdolSelectElementList[m_IdolSelectInfoList[i].m_AreaIndex][m_IdolSelectInfoList[i].m_Index].
				ToggleString 
					= (i+1).ToString();
		}
	}

	private void _UpdateTopTitleLabel()
	{
		string playerName = GameApp.Instance.SelfData.Name;
	}

	/// <summary>
	/// The area display switches only when the selector tween ends, using the index that was set
	/// when the tween started.
	/// </summary>
	private void OnAreaSpriteTweenEnd()
	{
		_SelectArea(m_CurAreaIndex);
	}

	private void OnSubWindowTweenEnd()
	{
		m_SubWindow.SetActive(false);
	}

	/// <summary>
	/// Area 0 has no availability check; the other area buttons first test zone area+1 and show a
	/// message when no idol there is in show. All four buttons ignore clicks while the tween is
	/// still running.
	/// </summary>
	private void OnAreaButton0Click()
	{
		TweenPosition tp = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();

		if(tp.enabled == true)
		{
			return;
		}

		tp.from	= new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0, 0);
		tp.to	= new Vector3(m_AreaLabelList[0].transform.localPosition.x, 0, 0);

		tp.enabled	= true;
		tp.Reset();
		tp.Play(true);

		m_CurAreaIndex = 0;

		GameAudioManager.PlaySound("Sound/SE/Click");
	}

	private void OnAreaButton1Click()
	{
		// The zone checked is the area index plus one, which matches the minus one applied in
		// _GetListFromTable.
		if(!CommonData.Instance.boysDataTable.ThisZoneHasIdolInShow(2))
		{
			CDaemon<CUIManager>.Instance.UIMessage(this.gameObject.transform, CommonData.Instance.uiContentTable.FindString(187),this.gameObject, string.Empty);
			return;
		}

		TweenPosition tp = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
		
		if(tp.enabled == true)
		{
			return;
		}

		tp.from	= new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0, 0);
		tp.to	= new Vector3(m_AreaLabelList[1].transform.localPosition.x, 0, 0);
		
		tp.enabled	= true;
		tp.Reset();
		tp.Play(true);

		m_CurAreaIndex = 1;

		GameAudioManager.PlaySound("Sound/SE/Click");
	}

	private void OnAreaButton2Click()
	{
		if(!CommonData.Instance.boysDataTable.ThisZoneHasIdolInShow(3))
		{
			CDaemon<CUIManager>.Instance.UIMessage(this.gameObject.transform, CommonData.Instance.uiContentTable.FindString(187),this.gameObject, string.Empty);
			return;
		}

		TweenPosition tp = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
		
		if(tp.enabled == true)
		{
			return;
		}

		tp.from	= new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0, 0);
		tp.to	= new Vector3(m_AreaLabelList[2].transform.localPosition.x, 0, 0);
		
		tp.enabled	= true;
		tp.Reset();
		tp.Play(true);

		m_CurAreaIndex = 2;

		GameAudioManager.PlaySound("Sound/SE/Click");
	}

	private void OnAreaButton3Click()
	{
		if(!CommonData.Instance.boysDataTable.ThisZoneHasIdolInShow(4))
		{
			CDaemon<CUIManager>.Instance.UIMessage(this.gameObject.transform, CommonData.Instance.uiContentTable.FindString(187),this.gameObject, string.Empty);
			return;
		}

		TweenPosition tp = m_AreaSelectSprite.gameObject.GetComponent<TweenPosition>();
		
		if(tp.enabled == true)
		{
			return;
		}

		tp.from	= new Vector3(m_AreaLabelList[m_CurAreaIndex].transform.localPosition.x, 0, 0);
		tp.to	= new Vector3(m_AreaLabelList[3].transform.localPosition.x, 0, 0);
		
		tp.enabled	= true;
		tp.Reset();
		tp.Play(true);

		m_CurAreaIndex = 3;

		GameAudioManager.PlaySound("Sound/SE/Click");
	}

	/// <summary>
	/// An ID of 0 counts as no choice and brings up the sub window. Otherwise the ID is saved under
	/// an account-prefixed key, and the page is told to finish.
	/// </summary>
	private void OnConfirmButtonClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click07");
		if(_SelectedIdolID == 0)
		{
			_SetUpSubWindow();
		}else{
			PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdolSelectedID", _SelectedIdolID);

			if(m_OnPageConfirmEnd != null)
			{
				m_OnPageConfirmEnd();
			}
		}
	}

	private void PKButtonClick()
	{
		if(OnPKButtonClick != null)
		{
			OnPKButtonClick();
		}
	}
	/// <summary>
	/// The element lists must exist before _GetListFromTable fills them. PriorityArea defaults to
	/// 1, and values 1 to 4 map to areas 0 to 3. A value of 5 picks a random area from 0 to 3,
	/// because Next excludes its upper bound. The switch then replays that area's button handler to
	/// move the selector; for areas 1 to 3, the handler may show the unavailable message instead.
	/// Any other value runs no handler.
	/// </summary>
	private void Start () 
	{
		for(int i = 0; i < m_AreaIdolParentList.Count; ++i)
		{
			m_FirstSelectIdolSelectElementList.Add(new List<FirstSelectIdolSelectElement>());
		}
		_GetListFromTable();

		int index = 1;
		if(CommonData.Instance.GameSettings.Get("PriorityArea") != null){
			index = Convert.ToInt32(CommonData.Instance.GameSettings.Get("PriorityArea").ToString());
		}
		if(index != 5){
			index -=1;
			_SelectArea(index);
		}else{
			System.Random rd = new System.Random();
			index = rd.Next(0, 4);
			_SelectArea(index);
		}
		switch(index){
			case 0:OnAreaButton0Click();
					break;
			case 1:OnAreaButton1Click();
					break;
			case 2:OnAreaButton2Click();
					break;
			case 3:OnAreaButton3Click();
					break;
		}

		// Favourites are applied after the grid is built, because their lookup searches the
		// element lists.
		_GetIdolIDList();
		_UpdateTopTitleLabel();
	}
	/// <summary>
	/// Favourite numbers are rewritten every frame.
	/// </summary>
	private void Update () 
	{
		_UpdateToggleString();
	}
	/// <summary>
	/// Cancels the bundle download status that _GetListFromTable checked.
	/// </summary>
	void OnDestroy(){
		AssetModel.Instance.CancelBundleDownloadStatus();
	}
}
