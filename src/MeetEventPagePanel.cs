/*
 * Runs a dialogue page. It splits a talk entry's text into pages and types each page out character
 * by character in Update. It then offers up to three replies, and a chosen reply adds favour
 * points, may charge a currency, is recorded in the idol's talk-event list, and passes the next
 * talk ID to the owner through m_OnChangeTalkPage. Callers set the idol with SetUpIdolIndex first,
 * then start either live play with SetUpStartPlayID or a replay of recorded events with
 * SetUpStartReviewIndex. Update links the timed stages: typing, clamping the scroll of the
 * finished text, a short delay between a click and its effect, and re-enabling buttons once the
 * panel animation stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeetEventPagePanel : MonoBehaviour
{
	/// <summary>
	/// Seconds per character for the typewriter. Update reveals floor(timer / this) characters in a
	/// frame; at 0.05 with 0.17 s accumulated, three characters appear and 0.02 s carries over.
	/// </summary>
	public float m_PlayOneWordPreSec = 1.0f;
	public AnimationClip[] 	  MeetEventPageAni;			//動畫片段
	//output
	public delegate void OnChangeTalkPage( int nextDataID );
	/// <summary>
	/// Receives the next talk ID. It gets 0 when the conversation ends, when the review button is
	/// pressed, or when the new-player reward is confirmed.
	/// </summary>
	public OnChangeTalkPage m_OnChangeTalkPage;
	public delegate void OnBackButtonClick();
	/// <summary>
	/// Invoked only by the review bar's return button.
	/// </summary>
	public OnBackButtonClick m_OnBackButtonClick;
	public delegate void OnOpenBankReceiveStonePage();
	public OnOpenBankReceiveStonePage m_OnOpenBankReceiveStonePage;
	public delegate void OnOpenBankReceiveMoneyPage();
	public OnOpenBankReceiveMoneyPage m_OnOpenBankReceiveMoneyPage;

	public delegate void OnCost(int costNum, int costType);
	/// <summary>
	/// Called with the amount and the cost type: 1000 when the option is paid from GoldCoin, 2000
	/// when it is paid from SilverCoin. This class only checks the balance; it never changes it.
	/// </summary>
	public OnCost m_OnCost;

	public GameObject					m_Content;
	public UITexture 					m_SceneTexture;
	public UITexture 					m_CharacterTexture;
	public UILabel 						m_CharacterNameLabel;
	public UITexture					m_DialogTitleTexture;
	public UILabel						m_DialogContentLabel;
	public GameObject					m_NextContentButton;
	public GameObject					m_NextContentButtonAnimation;
	public UIScrollBar					m_ContentScrollBar;

	public UILabel 						m_HeartLabel;		
	public UISprite						m_HeartSprite;

	public UIDragObject					m_DragObject;

	public GameObject					F4_sfx_trans_in;
	public GameObject					F4_sfx_trans_out;

	public GameObject					m_SFXHeartBig;
	public GameObject					m_SFXHeartSmall;
	public GameObject					m_SFXHeartUpTarget;
	public GameObject					m_SFXHeartNoLove;
	public GameObject					m_SFXLoveLvUp1;
	public GameObject					m_SFXLoveLvUp2;
	public GameObject					m_SFXLoveLvUp3;
	public GameObject					m_SFXLoveLvUp4;

	public MeetEventSelectButton		m_SelectButton0;
	public MeetEventSelectButton		m_SelectButton1;
	public MeetEventSelectButton		m_SelectButton2;

	public GameObject					m_Layer3Object;
	public UILabel						m_BuyDialogTitleLabel;
	/// <summary>
	/// The buy dialogs write indices 0 and 1, so this list needs at least two sprites.
	/// </summary>
	public List<UISprite>				m_BuyDialogSpriteList = new List<UISprite>();

	public GameObject					m_ReviewBar;

	public AnimationClip				m_ButtonAnimationSucess;
	public AnimationClip				m_ButtonAnimationFail;
	public Animation					m_PanelAnimation;
	public AnimationClip				m_PanelAnimationIn;
	public AnimationClip				m_PanelAnimationIdol;
	public float						m_WaitOptionTime = 0.3f;

	string 								m_CurCharacterTextureName = string.Empty;
	string 								m_CurSceneTextureName = string.Empty;
		
	/// <summary>
	/// One string per "&lt;page&gt;" segment of the current entry. Each "&lt;br&gt;" piece ends in
	/// a newline.
	/// </summary>
	List<string>						m_DialogContentList = new List<string>();
	/// <summary>
	/// Indices 0 to 2 pair with select buttons 0 to 2. Start adds the "Sucess" and "Fail" clips to
	/// every entry, and several methods index 0 to 2 directly, so the list needs at least three
	/// animations.
	/// </summary>
	public List<Animation>				m_ButtonAnimationList = new List<Animation>();

	bool								m_IsReviewMode = false;

	/// <summary>
	/// Typewriter state: whether typing is active, and whether a finished page is waiting for a
	/// click before the next one starts.
	/// </summary>
	bool 								m_IsPlayingDialogContent = false;
	bool 								m_IsNextContent = false;
	/// <summary>
	/// Index of the page being typed, and how many of its characters the label already shows.
	/// </summary>
	int 								m_CurPlayContentIndex = 0;	
	int 								m_CurPlayContentStringAmount = 0;	
	float 								m_PlayContentTimer = 0;

	/// <summary>
	/// Position in the idol's talk-event list of the event being replayed. _SelectOption advances
	/// it in review mode.
	/// </summary>
	int									m_ReviewTalkEventIndex = 0;
	int									m_IdolIndex = 0;

	int 								m_CurFavorableLevel = 0;
	int 								m_CurFavorableValue = 0;
	/// <summary>
	/// Option index 0 to 2 from the last click, or -1 before any click. The buy callbacks and
	/// PlayerSelectLastOption reuse it after the delayed handler has run.
	/// </summary>
	int									m_UserLastSelectOption = -1;

	List<int>							m_CurOptionFavorableValueList = new List<int>();

	Game.TalkData 						m_CurPlayMeetEntry = null;

	delegate void OnWaitSelectOptionEnd();	
	/// <summary>
	/// Set by a click and called by Update after m_WaitOptionTime, then cleared. While it is set,
	/// further option clicks are ignored.
	/// </summary>
	OnWaitSelectOptionEnd 				m_OnWaitSelectOptionEnd = null;
	float 								m_WaitOptionTimer = 0;

	/// <summary>
	/// Idle time since the options appeared. Update plays "Idol" every 5 s of it, and _ShowOption
	/// resets it.
	/// </summary>
	float 								m_SelectButtonAnimationTimer = 0;

	/// <summary>
	/// Set once options are shown. Update re-enables the button colliders as soon as
	/// m_PanelAnimation stops playing.
	/// </summary>
	bool								m_IsWaitPanelAnimation = false;

	BankBuyStoneSubWindow				m_BuyStoneWindow = null;
	BankBuyMoneySubWindow				m_BuyMoneyWindow = null;
	UIPageManager						m_UIPageManager = null;
	public GameObject					m_BuyStoneWindowPrefab;
	public GameObject					m_BuyMoneyWindowPrefab;

	public GameObject					m_NewPlayerRewardPrefab;

	public UISprite						m_DialogTipBackground;
	public UILabel						m_DialogTipLabel;

	public DownloadAgent					m_DownloadAgent;

	/// <summary>
	/// Resets typing to the first page with an empty label scrolled to y 0. Dragging is disabled so
	/// half-typed text cannot be scrolled; Update then does the typing.
	/// </summary>
	void _PlayDialogContent()
	{
		m_CurPlayContentIndex = 0;
		m_CurPlayContentStringAmount = 0;
		m_PlayContentTimer = 0;
		m_DialogContentLabel.text = string.Empty;
		Vector3 Offset = m_DialogContentLabel.transform.localPosition;
		Offset.y = 0;
		m_DialogContentLabel.transform.localPosition = Offset;

		m_IsPlayingDialogContent = true;
		m_IsNextContent = false;

		m_DragObject.enabled = false;
	}

	/// <summary>
	/// Shows favour as a percentage of the current level's threshold from favorcTable.
	/// System.Convert rounds half to even, so a value of 30 against a threshold of 80 gives 37.5,
	/// which becomes "38%" and a fill of 0.38. A zero threshold shows a full heart.
	/// </summary>
	void _SetHeartValueToUI( int persent )
	{
		int HeartMax = CommonData.Instance.favorcTable.Data[m_CurFavorableLevel].m_Amount;
		if ( HeartMax == 0 ) {
			m_HeartLabel.text = "100%";
			m_HeartSprite.fillAmount = 1.0f;
		} else {
			float Value = ((float)persent / (float)HeartMax) * 100;
			int Cnt = System.Convert.ToInt32( Value );
			m_HeartLabel.text = Cnt.ToString( ) + "%";
			m_HeartSprite.fillAmount = 0.01f * Cnt;
		}
	}

	/// <summary>
	/// Builds the full text and pads every page to at least three lines. The measured line count is
	/// reduced by one; a page measuring 2 becomes 1, so two newlines are added after it.
	/// </summary>
	void _GenerateAllDialogContentToUI()
	{
		string FullStr = string.Empty;

		//一次把對話內容都丟進去判斷換幾行
		for ( int i = 0; i < m_DialogContentList.Count ; ++i ) {
			FullStr += m_DialogContentList[i];

			m_DialogContentLabel.text = m_DialogContentList[i];

			int LineCnt = (int)m_DialogContentLabel.relativeSize.y;
			LineCnt--;
			if ( LineCnt < 3 ) {
				int IdleLine = 3 - LineCnt;
				for ( int j = 0 ; j < IdleLine ; ++j ) {
					FullStr += "\n";			
				}	
			}
		}
		m_DialogContentLabel.text = FullStr;

		// "enter" is the clip Start registers from MeetEventPageAni[0].
		animation.Play( "enter" );

	}

	/// <summary>
	/// Measures each page by putting it alone in the label and reading relativeSize.y. The lines of
	/// all pages before the last are summed into the out value, which is the line where the last
	/// page begins. The last page is padded by its own height: 2 lines get two newlines, 3 get one,
	/// 0, 1 or 4 stay as they are, and other counts are logged.
	/// </summary>
	void _GenerateAllDialogContentToUI( out int tagLastContentLineIndex )
	{
		int PreLineCnt = 0;
		int LastContentLineCnt = 0;
		string FullStr = string.Empty;

		//一次把對話內容都丟進去判斷換幾行
		for ( int i = 0; i < m_DialogContentList.Count ; ++i ) {
			m_DialogContentLabel.text = m_DialogContentList[ i ];
			if ( i != m_DialogContentList.Count - 1 ) {
				PreLineCnt += (int)m_DialogContentLabel.relativeSize.y;
			} else {
				LastContentLineCnt = (int)m_DialogContentLabel.relativeSize.y;
			}
			FullStr += m_DialogContentList[ i ];
		}

		switch ( LastContentLineCnt ) {
		case 0:	//do nothing
			break;
		case 1:
			break;
		case 2:
			FullStr += "\n\n";
			break;
		case 3:
			FullStr += "\n";
			break;	
		case 4:	//do nothing
			break;
		default:
			Debug.Log( "Count error!_" + LastContentLineCnt );
			break;
		}

		m_DialogContentLabel.text = FullStr;
		tagLastContentLineIndex = PreLineCnt;

	}

	/// <summary>
	/// Adds the gain, then keeps subtracting the current level's threshold and raising the level
	/// while the value reaches it, so one gain can cross several levels. With a threshold of 50 at
	/// level 1 and 80 at level 2, the value 40 + 100 = 140 becomes 90 at level 2, then 10 at level
	/// 3, returning 2. A zero threshold sets the value to 0 and stops. A negative gain lowers the
	/// value but never the level.
	/// </summary>
	void _AddFavorableValue( int addValue, out int levelUpAmount )
	{
		m_CurFavorableValue += addValue;		
		int LevelUpCnt = 0;
		while ( true ) {
			int FavorMax = CommonData.Instance.favorcTable.Data[m_CurFavorableLevel].m_Amount;
			if ( FavorMax == 0 ) {
				m_CurFavorableValue = 0;
				break;
			}

			if ( m_CurFavorableValue >= FavorMax ) {
				m_CurFavorableValue -= FavorMax;		
				m_CurFavorableLevel++;
				LevelUpCnt++;
			}else {
				break;
			}
		}
		levelUpAmount = LevelUpCnt;
	}

	/// <summary>
	/// Passes the idol ID to the three SelfData setters. Every save path in this class calls it
	/// just before the matching MsgHandler call.
	/// </summary>
	void _SaveTalkEvent( int idolid ) 
	{
		Game.GameApp.Instance.SelfData._setIdolData( idolid );

		Game.GameApp.Instance.SelfData._setIdolTalkListData( idolid );

		Game.GameApp.Instance.SelfData._setIdolTalkGiftData( idolid );
	}

	/// <summary>
	/// Applies option 0 to 2 using the entry's 01, 02 or 03 favour, continue ID and reply. It plays
	/// the effects, updates or appends the recorded event, then either continues in this panel or
	/// hands the next ID to the owner. An index outside 0 to 2 is logged and has no effect.
	/// </summary>
	void _SelectOption( int index )
	{
		//------------------------------------------------------------------------
		bool LogReturn = false;
		int  NextDataID = 0;
		int  LevelUpCnt = 0;
		// Snapshot taken before the gain, so recorded events keep the favour as it was when the
		// question was asked.
		int  PreHeartVal = m_CurFavorableValue;
		int  PreHeartLv = m_CurFavorableLevel;

		int PlayerAnsVal = 0;
		string PlayerReplyString =  string.Empty;

		switch ( index ) {
		case 0:
			PlayerAnsVal = m_CurPlayMeetEntry.m_Favor01;
			_AddFavorableValue ( m_CurPlayMeetEntry.m_Favor01, out LevelUpCnt );
			NextDataID = m_CurPlayMeetEntry.m_Continue01;
			PlayerReplyString =  m_CurPlayMeetEntry.m_Reply01;
			// The answer is stored 1-based ("1" to "3"). _ShowReviewOption and
			// OnPlayerSelectOption map it back.
			PlayerAnsVal = 1;
			break;
		case 1:
			PlayerAnsVal = m_CurPlayMeetEntry.m_Favor02;
			_AddFavorableValue ( m_CurPlayMeetEntry.m_Favor02, out LevelUpCnt );
			NextDataID = m_CurPlayMeetEntry.m_Continue02;
			PlayerReplyString =  m_CurPlayMeetEntry.m_Reply02;
			PlayerAnsVal = 2;
			break;
		case 2:
			PlayerAnsVal = m_CurPlayMeetEntry.m_Favor03;
			_AddFavorableValue ( m_CurPlayMeetEntry.m_Favor03, out LevelUpCnt );
			NextDataID = m_CurPlayMeetEntry.m_Continue03;
			PlayerReplyString =  m_CurPlayMeetEntry.m_Reply03;
			PlayerAnsVal = 3;
			break;
		default:
			Debug.Log ( "Error Select index" );
			LogReturn = true;
			break;
		}

		if ( LogReturn )
			return;

		//播放選擇聲音音效
		GameAudioManager.PlaySound( "Sound/SE/Talk02", false );
		
		//------------------------------------------------------------------------
		//!!!升一級音效
		m_CurFavorableLevel = PreHeartLv + LevelUpCnt;
		// Level is capped at 5 after adding the level-ups.
		if ( m_CurFavorableLevel > 5 ) {
			m_CurFavorableLevel = 5;
		}
		// The level-up effect depends on the level reached. Reaching level 0 or 1 plays nothing.
		if ( LevelUpCnt != 0 ) {
			switch ( m_CurFavorableLevel ){
			case 2:
				Instantiate( m_SFXLoveLvUp1 , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
				break;
			case 3:
				Instantiate( m_SFXLoveLvUp2 , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
				break;
			case 4:
				Instantiate( m_SFXLoveLvUp3 , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
				break;
			case 5:
				Instantiate( m_SFXLoveLvUp4 , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
				break;
			}
		}

		//------------------------------------------------------------------------
		//!!!爆表音效(對應好感度)
		if ( index == (m_CurPlayMeetEntry.m_Best - 1) ) {
			Instantiate( m_SFXHeartBig , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
			Instantiate( m_SFXHeartUpTarget , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
		} else if ( index == (m_CurPlayMeetEntry.m_Bad - 1) ) {
			Instantiate( m_SFXHeartNoLove , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
			GameAudioManager.PlaySound( "Sound/SE/Score03", false );
		} else {
			Instantiate( m_SFXHeartSmall , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
			Instantiate( m_SFXHeartUpTarget , new Vector3( 0, 0 , -5 ),  new Quaternion(0,0,0,1) );
		}

		// All three button animations play "Fail" whatever was picked.
		m_ButtonAnimationList[0].Play( "Fail" );
		m_ButtonAnimationList[1].Play( "Fail" );
		m_ButtonAnimationList[2].Play( "Fail" );

		//處理資料結構
		if ( !m_IsReviewMode ) {

			// In live mode, if the last recorded event has a different ID, a completed event is
			// appended. If it has the same ID and its next ID is still negative (the open event
			// _PlayEvent writes), that event is filled in instead. An empty list records nothing.
			int LastIndex = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList.Count - 1;
			if ( LastIndex >= 0 ) {

				if ( m_CurPlayMeetEntry.m_ID != Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetChatId ) {
					//建立新節點
					Game.TalkEvent NewTalkEvent    = new Game.TalkEvent( );
					NewTalkEvent.GetCreatTime      = System.DateTime.Now;
					NewTalkEvent.GetChatId         = m_CurPlayMeetEntry.m_ID;
					NewTalkEvent.GetNextChatId       = NextDataID;
					NewTalkEvent.GetPlayerAns      = PlayerAnsVal.ToString();
					NewTalkEvent.GetEventType      = m_CurPlayMeetEntry.m_Type;
					NewTalkEvent.GetHeart          = PreHeartVal;
					NewTalkEvent.GetHeartLv        = PreHeartLv;
					NewTalkEvent.GetReaded         = true;

					// The idol's running totals take the values after the choice; the event keeps
					// the values before it.
					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeart   = m_CurFavorableValue;
					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeartLv = m_CurFavorableLevel;

					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList.Add( NewTalkEvent );
					
					//存檔
					_SaveTalkEvent( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId );
						
					Game.GameApp.Instance.MsgHandler.SaveChatPlayer( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ] );
				} else {
					if ( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetNextChatId < 0 ) {
						//若最後一個nextEventIndex為-1則寫入對話選項繼續
						Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetNextChatId = NextDataID;
						Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetPlayerAns = PlayerAnsVal.ToString();
						Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetHeart = PreHeartVal;
						Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetHeartLv = PreHeartLv;
					
						Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeart = m_CurFavorableValue;
						Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeartLv = m_CurFavorableLevel;

						//存檔
						_SaveTalkEvent( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId );
					
						Game.GameApp.Instance.MsgHandler.SaveChatPlayer( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ] );
					}			
				}
			}
		} else  {
			// In review mode the recorded list drives progress. Stepping past its end leaves the
			// page through the callback instead of following NextDataID.
			m_ReviewTalkEventIndex++;
			if ( m_ReviewTalkEventIndex >= Game.GameApp.Instance.SelfData.GetIdolTalk[m_IdolIndex].GetTalkEventList.Count ) {
				if( m_OnChangeTalkPage != null ) {

					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].ReadAllMsg( );
					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].PlayerReadMsg( );

					m_OnChangeTalkPage( NextDataID );
				}
				return;
			} 
		}	
		// A next ID of 0 ends the conversation. Messages are marked read before the owner is told.
		if ( NextDataID == 0 ) {
			//Return done
			if( m_OnChangeTalkPage != null ) {

				Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].ReadAllMsg( );
				Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].PlayerReadMsg( );

				m_OnChangeTalkPage( NextDataID );
			}

			return;
		}

		// This next ID does not continue the dialogue. It opens the reward popup, whose OK button
		// later leaves the page with ID 0.
		if ( NextDataID == 10000000 ) {
			_OpenNewPlayerReward( );
			return;
		}

		Game.TalkData EventEntry = _FindEventEntry ( NextDataID );
		if ( EventEntry == null ) {
			Debug.Log( "Entry:" + NextDataID + " can't find it!" );
			return;
		}

		//------------------------------------------------------------------------
		//!!!如果是任務對話，直接播放對話內容
		if ( EventEntry.m_Type == 2 || EventEntry.m_Type == 3 ) {

			_PlayEvent ( EventEntry );

		} else {
			//自訂對話內容
			//下一個是對白 先建立對白節點
			if ( !m_IsReviewMode ) {
				Game.TalkEvent NewTalkEvent = new Game.TalkEvent( );
				NewTalkEvent.GetCreatTime	= System.DateTime.Now;
				NewTalkEvent.GetChatId	 	= NextDataID;
				NewTalkEvent.GetNextChatId 	= -1;
				NewTalkEvent.GetPlayerAns  	= string.Empty;
				NewTalkEvent.GetEventType 	= EventEntry.m_Type;
				NewTalkEvent.GetReaded 		= true;
				NewTalkEvent.GetPlayerRead 	= false;
	
				Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList.Add( NewTalkEvent );

				_SaveTalkEvent( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId );

				Game.GameApp.Instance.MsgHandler.SaveChatIdol( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ] );
			}			
		
			if( m_OnChangeTalkPage != null ) {

				Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].ReadAllMsg( );
				Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].PlayerReadMsg( );

				m_OnChangeTalkPage( NextDataID );
			}

		}	
	}

	/// <summary>
	/// Configures each of the three buttons from the current entry. A reply of "0" hides its
	/// button. Otherwise the button is reset and given its text, and a non-zero cost shows an icon
	/// with "X" and the amount, for example "X30". The affordability flag compares GoldCoin for
	/// cost 1000 and SilverCoin for 2000. The colliders stay as they are until the panel animation
	/// ends and Update calls _UnlockButton.
	/// </summary>
	void _ShowOption( )
	{
		if ( m_CurPlayMeetEntry == null )
			return;

		m_SelectButtonAnimationTimer = 0;
		

		if ( m_CurPlayMeetEntry.m_Reply01 != "0" ) {
			m_SelectButton0.gameObject.SetActive( true );

			m_ButtonAnimationList[0].Stop( );
			m_SelectButton0.RecoverAlphaBlend( );
			m_SelectButton0.transform.localPosition = Vector3.zero;
			m_SelectButton0.EnableSelectButtonSprite( false );
			m_SelectButton0.EnableOptionAnimation( false );
			m_SelectButton0.OptionString = m_CurPlayMeetEntry.m_Reply01;

			if ( m_CurPlayMeetEntry.m_Cost01 != 0 ) {

				// Only 1000 and 2000 pick an icon style. Any other non-zero cost still shows the
				// cost item and label.
				if ( m_CurPlayMeetEntry.m_Cost01 == 1000 ) {
					m_SelectButton0.ChangeCostAnimtionToStone( Game.GameApp.Instance.SelfData.GoldCoin >= m_CurPlayMeetEntry.m_Amount01 );
				} else if ( m_CurPlayMeetEntry.m_Cost01 == 2000 ) {
					m_SelectButton0.ChangeCostAnimtionToMoney( Game.GameApp.Instance.SelfData.SilverCoin >= m_CurPlayMeetEntry.m_Amount01 );
				}
				m_SelectButton0.EnableCostItem( true );
				m_SelectButton0.EnableCostAnimation( true );
				m_SelectButton0.m_CostIconLabel.text = "X" + m_CurPlayMeetEntry.m_Amount01.ToString( );
			} else {
				m_SelectButton0.EnableCostItem( false );
				m_SelectButton0.EnableCostAnimation( false );
				m_SelectButton0.m_CostIconSprite.gameObject.SetActive( false );	
			}

		} else {
			m_SelectButton0.gameObject.SetActive( false );
		}

		if ( m_CurPlayMeetEntry.m_Reply02 != "0" ) {
			m_SelectButton1.gameObject.SetActive( true );

			m_ButtonAnimationList[1].Stop( );
			m_SelectButton1.RecoverAlphaBlend( );
			m_SelectButton1.transform.localPosition = Vector3.zero;
			m_SelectButton1.EnableSelectButtonSprite( false );
			m_SelectButton1.EnableOptionAnimation( false );
			m_SelectButton1.OptionString = m_CurPlayMeetEntry.m_Reply02;

			if ( m_CurPlayMeetEntry.m_Cost02 != 0 ) {

				if ( m_CurPlayMeetEntry.m_Cost02 == 1000 ) {
					m_SelectButton1.ChangeCostAnimtionToStone( Game.GameApp.Instance.SelfData.GoldCoin >= m_CurPlayMeetEntry.m_Amount02 );
				} else if ( m_CurPlayMeetEntry.m_Cost02 == 2000 ) {
					m_SelectButton1.ChangeCostAnimtionToMoney( Game.GameApp.Instance.SelfData.SilverCoin >= m_CurPlayMeetEntry.m_Amount02 );
				}
				m_SelectButton1.EnableCostItem( true );
				m_SelectButton1.EnableCostAnimation( true );
				m_SelectButton1.m_CostIconLabel.text = "X" + m_CurPlayMeetEntry.m_Amount02.ToString( );
			} else {
				m_SelectButton1.EnableCostItem( false );
				m_SelectButton1.EnableCostAnimation( false );
				m_SelectButton1.m_CostIconSprite.gameObject.SetActive( false );	
			}
		} else {
			m_SelectButton1.gameObject.SetActive( false );
		}

		if ( m_CurPlayMeetEntry.m_Reply03 != "0" ) {
			m_SelectButton2.gameObject.SetActive( true );

			m_ButtonAnimationList[2].Stop( );
			m_SelectButton2.RecoverAlphaBlend( );
			m_SelectButton2.transform.localPosition = Vector3.zero;
			m_SelectButton2.EnableSelectButtonSprite( false );
			m_SelectButton2.EnableOptionAnimation( false );
			m_SelectButton2.OptionString = m_CurPlayMeetEntry.m_Reply03;

			if ( m_CurPlayMeetEntry.m_Cost03 != 0 ) {

				if ( m_CurPlayMeetEntry.m_Cost03 == 1000 ) {
					m_SelectButton2.ChangeCostAnimtionToStone( Game.GameApp.Instance.SelfData.GoldCoin >= m_CurPlayMeetEntry.m_Amount03 );
				} else if ( m_CurPlayMeetEntry.m_Cost03 == 2000 ) {
					m_SelectButton2.ChangeCostAnimtionToMoney( Game.GameApp.Instance.SelfData.SilverCoin >= m_CurPlayMeetEntry.m_Amount03 );
				}
				m_SelectButton2.EnableCostItem( true );
				m_SelectButton2.EnableCostAnimation( true );
				m_SelectButton2.m_CostIconLabel.text = "X" + m_CurPlayMeetEntry.m_Amount03.ToString( );
			} else {
				m_SelectButton2.EnableCostItem( false );
				m_SelectButton2.EnableCostAnimation( false );
				m_SelectButton2.m_CostIconSprite.gameObject.SetActive( false );	
			}
		} else {
			m_SelectButton2.gameObject.SetActive( false );
		}

		m_IsWaitPanelAnimation = true;

	}

	/// <summary>
	/// In review mode only button 0 is used. It shows the recorded answer's text ("1" to "3"
	/// selects Reply01 to Reply03) with no cost and with its collider off, and the "In" animation
	/// is played. When that animation stops, _UnlockButton re-enables the collider.
	/// </summary>
	void _ShowReviewOption( )
	{
		if ( m_CurPlayMeetEntry == null )
			return;

		string SelectString = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ m_ReviewTalkEventIndex ].GetPlayerAns;
		if ( "1" == SelectString ) {
			m_SelectButton0.OptionString = m_CurPlayMeetEntry.m_Reply01;
		} else if ( "2" == SelectString ) {
			m_SelectButton0.OptionString = m_CurPlayMeetEntry.m_Reply02; 

		} else if ( "3" == SelectString ) {
			m_SelectButton0.OptionString = m_CurPlayMeetEntry.m_Reply03; 
		} else {
			Debug.Log( "Record option unknown!" );
		}

		m_SelectButton0.EnableCostItem( false );
		m_SelectButton0.EnableCostAnimation( false );
		m_SelectButton0.gameObject.SetActive( true );
		m_SelectButton0.RecoverAlphaBlend( );
		m_SelectButton0.transform.localPosition = Vector3.zero;
		m_SelectButton0.EnableSelectButtonSprite( false );
		m_SelectButton0.EnableOptionAnimation( false );
		m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = false;

		m_PanelAnimation.Play( "In" );

		m_IsWaitPanelAnimation = true;
	}

	/// <summary>
	/// Fills the buy dialog with title row 1213 and the stone sprites, then shows layer 3.
	/// OnCancelBuy and OnBuyItem0/1 hide it again.
	/// </summary>
	void _ShowBuyItemDialogStone( )
	{
		m_BuyDialogTitleLabel.text = CommonData.Instance.uiContentTable.Data[1213].m_Content;
		m_BuyDialogSpriteList[0].spriteName = "stone";
		m_BuyDialogSpriteList[1].spriteName = "stone_b";
		m_Layer3Object.SetActive( true );
	}

	void _ShowBuyItemDialogMoney( )
	{
		m_BuyDialogTitleLabel.text = CommonData.Instance.uiContentTable.Data[1214].m_Content;
		m_BuyDialogSpriteList[0].spriteName = "money";
		m_BuyDialogSpriteList[1].spriteName = "money_b";
		m_Layer3Object.SetActive( true );
	}

	/// <summary>
	/// Indexes the dictionary from GetData with the same id. A key that is not present makes the
	/// Dictionary indexer throw KeyNotFoundException.
	/// </summary>
	Game.TalkData _FindEventEntry( int id )
	{
		Dictionary<int, Game.TalkData> Result = CommonData.Instance.talkDataTable.GetData( id );

		return Result[id];
	}

	/// <summary>
	/// Makes the entry current, then updates the images, name display and page list. In live mode
	/// it records an open event, then starts typing and plays the idol's voice line. Without boys
	/// data for the idol it returns after clearing the pages, which leaves nothing to type.
	/// </summary>
	void _PlayEvent( Game.TalkData entry )
	{
		m_CurPlayMeetEntry = entry;

		//------------------------------------------------------------------------
		//!!!讀取關於 IdolIndex的背的圖案 & Scene的圖案
		m_DialogContentList.Clear( );

		int CharacterID = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId;

		Game.BoysData BoysData = CommonData.Instance.boysDataTable.FindBoysData(CharacterID);
		if ( BoysData == null )
			return;

		// The character picture is downloaded only when the file name changes. The name is cached
		// before the download finishes.
		if ( m_CurCharacterTextureName != BoysData.m_BodyPic ) {
			m_DownloadAgent.DownloadWithTexture(m_CharacterTexture,BoysData.m_BodyPic ,OnDownloadTextureComplete,OnDownloadTextureError,WebAsync.DType.Png,"MeetEventPagePanel");
			m_CurCharacterTextureName = BoysData.m_BodyPic;
		}

		// For example, m_Scene 3 loads "Picture/scene3" from Resources, again only when the name
		// changes.
		string SceneStr = "scene" + entry.m_Scene.ToString( );
		if( m_CurSceneTextureName != SceneStr ) {
			m_SceneTexture.mainTexture = Resources.Load( "Picture/" + SceneStr ) as Texture;
			m_CurSceneTextureName = SceneStr;
		}

		// An m_IsNameTag of 0 shows the portrait, name label and title; any other value hides
		// them.
		if ( entry.m_IsNameTag == 0 ) {
			m_CharacterTexture.gameObject.SetActive( true );
			m_CharacterNameLabel.gameObject.SetActive( true );
			m_DialogTitleTexture.gameObject.SetActive( true );

		} else {
			m_CharacterTexture.gameObject.SetActive( false );
			m_CharacterNameLabel.gameObject.SetActive( false );
			m_DialogTitleTexture.gameObject.SetActive( false );
		}

		string EntryContent = entry.m_Massage;

		EntryContent = EntryContent.Replace( "<name>", BoysData.m_Name );
		EntryContent = EntryContent.Replace( "<born2>", BoysData.m_Born2 );
		EntryContent = EntryContent.Replace( "<age>", BoysData.m_Age.ToString( ) );

		// For example, "Hi<br>there<page>Bye" becomes two pages, "Hi\nthere\n" and "Bye\n".
		string[] PageSplitStr = EntryContent.Split( new string[] { "<page>" }, System.StringSplitOptions.None );
		for ( int i = 0 ; i < PageSplitStr.Length ; ++i ) {

			string[] CutLineStr = PageSplitStr[ i ].Split( new string[] { "<br>" }, System.StringSplitOptions.None );
			string ResultStr = string.Empty;
			for ( int j = 0 ; j < CutLineStr.Length ; ++j ) {
				ResultStr += CutLineStr[ j ];
				ResultStr += "\n";
			}
			m_DialogContentList.Add( ResultStr );
		}

		// The next button stays visible and the scrollbar hidden until Update finishes the last
		// page.
		m_NextContentButton.SetActive( true );
		m_ContentScrollBar.gameObject.SetActive( false );

		//------------------------------------------------------------------------
		//新增指定對話ID

		if ( !m_IsReviewMode ) {

			int LastIndex = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList.Count - 1;
			// An open event (next ID -1) is written only when the previous record has a different
			// ID, so replaying the same entry does not duplicate it. _SelectOption later fills in
			// the answer.
			if ( LastIndex >= 0 ) {
				//檢查前一個事件紀錄的ID不同才寫新事件
				if ( m_CurPlayMeetEntry.m_ID != Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ LastIndex ].GetChatId ) {
					Game.TalkEvent NewTalkEvent    = new Game.TalkEvent( );
					NewTalkEvent.GetCreatTime      = System.DateTime.Now;
					NewTalkEvent.GetChatId         = m_CurPlayMeetEntry.m_ID;
					NewTalkEvent.GetNextChatId     = -1;
					NewTalkEvent.GetPlayerAns      = string.Empty;
					NewTalkEvent.GetEventType      = m_CurPlayMeetEntry.m_Type;
					NewTalkEvent.GetHeart          = m_CurFavorableValue;
					NewTalkEvent.GetHeartLv        = m_CurFavorableLevel;
					NewTalkEvent.GetReaded         = true;
					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeart   = m_CurFavorableValue;
					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeartLv = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeartLv;

					//加入一個Event
					Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList.Add( NewTalkEvent );

					//存檔
					_SaveTalkEvent( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId );
					
					Game.GameApp.Instance.MsgHandler.SaveChatIdol( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ]);
				}
			}
		}

		//------------------------------------------------------------------------
		_PlayDialogContent ( );

		//播頭說話的聲音
		if ( entry.m_Emotion!= 0 ) 
		{
			string strAudioFile=string.Empty;
			switch (entry.m_Emotion)
			{
			case 1:
				strAudioFile = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId.ToString( ) +"-"+ "Hello";
				break;
			case 2:
				strAudioFile = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId.ToString( ) +"-"+ "Hello02";
				break;
			case 3:
				strAudioFile = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId.ToString( ) +"-"+ "Hello03";
				break;
			case 4:
				strAudioFile = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId.ToString( ) +"-"+ "Hello04";
				break;
			case 5:
				strAudioFile = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetId.ToString( ) +"-"+ "Hello05";
				break;
			}

			if(strAudioFile.Length!=0) 
				StartCoroutine(AssetModel.Instance.GetAsset (strAudioFile, delegate (UnityEngine.Object asset) {
					CDaemon<BundleAudioManager>.Instance.PlayMusic(asset,false);
				}));
		}
	}

	void _HideAllOption( )
	{
		m_SelectButton0.gameObject.SetActive( false );
		m_SelectButton1.gameObject.SetActive( false );
		m_SelectButton2.gameObject.SetActive( false );
	}

	/// <summary>
	/// Called when the panel animation stops. It stops the button animations, re-enables all three
	/// colliders and moves the buttons back to their rest positions.
	/// </summary>
	void _UnlockButton( )
	{

		m_ButtonAnimationList[0].Stop( );
		m_ButtonAnimationList[1].Stop( );
		m_ButtonAnimationList[2].Stop( );
		m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = true;
		m_SelectButton0.transform.localPosition = Vector3.zero;
		m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = true;
		m_SelectButton1.transform.localPosition = Vector3.zero;
		m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = true;
		m_SelectButton2.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Destroying the shop window re-runs _ShowOption, so the cost affordability is checked again
	/// after a purchase.
	/// </summary>
	void OnCloseBuyStoneWindow( )	
	{
		if ( m_BuyStoneWindow != null ) {
			NGUITools.Destroy( m_BuyStoneWindow.gameObject );
			m_BuyStoneWindow = null;
			_ShowOption( );
		}	
	}

	/// <summary>
	/// Replaces any open stone shop with a new one under this panel at identity local transform.
	/// The money shop can also call this through its callback.
	/// </summary>
	void OpenBankBuyStoneSubWindow( )	
	{
		{
			if ( m_BuyStoneWindow != null ) {
				GameObject.DestroyObject( m_BuyStoneWindow.gameObject );
			}
			GameObject WindowObject = Instantiate( m_BuyStoneWindowPrefab ) as GameObject;
			BankBuyStoneSubWindow NewWindow = WindowObject.GetComponent<BankBuyStoneSubWindow>( );
			if ( NewWindow != null ) {
				m_BuyStoneWindow = NewWindow;
				m_BuyStoneWindow.SetUp( m_UIPageManager );
				m_BuyStoneWindow.m_OnClose = new BankBuyStoneSubWindow.OnClose( OnCloseBuyStoneWindow ); 
				m_BuyStoneWindow.transform.parent	= gameObject.transform;
				m_BuyStoneWindow.transform.localPosition 	= Vector3.zero;
				m_BuyStoneWindow.transform.localRotation 	= new Quaternion(0,0,0,1);
				m_BuyStoneWindow.transform.localScale    	= Vector3.one;
			}	
		}	
	}

	/// <summary>
	/// Fires m_OnCost when GoldCoin covers the amount. Otherwise it re-enables the buttons and
	/// opens the stone shop. Neither branch moves the dialogue on; in this class, a paid choice is
	/// applied later through PlayerSelectLastOption or the buy callbacks.
	/// </summary>
	bool _OptionPayStone( int payAmount )
	{
		bool IsPayOption = false;
		int GoldCoin = Game.GameApp.Instance.SelfData.GoldCoin; 
		//錢夠才能繼續選選項
		if ( GoldCoin >= payAmount ) {
			//扣錢
			if ( m_OnCost != null ) {
				m_OnCost( payAmount, 1000 );
			}

			IsPayOption = true;
		} else {
			//錢不足，重新開啟按鈕並直接跳轉到買商城
			m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = true;
			m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = true;
			m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = true;
			OpenBankBuyStoneSubWindow( );
			
			IsPayOption = false;
		}
		return IsPayOption;
	}

	void OnCloseBuyMoneyWindow( )	
	{
		if ( m_BuyMoneyWindow != null ) {
			NGUITools.Destroy( m_BuyMoneyWindow.gameObject );
			m_BuyMoneyWindow = null;
			_ShowOption( );
		}	
	}

	/// <summary>
	/// Same flow as _OptionPayStone, checking SilverCoin and opening the money shop. That shop is
	/// also given a way to open the stone shop.
	/// </summary>
	bool _OptionPayMoney( int payAmount )
	{
		bool IsPayOption = false;
		int SilverCoin = Game.GameApp.Instance.SelfData.SilverCoin; 
		//錢夠才能繼續選選項
		if ( SilverCoin >= payAmount ) {
			//扣錢
			m_OnCost( payAmount, 2000 );
			IsPayOption = true;
		} else {

			//錢不足，重新開啟按鈕並直接跳轉到買商城
			m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = true;
			m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = true;
			m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = true;

			if ( m_BuyMoneyWindow != null ) {
				GameObject.DestroyObject( m_BuyMoneyWindow.gameObject );
			}
			GameObject WindowObject = Instantiate( m_BuyMoneyWindowPrefab ) as GameObject;
			BankBuyMoneySubWindow NewWindow = WindowObject.GetComponent<BankBuyMoneySubWindow>( );
			if ( NewWindow != null ) {
				m_BuyMoneyWindow = NewWindow;
				m_BuyMoneyWindow.SetUp( m_UIPageManager );
				m_BuyMoneyWindow.m_OnClose = new BankBuyMoneySubWindow.OnClose( OnCloseBuyMoneyWindow ); 
				m_BuyMoneyWindow.m_OnOpenBankBuyStoneSubWindow = new BankBuyMoneySubWindow.OnOpenBankBuyStoneSubWindow( OpenBankBuyStoneSubWindow ); 
				m_BuyMoneyWindow.transform.parent	= gameObject.transform;
				m_BuyMoneyWindow.transform.localPosition 	= Vector3.zero;
				m_BuyMoneyWindow.transform.localRotation 	= new Quaternion(0,0,0,1);
				m_BuyMoneyWindow.transform.localScale    	= Vector3.one;
			}	
			
			IsPayOption = false;
		}
		return IsPayOption;
	}

	/// <summary>
	/// Spawns the reward popup under this panel on the "GUI2" layer and shows its tutorial sprite.
	/// Its OK button leads to OnNewPlayerRewardConfirmed.
	/// </summary>
	void _OpenNewPlayerReward( )
	{
		GameObject InstanceObject = Instantiate( m_NewPlayerRewardPrefab ) as GameObject;
		NewPlayerReward NewPlayerRewardObject = InstanceObject.GetComponent<NewPlayerReward>( );
		if ( NewPlayerRewardObject != null ) {
			NewPlayerRewardObject.OnOkBtnClick = new NewPlayerReward.OkBtnClick( OnNewPlayerRewardConfirmed );
			NewPlayerRewardObject.transform.parent		 = gameObject.transform;
			NewPlayerRewardObject.transform.localPosition    = Vector3.zero;
			NewPlayerRewardObject.transform.localRotation    = new Quaternion( 0,0,0,1 );
			NewPlayerRewardObject.transform.localScale       = Vector3.one;	
			NGUITools.SetLayer( NewPlayerRewardObject.gameObject, LayerMask.NameToLayer( "GUI2" ) );

			NewPlayerRewardObject.m_NewPlayerTeachSprite.gameObject.SetActive( true );
		}	
	}

	bool _IsNewPlayerStepState( )
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install counts as being in
		// the tutorial.
		int NewPlayerStep = PlayerPrefs.GetInt( TeachScript.teachScript.PFKey );
		return ( NewPlayerStep < 18 );
	}

	/// <summary>
	/// Fades the tip background and label in from 0 to 1. It does nothing while either tween is
	/// still enabled, so repeated clicks do not restart a running fade.
	/// </summary>
	void ShowDialogTip( )
	{
		TweenAlpha DialogTipBackgroundTween = m_DialogTipBackground.gameObject.GetComponent<TweenAlpha>( );
		TweenAlpha DialogTipLabelTween = m_DialogTipLabel.gameObject.GetComponent<TweenAlpha>( );
		//檢查有無動畫在執行
		if ( DialogTipBackgroundTween.enabled || DialogTipLabelTween.enabled )
			return;

		//淡入動畫
		DialogTipBackgroundTween.delay = 0;
		DialogTipBackgroundTween.from = 0;
		DialogTipBackgroundTween.to = 1;
		DialogTipBackgroundTween.enabled = true;
		DialogTipBackgroundTween.Reset( );
		DialogTipBackgroundTween.Play( true );

		DialogTipLabelTween.delay = 0;
		DialogTipLabelTween.from = 0;
		DialogTipLabelTween.to = 1;
		DialogTipLabelTween.enabled = true;
		DialogTipLabelTween.Reset( );
		DialogTipLabelTween.Play( true );
	}

	/// <summary>
	/// After a fade-in (to == 1) it starts a fade-out after a 2 s delay. After the fade-out, to is
	/// 0, so this does nothing and the cycle ends.
	/// </summary>
	void OnDialogTipLabelTweenEnd( ) 
	{
		TweenAlpha DialogTipBackgroundTween = m_DialogTipBackground.gameObject.GetComponent<TweenAlpha>( );
		TweenAlpha DialogTipLabelTween = m_DialogTipLabel.gameObject.GetComponent<TweenAlpha>( );

		if ( DialogTipLabelTween.to == 1 ) {
			DialogTipBackgroundTween.delay = 2;
			DialogTipBackgroundTween.from = 1;
			DialogTipBackgroundTween.to = 0;
			DialogTipBackgroundTween.enabled = true;
			DialogTipBackgroundTween.Reset( );
			DialogTipBackgroundTween.Play( true );

			DialogTipLabelTween.delay = 2;
			DialogTipLabelTween.from = 1;
			DialogTipLabelTween.to = 0;
			DialogTipLabelTween.enabled = true;
			DialogTipLabelTween.Reset( );
			DialogTipLabelTween.Play( true );
		}
	}

	void OnNewPlayerRewardConfirmed( )
	{
		if( m_OnChangeTalkPage != null ) {

			Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].ReadAllMsg( );
			Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].PlayerReadMsg( );

			m_OnChangeTalkPage( 0 );
		}
	}

	//----------------------------------------
	//Input

	public void SetUpIdolIndex( int index )
	{
		m_IdolIndex = index;
	}

	/// <summary>
	/// Requires SetUpIdolIndex first. Favour starts from the idol's stored totals, and saving chats
	/// to the server is turned off while _IsNewPlayerStepState is true. Nothing plays if the entry
	/// is null.
	/// </summary>
	public void SetUpStartPlayID( int startPlayID )
	{
		m_CurFavorableLevel = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeartLv;
		m_CurFavorableValue = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetHeart;
		m_CharacterNameLabel.text = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetName;

		Game.TalkData FirstEntry = _FindEventEntry ( startPlayID );

		//開始新問答之前進行檢查，若還沒完成新手教學就不作紀錄自己
		Game.GameApp.Instance.SelfData.SaveChatToServer = ( _IsNewPlayerStepState() ) ? false : true;

		if ( FirstEntry != null ) {
			m_IsReviewMode = false;
			_HideAllOption( );
			_PlayEvent ( FirstEntry );
		}
	}

	/// <summary>
	/// Only the upper bound is checked. Favour is restored from the recorded event's before-choice
	/// snapshot, so the heart shows what it was at that point in the conversation.
	/// </summary>
	public void SetUpStartReviewIndex( int talkEventIndex )
	{
		if ( talkEventIndex >= Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList.Count ) {
			Debug.Log( "TalkEventIndex is overload!" );
			return;
		}	

		m_IsReviewMode = true;
	
		_HideAllOption( );
		
		m_ReviewTalkEventIndex = talkEventIndex;
		m_CurFavorableLevel = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ m_ReviewTalkEventIndex ].GetHeartLv;
		m_CurFavorableValue = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ m_ReviewTalkEventIndex ].GetHeart;
		m_CharacterNameLabel.text = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetName;

		_PlayEvent( _FindEventEntry ( Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ m_ReviewTalkEventIndex ].GetChatId ) );

	}

	public void EnableContent( bool enable )
	{
		m_Content.SetActive( enable );
	}

	public void RefreshOption( ) 
	{
		_ShowOption( );
	}

	public void EnableBackButton( bool enable )
	{
		m_ReviewBar.SetActive( enable );
	}

	/// <summary>
	/// Applies m_UserLastSelectOption, the option stored by the last delayed click handler.
	/// </summary>
	public void PlayerSelectLastOption( )
	{
		OnPlayerSelectOption( );
	}

	//----------------------------------------

	void OnNextContentButtonClick( )
	{
		if ( m_IsPlayingDialogContent && !m_IsNextContent ) {

			m_CurPlayContentStringAmount = m_DialogContentList[ m_CurPlayContentIndex ].Length;
			m_DialogContentLabel.text    = m_DialogContentList[ m_CurPlayContentIndex ];
			m_NextContentButtonAnimation.SetActive( true );

		} else {

			m_IsNextContent = false;
			m_CurPlayContentStringAmount = 0;
			m_DialogContentLabel.text = string.Empty;
			m_NextContentButtonAnimation.SetActive( false );
		}
	}

	void OnDialogTipClick( )
	{
		ShowDialogTip( );
	}

	/// <summary>
	/// Ignored while a previous choice is pending. It disables all three colliders, highlights this
	/// button and schedules OnWaitSelectOptionEnd0 for after m_WaitOptionTime.
	/// </summary>
	void OnSelectOption0( )
	{

		if ( m_OnWaitSelectOptionEnd != null )
			return;

		//播放選擇聲音音效
		GameAudioManager.PlaySound( "Sound/SE/Click", false );

		m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = false;
		m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = false;
		m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = false;

		m_SelectButton0.EnableSelectButtonSprite( true );
		m_SelectButton0.EnableOptionAnimation( true );
		m_SelectButton1.EnableSelectButtonSprite( false );
		m_SelectButton1.EnableOptionAnimation( false );
		m_SelectButton2.EnableSelectButtonSprite( false );
		m_SelectButton2.EnableOptionAnimation( false );

		m_OnWaitSelectOptionEnd = OnWaitSelectOptionEnd0;
	}

	/// <summary>
	/// In review mode only button 0 is shown, so a click stores 0. This branch then turns the
	/// recorded answer "1" to "3" into option 0 to 2; an unknown answer leaves 0. Other stored
	/// options are applied as they are.
	/// </summary>
	void OnPlayerSelectOption()
	{
		if( m_UserLastSelectOption == 0 )
		{
			if ( !m_IsReviewMode ) {
				_SelectOption ( m_UserLastSelectOption );
			} else {

				string SelectString = Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].GetTalkEventList[ m_ReviewTalkEventIndex ].GetPlayerAns;
				if ( "1" == SelectString ) {
					m_UserLastSelectOption = 0;
				} else if ( "2" == SelectString ) {
					m_UserLastSelectOption = 1;
				} else if ( "3" == SelectString ) {
					m_UserLastSelectOption = 2;
				}

				_SelectOption ( m_UserLastSelectOption );
			}
		}
		else
			_SelectOption ( m_UserLastSelectOption );
	}

	/// <summary>
	/// Stores option 0. An option with a cost only attempts payment here; an option without one is
	/// applied at once.
	/// </summary>
	void OnWaitSelectOptionEnd0( )
	{
		m_UserLastSelectOption = 0;
		bool IsPayOption = true;
		if ( m_SelectButton0.HasCostAnimation ) {

			if ( m_CurPlayMeetEntry.m_Cost01 == 1000 ) {
				IsPayOption = _OptionPayStone ( m_CurPlayMeetEntry.m_Amount01 );
			} else if ( m_CurPlayMeetEntry.m_Cost01 == 2000 ) {
				IsPayOption = _OptionPayMoney ( m_CurPlayMeetEntry.m_Amount01 );
			}
		} else {
			OnPlayerSelectOption();
		}
	}
	void OnSelectOption1( )
	{
		
		if ( m_OnWaitSelectOptionEnd != null )
			return;

		//播放選擇聲音音效
		GameAudioManager.PlaySound( "Sound/SE/Click", false );

		m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = false;
		m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = false;
		m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = false;

		m_SelectButton0.EnableSelectButtonSprite( false );
		m_SelectButton0.EnableOptionAnimation( false );
		m_SelectButton1.EnableSelectButtonSprite( true );
		m_SelectButton1.EnableOptionAnimation( true );
		m_SelectButton2.EnableSelectButtonSprite( false );
		m_SelectButton2.EnableOptionAnimation( false );

		m_OnWaitSelectOptionEnd = OnWaitSelectOptionEnd1;
	}

	void OnWaitSelectOptionEnd1( )
	{
		m_UserLastSelectOption = 1;
		bool IsPayOption = true;
		if ( m_SelectButton1.HasCostAnimation ) {

			if ( m_CurPlayMeetEntry.m_Cost02 == 1000 ) {
				IsPayOption = _OptionPayStone ( m_CurPlayMeetEntry.m_Amount02 );
			} else if ( m_CurPlayMeetEntry.m_Cost02 == 2000 ) {
				IsPayOption = _OptionPayMoney ( m_CurPlayMeetEntry.m_Amount02 );
			}
		} else {
			OnPlayerSelectOption();
		}
	}

	void OnSelectOption2( )
	{
		
		if ( m_OnWaitSelectOptionEnd != null )
			return;

		//播放選擇聲音音效
		GameAudioManager.PlaySound( "Sound/SE/Click", false );

		m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = false;
		m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = false;
		m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = false;

		m_SelectButton0.EnableSelectButtonSprite( false );
		m_SelectButton0.EnableOptionAnimation( false );
		m_SelectButton1.EnableSelectButtonSprite( false );
		m_SelectButton1.EnableOptionAnimation( false );
		m_SelectButton2.EnableSelectButtonSprite( true );
		m_SelectButton2.EnableOptionAnimation( true );

		m_OnWaitSelectOptionEnd = OnWaitSelectOptionEnd2;
	}

	void OnWaitSelectOptionEnd2( )
	{
		m_UserLastSelectOption = 2;
		bool IsPayOption = true;
		if ( m_SelectButton2.HasCostAnimation ) {

			if ( m_CurPlayMeetEntry.m_Cost03 == 1000 ) {
				IsPayOption = _OptionPayStone ( m_CurPlayMeetEntry.m_Amount03 );
			} else if ( m_CurPlayMeetEntry.m_Cost03 == 2000 ) {
				IsPayOption = _OptionPayMoney ( m_CurPlayMeetEntry.m_Amount03 );
			}
		} else {
			OnPlayerSelectOption();
		}
	}

	/// <summary>
	/// Closes the buy dialog and makes all three options clickable again without applying anything.
	/// </summary>
	void OnCancelBuy( )
	{
		Debug.Log( "Cancel buy!" );
		m_Layer3Object.SetActive( false );
		m_SelectButton0.gameObject.GetComponent<BoxCollider>().enabled = true;
		m_SelectButton1.gameObject.GetComponent<BoxCollider>().enabled = true;
		m_SelectButton2.gameObject.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Closes the buy dialog, applies the last chosen option, then hides all buttons.
	/// </summary>
	void OnBuyItem0( )
	{
		Debug.Log( "Buy item0!" );
		m_Layer3Object.SetActive( false );
		_SelectOption( m_UserLastSelectOption );
		m_SelectButton0.gameObject.SetActive( false );
		m_SelectButton1.gameObject.SetActive( false );
		m_SelectButton2.gameObject.SetActive( false );
	}

	void OnBuyItem1( )
	{
		Debug.Log( "Buy item1!" );
		m_Layer3Object.SetActive( false );
		_SelectOption( m_UserLastSelectOption );
		m_SelectButton0.gameObject.SetActive( false );
		m_SelectButton1.gameObject.SetActive( false );
		m_SelectButton2.gameObject.SetActive( false );
	}

	/// <summary>
	/// Marks the idol's messages read and leaves the page with ID 0.
	/// </summary>
	void OnReviewButtonClick( )
	{
		if( m_OnChangeTalkPage != null ) {
			Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].ReadAllMsg( );
			Game.GameApp.Instance.SelfData.GetIdolTalk[ m_IdolIndex ].PlayerReadMsg( );
			m_OnChangeTalkPage( 0 );
		}
	}

	void OnReviewBarReturnButtonClick( )
	{
		if ( m_OnBackButtonClick != null ) {
			m_OnBackButtonClick( );
		}
	}

	void OnDownloadTextureComplete(string fileName)
	{
		Debug.Log("DownloadWithTexture:"+fileName);
	}

	void OnDownloadTextureError(string msg)
	{
		Debug.Log("DownloadWithTextureError:"+msg);
	}
	//----------------------------------------

	public void SetUp( UIPageManager uiPageManager )
	{
		// Kept only to pass on to the shop windows this panel opens.
		m_UIPageManager = uiPageManager;
	}

	/// <summary>
	/// Registers the clips under the names played elsewhere: "enter", "Sucess", "Fail", "In" and
	/// "Idol". MeetEventPageAni needs at least one clip.
	/// </summary>
	void Start( )
	{
		//設定動畫
		this.gameObject.animation.AddClip( MeetEventPageAni[0] ,"enter" );


		for ( int i = 0 ; i < m_ButtonAnimationList.Count ; ++i ) {
			m_ButtonAnimationList[ i ].AddClip( m_ButtonAnimationSucess, "Sucess" );
			m_ButtonAnimationList[ i ].AddClip( m_ButtonAnimationFail, "Fail" );
		}

		m_PanelAnimation.AddClip( m_PanelAnimationIn, "In" );
		m_PanelAnimation.AddClip( m_PanelAnimationIdol, "Idol" );

	}

	void Update( )
	{
		//若在內容滑動啟動
		if ( m_DragObject.enabled == true ) {
			// While dragging is enabled, the label's y is kept between 0 and MaxOffsetY, which is
			// scale.y × (lines − 4) + 8. With a scale of 20 and 7 lines the limit is 68. With 4
			// lines it is 8, which is below 10 and becomes 0, so short text cannot scroll.
			if ( m_DialogContentLabel.transform.localPosition.y < 0 ) {
				Vector3 Offset = m_DialogContentLabel.transform.localPosition;
				Offset.y = 0;
				m_DialogContentLabel.transform.localPosition = Offset; 

			}
			float MaxOffsetY = m_DialogContentLabel.transform.localScale.y * ( (int)m_DialogContentLabel.relativeSize.y - 4 ) + 8;	

			//請注意超過幾行才讓他拉
			if ( MaxOffsetY < 10 )
				MaxOffsetY = 0;

			if ( m_DialogContentLabel.transform.localPosition.y > MaxOffsetY ) {
				Vector3 Offset = m_DialogContentLabel.transform.localPosition;
				Offset.y = MaxOffsetY;
				m_DialogContentLabel.transform.localPosition = Offset;
			}

			if ( MaxOffsetY > 0 ) {

				// The bar size is 1 / page count, and the value is offset / max. For example, y 34
				// with a limit of 68 gives 0.5.
				if ( m_DialogContentList.Count < 2 ) {
					m_ContentScrollBar.barSize = 1.0f;
				} else {
					m_ContentScrollBar.barSize = 1.0f/m_DialogContentList.Count; 
				}
				float ContentLocalPos = m_DialogContentLabel.transform.localPosition.y;
				if ( ContentLocalPos > MaxOffsetY )
					ContentLocalPos = MaxOffsetY;

				m_ContentScrollBar.scrollValue = ( ContentLocalPos/ MaxOffsetY );

			} else {
				m_ContentScrollBar.barSize = 1.0f;
				m_ContentScrollBar.scrollValue = 0;			
			}
		}

		// The heart display is refreshed every frame from the current favour value.
		_SetHeartValueToUI( m_CurFavorableValue );


		//逐字動畫
		if ( m_IsPlayingDialogContent && m_CurPlayContentIndex < m_DialogContentList.Count && !m_IsNextContent) {
			m_PlayContentTimer += Time.deltaTime;
			int PlayCnt = (int)(m_PlayContentTimer / m_PlayOneWordPreSec);


			if ( PlayCnt > 0 ) {
				//計算要執行幾個字(跳動)
				string CurLabelStr = m_DialogContentLabel.text;
				string CrtStirngStr = m_DialogContentList[ m_CurPlayContentIndex ];

				// A page counts as done when the label's length equals the page's length. This
				// only works because the label holds just the current page while typing.
				if ( CrtStirngStr.Length == CurLabelStr.Length ) {
					m_CurPlayContentIndex++;

					// After the last page, the full padded text replaces the label and dragging is
					// turned on. The label starts at the same maximum offset that the clamp above
					// uses, the next button gives way to the scrollbar, and options appear.
					if ( m_CurPlayContentIndex >= m_DialogContentList.Count ) {

						m_IsPlayingDialogContent = false;
						int LastContentLineIndex = 0;
						_GenerateAllDialogContentToUI( out LastContentLineIndex );
						m_DragObject.enabled = true;

						//開啟卷軸條
						Vector3 LocalPos = m_DialogContentLabel.transform.localPosition;
						LocalPos.y = m_DialogContentLabel.transform.localScale.y 
							* ( (int)m_DialogContentLabel.relativeSize.y - 4 ) + 8;
						m_DialogContentLabel.transform.localPosition = LocalPos;

						m_NextContentButton.SetActive( false );
						m_ContentScrollBar.gameObject.SetActive( true );

						if ( m_IsReviewMode ) {
							_ShowReviewOption( );
						} else {
							//不拖曳內容 播放選項出現動畫
							_ShowOption( );

							m_PanelAnimation.Play( "In" );
						}
					} else {
						// Between pages, typing pauses until OnNextContentButtonClick clears the
						// label.
						m_IsNextContent = true;
						m_NextContentButtonAnimation.SetActive( true );
					}

				} else {

					//長度不能超過內容長度
					int PlayLen = PlayCnt;
					// Stops at the page end even if the timer allows more characters.
					if ( PlayCnt > CrtStirngStr.Length - m_CurPlayContentStringAmount )
						PlayLen = CrtStirngStr.Length - m_CurPlayContentStringAmount;

					CurLabelStr += CrtStirngStr.Substring( m_CurPlayContentStringAmount, PlayLen );
					m_DialogContentLabel.text = CurLabelStr;
					m_CurPlayContentStringAmount += PlayLen;
					// Only the time for the characters actually shown is subtracted, so leftover
					// time carries into the next frame.
					m_PlayContentTimer -= ( m_PlayOneWordPreSec * PlayLen );
				}

			}
		}

		// Runs the pending click handler once m_WaitOptionTime has passed, then clears it so
		// clicks are accepted again.
		if ( m_OnWaitSelectOptionEnd != null ) {
			m_WaitOptionTimer += Time.deltaTime;
			if ( m_WaitOptionTimer >= m_WaitOptionTime ) {
				m_WaitOptionTimer = 0;
				m_OnWaitSelectOptionEnd( );
				m_OnWaitSelectOptionEnd = null;
			}
		}

		if ( m_IsWaitPanelAnimation && !m_PanelAnimation.isPlaying) {
			_UnlockButton( );
			m_IsWaitPanelAnimation = false;
		}

		// Once typing is done and the panel animation has stopped, "Idol" plays every 5 s of idle
		// time.
		if ( !m_IsPlayingDialogContent && !m_PanelAnimation.isPlaying ) {
			m_SelectButtonAnimationTimer += Time.deltaTime;
			if ( m_SelectButtonAnimationTimer >= 5 ) {
				m_PanelAnimation.Play( "Idol" );
				m_SelectButtonAnimationTimer = 0;
			}	
		}

	}
}
