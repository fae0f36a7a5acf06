/*
 * Drives a weekly login-reward panel: SetUpGotItemList takes per-day claim flags, fills six
 * weekday slots, a weekly bonus slot and a daily reward from CommonData's LoginRewardTable and
 * GiftListTable, then _ApplyDataToUI stamps claimed days, counts missed days and schedules
 * ShowSFXInStart to grant today's reward. The parent page wires the public delegates. Rewards
 * granted here go straight to SelfData and are reported through m_OnOpenSubWindow as flat
 * id/amount pairs with one atlas per pair. SetUpGotUntake claims all missed days at once.
 * m_IsGotItemList holds six entries, Monday to Saturday, created once by _Init, which both Awake
 * and SetUpGotItemList call.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginGiftPagePanel : MonoBehaviour 
{
	//define the functions which the mainpage listen
	public delegate void OnClosePanel();
	/// <summary>
	/// Invoked with no arguments by the confirm handler; if it is null, nothing happens.
	/// </summary>
	public OnClosePanel m_OnClosePanel = null;
	public delegate void OnOpenGotUntakePage(int dayAmount);
	/// <summary>
	/// Receives the number of missed days that the claim-missed button would grant.
	/// </summary>
	public OnOpenGotUntakePage m_OnOpenGotUntakePage = null;
    public delegate void OnOpenSubWindow(List<UIAtlas> atlasList, List<int> itemDataList);
	/// <summary>
	/// Receives the atlases and a flat list alternating reward id and amount, one atlas per pair,
	/// e.g. [id0, amt0, id1, amt1] with two atlases.
	/// </summary>
	public OnOpenSubWindow m_OnOpenSubWindow = null;
	public delegate string GetAtlasName(string spriteName, List<string> AtlasName);
	/// <summary>
	/// Called without a null check in SetUpGotItemList, so it must be assigned before that call;
	/// given a sprite name and candidate atlas names, it returns the name of the atlas to load from
	/// Resources.
	/// </summary>
	public GetAtlasName OnGetAtlasName = null;
	public delegate bool FindSpriteInAtlas(UIAtlas atlas, string spriteName);
	/// <summary>
	/// Also called unchecked in SetUpGotItemList; its result decides whether a replacement atlas is
	/// loaded for a slot icon.
	/// </summary>
	public FindSpriteInAtlas OnFindSpriteInAtlas = null;

	public Animation m_Animation = null;
	public GameObject m_Content = null;
	public GameObject m_CloseButton = null;
	public GameObject m_BackButton = null;
	// setup
	public UILabel m_LoginRewardUntakeAmountLabel = null;
	// login
	public LoginGiftItemSlot m_LoginRewardItemSlotMon = null;
	public LoginGiftItemSlot m_LoginRewardItemSlotTue = null;
	public LoginGiftItemSlot m_LoginRewardItemSlotWed = null;
	public LoginGiftItemSlot m_LoginRewardItemSlotThu = null;
	public LoginGiftItemSlot m_LoginRewardItemSlotFri = null;
	public LoginGiftItemSlot m_LoginRewardItemSlotSat = null;
	public LoginGiftItemSlot m_LoginRewardItemSlotPaa = null;
	// everyday
	public UISprite m_EveryDayRewardSprite = null;
	public UILabel m_EveryDayRewardLabel = null;
	public GameObject m_EveryDayRewardGotItem = null;
	public GameObject m_EveryDayRewardGetItemSFX = null;
    public GameObject m_EveryDayRewardTake = null;
	public DropItemBox m_DropItemBox = null;
	/// <summary>
	/// Its sprite and collider are swapped by _ApplyDataToUI and _DisableGotUntakeButton depending
	/// on whether any missed days remain.
	/// </summary>
	public GameObject m_GotUntakeButton = null;
	public GameObject m_InputMask = null;
    public GameObject m_SFXGift = null;
	/// <summary>
	/// True when today's reward has already been claimed; set as the inverse of the eighth input
	/// flag.
	/// </summary>
	private bool m_IsGotTodayItem = false;
	/// <summary>
	/// Set from the seventh input flag; it makes every unclaimed weekday count as missed, and the
	/// daily reward then comes from table entry 7.
	/// </summary>
	private bool m_IsSunday = false;
	/// <summary>
	/// Guards _Init so the lists and the icon map are filled only once, although _Init runs from
	/// both Awake and SetUpGotItemList.
	/// </summary>
	private bool m_IsInit = false;
	private bool m_IsToggleMon = false;
	private bool m_IsToggleTue = false;
	private bool m_IsToggleWed = false;
	private bool m_IsToggleThu = false;
	private bool m_IsToggleFri = false;
	private bool m_IsToggleSat = false;
	private bool m_IsToggleGotItem = false;
	private bool m_IsToggleSunday = false;
    private float m_DropItemWaitTime = 1.0f;
	//list
	private List<bool> m_IsGotItemList = new List<bool>();
	private List<LoginGiftItemSlot> m_LoginRewardItemSlotList = new List<LoginGiftItemSlot>();
	// icon name
	private Dictionary<int, string> m_IconNameMap = new Dictionary<int, string>();

	//button call back function
	private void OnGotUntakeButtonClick()
	{
		// On Sunday every unclaimed weekday counts; on other days only the gaps before the latest
		// claimed day count. This matches the label set in _ApplyDataToUI.
		int dayAmount = 0;
		if (!m_IsSunday)
		{
			dayAmount = _GetUntakeAmount();
		}
		else
		{
			for (int i = 0; i < m_IsGotItemList.Count; ++i)
			{
				if (!m_IsGotItemList[i])
				{
					dayAmount ++;
				}
			}
		}
		if (m_OnOpenGotUntakePage!= null)
		{
			m_OnOpenGotUntakePage(dayAmount);
		}
	}

	private void OnComfirmButtonClick()
	{
		GameAudioManager.PlaySound("Sound/SE/Return");
		if(m_OnClosePanel != null)
			m_OnClosePanel();
	}

	/// <summary>
	/// Counts unclaimed days before the latest claimed one. For [T,F,F,T,F,F] the last true is
	/// index 3 and indices 1 and 2 are false, giving 2. Days after the latest claim are not
	/// counted, and an empty list or a list with no claims gives 0.
	/// </summary>
	private int _GetUntakeAmount()
	{
		if (m_IsGotItemList.Count == 0)
		{
			return 0;
		}
		int lastIndex = -1;
		for (int i = m_IsGotItemList.Count - 1; i >= 0; --i)
		{
			if (m_IsGotItemList[i])
			{
				lastIndex = i;
				break;
			}
		}
		if (lastIndex < 0)
		{
			return 0;
		}
		int dayAmount = 0;
		// Stops before lastIndex, which is itself claimed.
		for (int i = 0; i < lastIndex; ++i)
		{
			if (!m_IsGotItemList[i])
			{
				dayAmount ++;
			}
		}
		return dayAmount;
	}

	private void _DisableGotUntakeButton()
	{
		// Acts only when the button has a UIImageButton; the collider is switched off along with
		// the greyed sprite.
		UIImageButton imgBtn = m_GotUntakeButton.GetComponent<UIImageButton>();
		if (imgBtn != null)
		{
			imgBtn.normalSprite = "F4_p52_c";
			imgBtn.target.spriteName = "F4_p52_c";
			BoxCollider btnBox = m_GotUntakeButton.GetComponent<BoxCollider>();
			if (btnBox != null && btnBox.enabled)
			{
				btnBox.enabled = false;
			}
		}
	}

    /// <summary>
    /// Runs through Invoke from _ApplyDataToUI when today's reward is unclaimed. It grants the
    /// rewards to SelfData, shows the effect and reports the rewards to the sub-window callback.
    /// </summary>
    private void ShowSFXInStart()
    {
		// On weekdays the current day is the latest claimed index plus one, so index 2 becomes
		// table entry 3; on Sunday it is always entry 7.
		int curDay = -1;
		int lastIndex = -1;
		if (!m_IsSunday)
		{
		    for (int i = 5; i >= 0; --i)
		    {
		        if (m_IsGotItemList[i])
		        {
		            lastIndex = i;
                    break;
		        }
		    }
			curDay = lastIndex + 1;
		}
		else
		{
			curDay = 7;
		}
		GameAudioManager.PlaySound("Sound/SE/Get", false);
		Game.LoginRewardEntry loginRewardEntry = CommonData.Instance.LoginRewardTable.FindEntry(curDay);
		List<int> itemDataList = new List<int>();
		List<UIAtlas> atlasList = new List<UIAtlas>();
		if (loginRewardEntry != null)
		{
			// Weekdays grant both the slot reward (RewardID0) and the daily reward (RewardID1);
			// Sunday grants only entry 7's daily reward.
			if (!m_IsSunday)
			{
				itemDataList.Add(loginRewardEntry.m_RewardID0);
				itemDataList.Add(loginRewardEntry.m_RewardAmount0);
				atlasList.Add(m_LoginRewardItemSlotList[lastIndex].m_ItemSprite.atlas);
				itemDataList.Add(loginRewardEntry.m_RewardID1);
				itemDataList.Add(loginRewardEntry.m_RewardAmount1);
				atlasList.Add(m_EveryDayRewardSprite.atlas);
				Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(loginRewardEntry.m_RewardID0, loginRewardEntry.m_RewardAmount0);
				Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(loginRewardEntry.m_RewardID1, loginRewardEntry.m_RewardAmount1);
			}
			else
			{
				itemDataList.Add(loginRewardEntry.m_RewardID1);
				itemDataList.Add(loginRewardEntry.m_RewardAmount1);
				atlasList.Add(m_EveryDayRewardSprite.atlas);
				Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(loginRewardEntry.m_RewardID1, loginRewardEntry.m_RewardAmount1);
			}
		}
		// When all six weekdays are claimed, the weekly bonus from entry 7's RewardID0 is added to
		// the same grant.
		bool isGotAllInWeek = true;
		for (int i = 0; i < m_IsGotItemList.Count; ++i)
		{
			if (!m_IsGotItemList[i])
			{
				isGotAllInWeek = false;
				break;
			}
		}
		if (isGotAllInWeek)
		{
			Game.LoginRewardEntry loginRewardEntrySpecial = CommonData.Instance.LoginRewardTable.FindEntry(7);
			if (loginRewardEntrySpecial != null)
			{
				itemDataList.Add(loginRewardEntrySpecial.m_RewardID0);
				itemDataList.Add(loginRewardEntrySpecial.m_RewardAmount0);
				atlasList.Add(m_LoginRewardItemSlotPaa.m_ItemSprite.atlas);
				Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(loginRewardEntrySpecial.m_RewardID0, loginRewardEntrySpecial.m_RewardAmount0);
			}
		}
		m_EveryDayRewardGetItemSFX.SetActive(true);
		if (itemDataList.Count != 0 && m_OnOpenSubWindow != null)
		{
			m_OnOpenSubWindow(atlasList, itemDataList);
		}
		// Marks today's reward as no longer pending in SelfData. Index 7 is the position
		// SetUpGotItemList reads as the pending flag.
		Game.GameApp.Instance.SelfData.LoginRewardGotItemList[7] = false;
    }

	/// <summary>
	/// Pushes the current flags to the view; it relies on SetUpGotItemList having already filled
	/// m_IsGotItemList and the icons.
	/// </summary>
	private void _ApplyDataToUI()
	{
		int lastIndex = -1;
		for (int i = m_IsGotItemList.Count - 1; i >= 0; --i)
		{
			if (m_IsGotItemList[i])
			{
				lastIndex = i;
				break;
			}
		}
		int dayAmount = 0;
		if (!m_IsSunday)
		{
			dayAmount = _GetUntakeAmount();
		}
		else
		{
			for (int i = 0; i < m_IsGotItemList.Count; ++i)
			{
				if (!m_IsGotItemList[i])
				{
					dayAmount ++;
				}
			}
		}
		// A count of zero greys out and disables the button; any other count restores its normal
		// sprite and collider.
		m_LoginRewardUntakeAmountLabel.text = dayAmount.ToString();
		if (dayAmount == 0)
		{
			_DisableGotUntakeButton();
		}
		else
		{
			UIImageButton imgBtn = m_GotUntakeButton.GetComponent<UIImageButton>();
			if (imgBtn != null)
			{
				imgBtn.normalSprite = "F4_p133_1";
				imgBtn.target.spriteName = "F4_p133_1";
				BoxCollider btnBox = m_GotUntakeButton.GetComponent<BoxCollider>();
				if (btnBox != null && !btnBox.enabled)
				{
					btnBox.enabled = true;
				}
			}
		}
		// On weekdays, slots after the latest claim are blank and unclaimed earlier slots show the
		// before-take effect. Claimed slots are stamped, and only the latest one animates the
		// stamp and plays the sound, and only while today's reward is still pending.
		if (!m_IsSunday)
		{
	        for (int i = 0; i < m_LoginRewardItemSlotList.Count; ++i)
	        {
				if (i > lastIndex)
				{
					m_LoginRewardItemSlotList[i].EnableTakeEffect(false);
					m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(false);
				}
				else
				{
					if (m_IsGotItemList[i])
					{
						if (i == lastIndex)
						{
							m_LoginRewardItemSlotList[i].m_GotItemEffect.SetActive(true);
							if (m_IsGotTodayItem)
							{
								m_LoginRewardItemSlotList[i].EnableTakeEffectAndNoAnimation(true);
								m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(false);
							}
							else
							{
								m_LoginRewardItemSlotList[i].EnableTakeEffect(true);
								m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(false);
								GameAudioManager.PlaySound("Sound/SE/Stamp", false);
							}
						}
						else
						{
							m_LoginRewardItemSlotList[i].EnableTakeEffectAndNoAnimation(true);
							m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(false);
						}	
					}
					else
					{
						m_LoginRewardItemSlotList[i].EnableTakeEffect(false);
						m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(true);
					}
				}
	        }
		}
		else
		{
			// On Sunday every weekday is either stamped without animation or marked as missed.
			for (int i = 0; i < m_LoginRewardItemSlotList.Count; ++i)
			{
				if (m_IsGotItemList[i])
				{
					m_LoginRewardItemSlotList[i].EnableTakeEffectAndNoAnimation(true);
					m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(false);
				}
				else
				{
					m_LoginRewardItemSlotList[i].EnableTakeEffect(false);
					m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(true);
				}
			}
		}
		// The bonus slot is stamped only when all six weekdays are claimed, and without animation
		// if today's reward was already claimed.
		bool isGotAllInWeek = true;
		for (int i = 0; i < m_IsGotItemList.Count; ++i)
		{
			if (!m_IsGotItemList[i])
			{
				isGotAllInWeek = false;
				break;
			}
		}
		if (isGotAllInWeek)
		{
			if (m_IsGotTodayItem)
			{
				m_LoginRewardItemSlotPaa.EnableTakeEffectAndNoAnimation(true);
				m_LoginRewardItemSlotPaa.EnableBeforeTakeEffect(false);
			}
			else
			{
				m_LoginRewardItemSlotPaa.EnableTakeEffect(true);
				m_LoginRewardItemSlotPaa.EnableBeforeTakeEffect(false);
			}
		}
		else
		{
			m_LoginRewardItemSlotPaa.EnableTakeEffect(false);
			m_LoginRewardItemSlotPaa.EnableBeforeTakeEffect(false);
		}
		// The take marker pulses with its scale tween until today is claimed; after that it rests
		// at scale 1 and the got marker shows.
		if (m_IsGotTodayItem)
		{
			m_EveryDayRewardTake.GetComponent<TweenScale>().enabled = false;
			m_EveryDayRewardTake.transform.localScale = Vector3.one;
			m_EveryDayRewardGotItem.SetActive(true);
		}
		else
		{
			m_EveryDayRewardTake.GetComponent<TweenScale>().enabled = true;
			m_EveryDayRewardTake.GetComponent<TweenScale>().Reset();
			m_EveryDayRewardTake.GetComponent<TweenScale>().Play(true);
		}
		
		if (!m_IsGotTodayItem)
		{
		    // ShowSFXInStart is called by name half a second later, so renaming that method breaks
		    // this call.
		    Invoke("ShowSFXInStart", 0.5f);
		}
	}

	private void _Init()
	{
		if (!m_IsInit)
		{
			// Six flags and six slots, Monday to Saturday; the bonus slot m_LoginRewardItemSlotPaa
			// stays outside the list.
			for (int i = 0; i < 6; ++i)
			{
				m_IsGotItemList.Add(false);
			}
			m_LoginRewardItemSlotList.Add(m_LoginRewardItemSlotMon);
			m_LoginRewardItemSlotList.Add(m_LoginRewardItemSlotTue);
			m_LoginRewardItemSlotList.Add(m_LoginRewardItemSlotWed);
			m_LoginRewardItemSlotList.Add(m_LoginRewardItemSlotThu);
			m_LoginRewardItemSlotList.Add(m_LoginRewardItemSlotFri);
			m_LoginRewardItemSlotList.Add(m_LoginRewardItemSlotSat);
			foreach (KeyValuePair<int, Game.GiftList> item in CommonData.Instance.GiftListTable.Data)
			{
				// Dictionary.Add throws on a repeated m_UIC value, and int.Parse throws on a
				// non-numeric one.
				m_IconNameMap.Add(int.Parse(item.Value.m_UIC), item.Value.m_PicName);
			}
			m_IsInit = true;
		}
	}

	/// <summary>
	/// Expects flags 0-5 for Monday to Saturday, 6 for Sunday and 7 for today's reward still
	/// pending. A list with fewer than seven entries is ignored and the view is left unchanged.
	/// </summary>
	public void SetUpGotItemList(List<bool> list)
	{
		if (list.Count < 7)
		{
			return;
		}
		_Init();
        //set data
        for (int i = 0; i < m_IsGotItemList.Count; ++i)
        {
            m_IsGotItemList[i] = list[i];
        }
		m_IsToggleMon = list[0];
		m_IsToggleTue = list[1];
		m_IsToggleWed = list[2];
		m_IsToggleThu = list[3];
		m_IsToggleFri = list[4];
		m_IsToggleSat = list[5];
		m_IsSunday = list[6];
        // Inverted: a true flag 7 means today's reward is still pending.
        m_IsGotTodayItem = list[7] ? false : true;
        //set icon
        for (int i = 0; i < 6; ++i)
        {
	        // Each weekday slot's icon comes from table entry i+1's RewardID0. If the slot's atlas
	        // lacks that sprite, the atlas named by OnGetAtlasName is loaded from Resources and
	        // assigned first.
	        List<string> AtlasName = new List<string>();
			AtlasName.Add("F4_RankIconAtlas");
		    Game.LoginRewardEntry loginRewardEntry = CommonData.Instance.LoginRewardTable.FindEntry(i + 1);
			if (!OnFindSpriteInAtlas(m_LoginRewardItemSlotList[i].m_ItemSprite.atlas, CommonData.Instance.GiftListTable.Data[loginRewardEntry.m_RewardID0].m_PicName))
			{
				string atlasName = OnGetAtlasName(CommonData.Instance.GiftListTable.Data[loginRewardEntry.m_RewardID0].m_PicName, AtlasName);
				UIAtlas atlas = Resources.Load("Picture/DefultTexture/" + atlasName, typeof(UIAtlas)) as UIAtlas;
				m_LoginRewardItemSlotList[i].m_ItemSprite.atlas = atlas;
			}
	        m_LoginRewardItemSlotList[i].m_ItemSprite.spriteName =CommonData.Instance.GiftListTable.Data[loginRewardEntry.m_RewardID0].m_PicName;
			m_LoginRewardItemSlotList[i].m_ItemLabel.text = "X" + loginRewardEntry.m_RewardAmount0.ToString();
        }
        //get last index
        int lastIndex = -1;
        // lastIndex selects the daily reward entry below: on weekdays it is the latest claimed
        // index plus one.
        for (int i = m_IsGotItemList.Count - 1; i >= 0; --i)
        {
            if (m_IsGotItemList[i])
            {
                lastIndex = i;
                break;
            }
        }
        //set everyday reward info
        if (!m_IsSunday)
        {
            // For example, if Tuesday is the latest claim, lastIndex is 1 and entry 2 supplies the
            // daily reward.
            Game.LoginRewardEntry loginRewardEntry = CommonData.Instance.LoginRewardTable.FindEntry(lastIndex + 1);
            m_EveryDayRewardSprite.spriteName = CommonData.Instance.GiftListTable.Data[loginRewardEntry.m_RewardID1].m_PicName;
            m_EveryDayRewardLabel.text = "X" + loginRewardEntry.m_RewardAmount1.ToString();
        }
        else
        {
            Game.LoginRewardEntry loginRewardEntry = CommonData.Instance.LoginRewardTable.FindEntry(7);
            m_EveryDayRewardSprite.spriteName = CommonData.Instance.GiftListTable.Data[loginRewardEntry.m_RewardID1].m_PicName;
            m_EveryDayRewardLabel.text = "X" + loginRewardEntry.m_RewardAmount1.ToString();
        }
	    // The bonus slot always shows entry 7's RewardID0, whatever the claim state.
	    Game.LoginRewardEntry loginRewardEntrySpecial = CommonData.Instance.LoginRewardTable.FindEntry(7);
		m_LoginRewardItemSlotPaa.m_ItemSprite.spriteName = CommonData.Instance.GiftListTable.Data[loginRewardEntrySpecial.m_RewardID0].m_PicName;
		m_LoginRewardItemSlotPaa.m_ItemLabel.text = "X" + loginRewardEntrySpecial.m_RewardAmount0.ToString();
        // set toggle and gift
        _ApplyDataToUI();
	}

	/// <summary>
	/// Claims missed days together by walking the slots in order and stopping at the first slot
	/// with neither effect enabled, which in _ApplyDataToUI's weekday layout is the first slot
	/// after the latest claim. Every unclaimed slot before that point is stamped, granted to
	/// SelfData and flagged as claimed.
	/// </summary>
	public void SetUpGotUntake()
	{
        // refresh toggle
        bool isGotAllCurWeek = true;
        int curUntakeAmount = 0;
		List<int> itemDataList = new List<int>();
		List<UIAtlas> atlasList = new List<UIAtlas>();
        for (int i = 0; i < m_LoginRewardItemSlotList.Count; ++i)
        {
            if (!m_LoginRewardItemSlotList[i].IsEnableTakeEffect && !m_LoginRewardItemSlotList[i].IsEnableBeforeTakeEffect)
            {
                isGotAllCurWeek = false;
                break;
            }
            else
            {
				if (!m_IsGotItemList[i])
				{
					m_LoginRewardItemSlotList[i].EnableTakeEffect(true);
					m_LoginRewardItemSlotList[i].EnableBeforeTakeEffect(false);
					Game.LoginRewardEntry loginRewardEntry = CommonData.Instance.LoginRewardTable.FindEntry(i + 1);
					itemDataList.Add(loginRewardEntry.m_RewardID0);
					itemDataList.Add(loginRewardEntry.m_RewardAmount0);
					atlasList.Add(m_LoginRewardItemSlotList[i].m_ItemSprite.atlas);
					Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(loginRewardEntry.m_RewardID0, loginRewardEntry.m_RewardAmount0);
					curUntakeAmount ++;
					m_IsGotItemList[i] = true;
					switch (i)
					{
					case 0:
						m_IsToggleMon = true;
						break;
					case 1:
						m_IsToggleTue = true;
						break;
					case 2:
						m_IsToggleWed = true;
						break;
					case 3:
						m_IsToggleThu = true;
						break;
					case 4:
						m_IsToggleFri = true;
						break;
					case 5:
						m_IsToggleSat = true;
						break;
					default:
						break;
					}
				}
            }
        }
        // The bonus is granted only if the walk passed all six slots without stopping, as on
        // Sunday or once Saturday is claimed.
        if (isGotAllCurWeek)
        {
			m_LoginRewardItemSlotPaa.EnableTakeEffect(true);
			m_LoginRewardItemSlotPaa.EnableBeforeTakeEffect(false);
			Game.LoginRewardEntry loginRewardEntry = CommonData.Instance.LoginRewardTable.FindEntry(7);
			itemDataList.Add(loginRewardEntry.m_RewardID0);
			itemDataList.Add(loginRewardEntry.m_RewardAmount0);
			atlasList.Add(m_LoginRewardItemSlotPaa.m_ItemSprite.atlas);
			Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(loginRewardEntry.m_RewardID0, loginRewardEntry.m_RewardAmount0);
        }
        _DisableGotUntakeButton();
		GameAudioManager.PlaySound("Sound/SE/Stamp", false);
		GameAudioManager.PlaySound("Sound/SE/Get", false);
		if (itemDataList.Count != 0 && m_OnOpenSubWindow != null)
		{
			m_OnOpenSubWindow(atlasList, itemDataList);
		}
        // The label is set to 0 directly rather than recounted.
        m_LoginRewardUntakeAmountLabel.text = "0";
	}

	/// <summary>
	/// Shows exactly one of the close and back buttons.
	/// </summary>
	public void EnableCloseButton(bool enable)
	{
		if (enable)
		{
			m_CloseButton.SetActive(true);
			m_BackButton.SetActive(false);
		}
		else
		{
			m_CloseButton.SetActive(false);
			m_BackButton.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the lists at load, so they exist before any SetUpGotItemList call.
	/// </summary>
	void Awake()
	{
		_Init();
	}

	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	void OnGUI()
	{
	}
}
