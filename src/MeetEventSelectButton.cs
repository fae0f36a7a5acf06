/*
 * Controls the look of one option button: its selected sprite, its pulse tween, its option text,
 * and a cost area that shows either an icon or a not-enough warning for stone or money. Callers
 * switch these states through the Enable and ChangeCostAnimtion methods, and RecoverAlphaBlend
 * resets the opacity of every part.
 */
using UnityEngine;

public class MeetEventSelectButton : MonoBehaviour {

	public UIImageButton m_ImageButton;

	public GameObject	m_CostAnimation;
	public UILabel		m_CostAnimationLabel;
	public UISprite		m_CostIconSprite;
	public UILabel		m_CostIconLabel;
	public UILabel		m_OptionLabel;
	
	public UISprite 	m_LabelBackground;

	public UISprite		m_ButtonSprite;

	public TweenScale 	m_ButtonAnimation;

	public Color		m_StoneNotEnoughColor = Color.white;
	public Color		m_MoneyNotEnoughColor = Color.white;

	public string CostIconString {
		get { return m_CostIconLabel.text ; }
		set { m_CostIconLabel.text = value ; }
	}

	public string OptionString {
		get { return m_OptionLabel.text ; }
		set { m_OptionLabel.text = value ; }
	}

	public bool HasCostAnimation {
		get { return m_CostAnimation.activeSelf ; }
	}

	/// <summary>
	/// Selection is read back from the normal sprite name, so it is true only while
	/// EnableSelectButtonSprite(true) was the last call that set it.
	/// </summary>
	public bool IsSelectButtonSprite {
		get { return m_ImageButton.normalSprite == "F4_button_p" ; }
	}

	public void EnableSelectButtonSprite( bool enable ) {
		if ( enable == true ) {
			m_ImageButton.normalSprite = "F4_button_p" ;
			m_ImageButton.hoverSprite = "F4_button_p" ;
			// The displayed sprite is set as well as the stored normal and hover names, so the new
			// state shows at once.
			m_ImageButton.target.spriteName = "F4_button_p" ;
		}else{
			m_ImageButton.normalSprite = "F4_button_n" ;
			m_ImageButton.hoverSprite = "F4_button_n" ;
			m_ImageButton.target.spriteName = "F4_button_n" ;
		}
	}

	public void EnableOptionAnimation( bool enable ) {
		if ( enable == true ) {
			m_ButtonAnimation.enabled = true ;
		}else{
			m_ButtonAnimation.enabled = false ;
			// Turning the tween off stops it wherever it was, so the scale is put back to 1 to
			// avoid leaving the button stuck mid-pulse.
			m_ButtonAnimation.transform.localScale = new Vector3( 1f , 1f , 1f );
		}
	}

	public void EnableCostItem( bool enable ) {
		m_CostIconLabel.gameObject.SetActive( enable );
	}

	public void EnableCostAnimation( bool enable ) {
		if ( enable == true ) {
			m_CostAnimation.SetActive( true ) ;
			// While the cost area is visible, the option text wraps at 460 instead of 600 to leave
			// room for it.
			m_OptionLabel.lineWidth = 460 ;
		}else{
			m_CostAnimation.SetActive( false ) ;
			m_OptionLabel.lineWidth = 600 ;
		}
	}

	/// <summary>
	/// The warning text (table entry 1210) and its color are set in both cases. Only the flag
	/// decides which appears: when there is enough, the stone icon shows; when there is not, the
	/// warning label and its background show.
	/// </summary>
	public void ChangeCostAnimtionToStone( bool isEnoughToPay ) {
		m_CostIconSprite.spriteName = "stone" ;
		m_CostAnimationLabel.text = CommonData.Instance.uiContentTable.Data[ 1210 ].m_Content ;
		m_CostAnimationLabel.color = m_StoneNotEnoughColor ;
		if ( isEnoughToPay == true ) {
			m_CostIconSprite.gameObject.SetActive( true );
			m_CostAnimationLabel.gameObject.SetActive( false );
			m_LabelBackground.gameObject.SetActive( false );
		}else{
			m_CostIconSprite.gameObject.SetActive( false );
			m_CostAnimationLabel.gameObject.SetActive( true );
			m_LabelBackground.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// Works like the stone version but uses the money icon, table entry 1211 and the money color.
	/// </summary>
	public void ChangeCostAnimtionToMoney( bool isEnoughToPay ) {
		m_CostIconSprite.spriteName = "money" ;
		m_CostAnimationLabel.text = CommonData.Instance.uiContentTable.Data[ 1211 ].m_Content ;
		m_CostAnimationLabel.color = m_MoneyNotEnoughColor ;
		if ( isEnoughToPay == true ) {
			m_CostIconSprite.gameObject.SetActive( true );
			m_CostAnimationLabel.gameObject.SetActive( false );
			m_LabelBackground.gameObject.SetActive( false );
		}else{
			m_CostIconSprite.gameObject.SetActive( false );
			m_CostAnimationLabel.gameObject.SetActive( true );
			m_LabelBackground.gameObject.SetActive( true );
		}
	}

	public void RecoverAlphaBlend() {
		Color color ;
		color = m_CostAnimationLabel.color;
		color.a = 1.0f;
		m_CostAnimationLabel.color  = color;
		color = m_CostIconSprite.color;
		color.a = 1.0f;
		m_CostIconSprite.color  = color;
		color = m_CostIconLabel.color;
		color.a = 1.0f;
		m_CostIconLabel.color  = color;
		color = m_OptionLabel.color;
		color.a = 1.0f;
		m_OptionLabel.color  = color;
		color = m_LabelBackground.color;
		// The background goes back to its partial opacity of 0.443 rather than fully opaque.
		color.a = 0.443f;
		m_LabelBackground.color  = color;
		color = m_ButtonSprite.color;
		color.a = 1.0f;
		m_ButtonSprite.color  = color;
	}
}
