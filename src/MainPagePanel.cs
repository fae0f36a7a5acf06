/*
 * Drives the main page's header, bottom button bar, side bar and new-content markers, and hands
 * each navigation decision to delegate fields that other code assigns. Main button handlers play a
 * click sound and then invoke their delegate. Side-bar handlers invoke their delegate and then
 * hide the side bar. Handlers do nothing more when the delegate is unassigned. The header keeps a
 * current and a previous selection index, shared by the header button clicks, the per-frame drag
 * check and the tween-end handler; that handler reports both indices and opens the page for the
 * new one. Update also refreshes the new-content markers from PlayerPrefs and player data once per
 * second.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using MiniJSON;

public class MainPagePanel : MonoBehaviour 
{
	/// <summary>
	/// Each delegate type is paired with a public field below, and every invocation in this class
	/// null-checks that field first.
	/// </summary>
	public delegate void ShowVotePage();
	public delegate void ShowAcceptGiftPage();
	public delegate void ShowTalkPage();
	public delegate void ShowStorePage();
	public delegate void ShowOtherPage();
	/// <summary>
	/// Receives the previous and the new header index, in that order, before the page for the new
	/// index is opened.
	/// </summary>
	public delegate void TopHeadingTweenEnd( int preIndex, int curIndex );
	public delegate void ShowMenuPage();
	public delegate void ShowMyPage();
	public delegate void ShowMenuPageFromLeft();
	public delegate void ShowIdolSelectPage();
	public delegate void ShowAbilityRankPage();
	public delegate void ShowSelectIdolPage();
	public delegate void ShowIdolPage();
	public delegate void myPage();
	public delegate void InputPromoPage();
	public delegate void showSideBar( bool Checked );
	public delegate void giftButtonClick();
	public delegate void idolCallButtonClick();
	public delegate void dailyAttendance();
	public delegate void rouletteButtonClick();
	public delegate void anoucementButtonClick();
	public delegate void activityButtonClick();
	public delegate void aboutButtonClick();
	public delegate void officalWebsiteClick();
	public delegate void sidePurchaseGiftButtonClick();
	public delegate void sideStoreButtonClick();
	public delegate void gameSettingButtonClick();
	public delegate void hideSideBar();
	public delegate void buyDimandClick();
	public delegate void buyGoldClick();
	public delegate void playerIconClick();

	public ShowVotePage OnShowVotePage;
	public ShowAcceptGiftPage OnShowAcceptGiftPage;
	public ShowTalkPage OnShowTalkPage;
	public ShowStorePage OnShowStorePage;
	public ShowOtherPage OnShowOtherPage;
	public TopHeadingTweenEnd OnTopHeadingTweenEnd;
	public ShowMenuPage OnShowMenuPage;
	public ShowMyPage OnShowMyPage;
	public ShowMenuPageFromLeft OnShowMenuPageFromLeft;
	public ShowIdolSelectPage OnShowIdolSelectPage;
	public ShowAbilityRankPage OnShowAbilityRankPage;
	public ShowSelectIdolPage OnShowSelectIdolPage;
	public ShowIdolPage OnShowIdolPage;
	public myPage OnMyPage;
	public InputPromoPage OnInputPromoPage;
	public showSideBar OnShowSideBar;
	public giftButtonClick OnGiftButtonClick;
	public idolCallButtonClick OnIdolCallButtonClick;
	public dailyAttendance OnDailyAttendanceButtonClick;
	public rouletteButtonClick OnRouletteButtonClick;
	public anoucementButtonClick OnAnoucementButtonClick;
	public activityButtonClick OnActivityButtonClick;
	public aboutButtonClick OnAboutButtonClick;
	public officalWebsiteClick OnOfficalWebsiteClick;
	public sidePurchaseGiftButtonClick OnSidePurchaseGiftButtonClick;
	public sideStoreButtonClick OnSideStoreButtonClick;
	public gameSettingButtonClick OnGameSettingButtonClick;
	public hideSideBar OnHideSideBar;
	public buyDimandClick OnBuyDimandClick;
	public buyGoldClick OnBuyGoldClick;
	public playerIconClick OnplayerIconClick;
	public GameObject ttlSFXPos;
	public GameObject fingerPos;
	public GameObject GiftRedDot;
	public UITexture PlayerIcon;
	

	public GameObject Content;
	public GameObject MainBtnGrid;
	public UILabel Title;
	public GameObject TopHeading;
	public GameObject OldTopHeading;
	public GameObject BackBtn;
	public UISprite BackBtnIcon;
	public GameObject InfoBtn;
	public UISprite InfoBtnIcon;
	public GameObject UpdateBtn;
	public GameObject MessageCount;
	public List<GameObject> BtnList;
	/// <summary>
	/// Header buttons in index order; their local x positions are where the position bar is snapped
	/// or tweened to, so the list must not be empty.
	/// </summary>
	public List<GameObject> m_TopHeadingButtonList = new List<GameObject>();
	public List<GameObject> m_TopHeadingButtonSelectSpriteList = new List<GameObject>();
	/// <summary>
	/// One label per header button, indexed like m_TopHeadingButtonList; SetUpTopHeadingDisplay
	/// recolors them by index.
	/// </summary>
	public List<UILabel> m_TopHeadingButtonLabelList = new List<UILabel>();

	public List<GameObject> BtnLIcon;
	public List<UILabel> BtnLIconLabel;
	public GameObject MainMenu;
	public GameObject[] MainMenuEventPoint;
	public GameObject[] SidebarEventPoint;
	public UIGrid SidebarGrid;
	public List<GameObject> SidebarItemList;
	public GameObject SideBar;
	public GameObject ButtomBar;
	public UICheckbox ShowSideBarCheckbox;
	public UILabel 	SidebarPlayerIDLabel;
	public UILabel 	SidebarPlayerNameLabel;
	public UILabel 	SidebarDiamondLabel;
	public UILabel  SidebarCoinLabel;
	/// <summary>
	/// Tween that slides the bottom button bar between its shown position (origin) and its hidden
	/// position (200 units down).
	/// </summary>
	public TweenPosition m_TweenButtonBar;
	public GameObject m_TopHeadingPositionBar;
	/// <summary>
	/// Its local x is read as the header drag distance; ±30 units steps the selection, and it is
	/// zeroed while any header tween runs.
	/// </summary>
	public GameObject m_TopHeadingButtonDragOffset;

	/// <summary>
	/// Selected header index; starts at 0, which matches Start placing the bar under button 0.
	/// </summary>
	private int m_CurTopHeadingSelectIndex;
	/// <summary>
	/// Index selected before the last change, or -1 until the first change;
	/// OnTopHeadingPositionBarTweenEnd uses it to pick how the menu page is shown.
	/// </summary>
	private int m_PreTopHeadingSelectIndex = -1;
	/// <summary>
	/// Played when dragging left at the first header button; while it runs, drags are ignored, and
	/// OnDummyTweenTweenEnd only forwards to a logging method.
	/// </summary>
	public TweenPosition m_DummyTween;

	public UISprite m_MySelfAlertNew;
	/// <summary>
	/// Seconds since the last new-marker refresh; Update sets it back to 0 each time it reaches 1.
	/// </summary>
	private float m_AlertNewCheckTimer;

	/// <summary>
	/// Snaps the bar's x to a header button without a tween. An index past the end clamps to the
	/// last button (5 with four buttons gives 3); a negative index or an empty list throws.
	/// </summary>
	void _SetUpTopHeadingPositionBar( int selectIndex )
	{
		int	theSelectIndex = selectIndex;
		if( theSelectIndex >= m_TopHeadingButtonList.Count ) 
		{
			theSelectIndex = m_TopHeadingButtonList.Count - 1;
		}
		Vector3	newPos = m_TopHeadingPositionBar.transform.localPosition;
		newPos.x = m_TopHeadingButtonList[ theSelectIndex ].transform.localPosition.x;
		m_TopHeadingPositionBar.transform.localPosition = newPos;
	}

	/// <summary>
	/// Moves the bar from button srcIndex's x to tagIndex's x, with y and z held at 0. Returns with
	/// no effect when either index is at or past the end, when they are equal, or when the bar has
	/// no TweenPosition; negative indices are not checked.
	/// </summary>
	void _TweenTopHeadingPositionBar( int srcIndex, int tagIndex )
	{
		if( srcIndex >= m_TopHeadingButtonList.Count )
		{
			return;
		}	
		if( tagIndex >= m_TopHeadingButtonList.Count )
		{
			return;
		}
		if( srcIndex == tagIndex )
		{
			return;
		}
			
		TweenPosition theTween = m_TopHeadingPositionBar.GetComponent<TweenPosition>();
		if( theTween == null )
		{
			return;
		}
		
		theTween.from = new Vector3( m_TopHeadingButtonList[srcIndex].transform.localPosition.x, 0, 0 );
		theTween.to = new Vector3( m_TopHeadingButtonList[tagIndex].transform.localPosition.x, 0, 0 );
		// Reset rewinds the tween so that a finished or half-run tween replays from its from
		// value; enabling it and calling Play(true) then run it forward.
		theTween.Reset();
		theTween.enabled = true;
		theTween.Play( true );
	}
	
	/// <summary>
	/// Uses the current index as the start, so callers must call this before changing
	/// m_CurTopHeadingSelectIndex; afterwards source and target would be equal and the bar would
	/// not move.
	/// </summary>
	void _TweenTopHeadingPositionBar( int tagIndex )
	{
		_TweenTopHeadingPositionBar( m_CurTopHeadingSelectIndex, tagIndex );
	}
	
	/// <summary>
	/// Turns a sideways drag on the header into a selection change of one step; Update calls it
	/// every frame.
	/// </summary>
	void _UpdateTopHeadingButtonDrag()
	{
		TweenPosition theTween = m_TopHeadingPositionBar.GetComponent<TweenPosition>();
		if( theTween == null )
		{
			return;
		}

		// While either tween runs, the drag is discarded. This also zeroes the offset on the frame
		// after a step starts, so a single drag moves the selection by only one button.
		if( theTween.enabled || m_DummyTween.enabled )
		{
			m_TopHeadingButtonDragOffset.transform.localPosition = Vector3.zero;
			return;
		}
		
		// Example: offset x = 42 with button 1 of 4 selected tweens to button 2. At the last
		// button, a right drag does nothing and the offset is left as it is.
		if( m_TopHeadingButtonDragOffset.transform.localPosition.x >= 30.0f ) 
		{	//Right
			if( m_CurTopHeadingSelectIndex < m_TopHeadingButtonList.Count - 1 )
			{
				_TweenTopHeadingPositionBar( m_CurTopHeadingSelectIndex + 1 );
				m_PreTopHeadingSelectIndex = m_CurTopHeadingSelectIndex;	
				m_CurTopHeadingSelectIndex += 1;
			}
		}
		else if( m_TopHeadingButtonDragOffset.transform.localPosition.x <= -30.0f )
		{	//Left			
			if( m_CurTopHeadingSelectIndex > 0 )
			{
				_TweenTopHeadingPositionBar( m_CurTopHeadingSelectIndex - 1 );
				m_PreTopHeadingSelectIndex = m_CurTopHeadingSelectIndex;	
				m_CurTopHeadingSelectIndex -= 1;
			}
			else if( m_CurTopHeadingSelectIndex == 0 )
			{
				// At the first button, a left drag plays the dummy tween instead of moving, which
				// also blocks further drags until that tween ends.
				m_DummyTween.Reset();
				m_DummyTween.enabled = true;
				m_DummyTween.Play( true );
			}	
		}
	}

	/// <summary>
	/// Raises OnShowMyPage, the same delegate that MyPageBtnClick raises.
	/// </summary>
	public void ScheduleBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowMyPage != null)
			OnShowMyPage();
	}

	public void MyPageBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowMyPage != null)
			OnShowMyPage();
	}

	public void AbilityRankBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowAbilityRankPage != null)
			OnShowAbilityRankPage();
	}

	public void TalkBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowTalkPage != null)
			OnShowTalkPage();
	}

	public void VoteBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowVotePage != null)
			OnShowVotePage();
	}

	/// <summary>
	/// Raises OnShowOtherPage; OtherBtnClick below raises OnShowAcceptGiftPage.
	/// </summary>
	public void StoreBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowOtherPage != null)
			OnShowOtherPage();
		
	}
	
	/// <summary>
	/// Shows a message built from UI text entry 28, with each &lt;br&gt; turned into a newline;
	/// plays no sound and raises no delegate.
	/// </summary>
	public void DontClick()
	{
		string tipStr = CommonData.Instance.uiContentTable.FindString(28);
		tipStr = tipStr.Replace("<br>", "\n");
		CDaemon<CUIManager>.Instance.UIMessage(null, tipStr);
	}

	public void OtherBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click03");

		if(OnShowAcceptGiftPage != null)
			OnShowAcceptGiftPage();
	}

	public void OnSubMenuButtonClick()
	{
		Debug.Log( "OnSubMenuButtonClick" );
	}
	
	public void TweenShowButtonBar()
	{
		// Starting from the current position lets an interrupted show or hide continue from
		// wherever the bar is.
		m_TweenButtonBar.from = m_TweenButtonBar.transform.localPosition;
		m_TweenButtonBar.to = new Vector3( 0, 0, 0 );
		m_TweenButtonBar.enabled = true;
		m_TweenButtonBar.Reset();
		m_TweenButtonBar.Play( true );
	}
	
	public void TweenHideButtonBar()
	{
		m_TweenButtonBar.from = m_TweenButtonBar.transform.localPosition;
		m_TweenButtonBar.to = new Vector3( 0, -200, 0 );
		m_TweenButtonBar.enabled = true;
		m_TweenButtonBar.Reset();
		m_TweenButtonBar.Play( true );
	}

	// ---------- TopHeading button
	public void OnTopHeadingButton0Click() 
	{
		// A click on the already selected button is ignored; otherwise the bar would not move and
		// the previous index would be overwritten with the current one.
		if( m_CurTopHeadingSelectIndex == 0 )
		{
			return;
		}
		// The tween starts before the indices change, because it reads the current index as its
		// start point.
		_TweenTopHeadingPositionBar( 0 );
		m_PreTopHeadingSelectIndex = m_CurTopHeadingSelectIndex;
		m_CurTopHeadingSelectIndex = 0;		
	}

	public void OnTopHeadingButton1Click() 
	{
		if( m_CurTopHeadingSelectIndex == 1 )
		{
			return;
		}
		_TweenTopHeadingPositionBar( 1 );		
		m_PreTopHeadingSelectIndex = m_CurTopHeadingSelectIndex;
		m_CurTopHeadingSelectIndex = 1;
	}

	public void OnTopHeadingButton2Click() 
	{
		if( m_CurTopHeadingSelectIndex == 2 )
		{
			return;
		}
		_TweenTopHeadingPositionBar( 2 );
		m_PreTopHeadingSelectIndex = m_CurTopHeadingSelectIndex;
		m_CurTopHeadingSelectIndex = 2;
	}

	public void OnTopHeadingButton3Click() 
	{
		// Index 3 has no case in OnTopHeadingPositionBarTweenEnd, so selecting it only notifies
		// OnTopHeadingTweenEnd.
		if( m_CurTopHeadingSelectIndex == 3 )
		{
			return;
		}
		_TweenTopHeadingPositionBar( 3 );
		m_PreTopHeadingSelectIndex = m_CurTopHeadingSelectIndex;
		m_CurTopHeadingSelectIndex = 3;
	}

	/// <summary>
	/// Reports the change and opens the page for the new header index, reading both indices exactly
	/// as the select methods left them.
	/// </summary>
	private void OnTopHeadingPositionBarTweenEnd()
	{
		if( OnTopHeadingTweenEnd != null )
		{
			OnTopHeadingTweenEnd( m_PreTopHeadingSelectIndex, m_CurTopHeadingSelectIndex );
		}
		
		switch( m_CurTopHeadingSelectIndex )
		{
			case 0:
			{
				// Coming from index 2 uses the from-left variant: 2→0 raises
				// OnShowMenuPageFromLeft, while 1→0 or -1→0 raises OnShowMenuPage.
				if( m_PreTopHeadingSelectIndex != 2 )
				{
					if( OnShowMenuPage != null )
						OnShowMenuPage();
				}
				else
				{
					if( OnShowMenuPageFromLeft != null )
					OnShowMenuPageFromLeft();
				}						
			}
			break;
			case 1:
			{
				if( OnMyPage != null )
					OnMyPage();
			}
			break;
			case 2:
			{
				// SetUpTopHeadingDisplay runs only when a handler is assigned; it sets the current
				// index to 2 again and snaps the bar, leaving the previous index unchanged.
				if( OnShowIdolPage != null )
				{
					OnShowIdolPage();
				
					// 用來控制 Idol Page的 Top Heading
					SetUpTopHeadingDisplay( 2 );
				}
			}
			break;
		}
	}

	/// <summary>
	/// End of the dummy tween played at the left edge; the forwarded method only logs.
	/// </summary>
	private void OnDummyTweenTweenEnd()
	{
		OnSubMenuButtonClick();
	}

	// ------------- Show Side Bar
	public void ShowSideBar( bool Checked)
	{
		if(OnShowSideBar != null) 
			OnShowSideBar(Checked);
	}

	void CheckGiftRedDot()
	{
		// The key is the account ID followed by GiftRedDot; an unset key reads 0 and hides the
		// dot, and any other value shows it.
		if( PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "GiftRedDot" ) == 0 )
		{
			GiftRedDot.SetActive( false );
		}
		else
		{
			GiftRedDot.SetActive( true );		
		}
	}

	/// <summary>
	/// Shared last step of the side-bar handlers below.
	/// </summary>
	void HideSideBar()
	{
		if( OnHideSideBar != null )
		{
			OnHideSideBar();
		}
	}

	/// <summary>
	/// Like every side-bar handler below, this hides the side bar only after its delegate has run,
	/// and only if one is assigned; with none, the click has no effect.
	/// </summary>
	void GiftButtonClick()
	{
		if( OnGiftButtonClick != null)
		{
			OnGiftButtonClick();
			HideSideBar();
		}
	}

	void IdolCallButtonClick()
	{
		if( OnIdolCallButtonClick != null)
		{
			OnIdolCallButtonClick();
			HideSideBar();
		}
	}

	void DailyAttendanceButtonClick()
	{
		if( OnDailyAttendanceButtonClick != null)
		{
			OnDailyAttendanceButtonClick();
			HideSideBar();
		}
	}

	void RouletteButtonClick()
	{
		if( OnRouletteButtonClick != null)
		{
			OnRouletteButtonClick();
			HideSideBar();
		}
	}

	void AnoucementButtonClick()
	{
		if( OnAnoucementButtonClick != null)
		{
			OnAnoucementButtonClick();
			HideSideBar();
		}
	}

	void ActivityButtonClick()
	{
		if( OnActivityButtonClick != null )
		{
			OnActivityButtonClick();
			HideSideBar();
		}
	}

	void AboutButtonClick()
	{
		if( OnAboutButtonClick != null)
		{
			OnAboutButtonClick();
			HideSideBar();
		}
	}

	void OfficialWebsiteButtonClick()
	{
		if( OnOfficalWebsiteClick != null )
		{
			OnOfficalWebsiteClick();
			HideSideBar();
		}
	}

	void SidePurchaseGiftButtonClick()
	{
		if( OnSidePurchaseGiftButtonClick != null)
		{
			OnSidePurchaseGiftButtonClick();
			HideSideBar();
		}
	}

	void SideStoreButtonClick()
	{
		if( OnSideStoreButtonClick != null )
		{
			OnSideStoreButtonClick();
			HideSideBar();
		}
	}

	void BuyDimandClick()
	{
		if( OnBuyDimandClick != null )
		{
			OnBuyDimandClick();
			HideSideBar();
		}
	}

	void BuyGoldClick()
	{	
		if( OnBuyGoldClick != null )
		{
			OnBuyGoldClick();
			HideSideBar();
		}
	}

	void PlayerIconClick()
	{
		if( OnplayerIconClick != null )
		{
			OnplayerIconClick();
			HideSideBar();
		}
	}

	void GameSettingButtonClick()
	{
		if( OnGameSettingButtonClick != null )
		{
			OnGameSettingButtonClick();
			HideSideBar();
		}
	}

	void OnInputPromoPageClick()
	{
		if( OnInputPromoPage != null )
		{
			OnInputPromoPage();
			HideSideBar();
		}
	}

	/// <summary>
	/// True if any talk entry with this idol ID has a best new talk event that the player has not
	/// read; a null event counts as nothing new.
	/// </summary>
	bool _IdolHasNewTalk( int idolID )
	{
		bool hasNewTalk = false;
		for(int i=0; i<GameApp.Instance.SelfData.GetIdolTalk.Count; i++)
		{
			if( GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID )
			{
				if( GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent() != null
					&& GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent().GetPlayerRead == false )
				{					
					hasNewTalk = true;
					break;
				}
			}
		}
		return hasNewTalk;
	}
	
	bool _IdolHasNewInfo( int idolID )
	{
		bool hasNewInfo = false;		

		// Stored per account as a JSON array of idol IDs, under the account ID followed by
		// NewPhotoIdolIDList.
		string idolIDListStr = PlayerPrefs.GetString( GameApp.Instance.SelfData.AccountID + "NewPhotoIdolIDList", string.Empty );
		List<object>  newIdolAssetList = Json.Deserialize( idolIDListStr ) as List<object>; 
		// Anything that does not deserialize to a list gives false.
		if( newIdolAssetList != null )			
		{
			for( int i = 0; i < newIdolAssetList.Count; i++ )
			{
				// Each element goes through ToString and then int.Parse, so elements must be whole
				// numbers or numeric strings; e.g. [3,7] matches idol 7, while an element of 7.5
				// throws.
				int newAssertIdolID = int.Parse( newIdolAssetList[i].ToString() );
				if( newAssertIdolID == idolID )
				{
					hasNewInfo = true;
					break;
				}
			}
		}
		
		return hasNewInfo;
	}

	/// <summary>
	/// Enables the self alert icon when any of up to five selected idols has an unread talk or is
	/// in the stored new-info list.
	/// </summary>
	void _UpdateMySelfAlertNew()
	{
		// Five slots per account; the default -1 marks an empty slot, and the checks below skip
		// any negative value.
		int SelectIdol0 = PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "UserSelectIdol0", -1 );
		int SelectIdol1 = PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "UserSelectIdol1", -1 );
		int SelectIdol2 = PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "UserSelectIdol2", -1 );
		int SelectIdol3 = PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "UserSelectIdol3", -1 );
		int SelectIdol4 = PlayerPrefs.GetInt( GameApp.Instance.SelfData.AccountID + "UserSelectIdol4", -1 );

		List<int> mySelectIdolIDList = new List<int>();
		if( SelectIdol0 >= 0 )
		{
			mySelectIdolIDList.Add( SelectIdol0 );
		}
		if( SelectIdol1 >= 0 )
		{
			mySelectIdolIDList.Add( SelectIdol1 );
		}
		if( SelectIdol2 >= 0 )
		{
			mySelectIdolIDList.Add( SelectIdol2 );
		}
		if( SelectIdol3 >= 0 )
		{
			mySelectIdolIDList.Add( SelectIdol3 );
		}
		if( SelectIdol4 >= 0 )
		{
			mySelectIdolIDList.Add( SelectIdol4 );
		}

		bool hasNewTalkOrInfo = false;
		// Talk is checked before info, and the scan stops at the first idol that has either.
		for( int i = 0; i < mySelectIdolIDList.Count; i++ )
		{
			if( _IdolHasNewTalk( mySelectIdolIDList[i] )
				|| _IdolHasNewInfo( mySelectIdolIDList[i] ) )
			{
				hasNewTalkOrInfo = true;
				break;
			}
		}

		m_MySelfAlertNew.enabled = hasNewTalkOrInfo;
	}

	void _UpdateMainMenuButton0AlertNew()
	{
		// MainMenuEventPoint must hold at least one element; only index 0 is toggled here.
		if( GameApp.Instance.SelfData.AnyFavoriteIdolHasNewPhotoOrVoiceOrAudio() )
		{
			MainMenuEventPoint[0].SetActive( true );
		}
		else
		{
			MainMenuEventPoint[0].SetActive( false );		
		}
	}




	/// <summary>
	/// Gives every header label the same color that SetUpTopHeadingDisplay uses for the selected
	/// one; the indices and the bar are not changed.
	/// </summary>
	public void CancelTopHeadingSelectedDisplay()
	{
		for( int i = 0; i < m_TopHeadingButtonLabelList.Count; i++ )
		{
			m_TopHeadingButtonLabelList[i].color = new Color( 255.0f / 255.0f, 189.0f / 255.0f, 0, 255.0f / 255.0f );
		}
	}


	/// <summary>
	/// Puts the button bar straight back at its shown position (origin), with no tween.
	/// </summary>
	public void RecoverMainMenuTween()
	{		
		m_TweenButtonBar.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Selects a header index without animation: clamps values past the end to the last button,
	/// recolors the labels, then snaps the bar. Unlike the click and drag paths, it leaves
	/// m_PreTopHeadingSelectIndex unchanged.
	/// </summary>
	public void SetUpTopHeadingDisplay( int index )
	{
		int theSelectIndex = index;
		if( theSelectIndex >= m_TopHeadingButtonList.Count ) 
		{
			theSelectIndex = m_TopHeadingButtonList.Count - 1;
		}
		m_CurTopHeadingSelectIndex = theSelectIndex; 
		
		for( int i = 0; i < m_TopHeadingButtonLabelList.Count; i++ )
		{
			if( m_CurTopHeadingSelectIndex == i )
			{
				m_TopHeadingButtonLabelList[i].color = new Color( 255.0f / 255.0f, 189.0f / 255.0f, 0, 255.0f / 255.0f );
			}
			else
			{
				// Labels that are not selected get a grey.
				m_TopHeadingButtonLabelList[i].color = new Color( 97.0f / 255.0f, 97.0f / 255.0f, 97.0f / 255.0f, 255.0f / 255.0f );
			}
		}
		
		Vector3	newPos = m_TopHeadingPositionBar.transform.localPosition;
		newPos.x = m_TopHeadingButtonList[ theSelectIndex ].transform.localPosition.x;
		m_TopHeadingPositionBar.transform.localPosition = newPos;
	}

	void Start () 
	{		
		// Places the bar under button 0 to match the starting value of m_CurTopHeadingSelectIndex.
		_SetUpTopHeadingPositionBar( 0 );
	}
	

	void Update () 
	{
		_UpdateTopHeadingButtonDrag();
		m_AlertNewCheckTimer += Time.deltaTime;
		// The timer is set to 0 rather than reduced by 1, so any overshoot is dropped: a frame
		// that ends at 1.03 s starts the next second from 0.
		if( m_AlertNewCheckTimer >= 1.0f )
		{
			_UpdateMySelfAlertNew();
			_UpdateMainMenuButton0AlertNew();
			m_AlertNewCheckTimer = 0;
		}
	}

	
	
}
