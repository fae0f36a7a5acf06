/*
 * Component on the MyPage panel prefab. It holds the contents root and the animation, and keeps
 * the delegates MyPage assigns, calling them from its private button handlers. UpdateDesktop picks
 * the desktop picture: either a name saved per account in PlayerPrefs, or, the first time, a
 * default taken from game settings by the newbie tutorial idol, which is then saved. Either way
 * the JPG is registered with DownLoadManager and downloaded into m_DeskTopPicture. Update frees
 * unused assets once after the owner sets m_bDirty.
 */
using UnityEngine;
using System;
using Game;

public class MyPagePanel : MonoBehaviour {
	
	public Animation m_Animation;
	public GameObject Contents;
	public UITexture m_Background;
	
    public delegate void favoriteButtonClick();
    public favoriteButtonClick OnFavoriteButtonClick;

    public delegate void bankButtonClick();
    public bankButtonClick OnBankButtonClick;

    public delegate void backPackClick();
    public backPackClick OnBackPackClick;

    public delegate void desktopButtonClick();
    public desktopButtonClick OnDesktopButtonClick;
	
	public delegate void DragLeft();
	public delegate void DragRight();
	public DragLeft OnDragLeft;
	public DragRight OnDragRight;
	
	public UITexture m_DeskTopPicture;
	public DownloadAgent m_DownloadAgent;

	// 新我的愛豆icon
	public GameObject MyFavoriteNewIcon;
	
	/// <summary>
	/// Set by MyPage.PlayAnimation; cleared by Update after one unload.
	/// </summary>
	public bool m_bDirty = false;
	
	public void UpdateDesktop()
	{
		// The key is AccountID followed by a fixed suffix, so each account keeps its own picture
		// name. An empty result means no picture has been saved yet.
		string str = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "PlayerDesktopPictureName", string.Empty);
		
		if(str.Length == 0)
		{
			m_Background.gameObject.SetActive(false);
			m_DeskTopPicture.gameObject.SetActive(true);
			
			int NewbieTutorialIdol = GameApp.Instance.SelfData.NewbieTutorialIdol;
					
			// Example: if NewbieTutorialIdol is 3, the field "3" of PlayerInitialPicture is read
			// and parsed as a gift ID, whose item name becomes the picture. Convert.ToInt32 throws
			// if that string is not a number.
			JSONObject jsonInitial = CommonData.Instance.GameSettings.Get("PlayerInitialPicture");
					
			int m_FirstMissionReward = System.Convert.ToInt32(jsonInitial.GetField(NewbieTutorialIdol.ToString()).str);
			
			str = CommonData.Instance.GiftListTable.Get_ItemName(m_FirstMissionReward);
			
			DownLoadManager.Instance.addCatchJpgDic(str);
					
			m_DownloadAgent.DownloadWithTexture( this.m_DeskTopPicture, str, OnDownloadTextureComplete, OnDownloadTextureError, WebAsync.DType.Jpg, "MyPagePanel" );
			
			// Saving the name sends every later call into the else branch.
			PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "PlayerDesktopPictureName", str);
			
		}
		else
		{
			// Both branches hide m_Background and show m_DeskTopPicture.
			m_Background.gameObject.SetActive(false);
			m_DeskTopPicture.gameObject.SetActive(true);
			DownLoadManager.Instance.addCatchJpgDic(str);
			m_DownloadAgent.DownloadWithTexture( this.m_DeskTopPicture, str, OnDownloadTextureComplete, OnDownloadTextureError, WebAsync.DType.Jpg, "MyPagePanel" );
		}
	}
	// Update is called once per frame
	void Update () {
	
		// Waits until the animation is no longer playing, so the unload does not run while the
		// panel is still sliding in.
		if ( !m_Animation.isPlaying && m_bDirty )
		{
			Resources.UnloadUnusedAssets();
			Debug.Log("Resources.UnloadUnusedAssets();");
			Debug.Log("DownLoadManager.Instance.JpgDic.Count:" + DownLoadManager.Instance.JpgDic.Count);
			m_bDirty = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		Debug.Log("DownLoadManager.Instance.JpgDic.Count:" + DownLoadManager.Instance.JpgDic.Count);
	}
	
	void OnDragLeftE()
	{
	}
	
	void OnDragRightE()
	{
	}
	
	/// <summary>
	/// The button handlers only check their delegate for null and call it.
	/// </summary>
	private void FavoriteButtonClick(){
        if (this.OnFavoriteButtonClick != null)
            this.OnFavoriteButtonClick();
    }

    private void BankButtonClick(){
        if (this.OnBankButtonClick != null)
            this.OnBankButtonClick();
    }

    private void BackPackClick(){
        if (this.OnBackPackClick != null)
            this.OnBackPackClick();
    }

    private void DesktopButtonClick(){
        if (this.OnDesktopButtonClick != null)
            this.OnDesktopButtonClick();
    }

	void OnDownloadTextureComplete( string fileName )
	{
		Debug.Log( "DownloadWithTexture:" + fileName );
		
	}
	
	void OnDownloadTextureError( string msg )
	{
		Debug.Log( "DownloadWithTextureError:" + msg );	
	}
	
	/// <summary>
	/// Frees assets that are no longer referenced once the panel is destroyed.
	/// </summary>
	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
		string str = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "PlayerDesktopPictureName", string.Empty);
    }
}
