using UnityEngine;

/// <summary>
/// Chat window view. The input row opens one space under the log at a time: the answers (type 1)
/// or the gifts (type 2). TalkwindowPage fills the space and takes every action through the
/// delegates it sets here; the buttons of the prefab call the handlers below.
/// </summary>
public class TalkwindowPagePanel : MonoBehaviour
{
	public Animation m_Animation;
	public GameObject Content;

	//聊天視窗
	public GameObject Talkwindow;
	public UIScrollBar ScrollBar;
	public GameObject TextureBuff;
	public GameObject backGround;
	public GameObject OldMsgBtn;

	//標題
	public UILabel Idolname;
	public UILabel NowTime;
	public UILabel MessageCount;
	public UISprite Energy;
	public UISprite Heart;
	public UILabel HeartText;
	public UILabel HeartLevel;
	public GameObject Tip;
	public UILabel TipCount;

	//輸入
	public PlayerInput PI;
	public GameObject InputBackGround;
	public GameObject GiftIcon;
	public GameObject AnsObj;
	public GameObject GiftGroup;
	public GameObject GiftObj;
	public UISprite[] ViwePageDot;

	public GameObject F4_sfx_trans_out;

	public delegate void Eve();
	public delegate bool checkEvent();
	public delegate float timeEvent();
	public delegate void ansClick(string text);
	public delegate void idEvent(int id);
	public delegate void selectEvent(bool b, int type);
	public delegate TalkwindowPage.PlayerEnterCheckType enterCheck();

	public Eve OnBackBtnClick;
	public Eve HeartClick;
	public Eve AddTalkLine2;
	public Eve OnGetItem;
	public Eve GoToDown;
	public Eve GoToTop;
	public Eve UpdatePosition;
	public Eve OdlMsgBtn;
	public checkEvent CheckBeforeOpenInput;
	public checkEvent BeforeOpenTalkAns;
	/// <summary>
	/// Seconds until the idol's reply is due, negative once it is.
	/// </summary>
	public timeEvent IdolDelayLastEndTime;
	public ansClick OnAns1;
	public ansClick OnAns2;
	public ansClick OnAns3;
	public idEvent GetGiftId;
	public idEvent OnGift;
	public idEvent ShowBuyGiftBox;
	public idEvent GetAttachment;
	public selectEvent OnSelect;
	public enterCheck PlayerEnterCheck;

	/// <summary>
	/// True while the idol's lines are being posted; the input row ignores taps until the page
	/// sets it back.
	/// </summary>
	public bool IdolPassLine = false;

	private bool m_AnsSpaceIsOpen = false;
	private int m_NowType = 0;
	private int m_SelectAns = 0;

	public bool GetAnsSpaceIsOpen { get { return m_AnsSpaceIsOpen; } }

	/// <summary>
	/// 1 while the answers are open, 2 while the gifts are open, 0 when the space is shut.
	/// </summary>
	public int GetNowType { get { return m_NowType; } }

	/// <summary>
	/// The chosen answer, 1 to 3, or 0 for none. Setting 0 also clears the chosen text from the
	/// input row.
	/// </summary>
	public int GetSelectAnsIs
	{
		get { return m_SelectAns; }
		set
		{
			m_SelectAns = value;
			if (value == 0)
			{
				PI.Text.GetComponent<UILabel>().text = string.Empty;
			}
		}
	}

	/// <summary>
	/// The input row: opens the answers, or shuts them when they are open. Stamina and the story
	/// state are checked first, and either check may keep the space shut.
	/// </summary>
	public void InputClick()
	{
		if (IdolPassLine)
		{
			return;
		}
		if (m_AnsSpaceIsOpen && m_NowType == 1)
		{
			CloseAnsSpace();
			return;
		}
		if (CheckBeforeOpenInput != null && !CheckBeforeOpenInput())
		{
			return;
		}
		if (BeforeOpenTalkAns != null && !BeforeOpenTalkAns())
		{
			return;
		}
		OpenAnsSpace(1);
	}

	/// <summary>
	/// The gift icon: opens the gift row, or shuts it when it is open. The tutorial calls it to
	/// open the row.
	/// </summary>
	public void GiveGift()
	{
		if (m_AnsSpaceIsOpen && m_NowType == 2)
		{
			CloseAnsSpace();
			return;
		}
		OpenAnsSpace(2);
	}

	public void Ans1()
	{
		SelectAns(1, AnsObj.GetComponent<AnsObj>().AnsObj1, OnAns1);
	}

