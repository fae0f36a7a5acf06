/*
 * Runs one slot in a list of favorite idols. The slot either shows an idol's picture, name, four
 * numeric values and a level, or switches to an add-slot view. SetUp looks up the name and picture
 * key in the shared boys data table by ID, starts a PNG download into the slot's texture, and
 * fills the labels. The private click handlers pass clicks on to the public delegates, most of
 * them carrying the stored idol ID. Two alpha tweens take turns between the level title and the
 * level value, starting from Start, and OnDestroy unloads the picture asset by the name SetUp
 * stored.
 */
using UnityEngine;

public class MyFavoriteIdolSlot : MonoBehaviour {
	
	public delegate void OnIdolClick( int idolID );
	public OnIdolClick m_OnIdolClick;
	
	public delegate void OnRankClick( int idolID );
	public OnRankClick m_OnRankClick;
	
	public delegate void OnStarClick( int idolID );
	public OnStarClick m_OnStarClick;
	
	public delegate void OnTalkClick( int idolID );
	public OnTalkClick m_OnTalkClick;
	
	public UITexture m_IdolPictureTexture;
	
	public delegate void OnLevelInfoClick();
	public OnLevelInfoClick m_OnLevelInfoClick;
	
	public delegate void OnAddSlotClick();
	public OnAddSlotClick m_OnAddSlotClick;
	
	public UILabel m_InfoIdolName;
	public UILabel m_InfoValue0;
	public UILabel m_InfoValue1;
	public UILabel m_InfoValue2;
	public UILabel m_InfoValue3;
	public UILabel m_LevelInfoValue;
	
	public UIDragObject m_DragObjectForIdolArea;
	public UIDragObject m_DragObjectForRankArea;
	public UIDragObject m_DragObjectForStarArea;
	public UIDragObject m_DragObjectForTalkArea;
	public UIDragObject m_DragObjectForLevelInfoArea;
	public UIDragObject m_DragObjectForAddMode;
	
	public UISprite m_RedPointSprite;
	
	/// <summary>
	/// Set only by SetUp, so a slot that was only ever put in add mode keeps the default 0.
	/// </summary>
	private int m_IdolID;
	
	/// <summary>
	/// Filled by SetUp and read again by OnDestroy, so the asset that gets unloaded is the same one
	/// that was downloaded.
	/// </summary>
	private string m_IdolPictureName = string.Empty;
	private string m_IdolName = string.Empty;
	
	private int m_Value0;
	private int m_Value1;
	private int m_Value2;
	private int m_Value3;
	
	private int m_LevelValue;
	
	public DownloadAgent m_DownloadAgent;
	
	public TweenAlpha m_LevelInfoTitleTwneen;
	public TweenAlpha m_LevelInfoValueTwneen;
	
	public UISprite m_TalkButtonOnSprite;
	public UISprite m_TalkButtonOffSprite;
	
	public GameObject m_NormalMode;
	public GameObject m_AddMode;
	
	public int IdolID { 
	
		get { 
			
			return m_IdolID; 
		} 
	}
	
	/// <summary>
	/// Gives all six drag areas one shared target, so a drag that starts on any part of the slot,
	/// the add-mode view included, moves that same target.
	/// </summary>
	public void SetUpDragArea( Transform target ) {
		
		m_DragObjectForIdolArea.target = target;
		m_DragObjectForRankArea.target = target;
		m_DragObjectForStarArea.target = target;
		m_DragObjectForTalkArea.target = target;
		m_DragObjectForLevelInfoArea.target = target;
		m_DragObjectForAddMode.target = target;
	}
	
	/// <summary>
	/// Toggles only the drag components; the slot's objects stay active and clickable.
	/// </summary>
	public void EnableDragArea( bool enable ) {
		
		
		m_DragObjectForIdolArea.enabled = enable;
		m_DragObjectForRankArea.enabled = enable;
		m_DragObjectForStarArea.enabled = enable;
		m_DragObjectForTalkArea.enabled = enable;
		m_DragObjectForLevelInfoArea.enabled = enable;
		m_DragObjectForAddMode.enabled = enable;
		
		
	}
	
