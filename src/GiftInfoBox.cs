using UnityEngine;

/// <summary>
/// Asks before a paid gift is given. GiveGiftPage points the plate and the gift button at its own
/// handlers; the box's check box decides whether the box is shown next time.
/// </summary>
public class GiftInfoBox : MonoBehaviour {

	public GameObject BgPlate;
	public GameObject GiftBtn;
	public GameObject GiftIcon;
	public UILabel Info;

	public delegate void ChangeInfoBoxEnable(bool b, int itemId);
	public ChangeInfoBoxEnable OnChangeInfoBoxEnable;

	/// <summary>
	/// The check box reads "do not show again", so a checked box turns the box off. The box is
	/// not tied to one item, and passes -1.
	/// </summary>
	void OnActivate(bool isChecked)
	{
		if (OnChangeInfoBoxEnable != null)
		{
			OnChangeInfoBoxEnable(!isChecked, -1);
		}
	}
}
