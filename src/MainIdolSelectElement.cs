/*
 * One selectable idol entry: SetUp loads the icon and name for an id. Clicking flips a toggle made
 * of a front label and a back sprite, which are always shown or hidden together. The flip happens
 * only if the optional check delegate allows it.
 */
using UnityEngine;

public class MainIdolSelectElement : MonoBehaviour {

	public delegate bool OnToggleCheck( int idolID, bool curToggleValue );	// return true 成功

	public OnToggleCheck m_OnToggleCheck;

	public UITexture m_IconTexture;

	public UILabel m_NameLabel;

	public UILabel m_ToggleButtonFrontLabel;

	public UISprite m_ToggleButtonBackSprite;

	private int m_IdolID = -1;

	public int IdolID {
		get { return m_IdolID; }
	}

	/// <summary>
	/// Reads only the front label's state, relying on the label and sprite being kept in step.
	/// </summary>
	public bool ToggleButton {
		get { return m_ToggleButtonFrontLabel.gameObject.activeSelf; }
		set {
			m_ToggleButtonFrontLabel.gameObject.SetActive( value );
			m_ToggleButtonBackSprite.gameObject.SetActive( value );
		}
	}

	public string ToggleString {
		get { return m_ToggleButtonFrontLabel.text; }
		set {
			m_ToggleButtonFrontLabel.text = value;
		}
	}

	/// <summary>
	/// idolID indexes boysDataTable.Data directly, and the icon path is "Picture/" plus that
	/// entry's m_HeadPic.
	/// </summary>
	public void SetUp( int idolID, bool isToggle ) {
		m_IdolID = idolID;

		m_IconTexture.mainTexture = Resources.Load( "Picture/" + CommonData.Instance.boysDataTable.Data[m_IdolID].m_HeadPic ) as Texture;
		m_NameLabel.text = CommonData.Instance.boysDataTable.Data[m_IdolID].m_Name;

		ToggleButton = isToggle;
	}
	
	void OnToggleClick() {

		if( m_OnToggleCheck != null ) {

			// The check receives the state before the flip. Returning false cancels the flip and
			// leaves the toggle unchanged.
			if( !m_OnToggleCheck( IdolID, m_ToggleButtonFrontLabel.gameObject.activeSelf ) ) {

				return;
			}
		}

		if( m_ToggleButtonFrontLabel.gameObject.activeSelf ) {
			
			m_ToggleButtonFrontLabel.gameObject.SetActive( false );

			m_ToggleButtonBackSprite.gameObject.SetActive( false );
		}
		else {

			m_ToggleButtonFrontLabel.gameObject.SetActive( true );

			m_ToggleButtonBackSprite.gameObject.SetActive( true );
		}
	}
}
