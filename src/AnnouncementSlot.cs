/*
 * One announcement row. SetTypeSprite styles the type label, icon and colours from four parallel
 * inspector lists. SetUpContent fills the body text and stretches its background. CalSlotHeight
 * reports the row height that the panel uses for stacking and scrolling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementSlot : MonoBehaviour {
    public UILabel m_TypeLabel;
    public UISprite m_TypeSprite;
    public UISprite m_TypeBackgroundSprite;
    public UILabel m_TitleLabel;
    public UILabel m_DateLabel;
    public UILabel m_ContentLabel;
    public UISprite m_ContentBackgroundSprite;

    // Setting
    public List<string> m_TypeNameList = new List<string>();
    public List<string> m_TypeIconNameList = new List<string>();
    public List<Color> m_TitleBackgroundColorList = new List<Color>();
    public List<Color> m_TitleLabelColorList = new List<Color>();

    public void SetTypeSprite( int type )
    {
        // All four lists are read at the same index, so each needs at least as many elements as
        // the icon name list. Type values past the end fall back to the last element.
        if ( m_TypeIconNameList.Count == 0 )
            return;

        int index = type;

        if ( type >= m_TypeIconNameList.Count )
        {
            index = m_TypeIconNameList.Count - 1;
        }

        m_TypeLabel.text            = m_TypeNameList[index];
        m_TypeSprite.spriteName = m_TypeIconNameList[index];
        m_TypeBackgroundSprite.color = m_TitleBackgroundColorList[index];
        m_TitleLabel.color           = m_TitleLabelColorList[index];
        m_DateLabel.color            = m_TitleLabelColorList[index];
    }

    public void SetUpContent( string content )
    {
        m_ContentLabel.text = content;

        Vector3 scale = m_ContentBackgroundSprite.transform.localScale;
        // The background scale is 180 plus 30 per unit of the label's relative height; a relative
        // height of 3 gives 270.
        scale.y = 180 + ( m_ContentLabel.relativeSize.y * 30 );
        m_ContentBackgroundSprite.transform.localScale = scale;
    }

    public float CalSlotHeight()
    {
        // The relative height is truncated before scaling. For example, 3.4 gives 270 + 3 * 30 =
        // 360.
        return 270 + (int)( m_ContentLabel.relativeSize.y ) * 30;
    }

    void Start () {

    }

    void Update () 
    {

    }
}
