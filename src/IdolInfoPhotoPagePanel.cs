/*
 * Backs the idol photo album screen: six album buttons with labels and photo holders. A clicked
 * button's name is turned into the values a listener needs, and back clicks play the return sound
 * first; both handlers do nothing while their delegate is null.
 */
using UnityEngine;

public class IdolInfoPhotoPagePanel : MonoBehaviour
{
	public delegate
	void IdolPhotoBackBtn();

	public delegate
	void OnGotoViewPhoto(int ClickedNumber, int GetType, int index, string PhotoID, GameObject btn);

	public GameObject PhotoBtn1;
	public GameObject PhotoBtn2;
	public GameObject PhotoBtn3;
	public GameObject PhotoBtn4;
	public GameObject PhotoBtn5;
	public GameObject PhotoBtn6;
	public GameObject BackBtn;
	public UILabel lblTitle;
	public UILabel lblBackBtn;
	public UILabel lblAlbumName1;
	public UILabel lblAlbumTip1;
	public UILabel lblAlbumName2;
	public UILabel lblAlbumTip2;
	public UILabel lblAlbumName3;
	public UILabel lblAlbumTip3;
	public UILabel lblAlbumName4;
	public UILabel lblAlbumTip4;
	public UILabel lblAlbumName5;
	public UILabel lblAlbumTip5;
	public UILabel lblAlbumName6;
	public UILabel lblAlbumTip6;
	public GameObject Photos1;
	public GameObject Photos2;
	public GameObject Photos3;
	public GameObject Photos4;
	public GameObject Photos5;
	public GameObject Photos6;

	public UIDraggableCamera DraggableCamera;
	public UIViewport ViewPort;
	public UIGrid Grid;

	public OnGotoViewPhoto GotoViewPhoto;
	public IdolPhotoBackBtn idolPhotoBackBtn;

	public void PhotobtnClick(GameObject btn)
	{
		if (GotoViewPhoto != null)
		{
			// The button name carries the data: digits before the first '_' give the number, one
			// digit after it the type, and one digit after '-' the 1-based index, which is passed
			// on as 0-based. A made-up name "12_1-3_ABCDEFGH" gives 12, 1 and 2; Convert.ToInt32
			// throws on non-digit text.
			int num = System.Convert.ToInt32(btn.name.Substring(0, btn.name.IndexOf('_')));
			int getType = System.Convert.ToInt32(btn.name.Substring(btn.name.IndexOf('_') + 1, 1));
			int index = System.Convert.ToInt32(btn.name.Substring(btn.name.IndexOf('-') + 1, 1));
			string empty = string.Empty;
			// Only names longer than ten characters carry a photo ID: the eight characters after
			// the first '_' found from position 4 onward. Shorter names pass an empty string.
			if (btn.name.Length > 10)
			{
				empty = btn.name.Substring(btn.name.IndexOf('_', 4) + 1, 8);
			}
			GotoViewPhoto(num, getType, index - 1, empty, btn);
		}
	}

	public void BackBtnClick()
	{
		if (idolPhotoBackBtn != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Return");
			idolPhotoBackBtn();
		}
	}
}
