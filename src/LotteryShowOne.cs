/*
 * Shows the result of a single draw, or the ten-draw button layout when SetBuyOneMode is false,
 * with the item's level row and a type badge chosen from that level. Buy-next and cancel clicks
 * pass this object to the owner's delegates. On Start, a looping effect is switched on or off
 * after 1.5 seconds, depending on a saved tutorial value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class LotteryShowOne : MonoBehaviour {
	public delegate void ClickEvent(GameObject Obj);
	public GameObject Contents;
	public UILabel LeftBtn;
	public UILabel RightBtn;
	public UILabel ItemName;
	public UILabel BuyNextOneCost;
	public UIGrid LvGride;
	public GameObject F4_sfx_gift_mid_2D;
	public GameObject gift_loop;
	
	public GameObject BuyOneMode;
	public GameObject BuyTenMode;
	public UISprite BuyNextOneCostType;
	public GameObject MainIcon;
	public UISprite ItemIcon;
	public UISprite Type;
	public List<UISprite> Level;
	public ClickEvent BuyNextOne;
	public ClickEvent Cancel;
	

	/// <summary>
	/// Write-only: the two mode objects are always set to opposite states.
	/// </summary>
	public bool SetBuyOneMode{
		set{
			BuyOneMode.SetActive(value);
			BuyTenMode.SetActive(!value);
		}
	}
	
	public void cancel(){
		if(Cancel!=null){
			Cancel(gameObject);
		}
	}
	
	public void buyonebuynextbtn(){
		if(BuyNextOne!=null){
			BuyNextOne(gameObject);
		}
	}
	
	/// <summary>
	/// After clamping to 1..5 and centring the row, the same clamped level picks the type badge, so
	/// SetType only sees values in that range.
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
		SetType(mLevel);
	}
	
	/// <summary>
	/// Levels 1 and 2 hide the badge. Levels 3, 4 and 5 only change its sprite name and leave its
	/// enabled state as it was.
	/// </summary>
	void SetType(int mLevel){
		if(mLevel<3){
			Type.enabled=false;
		}else if(mLevel==3){
			Type.spriteName="F4_p10";
		}else if(mLevel==4){
			Type.spriteName="F4_p11";
		}else if(mLevel==5){
			Type.spriteName="F4_p12";
		}
	}
	
	// Use this for initialization
	void Start () {
	  if(F4_sfx_gift_mid_2D!=null){
			Debug.Log("PlayerPrefs.GetInt(PFKey):"+PlayerPrefs.GetInt(TeachScript.teachScript.PFKey));
			// Reads the PlayerPrefs key named by TeachScript's PFKey. When it holds 13 the loop is
			// turned off; otherwise it is turned on.
			if(PlayerPrefs.GetInt(TeachScript.teachScript.PFKey)==13){
				StartCoroutine(CloseAni(1.5f));
			}else{
				StartCoroutine(OpenAni(1.5f));
			}
		}
	}
	
	IEnumerator OpenAni(float wt){
		yield return new WaitForSeconds(wt);
		if(gift_loop!=null)gift_loop.SetActive(true);
	}
	IEnumerator CloseAni(float wt){
		yield return new WaitForSeconds(wt);
		if(gift_loop!=null)gift_loop.SetActive(false);
	}
	
}
