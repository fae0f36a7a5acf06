using UnityEngine;
using System.Collections.Generic;
using Game;

/// <summary>
/// The chat list that TalkPage pushes over its own panel: one entry per idol the player talks
/// with, in the order of the player's talk data, then a blank entry that adds an idol. From here
/// the player opens a chat window, an idol's profile or the idol selection. Each is pushed over
/// this page after the list is hidden, and Show rebuilds the list when that page is popped.
/// </summary>
public class TalkListPage : UIPageManager.UIPage
{
	private GameObject panel;
	private UIPageManager manager;
	private TalkwindowPage talkwindowPage;
	private IdolInfoPage idolInfoPage;
	private IdolSelectPage idolSelectPage;

	/// <summary>
	/// Entries by idol id, so that a new line updates its own entry.
	/// </summary>
	private Dictionary<int, TalkObjectManager> talkObjects = new Dictionary<int, TalkObjectManager>();

	/// <summary>
	/// The tutorial's add-idol hint. TeachScript leaves it to this page, which removes it when the
	/// list is left.
	/// </summary>
	private GameObject teachAddIdol;

	/// <summary>
	/// The idol whose page opens when the leave animation ends.
	/// </summary>
	private int nextIdolId;

	public delegate void setMainBtn(bool b);
	public setMainBtn SetMainBtn;
	public setMainBtn SetTopBtn;

	public override void Initialize(UIPageManager manager)
	{
		this.manager = manager;
	}

	public override UIPanel PagePanel
	{
		get
		{
			return panel.transform.GetComponent<UIPanel>();
		}
	}

	public override GameObject PageContents
	{
		get
		{
			return panel.GetComponent<TalkListPagePanel>().Contents;
		}
	}

	public override string Name
	{
		get
		{
			return "TalkListPage";
		}
	}

