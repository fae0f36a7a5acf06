/*
 * Pops up a scaled window listing one to six granted rewards. Each SetUp overload shows the group
 * whose size matches its number of id/amount pairs, fills that group's slots with atlases taken by
 * position from atlasList, and hides the other groups. One TweenScale handles both showing and
 * hiding. OnTweenShowHideEnd reads the tween's target to tell which direction finished: after a
 * show it restarts the gift particles, and after a hide it deactivates the window and fires
 * m_OnWindowClose.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginGiftPageSubWindow : MonoBehaviour 
{
	//define the functions which the mainpage listen
	public delegate void OnWindowClose();
	/// <summary>
	/// Called after the hide tween ends and the window has been deactivated.
	/// </summary>
	public OnWindowClose m_OnWindowClose = null;

	/// <summary>
	/// One tween drives both directions: _TweenShow and _TweenHide rewrite from and to before
	/// replaying it, and the end handler relies on to.x being exactly 0 or 1.
	/// </summary>
	public TweenScale m_ShowHideTween = null;
    /// <summary>
    /// Each of these is restarted every time the show tween finishes.
    /// </summary>
    public List<ParticleSystem> m_GiftSFXList = new List<ParticleSystem>();

	// list
	public List<GameObject> m_GroupList = new List<GameObject>();
	// 0
	public List<LoginGiftShowItemSlot> m_SlotList0 = new List<LoginGiftShowItemSlot>();
	// 1
	public List<LoginGiftShowItemSlot> m_SlotList1 = new List<LoginGiftShowItemSlot>();
	// 2
	public List<LoginGiftShowItemSlot> m_SlotList2 = new List<LoginGiftShowItemSlot>();
	// 3
	public List<LoginGiftShowItemSlot> m_SlotList3 = new List<LoginGiftShowItemSlot>();
	// 4
	public List<LoginGiftShowItemSlot> m_SlotList4 = new List<LoginGiftShowItemSlot>();
	// 5
	public List<LoginGiftShowItemSlot> m_SlotList5 = new List<LoginGiftShowItemSlot>();
	
	/// <summary>
	/// Reset before Play makes the tween start again from the new from value, even if it has run
	/// before.
	/// </summary>
	private void _TweenShow()
	{
		m_ShowHideTween.from = Vector3.zero;
		m_ShowHideTween.to = Vector3.one;
		m_ShowHideTween.enabled = true;
		m_ShowHideTween.Reset();
		m_ShowHideTween.Play(true);
	}
	
	private void _TweenHide()
	{
		m_ShowHideTween.from = Vector3.one;
		m_ShowHideTween.to = Vector3.zero;
		m_ShowHideTween.enabled = true;
		m_ShowHideTween.Reset();
		m_ShowHideTween.Play(true);
	}

	/// <summary>
	/// Group k, filled from m_SlotListk, is used for k+1 rewards. atlasList needs at least as many
	/// entries as the pairs given, matched by position. The object is activated before the tween
	/// starts.
	/// </summary>
	public void SetUp(List<UIAtlas> atlasList, int uiID0, int amount0)
	{
		// show
		this.gameObject.SetActive(true);
		_TweenShow();
		m_GroupList[0].SetActive(true);
		m_SlotList0[0].SetUp(atlasList[0], uiID0, amount0);
		m_GroupList[1].SetActive(false);
		m_GroupList[2].SetActive(false);
		m_GroupList[3].SetActive(false);
		m_GroupList[4].SetActive(false);
		m_GroupList[5].SetActive(false);
	}

	/// <summary>
	/// Same as the single-reward form, using group 1 and two slots.
	/// </summary>
	public void SetUp(List<UIAtlas> atlasList, int uiID0, int amount0, int uiID1, int amount1)
	{
		// show
		this.gameObject.SetActive(true);
		_TweenShow();
		m_GroupList[1].SetActive(true);
		m_SlotList1[0].SetUp(atlasList[0], uiID0, amount0);
		m_SlotList1[1].SetUp(atlasList[1], uiID1, amount1);
		m_GroupList[0].SetActive(false);
		m_GroupList[2].SetActive(false);
		m_GroupList[3].SetActive(false);
		m_GroupList[4].SetActive(false);
		m_GroupList[5].SetActive(false);
	}

	public void SetUp(List<UIAtlas> atlasList, int uiID0, int amount0, int uiID1, int amount1, int uiID2, int amount2)
	{
		// show
		this.gameObject.SetActive(true);
		_TweenShow();
		m_GroupList[2].SetActive(true);
		m_SlotList2[0].SetUp(atlasList[0], uiID0, amount0);
		m_SlotList2[1].SetUp(atlasList[1], uiID1, amount1);
		m_SlotList2[2].SetUp(atlasList[2], uiID2, amount2);
		m_GroupList[0].SetActive(false);
		m_GroupList[1].SetActive(false);
		m_GroupList[3].SetActive(false);
		m_GroupList[4].SetActive(false);
		m_GroupList[5].SetActive(false);
	}

	public void SetUp(List<UIAtlas> atlasList, int uiID0, int amount0, int uiID1, int amount1, int uiID2, int amount2, int uiID3, int amount3)
	{
		// show
		this.gameObject.SetActive(true);
		_TweenShow();
		m_GroupList[3].SetActive(true);
		m_SlotList3[0].SetUp(atlasList[0], uiID0, amount0);
		m_SlotList3[1].SetUp(atlasList[1], uiID1, amount1);
		m_SlotList3[2].SetUp(atlasList[2], uiID2, amount2);
		m_SlotList3[3].SetUp(atlasList[3], uiID3, amount3);
		m_GroupList[0].SetActive(false);
		m_GroupList[1].SetActive(false);
		m_GroupList[2].SetActive(false);
		m_GroupList[4].SetActive(false);
		m_GroupList[5].SetActive(false);
	}

	public void SetUp(List<UIAtlas> atlasList, int uiID0, int amount0, int uiID1, int amount1, int uiID2, int amount2, int uiID3, int amount3, int uiID4, int amount4)
	{
		// show
		this.gameObject.SetActive(true);
		_TweenShow();
		m_GroupList[4].SetActive(true);
		m_SlotList4[0].SetUp(atlasList[0], uiID0, amount0);
		m_SlotList4[1].SetUp(atlasList[1], uiID1, amount1);
		m_SlotList4[2].SetUp(atlasList[2], uiID2, amount2);
		m_SlotList4[3].SetUp(atlasList[3], uiID3, amount3);
		m_SlotList4[4].SetUp(atlasList[4], uiID4, amount4);
		m_GroupList[0].SetActive(false);
		m_GroupList[1].SetActive(false);
		m_GroupList[2].SetActive(false);
		m_GroupList[3].SetActive(false);
		m_GroupList[5].SetActive(false);
	}

	/// <summary>
	/// Six rewards use group 5 and the first six entries of m_SlotList5.
	/// </summary>
	public void SetUp(List<UIAtlas> atlasList, int uiID0, int amount0, int uiID1, int amount1, int uiID2, int amount2, int uiID3, int amount3, int uiID4, int amount4, int uiID5, int amount5)
	{
		// show
		this.gameObject.SetActive(true);
		_TweenShow();
		m_GroupList[5].SetActive(true);
		m_SlotList5[0].SetUp(atlasList[0], uiID0, amount0);
		m_SlotList5[1].SetUp(atlasList[1], uiID1, amount1);
		m_SlotList5[2].SetUp(atlasList[2], uiID2, amount2);
		m_SlotList5[3].SetUp(atlasList[3], uiID3, amount3);
		m_SlotList5[4].SetUp(atlasList[4], uiID4, amount4);
		m_SlotList5[5].SetUp(atlasList[5], uiID5, amount5);
		m_GroupList[0].SetActive(false);
		m_GroupList[1].SetActive(false);
		m_GroupList[2].SetActive(false);
		m_GroupList[3].SetActive(false);
		m_GroupList[4].SetActive(false);
	}

    private void OnTweenShowHideEnd()
	{
		// A to.x of 0 means the hide tween finished; 1 means the show tween finished.
		if (m_ShowHideTween.to.x == 0)
		{
			this.gameObject.SetActive(false);
			if (m_OnWindowClose != null)
			{
				m_OnWindowClose();
			}
		}
        else if (m_ShowHideTween.to.x == 1)
        {
            for (int i = 0; i < m_GiftSFXList.Count; ++i)
            {
                // Stop followed by Play restarts each particle system from the beginning.
                m_GiftSFXList[i].Stop();
                m_GiftSFXList[i].Play();
            }
        }
	}

	/// <summary>
	/// Only starts the hide; deactivation and the close callback follow when the tween ends.
	/// </summary>
	private void OnConfirmButtonClick()
	{
		_TweenHide();
	}
}
