/*
 * On each Show, this page replaces any existing panel with a new GachaPagePanel instance at z -50
 * under the parent page's panel and hooks up its gacha click. The click builds a confirmation text
 * from a UI table string, with <$t> replaced by the player's gold coin count, and opens a dialog
 * naming DoGacha on this page's GameObject. GetDuplicateVoiceReward handles a reward message by
 * adding a gift button with its button part hidden and playing a gift-box particle for 10 seconds.
 * It then shows the first reward's count and amount.
 */
using UnityEngine;
using System.Collections.Generic;

using Game;

public class GachaPage : UIPageManager.UIPage
{
	private GameObject  panel = null;
	private MainPage main;
	private UIPageManager manager = null;
	
	//-----------------------------------------------------
	
	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}
	
	//-----------------------------------------------------
	
	public override UIPanel PagePanel
	{
		get { return panel.transform.GetComponent<UIPanel>(); }
	}

	public override string Name
	{
		get { return "GachaPage"; }
	}

	/// <summary>
	/// Unlike the first-select page, Show rebuilds the panel every time instead of returning early.
	/// </summary>
	public override void Show(UIPageManager.UIPage p)
	{
		if (panel != null)
		{
			GameObject.DestroyImmediate(panel);
		}
		SetupUI(p.PagePanel.gameObject);
	}
	
	public override void Hide()
	{
        GameObject.DestroyImmediate(panel);
		CleanUp();
	}
	
	private void CleanUp()
	{
        panel = null;
	}
	
	private void SetupUI(GameObject parent)
	{
		GameObject panelPrefabs = Resources.Load("UI/Prefabs/GachaPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, panelPrefabs);
		panel.transform.localPosition = new Vector3(0, 0, -50);

		GachaPagePanel script = panel.GetComponent<GachaPagePanel>();
		script.OnGachaClick 	= OnGachaClick;
	}
	private void OnGachaClick()
	{
		string txt = CommonData.Instance.uiContentTable.FindString(6623).Replace("<$t>",GameApp.Instance.SelfData.GoldCoin.ToString());
		CDaemon<CUIManager>.Instance.UIDialog(panel.transform,txt,this.gameObject,"DoGacha",true);
	}
	
	private void DoGacha(ResultPacket packet)
	{
	}
	
	private void DuplicateVoiceReward()
	{
		// Only the request with the fixed argument 11 is sent here.
		GameApp.Instance.MsgHandler.GetRandomReward(11);
	}
	
	private void GetDuplicateVoiceReward(WebMsg msg)
	{
		GetRandomReward GRR = (GetRandomReward)msg;
		
		if(GRR.m_RewardList.Count>0)
		{
			Debug.Log("GRR.m_RewardList[0].ID"+GRR.m_RewardList[0].ID);
			GameObject Btn = Resources.Load("UI/Prefabs/AcceptGiftBtn")as GameObject;
			GameObject BtnCreate=NGUITools.AddChild(panel.gameObject,Btn);
			AcceptGiftBtn BGB = BtnCreate.GetComponent<AcceptGiftBtn>();
			BGB.GiftBtn.SetActive(false);
			GameObject ps= NGUITools.AddChild(manager.ParticleCamera, BGB.ParticleGiftBoxOpenRef);
			ps.transform.localPosition = new Vector3(0, -0.45f, 0);
			ps.GetComponent<SelfDestroy>().timeToDestroy = 10f;
			Dictionary<int,MainPage.GiftItemInfo>	giftInfoDic = new Dictionary<int, MainPage.GiftItemInfo>();
			BGB.GetGiftInfo(giftInfoDic);
			// giftInfoDic is filled by GetGiftInfo, and indexing it by a reward ID that was not
			// added throws KeyNotFoundException. Only the first reward in the list is shown.
			giftInfoDic[GRR.m_RewardList[0].ID].count	 = 1;
			giftInfoDic[GRR.m_RewardList[0].ID].amount = GRR.m_RewardList[0].Amount;
			BGB.ShowGiftItem(giftInfoDic);
		}
	}
}
