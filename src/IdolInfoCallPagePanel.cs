using UnityEngine;

/// <summary>
/// The idol's calls in the profile: normal and special voices and audios, each list in its own
/// grid. IdolInfoPage fills the grids and points every item's button at this panel, which passes
/// the item on.
/// </summary>
public class IdolInfoCallPagePanel : MonoBehaviour
{
	public delegate void backBtnClick();
	public delegate void callItemClick(GameObject btn);
	public delegate void buyButtonClick();

	public UIGrid NormalListGrid;
	public UIGrid SpecialListGrid;
	public UIGrid AudioListGrid;
	public GameObject NormalNoItemText;
	public GameObject SpeciallNoItemText;
	public UILabel UnlockTip1;
	public UILabel UnlockTip2;
	public UILabel UnlockTip3;

	public backBtnClick OnBackBtnClick;
	public callItemClick OnCallItemClick;
	public buyButtonClick OnBuyButtonClick;

	/// <summary>
	/// An item is named after its voice or audio, and the page reads the name.
	/// </summary>
	public void CallItemClick(GameObject btn)
	{
		if (OnCallItemClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			OnCallItemClick(btn);
		}
	}

	public void BuyButtonClick()
	{
		if (OnBuyButtonClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			OnBuyButtonClick();
		}
	}

	/// <summary>
	/// The page plays the return sound itself.
	/// </summary>
	public void BackBtnClick()
	{
		if (OnBackBtnClick != null)
		{
			OnBackBtnClick();
		}
	}
}