	public void Ans2()
	{
		SelectAns(2, AnsObj.GetComponent<AnsObj>().AnsObj2, OnAns2);
	}

	public void Ans3()
	{
		SelectAns(3, AnsObj.GetComponent<AnsObj>().AnsObj3, OnAns3);
	}

	/// <summary>
	/// Sends the chosen answer. With OK the line is added now; with WaitingServer the page calls
	/// AddTalkLine once the purchase is through; when money is short the page resets the choice.
	/// </summary>
	public void EnterClick()
	{
		if (IdolPassLine || m_SelectAns == 0 || PlayerEnterCheck == null)
		{
			return;
		}
		GameAudioManager.PlaySound("Sound/SE/Click");
		if (PlayerEnterCheck() == TalkwindowPage.PlayerEnterCheckType.OK)
		{
			AddTalkLine();
		}
	}

	/// <summary>
	/// Posts the player's line through the page, then shuts the answer space.
	/// </summary>
	public void AddTalkLine()
	{
		if (AddTalkLine2 != null)
		{
			AddTalkLine2();
		}
		CloseAnsSpace();
	}

	public void resetSelectAns()
	{
		GetSelectAnsIs = 0;
	}

	/// <summary>
	/// One dot per page of the gift row; the dot of the page shown is lit.
	/// </summary>
	public void SetViwePageDot(int page)
	{
		for (int i = 0; i < ViwePageDot.Length; i++)
		{
			ViwePageDot[i].alpha = (i == page) ? 1f : 0.3f;
		}
	}

	/// <summary>
	/// A gift of the row was tapped: the page shows it in the gift box.
	/// </summary>
	public void passGiftId(TalkGiftItem Obj)
	{
		if (GetGiftId != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			GetGiftId(Obj.GiftId);
		}
	}

	/// <summary>
	/// The gift box's button: sends the gift when the player has one, otherwise offers to buy it.
	/// </summary>
	public void passGiftInvoke(ShowGift box)
	{
		if (box.Count > 0)
		{
			if (OnGift != null)
			{
				OnGift(box.id);
			}
		}
		else if (ShowBuyGiftBox != null)
		{
			ShowBuyGiftBox(box.id);
		}
	}

	/// <summary>
	/// The lines send their taps here. On a mail line ChatId is the mail id, and the page takes the
	/// attachment of the official account's mail.
	/// </summary>
	public void TalkLineClick(GameObject btn)
	{
		TalkLineObject line = NGUITools.FindInParents<TalkLineObject>(btn);
		if (line != null && GetAttachment != null)
		{
			GetAttachment(line.ChatId);
		}
	}

	public void OldMsgBtnClick()
	{
		if (OdlMsgBtn != null)
		{
			OdlMsgBtn();
		}
		if (GoToTop != null)
		{
			GoToTop();
		}
	}

	public void GetItemClick()
	{
		if (OnGetItem != null)
		{
			OnGetItem();
		}
	}

	public void HeartBtnClick()
	{
		if (HeartClick != null)
		{
			GameAudioManager.PlaySound("Sound/SE/Click");
			HeartClick();
		}
	}

	public void BackBtnClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		if (OnBackBtnClick != null)
		{
			OnBackBtnClick();
		}
	}

	/// <summary>
	/// An open space gives way first, so only one is open. The log then scrolls to its end.
	/// </summary>
	private void OpenAnsSpace(int type)
	{
		if (m_AnsSpaceIsOpen)
		{
			CloseAnsSpace();
		}
		m_AnsSpaceIsOpen = true;
		m_NowType = type;
		if (OnSelect != null)
		{
			OnSelect(true, type);
		}
		if (GoToDown != null)
		{
			GoToDown();
		}
	}

	/// <summary>
	/// The state is cleared before the page removes the buttons, so a line posted meanwhile does
	/// not refill them.
	/// </summary>
	private void CloseAnsSpace()
	{
		int type = m_NowType;
		m_AnsSpaceIsOpen = false;
		m_NowType = 0;
		resetSelectAns();
		if (OnSelect != null)
		{
			OnSelect(false, type);
		}
		if (UpdatePosition != null)
		{
			UpdatePosition();
		}
	}

	private void SelectAns(int index, GameObject ans, ansClick onAns)
	{
		GameAudioManager.PlaySound("Sound/SE/Click");
		string text = ans.GetComponent<AnsItem>().GetText();
		m_SelectAns = index;
		PI.Text.GetComponent<UILabel>().text = text;
		if (onAns != null)
		{
			onAns(text);
		}
	}
}
