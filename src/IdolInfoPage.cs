/*
 * Runs an idol profile screen built from NGUI prefabs. It is a persistent panel with a head
 * picture and a heart gauge, and its Content object holds one sub-view at a time: profile, photo
 * albums, videos or voice calls. Show builds the panel on first entry through SetupUI, and
 * SetIdolIDAndInfo or SetIdolInfo must follow, because the sub-views read _IdolID and the profile
 * view must exist before the activity log is drawn. Switching views plays a leave animation whose
 * callback calls closeallview and then the next Show method, which re-registers the back handler
 * and records _pageIndex. Photo access comes from the idol's heart value, purchased photo IDs and
 * the show table, and purchases go out through the message handler with a reply callback.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using Game;
using MiniJSON;

public class IdolInfoPage : UIPageManager.UIPage
{
	private string[] nowpage = new string[]{
		"IdolInfoContentPage",
		"IdolInfoPhotoPage",
		"IdolInfoVideoPage"
	};

	/// <summary>
	/// Records which sub-view is open. Each Show method and ShowIdolInfoCall sets it, and Show
	/// reads it to restore the matching back handler when the page is shown again.
	/// </summary>
	private enum PageIndex
	{
		Content,
		Picture,
		Video,
		Voice,
	}

	public AnimationClip[] IdolInfoPageAni;
	/// <summary>
	/// The content, photo and video clip arrays are read at indexes 0 and 1 and passed to
	/// SetAnimation, so each needs at least two clips.
	/// </summary>
	public AnimationClip[] IdolInfoContentPageAni;
	public AnimationClip[] IdolInfoPhotoPageAni;
	public AnimationClip[] IdolInfoVideoPageAni;

	/// <summary>
	/// Effect prefab instantiated in world space at (0, 0, -5) when an idol is added to the
	/// favourites.
	/// </summary>
	public GameObject F4_sfx_love_big;
	
	/// <summary>
	/// Set only by SetIdolId. OnEnterSelect sends its unlock request for this ID and does nothing
	/// while it is 0, while every display reads _IdolID instead.
	/// </summary>
	private int IdolId;
 
	public delegate void MsgBoxOK();
	public delegate void MsgBoxNo();
	
	/// <summary>
	/// ID of the idol that every view shows. SetIdolIDAndInfo and SetIdolInfo load it from the
	/// per-account "IdolID" PlayerPrefs key, and SetIdolId assigns it directly.
	/// </summary>
	int _IdolID
	{
		set;
		get;
	}
 
	/// <summary>
	/// Pending purchase. GotoViewPhoto stores the photo ID, the 0-based album index and the clicked
	/// item here before the buying dialog opens, and BuyPhoto and BuyPhotoSucceed read them when
	/// the dialog answers.
	/// </summary>
	string _BuyPhotoID = string.Empty;
	int _BuyPhotoIndex;
	GameObject _BuyPhotoItem;
	
	/// <summary>
	/// Counts albums with at least one photo while the photo view is built, naming their buttons
	/// "0AlbumList", "1AlbumList" and so on. It is reset to 0 whenever the page or the photo view
	/// is rebuilt.
	/// </summary>
	int _AlbumListNameIndex = 0;
	/// <summary>
	/// Name of the page that opened this one. ContentBackLeaveAniDone and HeartClickCallBack
	/// compare it with fixed page names to choose where to return.
	/// </summary>
	string _FromePage = string.Empty;

	/// <summary>
	/// Photo IDs whose new icon was shown in the photo view. CleanNewPhotoList removes them from
	/// the stored new-photo list when the photo view is left.
	/// </summary>
	List<string> NewPhotoForRemoveList = new List<string>();

	private GameObject panel;
	private MainPage main = null;
	private UIPageManager manager;
	private ViewPhotoPage viewPhotoPage;

	private GameObject idolInfoContent;
	private GameObject idolInfoVideo;
	private GameObject idolInfoPhoto;
	private GameObject idolInfoCall;

	private IdolInfoPage.PageIndex _pageIndex;
	
	/// <summary>
	/// Container taken from the panel that parents every sub-view. It is hidden while ViewPhotoPage
	/// or InLotteryPage is pushed, and Show activates it again.
	/// </summary>
	private GameObject Content;

	WebViewObject webView = null;

	string _baseUrl = "http://cdn.example/F4/resources/" ;

	public delegate void setMainBtn(bool b);
	/// <summary>
	/// Main-menu enable callback supplied by the caller. EnterSelectLeaveAniDone and
	/// NoMoreIdolLeaveAniDone invoke it directly with true, while SetmainBtn invokes it only when
	/// it is set.
	/// </summary>
	public setMainBtn SetMainBtn = null;

	public MsgBoxOK OK = null;
	public MsgBoxNo NO = null;

	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
		// Runs each time the manager initialises the page, so the per-account PhotoUnlockLV key
		// never survives into a new session of this page.
		PlayerPrefs.DeleteKey(GameApp.Instance.SelfData.AccountID + "PhotoUnlockLV");
	}

	public override UIPanel PagePanel
	{
		get
		{
			return panel.transform.GetComponent<UIPanel>();
		}
	}

	public override string Name
	{
		get
		{
			return "IdolInfoPage";
		}
	}

	public override void Show(UIPageManager.UIPage p)
	{//再度呼出
		// A non-null panel means SetupUI already ran. In that case only the album counter, the
		// Content visibility, the main-menu state and the back handler for _pageIndex are
		// restored, and the open sub-view is left as it was.
		if(panel != null)
		{
			_AlbumListNameIndex = 0;
			Content.SetActive(true);
			manager.mainPage.SetMainMenuEnble( false);
			manager.mainPage.HeadingInfoBtnEnable( false);
			switch(_pageIndex)
			{
			case PageIndex.Content:
				manager.mainPage.OnBackBtnClick = ContentBackBtn;
				manager.SetBackFunction(gameObject,"ContentBackBtn");
				break;
			case PageIndex.Picture:
				manager.mainPage.OnBackBtnClick = PhotoBackBtn;
				manager.SetBackFunction(gameObject,"PhotoBackBtn");
				break;
			case PageIndex.Video:
				manager.mainPage.OnBackBtnClick = VideoBackBtn;
				manager.SetBackFunction(gameObject,"VideoBackBtn");
				break;
			case PageIndex.Voice:
				manager.mainPage.OnBackBtnClick = OnCallBackBtnClick;
				manager.SetBackFunction(gameObject,"OnCallBackBtnClick");
				break;
			}
		}
		else
		{//第一次進到此個頁面，進行共同初始化動作
			// The idol data is not filled here. SetIdolIDAndInfo or SetIdolInfo must follow once
			// the panel exists.
			SetupUI(p.PagePanel.gameObject);
		}
	}

	public override void Hide()
	{
		// CleanUp then sets panel to null, so the next Show treats the visit as a first one and
		// runs SetupUI again.
		GameObject.DestroyImmediate(panel);
		CleanUp();
	}

	private void FakeHiding()
	{
		GameObject.DestroyImmediate(Content);
		CleanPart();
	}

	private void CleanPart()
	{
	
	}
	
	private void CleanUp()
	{
		// A null panel is the signal Show uses to rebuild everything.
		panel = null;
		
		TalkLogList.Clear();
	}

	private void BackFrontPage()
	{
		manager.PopPage();
	}

	/// <summary>
	/// Creates the panel at z -50 and starts in the profile state with ContentBackBtn as the back
	/// action. The profile view itself is created later by InitIdolInfo.
	/// </summary>
	private void SetupUI(GameObject parent)
	{
		_AlbumListNameIndex = 0;
		GameObject prefab = Resources.Load("UI/Prefabs/talkPrefabs/IdolInfoPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, prefab);
		panel.transform.localPosition = new Vector3(0f,0f,-50f);		
		manager.mainPage.OnBackBtnClick = ContentBackBtn;
		manager.SetBackFunction(manager.gameObject,"ContentBackBtn");
		_pageIndex = PageIndex.Content;

		manager.mainPage.HeadingEnable(false);
		manager.mainPage.OldHeadingEnable(false);
		manager.mainPage.HeadingInfoBtnEnable(false);
		// 按鈕連接
		IdolInfoPagePanel CIdolInfoPagePanel = panel.GetComponent<IdolInfoPagePanel>();
		CIdolInfoPagePanel.OnEnterSelect = OnEnterSelect;
		CIdolInfoPagePanel.OnHeartClick = OnHeartClick;

		// While Main.AddNewIdol is set, a two-button dialog offers contact when at least one
		// IdolFragment card is held, and messagerecall receives the answer. With no fragment, a
		// one-button dialog leads to NoMoreIdol, and the back key is routed to
		// NoMoreIdolLeaveAniDone.
		if(Main.AddNewIdol)
		{
    		if(GameApp.Instance.SelfData.GetCardAmount((int)RewardType.IdolFragment) > 0)
    		{
    			CDaemon<CUIManager>.Instance.UIDialog(panel.GetComponent<IdolInfoPagePanel>().fistinShowObj.transform,  CommonData.Instance.uiContentTable.FindString(1204), CommonData.Instance.uiContentTable.FindString(515), CommonData.Instance.uiContentTable.FindString(516), gameObject, "messagerecall");				manager.SetBackFunction(gameObject,"ContentBackBtn");
    		}
    		else
    		{
    			CDaemon<CUIManager>.Instance.UIDialog(panel.GetComponent<IdolInfoPagePanel>().fistinShowObj.transform,  CommonData.Instance.uiContentTable.FindString(1215), string.Empty, CommonData.Instance.uiContentTable.FindString(516), gameObject, "NoMoreIdol");				manager.SetBackFunction(gameObject,"NoMoreIdolLeaveAniDone");
    		}
		}

		PagePanel.GetComponent<IdolInfoPagePanel>().m_Animation.Play("move_center_R_in");
	}

	/// <summary>
	/// Writes the ID to the per-account "IdolID" key and reads it back, so SetIdolInfo can restore
	/// the same idol on a later entry. InitIdolInfo must run before SetActivityLogAndHeartLevel
	/// because it creates idolInfoContent, which the log code reads.
	/// </summary>
	public void SetIdolIDAndInfo(int ID , string fromPage)
	{
		PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "IdolID", ID);
		_IdolID = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolID");
		_FromePage = fromPage;
		InitIdolInfo();
		SetActivityLogAndHeartLevel();
	}

    /// <summary>
    /// Re-entry path that reads the stored ID instead of taking one. _FromePage keeps whatever
    /// value an earlier SetIdolIDAndInfo left.
    /// </summary>
    public void SetIdolInfo()//第二次進入，初始化動作
    {
	    _IdolID = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "IdolID");
        InitIdolInfo();
        SetActivityLogAndHeartLevel();
    }

 
	private void InitIdolInfo()
	{

        // The profile view is built first so that idolInfoContent exists for every later call that
        // reads it.
        Content = panel.GetComponent<IdolInfoPagePanel>().Content;
		ShowIdolInfoContent(Content);
        IdolInfoPagePanel CIdolInfoPagePanel = panel.GetComponent<IdolInfoPagePanel>();
		CIdolInfoPagePanel.lblname.text = CommonData.Instance.boysDataTable.Get_Name(_IdolID);
		CIdolInfoPagePanel.lblBorn.text = CommonData.Instance.boysDataTable.Get_Born(_IdolID);

        ABAssetModel asset = new ABAssetModel();
		// A bundled placeholder is shown until AssetModel.LoadTexture replaces it with the idol's
		// head picture, grouped under this page's name.
		CIdolInfoPagePanel.HeadPic.mainTexture = Resources.Load("Picture/head00000") as Texture2D;
		DownloadAgent HeadPicDA = CIdolInfoPagePanel.HeadPic.gameObject.GetComponent<DownloadAgent>();
		AssetModel.Instance.LoadTexture(CIdolInfoPagePanel.HeadPic,CommonData.Instance.boysDataTable.Get_HeadPic(_IdolID), WebAsync.DType.Png,"IdolInfoPage");
		
		// Unlocked idols get the percentage block and others the locker. Neither object is
		// switched off here, so the prefab's starting state decides the one not named.
		if(GameApp.Instance.SelfData.UnlockIdolList.Contains(_IdolID))
		{
			PagePanel.GetComponent<IdolInfoPagePanel>().Percentage.SetActive(true);
		}
		else
		{
			PagePanel.GetComponent<IdolInfoPagePanel>().Locker.SetActive(true);
		}
	}

	private void OnComplete(string fileName)
	{
		Debug.Log("Agent OnComplete:" + fileName);
	}

	private void OnError(string msg)
	{
		Debug.Log("Agent OnError:" + msg);
	}

	public void photoClick()
	{
		PlayLeaveAnimation(idolInfoContent , "ClickPhotoLeaveAniDone");
	}

	public void BackToIdolInfoPhoto()
	{
		closeallview();
		ShowIdolInfoPhoto(Content);
	}

	/// <summary>
	/// Only a return from ViewPhotoPage rebuilds the photo view. Any other value does nothing.
	/// </summary>
	public void photoClick(string FromPage)
	{
		if(FromPage == "ViewPhotoPage")
		{
			closeallview();
			ShowIdolInfoPhoto(Content);
		}
	}

	public void videoClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		// MovUrl2 feeds this button and MovUrl1 feeds foundationVideoClick, and both open through
		// OpenWebView.
		string sURL = CommonData.Instance.boysDataTable.Get_MovUrl2(_IdolID);
		OpenWebView(sURL);
	}

	/// <summary>
	/// Music is muted when the global, unprefixed UserSetMusicFlag is 1 or missing. The web view
	/// lives in a NewAnnouncementPage added under GUI2Panel, and the back key is routed to that
	/// page's OnOkClick.
	/// </summary>
	private void OpenWebView(string sURL)
	{
	    if (PlayerPrefs.GetInt("UserSetMusicFlag",1)==1)
		GameAudioManager.MuteMusic();

		GameObject prefab = Resources.Load("UI/Prefabs/NewAnnouncementPage") as GameObject;
		GameObject NewAnnouncementPage = NGUITools.AddChild(manager.GUI2Panel, prefab);
		NewAnnouncementPage.GetComponent< NewAnnouncementPage > ().OpenWebView( sURL );
		manager.SetBackFunction(NewAnnouncementPage,"OnOkClick");
	}
 
	private void ClickPhotoLeaveAniDone()
	{
		closeallview();
		ShowIdolInfoPhoto(Content);
	}

	private void ClickVideoLeaveAniDone()
	{
		closeallview();
		ShowIdolInfoVideo(Content);
	}


	/// <summary>
	/// Destroys whichever sub-views exist. Unity's equality check reports destroyed objects as
	/// null, so a later call skips views that are already gone.
	/// </summary>
	public void closeallview()
	{
		if(idolInfoPhoto != null)
		{
			DestroyImmediate(idolInfoPhoto);
		}

		if(idolInfoVideo != null)
		{
			DestroyImmediate(idolInfoVideo);
		}

		if(idolInfoContent != null)
		{
			DestroyImmediate(idolInfoContent);
		}

		if(idolInfoCall != null)
		{
			DestroyImmediate(idolInfoCall);
		}
	}

	//基金短片影像
	public void foundationVideoClick()
	{
		string sURL = CommonData.Instance.boysDataTable.Get_MovUrl1(_IdolID);
		OpenWebView(sURL);
	}

	/// <summary>
	/// Forces portrait orientation, then unmutes music unless the per-account UserSetMusicFlag
	/// exists with a value other than 1, and finally hides BlackPlate.
	/// </summary>
	private void _AfterPlayVideo (string param)
	{
		ScreenOrientationController.PortraitAndOnlyPortrait();
		if(PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "UserSetMusicFlag"))
		{
        	if(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSetMusicFlag") == 1)
			{
		        GameAudioManager.UnMuteMusic();
			}
		}
		else
		{
    		GameAudioManager.UnMuteMusic();			
		}
		panel.GetComponent<IdolInfoPagePanel>().BlackPlate.SetActive(false);
	}

	public void ShowIdolInfoContent(GameObject parent)
	{
		// Arms OnFavoriteBtnCheck to ignore its next call. The first checkbox callback after this
		// view is built therefore neither adds nor removes a favourite.
		IsPushPage = true;
		manager.CheckBundleDownloadStatus(Name);

		Debug.Log("ShowIdolInfoContent");
		GameObject prefab = Resources.Load("UI/Prefabs/talkPrefabs/IdolInfoContentPage") as GameObject;
		idolInfoContent = NGUITools.AddChild(parent, prefab);
		idolInfoContent.transform.localPosition = new Vector3(0f,0f,-50f);

		IdolInfoContentPage CIdolInfoContentPage = idolInfoContent.GetComponent<IdolInfoContentPage>();
		CIdolInfoContentPage.photoClick = photoClick;
		CIdolInfoContentPage.videoClick = videoClick;
		CIdolInfoContentPage.foundationVideoClick = foundationVideoClick;
		CIdolInfoContentPage.idolContentBackBtn = ContentBackBtn;
		CIdolInfoContentPage.OnFavoriteBtnCheck = OnFavoriteBtnCheck;
		CIdolInfoContentPage.OnIdolCallBtnClick = OnIdolCallBtnClick;

		// The pop-page event and the back key both lead to ContentBackBtn while the profile view
		// is open.
		GetComponent<PopPageEventHandler>().m_OnPopPageEvent = ContentBackBtn;

		manager.SetBackFunction(gameObject,"ContentBackBtn");
		_pageIndex = PageIndex.Content;
		if(Main.AddNewIdol)
		{
					idolInfoContent.GetComponent<IdolInfoContentPage>().AddNewIdol();
		}

		CIdolInfoContentPage.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1002);
		CIdolInfoContentPage.lblBackBtn.text = CommonData.Instance.uiContentTable.FindString(1001);
		
		CIdolInfoContentPage.lblAgeText.text = CommonData.Instance.uiContentTable.FindString(1003);
		CIdolInfoContentPage.lblBirthValue.text = CommonData.Instance.boysDataTable.Get_Birth(_IdolID);
		
		CIdolInfoContentPage.lblHeightText.text = CommonData.Instance.uiContentTable.FindString(1004);
		// Text 1008 is a template whose %HEIGHT is replaced with the numeric height. Text 1009
		// works the same way with %WEIGHT.
		CIdolInfoContentPage.lblHeightValue.text = CommonData.Instance.uiContentTable.FindString(1008).Replace("%HEIGHT" , CommonData.Instance.boysDataTable.Get_Height(_IdolID).ToString());

		CIdolInfoContentPage.lblWeightText.text = CommonData.Instance.uiContentTable.FindString(1005);
		CIdolInfoContentPage.lblWeightValue.text = CommonData.Instance.uiContentTable.FindString(1009).Replace("%WEIGHT" , CommonData.Instance.boysDataTable.Get_Weight(_IdolID).ToString());
		
		CIdolInfoContentPage.lblThreeSizeText.text = CommonData.Instance.uiContentTable.FindString(1006);
		CIdolInfoContentPage.lblThreeSizeValue.text = CommonData.Instance.boysDataTable.Get_ThreeSize(_IdolID);

		CIdolInfoContentPage.lblRaiseFundsVedio.text = CommonData.Instance.uiContentTable.FindString(1048);
		CIdolInfoContentPage.lblAlbum.text = CommonData.Instance.uiContentTable.FindString(1013);
		CIdolInfoContentPage.lblVideo.text = CommonData.Instance.uiContentTable.FindString(1014);
		CIdolInfoContentPage.lblVideoTip.text = CommonData.Instance.uiContentTable.FindString(1015);
		CIdolInfoContentPage.lblActivity.text = CommonData.Instance.uiContentTable.FindString(1016);

		CIdolInfoContentPage.LikeFoodType.text = CommonData.Instance.boysDataTable.Get_Data5(_IdolID);
		CIdolInfoContentPage.HateFoodType.text = CommonData.Instance.boysDataTable.Get_Data6(_IdolID);
		CIdolInfoContentPage.LikeGirlType.text = CommonData.Instance.boysDataTable.Get_Data7(_IdolID);
		CIdolInfoContentPage.HateGirlType.text = CommonData.Instance.boysDataTable.Get_Data8(_IdolID);
		CIdolInfoContentPage.ASentence.text = CommonData.Instance.boysDataTable.Get_Data11(_IdolID);
		CIdolInfoContentPage.Try.text = CommonData.Instance.boysDataTable.Get_Data9(_IdolID);
		CIdolInfoContentPage.Happiness.text = CommonData.Instance.boysDataTable.Get_Data10(_IdolID);
		CIdolInfoContentPage.Secret.text = CommonData.Instance.boysDataTable.Get_Data12(_IdolID);
		CIdolInfoContentPage.Experience.text = CommonData.Instance.boysDataTable.Get_Data13(_IdolID);

		CIdolInfoContentPage.IdolID = _IdolID;
		
		string UnlockTip = GetUnlockTip();
		
		// GetUnlockTip returns "Max" when every photo in the six albums is viewable, which shows
		// text 1111. Otherwise it returns "unlocked/total", which is appended to text 1049.
		if(UnlockTip == "Max")
		{
		    CIdolInfoContentPage.lblUnlockTip.text = CommonData.Instance.uiContentTable.FindString(1111);
		}
		else
		{
			CIdolInfoContentPage.lblUnlockTip.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockTip;
		}
		
		// Fills the three photo slots and the two video thumbnails of idolInfoContent, which was
		// assigned above.
		SetIdolInfoContentTexture(CIdolInfoContentPage.Content.transform);

		SetAnimation(idolInfoContent, IdolInfoContentPageAni[0], IdolInfoContentPageAni[1]);

		PlayEnterAnimation(idolInfoContent);

		// ShowIdolInfoPhoto clears this per-idol flag, so the icon shows until the album view is
		// opened.
		if(GameApp.Instance.SelfData.HasNewPhoto(_IdolID) == true)
		{
			idolInfoContent.GetComponent<IdolInfoContentPage>().NewIcon.SetActive(true);
		}

		// GetIdolCallDataByID can return null for an idol without call data, so it is tested
		// before HasNewVoiceOrAudio.
		if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) != null && GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).HasNewVoiceOrAudio())
		{
			idolInfoContent.GetComponent<IdolInfoContentPage>().CallNewIcon.SetActive(true);
		}
		
		if(GameApp.Instance.SelfData.FindForcusIdol(_IdolID))
		{
			// The box is only ever checked here, never cleared.
			CIdolInfoContentPage.FavoriteCheckBox.isChecked = true;
		}
	}

	public void ShowIdolInfoPhoto(GameObject parent)
	{
		// Album buttons are numbered from 0 again for this build.
		_AlbumListNameIndex = 0;
 
		Debug.Log("ShowIdolInfoPhoto");
		GameObject prefab = Resources.Load("UI/Prefabs/talkPrefabs/IdolInfoPhotoPagePanel") as GameObject;
		idolInfoPhoto = NGUITools.AddChild(parent, prefab);
		idolInfoPhoto.transform.localPosition = new Vector3(0f , 0f , -50f);

		IdolInfoPhotoPagePanel CIdolInfoPhotoPagePanel = idolInfoPhoto.GetComponent<IdolInfoPhotoPagePanel>();
		CIdolInfoPhotoPagePanel.GotoViewPhoto = GotoViewPhoto;
		CIdolInfoPhotoPagePanel.idolPhotoBackBtn = PhotoBackBtn;

		GetComponent<PopPageEventHandler>().m_OnPopPageEvent = PhotoBackBtn;
		manager.SetBackFunction(gameObject,"PhotoBackBtn");
		_pageIndex = PageIndex.Picture;

		CIdolInfoPhotoPagePanel.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1013);
		CIdolInfoPhotoPagePanel.lblBackBtn.text = CommonData.Instance.uiContentTable.FindString(1002);
		
		CIdolInfoPhotoPagePanel.lblAlbumName1.text = CommonData.Instance.uiContentTable.FindString(1017);
		CIdolInfoPhotoPagePanel.lblAlbumTip1.text = CommonData.Instance.uiContentTable.FindString(1049);
		
		CIdolInfoPhotoPagePanel.lblAlbumName2.text = CommonData.Instance.uiContentTable.FindString(1018);
		CIdolInfoPhotoPagePanel.lblAlbumTip2.text = CommonData.Instance.uiContentTable.FindString(1049);
		
		CIdolInfoPhotoPagePanel.lblAlbumName3.text = CommonData.Instance.uiContentTable.FindString(1019);
		CIdolInfoPhotoPagePanel.lblAlbumTip3.text = CommonData.Instance.uiContentTable.FindString(1049);
		
		CIdolInfoPhotoPagePanel.lblAlbumName4.text = CommonData.Instance.uiContentTable.FindString(1020);
		CIdolInfoPhotoPagePanel.lblAlbumTip4.text = CommonData.Instance.uiContentTable.FindString(1049);

		CIdolInfoPhotoPagePanel.lblAlbumName5.text = CommonData.Instance.uiContentTable.FindString(1112);
		CIdolInfoPhotoPagePanel.lblAlbumTip5.text = CommonData.Instance.uiContentTable.FindString(1049);

		CIdolInfoPhotoPagePanel.lblAlbumName6.text = CommonData.Instance.uiContentTable.FindString(1113);
		CIdolInfoPhotoPagePanel.lblAlbumTip6.text = CommonData.Instance.uiContentTable.FindString(1049);
		
		// The viewport renders through the camera on the first child of the object named "UI Root
		// (2D)", looked up by name on each build.
		CIdolInfoPhotoPagePanel.ViewPort.sourceCamera = GameObject.Find("UI Root (2D)").transform.GetChild(0).camera;
		
		// The "Picture" suffix matches the group name that SetAlbumPhotoTexture passes to
		// LoadTexture.
		manager.CheckBundleDownloadStatus(Name + "Picture");

		SetIdolInfoPhotoTexture(CIdolInfoPhotoPagePanel);

		SetAnimation(idolInfoPhoto, IdolInfoPhotoPageAni[0], IdolInfoPhotoPageAni[1]);

		PlayEnterAnimation(idolInfoPhoto);
		
		// Clears the per-idol flag read by ShowIdolInfoContent. The per-photo icons are cleared
		// separately by CleanNewPhotoList when leaving.
		GameApp.Instance.SelfData.RemvoeNewPhotoIdolID(_IdolID);
	}

	public void ShowIdolInfoVideo(GameObject parent)
	{
		Debug.Log("ShowIdolInfoVideo");
		GameObject prefab = Resources.Load("UI/Prefabs/talkPrefabs/IdolInfoVideoPagePanel") as GameObject;
		idolInfoVideo = NGUITools.AddChild(parent, prefab);
		// This view sits at z -100, while the other sub-views use -50.
		idolInfoVideo.transform.localPosition = new Vector3(0f , 0f , -100f);

		IdolInfoVideoPagePanel CIdolInfoVideoPagePanel = idolInfoVideo.GetComponent<IdolInfoVideoPagePanel>();
		CIdolInfoVideoPagePanel.GotoViewVideo = GotoViewVideo;
		CIdolInfoVideoPagePanel.idolVideoBackBtn = VideoBackBtn;

		GetComponent<PopPageEventHandler>().m_OnPopPageEvent = VideoBackBtn;
		manager.SetBackFunction(gameObject,"VideoBackBtn");
		_pageIndex = PageIndex.Video;

		CIdolInfoVideoPagePanel.lblTitle.text = CommonData.Instance.uiContentTable.FindString(1014);
		CIdolInfoVideoPagePanel.lblBackBtn.text = CommonData.Instance.uiContentTable.FindString(1002);
		
		CIdolInfoVideoPagePanel.lblVideoName1.text = CommonData.Instance.uiContentTable.FindString(1021);
		CIdolInfoVideoPagePanel.lblVideoTip1.text = CommonData.Instance.uiContentTable.FindString(1015);
		
		CIdolInfoVideoPagePanel.lblVideoName2.text = CommonData.Instance.uiContentTable.FindString(1022);
		// Tips 2 and 3 name level 4 and tip 4 names level 5, matching the GetHeartMaxLvInHistory
		// thresholds in SetVideoTexture.
		CIdolInfoVideoPagePanel.lblVideoTip2.text = CommonData.Instance.uiContentTable.FindString(1026).Replace("%LEVEL" , "4");
		
		CIdolInfoVideoPagePanel.lblVideoName3.text = CommonData.Instance.uiContentTable.FindString(1023);
		CIdolInfoVideoPagePanel.lblVideoTip3.text = CommonData.Instance.uiContentTable.FindString(1026).Replace("%LEVEL" , "4");
		
		CIdolInfoVideoPagePanel.lblVideoName4.text = CommonData.Instance.uiContentTable.FindString(1024);
		CIdolInfoVideoPagePanel.lblVideoTip4.text = CommonData.Instance.uiContentTable.FindString(1026).Replace("%LEVEL" , "5");
		
		SetVideoTexture(CIdolInfoVideoPagePanel);

		SetAnimation(idolInfoVideo, IdolInfoVideoPageAni[0], IdolInfoVideoPageAni[1]);

		PlayEnterAnimation(idolInfoVideo);
	}

	/// <summary>
	/// GetType uses the codes that SetAlbumPhotoTexture writes as item-name prefixes: 0 is
	/// viewable, 1 is locked by heart, 2 is for sale and 8 is not yet open. Code 9 shares the
	/// code-8 message. index is the 0-based album, the same numbering GetPhotoList and
	/// RefreshUnlockTip use.
	/// </summary>
	public void GotoViewPhoto(int ClickedNumber , int GetType , int index , string PhotoID , GameObject btn)
	{
		if(GetType == 0)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			Debug.Log("show GotoViewPhoto " + index.ToString());
			closeallview();

			// The sub-views are destroyed and Content is hidden before ViewPhotoPage is pushed.
			// The pushed page receives the viewable photos of the clicked album, as
			// GetCanViewPhotoList computes them.
			viewPhotoPage = manager.PushPage("talkPrefabs/ViewPhotoPage") as ViewPhotoPage;
			Content.SetActive(false);
			viewPhotoPage.InitPhoto( PhotoID , ClickedNumber , index , GetCanViewPhotoList(index, _IdolID) );
		}
		else
		{
			// amount stays -1 and item stays empty for codes 8 and 9. Any other code reads the
			// photo's amount and the gift name from the tables.
			int amount = -1;
			string item = string.Empty;
			string IdolCall = string.Empty;
			string CommonItem = CommonData.Instance.uiContentTable.FindString(233);
			
			if(GetType == 8)
			{
				DateTime time = CommonData.Instance.boysShowTable.Get_OpenTime(PhotoID);
				IdolCall = time.Month.ToString() + "/" + time.Day.ToString();
			}
			else if(GetType == 9)
			{
				//StarCoin
			}
			else
			{
				amount = CommonData.Instance.boysShowTable.Get_Amount(PhotoID);
				item = CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.GetItemNameUIC(PhotoID));			
			}
			
			
			switch(GetType)
			{
			// The amount packs a heart requirement as level*100 + heart, the same scale as Heart
			// in GetCanViewPhotoList. For example, 305 puts "3" into %level and "5" into %value of
			// text 1052.
			case 1:
				string _amount = (amount/100).ToString();
				string value = (amount%100).ToString();
				CDaemon<CUIManager>.Instance.UIMessage(panel.transform , CommonData.Instance.uiContentTable.FindString(1052).Replace("%value",value).Replace("%level",_amount), gameObject, string.Empty);
				break;
			case 2:
				// Stores the pending purchase. BuyPhoto is the dialog callback and is named by
				// string.
				_BuyPhotoID = PhotoID;
				_BuyPhotoIndex = index;
				_BuyPhotoItem = btn;
				CDaemon<CUIManager>.Instance.BuyingMessage(panel.transform , string.Empty , string.Empty , CommonItem , amount , item , gameObject , "BuyPhoto" );
				break;
			case 8:
				CDaemon<CUIManager>.Instance.UIMessage(panel.transform , CommonData.Instance.uiContentTable.FindString(1050) , gameObject , string.Empty );
				break;
			case 9:
				CDaemon<CUIManager>.Instance.UIMessage(panel.transform , CommonData.Instance.uiContentTable.FindString(1050) , gameObject , string.Empty );
				break;
			}
		}
	}
 
	/// <summary>
	/// Only YES proceeds, and gold is checked locally against the photo's amount before anything is
	/// sent. The listener is set before the request so the reply reaches BuyPhotoCallBack, and the
	/// body is a JSON object holding PhotoID and IdolId, with the ID sent as a string.
	/// </summary>
	private void BuyPhoto(ResultPacket packet)
	{
		if(packet.m_id == (int)MsgBoxID.YES)
		{
			if(GameApp.Instance.SelfData.GoldCoin >= CommonData.Instance.boysShowTable.Get_Amount(_BuyPhotoID))
			{
				manager.ShowWaitingBox();
                GameApp.Instance.MsgHandler.Listener.OnPurchaseProduct = BuyPhotoCallBack;
    			Dictionary<string , string> param = new Dictionary<string, string>();
    			param.Add("PhotoID" , _BuyPhotoID);
    			param.Add("IdolId" , _IdolID.ToString());
    			GameApp.Instance.MsgHandler.PurchaseProduct(ProductType.UnlockIdolPic,Json.Serialize(param));
			}
			else
			{
				// Invoke with a 0.1 s delay runs the gold message on a later frame, after the
				// dialog callback has returned.
				Invoke("ShowGoldNotEnough" , 0.1f);
				return;
			}
		}
	}
	
	private void BuyPhotoCallBack(WebMsg Msg)
	{
		manager.CloseWaitingBox();
		PurchaseProductMsg msg = (PurchaseProductMsg)Msg;
		
		// Duplicated counts as success, so a photo the server already lists as bought is unlocked
		// locally as well.
		if(msg.m_Result == PurchaseProductResult.Success || msg.m_Result == PurchaseProductResult.Duplicated)
		{
			BuyPhotoSucceed();
		}
		else
		{
			Invoke("BuyPhotoFaild" , 0.1f);
		}
	}
	
	/// <summary>
	/// Updates the clicked item in place instead of rebuilding the view. The diamond is hidden, the
	/// texture goes to full alpha and the code is renamed so the next click views the photo:
	/// "01_2-3_" + id becomes "01_0-3_" + id. The album tip then gains one.
	/// </summary>
	private void BuyPhotoSucceed()
	{
		GameApp.Instance.SelfData.AddBuyedPhotoIDList(_BuyPhotoID);
		_BuyPhotoItem.transform.FindChild("6Diamond").gameObject.SetActive(false);
		_BuyPhotoItem.transform.FindChild("0Texture").GetComponent<UITexture>().alpha = 1f;
		_BuyPhotoItem.name = _BuyPhotoItem.name.Replace("2-" , "0-");
		RefreshUnlockTip(_BuyPhotoIndex);
	}
	
	private void BuyPhotoFaild()
	{
		CDaemon<CUIManager>.Instance.UIMessage(null ,CommonData.Instance.uiContentTable.FindString(9005), gameObject, string.Empty, true);
	}

    void ShowGoldNotEnough()
    {
        manager.ShowGoldNotEnough();
    }

	public void GotoViewVideo(int index , string fileName)
	{
	}

	/// <summary>
	/// Concatenates the viewable photos of albums 0 to 5 in album order, so duplicates across
	/// albums are kept.
	/// </summary>
	private List<string> GetAllCanViewPhotoList(int IdolID)
	{
		List<string> AllCanViewPhotoList = new List<string>();

		for(int i = 0 ; i < 6 ; i ++)
		{
			foreach(string cell in GetCanViewPhotoList(i , IdolID))
			{
				AllCanViewPhotoList.Add(cell);
			}
		}

		return AllCanViewPhotoList;
	}

	/// <summary>
	/// A photo must pass CanOpen. PayType 1 also needs Heart at or above the amount, PayType 2
	/// needs the ID in BuyedPhotoIDList, and any other type is free. For example, heart level 2
	/// with 40 hearts gives 240, so an amount of 230 passes and 250 does not.
	/// </summary>
	private List<string> GetCanViewPhotoList(int index , int IdolID)
	{
		List<string> AllPhotoList = GetPhotoList(index , IdolID);
		List<string> CanViewPhotoList = new List<string>();
		int Heart = (CheckIdolUnLock(_IdolID).GetHeartLv * 100) + (CheckIdolUnLock(_IdolID).GetHeart);
		
		foreach(string cell in AllPhotoList)
		{		
			if(CommonData.Instance.boysShowTable.CanOpen(cell))
			{
				if(CommonData.Instance.boysShowTable.Get_PayType(cell) == 1)
				{
					if(Heart >= CommonData.Instance.boysShowTable.Get_Amount(cell))
					{
						CanViewPhotoList.Add(cell);
					}
				}
				else if(CommonData.Instance.boysShowTable.Get_PayType(cell) == 2)
				{
					if(GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(cell))
					{
						CanViewPhotoList.Add(cell);
					}
				}
				else
				{
					CanViewPhotoList.Add(cell);
				}
			}
		}
		
		return CanViewPhotoList;
	}

	/// <summary>
	/// Albums are 0-based. An index outside 0 to 5 returns the empty list.
	/// </summary>
	private List<string> GetPhotoList(int index , int IdolID)
	{
		List<string> CallPhotoList = new List<string>();

		switch(index)
		{
		case 0:
			CallPhotoList = CommonData.Instance.boysDataTable.Get_Pic01List(IdolID);
			break;
		case 1:
			CallPhotoList = CommonData.Instance.boysDataTable.Get_Pic02List(IdolID);
			break;
		case 2:
			CallPhotoList = CommonData.Instance.boysDataTable.Get_Pic03List(IdolID);
			break;
		case 3:
			CallPhotoList = CommonData.Instance.boysDataTable.Get_Pic04List(IdolID);
			break;
		case 4:
			CallPhotoList = CommonData.Instance.boysDataTable.Get_Pic05List(IdolID);
			break;
		case 5:
			CallPhotoList = CommonData.Instance.boysDataTable.Get_Pic06List(IdolID);
			break;
		}
		
		return CallPhotoList;
	}

	private void SetIdolInfoContentTexture(Transform tfContent)
	{
		IdolInfoContentPage Instance = idolInfoContent.GetComponent<IdolInfoContentPage>();
 
		ABAssetModel asset = new ABAssetModel();	
		
		List<string> PhotoList = GetAllCanViewPhotoList(_IdolID);
		
		System.Random rd = new System.Random();
		// Inserting each photo at a random position from 0 to Count builds a shuffled copy. For
		// example, with [a, b], b lands before or after a with equal chance.
		List<string> randomList = new List<string>();
		foreach(string cell in PhotoList)
		{
		   randomList.Insert(rd.Next(randomList.Count+1),cell);
		}
		
		PhotoList = randomList;
		
		UITexture[] PhotoTextures = Instance.PhotoTexture;
		
		int nowPic = 0;
		foreach(string cell in PhotoList)
		{
			// Only the first three shuffled photos are shown. Each gets a placeholder, then its
			// "_s" texture, and its shadow is hidden.
			if(nowPic < 3)
			{
				PhotoTextures[nowPic].mainTexture = Resources.Load("Picture/pic00016_ss") as Texture2D;
				AssetModel.Instance.LoadTexture(PhotoTextures[nowPic],cell + "_s" , WebAsync.DType.Png ,Name);
				PhotoTextures[nowPic].transform.parent.FindChild("1Shadow").gameObject.SetActive(false);
			}
			
			nowPic ++;
		}
		
		// Slots left without a photo are hidden and show a question mark. With one viewable photo,
		// slots 1 and 2 are hidden.
		for(int i = nowPic ; i < 3 ; i ++)
		{
			PhotoTextures[i].gameObject.SetActive(false);
			PhotoTextures[i].transform.parent.FindChild("3QuestionMark").gameObject.SetActive(true);
		}
		
		
		// The profile view uses the first two comma-separated Mov entries as thumbnails, so the
		// entry needs at least two.
		string[] mov = CommonData.Instance.boysDataTable.Get_Mov(_IdolID).Split(',');
		
		AssetModel.Instance.LoadTexture(Instance.IdolVideo1,mov[0], WebAsync.DType.Png ,Name);
		AssetModel.Instance.LoadTexture(Instance.IdolVideo2,mov[1], WebAsync.DType.Png ,Name);
	}

	private string GetUnlockTip()
	{
		List<List<string>> CallPhotoList = new List<List<string>>();
		for(int i = 0 ; i < 6 ; i ++)
		{
			CallPhotoList.Add(GetPhotoList(i , _IdolID));
		}

		// Applies the same viewing rules as GetCanViewPhotoList across all six albums. For
		// example, 5 viewable out of 12 gives "5/12", and an idol with no photos gives 0 == 0,
		// which returns "Max".
		int Unlock = 0;
		int Total = 0;
		int Heart = (CheckIdolUnLock(_IdolID).GetHeartLv * 100) + (CheckIdolUnLock(_IdolID).GetHeart);
		
		foreach(List<string> list in CallPhotoList)
		{
			foreach(string cell in list)
			{
				Total ++;
				
				if(CommonData.Instance.boysShowTable.CanOpen(cell))
				{
					if(CommonData.Instance.boysShowTable.Get_PayType(cell) == 1)
					{
						if(Heart >= CommonData.Instance.boysShowTable.Get_Amount(cell))
						{
							Unlock ++;
						}
					}
					else if(CommonData.Instance.boysShowTable.Get_PayType(cell) == 2)
					{
						if(GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(cell))
						{
							Unlock ++;
						}
					}
					else
					{
						Unlock ++;
					}
				}
			}
		}
		
		if(Unlock == Total)
		{
			return "Max";
		}
		
		return Unlock.ToString() + "/" + Total.ToString();
	}

	private void SetIdolInfoPhotoTexture(IdolInfoPhotoPagePanel CIdolInfoPhotoPagePanel)
	{
		// Albums are numbered 1 to 6 here but 0 to 5 in GetPhotoList. The grid is repositioned
		// only after all six are built.
		for(int i = 1 ; i < 7 ; i ++)
		{
			SetAlbumPhotoTexture(i , CIdolInfoPhotoPagePanel);
		}

		CIdolInfoPhotoPagePanel.Grid.Reposition();
	}
 
	private void SetAlbumPhotoTexture(int index , IdolInfoPhotoPagePanel CIdolInfoPhotoPagePanel)
	{
		List<string> PhotoList = new List<string>();
		string ObjName = string.Empty;
		GameObject Photos = null;
		GameObject PhotoBtn = null;
		int UnlockPhotoCount = 0;

		switch(index)
		{
		case 1:
			PhotoList = GetPhotoList(0 , _IdolID);
			ObjName = "1_";
			Photos = CIdolInfoPhotoPagePanel.Photos1;
			PhotoBtn = CIdolInfoPhotoPagePanel.PhotoBtn1;
			break;
		case 2:
			PhotoList = GetPhotoList(1 , _IdolID);
			ObjName = "2_";
			Photos = CIdolInfoPhotoPagePanel.Photos2;
			PhotoBtn = CIdolInfoPhotoPagePanel.PhotoBtn2;
			break;
		case 3:
			PhotoList = GetPhotoList(2 , _IdolID);
			ObjName = "3_";
			Photos = CIdolInfoPhotoPagePanel.Photos3;
			PhotoBtn = CIdolInfoPhotoPagePanel.PhotoBtn3;
			break;
		case 4:
			PhotoList = GetPhotoList(3 , _IdolID);
			ObjName = "4_";
			Photos = CIdolInfoPhotoPagePanel.Photos4;
			PhotoBtn = CIdolInfoPhotoPagePanel.PhotoBtn4;
			break;
		case 5:
			PhotoList = GetPhotoList(4 , _IdolID);
			ObjName = "5_";
			Photos = CIdolInfoPhotoPagePanel.Photos5;
			PhotoBtn = CIdolInfoPhotoPagePanel.PhotoBtn5;
			break;
		case 6:
			PhotoList = GetPhotoList(5 , _IdolID);
			ObjName = "6_";
			Photos = CIdolInfoPhotoPagePanel.Photos6;
			PhotoBtn = CIdolInfoPhotoPagePanel.PhotoBtn6;
			break;
		}
		
		ABAssetModel asset = new ABAssetModel();

		int Heart = (CheckIdolUnLock(_IdolID).GetHeartLv * 100) + (CheckIdolUnLock(_IdolID).GetHeart);
		// The new-photo IDs are stored as a JSON array under a per-account key. A missing or
		// unparsable value yields an empty list.
		List<object> NewPhotoIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIDList", string.Empty)) as List<object>;
		if(NewPhotoIDList == null)
		{
			NewPhotoIDList = new List<object>();
		}

		int nowCount = 0;

		foreach(string cell in PhotoList)
		{
			GameObject prefabItem = Resources.Load("UI/Prefabs/PhotoItem") as GameObject;
			GameObject _Item = NGUITools.AddChild(Photos, prefabItem);
			// The final name is built in three steps: album prefix, then the code prefix, then a
			// two-digit position. For example, the fourth photo of album 2 locked by heart ends as
			// "03_1-2_" + id.
			_Item.name = ObjName + cell;
			
			_Item.GetComponent<UIButtonMessage>().target = CIdolInfoPhotoPagePanel.gameObject;
			_Item.GetComponent<UIDragCamera>().draggableCamera = CIdolInfoPhotoPagePanel.DraggableCamera;
			// A photo that fails CanOpen gets code 8, shows the coming-soon marker and hides its
			// texture.
			if(CommonData.Instance.boysShowTable.CanOpen(cell))
			{
				_Item.transform.FindChild("0Texture").GetComponent<UITexture>().mainTexture = Resources.Load("Picture/pic00016_ss") as Texture2D;

				AssetModel.Instance.LoadTexture(_Item.transform.FindChild("0Texture").GetComponent<UITexture>(),cell + "_s" , WebAsync.DType.Png ,Name + "Picture");
				
				if(CommonData.Instance.boysShowTable.Get_PayType(cell) == 1)
				{
					// A heart-locked photo gets code 1, a heart icon and 0.2 alpha. An unlocked
					// one gets code 0, is counted, and shows its new icon when listed as new.
					if(Heart < CommonData.Instance.boysShowTable.Get_Amount(cell))
					{
						_Item.transform.FindChild("5Heart").gameObject.SetActive(true);
						_Item.transform.FindChild("0Texture").GetComponent<UITexture>().alpha = 0.2f;
						_Item.name = "1-" + _Item.name;
					}
					else
					{
						_Item.name = "0-" + _Item.name;
						UnlockPhotoCount ++;
						
						if(NewPhotoIDList.Contains(cell))
						{
							_Item.transform.FindChild("7NewIcon").gameObject.SetActive(true);
							NewPhotoForRemoveList.Add(cell);
						}
					}
				}
				else if(CommonData.Instance.boysShowTable.Get_PayType(cell) == 2)
				{
					// An unbought photo gets code 2, a diamond icon and 0.2 alpha. The empty-list
					// branch and the not-contained branch produce the same result.
					if(GameApp.Instance.SelfData.BuyedPhotoIDList.Count == 0)
					{
						_Item.transform.FindChild("6Diamond").gameObject.SetActive(true);
						_Item.transform.FindChild("0Texture").GetComponent<UITexture>().alpha = 0.2f;
						_Item.name = "2-" + _Item.name;
					}
					else if(!GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(cell))
					{
						_Item.transform.FindChild("6Diamond").gameObject.SetActive(true);
						_Item.transform.FindChild("0Texture").GetComponent<UITexture>().alpha = 0.2f;
						_Item.name = "2-" + _Item.name;
					}
					else
					{
						_Item.name = "0-" + _Item.name;
						UnlockPhotoCount ++;
						
						if(NewPhotoIDList.Contains(cell))
						{
							_Item.transform.FindChild("7NewIcon").gameObject.SetActive(true);
							NewPhotoForRemoveList.Add(cell);
						}
					}
				}
				else
				{
					// Any other pay type is free: it gets code 0 and is counted, without a
					// new-icon check.
					_Item.name = "0-" + _Item.name;
					UnlockPhotoCount ++;
				}
			}
			else
			{
				_Item.transform.FindChild("4ComingSoon").gameObject.SetActive(true);
				_Item.transform.FindChild("0Texture").gameObject.SetActive(false);
				_Item.name = "8-" + _Item.name;
			}
			
			_Item.name = nowCount.ToString().PadLeft(2,'0') + "_" + _Item.name;
			nowCount ++;
		}
		
		// An album without photos loses its button. Non-empty albums are numbered in order, and
		// once the counter passes 4, meaning five or more albums, the drag camera's scale.y is set
		// to 1.
		if(nowCount != 0)
		{
			PhotoBtn.name = _AlbumListNameIndex.ToString() + "AlbumList";
			_AlbumListNameIndex ++;
			if(_AlbumListNameIndex > 4)
			{
				CIdolInfoPhotoPagePanel.DraggableCamera.scale.y = 1f;
			}
		}
		else
		{
			GameObject.DestroyImmediate(PhotoBtn);
		}


		string UnlockTip = string.Empty;
		// When every photo is unlocked, including an empty album where 0 == 0, the tip is text
		// 1111. Otherwise it is text 1049 followed by "unlocked/total".
		if(UnlockPhotoCount == nowCount)
		{
			UnlockTip = CommonData.Instance.uiContentTable.FindString(1111);
		}
		else
		{
			UnlockTip = CommonData.Instance.uiContentTable.FindString(1049) + UnlockPhotoCount.ToString() + "/" + nowCount.ToString();
		}
		
		switch(index)
		{
		case 1:
			CIdolInfoPhotoPagePanel.lblAlbumTip1.text = UnlockTip;
			break;
		case 2:
			CIdolInfoPhotoPagePanel.lblAlbumTip2.text = UnlockTip;
			break;
		case 3:
			CIdolInfoPhotoPagePanel.lblAlbumTip3.text = UnlockTip;
			break;
		case 4:
			CIdolInfoPhotoPagePanel.lblAlbumTip4.text = UnlockTip;
			break;
		case 5:
			CIdolInfoPhotoPagePanel.lblAlbumTip5.text = UnlockTip;
			break;
		case 6:
			CIdolInfoPhotoPagePanel.lblAlbumTip6.text = UnlockTip;
			break;
		}
	}
	
	/// <summary>
	/// Edits the tip text instead of recounting. The count is the single character before "/", and
	/// the two characters from "/" are kept. For example, a tip ending in "3/8" is cut to "3/8",
	/// the count becomes 4, and the label becomes text 1049 + "4/8".
	/// </summary>
	private void RefreshUnlockTip(int index)
	{
		IdolInfoPhotoPagePanel CIdolInfoPhotoPagePanel = idolInfoPhoto.GetComponent<IdolInfoPhotoPagePanel>();

		string UnlockTip = string.Empty;
		int UnlockCount = 0;

		switch(index)
		{
		case 0:
			UnlockTip = CIdolInfoPhotoPagePanel.lblAlbumTip1.text;
			UnlockTip = UnlockTip.Substring(UnlockTip.IndexOf("/") - 1);
			UnlockCount = Convert.ToInt32(UnlockTip.Substring(0 , 1));
			UnlockCount ++;
			CIdolInfoPhotoPagePanel.lblAlbumTip1.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockCount.ToString() + UnlockTip.Substring(1 , 2);
			break;
		case 1:
			UnlockTip = CIdolInfoPhotoPagePanel.lblAlbumTip2.text;
			UnlockTip = UnlockTip.Substring(UnlockTip.IndexOf("/") - 1);
			UnlockCount = Convert.ToInt32(UnlockTip.Substring(0 , 1));
			UnlockCount ++;
			CIdolInfoPhotoPagePanel.lblAlbumTip2.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockCount.ToString() + UnlockTip.Substring(1 , 2);
			break;
		case 2:
			UnlockTip = CIdolInfoPhotoPagePanel.lblAlbumTip3.text;
			UnlockTip = UnlockTip.Substring(UnlockTip.IndexOf("/") - 1);
			UnlockCount = Convert.ToInt32(UnlockTip.Substring(0 , 1));
			UnlockCount ++;
			CIdolInfoPhotoPagePanel.lblAlbumTip3.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockCount.ToString() + UnlockTip.Substring(1 , 2);
			break;
		case 3:
			UnlockTip = CIdolInfoPhotoPagePanel.lblAlbumTip4.text;
			UnlockTip = UnlockTip.Substring(UnlockTip.IndexOf("/") - 1);
			UnlockCount = Convert.ToInt32(UnlockTip.Substring(0 , 1));
			UnlockCount ++;
			CIdolInfoPhotoPagePanel.lblAlbumTip4.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockCount.ToString() + UnlockTip.Substring(1 , 2);
			break;
		case 4:
			UnlockTip = CIdolInfoPhotoPagePanel.lblAlbumTip5.text;
			UnlockTip = UnlockTip.Substring(UnlockTip.IndexOf("/") - 1);
			UnlockCount = Convert.ToInt32(UnlockTip.Substring(0 , 1));
			UnlockCount ++;
			CIdolInfoPhotoPagePanel.lblAlbumTip5.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockCount.ToString() + UnlockTip.Substring(1 , 2);
			break;
		case 5:
			UnlockTip = CIdolInfoPhotoPagePanel.lblAlbumTip6.text;
			UnlockTip = UnlockTip.Substring(UnlockTip.IndexOf("/") - 1);
			UnlockCount = Convert.ToInt32(UnlockTip.Substring(0 , 1));
			UnlockCount ++;
			CIdolInfoPhotoPagePanel.lblAlbumTip6.text = CommonData.Instance.uiContentTable.FindString(1049) + UnlockCount.ToString() + UnlockTip.Substring(1 , 2);
			break;
		}
	}

	/// <summary>
	/// Spawns the panel's unlock effect at a fixed local position and plays the unlock sound.
	/// PlayUnlockSFX2 and PlayUnlockSFX3 use other y offsets.
	/// </summary>
	private void PlayUnlockSFX1()
	{
		GameObject sfx01 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx01.transform.localPosition = new Vector3(0f,575f,0f);
		GameAudioManager.PlaySound("Sound/SE/Unlock");
	}
 
	private void PlayUnlockSFX2()
	{
		GameObject sfx01 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx01.transform.localPosition = new Vector3(0f,0f,0f);
		GameObject sfx02 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx02.transform.localPosition = new Vector3(0f,-575f,0f);
		GameAudioManager.PlaySound("Sound/SE/Unlock");
	}

	private void PlayUnlockSFX3()
	{
		GameObject sfx01 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx01.transform.localPosition = new Vector3(0f,-1150f,0f);
		GameAudioManager.PlaySound("Sound/SE/Unlock");
	}
	
	private void SetVideoTexture(IdolInfoVideoPagePanel CIdolInfoVideoPagePanel)
	{
		manager.CheckBundleDownloadStatus(Name + "Video");

		// This reads the Mov entry of _IdolID, so the video page shows the set of the idol that is
		// open.
		string[] mov = CommonData.Instance.boysDataTable.Get_Mov(_IdolID).Split(',');
		
		ABAssetModel asset = new ABAssetModel();
 
		// The Mov entry needs at least five comma-separated values. Entries 1 to 4 become the
		// names of the four play buttons and the sources of their thumbnails.
		GameObject PlayBtn1 = CIdolInfoVideoPagePanel.Video1.transform.FindChild("1PlayButton").gameObject;
		GameObject PlayBtn2 = CIdolInfoVideoPagePanel.Video2.transform.FindChild("1PlayButton").gameObject;
		GameObject PlayBtn3 = CIdolInfoVideoPagePanel.Video3.transform.FindChild("1PlayButton").gameObject;
		GameObject PlayBtn4 = CIdolInfoVideoPagePanel.Video4.transform.FindChild("1PlayButton").gameObject;
		
		PlayBtn1.name = mov[1];
		PlayBtn2.name = mov[2];
		PlayBtn3.name = mov[3];
		PlayBtn4.name = mov[4];
		
		UITexture VideoTexture1 = CIdolInfoVideoPagePanel.Video1.transform.FindChild("2VideoTexture").GetComponent<UITexture>();
		UITexture VideoTexture2 = CIdolInfoVideoPagePanel.Video2.transform.FindChild("2VideoTexture").GetComponent<UITexture>();
		UITexture VideoTexture3 = CIdolInfoVideoPagePanel.Video3.transform.FindChild("2VideoTexture").GetComponent<UITexture>();
		UITexture VideoTexture4 = CIdolInfoVideoPagePanel.Video4.transform.FindChild("2VideoTexture").GetComponent<UITexture>();


        AssetModel.Instance.LoadTexture(VideoTexture1, mov[1],WebAsync.DType.Png ,Name + "Video");


		VideoTexture1.enabled = false;
		
		// Videos unlock by the highest heart level ever reached, not the current one. The
		// per-account VideoUnlockLV, which defaults to 1, is raised to 4 or 5 so each unlock
		// effect plays once. A first visit at maximum level 5 schedules both effects 0.3 s later.
		if(CheckIdolUnLock(_IdolID).GetHeartMaxLvInHistory >= 4)
		{
			if(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "VideoUnlockLV", 1) < 4)
			{
				Invoke("PlayVideoUnlock4" , 0.3f);
				PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "VideoUnlockLV" , 4);
			}

            AssetModel.Instance.LoadTexture(VideoTexture2, mov[2],WebAsync.DType.Png ,Name + "Video");
            AssetModel.Instance.LoadTexture(VideoTexture3, mov[3],WebAsync.DType.Png ,Name + "Video");
		}
		else
		{
			VideoTexture2.enabled = false;
			VideoTexture3.enabled = false;
		}
		
		if(CheckIdolUnLock(_IdolID).GetHeartMaxLvInHistory >= 5)
		{
			if(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "VideoUnlockLV", 1) < 5)
			{
				Invoke("PlayVideoUnlock5" , 0.3f);
				PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "VideoUnlockLV" , 5);
			}
			AssetModel.Instance.LoadTexture(VideoTexture4, mov[4], Name + "Video");
		}
		else
		{
			VideoTexture4.enabled = false;
		}
	}

	private void PlayVideoUnlock4()
	{
		GameObject sfx01 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx01.transform.localPosition = new Vector3(0f,0f,0f);
		GameObject sfx02 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx02.transform.localPosition = new Vector3(0f,-575f,0f);
		GameAudioManager.PlaySound("Sound/SE/Unlock");
	}

	private void PlayVideoUnlock5()
	{
		GameObject sfx01 = NGUITools.AddChild(panel, panel.GetComponent<IdolInfoPagePanel>().F4_sfx_Unlock);
		sfx01.transform.localPosition = new Vector3(0f,-1150f,0f);
		GameAudioManager.PlaySound("Sound/SE/Unlock");
	}

    List<GameObject> TalkLogList = new List<GameObject>();
	/// <summary>
	/// Needs both panel and idolInfoContent, so it may only run after InitIdolInfo or a Show method
	/// has built the profile view.
	/// </summary>
	private void SetActivityLogAndHeartLevel()
	{
		IdolInfoContentPage Instance = idolInfoContent.GetComponent<IdolInfoContentPage>();
		UIGrid logList = Instance.ActivityLogGrid;
		
		IdolInfoPagePanel CIdolInfoPagePanel = panel.GetComponent<IdolInfoPagePanel>();
		
		// The fill is the heart value divided by that level's amount in favorcTable. For example,
		// 30 of 120 gives 0.25 for the sprite and "25%" for the label, after Convert.ToInt32
		// rounds to the nearest integer.
		CIdolInfoPagePanel.lblHeartPercentage.text = Convert.ToInt32((float)CheckIdolUnLock(_IdolID).GetHeart / (float)CommonData.Instance.favorcTable.Get_Amount(CheckIdolUnLock(_IdolID).GetHeartLv) * 100).ToString()+"%";  
		// The rank text ID is 1400 plus the heart level.
		CIdolInfoPagePanel.lblHeartRank.text = CommonData.Instance.uiContentTable.FindString(CheckIdolUnLock(_IdolID).GetHeartLv + 1400);
		CIdolInfoPagePanel.sprHeartFill.fillAmount = (float)CheckIdolUnLock(_IdolID).GetHeart / (float)CommonData.Instance.favorcTable.Get_Amount(CheckIdolUnLock(_IdolID).GetHeartLv);
		
		GameObject prefab = Resources.Load("UI/Prefabs/ActivityLog") as GameObject;

		int nowIndex = 0;
		// Only talk events of type 2 that the player has read become log rows. Rows are named
		// counting down from "99".
		foreach(TalkEvent cell in CheckIdolUnLock(_IdolID).GetTalkEventList)
		{
			if(cell.GetEventType == 2)
			{
				if(cell.GetPlayerRead)
				{
					GameObject TalkLog = NGUITools.AddChild(logList.gameObject, prefab);
					TalkLog.name = (99 - nowIndex).ToString();

					UILabel lblDay = TalkLog.transform.FindChild("0Day").GetComponent<UILabel>();
					UILabel lblMonth = TalkLog.transform.FindChild("1Month").GetComponent<UILabel>();
					UILabel lblActivity = TalkLog.transform.FindChild("2Activity").GetComponent<UILabel>();

					lblDay.text = cell.GetCreatTime.Day.ToString().PadLeft(2 ,'0');
					lblMonth.text =cell.GetCreatTime.Month.ToString() + "月";

					string Massage = "none massage";
					// The nth row's message is the nth Record entry of the idol, read as a text
					// ID. A missing entry or a 0 keeps the fixed placeholder text.
					if(nowIndex < CommonData.Instance.boysDataTable.Get_Record(_IdolID).Length)
					{
						int record = Convert.ToInt32(CommonData.Instance.boysDataTable.Get_Record(_IdolID)[nowIndex]);

						if(record != 0)
						{
							Massage = CommonData.Instance.uiContentTable.FindString(record);
						}
					}

					lblActivity.text = Massage;
					
					nowIndex ++;
				}
			}
		}

		// With no qualifying events, a single NoLog row named "0" is added instead.
		if(nowIndex == 0)
		{
			prefab = Resources.Load("UI/Prefabs/NoLog") as GameObject;
			GameObject TalkLog = NGUITools.AddChild(logList.gameObject, prefab);
			TalkLog.name = nowIndex.ToString();
		}

		logList.Reposition();
	}

	public void OnEnterSelect()
	{
		if(IdolId != 0)
		{
			// The listener is assigned before the request so the reply reaches OnUnlockIdol.
			GameApp.Instance.MsgHandler.Listener.OnUnlockIdol = OnUnlockIdol;
			GameApp.Instance.MsgHandler.UnlockIdol( IdolId );
		}
	}

	private void OnUnlockIdol(WebMsg msg)
	{		
		UnlockIdol Msg = (UnlockIdol)msg;
		
		// Only success plays the leave animation, and EnterSelectLeaveAniDone finishes the unlock.
		// Other results leave the page as it is.
		if(msg.ErrorCode == ResultCode.Success)
		{
				PlayLeaveAnimation("EnterSelectLeaveAniDone");
		}
	}

	private void OnHeartClick()
	{
		string title = CommonData.Instance.uiContentTable.FindString(1106);
		string name = CommonData.Instance.boysDataTable.Get_Name(_IdolID);
		IdolTalkData data = null;
		for(int i = 0 ; i < GameApp.Instance.SelfData.GetIdolTalk.Count ; i ++)
		{
			if(GameApp.Instance.SelfData.GetIdolTalk[i].GetId == _IdolID)
			{
				data = GameApp.Instance.SelfData.GetIdolTalk[i];
				break;
			}
		}

		// An idol with no talk data shows level 0, heart 0 and the level-1 amount as its maximum.
		int nowHeartLv = 0;
		int nowHeart = 0;
		int nowHeartMax = CommonData.Instance.favorcTable.Get_Amount(1);
		if(data != null)
		{
			nowHeartLv = data.GetHeartLv;
			nowHeart = data.GetHeart;
			nowHeartMax = CommonData.Instance.favorcTable.Get_Amount(data.GetHeartLv);
		}

		CDaemon<CUIManager>.Instance.UIHeartDialog(null , name , nowHeartLv , nowHeart , nowHeartMax , gameObject , "HeartClickCallBack");
	}

	/// <summary>
	/// YES only opens a talk for an unlocked idol. Any other idol gets the not-unlocked message 0.1
	/// s later.
	/// </summary>
	private void HeartClickCallBack(ResultPacket packet)
	{
		if(packet.m_id != (int)MsgBoxID.YES)
		{
			return;
		}

		if(GameApp.Instance.SelfData.UnlockIdolList.Contains(_IdolID))
		{
			// While the per-account NewPlayerSteps is 18 or less, or unset (read as 0), the player
			// is only taken to the talk list or talk page. Past that, the talk window of this idol
			// is opened as well.
			if(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "NewPlayerSteps") <= 18)
			{
				if(_FromePage == "TalkWindowPage")
				{
					(manager as UIPageManager).PopPagesTo("TalkListPage");
				}
				else
				{
					manager.mainPage.ShowTalkPage();
				}
			}
			else
			{
				if(_FromePage == "TalkWindowPage")
				{
					(manager as UIPageManager).PopPagesTo("TalkListPage");
					
					TalkListPage TalkListPage2 = manager.Peek() as TalkListPage;	
					TalkListPage2.GotoTalkwindows(_IdolID , "IdolInfoPage");
				}
				else
				{
					(manager as UIPageManager).PopPagesTo("MainPage");
					// From other pages the stack is popped to MainPage and a TalkPage is pushed.
					// Both it and its list get the main-menu toggle before the talk window opens.
					TalkPage TalkPageInstance = manager.PushPage("talkPrefabs/TalkPage") as TalkPage;
					TalkPageInstance.SetMainBtn = manager.mainPage.SetMainMenuEnble;
					TalkPageInstance.talkListPage.SetMainBtn =  manager.mainPage.SetMainMenuEnble;
					TalkPageInstance.talkListPage.GotoTalkwindows(_IdolID , "IdolInfoPage");
				}
			}
			manager.mainPage.ResetMenuIcon(2);
		}
		else
		{
			Invoke("NotUnlockIdol" , 0.1f);
		}
	}

	private void NotUnlockIdol()
	{
		CDaemon<CUIManager>.Instance.UIMessage(null ,CommonData.Instance.uiContentTable.FindString(1108), gameObject, string.Empty);
	}

	/// <summary>
	/// Finishes adding a new idol. It spends one IdolFragment card, creates the idol's talk data,
	/// clears Main.AddNewIdol so SetupUI stops offering the dialog, and returns to the talk list.
	/// </summary>
	void EnterSelectLeaveAniDone()
	{
			GameApp.Instance.SelfData.AddCard(Convert.ToInt32(RewardType.IdolFragment).ToString(), -1);
			AddNewIdolToTalkList(IdolId);
			Main.AddNewIdol = false;
		
			SetMainBtn(true);
			(manager as UIPageManager).PopPagesTo("TalkListPage");
	}
	
	public void NoMoreIdol()
	{
		PlayLeaveAnimation("NoMoreIdolLeaveAniDone");
	}

	void NoMoreIdolLeaveAniDone()
	{//點選不聯絡
		// Clears the flag without spending a card or adding the idol.
		Main.AddNewIdol = false;
		SetMainBtn(true);
		(manager as UIPageManager).PopPagesTo("TalkListPage");
	}

	private void messagerecall(ResultPacket packet)
	{
		// YES sends the unlock request through OnEnterSelect. Any other answer leaves through
		// ContentBackBtn.
		if (packet.m_id == (int)MsgBoxID.YES)
		{	
			OnEnterSelect();
		}else{
			ContentBackBtn();
		}
	}

	public void PhotoBackBtn()
	{
		// CleanNewPhotoList runs right away, before the leave animation finishes.
		PlayLeaveAnimation(idolInfoPhoto , "PhotoBackLeaveAniDone");
		CleanNewPhotoList();
	}
 
	void PhotoBackLeaveAniDone()
	{
		// Every return to the profile rebuilds it from scratch and redraws the log and the heart
		// gauge.
		closeallview();
		ShowIdolInfoContent(Content);
		SetActivityLogAndHeartLevel();
	}

	/// <summary>
	/// Json.Deserialize yields objects, so each stored entry is compared through ToString. Removals
	/// are collected first because a list cannot change while it is enumerated. When nothing is
	/// stored, nothing is written back.
	/// </summary>
	private void CleanNewPhotoList()
	{
		List<object> NewPhotoIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIDList", string.Empty)) as List<object>;
		List<object> RemoveList = new List<object>();
		if(NewPhotoIDList != null)
		{
			foreach(object cell in NewPhotoIDList)
			{
				if(NewPhotoForRemoveList.Contains(cell.ToString()))
				{
					RemoveList.Add(cell);
				}
			}
	
			foreach(object cell in RemoveList)
			{
				NewPhotoIDList.Remove(cell);
			}
			
			PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIDList" , Json.Serialize (NewPhotoIDList));
		}
	}

	/// <summary>
	/// Clears every new voice and audio flag of the idol, then persists through _setIdolCallData.
	/// An idol without call data is skipped.
	/// </summary>
	private void CleanNewVoiceList()
	{
		if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) == null)
		{
			return;
		}
		
		GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).ReMoveAllIsNewVoice();
		GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).ReMoveAllIsNewAudio();
		GameApp.Instance.SelfData._setIdolCallData();

	}
 
	public void VideoBackBtn()
	{
		PlayLeaveAnimation(idolInfoVideo , "VideoBackLeaveAniDone");
	}
 
	void VideoBackLeaveAniDone()
	{
		closeallview();
		ShowIdolInfoContent(Content);
		SetActivityLogAndHeartLevel();
	}
 
	/// <summary>
	/// Animates the profile view out and the page leave together. ContentBackLeaveAniDone then
	/// routes the exit.
	/// </summary>
	public void ContentBackBtn()
	{
		PlayLeaveAnimation(idolInfoContent);
		PlayLeaveAnimation("ContentBackLeaveAniDone");
	}

	bool IsPushPage = true;
	/// <summary>
	/// After the armed skip, checking an idol already in the favourites does nothing. When
	/// AddFocusIdol fails, a dialog is shown and the box is cleared again. On success, Android
	/// shows text 203, and the love effect and sound play. Unchecking removes the idol if present
	/// and, on Android, shows text 206.
	/// </summary>
	private void OnFavoriteBtnCheck(bool Checked)
	{
		if(IsPushPage == true)
		{
			IsPushPage = false;
			return;
		}
		
		if(Checked)
		{
			if(GameApp.Instance.SelfData.ContainsFocusIdol(_IdolID))
			{
				return;
			}
			
			if(!GameApp.Instance.SelfData.AddFocusIdol(_IdolID))
			{
				CDaemon<CUIManager>.Instance.UIDialog(panel.transform , "我的最爱已达上限(目前只开放五位选手)", gameObject, string.Empty);
				idolInfoContent.GetComponent<IdolInfoContentPage>().FavoriteCheckBox.isChecked = false;
			}
			else
			{
				if(Application.platform == RuntimePlatform.Android)
				{
                    //ToastString//已成為我的最愛
                    string ToastString = CommonData.Instance.uiContentTable.FindString(203);
	    			AndroidCommonMethod.ShowDialog(gameObject.name , ToastString);
				}
				
				GameObject.Instantiate(F4_sfx_love_big, new Vector3(0f,0f,-5f), new Quaternion(0f,0f,0f,1f));
			    GameAudioManager.PlaySound("Sound/SE/Like");
			}
		}
		else
		{
			if(GameApp.Instance.SelfData.ContainsFocusIdol(_IdolID))
			{
				GameApp.Instance.SelfData.DeleteForcusIdol(_IdolID);
			}
			
			if(Application.platform == RuntimePlatform.Android)
			{
                //ToastString//已退出最愛
                string ToastString = CommonData.Instance.uiContentTable.FindString(206);
    			AndroidCommonMethod.ShowDialog(gameObject.name , ToastString);
			}
		}
	}

	private void OnIdolCallBtnClick()
	{
		PlayLeaveAnimation(idolInfoContent , "ClickCallLeaveAniDone");
	}

	private void ClickCallLeaveAniDone()
	{
		closeallview();
		ShowIdolInfoCall(Content);
	}
	
	void ShowIdolInfoCall(GameObject parent)
	{
		// Sets the back handler and _pageIndex but no pop-page event, unlike the other sub-views.
		manager.CheckBundleDownloadStatus(Name);

		GameObject prefab = Resources.Load("UI/Prefabs/IdolInfoCallPagePanel") as GameObject;
		idolInfoCall = NGUITools.AddChild(parent, prefab);
		idolInfoCall.transform.localPosition = new Vector3(0f,0f,-50f);

		IdolInfoCallPagePanel CIdolInfoCallPagePanel = idolInfoCall.GetComponent<IdolInfoCallPagePanel>();
		CIdolInfoCallPagePanel.OnBackBtnClick = OnCallBackBtnClick;
		CIdolInfoCallPagePanel.OnCallItemClick = OnCallItemClick;
		CIdolInfoCallPagePanel.OnBuyButtonClick = OnBuyButtonClick;

		manager.SetBackFunction(gameObject,"OnCallBackBtnClick");
		_pageIndex = PageIndex.Voice;

		// The counters start at 1 to serve as the next two-digit serial within each list. For
		// example, voices of types normal, special and normal are numbered 01, 01 and 02.
		int CountOfNormal = 1;
		int CountOfSpecial = 1;
		int CountOfVoice = 0;
		int CountOfAudio = 0;
		int UnlockCountOfNormal = 0;
		int UnlockCountOfSpecial = 0;
		int Index = 0 ;

		// Only unlocked voices are listed, and an idol without call data lists none. Type 1 goes
		// to the normal grid and type 2 to the special grid, and listing one hides that grid's
		// empty-list text.
		foreach(string cell in CommonData.Instance.CallTable.Get_VoiceList(_IdolID))
		{
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) == null)
			{
				continue;
			}
			
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).IsUnlockVoice(cell) == false)
			{
				continue;
			}
			
			GameObject ListGrid = null;
			
			switch(CommonData.Instance.CallTimeTable.Get_Type(cell))
			{
			case 1:
				ListGrid = CIdolInfoCallPagePanel.NormalListGrid.gameObject;
				Index = CountOfNormal;
				CountOfNormal ++;
				CIdolInfoCallPagePanel.NormalNoItemText.SetActive(false);
				break;
			case 2:
				ListGrid = CIdolInfoCallPagePanel.SpecialListGrid.gameObject;
				Index = CountOfSpecial;
				CountOfSpecial ++;
				CIdolInfoCallPagePanel.SpeciallNoItemText.SetActive(false);
				break;
			}
			
			GameObject prefabItem = Resources.Load("UI/Prefabs/IdolInfoCallItem") as GameObject;
			GameObject _Item = NGUITools.AddChild(ListGrid, prefabItem);
			_Item.name = cell;
			_Item.transform.FindChild("2SerialNumber").GetComponent<UILabel>().text = Index.ToString().PadLeft(2,'0');
			_Item.GetComponent<UIButtonMessage>().target = idolInfoCall;
			
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) != null && GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).IsUnlockVoice(cell))
			{
				_Item.transform.FindChild("1Shadow").gameObject.SetActive(false);
				_Item.transform.FindChild("3LockIcon").gameObject.SetActive(false);
				
				switch(CommonData.Instance.CallTimeTable.Get_Type(cell))
				{
				case 1:
					UnlockCountOfNormal ++;
					break;
				case 2:
					UnlockCountOfSpecial ++;
					break;
				}
			}
			
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) != null && GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).IsNewVoice(cell))
			{
				_Item.transform.FindChild("5NewIcon").gameObject.SetActive(true);
			}
		}
		
		// Subtracting 1 turns each next-serial counter into a total.
		CountOfNormal --;
		CountOfSpecial --;
		
		// The tips show text 6671 followed by the unlocked count only.
		CIdolInfoCallPagePanel.UnlockTip1.text = CommonData.Instance.uiContentTable.FindString(6671) + UnlockCountOfNormal.ToString();
		CIdolInfoCallPagePanel.UnlockTip2.text = CommonData.Instance.uiContentTable.FindString(6671) + UnlockCountOfSpecial.ToString();

		int CountOfAudioo = 1;
		int UnlockCountOfAudio = 0;
		// Audio items follow the same rules as voices but share one grid and one serial counter.
		foreach(string cell in CommonData.Instance.CallTable.Get_AudioList(_IdolID))
		{
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) == null)
			{
				continue;
			}
			
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).IsUnlockAudio(cell) == false)
			{
				continue;
			}
			
			GameObject prefabItem = Resources.Load("UI/Prefabs/IdolInfoCallItem") as GameObject;
			GameObject _Item = NGUITools.AddChild(CIdolInfoCallPagePanel.AudioListGrid.gameObject, prefabItem);
			_Item.name = cell;
			_Item.transform.FindChild("2SerialNumber").GetComponent<UILabel>().text = CountOfAudioo.ToString().PadLeft(2,'0');
			_Item.GetComponent<UIButtonMessage>().target = idolInfoCall;
			
			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) != null && GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).IsUnlockAudio(cell))
			{
				_Item.transform.FindChild("1Shadow").gameObject.SetActive(false);
				_Item.transform.FindChild("3LockIcon").gameObject.SetActive(false);
				UnlockCountOfAudio ++;
			}

			if(GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID) != null && GameApp.Instance.SelfData.GetIdolCallDataByID(_IdolID).IsNewAudio(cell))
			{
				_Item.transform.FindChild("5NewIcon").gameObject.SetActive(true);
			}
			
			CountOfAudioo ++;
		}
		
		CountOfAudio = CountOfAudioo - 1;
		
		CIdolInfoCallPagePanel.UnlockTip3.text = CommonData.Instance.uiContentTable.FindString(6671) + UnlockCountOfAudio.ToString();
	}

	private void OnCallItemClick(GameObject btn)
	{
		// The item name is the voice ID set in ShowIdolInfoCall. The title and hint come from
		// CallTimeTable, with <Idol> replaced by the idol's name.
		string VoiceID = btn.name;
		string IdolName = CommonData.Instance.boysDataTable.Get_Name(_IdolID);
		
		// A locked item adds text 6677 when its name contains "-1" and text 6672 otherwise. An
		// unlocked item shows only the title and hint.
		if(btn.transform.FindChild("3LockIcon").gameObject.activeSelf)
		{
			if(btn.name.Contains("-1"))
			{
				CDaemon<CUIManager>.Instance.UIMessage(null , CommonData.Instance.CallTimeTable.Get_Title(VoiceID)
   				, CommonData.Instance.CallTimeTable.Get_Hint(VoiceID).Replace("<Idol>", IdolName) + "\n" + CommonData.Instance.uiContentTable.FindString(6677) , gameObject, string.Empty);
			}
			else
			{
				CDaemon<CUIManager>.Instance.UIMessage(null , CommonData.Instance.CallTimeTable.Get_Title(VoiceID)
				   , CommonData.Instance.CallTimeTable.Get_Hint(VoiceID).Replace("<Idol>", IdolName) + "\n" + CommonData.Instance.uiContentTable.FindString(6672) , gameObject, string.Empty);
			}
		}
		else
		{
			CDaemon<CUIManager>.Instance.UIMessage(null , CommonData.Instance.CallTimeTable.Get_Title(VoiceID)
   				, CommonData.Instance.CallTimeTable.Get_Hint(VoiceID).Replace("<Idol>", IdolName) , gameObject, string.Empty);
		}
	}
  
	private void OnBuyButtonClick()
	{
		// Content is hidden while InLotteryPage is on top, and Show re-activates it on return.
		Content.SetActive(false);
		
		InLotteryPage BuyPage = manager.PushPage("InLotteryPage") as InLotteryPage;
		BuyPage.InitPage(4);
	}

	/// <summary>
	/// Returns straight to the profile without a leave animation, clearing the new voice and audio
	/// flags first.
	/// </summary>
	void OnCallBackBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		closeallview();
		CleanNewVoiceList();
		ShowIdolInfoContent(Content);
		SetActivityLogAndHeartLevel();
	}

	/// <summary>
	/// MainPage returns through the main page itself, and the idol list pages simply pop. Every
	/// other source pops to TalkListPage, and a TalkWindowPage source reopens that idol's talk
	/// window.
	/// </summary>
	void ContentBackLeaveAniDone()
	{
		if(_FromePage == "MainPage")
		{
			manager.mainPage.ShowNewMainPageFromIdolInfo();
		}
		else if(_FromePage == "IdolPage" || _FromePage == "NewShowSelectedIdolPage" || _FromePage == "MyFavoriteIdolPage")
		{
			manager.PopPage();
		}
		else
		{
  			(manager as UIPageManager).PopPagesTo("TalkListPage");

			if(_FromePage == "TalkWindowPage")
			{
				TalkListPage TalkListPage2 = manager.Peek() as TalkListPage;	
				TalkListPage2.GotoTalkwindows(_IdolID , "IdolInfoPage");
			}
		}
	}
	
	public void SetmainBtn( bool b )
	{
		if(SetMainBtn != null)
		{
			SetMainBtn(b);
		}
	}

	/// <summary>
	/// Sets both IDs, so OnEnterSelect can unlock this idol, and refills the panel without the
	/// activity log.
	/// </summary>
	public void SetIdolId( int idolId )
	{
		IdolId = idolId;
		_IdolID = idolId;
		InitIdolInfo();
	}
	 
	/// <summary>
	/// Builds the idol's talk entry with its opening chat event stamped at server time. The entry
	/// is persisted through the _set calls and sent with SaveChatIdol. Outside Standalone mode with
	/// OfficialActive, the official entry is also added when SelectIdol(-1000) finds nothing and
	/// Officialinit produces one.
	/// </summary>
	private void AddNewIdolToTalkList(int id) 
	{
		IdolTalkData data = new IdolTalkData();
		data.GetId = id; 
		data.GetIcon = CommonData.Instance.boysDataTable.Get_HeadPic(id);
		data.GetName = CommonData.Instance.boysDataTable.Get_Name(id);

        Game.TalkEvent firstEvent = new Game.TalkEvent();
        firstEvent.GetChatId = CommonData.Instance.boysDataTable.Get_BeginTalk(id);
		firstEvent.GetCreatTime =ServerTime.Now.DateTime;
		firstEvent.GetEventType = CommonData.Instance.talkDataTable.Get_Type(firstEvent.GetChatId);
		data.AddTalkEvent( firstEvent );
		GameApp.Instance.SelfData.GetIdolTalk.Add(data);
		GameApp.Instance.SelfData._setIdolData(id);
		GameApp.Instance.SelfData._setIdolTalkListData( id);
		GameApp.Instance.SelfData._setIdolTalkGiftData(id);

		GameApp.Instance.MsgHandler.SaveChatIdol( data );
		
		if(GameApp.Instance.Mode != "Standalone" && GameApp.Instance.SelfData.OfficialActive)
		{
			if(GameApp.Instance.SelfData.SelectIdol(-1000) == null)
			{
				GameApp.Instance.SelfData.Officialinit();
				
				if(GameApp.Instance.SelfData.GetOfficial != null)
				{
					GameApp.Instance.SelfData.GetIdolTalk.Add(GameApp.Instance.SelfData.GetOfficial);
				}
			}
		}
	} 
  
	/// <summary>
	/// Never returns null. For an idol with no talk data, it returns a new IdolTalkData, so heart
	/// and event reads fall back to that object's defaults.
	/// </summary>
	IdolTalkData CheckIdolUnLock(int id)
	{
		if(GameApp.Instance.SelfData.SelectIdol(id) == null)
		{
			IdolTalkData data = new IdolTalkData();
			return data;
		}
		else
		{
			return GameApp.Instance.SelfData.SelectIdol(id);
		}
	}
}
