/*
 * Holds references to the lottery detail page widgets and forwards its buy-one and buy-ten buttons
 * to delegates the owner assigns. Gift attachment slots are switched on and given sprites by
 * index. The row holding them can be shifted so that a given number of slots sits centred.
 */
using UnityEngine;
using System.Collections.Generic;
public class InLotteryPagePanel : MonoBehaviour {
	public delegate void BtnEvent();
	
	public Animation m_Animation;
	
	public GameObject Contents;
	public GameObject FX;
	public GameObject ItemBuyGiftAttachmentObj;
	public List<GameObject> BuyGiftAttachment;
	
	public UILabel Title;
	public UILabel FreeTime;
	public UILabel BuyTen;
	public UILabel Text;
	public UILabel BuyOneBtn;
	public UILabel BuyTenBtn;
	public UILabel BuyOneCost;
	public UILabel BuyTenCost;
	
	public UITexture MainIcon;
	public UITexture BackGround;
	public UISprite TitleRight;
	public UISprite TitleLeft;
	public UISprite BuyOneCostType;
	public UISprite BuyTenCostType;
	
	public BtnEvent BuyOneClick;
	public BtnEvent BuyTenClick;
	int m_BuyGiftAttachmentCount=0;
		
	public void buyoneclick(){
		if(BuyOneClick!=null){
			BuyOneClick();
		}
	}
	public void buytenclick(){
		if(BuyTenClick!=null){
			BuyTenClick();
		}
	}
	/// <summary>
	/// Fills the slots in list order, so BuyGiftAttachment must hold at least as many entries as
	/// there are names. The sprite changed is the one on each slot's second child (index 1).
	/// </summary>
	public void SetBuyGiftAttachment(List<string> spritename){
		for(int i=0;i<spritename.Count;i++){
			BuyGiftAttachment[i].SetActive(true);
			BuyGiftAttachment[i].transform.GetChild(1).GetComponent<UISprite>().spriteName=spritename[i];
		}
	}
	
	/// <summary>
	/// The atlas is set before the sprite name so that the name is looked up in the new atlas.
	/// m_BuyGiftAttachmentCount counts calls of this overload only.
	/// </summary>
	public void SetBuyGiftAttachment(int index,string spritename,UIAtlas Atlas=null){
		BuyGiftAttachment[index].SetActive(true);
		if(Atlas!=null){
			BuyGiftAttachment[index].transform.GetChild(1).GetComponent<UISprite>().atlas=Atlas;
		}
		BuyGiftAttachment[index].transform.GetChild(1).GetComponent<UISprite>().spriteName=spritename;
		m_BuyGiftAttachmentCount++;
	}
						
	/// <summary>
	/// The count is clamped to 1..4. The grid is then moved left by half a cell for each slot
	/// beyond the first, so the row is centred: with cellWidth 100 and 3 slots, x becomes -100.
	/// repositionNow makes UIGrid lay out its children again.
	/// </summary>
	public void SetItemBuyGiftAttachmentSprite(int BuyGiftAttachmentSpriteCount){
		if(BuyGiftAttachmentSpriteCount>4){
			BuyGiftAttachmentSpriteCount=4;
		}else if(BuyGiftAttachmentSpriteCount<1){
			BuyGiftAttachmentSpriteCount=1;
		}
		UIGrid m_UIGrid=ItemBuyGiftAttachmentObj.GetComponent<UIGrid>();
		float m_Width=m_UIGrid.cellWidth/2*(BuyGiftAttachmentSpriteCount-1);
		ItemBuyGiftAttachmentObj.transform.localPosition=new Vector3(-m_Width,ItemBuyGiftAttachmentObj.transform.localPosition.y,ItemBuyGiftAttachmentObj.transform.localPosition.z);
		m_UIGrid.repositionNow=true;
	
	}
}