	/// <summary>
	/// The panel is built again on every Show, so the entries show the latest talk.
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
		CloseTeachAddIdol();
		GameObject.DestroyImmediate(panel);
		CleanUp();
	}

	private void CleanUp()
	{
		panel = null;
		talkObjects.Clear();
	}

	/// <summary>
	/// Hides the list before a page is pushed over it. The panel itself stays, because the pushed
	/// page builds its own panel under it.
	/// </summary>
	public void FakeHidingTalkList()
	{
		CloseTeachAddIdol();
		GameObject.DestroyImmediate(panel.GetComponent<TalkListPagePanel>().TalkList);
		GameObject.DestroyImmediate(panel.GetComponent<TalkListPagePanel>().Contents);
		talkObjects.Clear();
	}

	private void SetupUI(GameObject parent)
	{
		// As the other pages do, the list closes the waiting box: a paid replay in the chat window
		// pops back here with the box of its purchase still up.
		manager.CloseWaitingBox();
		GameObject go = Resources.Load("UI/Prefabs/talkPrefabs/TalkListPagePanel") as GameObject;
		panel = NGUITools.AddChild(parent, go);
		panel.transform.localPosition = new Vector3(0f, 0f, -50f);

		TalkListPagePanel pagePanel = panel.GetComponent<TalkListPagePanel>();
		pagePanel.GotoTalkwindows = TeachGoToTalk;
		pagePanel.GotoSelectIdol = GotoSelectIdol;
		pagePanel.OnBackBtnClick = BackBtn;

		// A chat window or profile left before may have changed the heading, the menu and the
		// back key. On the list the back key asks whether to quit.
		manager.mainPage.OldHeadingEnable(false);
		SetmainBtn(true);
		manager.SetBackFunction(null, string.Empty);

		SetTalkList();
		SetTip();
		pagePanel.m_Animation.Play("move_center_R_in");

		// Tutorial: step 18 points at the blank entry, and step 19, on a later visit, at the chat
		// of the idol just added.
		teachAddIdol = TeachScript.teachScript.ShowTeachAddidol(manager);
		if (teachAddIdol == null)
		{
			TeachScript.teachScript.ShowTeachOpenWindow(manager, gameObject);
		}
	}

	private void SetTalkList()
	{
		GameObject talkList = panel.GetComponent<TalkListPagePanel>().TalkList;
		GameObject prefab = Resources.Load("UI/Prefabs/talkPrefabs/TalkObject") as GameObject;

		// Online with the mail switch on, the official account joins the talk with the player's
		// second idol (IdolInfoPage adds it then). The talk a restart reads back holds idols only,
		// so the list adds it again; its mails came with the login.
		PlayerData self = GameApp.Instance.SelfData;
		if (GameApp.Instance.Mode != "Standalone" && self.OfficialActive && self.UnlockIdolList.Count > 1 && self.SelectIdol(self.OfficialId) == null)
		{
			self.GetIdolTalk.Add(self.GetOfficial);
		}

		foreach (IdolTalkData idol in GameApp.Instance.SelfData.GetIdolTalk)
		{
			GameObject obj = NGUITools.AddChild(talkList, prefab);
			obj.name = "TalkObject" + idol.GetId;
			TalkObjectManager item = obj.GetComponent<TalkObjectManager>();
			item.IdolId = idol.GetId;
			item.GotoTalkwindows = GotoTalkwindows;
			item.GotoIdolInfo = GotoIdolInfo;
			item.BlankStatus.SetActive(false);
			item.addsprite.SetActive(false);

			if (idol.GetId == GameApp.Instance.SelfData.OfficialId)
			{
				item.icon.GetComponent<UITexture>().mainTexture = Resources.Load("Picture/OfficialIcon") as Texture2D;
			}
			else
			{
				AssetModel.Instance.LoadTexture(item.icon.GetComponent<UITexture>(), idol.GetIcon, WebAsync.DType.Png, Name, null);
			}
			SetTalkStatus(item, idol);
			talkObjects.Add(idol.GetId, item);
		}

		// The blank entry at the end adds an idol.
		GameObject blank = NGUITools.AddChild(talkList, prefab);
		blank.name = "TalkObjectBlank";
		TalkObjectManager blankItem = blank.GetComponent<TalkObjectManager>();
		blankItem.SelectIdol = GotoSelectIdol;
		blankItem.status.SetActive(false);
		blankItem.iconObj.SetActive(false);

		talkList.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Shows the idol's latest line, its time and the count of lines not read yet. The official
	/// account shows its newest mail instead. Tip marks an idol whose reply is still on its way.
	/// </summary>
	private void SetTalkStatus(TalkObjectManager item, IdolTalkData idol)
	{
		TalkStatusObject status = item.status.GetComponent<TalkStatusObject>();
		status.NameLabel.GetComponent<UILabel>().text = idol.GetName;

		int unread = 0;
		foreach (TalkEvent talkEvent in idol.GetTalkEventList)
		{
			if (!talkEvent.GetPlayerRead)
			{
				unread++;
			}
		}
		status.Quantity.SetActive(unread > 0);
		status.Text.text = unread.ToString();

		TalkEvent last = idol.GetBestNewTalkEvent();
		if (last == null)
		{
			status.TalkLabel.GetComponent<UILabel>().text = string.Empty;
			status.TimeLabel.GetComponent<UILabel>().text = string.Empty;
			status.Tip.SetActive(false);
			return;
		}

		status.TimeLabel.GetComponent<UILabel>().text = last.GetCreatTime.ToString("HH:mm");
		status.TalkLabel.GetComponent<UILabel>().text = LastLine(idol, last);
		status.Tip.SetActive(idol.GetDelayEnd > ServerTime.Now.DateTime);
	}

	/// <summary>
	/// The player's answer once given, otherwise the last part of the idol's message. An event
	/// shows the same text as its line in the chat window.
	/// </summary>
	private string LastLine(IdolTalkData idol, TalkEvent last)
	{
		if (idol.GetId == GameApp.Instance.SelfData.OfficialId)
		{
			return GameApp.Instance.SelfData.Inbox[last.GetChatId].Title;
		}
		if (last.GetEventType == 2 || last.GetEventType == 3)
		{
			return CommonData.Instance.uiContentTable.FindString(idol.SelectAVGIconText());
		}
		if (last.GetPlayerAns == "1")
		{
			return CommonData.Instance.talkDataTable.Get_Reply01(last.GetChatId);
		}
		if (last.GetPlayerAns == "2")
		{
			return CommonData.Instance.talkDataTable.Get_Reply02(last.GetChatId);
		}
		if (last.GetPlayerAns == "3")
		{
			return CommonData.Instance.talkDataTable.Get_Reply03(last.GetChatId);
		}
		string[] SSplit = { "<page>" };
		string[] ChatMsg = CommonData.Instance.talkDataTable.Get_Massage(last.GetChatId).Split(SSplit, System.StringSplitOptions.RemoveEmptyEntries);
		return ChatMsg.Length > 0 ? ChatMsg[ChatMsg.Length - 1] : string.Empty;
	}

	/// <summary>
	/// Unread lines of every idol, the same count as the main menu's badge.
	/// </summary>
	private void SetTip()
	{
		TalkListPagePanel pagePanel = panel.GetComponent<TalkListPagePanel>();
		int count = manager.mainPage.GetMessageCount();
		pagePanel.TipObj.SetActive(count > 0);
		pagePanel.Tipcount.text = count.ToString();
	}

	/// <summary>
	/// A line of the idol arrived while the list is on top.
	/// </summary>
	public void SetNewTalkMsg(int idolid)
	{
		if (talkObjects.ContainsKey(idolid))
		{
			SetTalkStatus(talkObjects[idolid], GameApp.Instance.SelfData.SelectIdol(idolid));
		}
		SetTip();
	}

	/// <summary>
	/// Opens the idol's chat window over this page. An entry of the list passes no fromPage, and
	/// the list plays its leave animation first; coming back from another page it opens at once.
	/// </summary>
	public void GotoTalkwindows(int id, string fromPage)
	{
		nextIdolId = id;
		if (fromPage == string.Empty)
		{
			PlayLeaveAnimation("OpenTalkwindow");
		}
		else
		{
			OpenTalkwindow();
		}
	}

	private void OpenTalkwindow()
	{
		FakeHidingTalkList();
		talkwindowPage = manager.PushPage("talkPrefabs/TalkWindowPage") as TalkwindowPage;
		talkwindowPage.SetMainBtn = SetmainBtn;
		talkwindowPage.SetIdolId(nextIdolId);
	}

	/// <summary>
	/// The tutorial's hint at step 19 sends here, and so does the list's chat button: the chat of
	/// the idol added last opens.
	/// </summary>
	private void TeachGoToTalk()
	{
		List<IdolTalkData> idolTalk = GameApp.Instance.SelfData.GetIdolTalk;
		GotoTalkwindows(idolTalk[idolTalk.Count - 1].GetId, string.Empty);
	}

	private void GotoIdolInfo(int id)
	{
		nextIdolId = id;
		PlayLeaveAnimation("OpenIdolInfo");
	}

	private void OpenIdolInfo()
	{
		ShowIdolInfo(nextIdolId, Name);
	}

	/// <summary>
	/// The main page opens a profile through the list, so that leaving the profile goes back to
	/// the main page.
	/// </summary>
	public void GotoIdolInfoFromMainPage(int idolID)
	{
		ShowIdolInfo(idolID, "MainPage");
	}

	private void ShowIdolInfo(int id, string fromPage)
	{
		FakeHidingTalkList();
		SetmainBtn(false);
		idolInfoPage = manager.PushPage("talkPrefabs/IdolInfoPage") as IdolInfoPage;
		idolInfoPage.SetMainBtn = SetmainBtn;
		idolInfoPage.SetIdolIDAndInfo(id, fromPage);
	}

	/// <summary>
	/// Opens the idol selection. The blank entry (firstTime) is for adding an idol, so picking one
	/// asks at once whether to unlock it; the list's own button only shows the idols.
	/// </summary>
	private void GotoSelectIdol(bool firstTime)
	{
		Main.AddNewIdol = firstTime;
		FakeHidingTalkList();
		idolSelectPage = manager.PushPage("talkPrefabs/IdolSelectPage") as IdolSelectPage;
		idolSelectPage.SetMainBtn = SetmainBtn;
		idolSelectPage.SetTopBtn = TopBtn;
	}

	/// <summary>
	/// The main page offers to add an idol it has no talk with yet.
	/// </summary>
	public void GotoSelectIdolFromMainPage()
	{
		GotoSelectIdol(true);
	}

	public void BackBtn()
	{
		PlayLeaveAnimation("BackCompleted");
	}

	private void BackCompleted()
	{
		manager.mainPage.ShowMainPage();
	}

	private void CloseTeachAddIdol()
	{
		if (teachAddIdol != null)
		{
			GameObject.DestroyImmediate(teachAddIdol);
			teachAddIdol = null;
		}
	}

	public void SetmainBtn(bool b)
	{
		if (SetMainBtn != null)
		{
			SetMainBtn(b);
		}
	}

	public void TopBtn(bool b)
	{
		if (SetTopBtn != null)
		{
			SetTopBtn(b);
		}
	}
}
