/*
 * Holds a gift's icon, label, id and count. It passes itself to PassGift, or destroys itself and
 * then calls Cancel.
 */
using UnityEngine;

public class ShowGift : MonoBehaviour {
	
	public UISprite Icon;
	public UISprite No;
	public UILabel Value;
	public int id;
	public int Count;
	public delegate void cancel();
	public cancel Cancel;

	//購買事件通知
	public delegate void Action(ShowGift GiftObj);
	public Action PassGift;

	private void ClostShowGift()
	{
		// The GameObject is destroyed before Cancel runs.
		DestroyImmediate(this.gameObject);
		if(Cancel!=null)
		{
			Cancel();
		}
	}

	public void passGift()
	{
		if(PassGift!=null)
		{
			PassGift(this);
		}
	}
	
	private void BuyGiftBox()
	{

	}
}
