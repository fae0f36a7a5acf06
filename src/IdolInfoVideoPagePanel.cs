/*
 * Backs the idol video screen with four video entries. The back button plays the return sound
 * before calling idolVideoBackBtn, and video buttons are forwarded to GotoViewVideo; the owning
 * page assigns both delegates.
 */
using UnityEngine;

public class IdolInfoVideoPagePanel : MonoBehaviour
{
	public delegate void IdolVideoBackBtn();

	public delegate void OnGotoViewVideo(int index, string fileName);

	public GameObject BackBtn;

	public UILabel lblTitle;
	public UILabel lblBackBtn;
	public GameObject videoLv1;
	public GameObject videoLv2;
	public GameObject videoLv3;
	public GameObject videoLv4;

	public UILabel lblVideoName1;
	public UILabel lblVideoTip1;
	public UILabel lblVideoName2;
	public UILabel lblVideoTip2;
	public UILabel lblVideoName3;
	public UILabel lblVideoTip3;
	public UILabel lblVideoName4;
	public UILabel lblVideoTip4;

	public GameObject Video1;
	public GameObject Video2;
	public GameObject Video3;
	public GameObject Video4;

	public IdolVideoBackBtn idolVideoBackBtn;
	public OnGotoViewVideo GotoViewVideo;

	public void BackBtnClick()
	{
		if (idolVideoBackBtn != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Return");
			idolVideoBackBtn();
		}
	}

	public void VideobtnClick(GameObject btn)
	{
		if (GotoViewVideo != null)
		{
			// Only the first character of the name is read as the index, so names must start with
			// a single digit; the whole name is passed on as the file name.
			int index = System.Convert.ToInt32(btn.name.Substring(0, 1));
			GotoViewVideo(index, btn.name);
		}
	}
}
