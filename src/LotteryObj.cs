/*
 * Drives one lottery entry: it shows the cost with a currency icon, the gift sprite, name and tip.
 * It switches between the cost, free-time and coming-soon states by toggling child objects. Buy
 * reports LotteryId through OnBuy, and SetComeinSoon looks data up by it, so SetId must run before
 * either.
 */
using UnityEngine;
using System.Collections.Generic;
public class LotteryObj : MonoBehaviour {
	public delegate void ClickEvent(int id);
	public int LotteryId=0;
	public GameObject CostObj;
	public GameObject ComeinSoonObj;
	public GameObject FreeTimeObj;
	public GameObject OnFree;
	public UISprite BuyGiftTexture;
	public DownloadAgent DMAgent; 
	public UISprite BuyGiftAttachmentBackGround;
    public UISprite CostType;
    public List<GameObject> BuyGiftAttachment;
	
    public UILabel BuyGiftName;
    public UILabel BuyGiftTip;
	public UILabel BuyGiftAttachmentText;
    
    public UILabel FreeTime;
    public UILabel Cost;
	public UILabel ComeinSoonDay;
	public ClickEvent OnBuy;

	void Awake () {
	}
	
	/// <summary>
	/// Passes the id rather than this object, so a single handler can tell the entries apart.
	/// </summary>
	public void Buy(){
		if(OnBuy!=null){
			OnBuy(LotteryId);
		}
	}
	
	void init(int m_CostType,int Cost,int GiftId,int BuyGiftAttachmentCount,string[] BuyGiftAttachmentSpritename,int TipUIC,Color TipBGColor,string FreeTimeStr,bool m_OnFreeTime,bool ComeinSoon){
		SetCost(1000, 2888);
	}
	
	public void SetId(int id){
		LotteryId=id;
	}
	
	/// <summary>
	/// Cost type 1000 shows the stone icon and 2000 the money icon. Any other code leaves both the
	/// icon and the text unchanged.
	/// </summary>
	public void SetCost(int m_CostType,int m_Cost){
		if(m_CostType==1000){
            CostType.spriteName="stone";	
            Cost.text=m_Cost.ToString();		  
        }else if(m_CostType==2000){
	 		 CostType.spriteName="money";
		 	 Cost.text=m_Cost.ToString();	
		}
	}
	
	public void SetGiftStat(string GiftPic,string Name,string Tip){
	    BuyGiftTexture.spriteName=GiftPic;
		Debug.Log("GiftPic:"+GiftPic);
	    BuyGiftName.text=Name;
	    BuyGiftTip.text=Tip;
	}
	
	void OnComplete(string fileName){
		Debug.Log("Agent OnComplete:"+fileName);
	}
	void OnError(string msg){
		    Debug.Log("Agent OnError:"+msg);
	}
	
	public void SetBuyGiftAttachment(List<string> spritename){
		for(int i=0;i<spritename.Count;i++){
			BuyGiftAttachment[i].SetActive(true);
			BuyGiftAttachment[i].transform.GetChild(1).GetComponent<UISprite>().spriteName=spritename[i];
		}
	}
	
	/// <summary>
	/// Works like the list overload but for one slot. When an atlas is given, it is set before the
	/// sprite name so that the name resolves in it.
	/// </summary>
	public void SetBuyGiftAttachment(int index,string spritename,UIAtlas Atlas=null){
		BuyGiftAttachment[index].SetActive(true);
		if(Atlas!=null){
			BuyGiftAttachment[index].transform.GetChild(1).GetComponent<UISprite>().atlas=Atlas;
		}
		BuyGiftAttachment[index].transform.GetChild(1).GetComponent<UISprite>().spriteName=spritename;
	}
	
	/// <summary>
	/// Appends rather than replaces, so each call adds another looked-up string after the current
	/// tip.
	/// </summary>
	public void SetBuyGiftAttachmentTip(int UIC){
		BuyGiftTip.text+=CommonData.Instance.uiContentTable.FindString(UIC);
	}
	
	public void SetFreeTime(string Str){
		FreeTime.text=Str;
	}
	
	/// <summary>
	/// When true, this shows this LotteryId's start time as month/day and hides the cost and
	/// free-time objects. When false, it hides the coming-soon object and shows both of the others
	/// again.
	/// </summary>
	public void SetComeinSoon(bool b){
		if(b==true){
			ComeinSoonObj.SetActive(b);
			ComeinSoonDay.text=CommonData.Instance.cashaponGroup.Get_DTStartTime(LotteryId).ToString("MM/dd");
			CostObj.SetActive(false);
			FreeTimeObj.SetActive(false);
		}else{
			ComeinSoonObj.SetActive(b);
			CostObj.SetActive(true);
			FreeTimeObj.SetActive(true);		
		}
	}
	
	public void OnFreeTime(){
		OnFree.SetActive(true);
		CostObj.SetActive(false);
		FreeTime.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reverses OnFreeTime, and only activates objects that are currently off.
	/// </summary>
	public void NotFreeTime(){
		if(OnFree.activeSelf){
			OnFree.SetActive(false);
		}
		if(CostObj.activeSelf==false){
			CostObj.SetActive(true);
		}
		if(FreeTime.gameObject.activeSelf==false){
			FreeTime.gameObject.SetActive(true);
		}
	}
}
