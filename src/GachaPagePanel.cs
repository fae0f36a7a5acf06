/*
 * Panel script that passes back and gacha button clicks to their delegates, and does nothing when
 * a delegate is unset.
 */
using UnityEngine;

using Game;

public class GachaPagePanel : MonoBehaviour 
{
	public GameObject				Contents						= null;
	public UILabel					TopLabel 						= null;

	public delegate void backBtnClick();
	public 	backBtnClick			OnBackBtnClick 					= null;

	public delegate void gachaClick();
	public gachaClick				OnGachaClick 					= null;

	public void BackBtnClick()
	{
		if(OnBackBtnClick!=null)
		{
			OnBackBtnClick();
		}
	}
	public void GachaClick()
	{
		if(OnGachaClick!=null)
		{
			OnGachaClick();
		}
	}
}