	/// <summary>
	/// Keeps exactly one of the two talk sprites visible.
	/// </summary>
	public void EnableTalkButton( bool enable ) {
	
		if( enable ) {
			
			m_TalkButtonOnSprite.gameObject.SetActive( true );
			m_TalkButtonOffSprite.gameObject.SetActive( false );
		}
		else {
			
			m_TalkButtonOnSprite.gameObject.SetActive( false );
			m_TalkButtonOffSprite.gameObject.SetActive( true );
		}
	
	}
	
	/// <summary>
	/// Turns the normal view on before filling it, so a slot that was in add mode can be reused.
	/// The labels are filled right after the download starts, and the download callbacks only log.
	/// Fails if idolID has no entry in the table's Data.
	/// </summary>
	public void SetUp( int idolID, int value0, int value1, int value2, int value3, int levelValue ) {
		
		m_NormalMode.SetActive( true );
		m_AddMode.SetActive( false );
		
		m_IdolID = idolID;
		
		// The picture key is the table's pick name plus "_s": a pick name of "b12" gives "b12_s".
		m_IdolPictureName = CommonData.Instance.boysDataTable.Get_Pick( idolID ) + "_s";
		
		m_IdolName = CommonData.Instance.boysDataTable.Data[ idolID ].m_Name;
		
		m_Value0 = value0;
		m_Value1 = value1;
		m_Value2 = value2;
		m_Value3 = value3;
		
		m_LevelValue = levelValue;

		m_DownloadAgent.DownloadWithTexture( m_IdolPictureTexture, m_IdolPictureName, OnDownloadTextureComplete, OnDownloadTextureError, WebAsync.DType.Png, "MyFavoriteIdolSlot" );
		
		m_InfoIdolName.text = m_IdolName;
		m_InfoValue0.text = m_Value0.ToString();
		m_InfoValue1.text = m_Value1.ToString();
		m_InfoValue2.text = m_Value2.ToString();
		m_InfoValue3.text = m_Value3.ToString();
		m_LevelInfoValue.text = m_LevelValue.ToString();
	}
	
	/// <summary>
	/// Only swaps the two view roots; the stored ID, name and label texts are left as they were.
	/// </summary>
	public void SetUpUseAddMode() {
		
		m_NormalMode.SetActive( false );
		m_AddMode.SetActive( true );
		
	}
	
	public void EnableRedPoint( bool enable ) {
		
		m_RedPointSprite.gameObject.SetActive( enable );
	}
	
	/// <summary>
	/// Each click handler checks its delegate for null and passes it the stored idol ID, so nothing
	/// happens while the owner has not assigned a callback.
	/// </summary>
	void OnIdolAreaClick() {
		
		if( m_OnIdolClick != null ) {
			
			m_OnIdolClick( m_IdolID );
		}
	}
	
	void OnRankAreaClick() {
		
		if( m_OnRankClick != null ) {
			
			m_OnRankClick( m_IdolID );
		}
	}
	
	void OnStarAreaClick() {
		
		if( m_OnStarClick != null ) {
			
			m_OnStarClick( m_IdolID );
		}
	}
	
	void OnTalkAreaClick() {
		
		if( m_OnTalkClick != null ) {
			
			m_OnTalkClick( m_IdolID );
		}
	}
	
	/// <summary>
	/// The level-info and add-slot callbacks take no idol ID.
	/// </summary>
	void OnLevelInfoAreaClick() {
		
		if( m_OnLevelInfoClick != null ) {
			
			m_OnLevelInfoClick();
		}
	}
	
