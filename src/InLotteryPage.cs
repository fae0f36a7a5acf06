/*
 * Runs one gacha purchase page. SetupUI builds the panel from a prefab and wires its single-pull
 * and ten-pull buttons. InitPage then picks the currency and fills prices, icons and texts from
 * the cashapon table for one lottery id, and Update refreshes the free-pull countdown once every
 * 60 frames. A purchase goes from BuyOne or BuyTen through CheckCostType's balance check to
 * MsgHandler.BuyGacha. The reply reaches _OnBuyGacha, which marks owned results in Got, credits
 * items, queues voice downloads and opens a result window. The ShowTenItem/CheckGacha loop then
 * reveals the results one at a time, sharing count, GiftID, Got and GiftListInfo, while the
 * OnBuyGacha flag blocks a second purchase until it is cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Game;
using System;
using MiniJSON;

public class InLotteryPage : UIPageManager.UIPage {
	private GameObject Teach;
	public GameObject DMAgent;
	
	private GameObject panel;
	private UIPageManager manager;
	private GameObject BuySilverSubWin;
	private GameObject BuyGoldSubWin;
	private LotteryShowTen lotteryShowTen;
	private LotteryShowOne lotteryShowOne;
	private LotteryShowBatter lotteryShowBatter;
	private List<string> atlasList = new List<string>();
	
	/// <summary>
	/// One flag per received result, true when CheckCashaBeGet found the player already owns that
	/// item; owned results are credited as a share of item 2 instead of the item. Indexed in step
	/// with GiftID and lotteryShowTen.ItemList, and ShowTenItem reads its Length, so it must be set
	/// before a reveal starts.
	/// </summary>
	private bool[] Got;
	/// <summary>
	/// Result ids for the reveal loop; ShowTenItem reads GiftID[count] and sets it back to null
	/// once every entry has been shown.
	/// </summary>
	private int[] GiftID;
	/// <summary>
	/// Per item id, how many results the ten window has revealed so far, owned ones included;
	/// CheckGacha fills it and ShowTenItem turns it into the summary text and then clears it.
	/// </summary>
	private Dictionary<int,int> GiftListInfo = new Dictionary<int, int>();
	/// <summary>
	/// Per item id, how many results were already owned; _OnBuyGacha clears and refills it on each
	/// reply, and ChangeCashaToDiamond lists it.
	/// </summary>
	private Dictionary<int,int> GotGiftListInfo = new Dictionary<int, int>();
	/// <summary>
	/// 1000 pays from GoldCoin and shows the "stone" sprite, 2000 pays from SilverCoin and shows
	/// "money". InitPage sets 1000 when the table's Gold_1 price is zero, else 2000.
	/// </summary>
	private int CostType = 1000;
	/// <summary>
	/// Cashapon group id chosen by InitPage, -1 before that; every table lookup and the BuyGacha
	/// group come from it.
	/// </summary>
	private int LotteryId = -1;
	/// <summary>
	/// Frame countdown for Update: starting at 60, the first refresh comes on the 61st frame, and
	/// after each reset the cycle repeats every 60 frames.
	/// </summary>
	private int clock = 60;
	/// <summary>
	/// Index of the result being revealed; -1 means no reveal is running. ShowTenItem increments it
	/// before use, so the first index shown is 0.
	/// </summary>
	private int count = -1;
	private float WaitTime = 0.5f;
	private CUIMessageBox MsgBox;
	/// <summary>
	/// Purchase guard: BuyOne and BuyTen do nothing while it is true. It is cleared by
	/// OpenOnBuyGacha, a failed balance check, BuyNextOne/BuyNextTen, CancelShowBuy and BackBtn.
	/// </summary>
	private bool OnBuyGacha = false;
	public Texture2D StoneTexture;
	public UIAtlas HeadIcon;
	public UIAtlas ItemIcon;

	private bool ShowBetterLock = false;
	
	public InLotteryPage()
	{
		
	}

	/// <summary>
	/// Writing here changes only the field; the sprites and prices on the panel change only when
	/// SetPanelCostType runs.
	/// </summary>
	public int GetCostType { 
		get { return CostType;}
		set { CostType = value;}
	}
	
	public override void Initialize (UIPageManager manager)
	{
		this.manager = manager;
	}

	public override UIPanel PagePanel {
		get { return panel.transform.GetComponent<UIPanel>();}
	}
	
	public override string Name {
		get { return "InLotteryPage"; }
	}
	
	/// <summary>
	/// An earlier panel is destroyed first, so repeated Show calls never stack two panel instances
	/// under the parent.
	/// </summary>
	public override void Show (UIPageManager.UIPage p)
	{
		if(panel != null)
		{
			GameObject.DestroyImmediate(panel);
		}
		SetupUI(p.PagePanel.gameObject);
	}
	
	public override void Hide ()
	{
		// Clearing panel afterwards in CleanUp stops Update and Resize from touching the destroyed
		// object.
		GameObject.DestroyImmediate(panel);
		CleanUp();
	}

	/// <summary>
	/// Removes only the Contents child, so panel stays non-null and Update keeps refreshing the
	/// countdown.
	/// </summary>
	void FakeHiding()
	{
		GameObject.DestroyImmediate(panel.GetComponent<InLotteryPagePanel>().Contents);
	}
	
	void CleanUp()
	{
		panel = null;
	}

	/// <summary>
	/// Falls back to the scene object named "DownloadManager" when none was assigned; its
	/// DownloadAgent serves the voice downloads in _OnBuyGacha and the picture in ShowBetter.
	/// </summary>
	void Start() {
		if(DMAgent == null)
		{
			
			DMAgent = GameObject.Find("DownloadManager");
		}
	}

	/// <summary>
	/// Must run before InitPage, because InitPage and SetPanelCostType read components of the panel
	/// created here.
	/// </summary>
	void SetupUI(GameObject parent)
	{
		atlasList.Add("F4_RankIconAtlas");
		manager.mainPage.OnBackBtnClick = BackBtn;
		// The back key is routed to BackBtn both through the delegate and by method name; the
		// result windows later swap the named target to Spac and CancelShowBuy restores it.
		manager.SetBackFunction(this.gameObject,"BackBtn");
		manager.mainPage.SetTitleString(6735);
		manager.mainPage.OldHeadingEnable(true);
		manager.mainPage.HeadingBackBtnEnable(true);
		manager.mainPage.SetMainMenuEnble(false);
		manager.mainPage.HeadingEnable(false);
		
		GameObject template = Resources.Load("UI/Prefabs/InLotteryPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, template);
		// The panel buttons call BuyOne/BuyTen directly, so they skip the confirmation dialog
		// built by OnBuyOneBtnClick.
		panel.GetComponent<InLotteryPagePanel>().BuyOneClick = BuyOne;
		panel.GetComponent<InLotteryPagePanel>().BuyTenClick = BuyTen;

		// The teaching overlay is kept in Teach so _OnBuyGacha can destroy it when the first
		// purchase reply arrives.
		Teach = TeachScript.teachScript.ShowTeachInLotteryTeach(manager.GUI2Panel,this.gameObject);
		PagePanel.GetComponent<InLotteryPagePanel>().m_Animation.Play("move_center_R_in");
	}

	void Update()
	{	
		// Runs only while a panel exists; each refresh passes LotteryId so both the panel labels
		// and any open single-result window are updated.
		if(panel != null)
		{
			if(clock == 0)
			{
				updatetime(LotteryId);
				clock = 60;
			}
			clock --;
		}
	}

	/// <summary>
	/// Same countdown refresh as the overload below, but here the single-result cost label is
	/// touched only when CostType is 1000, and it is only ever set to the free text.
	/// </summary>
	private void updatetime()
	{
		if(manager.GetTopPage().Name.CompareTo("InLotteryPage") == 0)
		{
			String Freetime1 = Game.GameApp.Instance.SelfData.GetFreeTime(LotteryId);
			String Time1 = "[FF0000]" + Freetime1 + "[-]";
			if(Freetime1.CompareTo(string.Empty) == 0)
			{
				OnFree();
			}
			else
			{
				panel.GetComponent<InLotteryPagePanel>().FreeTime.text = CommonData.Instance.uiContentTable.FindString(6714).Replace("<$time>",Time1);
			}
			
			if(lotteryShowOne != null && CostType == 1000 &&
				Game.GameApp.Instance.SelfData.GetFreeTime(CostType).CompareTo(string.Empty) == 0)
			{
				lotteryShowOne.BuyNextOneCost.text = CommonData.Instance.uiContentTable.FindString(6716);
			}
		}
	}
	
	/// <summary>
	/// An empty free-time string means a free pull is available, so OnFree replaces the countdown.
	/// Otherwise string 6714 gets "&lt;$time&gt;" replaced by the time.
	/// </summary>
	private void updatetime(int id)
	{
		if(manager.GetTopPage().Name.CompareTo("InLotteryPage") == 0)
		{
			String Freetime1 = Game.GameApp.Instance.SelfData.GetFreeTime(LotteryId);
			// NGUI colour markup: the text between "[FF0000]" and "[-]" is drawn in that colour.
			String Time1 = "[FF0000]" + Freetime1 + "[-]";
			if(Freetime1.CompareTo(string.Empty) == 0)
			{
				OnFree();
			}
			else
			{
				panel.GetComponent<InLotteryPagePanel>().FreeTime.text = CommonData.Instance.uiContentTable.FindString(6714).Replace("<$time>",Time1);
			}
		}
		
		// This part runs even when another page is on top, keeping an open single-result window's
		// next-pull price current. Example: Diamond_1 = 0 and Gold_1 = 300 with no free pull shows
		// "300".
		if(lotteryShowOne != null )
		{
			String Time = Game.GameApp.Instance.SelfData.GetFreeTime(id);
			if(Game.GameApp.Instance.SelfData.GetFreeTime(id).CompareTo(string.Empty) == 0)
			{
				lotteryShowOne.BuyNextOneCost.text = CommonData.Instance.uiContentTable.FindString(6716);
			}
			else
			{
				lotteryShowOne.BuyNextOneCost.text = (CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId) == 0 ? 
				                                      CommonData.Instance.cashaponGroup.Get_Gold_1(LotteryId).ToString() : 
				                                      CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId).ToString() );
			}
		}
	}	
	
	/// <summary>
	/// Replaces the countdown and the single-pull price with the table texts used for a free pull.
	/// </summary>
	public void OnFree()
	{
		panel.GetComponent<InLotteryPagePanel>().FreeTime.text = CommonData.Instance.uiContentTable.FindString(6715);
		panel.GetComponent<InLotteryPagePanel>().BuyOneCost.text = CommonData.Instance.uiContentTable.FindString(6716);
	}
	
	/// <summary>
	/// Must follow Show. Example: Gold_1(id) = 0 gives CostType 1000, any other value gives 2000;
	/// CostType is derived from the argument before LotteryId is stored.
	/// </summary>
	public void InitPage(int id)
	{
		CostType = (CommonData.Instance.cashaponGroup.Get_Gold_1(id) == 0 ? 1000 : 2000);
		
		LotteryId = id;
		SetPanelCostType(LotteryId);
	}
	
	/// <summary>
	/// Fills every label and icon of the panel for one group. Title, text and the big icon use the
	/// id argument, while prices and attachment icons use LotteryId; each call in this class passes
	/// LotteryId, so both agree.
	/// </summary>
	void SetPanelCostType(int id)
	{
		panel.GetComponent<InLotteryPagePanel>().BuyOneCostType.spriteName = CostType == 1000 ? "stone" : "money";
		panel.GetComponent<InLotteryPagePanel>().BuyTenCostType.spriteName = CostType == 1000 ? "stone" : "money";
		
		// Group 3 gets no big icon texture; the FX object is shown in its place.
		if(LotteryId == 3)
		{
			panel.GetComponent<InLotteryPagePanel>().MainIcon.gameObject.SetActive(false);
			panel.GetComponent<InLotteryPagePanel>().FX.SetActive(true);
		}
		else
		{
			// Resize is passed as the load callback and sets the icon's scale once the texture
			// arrives.
			AssetModel.Instance.LoadTexture(panel.GetComponent<InLotteryPagePanel>().MainIcon, CommonData.Instance.cashaponGroup.Get_Icon_Big(id),WebAsync.DType.Png,Name, Resize);
		}
		
		
		panel.GetComponent<InLotteryPagePanel>().BuyOneBtn.text = CommonData.Instance.uiContentTable.FindString(6725);
		panel.GetComponent<InLotteryPagePanel>().BuyTenBtn.text = CommonData.Instance.uiContentTable.FindString(6726);
		
		panel.GetComponent<InLotteryPagePanel>().Title.text = CommonData.Instance.uiContentTable.FindString(CommonData.Instance.cashaponGroup.Get_UIC_Text1(id));
		
		panel.GetComponent<InLotteryPagePanel>().Text.text = CommonData.Instance.uiContentTable.FindString(CommonData.Instance.cashaponGroup.Get_UIC_Text4(id));
		
		// The price shown prefers the diamond price and falls back to the gold price when the
		// diamond price is 0.
		panel.GetComponent<InLotteryPagePanel>().BuyOneCost.text = 
			(CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId) == 0 ? 
			 CommonData.Instance.cashaponGroup.Get_Gold_1(LotteryId).ToString() : 
			 CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId).ToString() );
		
		panel.GetComponent<InLotteryPagePanel>().BuyTenCost.text = 
			(CommonData.Instance.cashaponGroup.Get_Diamond_10(LotteryId) == 0 ? 
			 CommonData.Instance.cashaponGroup.Get_Gold_10(LotteryId).ToString() : 
			 CommonData.Instance.cashaponGroup.Get_Diamond_10(LotteryId).ToString() );
		
		
		// Up to four attachment icons. Each non-empty icon name fills its own fixed slot, so with
		// Icon01 empty and Icon02 set, slot 1 is filled and goodCount ends at 1.
		Game.CashaponGroupTable gct = CommonData.Instance.cashaponGroup;
		int goodCount = 0;
		
		if(gct.Get_Icon01(LotteryId) != string.Empty)
		{
			// The sprite is used with the atlas already on the slot's second child when it is
			// there. Otherwise SearchAtlas looks through atlasList and SetAttachment gets that
			// atlas.
			if(manager.IsSpriteInAtlas(panel.GetComponent<InLotteryPagePanel>().BuyGiftAttachment[0].transform.GetChild(1).GetComponent<UISprite>().atlas,
				gct.Get_Icon01(LotteryId)))
			{
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(0, gct.Get_Icon01(LotteryId), null);
			}
			else
			{
				string _atlasName = manager.SearchAtlas(gct.Get_Icon01(LotteryId),atlasList);
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(0, gct.Get_Icon01(LotteryId),
				                                                              manager.SetAtlasReference(_atlasName));
			}

			goodCount ++;
		}
		if(gct.Get_Icon02(LotteryId) != string.Empty)
		{
			if(manager.IsSpriteInAtlas(panel.GetComponent<InLotteryPagePanel>().BuyGiftAttachment[1].transform.GetChild(1).GetComponent<UISprite>().atlas,
				gct.Get_Icon02(LotteryId)))
			{
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(1, gct.Get_Icon02(LotteryId), null);
			}
			else
			{
				string _atlasName = manager.SearchAtlas(gct.Get_Icon02(LotteryId),atlasList);
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(1, gct.Get_Icon02(LotteryId),
				                                                              manager.SetAtlasReference(_atlasName));
			}
			goodCount ++;
		}
		if(gct.Get_Icon03(LotteryId) != string.Empty)
		{
			if(manager.IsSpriteInAtlas(panel.GetComponent<InLotteryPagePanel>().BuyGiftAttachment[2].transform.GetChild(1).GetComponent<UISprite>().atlas,
				gct.Get_Icon03(LotteryId)))
			{
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(2, gct.Get_Icon03(LotteryId), null);
			}
			else
			{
				string _atlasName = manager.SearchAtlas(gct.Get_Icon03(LotteryId),atlasList);
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(2, gct.Get_Icon03(LotteryId),
				                                                              manager.SetAtlasReference(_atlasName));
			}
			
			goodCount ++;
		}
		if(gct.Get_Icon04(LotteryId) != string.Empty)
		{
			if(manager.IsSpriteInAtlas(panel.GetComponent<InLotteryPagePanel>().BuyGiftAttachment[3].transform.GetChild(1).GetComponent<UISprite>().atlas,
				gct.Get_Icon04(LotteryId)))
			{
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(3, gct.Get_Icon04(LotteryId), null);
			}
			else
			{
				string _atlasName = manager.SearchAtlas(gct.Get_Icon04(LotteryId),atlasList);
				panel.GetComponent<InLotteryPagePanel>().SetBuyGiftAttachment(3, gct.Get_Icon04(LotteryId),
				                                                              manager.SetAtlasReference(_atlasName));
			}
			goodCount ++;
		}
		// goodCount tells the panel how many attachment icons are in use.
		panel.GetComponent<InLotteryPagePanel>().SetItemBuyGiftAttachmentSprite(goodCount);
		
		// Refreshes the countdown now rather than waiting up to 60 frames for Update.
		updatetime(id);
		
	}
	
	/// <summary>
	/// CostType 1000 reads the diamond prices and 2000 the gold prices. Any other cost type, or a
	/// count other than 1 or 10, returns 0; for example, CostType 2000 with 10 returns Gold_10.
	/// </summary>
	private int SelectCost(int CostType,int LotteryCount)
	{
		if(CostType == 1000)
		{
			if(LotteryCount == 1)
			{
				return CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId);
			}
			else if(LotteryCount == 10)
			{
				return CommonData.Instance.cashaponGroup.Get_Diamond_10(LotteryId);
			}
		}
		else if(CostType == 2000)
		{
			if(LotteryCount == 1)
			{
				return CommonData.Instance.cashaponGroup.Get_Gold_1(LotteryId);
			}
			else if(LotteryCount == 10)
			{
				return CommonData.Instance.cashaponGroup.Get_Gold_10(LotteryId);
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Opens a confirmation dialog that later calls BuyOneCallBack or BuyTenCallBack by name on
	/// this object. Button 1 uses string 6750 when a free pull is available and 6749 otherwise,
	/// button 2 uses 6751, and each gets "&lt;$item&gt;" replaced by the group title.
	/// </summary>
	private void OnBuyOneBtnClick(int BtnNum)
	{
		// Set before any request so a failed connection clears the purchase guard.
		manager.OnDealWithFailConnect = OpenOnBuyGacha;
		if(BtnNum == 1)
		{
			
			string Message = string.Empty;
			if(Game.GameApp.Instance.SelfData.GetFreeTime(LotteryId).CompareTo(string.Empty) == 0) 
			{
				Message = CommonData.Instance.uiContentTable.FindString(6750).Replace("<$item>",
					CommonData.Instance.uiContentTable.FindString(CommonData.Instance.cashaponGroup.Get_UIC_Text1(LotteryId)));
			}
			else
			{
				Message = CommonData.Instance.uiContentTable.FindString(6749).Replace("<$item>",
					CommonData.Instance.uiContentTable.FindString(CommonData.Instance.cashaponGroup.Get_UIC_Text1(LotteryId)));
			}
			MsgBox = CDaemon<CUIManager>.Instance.UIDialog(panel.transform, 
				Message, 
				CommonData.Instance.uiContentTable.FindString(1260),CommonData.Instance.offlineContentTable.FindString(5),
				this.gameObject, "BuyOneCallBack");
		}
		else if(BtnNum == 2)
		{
			MsgBox = CDaemon<CUIManager>.Instance.UIDialog(panel.transform, 
				CommonData.Instance.uiContentTable.FindString(6751).Replace("<$item>",
				                                                            CommonData.Instance.uiContentTable.FindString(CommonData.Instance.cashaponGroup.Get_UIC_Text1(LotteryId))), 
				CommonData.Instance.uiContentTable.FindString(1260),CommonData.Instance.offlineContentTable.FindString(5),
				this.gameObject, "BuyTenCallBack");
		}
	}
	
	private void BuyOneCallBack(ResultPacket packet)
	{
		// Only m_id 1 destroys the dialog and buys; any other value does nothing here.
		if(packet.m_id == 1)
		{
			GameObject.DestroyImmediate(MsgBox);
			MsgBox = null;
			BuyOne();
		}
		
		
	}
	
	private void BuyTenCallBack(ResultPacket packet)
	{
		if(packet.m_id == 1)
		{
			GameObject.DestroyImmediate(MsgBox);
			MsgBox = null;
			BuyTen();
		}
		
	}
	
	/// <summary>
	/// Registered as manager.OnDealWithFailConnect so a failed request does not leave OnBuyGacha
	/// stuck at true and block every later purchase.
	/// </summary>
	public void OpenOnBuyGacha()
	{
		OnBuyGacha = false;
	}
	
	/// <summary>
	/// With a free pull available, the request is sent without a balance check. Otherwise
	/// CheckCostType(1) checks the balance and sends it.
	/// </summary>
	public void BuyOne()
	{
		manager.OnDealWithFailConnect = OpenOnBuyGacha;
		GameAudioManager.PlaySound("Sound/SE/Click");
		if(!OnBuyGacha)
		{
			OnBuyGacha = true;
				if(Game.GameApp.Instance.SelfData.GetFreeTime(LotteryId).CompareTo(string.Empty) == 0)
				{
					int ShowBetterRandom = UnityEngine.Random.Range(3,20);
					SetPanelCostType(LotteryId);
					GameAudioManager.PlaySound("Sound/SE/Check");
					
					manager.ShowWaitingBox();
					// The listener is set before the request so the reply reaches _OnBuyGacha.
					Game.GameApp.Instance.MsgHandler.Listener.OnBuyGacha = _OnBuyGacha;
					
					if(CostType == 1000)
					{
						Game.GameApp.Instance.MsgHandler.BuyGacha((Game.GachaGroupType)LotteryId,1);
					}
					else if(CostType == 2000)
					{
						Game.GameApp.Instance.MsgHandler.BuyGacha((Game.GachaGroupType)LotteryId,1);
					}
				}
				else
				{
					CheckCostType(1);
				}
		}
	}
	
	/// <summary>
	/// A ten-pull always goes through the balance check; there is no free ten-pull path.
	/// </summary>
	public void BuyTen()
	{
		manager.OnDealWithFailConnect = OpenOnBuyGacha;
		GameAudioManager.PlaySound("Sound/SE/Click");
		if(!OnBuyGacha)
		{
			OnBuyGacha = true;
						CheckCostType(10);
		}
	}

	/// <summary>
	/// Handles the server's gacha reply for both pull sizes. The owned flags in Got are filled
	/// before any window opens, because the reveal loop and the conversion box read them.
	/// </summary>
	void _OnBuyGacha(WebMsg msg)
	{
		if(Teach!= null)
		{
			GameObject.DestroyImmediate(Teach);
		}
		
		Game.BuyGachaMsg recvMsg = (Game.BuyGachaMsg)msg;
		bool mSvoice = false;
		// CheckCostType sends 11 when asked for 10, so a ten-pull reply carries 11 ids; any other
		// count takes the single-result path, which reads only index 0.
		if(recvMsg.m_gachaList.Count == 11)
		{

			if(GotGiftListInfo.Count > 0)
			{
				GotGiftListInfo.Clear();
			}
			Got = new bool[recvMsg.m_gachaList.Count];
			
			// Pending voice downloads are kept per account in PlayerPrefs as a JSON list under
			// AccountID + "DownloadingVoiceList"; when nothing usable is stored the cast gives
			// null and an empty list is used.
			List<object> DownloadingVoiceList = Json.Deserialize(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", string.Empty)) as List<object>;
			if(DownloadingVoiceList == null)
			{
				DownloadingVoiceList = new List<object>();
			}
			
			for(int i = 0; i < recvMsg.m_gachaList.Count; i ++)
			{
				Got[i] = true;

				// An owned result is tallied in GotGiftListInfo and credits item 2 by Diamond_1 /
				// 3 with integer division, e.g. Diamond_1 = 100 gives 33.
				Got[i] = CheckCashaBeGet(recvMsg.m_gachaList[i]);
				
				if(Got[i])
				{
						if(GotGiftListInfo.ContainsKey(recvMsg.m_gachaList[i]))
						{
							GotGiftListInfo[recvMsg.m_gachaList[i]] += 1;
						}
						else
						{
							GotGiftListInfo.Add(recvMsg.m_gachaList[i],1);
						}

						Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(2,
							CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId) / 3);
				}
				else
				{
					Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(recvMsg.m_gachaList[i],1);

					// Ids strictly between 1000000 and 2000000 are voice items. The name is added
					// to the pending list and fetched, and a successful fetch removes it and
					// rewrites PlayerPrefs, so the stored list keeps only unfinished downloads.
					if(recvMsg.m_gachaList[i] > 1000000 && recvMsg.m_gachaList[i]< 2000000)
					{
						mSvoice = true;
						string voiceFileName = CommonData.Instance.GiftListTable.Get_ItemName(recvMsg.m_gachaList[i]);
						DownloadingVoiceList.Add(voiceFileName);
						base.StartCoroutine(AssetModel.Instance.GetAsset(voiceFileName,
						                (UnityEngine.Object asset)=> {
							if(asset != null)
							{
								DownloadingVoiceList.Remove(voiceFileName);
								PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
							}
						}
						                ));
						
						// The item name must contain '-': the number before it is the idol id. For
						// a name "12-3", idol 12's "12-1" voice is fetched too when it is not yet
						// unlocked.
						int _sfu = Convert.ToInt32(voiceFileName.Substring(0,voiceFileName.IndexOf('-')));
						string _basicVoice = _sfu.ToString()+"-1";
						if(!Game.GameApp.Instance.SelfData.GetIdolCallDataByID(_sfu).IsUnlockVoice(_basicVoice))
						{
							DownloadingVoiceList.Add(_basicVoice);
							base.StartCoroutine(AssetModel.Instance.GetAsset(_basicVoice,
						                (UnityEngine.Object asset)=> {
									if(asset != null)
									{
										DownloadingVoiceList.Remove(_basicVoice);
										PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
									}
								}
						                ));
						}
					}
					
				}
			}
			
			// Saves the pending list after the loop, so downloads still in flight are recorded
			// before their callbacks run.
			PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
			
			int moneyType = CommonData.Instance.CashaponGroupTable.Get_Item(LotteryId);
			// Credits the group's Get_Item id once per result received, 11 for a ten-pull.
			Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(moneyType,recvMsg.m_gachaList.Count);
			BuyTenEvent(recvMsg.m_gachaList.ToArray());

			if(recvMsg.m_gachaList.Count != 0)
			{
				if(recvMsg.m_gachaList.Count == 1)
				{
					if(checkLoadVocie(recvMsg.m_gachaList[0]))
					{
						UnityEngine.Debug.Log("downloadName:" + GetVoice(recvMsg.m_gachaList[0]));
						UnityEngine.Debug.Log("recvMsg.m_gachaList[0]:" + recvMsg.m_gachaList[0]);
						DMAgent.GetComponent<DownloadAgent>().Download(
							GetVoice(recvMsg.m_gachaList[0]),
							OnComplete,OnError,
							WebAsync.DType.Voice,"InLotteryPage");
					}

				}
				else
				{
					// Voice and audio ids, as decided by checkLoadVocie, are reduced to unique
					// file names and sent to the DownloadAgent as one list.
					List<string> _downloadList = new List<string>();
					
					foreach(int m in recvMsg.m_gachaList)
					{
						bool _checkDownload = checkLoadVocie(m);
						if(_checkDownload)
						{
							string getStr = GetVoice(m);
							UnityEngine.Debug.Log("getStr:" + getStr);
							UnityEngine.Debug.Log("id:" + m);
							if(!_downloadList.Contains(getStr))
							{
								_downloadList.Add(getStr);
							}
						}
					}
					
					if(_downloadList.Count != 0)
					{
						foreach(string item in _downloadList)
						{
							Debug.Log("item:" + item);
						}
						
						DMAgent.GetComponent<DownloadAgent>().DownloadWithList(_downloadList,
		                             null,OnComplete,OnError,OnListComplete,
		                             WebAsync.DType.Voice,"IdolPagePanel");
					}
				}
			}
		}
		else
		{
			if(GotGiftListInfo.Count > 0)
			{
				GotGiftListInfo.Clear();
			}
			// Single result: only index 0 is checked, credited and queued, in the same way as in
			// the ten-pull loop above.
			Got = new bool[]{true};
			Got[0] = CheckCashaBeGet(recvMsg.m_gachaList[0]);
			if(Got[0])
			{
					GotGiftListInfo.Add(recvMsg.m_gachaList[0],1);

				Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(2,
					CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId) / 3);
			}
			else
			{
				Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(recvMsg.m_gachaList[0],1);

				// The pending list is loaded only on this path, because an owned result queues no
				// download.
				List<object> DownloadingVoiceList = Json.Deserialize(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", string.Empty)) as List<object>;
				if(DownloadingVoiceList == null)
				{
					DownloadingVoiceList = new List<object>();
				}

				if(recvMsg.m_gachaList[0] > 1000000 && recvMsg.m_gachaList[0]< 2000000)
				{
					mSvoice = true;
					string voiceFileName = CommonData.Instance.GiftListTable.Get_ItemName(recvMsg.m_gachaList[0]);
					DownloadingVoiceList.Add(voiceFileName);

					base.StartCoroutine(AssetModel.Instance.GetAsset(voiceFileName,
					                (UnityEngine.Object asset)=> {
						if(asset != null)
						{
							DownloadingVoiceList.Remove(voiceFileName);
							PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
						}
					}
					                ));
					
					int _sfu = Convert.ToInt32(voiceFileName.Substring(0,voiceFileName.IndexOf('-')));
					string _basicVoice = _sfu.ToString()+"-1";
					if(!Game.GameApp.Instance.SelfData.GetIdolCallDataByID(_sfu).IsUnlockVoice(_basicVoice))
					{
						DownloadingVoiceList.Add(_basicVoice);
						base.StartCoroutine(AssetModel.Instance.GetAsset(_basicVoice,
					                (UnityEngine.Object asset)=> {
							if(asset != null)
							{
								DownloadingVoiceList.Remove(_basicVoice);
								PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
							}
						}
					                ));
					}
				}

				PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "DownloadingVoiceList", Json.Serialize(DownloadingVoiceList));
			}
			
			
			int moneyType = CommonData.Instance.CashaponGroupTable.Get_Item(LotteryId);
			Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(moneyType,1);
			
			// An empty free time after the reply means this pull was the free one, so the stored
			// free time for LotteryId becomes now plus Countdown seconds, as a timestamp.
			if(Game.GameApp.Instance.SelfData.GetFreeTime(LotteryId) == string.Empty)
			{
				Game.GameApp.Instance.SelfData.FreeGachaTime[LotteryId].FreeGachaTime = GLib.GUtTime.DateTimeToTimeStamp(DateTime.Now.AddSeconds(CommonData.Instance.cashaponGroup.Get_Countdown(LotteryId)));
			}
			// Refreshes the panel so the price and free labels reflect the new free-time state.
			SetPanelCostType(LotteryId);
			BuyOneEvent(recvMsg.m_gachaList[0]);
		}

		// Resets the idol call manager when at least one voice item was received.
		if(mSvoice)
		{
			CDaemon< IdolCallManager>.Instance.ResetIdolCall();
		}

	}

	void OnListComplete()
	{
		Debug.Log("==================== Agent OnListComplete");
	}
	
	/// <summary>
	/// Compares the balance with GetCostCount, sends 11 for a ten-pull, and afterwards points
	/// OnDealWithFailConnect to BackBtn, so a failed connection leaves the page. Example: GoldCoin
	/// 250 against a price of 300 shows the shortage dialog and clears the guard.
	/// </summary>
	private void CheckCostType(int LotteryCount)
	{
		if(CostType == 1000)
		{
			if(Game.GameApp.Instance.SelfData.GoldCoin >= GetCostCount(LotteryCount, LotteryId))
			{
				manager.ShowWaitingBox();
				GameAudioManager.PlaySound("Sound/SE/Check");
				Game.GameApp.Instance.MsgHandler.Listener.OnBuyGacha = _OnBuyGacha;
				if(LotteryCount == 10)
				{
					LotteryCount ++;
				}
				Game.GameApp.Instance.MsgHandler.BuyGacha((Game.GachaGroupType)LotteryId,LotteryCount);
				manager.OnDealWithFailConnect = BackBtn;
			}
			else
			{
				StartCoroutine(ShowNotCost());
				OnBuyGacha = false;
			}						
		}
		else if(CostType == 2000)
		{
			if(Game.GameApp.Instance.SelfData.SilverCoin >= GetCostCount(LotteryCount, LotteryId))
			{
				manager.ShowWaitingBox();
				GameAudioManager.PlaySound("Sound/SE/Check");
				Game.GameApp.Instance.MsgHandler.Listener.OnBuyGacha = _OnBuyGacha;
				if(LotteryCount == 10)
				{
					LotteryCount ++;
				}
				Game.GameApp.Instance.MsgHandler.BuyGacha((Game.GachaGroupType)LotteryId,LotteryCount);
				manager.OnDealWithFailConnect = BackBtn;
			}
			else
			{
				StartCoroutine(ShowNotCost());
				OnBuyGacha = false;
			}						
		}
	}
	
	/// <summary>
	/// Waits 0.3 s, then opens the shortage dialog that matches CostType; other cost types open
	/// nothing.
	/// </summary>
	private IEnumerator ShowNotCost()
	{
		yield return new WaitForSeconds(0.3f);
		if(CostType == 1000)
		{
			manager.ShowGoldNotEnough();
		}
		else if(CostType == 2000)
		{
			manager.ShowSilverNotEnough();
		}
	}
	
	/// <summary>
	/// Uses the gold price when it is non-zero, else the diamond price; for example, Gold_10 = 0
	/// and Diamond_10 = 2800 returns 2800. Counts other than 1 or 10 return 0.
	/// </summary>
	private int GetCostCount(int LotteryCount,int id)
	{
		if(LotteryCount == 1)
		{
			return CommonData.Instance.cashaponGroup.Get_Gold_1(id) == 0 ? 
				CommonData.Instance.cashaponGroup.Get_Diamond_1(id) : 
				CommonData.Instance.cashaponGroup.Get_Gold_1(id) ;
		}
		else if(LotteryCount == 10)
		{
			return CommonData.Instance.cashaponGroup.Get_Gold_10(id) == 0 ? 
				CommonData.Instance.cashaponGroup.Get_Diamond_10(id) : 
					CommonData.Instance.cashaponGroup.Get_Gold_10(id) ;
		}
		return 0;
	}
	
	/// <summary>
	/// Closes the waiting box and opens the single-result window under GUI2Panel at z -580, keeping
	/// it in lotteryShowOne so updatetime and ChangeCashaToDiamond can reach it; ShowTeach runs one
	/// second later.
	/// </summary>
	private void BuyOneEvent(int id)
	{
		manager.CloseWaitingBox();
		GameObject template = Resources.Load("UI/Prefabs/LotteryShowOne") as GameObject;
		GameObject ShowOneObject = NGUITools.AddChild(manager.GUI2Panel, template);
		ShowOneObject.transform.localPosition = new Vector3(0f, 0f, -580f);
		lotteryShowOne = ShowOneObject.GetComponent<LotteryShowOne>();
		Invoke("ShowTeach",1f);
	
		// For a plain item, with IdolItem 0, the window's UITexture is swapped for a UISprite from
		// ItemIcon or a searched atlas and the overlay icon is hidden; for an idol item, the head
		// picture is loaded and the item picture shows as the overlay.
		if(CommonData.Instance.GiftListTable.Get_IdolItem(id) == 0)
		{
			GameObject.DestroyImmediate(lotteryShowOne.MainIcon.GetComponent<UITexture>());
			UISprite mItemSprite = lotteryShowOne.MainIcon.AddComponent<UISprite>();
			if(manager.IsSpriteInAtlas(ItemIcon,
				CommonData.Instance.GiftListTable.Get_PicName(id)))
			{
				mItemSprite.atlas = ItemIcon;
			}
			else
			{
				string _atlasName = manager.SearchAtlas(CommonData.Instance.GiftListTable.Get_PicName(id),atlasList);
				mItemSprite.atlas = manager.SetAtlasReference(_atlasName);
			}
			mItemSprite.spriteName = CommonData.Instance.GiftListTable.Get_PicName(id);
			
			lotteryShowOne.ItemIcon.gameObject.SetActive(false);
		}
		else
		{
			AssetModel.Instance.LoadTexture(lotteryShowOne.MainIcon.GetComponent<UITexture>(), 
			                                CommonData.Instance.boysDataTable.Get_HeadPic(CommonData.Instance.GiftListTable.Get_IdolItem(id)),
			                                WebAsync.DType.Png,Name);
			lotteryShowOne.ItemIcon.spriteName = CommonData.Instance.GiftListTable.Get_PicName(id);
			lotteryShowOne.ItemIcon.gameObject.SetActive(true);
		}
		
		lotteryShowOne.SetBuyOneMode = true;
		lotteryShowOne.ItemName.text = CommonData.Instance.uiContentTable.FindString(
			int.Parse(CommonData.Instance.GiftListTable.Get_UIC(id)));
		
		if(Game.GameApp.Instance.SelfData.GetFreeTime(LotteryId).CompareTo(string.Empty) == 0) 
		{
			lotteryShowOne.BuyNextOneCost.text = CommonData.Instance.uiContentTable.FindString(6716);
		}
		else
		{
			// Cost type 1000 or 2000 shows SelectCost for one pull; any other type falls back to
			// "99999" and the "Error" sprite.
			lotteryShowOne.BuyNextOneCost.text = (CostType == 1000 ? 
				                                      SelectCost(CostType,1).ToString() : 
				                                      (CostType == 2000 ? SelectCost(CostType,1).ToString() : "99999"));
		}
		lotteryShowOne.BuyNextOneCost.color = (CostType == 1000 ? new Color(146/255f,243/255f,249/255f) : 
			(CostType == 2000 ? new Color(253/255f,248/255f,109/255f) : new Color(146/255f,243/255f,249/255f)));
		lotteryShowOne.BuyNextOneCostType.spriteName = (CostType == 1000 ? "F4_p139" : 
			(CostType == 2000 ? "F4_p140" : "Error" ));
		
		lotteryShowOne.Cancel = CancelShowBuy;
		lotteryShowOne.BuyNextOne = BuyNextOne;
		lotteryShowOne.SetItemLevel(CommonData.Instance.GiftListTable.Get_Star(id));
		
		GameAudioManager.PlaySound("Sound/SE/Score04");
		// Spac is empty, so the back key does nothing while a result window is open.
		manager.SetBackFunction(this.gameObject,"Spac");

		
		// A result above 10000 that is not owned runs the reveal loop on that one id:
		// lotteryShowTen is null, so CheckGacha skips slot drawing and goes to ShowBetter. An
		// owned one opens the conversion box after 2 s.
		if(id > 10000)
		{
			if(!Got[0])
			{
				GiftID = new int[]{id};
				ShowTenItem();
			}
			else
			{
				Invoke("ChangeCashaToDiamond",2);
			}
		}
	}
	
	/// <summary>
	/// Opens the ten-result window with the next-ten price, stores every id in GiftID and starts
	/// the reveal. The slots fill one by one as CheckGacha runs.
	/// </summary>
	private void BuyTenEvent(int[] id)
	{
		manager.CloseWaitingBox();
		GameObject template = Resources.Load("UI/Prefabs/LotteryShowTen") as GameObject;
		GameObject BuyTenObject = NGUITools.AddChild(manager.GUI2Panel, template);
		BuyTenObject.transform.localPosition = new Vector3(0f, 0f, -580f);
		lotteryShowTen = BuyTenObject.GetComponent<LotteryShowTen>();
		
		lotteryShowTen.Cancel = CancelShowBuy;
		lotteryShowTen.BuyNextTen = BuyNextTen;
		
		if(CostType == 1000)
		{
			lotteryShowTen.BuyNextCostType.spriteName = "F4_p139";
			lotteryShowTen.BuyNextCost.color = new Color(146/255f,243/255f,249/255f);
			lotteryShowTen.BuyNextCost.text = SelectCost(CostType,10).ToString();
		}
		else if(CostType == 2000)
		{
			lotteryShowTen.BuyNextCostType.spriteName = "F4_p140";
			lotteryShowTen.BuyNextCost.color = new Color(253/255f,248/255f,109/255f);
			lotteryShowTen.BuyNextCost.text = SelectCost(CostType,10).ToString();
		}
		
		GiftID = id;
		// Swaps the opening effect for the loop effect after 1.5 s.
		Invoke("CloacFX",1.5f);
		ShowTenItem();
		manager.SetBackFunction(this.gameObject,"Spac");
	}
	
	void CloacFX()
	{
		// The window may have been closed within those 1.5 s, so a missing window is skipped.
		if(lotteryShowTen != null)
		{
			lotteryShowTen.FX.SetActive(false);
			lotteryShowTen.LoopFX.SetActive(true);
		}
	}
	
	/// <summary>
	/// Each call advances count. With 11 results, calls at count 0 to 10 start CheckGacha, and the
	/// 12th call, at count 11, ends the reveal and resets count, GiftListInfo and GiftID for the
	/// next purchase.
	/// </summary>
	private void ShowTenItem()
	{
		count ++;
		if(count >= Got.Length)
		{
			if(lotteryShowTen != null)
			{
				lotteryShowTen.Btn.SetActive(true);
				string mShowInfoString = string.Empty;
				// Builds the summary as one "name  Xcount" line per distinct item id.
				foreach(KeyValuePair<int,int> giftInfo in GiftListInfo)
				{
					mShowInfoString += CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(giftInfo.Key));
					mShowInfoString += "  X";
					mShowInfoString += giftInfo.Value;
					mShowInfoString += "\n";
				}
				GameObject TheGiftListBox = ShowGiftListBox(mShowInfoString);
				TheGiftListBox.GetComponent<GiftListBox>().SetLocalPosition(new Vector3(0f,0f,-620f));
				// For CostType 1000, when any result was owned, closing the summary opens the
				// conversion box.
				for(int i = 0;i < Got.Length; i ++)
				{
					if(CostType == 1000 && Got[i])
					{
						TheGiftListBox.GetComponent<GiftListBox>().OnCloseFunc = ChangeCashaToDiamond;
					}
				}
			}
			else if(lotteryShowOne != null)
			{
				Got = null;
			}
			count = -1;
			GiftListInfo.Clear();
			GiftID = null;
		}
		else
		{
			if(GiftID != null)
			{
				// Started by name so BuyNextTen and CancelShowBuy can stop it with
				// StopCoroutine("CheckGacha").
				StartCoroutine("CheckGacha", GiftID[count]);
			}
		}
	}
	
	/// <summary>
	/// Draws slot count for one id, then waits WaitTime and either opens ShowBetter or calls
	/// ShowTenItem for the next slot. ShowTenItem and CheckGacha call each other until every result
	/// is shown; only the first slot waits an extra second.
	/// </summary>
	IEnumerator CheckGacha(int id)
	{
		if(count == 0)
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		if(lotteryShowTen != null)
		{
			if(CommonData.Instance.GiftListTable.Get_IdolItem(id) == 0)
			{
				// In each slot, child 1 is the main image and child 2 the overlay icon; a plain
				// item swaps the image's UITexture for a UISprite.
				GameObject.DestroyImmediate(lotteryShowTen.ItemList[count].transform.GetChild(1).GetComponent<UITexture>());
				UISprite MainIcon = lotteryShowTen.ItemList[count].transform.GetChild(1).gameObject.AddComponent<UISprite>();
				if(manager.IsSpriteInAtlas(ItemIcon,
					CommonData.Instance.GiftListTable.Get_PicName(id)))
				{
					MainIcon.atlas = ItemIcon;
				}
				else
				{
					string _atlasName = manager.SearchAtlas(CommonData.Instance.GiftListTable.Get_PicName(id),atlasList);
					MainIcon.atlas = manager.SetAtlasReference(_atlasName);
				}
				MainIcon.spriteName = CommonData.Instance.GiftListTable.Get_PicName(id);

				
				lotteryShowTen.ItemList[count].transform.GetChild(2).GetComponent<UISprite>().gameObject.SetActive(false);
			}
			else
			{
				AssetModel.Instance.LoadTexture(lotteryShowTen.ItemList[count].transform.GetChild(1).GetComponent<UITexture>(), 
				                                CommonData.Instance.boysDataTable.Get_HeadPic(CommonData.Instance.GiftListTable.Get_IdolItem(id)),
				                                WebAsync.DType.Png,Name);
				lotteryShowTen.ItemList[count].transform.GetChild(2).GetComponent<UISprite>().spriteName = CommonData.Instance.GiftListTable.Get_PicName(id);
				lotteryShowTen.ItemList[count].transform.GetChild(2).GetComponent<UISprite>().gameObject.SetActive(true);
			}
			
			GameAudioManager.PlaySound("Sound/SE/Score04");
			lotteryShowTen.ItemList[count].SetActive(true); 

			
			if(GiftListInfo.ContainsKey(id))
			{
				GiftListInfo[id] ++;
			}
			else
			{
				GiftListInfo.Add(id,1);
			}
		}

		// A result not yet owned with an id above 10000 pauses the loop in ShowBetter until
		// CancelShowBetter resumes it. Every other result, owned or id up to 10000, moves straight
		// on.
		if(!Got[count] && id > 10000)
		{
			yield return new WaitForSeconds(WaitTime);
				StartCoroutine(ShowBetter(id));
		}
		else if(Got[count] || id < 10001)
		{
			yield return new WaitForSeconds(WaitTime);
			ShowTenItem();
		}
	}
	
	void OnComplete(string fileName)
	{
		Debug.Log("Agent OnComplete:" + fileName);
	}
	
	void OnError(string msg)
	{
		Debug.Log("Agent OnError:" + msg);
	}
	
	/// <summary>
	/// Owned checks by range: above 1000000 up to 2000000 looks in the matching idol's unlocked
	/// voices, up to 3000000 in unlocked audio, and up to 5000000 in bought photos. Any other id
	/// counts as not owned.
	/// </summary>
	private bool CheckCashaBeGet(int id)
	{
		if(id > 1000000 && id <= 2000000)
		{
			string ID = CommonData.Instance.GiftListTable.Get_ItemName(id);
			foreach(Game.IdolCallData ICD in Game.GameApp.Instance.SelfData.IdolCallDataList)
			{
				if(CommonData.Instance.GiftListTable.Get_IdolItem(id) == ICD.IdolID)
				{
					if(ICD.UnLockVoiceList.Contains(ID))
					{
						return true;
					}
				}
			}
		}
		else if(id > 2000000 && id <= 3000000)
		{
			string ID = CommonData.Instance.GiftListTable.Get_ItemName(id);
			foreach(Game.IdolCallData ICD in Game.GameApp.Instance.SelfData.IdolCallDataList)
			{
				if(CommonData.Instance.GiftListTable.Get_IdolItem(id) == ICD.IdolID)
				{
					if(ICD.UnLockAudioList.Contains(ID))
					{
						return true;
					}
				}
			}
		}
		else if(id > 3000000 && id <= 5000000)
		{
			string ID = CommonData.Instance.GiftListTable.Get_ItemName(id);
			if(Game.GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(ID))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Shows the conversion of owned results. In the ten window, each owned slot shows StoneTexture
	/// and the amount is owned count × (Diamond_1 / 3); for example, 2 owned at Diamond_1 = 300
	/// shows 200, matching the credits made in _OnBuyGacha.
	/// </summary>
	private void ChangeCashaToDiamond()
	{
		
		string mGotListInfo = string.Empty;
		if(lotteryShowTen != null)
		{
			
			int ShowBox = 0;
			for(int i = 0; i < Got.Length; i ++)
			{
				if(Got[i])
				{
					ShowBox ++;
					lotteryShowTen.ItemList[i].transform.GetChild(1).GetComponent<UITexture>().mainTexture = StoneTexture;
					lotteryShowTen.ItemList[i].transform.GetChild(2).gameObject.SetActive(false);
				}
			}
			ShowBox *= CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId) / 3;
			
			foreach(KeyValuePair<int,int> GotListInfo in GotGiftListInfo)
			{
				mGotListInfo += CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(GotListInfo.Key));
				// The count suffix is added only for items owned more than once.
				if(GotListInfo.Value > 1)
				{
					mGotListInfo += "  X" + GotListInfo.Value;
				}
				mGotListInfo += "\n";
			}
			
			GameObject TheGiftListBox = ShowChangeToDiamondGiftListBox(mGotListInfo,ShowBox);
			TheGiftListBox.transform.localPosition = new Vector3(0f,0f,-620f);
		}
		else if(lotteryShowOne != null)
		{
			lotteryShowOne.MainIcon.GetComponent<UITexture>().mainTexture = StoneTexture;
			lotteryShowOne.ItemIcon.gameObject.SetActive(false);
			lotteryShowOne.gift_loop.SetActive(false);
			// A single result gives one share, Diamond_1 / 3.
			int ShowBox = CommonData.Instance.cashaponGroup.Get_Diamond_1(LotteryId) / 3;
			foreach(KeyValuePair<int,int> GotListInfo in GotGiftListInfo)
			{
				mGotListInfo += CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Get_UIC(GotListInfo.Key));
				if(GotListInfo.Value > 1)
				{
					mGotListInfo += "  X" + GotListInfo.Value;
				}
				mGotListInfo += "\n";
			}
			
			GameObject TheGiftListBox = ShowChangeToDiamondGiftListBox(mGotListInfo,ShowBox);
			TheGiftListBox.transform.localPosition = new Vector3(0f,0f,-620f);
		}
	}

	/// <summary>
	/// Hides the open window's loop effect and adds the LotteryShowBatter view as its child at z
	/// -200. Its picture is downloaded straight into its texture, and the back key is pointed at
	/// its "cancel".
	/// </summary>
	private IEnumerator ShowBetter(int id)
	{
		if(lotteryShowTen != null)
		{
			lotteryShowTen.LoopFX.transform.gameObject.SetActive(false);
		}
		else if(lotteryShowOne != null)
		{
			lotteryShowOne.gift_loop.SetActive(false);
		}
		GameObject showBatterTemplate = Resources.Load("UI/Prefabs/LotteryShowBatter") as GameObject;
		GameObject m_LotteryShowBatter = NGUITools.AddChild(lotteryShowTen != null ? lotteryShowTen.gameObject : lotteryShowOne.gameObject, showBatterTemplate);
		m_LotteryShowBatter.transform.localPosition = new Vector3(0f, 0f, -200f);
		lotteryShowBatter = m_LotteryShowBatter.GetComponent<LotteryShowBatter>();

		lotteryShowBatter.GetComponent<LotteryShowBatter>().Cancel = CancelShowBetter;

		Debug.Log("id:" + id);
		string mBetterPic = GetBetterPic(id);
		Debug.Log("showBetter:" + mBetterPic);
		
		// Pairs with CancelBundleDownloadStatus in CancelShowBetter.
		AssetModel.Instance.CheckBundleDownloadStatus("ShowBetter");
		
		DMAgent.GetComponent<DownloadAgent>().DownloadWithTexture(lotteryShowBatter.GetComponent<LotteryShowBatter>().MainTexTure,
			GetBetterPic(id),
			OnComplete,OnError,
			WebAsync.DType.Jpg,"ShowBetter");
		
		lotteryShowBatter.GetComponent<LotteryShowBatter>().ItemName.text = CommonData.Instance.uiContentTable.FindString(int.Parse(CommonData.Instance.GiftListTable.Get_UIC(id)));
		lotteryShowBatter.SetItemLevel(CommonData.Instance.GiftListTable.Get_Star(id));
		
		manager.SetBackFunction(m_LotteryShowBatter,"cancel");
		
		// Yields once so StartCoroutine can run it; the reveal stays paused because only
		// CancelShowBetter calls ShowTenItem again.
		yield return 0;
	}
	
	/// <summary>
	/// True only for ids strictly inside (1000000, 2000000) or (2000000, 3000000); for example,
	/// 1500000 gives true, while 2000000 and photo ids give false.
	/// </summary>
	bool checkLoadVocie(int id)
	{
		bool returnType = false;
		
		if(id > 1000000 && id < 2000000 )
		{
			returnType = true;
		}
		else if(id > 2000000 && id < 3000000)
		{
			returnType = true;
		}
		else if(id > 3000000 && id < 5000000)
		{
			returnType = false;
		}
		
		return returnType;
	}
	
	/// <summary>
	/// Voice and audio ids use the first entry of the idol's Pic04List, photo ids use the item
	/// name, and any other id gets an empty name.
	/// </summary>
	string GetBetterPic(int id)
	{
		string BetterPicName = string.Empty;
		if(id > 1000000 && id < 2000000)
		{
			BetterPicName = CommonData.Instance.boysDataTable.Get_Pic04List(CommonData.Instance.GiftListTable.Get_IdolItem(id))[0];
		}
		else if(id > 2000000 && id < 3000000)
		{
			BetterPicName = CommonData.Instance.boysDataTable.Get_Pic04List(CommonData.Instance.GiftListTable.Get_IdolItem(id))[0];
		}
		else if(id > 3000000 && id < 5000000)
		{
			BetterPicName = CommonData.Instance.GiftListTable.Get_ItemName(id);
		}
		return BetterPicName;
	}
	
	string GetVoice(int id)
	{
		
		return CommonData.Instance.GiftListTable.Get_ItemName(id);
	}
	
	/// <summary>
	/// Opens the summary box under GUI2Panel and returns it so the caller can set its position and
	/// close handler.
	/// </summary>
	private GameObject ShowGiftListBox(string s)
	{
		GameObject template = Resources.Load("UI/Prefabs/GiftListBox") as GameObject;
		GameObject GiftListBox = NGUITools.AddChild(manager.GUI2Panel, template);
		GiftListBox.GetComponent<GiftListBox>().InfoLabel.text = s;
		GiftListBox.GetComponent<GiftListBox>().InfoLabel.gameObject.transform.localScale = 
		new Vector3(35f, 35f, 1f);
		return GiftListBox;
	}
	
	/// <summary>
	/// Opens the conversion box with titles from strings 234 and 235, the owned-item list and the
	/// amount.
	/// </summary>
	private GameObject ShowChangeToDiamondGiftListBox(string s,int amount)
	{
		GameObject template = Resources.Load("UI/Prefabs/ShowBox") as GameObject;
		GameObject GiftListBox = NGUITools.AddChild(manager.GUI2Panel, template);
		GiftListBox.GetComponent<ShowBox>().Title.text = CommonData.Instance.uiContentTable.FindString(234);
		GiftListBox.GetComponent<ShowBox>().Tip.text = CommonData.Instance.uiContentTable.FindString(235);
		GiftListBox.GetComponent<ShowBox>().Message.text = s;
		GiftListBox.GetComponent<ShowBox>().Amount.text = amount.ToString();
		return GiftListBox;
	}
	
	/// <summary>
	/// Adds a bare LotteryShowOne window at z -5 without filling it or keeping a reference; type is
	/// not read.
	/// </summary>
	public void Special(int type)
	{
		GameObject template = Resources.Load("UI/Prefabs/LotteryShowOne") as GameObject;
		GameObject ShowBoxObject = NGUITools.AddChild(manager.GUI2Panel, template);
		ShowBoxObject.transform.localPosition = new Vector3(0f, 0f, -5f);
	}
	
	/// <summary>
	/// Clearing lotteryShowOne first stops updatetime and ChangeCashaToDiamond from writing to the
	/// destroyed window. The guard is cleared because BuyOne returns early while it is set.
	/// </summary>
	public void BuyNextOne(GameObject Obj)
	{
		GameAudioManager.PlaySound("Sound/SE/Check");
		GameObject.DestroyImmediate(Obj);
		lotteryShowOne = null;
		OnBuyGacha = false;
		BuyOne();
	}
	
	public void BuyNextTen(GameObject Obj)
	{
		GameAudioManager.PlaySound("Sound/SE/Check");
		GameObject.DestroyImmediate(Obj);
		// Stops any pending reveal so it cannot write into the destroyed window.
		base.StopCoroutine("CheckGacha");
		OnBuyGacha = false;
		BuyTen();
	}
	
	/// <summary>
	/// Closes whichever result window is open and resets all reveal state, so the next purchase
	/// starts from count -1 with an empty GiftListInfo. It then restores BackBtn as the back
	/// target.
	/// </summary>
	public void CancelShowBuy(GameObject Obj)
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		GameObject.DestroyImmediate(Obj);
		lotteryShowTen = null;
		lotteryShowOne = null;
		lotteryShowBatter = null;
		OnBuyGacha = false;
		count = -1;
		GiftListInfo.Clear();
		GiftID = null;
		manager.SetBackFunction(this.gameObject,"BackBtn");
		
		TeachScript.teachScript.ShowTeachInLotteryTeachBack(manager.GUI2Panel,manager);
		
		base.StopCoroutine("CheckGacha");
	}
	
	/// <summary>
	/// Restores the window's loop effect and the Spac back target, then resumes the reveal with
	/// ShowTenItem.
	/// </summary>
	public void CancelShowBetter(GameObject Obj)
	{
		if(lotteryShowTen != null)
		{
			lotteryShowTen.LoopFX.transform.gameObject.SetActive(true);
		}
		else if(lotteryShowOne != null)
		{
			lotteryShowOne.gift_loop.SetActive(true);
		}
		GameAudioManager.PlaySound("Sound/SE/Click");
		GameObject.DestroyImmediate(Obj);
		lotteryShowBatter = null;
		manager.SetBackFunction(this.gameObject,"Spac");
		ShowTenItem();
		
		AssetModel.Instance.CancelBundleDownloadStatus();
	}
	
	public void TeachCancel()
	{
		// Requires an open single-result window; lotteryShowOne must not be null.
		CancelShowBuy(lotteryShowOne.gameObject);
	}
	
	/// <summary>
	/// Clears the guard, restores the main menu and pops this page, whose Hide then destroys the
	/// panel.
	/// </summary>
	public void BackBtn()
	{
		OnBuyGacha = false;
		
		TeachScript.teachScript.ShowTeachLotteryBack(manager.GUI2Panel);
		
		manager.mainPage.OldHeadingEnable(false);
		manager.mainPage.SetMainMenuEnble(true);
		manager.PopPage();
	}
	
	/// <summary>
	/// Runs one second after BuyOneEvent, through Invoke by name.
	/// </summary>
	public void ShowTeach()
	{
		TeachScript.teachScript.ShowTeachLotteryShowOne(lotteryShowOne.gameObject,base.gameObject);
	}
	
	/// <summary>
	/// Turns the single window's loop effect back on and drops the owned flags.
	/// </summary>
	private void NotThing()
	{
		if(lotteryShowOne != null)
		{
			lotteryShowOne.gift_loop.SetActive(true);
		}
		Got = null;
	}

	/// <summary>
	/// Load callback from SetPanelCostType: the texture is not read; the big icon is set to 512 ×
	/// 512 scale, and nothing happens once the panel is gone.
	/// </summary>
	public void Resize(Texture2D T2D)
	{
		if(panel != null)
		{
			
			panel.GetComponent<InLotteryPagePanel>().MainIcon.transform.localScale = new Vector3(512f, 512f, 1f);
		}
	}

	/// <summary>
	/// Empty target for SetBackFunction, so the back key is ignored while results are on screen.
	/// </summary>
	private void Spac()
	{
	}

}
