/*
 * Holds the accept-gift panel's widget references and forwards its back button click to the
 * handler the page assigned, doing nothing if none is set.
 */
using UnityEngine;

public class AcceptGiftPagePanel : MonoBehaviour
{
	public GameObject Contents;
	public GameObject GiftBtn;
	public UILabel TimeLabel;
	public UILabel ClickLabel;
	public UILabel Count;
	public UILabel Title;
	public GameObject GetGiftBtn;
	public delegate void backBtnClick();
	public  backBtnClick OnBackBtnClick;
	
	public void BackBtnClick()
	{
		if (OnBackBtnClick != null)
		{
			OnBackBtnClick();
		}
	}
	
}
