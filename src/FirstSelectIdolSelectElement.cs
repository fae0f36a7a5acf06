/*
 * One selectable idol cell in the first-selection grid. SetUp fills the icon and name from the
 * boys data table; for an idol that is not in show, it uses a placeholder head picture and a UI
 * table string instead and hides the toggle button. A click passes the idol ID to m_OnToggleCheck
 * and spawns the select sound object as a child.
 */
using UnityEngine;
using Game;

public class FirstSelectIdolSelectElement : MonoBehaviour 
{
	//Callback
	public delegate void OnToggleCheck(int idolID);
	public OnToggleCheck	m_OnToggleCheck;

	public UITexture		m_IconTexture		= null;
	public UILabel			m_NameLabel 		= null;
	public UILabel			m_ToggleButtonFrontLabel	= null;
	public UISprite			m_ToggleButtonBackSprite	= null;
	public GameObject		goToogleButton 		= null;

	public GameObject 		selectSFX 			= null;

	private int				m_IdolID			= 0;

	public int IdolID
	{
		get { return m_IdolID;  }
	}

	/// <summary>
	/// Setting this shows or hides the front label and the back sprite together, but reading it
	/// checks only the label's own active flag.
	/// </summary>
	public bool ToggleButton
	{
		get 
		{
			return m_ToggleButtonFrontLabel.gameObject.activeSelf;
		}
		set 
		{ 
			m_ToggleButtonFrontLabel.gameObject.SetActive(value);
			m_ToggleButtonBackSprite.gameObject.SetActive(value);
		}
	}
	public string ToggleString
	{
		get 
		{
			return m_ToggleButtonFrontLabel.text;
		}
		set 
		{
			m_ToggleButtonFrontLabel.text = value;
		}
	}

	/// <summary>
	/// In the in-show branch, the placeholder head texture is set first, so the cell is not blank
	/// while LoadTexture fetches the real picture for the FirstSelectIdolBox bundle.
	/// </summary>
	public void SetUp(int idolID, bool isToggle)
	{
		m_IdolID = idolID;

		if(CommonData.Instance.boysDataTable.IsIdolInShow(idolID)){
			m_IconTexture.mainTexture = Resources.Load("Picture/head00000") as Texture2D;
			AssetModel.Instance.LoadTexture(m_IconTexture, CommonData.Instance.boysDataTable.Data[m_IdolID].m_HeadPic, WebAsync.DType.Png, "FirstSelectIdolBox");
			m_NameLabel.text = CommonData.Instance.boysDataTable.Data[m_IdolID].m_Name;
		}else{
			m_IconTexture.mainTexture = Resources.Load("Picture/head00000") as Texture;
			m_NameLabel.text = CommonData.Instance.uiContentTable.FindString(1225);
			goToogleButton.SetActive(false);
		}

		ToggleButton	= isToggle;
	}

	/// <summary>
	/// m_OnToggleCheck is called without a null check, so it must be assigned before the first
	/// click; the panel assigns it right after SetUp.
	/// </summary>
	private void OnToggleClick()
	{
		m_OnToggleCheck(IdolID);
		GameObject call_sfx = NGUITools.AddChild(gameObject,selectSFX);
	}
}
