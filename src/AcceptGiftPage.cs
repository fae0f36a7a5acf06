/*
 * Page that shows the accept-gift panel inside the calling page's panel and keeps its gift count,
 * button and title in step with the main page's counters. Show rebuilds the panel through SetupUI,
 * which wires back handling and the gift button's callbacks. Update then refreshes the count each
 * frame until Hide destroys the panel.
 */
using UnityEngine;

public class AcceptGiftPage : UIPageManager.UIPage 
{
	GameObject panel = null;
	UIPageManager manager;
	AcceptGiftPagePanel AGPPanel;
	AcceptGiftBtn AGBtn;
	int giftCount;

	void Update()
	{
		// After Hide destroys the panel, Unity's null check on the destroyed component is true, so
		// the per-frame refresh stops.
		if(AGPPanel != null)
		{
			// Counts ready gifts plus those added by the countdown; for example 2 + 1 shows 3.
			giftCount = manager.mainPage.GiftItemCount + manager.mainPage.GiftCountDownAdd;
			AGPPanel.Count.text = giftCount.ToString();
			CheckNumber();
		}
	}
	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}
		
	public override UIPanel PagePanel
	{
		get{ return panel.GetComponent<UIPanel>();}
	}

	public override GameObject PageContents
	{
		get{ return panel.GetComponent<AcceptGiftPagePanel>().Contents; }
	}

	public override string Name
	{
		get{ return "AcceptGiftPage"; }
	}
	
	public override void Show(UIPageManager.UIPage p) 
	{
		if(panel != null)
		{
			DestroyImmediate(panel);
		}
		SetupUI(p.PagePanel.gameObject);
		// giftCount still holds the last Update value (0 before the first frame), so the next
		// Update corrects the button and title.
		CheckNumber();
	}

	void SetupUI(GameObject parent)
	{
		if(manager.mainPage != null)
		{
			manager.mainPage.SetHeading(MainPage.HeadingType.Inner, 188);
			manager.mainPage.SetMainMenuEnble(false);
			manager.mainPage.OnBackBtnClick = OnBackBtnClick;
			manager.SetBackFunction(this.gameObject,"OnBackBtnClick");
		}
		GameObject prefab = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
		panel = NGUITools.AddChild(parent, prefab);
		panel.name = Name + "Panel";
		AGPPanel = (AcceptGiftPagePanel)panel.GetComponent<AcceptGiftPagePanel>();
		AGBtn = AGPPanel.Contents.GetComponent<AcceptGiftBtn>();
		AGBtn.OnSendInfoToServer = GiftOpen;
		AGBtn.manager = manager;
		AGBtn.OnSetBackFuncDel = SetBackFunc;
		AGPPanel.OnBackBtnClick = OnBackBtnClick;
	}

	/// <summary>
	/// Points the back action at the manager's menu-return handler instead of this page.
	/// </summary>
	void SetBackFunc()
	{
		manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
	}

	public override void Hide() 
	{
		DestroyImmediate(panel);
		CleanUp();

	}
	void CleanUp()
	{
		panel = null;
	}
	void FakeHiding()
	{
		DestroyImmediate(AGPPanel.Contents);
		CleanPart();
	}
	void CleanPart(){}
	public void BackBtnClick()
	{
		manager.PopPage();
	}
	
	void BackLeaveAniDone()
	{
		manager.PopPage();
	}
	/// <summary>
	/// A count of zero hides the get button and shows title text 204; any other count shows the
	/// button with text 190.
	/// </summary>
	void CheckNumber()
	{
		if(giftCount == 0)
		{
			AGPPanel.GetGiftBtn.gameObject.SetActive(false);
			AGPPanel.Title.text = CommonData.Instance.uiContentTable.FindString(204);
		}
		else
		{
			AGPPanel.GetGiftBtn.gameObject.SetActive(true);
			AGPPanel.Title.text = CommonData.Instance.uiContentTable.FindString(190);
		}

	}

	void GiftOpen()
	{
		CheckNumber();
		// Opens the gift box when ready gifts remain or the button's countdown has finished.
		if(manager.mainPage.GiftItemCount > 0 || AGPPanel.Contents.GetComponent<AcceptGiftBtn>().CountDownFinish)
		{
			AGBtn.ShowGiftBoxOpen();
		}
	}
	void OnBackBtnClick()
	{
		manager.PopPage();
	}
}
