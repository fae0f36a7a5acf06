using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ranking page view. AbilityRankPage points the tab, arrow and range buttons at its own handlers
/// and fills the rows; the tutorial's hint calls TeachingIdolRankClick, which goes to the page
/// through TeachClick.
/// </summary>
public class AbilityRankPagePanel : MonoBehaviour
{
	public Animation m_Animation;
	public GameObject Contents;
	public UIDraggablePanel DragPanel;
	public UIScrollBar ScrollBar;

	//排行
	public GameObject RankContent;
	public GameObject RankObjectOutOf3;

	//分頁,名稱為01至05
	public GameObject Tab1;
	public GameObject Tab2;
	public GameObject Tab3;
	public GameObject Tab4;
	public GameObject Tab5;
	public GameObject tag;
	public GameObject LeftTabBtn;
	public GameObject RightTabBtn;

	//本期與累計
	public List<GameObject> RankTypeBtn;
	public UIButtonMessage RankTypeBtnConturl;
	public GameObject UpdateBtn;

	public delegate void OnTeachClick();
	public OnTeachClick TeachClick;

	public void TeachingIdolRankClick()
	{
		if (TeachClick != null)
		{
			TeachClick();
		}
	}
}
