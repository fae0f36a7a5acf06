/*
 * A popup page where the player picks up to two options in a prediction vote about the selected
 * idol and sends the pick to the server. Show builds the IdolPredictionPagePanel prefab under the
 * parent page's panel and wires the panel's callbacks to this class. It also adds a marquee and a
 * competitor picture. PanelInit must come after Show, because it fills the texts, picture, title
 * and option icons from one PredictionTable row. As picks change, the panel calls SetItemText; on
 * confirm it calls OnOKClick. SendItemID sends the request, and OnSendItemID pops the page and
 * adds the returned rewards to the main page's gift data.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using System;

public class IdolPredictionPage : UIPageManager.UIPage
{
	/// <summary>
	/// Invoked by SendItemID with selectIdolID, only when IsFirstPrediction is true.
	/// </summary>
	public delegate void FakeAddOnlineNum( int id);
	public delegate void ReSetIdolData(int idolID, int[] itemID);
	
	private GameObject panel;

	/// <summary>
	/// activityID, voteID and selectIdolID are read by this page but never assigned in this class.
	/// The voteID field is used only by SetItemText's multi-select branch; SetSelectItem's
	/// parameter of the same name hides it.
	/// </summary>
	public int activityID;	
	public int voteID;
	public int selectIdolID;
		
	private UIPageManager manager;
	
	private IdolPredictionPagePanel IPPPanel;
	
	/// <summary>
	/// Receives the panel's live ClickItemID array, not a copy, so later clicks on the panel change
	/// what the handler holds.
	/// </summary>
	public ReSetIdolData			OnReSetIdolData;
	public bool						IsFirstPrediction;
	public FakeAddOnlineNum			OnFakeAddOnlineNum;
	
	/// <summary>
	/// Rebuilt by SetSelectItem with one entry per icon slot; SetItemText reads it with id - 1
	/// because panel ids start at 1.
	/// </summary>
	public List<itemData>		    mItemData;
	
	/// <summary>
	/// Holds eleven atlas names: the rank icon atlas, item atlases 01 to 09 from the loop (i runs
	/// 1..9), then 11. SetSelectItem searches it when a sprite is missing from a slot's current
	/// atlas.
	/// </summary>
	private List<string> atlasList;
	public IdolPredictionPage() {}
	//初始化
	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}
	
	//PagePanel位置
	public override UIPanel PagePanel
	{
		get{return panel.GetComponent<UIPanel>();}
	}
	
	public override string Name
	{
		get{return "IdolPredictionPage";}
	}
	
	//顯示
	public override void Show( UIPageManager.UIPage p)
	{	
		//如果自己有頁面的話 就會return表示只能有一個ＰＯＰＵＰPage
		if(panel != null)
		{
			// While a panel exists, a second Show is ignored, so only one copy of this popup is
			// ever built.
			return;	
		}
	
		SetupUI(p.PagePanel.gameObject);
	}
						
	private void SetupUI(GameObject parent)
	{	
		atlasList = new List<string>();
		atlasList.Add("F4_RankIconAtlas");
		for(int i = 1; i < 10; i ++)
		{
			atlasList.Add("F4_ItemAtlas_0" + i);
		}
		
		atlasList.Add("F4_ItemAtlas_11");
	
		manager.SetPredictionItemAtlas(atlasList);
		
		if(manager != null)
		{
			manager.mainPage.SetHeading(MainPage.HeadingType.Inner,-1);	//MainPage：設定Heading	
			manager.mainPage.OnBackBtnClick = BackBtnClick;			
			// The back handler is passed by name, so the string must stay equal to BackBtnClick's
			// method name.
			manager.SetBackFunction(gameObject, "BackBtnClick");			//輸入要傳跟目錄的函數，這邊是直接傳到下層(this)的OnBackBtnClick	
			manager.mainPage.SetMainMenuEnble(false);
			manager.mainPage.HeadingInfoBtnEnable(false);
		}
		
		#region 關於Panel
	
		GameObject Refab = Resources.Load( "UI/Prefabs/IdolPredictionPagePanel") as GameObject;
		
	    panel = NGUITools.AddChild(parent ,Refab );
		IPPPanel = new IdolPredictionPagePanel();
		
		//換Panel Class
		IPPPanel = panel.GetComponent<IdolPredictionPagePanel>();
		
		//定義要用的function
		IPPPanel.OnSetItemText			= SetItemText;
		IPPPanel.OnOKBtnClick			= OnOKClick;
		
		// AddMarquee and AddCompetitorPic parent new objects into IPPPanel.Contents and
		// IPPPanel.IdolPic, so they must run after IPPPanel is taken from the prefab.
		AddMarquee();
		AddCompetitorPic();
		
		InitSelectItem();
		
		#endregion
	}
	
	public override void Hide()
	{		
		UnityEngine.Object.DestroyImmediate(panel);
		UnityEngine.Object.DestroyImmediate(IPPPanel);				
	
		// Nulling the references lets the next Show pass its panel check and rebuild.
		CleanUp();
	}

	private void CleanUp()
	{
		panel = null;
		IPPPanel = null;
	}
	
	/// <summary>
	/// id is the PredictionTable row key. Text 529 set here is the same default tip that
	/// SetItemText restores when nothing is picked.
	/// </summary>
	public void PanelInit(int id)
	{
		int tipWordID = CommonData.Instance.PredictionTable.Data[id].m_TipID;
		
		
		IPPPanel.Marquee.GetComponent<Marquee>().MarqueeLabel.text = CommonData.Instance.uiContentTable.FindString(tipWordID);
		IPPPanel.PredictTip1.text = CommonData.Instance.uiContentTable.FindString(529);
		
		string idolPic = CommonData.Instance.boysDataTable.Data[selectIdolID].m_BodyPic;
		string idolName = CommonData.Instance.boysDataTable.Data[selectIdolID].m_Name;
		
		// Loads the idol's body picture into the competitor picture's UITexture.
		DownloadAgent.Instance.DownloadWithTexture(IPPPanel.competitorPic.CPic.GetComponent<UITexture>(), idolPic, null, null, WebAsync.DType.Png, "IdolPredictionPage");
		
		IPPPanel.competitorPic.CName.text = idolName;
		IPPPanel.competitorPic.SetCompetitorByType(CompetitorPic.CompetitorType.Normal);
		
		manager.mainPage.SetTitleString(idolName);

		SetSelectItem(id);
	}
	
	public void AddCompetitorPic()
	{	
		GameObject pic = Resources.Load( "UI/Prefabs/CompetitorPic" ) as GameObject;
		GameObject go = NGUITools.AddChild(IPPPanel.IdolPic, pic);
        go.name = "CompetitorPic";
		
		IPPPanel.competitorPic = go.GetComponent<CompetitorPic>();
		IPPPanel.competitorPic.State.SetActive(false);
		IPPPanel.competitorPic.Rank.SetActive(false);
	}

	private void InitSelectItem()
	{
		IPPPanel.OnItemClick			= SendItemInfo; 
	}
	
	private void SendItemInfo( int clickID )
	{
	}

	private void AddMarquee ()
	{
		GameObject Refab = Resources.Load( "UI/Prefabs/Marquee" ) as GameObject;
	    IPPPanel.Marquee = NGUITools.AddChild(IPPPanel.Contents ,Refab );
		// z of -50 places the marquee in front of the other contents on the panel.
		IPPPanel.Marquee.transform.localPosition = new Vector3(0,0,-50);
		
		Marquee mar = IPPPanel.Marquee.GetComponent<Marquee>();
		mar.Mtype = Marquee.MarqueeType.verticalDrag;
	}
	
	/// <summary>
	/// For slot i, reads element i of the row's m_icon, m_option and m_word, so each array needs at
	/// least SelectIconList.Count entries. When the icon is not in the slot's current atlas, the
	/// slot's atlas is swapped to the one found in atlasList before the sprite name is set.
	/// </summary>
	public void SetSelectItem(int voteID)
	{
		mItemData = new List<itemData>();
		
		for(int i=0; i <IPPPanel.SelectIconList.Count; i++)
		{	
			itemData  item = new itemData();
			
			item.iconName	= CommonData.Instance.PredictionTable.Data[voteID].m_icon[i];
			item.nameID		= CommonData.Instance.PredictionTable.Data[voteID].m_option[i];
			item.infoWordID = CommonData.Instance.PredictionTable.Data[voteID].m_word[i];
			
			if(!manager.IsSpriteInAtlas(IPPPanel.SelectIconList[i].atlas, item.iconName))
			{
				string atlasName = manager.SearchAtlas(item.iconName, atlasList);
				IPPPanel.SelectIconList[i].atlas =  manager.SetAtlasReference(atlasName);
			}
			IPPPanel.SelectIconList[i].spriteName = item.iconName;
			
			mItemData.Add(item);
		}
	}
	
	/// <summary>
	/// id follows the panel's codes. Example: a single pick id 3 appends mItemData[2].infoWordID's
	/// text to text 530 and replaces "&lt;$t&gt;" with the idol name. id -2 (two picks) appends the
	/// plural word of the voteID row instead. Any other value (-1 or 0) resets to text 529.
	/// </summary>
	public void SetItemText( int id )
	{
		string idolName = CommonData.Instance.boysDataTable.Data[selectIdolID].m_Name;

		IPPPanel.PredictTip1.text = CommonData.Instance.uiContentTable.FindString(530);
		
		if( id > 0 )/*單選*/
		{				
			IPPPanel.PredictTip1.text += CommonData.Instance.uiContentTable.FindString(mItemData[id - 1].infoWordID);		
			IPPPanel.PredictTip1.text = IPPPanel.PredictTip1.text.Replace("<$t>",idolName);
		}
		else if( id == -2 )/*多選*/
		{
			int pluralWordID = CommonData.Instance.PredictionTable.Data[voteID].PluralWord;
			
			IPPPanel.PredictTip1.text += CommonData.Instance.uiContentTable.FindString(pluralWordID);
			IPPPanel.PredictTip1.text = IPPPanel.PredictTip1.text.Replace("<$t>",idolName);
		}
		else /*尚未選或全取消選*/
		{
			IPPPanel.PredictTip1.text = CommonData.Instance.uiContentTable.FindString(529);
		}		 
	}
	
	/// <summary>
	/// clickID holds two 1-based picks, with 0 meaning empty. Two picks open a confirmation dialog
	/// first; one pick plays a sound and sends at once.
	/// </summary>
	public void OnOKClick(int[] clickID)
	{
		Debug.Log("select item is : "+clickID[0]+" , "+clickID[1]);
		
		if( clickID[0] != 0 && clickID[1] != 0)
		{
			showTipBox();
		}
		else
		{
			GameAudioManager.PlaySound("Sound/SE/Talk02");
			SendItemID(clickID[0],clickID[1]);
		}
	}
	
	private void showTipBox()
	{
		string tipMsg   = CommonData.Instance.uiContentTable.FindString(537);
		string yesTitle = CommonData.Instance.offlineContentTable.FindString(4);
		string noTitle  = CommonData.Instance.offlineContentTable.FindString(5);
		
		// The dialog result is delivered by the method name "messagerecall", which must match the
		// method below.
		CDaemon<CUIManager>.Instance.UIDialog( panel.transform, tipMsg, yesTitle, noTitle, this.gameObject, "messagerecall");
	}
	
	private void messagerecall (ResultPacket packet)
	{	
		// Only m_id 1 sends, using the panel's picks as they are at that moment; any other result
		// leaves the page open.
		if(packet.m_id == 1)
		{
			SendItemID(IPPPanel.ClickItemID[0],IPPPanel.ClickItemID[1]);
		}
		else
		{
		}
	}
	
	public void SendItemID(int itemID1, int itemID2)
	{
		// GiftItemCount goes up once on sending, and OnSendItemID later adds the number of
		// returned rewards.
		manager.mainPage.GiftItemCount ++;
		
		if(OnReSetIdolData != null)
		{
			OnReSetIdolData( selectIdolID, IPPPanel.ClickItemID);
		}
		
		if(IsFirstPrediction && OnFakeAddOnlineNum != null)
		{
			OnFakeAddOnlineNum(selectIdolID);
		}
	
		// The listener is set before the request so the reply reaches OnSendItemID.
		Game.GameApp.Instance.MsgHandler.Listener.OnSelectPredictionItem	= OnSendItemID;
		Game.GameApp.Instance.MsgHandler.SelectPredictionItem(activityID, selectIdolID, itemID1, itemID2);
	}
	
	public void OnSendItemID(WebMsg msg)
	{
		// The page is popped first; the rewards are then applied to mainPage, which outlives this
		// popup.
		manager.PopPage();	
		
		Game.SelectPredictionItem packet = (Game.SelectPredictionItem)msg;
		
		//射倖道具
		for(int i = 0; i < packet.m_RewardList.Count; i ++)
		{
			// Each returned reward adds its Amount to the GiftInfoDic entry for its ID and
			// increments that entry's count.
			manager.mainPage.GiftInfoDic[packet.m_RewardList[i].ID].amount +=  packet.m_RewardList[i].Amount;
			manager.mainPage.GiftInfoDic[packet.m_RewardList[i].ID].count ++;
		}
		
		manager.mainPage.GiftItemCount += packet.m_RewardList.Count;
	}
	
	public void BackBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");

		manager.PopPage();	

	}
	
	public class itemData
	{
		public int 		nameID;
		public int 		infoWordID;	
		public string 	iconName = string.Empty;
	}
	
}
