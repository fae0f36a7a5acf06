/*
 * Component on the prediction panel prefab that tracks up to two picks among five option buttons
 * and reports changes to the page through delegates. Buttons OnItem0Click to OnItem4Click map to
 * ids 1 to 5. ShowItemClick steps clickIdx through -1 (none), 0 (one) and 1 (two). ClickItemID
 * stores the picks, with 0 meaning empty, and SelectBlock[0] and [1] mark them. OKClick passes the
 * array on only when at least one option is picked.
 */
using UnityEngine; 
using System.Collections.Generic;
using Game;
public class IdolPredictionPagePanel :MonoBehaviour
	{
	public GameObject               Contents;
	public GameObject				Marquee;
	public GameObject[]				SelectBlock;
	public GameObject               IdolPic;
	public CompetitorPic			competitorPic;
	public UIGrid                   SelectGrid;
	public UILabel					PredictTip1;
	public List<GameObject>			SelectList;	
	public List<UISprite>			SelectIconList;	
	public GameObject				OKBtn;
	//選擇物件
	public delegate void ItemClick(int clickID);
	public ItemClick OnItemClick;
	
	//點選的道具ID
	public int[]                    ClickItemID;
	/// <summary>
	/// Equals the number of picks minus one; OKClick checks it to refuse confirming with nothing
	/// picked.
	/// </summary>
	private int 					clickIdx;
	
	//設定道具說明用
	public delegate void SetItemText(int id);
	public SetItemText OnSetItemText;
	
	//OK的Click
	public delegate void OKBtnClick(int[] itemId);
	public OKBtnClick               OnOKBtnClick;
	
	void Start()
	{		
		// Start clears both slots to 0 and hides both highlight blocks.
		ClickItemID 		= new int[2];
		ClickItemID[0] 		= 0;
		ClickItemID[1] 		= 0;
		
		clickIdx 			= -1;
		
		SelectBlock[0].SetActive(false);
		SelectBlock[1].SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Contents != null)
		{
		}
	}
	
	/// <summary>
	/// Ids are offset by one so that 0 can mean an empty slot in ClickItemID.
	/// </summary>
	public void OnItem0Click()
	{
		ShowItemClick(1);
	}
	
	public void OnItem1Click()
	{
		ShowItemClick(2);
	}
	
	public void OnItem2Click()
	{
		ShowItemClick(3);
	}
	
	public void OnItem3Click()
	{
		ShowItemClick(4);
	}
	
	public void OnItem4Click()
	{
		ShowItemClick(5);
	}
	
	/// <summary>
	/// Trace: click 2, then 4: the picks become [2,0] with the text for 2, then [2,4] with text
	/// code -2. Clicking 2 again gives [4,0] with the text for 4. While two are picked, clicking a
	/// third id does nothing.
	/// </summary>
	private void ShowItemClick(int id)
	{		
		if (clickIdx == -1)
		{		
			SelectBlock[0].SetActive(true);
			SelectBlock[0].transform.localPosition = SelectList[id-1].transform.localPosition;
	
			if(OnSetItemText != null)
			{
				OnSetItemText(id);
			}
			
			ClickItemID[0] = id;
			clickIdx ++;
			
			GameAudioManager.PlaySound("Sound/SE/Click03");
		}
		else if (clickIdx == 0)
		{
			if(ClickItemID[0]== id)
			{
				OnSetItemText(-1);
				
				SelectBlock[0].SetActive(false);
				ClickItemID[0] = 0;
				
				clickIdx --;
			}
			else
			{
				OnSetItemText(-2);
				
				SelectBlock[1].SetActive(true);
				SelectBlock[1].transform.localPosition = SelectList[id-1].transform.localPosition;
				ClickItemID[1] = id;
				
				clickIdx ++;
			}
			
			GameAudioManager.PlaySound("Sound/SE/Click03");
		}
		else
		{
			if(ClickItemID[0]== id)
			{	
				OnSetItemText(ClickItemID[1]);
			
				// The first block jumps to the second block's spot so the highlight follows the
				// pick that remains, which moves into slot 0.
				SelectBlock[0].transform.localPosition = SelectBlock[1].transform.localPosition;
				
				ClickItemID[0] = ClickItemID[1];
				SelectBlock[1].SetActive(false);
				ClickItemID[1] = 0;
				
				clickIdx --;
						
				GameAudioManager.PlaySound("Sound/SE/Click03");
			}
			else if(ClickItemID[1]== id)
			{
				OnSetItemText(ClickItemID[0]);
				SelectBlock[1].SetActive(false);
				ClickItemID[1] = 0;
				clickIdx --;
				
				GameAudioManager.PlaySound("Sound/SE/Click03");
			}
		}
	}
	
	public void OKClick()
	{	
		if(OnOKBtnClick != null && clickIdx != -1)
		{
			OnOKBtnClick(ClickItemID);
		}
	}
	
}