	/// <summary>
	/// Only logs; nothing in this class reacts to the download finishing or failing.
	/// </summary>
	void OnDownloadTextureComplete( string fileName ) {
		
		Debug.Log( "DownloadWithTexture:" + fileName );
		
	}
	
	void OnDownloadTextureError( string msg ) {
		
		Debug.Log( "DownloadWithTextureError:" + msg );
	}
	
	/// <summary>
	/// Each end handler hands off to the other tween. A title fade-in (to 1) is followed by a
	/// fade-out after a 2 s hold. A fade-out (to 0) starts the value fading in at once. Traced:
	/// title in 1 s, hold 2 s, out 1 s, value in 1 s, hold 2 s, out 1 s, then back to the title.
	/// Start calls this once directly, so the first step depends on the title tween's 'to' as set
	/// in the inspector.
	/// </summary>
	void OnLevelInfoTitleTwneenEnd() {
		
		// The exact float compare works because the code only ever assigns the literals 1.0f and
		// 0.0f to 'to'.
		if( m_LevelInfoTitleTwneen.to == 1.0f ) {
			
			m_LevelInfoTitleTwneen.from = 1.0f;
			m_LevelInfoTitleTwneen.to = 0.0f;
			m_LevelInfoTitleTwneen.delay = 2.0f;
			m_LevelInfoTitleTwneen.duration = 1.0f;
			
			// Reset rewinds to the new 'from' before playing, and the component is re-enabled
			// because a finished NGUI tween disables itself.
			m_LevelInfoTitleTwneen.Reset();
			m_LevelInfoTitleTwneen.enabled = true;
			
			m_LevelInfoTitleTwneen.Play( true );
		}
		else {
			
			m_LevelInfoValueTwneen.from = 0.0f;
			m_LevelInfoValueTwneen.to = 1.0f;
			m_LevelInfoValueTwneen.delay = 0.0f;
			m_LevelInfoValueTwneen.duration = 1.0f;
			
			m_LevelInfoValueTwneen.Reset();
			m_LevelInfoValueTwneen.enabled = true;
			
			m_LevelInfoValueTwneen.Play( true );
		}
	}
	
	/// <summary>
	/// Mirror of the title handler: the value fades out after a 2 s hold, and once it has faded out
	/// the title fades back in.
	/// </summary>
	void OnLevelInfoValueTwneenEnd() {
		
		if( m_LevelInfoValueTwneen.to == 1.0f ) {
			
			m_LevelInfoValueTwneen.from = 1.0f;
			m_LevelInfoValueTwneen.to = 0.0f;
			m_LevelInfoValueTwneen.delay = 2.0f;
			m_LevelInfoValueTwneen.duration = 1.0f;
			
			m_LevelInfoValueTwneen.Reset();
			m_LevelInfoValueTwneen.enabled = true;
			
			m_LevelInfoValueTwneen.Play( true );
		}
		else {
			
			m_LevelInfoTitleTwneen.from = 0.0f;
			m_LevelInfoTitleTwneen.to = 1.0f;
			m_LevelInfoTitleTwneen.delay = 0.0f;
			m_LevelInfoTitleTwneen.duration = 1.0f;
			
			m_LevelInfoTitleTwneen.Reset();
			m_LevelInfoTitleTwneen.enabled = true;
			
			m_LevelInfoTitleTwneen.Play( true );
			
		}
	}
	
	void OnAddModeAddSlotClick() {
		if( m_OnAddSlotClick != null ) {
			
			m_OnAddSlotClick();
		}
	}
	
	/// <summary>
	/// Unloads the picture through AssetModel by the stored name when the slot is destroyed.
	/// </summary>
	void OnDestroy()
	{
	    AssetModel.Instance.UnloadAsset(new string[] { m_IdolPictureName });
	}
	
	// Use this for initialization
	void Start () {
	
		// Starts the title/value alternation once the slot is live.
		OnLevelInfoTitleTwneenEnd();
	}
}
