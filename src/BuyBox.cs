using UnityEngine;

public class BuyBox : MonoBehaviour {

	public UILabel Title;
	//單次購買
	public UILabel BuyOneText;
	//四次購買
	public UILabel BouFoureText;
	//單次購買按鈕文字
	public UILabel BuyOneBtnText;
	//四次購買座入文字
	public UILabel BuyFoureBtnText;

	//單次購買 花費 Icon
	public GameObject BuyOneIcon;
	//四次購買 花費 Icon
	public GameObject BuyFourIcon;
	
	//單次購買 花費 Icon Sprite Name
	public UISprite BuyOneSprite;
	//四次購買 花費 Icon Sprite Name
	public UISprite BuyFourSprite;
	
	//單次購買按鈕
	public GameObject BuyOneBtn;
	//四次購買按鈕
	public GameObject BuyFourBtn;

	/// <summary>
	/// Each handler sends a fixed code: 1 for a single purchase, 2 for the four-pack, -1 for close.
	/// </summary>
	public delegate void BuyOne(int i);
	public delegate void BuyFoure(int i);
	public delegate void Close(int i);

	public BuyOne OnBuyOne;
	public BuyFoure OnBuyFoure;
	public Close OnClose;


	public void buyOne()
	{
		if (OnBuyOne != null) 
		{
			OnBuyOne(1);
		}
	}
	/// <summary>
	/// Sends 2, not 4.
	/// </summary>
	public void buyFour()
	{
		if (OnBuyFoure != null) 
		{
			OnBuyFoure(2);
		}
	}
	public void close()
	{
		if (OnClose != null) 
		{
			OnClose(-1);
		}
	}
}
