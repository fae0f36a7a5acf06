using UnityEngine;

/// <summary>
/// One ability of the gift page: its gift button, value bar and rank. GiveGiftPage points the
/// item's own button at OnShowRankClick and the gift button at OnGiftItemBtnClick, and both are
/// passed on with the item's id.
/// </summary>
public class GiftItem : MonoBehaviour {

	public int id;

	public UILabel Title;
	public UILabel Value;
	public UISprite ValueBar;
	public UILabel RankNo;
	public UILabel RankDistance;
	public GameObject GiftBtn;
	public UISprite GiftIcon;
	public UILabel GiftCount;
	public GameObject EventPoint;
	public GameObject Bonus;

	/// <summary>
	/// Set when the bar has filled since the last SetBarLength; the page plays the bar-max effect
	/// and clears it.
	/// </summary>
	public bool IsPlayParticle = false;

	public delegate void ShowGiftInfoBox(int id);
	public ShowGiftInfoBox OnShowGiftInfoBox;

	public delegate void ShowRankPage(int id);
	public ShowRankPage OnShowRankPage;

	/// <summary>
	/// The bar fills every MaxBarValue points and starts again, as the total bar of the page does
	/// every 400.
	/// </summary>
	private int MaxBarValue = 100;
	private int LastValue = -1;
	private Color ItemColor = Color.white;

	void OnShowRankClick()
	{
		if (OnShowRankPage != null)
		{
			OnShowRankPage(id);
		}
	}

	void OnGiftItemBtnClick()
	{
		if (OnShowGiftInfoBox != null)
		{
			OnShowGiftInfoBox(id);
		}
	}

	/// <summary>
	/// The item's colour, used by its title, value and rank labels.
	/// </summary>
	public void ChangeColor(Color color)
	{
		ItemColor = color;
		Title.color = color;
		Value.color = color;
		RankNo.color = color;
	}

	/// <summary>
	/// For example 250 shows half a bar. Passing a new hundred since the last call, such as 190
	/// then 205, marks the bar as filled. The first call only sets the bar.
	/// </summary>
	public void SetBarLength(int value)
	{
		if (LastValue >= 0 && value / MaxBarValue > LastValue / MaxBarValue)
		{
			IsPlayParticle = true;
		}
		LastValue = value;
		ValueBar.fillAmount = (float)(value % MaxBarValue) / (float)MaxBarValue;
	}

	/// <summary>
	/// At the top of its ranking the distance label holds the title of the rank instead of a
	/// number, shown in the item's colour.
	/// </summary>
	public void SetTopRankValue(bool isTop)
	{
		if (isTop)
		{
			RankDistance.color = ItemColor;
		}
	}
}
