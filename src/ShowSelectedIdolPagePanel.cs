/*
 * Forwards the panel's button messages to delegates that ShowSelectedIdolPage sets up; each call
 * does nothing while its delegate is null.
 */
using UnityEngine;

public class ShowSelectedIdolPagePanel : MonoBehaviour {
	public delegate void backBtnClick();
	public backBtnClick OnBackBtnClick;

	public delegate void addIdolBtnClick();
	public addIdolBtnClick OnAddIdolBtnClick;

	public delegate void idolItemClick(int IdolID);
	public idolItemClick OnIdolItemClick;

	public delegate void editBtnClick();
	public editBtnClick OnEditBtnClick;

	public delegate void deleteIdolClick(GameObject btn);
	public deleteIdolClick OnDeleteIdolClick;

	public GameObject Contents;

	public UILabel TopLabel;

	public UIGrid IdolList;


	public void BackBtnClick() {
		if (OnBackBtnClick != null) OnBackBtnClick();
	}

	public void AddIdolBtnClick() {
		if (OnAddIdolBtnClick != null) OnAddIdolBtnClick();
	}

	/// <summary>
	/// Takes the idol ID from the item's name after its first two characters, as in "3_1024" giving
	/// 1024; this parse needs a one-digit slot prefix.
	/// </summary>
	public void IdolItemClick(GameObject btn) {
		if (OnIdolItemClick != null) OnIdolItemClick(System.Convert.ToInt32(btn.name.Substring(2)));
	}

	public void EditBtnClick() {
		if( OnEditBtnClick != null ) OnEditBtnClick();
	}

	/// <summary>
	/// Passes the minus button itself, whose parent is the idol item.
	/// </summary>
	public void DeleteIdolClick(GameObject btn) {
		if( OnDeleteIdolClick != null ) OnDeleteIdolClick(btn);
	}
}
