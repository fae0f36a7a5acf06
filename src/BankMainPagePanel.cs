/*
 * Shows one competitor character on the bank main page and forwards the page's back button and
 * four other button clicks to delegates set by the owner. Start registers OnShowAbilityRankPage
 * and then requests ability data from the server. That response fills m_IdolInfoList and triggers
 * the first pick. Each pick randomly chooses one of five ability rankings, never the same as the
 * previous one, and shows the top character's body picture, its name and the ranking's title.
 * Update keeps the dragged offset object inside its vertical limits every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;

public class BankMainPagePanel : MonoBehaviour
{
	public delegate void OnBackButtonClick();
	public delegate void OnButtonClick();
	public OnBackButtonClick m_OnBackButtonClick;
	public OnButtonClick m_OnButton0Click;
	public OnButtonClick m_OnButton1Click;
	public OnButtonClick m_OnButton2Click;
	public OnButtonClick m_OnButton3Click;

	public TweenPosition	m_CharacterTween;
	public UIDragObject		m_DragObject;
	public GameObject		m_DragOffset;
	public float			m_MinDragOffset;
	public float			m_MaxDragOffset;

	public UITexture		m_CharacterTexture;
	public UILabel			m_CharacterName;
	public UILabel			m_CharacterTitle;

	public GameObject		m_Content;

	/// <summary>
	/// Ranking chosen by the last pick. It starts at -1, so the first pick accepts any of the five
	/// rankings.
	/// </summary>
	int m_preCharacterRandValue = -1;
	/// <summary>
	/// Filled only by OnShowAbilityRankPage. The random pick does nothing while this list is empty.
	/// </summary>
	List<idolAbilityInfo>	m_IdolInfoList = new List<idolAbilityInfo>();

	void OnTopBarBackButtonClick()
	{
        GameAudioManager.PlaySound("Sound/SE/Return");
		if ( m_OnBackButtonClick != null )
		{
			m_OnBackButtonClick();
		}
	}
	
	void OnButton0Click()
	{
		if ( m_OnButton0Click != null )
		{
			m_OnButton0Click();
		}
	}
	
	void OnButton1Click()
	{
		if ( m_OnButton1Click != null )
		{
			m_OnButton1Click();
		}
	}
	
	void OnButton2Click()
	{
		if ( m_OnButton2Click != null )
		{
			m_OnButton2Click();
		}
	}
	
	void OnButton3Click()
	{
		if ( m_OnButton3Click != null )
		{
			m_OnButton3Click();
		}
	}

	/// <summary>
	/// Clamps the y of the offset object's local position into [m_MinDragOffset, m_MaxDragOffset].
	/// Update calls this every frame, so a drag past either limit is pulled back on the next frame.
	/// </summary>
	void _LimitDragOffset()
	{
		Vector3 pos = m_DragOffset.transform.localPosition;
		if ( pos.y <= m_MinDragOffset )
		{
			pos.y = m_MinDragOffset;
		}
		
		if ( pos.y >= m_MaxDragOffset )
		{
			pos.y = m_MaxDragOffset;
		}
		
		m_DragOffset.transform.localPosition = pos;
	}

	void _RandCharacter()
	{
		if ( m_IdolInfoList.Count == 0 )
		{
			return;
		}
		// Sorting a copy leaves m_IdolInfoList in arrival order for later picks.
		List<idolAbilityInfo> TempIdol = new List<idolAbilityInfo>();
		
		for(int i = 0; i < m_IdolInfoList.Count; ++i)
		{
			TempIdol.Add(m_IdolInfoList[i]);
		}
		int rank = 0;
		// Random.Range with int arguments excludes the upper bound, so rank is 0 to 4. The loop
		// repeats until rank differs from the previous pick, so the same ranking never shows twice
		// in a row.
		do
		{
			rank = UnityEngine.Random.Range(0, 5);
		}while(m_preCharacterRandValue == rank);
		switch(rank)
		{
		case 0:
			// Negating the comparison puts the highest value first. On a tie, _RankCompare orders
			// by id, and after negation the higher id comes first. Example: with equal Beauty and
			// ids 3 and 5, _RankCompare gives -1, negated to 1, so 5 sorts ahead of 3.
			TempIdol.Sort((x,y)=> -_RankCompare(x, y, x.Beauty.CompareTo(y.Beauty)));
			m_CharacterTitle.text = CommonData.Instance.uiContentTable.Data[1306].m_Content;
			break;
		case 1:
			TempIdol.Sort((x,y)=> -_RankCompare(x, y, x.Fashion.CompareTo(y.Fashion)));
			m_CharacterTitle.text = CommonData.Instance.uiContentTable.Data[1307].m_Content;
			break;
		case 2:
			TempIdol.Sort((x,y)=> -_RankCompare(x, y, x.Action.CompareTo(y.Action)));
			m_CharacterTitle.text = CommonData.Instance.uiContentTable.Data[1309].m_Content;
			break;
		case 3:
			TempIdol.Sort((x,y)=> -_RankCompare(x, y, x.Vital.CompareTo(y.Vital)));
			m_CharacterTitle.text = CommonData.Instance.uiContentTable.Data[1308].m_Content;
			break;
		case 4:
			TempIdol.Sort((x,y)=> -_RankCompare(x, y, x.TotalValue.CompareTo(y.TotalValue)));
			m_CharacterTitle.text = CommonData.Instance.uiContentTable.Data[1305].m_Content;
			break;
		default:
			Debug.Log("Random error!");
			break;
		}
		// The list is not empty here (checked at the top), so the first entry can be read.
		m_CharacterTexture.mainTexture = Resources.Load("Picture/" + CommonData.Instance.boysDataTable.Data[TempIdol[0].id].m_BodyPic) as Texture;
		m_CharacterName.text = CommonData.Instance.boysDataTable.Data[TempIdol[0].id].m_Name;
		
		m_preCharacterRandValue = rank;
	}
	
	/// <summary>
	/// Picks a new character, then re-enables the tween, rewinds it and plays it forward from the
	/// start.
	/// </summary>
	void OnCharacterTweenEnd()
	{
		_RandCharacter();
		m_CharacterTween.enabled = true;
		m_CharacterTween.Reset();
		m_CharacterTween.Play(true);
	}
	
	// Use this for initialization
	void Start ()
	{
		// The callback is set before the request is sent so that the response reaches
		// OnShowAbilityRankPage.
		GameApp.Instance.MsgHandler.Listener.OnGetCompetitorAbility = new MsgListener.Callback(OnShowAbilityRankPage);
		GameApp.Instance.MsgHandler.GetCompetitorAbility(1);
	}

	/// <summary>
	/// Returns i unless it is zero. A zero means the ability values tie, and the tie is broken by
	/// id: 1 when idolx has the larger id, -1 otherwise.
	/// </summary>
	int _RankCompare(idolAbilityInfo idolx, idolAbilityInfo idoly, int i)
	{
		if( i == 0)
		{
			if(idolx.id > idoly.id)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		return i;
	}

	void OnShowAbilityRankPage( WebMsg msg )
	{
		GetCompetitorAbility data = msg as GetCompetitorAbility;
		// Appends one entry per competitor to the existing list. Name and pictures come from the
		// boys data table, keyed by the competitor ID. TotalValue is the sum of the four
		// abilities, e.g. 10+20+30+40 = 100.
		for(int i = 0; i < data.m_CompetitorInfo.Count; i++)
		{
			idolAbilityInfo idol = new idolAbilityInfo();
			idol.id = data.m_CompetitorInfo[i].ID;
			idol.idolName = CommonData.Instance.boysDataTable.Data[idol.id].m_Name;
			idol.picName = CommonData.Instance.boysDataTable.Data[idol.id].m_HeadPic;
			idol.bodyPicName = CommonData.Instance.boysDataTable.Data[idol.id].m_BodyPic;
			idol.Beauty = data.m_CompetitorInfo[i].Beauty;
			idol.Fashion = data.m_CompetitorInfo[i].Fashion;
			idol.Action = data.m_CompetitorInfo[i].Action;
			idol.Vital = data.m_CompetitorInfo[i].Vital;
			idol.TotalValue = idol.Beauty + idol.Fashion + idol.Action + idol.Vital;
			
			m_IdolInfoList.Add(idol);
		}
		_RandCharacter();
	}
	
	// Update is called once per frame
	void Update ()
	{
		_LimitDragOffset();
	}
	
	public void ShowContent()
	{
		m_Content.SetActive(true);
	}
	
	public void HideContent()
	{
		m_Content.SetActive(false);
	}
}
