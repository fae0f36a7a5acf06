/*
 * Drives two on/off settings, each drawn as an On label, an Off label and a bar sprite that slides
 * to the chosen side. Each press handler recolours both labels, moves the bar and writes 1 or 0 to
 * PlayerPrefs under a key made of the account ID plus a flag name, so each account keeps its own
 * choice. SetUpFromPlayData reads both keys, stores a default of 1 where nothing is saved, and
 * replays the matching handler so the display matches the saved values. Back and idol-select
 * clicks only raise the delegates set by the owning page.
 */
using UnityEngine;

public class NewMainSettingPagePanel : MonoBehaviour 
{
    public delegate void OnBackPage();
    public OnBackPage m_OnBackPage;

    public delegate void OnOpenMainIdolSelectPage();
    public OnOpenMainIdolSelectPage m_OnOpenMainIdolSelectPage;

    public GameObject m_Content;

    //是否顯示當時時間
    public UILabel m_ShowHideTimeOnLabel;
    public UILabel m_ShowHideTimeOffLabel;
    public GameObject m_ShowHideTimeOnPos;
    public GameObject m_ShowHideTimeOffPos;
    public UISprite m_ShowHideTimeSelectBarSprite;


    public Color m_ShowHideTimeSelectColor = Color.white;
    public Color m_ShowHideTimeUnselectColor = Color.white;

    //是否自動播放圖片
    public UILabel m_AutoPlayPictureOnLabel;
    public UILabel m_AutoPlayPictureOffLabel;
    public GameObject m_AutoPlayPictureOnPos;
    public GameObject m_AutoPlayPictureOffPos;
    public UISprite m_AutoPlayPictureSelectBarSprite;


    public Color m_AutoPlayPictureSelectColor = Color.white;
    public Color m_AutoPlayPictureUnselectColor = Color.white;

    /// <summary>
    /// Does nothing if the owning page has not assigned m_OnBackPage.
    /// </summary>
    void OnBackButtonClick()
    {
        if (m_OnBackPage != null) 
        {
            m_OnBackPage();
        }
    }


    void OnShowHideTimePressOn()
    {
        m_ShowHideTimeOnLabel.color = m_ShowHideTimeSelectColor;
        m_ShowHideTimeOffLabel.color = m_ShowHideTimeUnselectColor;

        // Copies the marker's local position, which lines up visually only when the bar and the
        // marker share the same parent transform.
        m_ShowHideTimeSelectBarSprite.transform.localPosition = m_ShowHideTimeOnPos.transform.localPosition;

        // Key example: account ID 12345 gives the key "12345UserDisplayTimeFlag", and 1 means On.
        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "UserDisplayTimeFlag", 1);
    }

    void OnShowHideTimePressOff()
    {
        m_ShowHideTimeOnLabel.color = m_ShowHideTimeUnselectColor;
        m_ShowHideTimeOffLabel.color = m_ShowHideTimeSelectColor;

        m_ShowHideTimeSelectBarSprite.transform.localPosition = m_ShowHideTimeOffPos.transform.localPosition;

        // Off is stored as 0, the only value SetUpFromPlayData treats as Off.
        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "UserDisplayTimeFlag", 0);
    }

  
    void OnAutoPlayPicturePressOn()
    {
        m_AutoPlayPictureOnLabel.color = m_AutoPlayPictureSelectColor;
        m_AutoPlayPictureOffLabel.color = m_AutoPlayPictureUnselectColor;

        m_AutoPlayPictureSelectBarSprite.transform.localPosition = m_AutoPlayPictureOnPos.transform.localPosition;

        // Same key scheme as the time flag, with the suffix UserAutoPlayPictureFlag.
        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "UserAutoPlayPictureFlag", 1);
    }

    void OnAutoPlayPicturePressOff()
    {
        m_AutoPlayPictureOnLabel.color = m_AutoPlayPictureUnselectColor;
        m_AutoPlayPictureOffLabel.color = m_AutoPlayPictureSelectColor;

        m_AutoPlayPictureSelectBarSprite.transform.localPosition = m_AutoPlayPictureOffPos.transform.localPosition;

        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "UserAutoPlayPictureFlag", 0);
    }

    void OnSelectIdolButtonClick() {
        if (m_OnOpenMainIdolSelectPage != null) {
            m_OnOpenMainIdolSelectPage();
        }
    }

    /// <summary>
    /// Turns the whole m_Content object on or off with SetActive.
    /// </summary>
    public void EnableContent(bool enable)
    {
        m_Content.SetActive(enable);
    }

    public void SetUpFromPlayData()
    {
        //UserDisplayTimeFlag
        int isDisplayTime = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "UserDisplayTimeFlag", -1);
        // -1 is the GetInt default and marks that nothing is saved yet for this account; it is
        // replaced by 1, which is stored at once.
        if (isDisplayTime == -1)
        {
            //初始值為顯示
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "UserDisplayTimeFlag", 1);
            isDisplayTime = 1;
        }

        //UserAutoPlayPictureFlag
        int isAutoPlayPicture = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "UserAutoPlayPictureFlag", -1);
        if (isAutoPlayPicture == -1)
        {
            //初始值為播放
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "UserAutoPlayPictureFlag", 1);
            isAutoPlayPicture = 1;
        }

        // Any nonzero value counts as On, so only a stored 0 selects Off. The handler also writes
        // the same value back to PlayerPrefs.
        if (isDisplayTime != 0) 
        {
            OnShowHideTimePressOn();
        }
        else 
        {
            OnShowHideTimePressOff();
        }

        // The auto-play flag follows the same rule: any nonzero value shows On.
        if (isAutoPlayPicture != 0)
        {
            OnAutoPlayPicturePressOn();
        }
        else 
        {
            OnAutoPlayPicturePressOff();
        }

    }
}
