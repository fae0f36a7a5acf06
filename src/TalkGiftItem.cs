/*
 * Represents one gift slot. A click calls the shop callback first, then the send-gift callback
 * with this item.
 */
using UnityEngine;

public class TalkGiftItem : MonoBehaviour {

	//礼物Id
	public int GiftId=-1;
 //礼物名称
	public string GiftName=string.Empty;
	//礼物数量
	public int GiftCount;
	//数量字符
	public UILabel CountText;
	//礼物图片
	public UISprite GiftIcon;

	public GameObject NoneIcon;

	public TweenScale TS;
	//传递送出礼物的事件
	public delegate void getGift(TalkGiftItem Obj);
	public getGift GetGift;
	//传递商店的事件
	public delegate void pass();
	public pass passGift;

	void OnClick()
	{
		if (passGift != null) {
			passGift ();
		}
		if(GetGift!=null)
		{
			GetGift(this);
		}
	}

	//设置字符
	public void SetCountText(int count)
	{
		// Showing a count hides the placeholder icon; a count of 3 displays X3.
		NoneIcon.SetActive (false);
		CountText.text="X"+count.ToString();
	}
}
