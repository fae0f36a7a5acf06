/*
 * Button handlers for the talk list page play a sound and forward to navigation callbacks set by
 * the owner.
 */
using UnityEngine;

public class TalkListPagePanel : MonoBehaviour {
	public Animation m_Animation;
	public GameObject TalkList;
	public GameObject Contents; //篩選按鈕
	public UILabel Tipcount;
	public GameObject TipObj;
	public GameObject F4_sfx_trans_in;

	public delegate void OnGotoTalkwindows();
	public delegate void OnGotoSelectIdol(bool firstTime);// for New Teaching Tour
	public OnGotoTalkwindows GotoTalkwindows;
	public OnGotoSelectIdol GotoSelectIdol;// for New Teaching Tour
	public delegate void backBtnClick();
	public backBtnClick OnBackBtnClick;//返回事件接口

	public void ToTalkwindows()
	{
		if (GotoTalkwindows != null) 
		{
            GameAudioManager.PlaySound("Sound/SE/Click");
			GotoTalkwindows ();
		}
	}

	public void ToSelectIdol()
	{
		if (GotoSelectIdol != null) 
		{
            GameAudioManager.PlaySound("Sound/SE/Click");
			// This button always passes false as firstTime.
			GotoSelectIdol (false);// for New Teaching Tour
		}
	}

	public void BackBtnClick()
	{
        // The return sound plays even when no back handler is assigned, whereas the other two
        // buttons stay silent without a callback.
        GameAudioManager.PlaySound("Sound/SE/Return");

		if (OnBackBtnClick != null) 
		{
			OnBackBtnClick();
		}
	}
}
