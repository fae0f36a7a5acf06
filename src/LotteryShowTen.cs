/*
 * Holds the ten-draw result widgets and forwards the buy-next-ten and cancel buttons to assigned
 * delegates. It passes this GameObject so the owner can identify the popup.
 */
using UnityEngine;
using System.Collections.Generic;
public class LotteryShowTen : MonoBehaviour {
	public delegate void ClickEvent(GameObject Obj);
	public GameObject Contents;
	public GameObject Btn;
	public GameObject LoopFX;
	public GameObject FX;
	public UILabel BuyNextCost;
	public UISprite BuyNextCostType;
	public List<GameObject> ItemList;
	public List<int> ItemDataList;
	public ClickEvent BuyNextTen;
	public ClickEvent Cancel;

	public void cancel(){
		if(Cancel!=null){
			Cancel(gameObject);
		}
	}
	
	public void buytenbuynextbtn(){
		if(BuyNextTen!=null){
			BuyNextTen(gameObject);
		}
	}
}
