using UnityEngine;

/// <summary>
/// The profile view of IdolInfoPage: the idol's data, three photo previews, two videos and the
/// activity log. IdolInfoPage fills the labels and sets the delegates; the buttons of the prefab
/// call the handlers below, and a delegate left unset makes its button do nothing.
/// </summary>
public class IdolInfoContentPage : MonoBehaviour
{
	public delegate void btnClick();
	public delegate void favoriteCheck(bool Checked);

	public int IdolID;

	public GameObject Content;
	public GameObject fistinShowObj;
	public GameObject NewIcon;
	public GameObject CallNewIcon;
	public UICheckbox FavoriteCheckBox;
	public UIGrid ActivityLogGrid;
	public UITexture[] PhotoTexture;
	public UITexture IdolVideo1;
	public UITexture IdolVideo2;

	public UILabel lblTitle;
	public UILabel lblBackBtn;
	public UILabel lblAgeText;
	public UILabel lblBirthValue;
	public UILabel lblHeightText;
	public UILabel lblHeightValue;
	public UILabel lblWeightText;
	public UILabel lblWeightValue;
	public UILabel lblThreeSizeText;
	public UILabel lblThreeSizeValue;
	public UILabel lblRaiseFundsVedio;
	public UILabel lblAlbum;
	public UILabel lblVideo;
	public UILabel lblVideoTip;
	public UILabel lblActivity;
	public UILabel lblUnlockTip;

	public UILabel LikeFoodType;
	public UILabel HateFoodType;
	public UILabel LikeGirlType;
	public UILabel HateGirlType;
	public UILabel ASentence;
	public UILabel Try;
	public UILabel Happiness;
	public UILabel Secret;
	public UILabel Experience;

	public btnClick photoClick;
	public btnClick videoClick;
	public btnClick foundationVideoClick;
	public btnClick idolContentBackBtn;
	public btnClick OnIdolCallBtnClick;
	public favoriteCheck OnFavoriteBtnCheck;

	void Awake()
	{
		// The check box reports its changes to this view, which passes them on.
		FavoriteCheckBox.eventReceiver = gameObject;
	}

	/// <summary>
	/// Only activates the first-time display object, as IdolInfoPagePanel does for the page.
	/// </summary>
	public void AddNewIdol()
	{
		fistinShowObj.SetActive(true);
	}

	public void PhotoBtnClick()
	{
		if (photoClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			photoClick();
		}
	}

	/// <summary>
	/// The page plays the click sound itself for this video.
	/// </summary>
	public void VideoBtnClick()
	{
		if (videoClick != null)
		{
			videoClick();
		}
	}

	public void FoundationVideoBtnClick()
	{
		if (foundationVideoClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			foundationVideoClick();
		}
	}

	public void IdolCallBtnClick()
	{
		if (OnIdolCallBtnClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			OnIdolCallBtnClick();
		}
	}

	public void BackBtnClick()
	{
		if (idolContentBackBtn != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Return");
			idolContentBackBtn();
		}
	}

	/// <summary>
	/// FavoriteCheckBox reports every change here, the one made by the page when the profile opens
	/// included; the page ignores that first one.
	/// </summary>
	void OnActivate(bool isChecked)
	{
		if (OnFavoriteBtnCheck != null)
		{
			OnFavoriteBtnCheck(isChecked);
		}
	}
}
