/*
 * Result popup for one item: it shows the item's level as a centred row of up to five enabled
 * sprites and reports close clicks through Cancel.
 */
using UnityEngine;
using System.Collections.Generic;
public class LotteryShowBatter : MonoBehaviour {
	public delegate void ClickEvent(GameObject Obj);
	public GameObject Contents;
	public UILabel ItemName;
	public List<UISprite> Level;
	public UIGrid LvGride;
	public UITexture MainTexTure;
	public ClickEvent Cancel;

	public void cancel(){
		if(Cancel!=null){
			Cancel(gameObject);
		}
	}
	/// <summary>
	/// The level is clamped to 1..5 and that many sprites, counted from the first, are enabled;
	/// sprites above them are left unchanged. With cellWidth 80 and level 3, the row moves to x =
	/// -80.
	/// </summary>
	public void SetItemLevel(int mLevel){
		if(mLevel>5){
			mLevel=5;
		}else if(mLevel<1){
			mLevel=1;
		}
		for(int i=0;i<mLevel;i++){
			Level[i].enabled=true;
		}
		float m_Width=LvGride.cellWidth/2*(mLevel-1);
		LvGride.gameObject.transform.localPosition=new Vector3(-m_Width,LvGride.gameObject.transform.localPosition.y,LvGride.gameObject.transform.localPosition.z);
		LvGride.repositionNow=true;		
	}
}
