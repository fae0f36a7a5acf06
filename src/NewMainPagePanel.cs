/*
 * Drives a swipeable home screen that shows up to five chosen idols, one full-width page each,
 * along with a clock, a date, a rotating mood line and "new" badges. Each frame, Update redraws
 * the time and date and turns a drag past 50 units into a 1136-unit slide of m_CtrlPointTween, as
 * the arrow buttons also do. It also fades the drag hint in after idling, slides the bars away
 * into an idle mode after 30 seconds, cycles viewable photos every 60 seconds and refreshes the
 * badges. The selection lives in m_IdolIDList with m_CurIdolIndex and is saved to PlayerPrefs
 * under keys prefixed with the account ID. SetUpFromPlayerData or SetUp must fill m_IdolIDList
 * before Update indexes it with m_CurIdolIndex.
 */
using System;
using UnityEngine;
using Game;
using System.Collections.Generic;
using MiniJSON;

public class NewMainPagePanel : MonoBehaviour
{
    /// <summary>
    /// Each callback field below is optional; every place this class invokes one checks it for null
    /// first, so leaving a field unassigned just skips that notification.
    /// </summary>
    public delegate void OnOpenSettingPage();
    public OnOpenSettingPage m_OnOpenSettingPage;

    public delegate void OnMainPageButtonBarTweenShow();
    public OnMainPageButtonBarTweenShow m_OnMainPageButtonBarTweenShow;

    public delegate void OnMainPageButtonBarTweenHide();
    public OnMainPageButtonBarTweenHide m_OnMainPageButtonBarTweenHide;

    public delegate void OnBackButtonClick();
    public OnBackButtonClick m_OnBackButtonClick;

    public delegate void OnOpenAbilityRankPage(int idolID);
    public OnOpenAbilityRankPage m_OnOpenAbilityRankPage;

    public delegate void OnOpenTalkPage(int idolID);
    public OnOpenTalkPage m_OnOpenTalkPage;

    public delegate void OnOpenIdolInfoPage(int idolID);
    public OnOpenIdolInfoPage m_OnOpenIdolInfoPage;

    public delegate void OnOpenIdolSelectPage();
    public OnOpenIdolSelectPage m_OnOpenIdolSelectPage;

    public delegate void PlayTalkInfoAni();
    public PlayTalkInfoAni OnPlayTalkInfoAni;

    public Animation m_Animation;

    public GameObject m_Content;
    public GameObject m_TopBar;
    public GameObject m_TimeDisplayCtrl;
    public GameObject m_TopIcon;

    public GameObject m_IdolPicPanel;
    public List<UITexture> m_IdolPictureTextureList = new List<UITexture>();

    public UISprite m_TimeDisplaySprite0;
    public UISprite m_TimeDisplaySprite1;
    public UISprite m_TimeDisplaySprite2;
    public UISprite m_TimeDisplaySprite3;
    public UILabel m_DateDisplayLabel;

    public UILabel TitleUILabel;

    public GameObject m_EventInfoPanel;
    public UITexture m_IdolPictureTexture;
    public UILabel m_EventInfoContentLabel;
    public UILabel m_EventInfoNameLabel;
    public UISprite m_EventInfoContentSprite;
    /// <summary>
    /// Mood table entry to show next; it cycles through 1 to 60 and then wraps back to 1.
    /// </summary>
    private int m_NextEventInfoContentIndex = 1;
    private float m_NextEventInfoContentTimer;

    public UIDragObject m_DragBound;
    public TweenPosition m_CtrlPointTween;
    public GameObject m_DragTipObj;
    public UISprite m_DragTipLSprite;
    public UISprite m_DragTipRSprite;

    private float m_AutoDragTimer;
    private bool m_EnableAutoDrag;
    private float m_AutoPlayPictureTimer;
    private bool m_EnableAutoPlayPicture;
    
    
    /// <summary>
    /// Position in m_IdolIDList, not an idol ID; page i sits at x = -1136 * i on the control point.
    /// </summary>
    private int m_CurIdolIndex;
    private bool m_IsAutoDragForward = true;

    private List<int> m_IdolIDList = new List<int>();

    /// <summary>
    /// Runs parallel to m_IdolIDList and the texture list: slot i holds the name of the picture
    /// currently shown for idol i, which the auto-play uses to find the next photo.
    /// </summary>
    private List<string> m_IdolPictureNameList = new List<string>();
    

    public GameObject ButtomArea;
    public GameObject TopArea;

    bool _HideTopAndButtomBar = false;
    bool _AutoHideTopAndButtomBar = false;
    float _TimePass;

    private bool m_IsInMainPage = true;

    public TweenPosition m_TimeTweenCtrl;
    public TweenPosition m_TopBarTweenCtrl;
    public TweenPosition m_ActiveButtonListTweenCtrl;
    public TweenPosition m_EventBarTweenCtrl;
    public TweenPosition m_LDragTipTweenCtrl;
    public TweenPosition m_RDragTipTweenCtrl;

    public UISprite m_IdolInfoButtonAlertNew;
    public UISprite m_IdolTalkButtonAlertNew;

    private void _UpdateTimeDisplay()
    {
        DateTime time = DateTime.Now;

        // Each digit picks a sprite named "time_0" plus that digit, so 14:07 gives time_01,
        // time_04, time_00 and time_07.
        m_TimeDisplaySprite0.spriteName = "time_0" + (time.Hour / 10).ToString();
        m_TimeDisplaySprite1.spriteName = "time_0" + (time.Hour % 10).ToString();
        m_TimeDisplaySprite2.spriteName = "time_0" + (time.Minute / 10).ToString();
        m_TimeDisplaySprite3.spriteName = "time_0" + (time.Minute % 10).ToString();
    }

    private void _UpdateDateDisplay()
    {
        DateTime dt = DateTime.Now;
        int weekDay = 0;

        // Maps the weekday to 0 for Monday through 6 for Sunday, so content table entries 159 to
        // 165 are read in that order.
        switch (dt.DayOfWeek)
        {
            case DayOfWeek.Monday:
                weekDay = 0;
                break;
            case DayOfWeek.Tuesday:
                weekDay = 1;
                break;
            case DayOfWeek.Wednesday:
                weekDay = 2;
                break;
            case DayOfWeek.Thursday:
                weekDay = 3;
                break;
            case DayOfWeek.Friday:
                weekDay = 4;
                break;
            case DayOfWeek.Saturday:
                weekDay = 5;
                break;
            case DayOfWeek.Sunday:
                weekDay = 6;
                break;
        }

        m_DateDisplayLabel.text = dt.Month.ToString()
            + CommonData.Instance.uiContentTable.Data[166].m_Content
            + dt.Day.ToString()
            + CommonData.Instance.uiContentTable.Data[167].m_Content
            + " "
            + CommonData.Instance.uiContentTable.Data[159 + weekDay].m_Content;

    }
    /// <summary>
    /// Shows the next mood line with "&lt;$t&gt;" replaced by the player's name, then advances the
    /// index and clears the rotation timer so the next line waits a full interval.
    /// </summary>
    private void _UpdateEventInfoContentLabel()
    {
        if (OnPlayTalkInfoAni != null)
        {
            OnPlayTalkInfoAni();
        }

        MoodEntry moodEntry = CommonData.Instance.MoodTable.GetEntry(m_NextEventInfoContentIndex);

        string tempString = moodEntry.m_Content;

        m_EventInfoContentLabel.text = tempString.Replace("<$t>", GameApp.Instance.SelfData.Name);

        m_NextEventInfoContentIndex++;

        // After entry 60 is shown the index becomes 61, which wraps to 1.
        if (m_NextEventInfoContentIndex > 60)
        {
            m_NextEventInfoContentIndex = 1;
        }

        m_NextEventInfoContentTimer = 0.0f;
    }
    private void _UpdateEventInfoContentTimer()
    {
        m_NextEventInfoContentTimer += Time.deltaTime;

        if (m_NextEventInfoContentTimer >= 20.0f)
        {
            _UpdateEventInfoContentLabel();
        }
    }
    private void _SelectIdol(int idolID)
    {
        // The head sprite, name label and title all come from the same row of the idol table.
        m_EventInfoContentSprite.spriteName = CommonData.Instance.boysDataTable.Data[idolID].m_HeadPic;
        m_EventInfoNameLabel.text = CommonData.Instance.boysDataTable.Data[idolID].m_Name;
        TitleUILabel.text = CommonData.Instance.boysDataTable.Data[idolID].m_Name;
    }

    private void _UpdateDragBound()
    {
        // While a page slide is playing, any drag is discarded by snapping the handle back, and
        // the auto-drag timer restarts.
        if (m_CtrlPointTween.enabled)
        {
            m_DragBound.target.localPosition = Vector3.zero;
            m_AutoDragTimer = 0.0f;
            return;
        }

        // A drag left past -50 moves one page forward. For example, index 2 slides from x = -2272
        // to -3408 and the index becomes 3. At the last page nothing slides, but the handle still
        // snaps back.
        if (m_DragBound.target.localPosition.x <= -50.0f)
        {
            if (m_CurIdolIndex != m_IdolIDList.Count - 1)
            {
                GameAudioManager.PlaySound("Sound/SE/Slide");
                m_CtrlPointTween.from = new Vector3(-1136.0f * m_CurIdolIndex, 0.0f, 0.0f);
                m_CtrlPointTween.to = new Vector3(-1136.0f * (m_CurIdolIndex + 1), 0.0f, 0.0f);
                m_CtrlPointTween.enabled = true;
                m_CtrlPointTween.Reset();
                m_CtrlPointTween.Play(true);
			    // The index advances when the slide starts, so the saved selection and the top
			    // icon fade use the new idol, while the labels wait for OnCtrlPointTweenEnd.
			    m_CurIdolIndex++;
                PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserLastSelectIdol", m_IdolIDList[m_CurIdolIndex]);
                _TweenTopIcon();
                
            }

            // Resetting the handle to zero keeps one drag from triggering more than one page
            // change; the idle hint and idle-mode timers also restart.
            m_DragBound.target.localPosition = Vector3.zero;
            _ReSetIdleState();
            m_IdleModeTimer = 0.0f;
        }

        // A drag right past +50 is the mirror case and moves one page back, unless the first page
        // is already shown.
        if (m_DragBound.target.localPosition.x >= 50.0f)
        {
            if (m_CurIdolIndex != 0)
            {
                GameAudioManager.PlaySound("Sound/SE/Slide");
                m_CtrlPointTween.from = new Vector3(-1136.0f * m_CurIdolIndex, 0.0f, 0.0f);
                m_CtrlPointTween.to = new Vector3(-1136.0f * (m_CurIdolIndex - 1), 0.0f, 0.0f);
                m_CtrlPointTween.enabled = true;
                m_CtrlPointTween.Reset();
                m_CtrlPointTween.Play(true);
                m_CurIdolIndex--;
                PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserLastSelectIdol", m_IdolIDList[m_CurIdolIndex]);
                _TweenTopIcon();
                
            }

            m_DragBound.target.localPosition = Vector3.zero;
            _ReSetIdleState();
            m_IdleModeTimer = 0.0f;
        }
    }
    private void _UpdateDragBtnState()
    {
        idleTime += Time.deltaTime;
        // AlphaDuration is forced to 1 every frame, so the hint fades in once idleTime passes 10
        // seconds and fades back at 16 seconds (10 + 1 * 6), when the cycle restarts.
        m_DragTipObj.GetComponent<TweenPanel>().AlphaDuration = 1;
        float _AlphaDuration = m_DragTipObj.GetComponent<TweenPanel>().AlphaDuration;
        if(idleTime > 10f + _AlphaDuration * 6)
        {
            m_DragTipObj.GetComponent<TweenPanel>().PlayAlpha(false);
            idleTime = 0;
            startPlayIdleAni = false;
        }
        else if(idleTime > 10f && startPlayIdleAni == false)
        {
            m_DragTipObj.GetComponent<TweenPanel>().PlayAlpha(true);
            startPlayIdleAni = true;
        }
    }

    /// <summary>
    /// Called on every page change or arrow click, so the drag hint stays hidden until the player
    /// has been idle again for the full interval.
    /// </summary>
    private void _ReSetIdleState()
    {
        idleTime = 0;

        startPlayIdleAni = false;
        
    }

    private void _TweenTopIcon()
    {
        // The icon, drag hint and picture panel fade over half the slide duration, and the mood
        // box is hidden by setting its alpha to 0.
        m_TopIcon.GetComponent<TweenPanel>().AlphaDuration = m_CtrlPointTween.duration / 2;
        m_DragTipObj.GetComponent<TweenPanel>().AlphaDuration = m_CtrlPointTween.duration / 2;
        m_IdolPicPanel.GetComponent<TweenPanel>().AlphaDuration = m_CtrlPointTween.duration / 2;
        
        m_TopIcon.GetComponent<TweenPanel>().PlayAlpha(true);
        m_DragTipObj.GetComponent<TweenPanel>().PlayAlpha(true);
        m_IdolPicPanel.GetComponent<TweenPanel>().PlayAlpha(true);
        m_EventInfoPanel.GetComponent<UIPanel>().alpha = 0f;

        GetComponent<Animation>().Stop("NewMainPageTalkInfoBox");
        // After the full slide duration, _FinishTweenTopIcon plays the same three alpha tweens
        // with false.
        Invoke("_FinishTweenTopIcon", m_CtrlPointTween.duration);
    }

    private void _FinishTweenTopIcon()
    {
        m_TopIcon.GetComponent<TweenPanel>().PlayAlpha(false);
        m_DragTipObj.GetComponent<TweenPanel>().PlayAlpha(false);
        m_IdolPicPanel.GetComponent<TweenPanel>().PlayAlpha(false);
    }

    /// <summary>
    /// Does the same forward step as a drag, with a click sound. Unlike the drag path it leaves
    /// m_IdleModeTimer alone, and it always refreshes the arrows even when no step was possible.
    /// </summary>
    public void OnRBtnClick()
    {
        if (m_CurIdolIndex != m_IdolIDList.Count - 1)
        {
            GameAudioManager.PlaySound("Sound/SE/Click");
            m_CtrlPointTween.from = new Vector3(-1136.0f * m_CurIdolIndex, 0.0f, 0.0f);
            m_CtrlPointTween.to = new Vector3(-1136.0f * (m_CurIdolIndex + 1), 0.0f, 0.0f);
            m_CtrlPointTween.enabled = true;
            m_CtrlPointTween.Reset();
            m_CtrlPointTween.Play(true);
            m_CurIdolIndex++;
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserLastSelectIdol", m_IdolIDList[m_CurIdolIndex]);
            _TweenTopIcon();            
        }
        _UpdateDragTip();
        _ReSetIdleState();        
    }

    /// <summary>
    /// Does the backward step for the left arrow, and does nothing at index 0 apart from refreshing
    /// the arrows and idle hint.
    /// </summary>
    public void OnLBtnClick()
    {
        if (m_CurIdolIndex != 0)
        {
            GameAudioManager.PlaySound("Sound/SE/Click");
            m_CtrlPointTween.from = new Vector3(-1136.0f * m_CurIdolIndex, 0.0f, 0.0f);
            m_CtrlPointTween.to = new Vector3(-1136.0f * (m_CurIdolIndex - 1), 0.0f, 0.0f);
            m_CtrlPointTween.enabled = true;
            m_CtrlPointTween.Reset();
            m_CtrlPointTween.Play(true);
            m_CurIdolIndex--;
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserLastSelectIdol", m_IdolIDList[m_CurIdolIndex]);
            _TweenTopIcon();

        }
        _UpdateDragTip();
        _ReSetIdleState();
    }

    /// <summary>
    /// Shows the left arrow whenever a previous idol exists and the right arrow whenever a next one
    /// exists; with a single idol both are hidden.
    /// </summary>
    private void _UpdateDragTip()
    {
        if (m_CurIdolIndex != 0)
        {
            m_DragTipLSprite.gameObject.SetActive(true);
        }
        else
        {
            m_DragTipLSprite.gameObject.SetActive(false);
        }
        if (m_CurIdolIndex < m_IdolIDList.Count - 1)
        {
            m_DragTipRSprite.gameObject.SetActive(true);
        }
        else
        {
            m_DragTipRSprite.gameObject.SetActive(false);
        }
    }

    private void _UpdateAutoDrag()
    {
        if (!m_EnableAutoDrag)
        {
            return;
        }
        m_AutoDragTimer += Time.deltaTime;

        if (m_AutoDragTimer >= 60.0f)
        {
            if (m_IsAutoDragForward)
            {
                if (m_CurIdolIndex != m_IdolIDList.Count - 1)
                {
                    m_DragBound.target.localPosition = new Vector3(-100.0f, 0.0f, 0.0f);
                }
                else
                {
                    m_DragBound.target.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
                    m_IsAutoDragForward = false;
                }
            }
            else
            {
                if (m_CurIdolIndex == 0)
                {
                    m_DragBound.target.localPosition = new Vector3(-100.0f, 0.0f, 0.0f);
                    m_IsAutoDragForward = true;
                }
                else
                {
                    m_DragBound.target.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
                }
            }
            m_AutoDragTimer = 0.0f;
            m_IdleModeTimer = 0.0f;
        }
    }

    /// <summary>
    /// Every 60 seconds while the content is visible, this swaps the current idol's texture for the
    /// next photo the player may view.
    /// </summary>
    private void _UpdateAutoPlayPicture()
    {
        if (!m_EnableAutoPlayPicture)
        {
            return;
        }

        if (!m_Content.activeSelf)
        {
            return;
        }

        m_AutoPlayPictureTimer += Time.deltaTime;

        if (m_AutoPlayPictureTimer >= 60.0f)
        {
            // If the shown picture is not in the viewable list (at first it is the greeting
            // picture set by SetUp), the first viewable photo is used. Otherwise it steps forward
            // and wraps: with [a, b, c] and c shown, a comes next.
            List<string> photoNameList = _GetAllCanViewPhotoList(m_IdolIDList[m_CurIdolIndex]);
            string curIdolName = m_IdolPictureNameList[m_CurIdolIndex];

            // If no photo is viewable, the picture stays as it is, but the timer still restarts.
            if (photoNameList.Count != 0)
            {
                int curPhotoIndex = -1;

                for (int i = 0; i < photoNameList.Count; ++i )
                {
                    if (curIdolName == photoNameList[i])
                    {
                        curPhotoIndex = i;
                        break;
                    }
                }

                if (curPhotoIndex < 0)
                {
                    m_IdolPictureTextureList[m_CurIdolIndex].mainTexture = Resources.Load("Picture/" + photoNameList[0]) as Texture;
                    m_IdolPictureNameList[m_CurIdolIndex] = photoNameList[0];
                }
                else
                {
                    int nextPhotoIndex = curPhotoIndex;
                    ++nextPhotoIndex;
                    if (nextPhotoIndex >= photoNameList.Count)
                    {
                        nextPhotoIndex = 0;
                    }

                    m_IdolPictureTextureList[m_CurIdolIndex].mainTexture = Resources.Load("Picture/" + photoNameList[nextPhotoIndex]) as Texture;
                    m_IdolPictureNameList[m_CurIdolIndex] = photoNameList[nextPhotoIndex];
                }
            }

            m_AutoPlayPictureTimer = 0.0f;
        }
    }

   

    /// <summary>
    /// Indices 0 to 3 select the four photo groups of the idol table, and any other index yields an
    /// empty list.
    /// </summary>
    List<string> _GetPhotoList(int index, int IdolID)
    {
        switch (index)
        {
            case 0:
                return CommonData.Instance.boysDataTable.Get_Pic01List(IdolID);
            case 1:
                return CommonData.Instance.boysDataTable.Get_Pic02List(IdolID);
            case 2:
                return CommonData.Instance.boysDataTable.Get_Pic03List(IdolID);
            case 3:
                return CommonData.Instance.boysDataTable.Get_Pic04List(IdolID);
            default:
                return new List<string>();
        }
    }

    /// <summary>
    /// Filters one photo group down to the photos the player may view; an idol the player has no
    /// record for gets an empty list.
    /// </summary>
    List<string> _GetCanViewPhotoList(int index, int IdolID)
    {
        List<string> tempPhotoList = _GetPhotoList(index, IdolID);
        List<string> canViewPhotoList = new List<string>();

        if (GameApp.Instance.SelfData.SelectIdol(IdolID) == null)
        {
            return canViewPhotoList;
        }

        // Combines the heart level and the hearts within it into one number, so level 3 with 45
        // hearts gives 345.
        int heartAmount = GameApp.Instance.SelfData.SelectIdol(IdolID).GetHeartLv * 100 + GameApp.Instance.SelfData.SelectIdol(IdolID).GetHeart;

        foreach (string picName in tempPhotoList)
        {
            if (CommonData.Instance.boysShowTable.CanOpen(picName))
            {
                // Pay type 1 requires that heart total to reach the photo's amount and pay type 2
                // requires the photo to be in the bought list. A photo of any other pay type is
                // viewable once the show table lets it open.
                if (CommonData.Instance.boysShowTable.Get_PayType(picName) == 1)
                {
                    if (heartAmount >= CommonData.Instance.boysShowTable.Get_Amount(picName))
                    {
                        canViewPhotoList.Add(picName);
                    }
                }
                else if (CommonData.Instance.boysShowTable.Get_PayType(picName) == 2)
                {
                    if (GameApp.Instance.SelfData.BuyedPhotoIDList.Contains(picName))
                    {
                        canViewPhotoList.Add(picName);
                    }
                }
                else
                {
                    canViewPhotoList.Add(picName);
                }
            }
        }
        return canViewPhotoList;
    }

    /// <summary>
    /// Joins groups 0 to 3 in order, so photo order (and any repeat across groups) carries into the
    /// auto-play cycle.
    /// </summary>
    List<string> _GetAllCanViewPhotoList(int IdolID)
    {
        List<string> tempPhotoList = new List<string>();
        for (int i = 0; i < 4; ++i)
        {
            foreach (string photoName in _GetCanViewPhotoList(i, IdolID))
            {
                tempPhotoList.Add(photoName);
            }
        }
        return tempPhotoList;
    }

    private void _TweenTime()
    {
        // Each tween starts from the current local position, so reversing while a slide is still
        // moving continues from where it is instead of jumping.
        m_TimeTweenCtrl.from = m_TimeTweenCtrl.transform.localPosition;
        // Idle mode moves the clock up 122, the top bar up 140, the button list left 400, the
        // event bar down 162 and the drag tips 400 outward; the Recover methods bring each back to
        // zero.
        m_TimeTweenCtrl.to = new Vector3(0, 122f, 0);
        m_TimeTweenCtrl.enabled = true;
        m_TimeTweenCtrl.Reset();
        m_TimeTweenCtrl.Play(true);
    }

    private void _RecoverTweenTime()
    {
        m_TimeTweenCtrl.from = m_TimeTweenCtrl.transform.localPosition;
        m_TimeTweenCtrl.to = Vector3.zero;
        m_TimeTweenCtrl.enabled = true;
        m_TimeTweenCtrl.Reset();
        m_TimeTweenCtrl.Play(true);
    }

    private void _TweenTopBar()
    {
        m_TopBarTweenCtrl.from = m_TopBarTweenCtrl.transform.localPosition;
        m_TopBarTweenCtrl.to = new Vector3(0, 140f, 0);
        m_TopBarTweenCtrl.enabled = true;
        m_TopBarTweenCtrl.Reset();
        m_TopBarTweenCtrl.Play(true);
    }

    private void _RecoverTweenTopBar()
    {
        m_TopBarTweenCtrl.from = m_TopBarTweenCtrl.transform.localPosition;
        m_TopBarTweenCtrl.to = Vector3.zero;
        m_TopBarTweenCtrl.enabled = true;
        m_TopBarTweenCtrl.Reset();
        m_TopBarTweenCtrl.Play(true);
    }

    private void _TweenActiveButtonList()
    {
        m_ActiveButtonListTweenCtrl.from = m_ActiveButtonListTweenCtrl.transform.localPosition;
        m_ActiveButtonListTweenCtrl.to = new Vector3(-400f, 0, 0);
        m_ActiveButtonListTweenCtrl.enabled = true;
        m_ActiveButtonListTweenCtrl.Reset();
        m_ActiveButtonListTweenCtrl.Play(true);
    }

    private void _RecoverActiveButtonList()
    {
        m_ActiveButtonListTweenCtrl.from = m_ActiveButtonListTweenCtrl.transform.localPosition;
        m_ActiveButtonListTweenCtrl.to = Vector3.zero;
        m_ActiveButtonListTweenCtrl.enabled = true;
        m_ActiveButtonListTweenCtrl.Reset();
        m_ActiveButtonListTweenCtrl.Play(true);
    }

    private void _TweenEventBar()
    {
        m_EventBarTweenCtrl.from = m_EventBarTweenCtrl.transform.localPosition;
        m_EventBarTweenCtrl.to = new Vector3(0, -162f, 0);
        m_EventBarTweenCtrl.enabled = true;
        m_EventBarTweenCtrl.Reset();
        m_EventBarTweenCtrl.Play(true);
    }

    private void _RecoverTweenEventBar()
    {
        m_EventBarTweenCtrl.from = m_EventBarTweenCtrl.transform.localPosition;
        m_EventBarTweenCtrl.to = Vector3.zero;
        m_EventBarTweenCtrl.enabled = true;
        m_EventBarTweenCtrl.Reset();
        m_EventBarTweenCtrl.Play(true);
    }

    private void _TweenLDragTip()
    {
        m_LDragTipTweenCtrl.from = m_LDragTipTweenCtrl.transform.localPosition;
        m_LDragTipTweenCtrl.to = new Vector3(-400f, 0, 0);
        m_LDragTipTweenCtrl.enabled = true;
        m_LDragTipTweenCtrl.Reset();
        m_LDragTipTweenCtrl.Play(true);
    }

    private void _RecoverTweenLDragTip()
    {
        m_LDragTipTweenCtrl.from = m_LDragTipTweenCtrl.transform.localPosition;
        m_LDragTipTweenCtrl.to = Vector3.zero;
        m_LDragTipTweenCtrl.enabled = true;
        m_LDragTipTweenCtrl.Reset();
        m_LDragTipTweenCtrl.Play(true);
    }

    private void _TweenRDragTip()
    {
        m_RDragTipTweenCtrl.from = m_RDragTipTweenCtrl.transform.localPosition;
        m_RDragTipTweenCtrl.to = new Vector3(400f, 0, 0);
        m_RDragTipTweenCtrl.enabled = true;
        m_RDragTipTweenCtrl.Reset();
        m_RDragTipTweenCtrl.Play(true);
    }

    private void _RecoverTweenRDragTip()
    {
        m_RDragTipTweenCtrl.from = m_RDragTipTweenCtrl.transform.localPosition;
        m_RDragTipTweenCtrl.to = Vector3.zero;
        m_RDragTipTweenCtrl.enabled = true;
        m_RDragTipTweenCtrl.Reset();
        m_RDragTipTweenCtrl.Play(true);
    }

    /// <summary>
    /// Slides every bar off screen together and tells the listener that the main button bar should
    /// hide too.
    /// </summary>
    private void _PlayIdleMode()
    {
        _TweenTime();
        _TweenTopBar();
        _TweenActiveButtonList();
        _TweenEventBar();
        _TweenLDragTip();
        _TweenRDragTip();

        if (m_OnMainPageButtonBarTweenHide != null)
        {
            m_OnMainPageButtonBarTweenHide();
        }
    }

    /// <summary>
    /// Reverses _PlayIdleMode, returning every bar to its rest position and letting the listener
    /// show its button bar again.
    /// </summary>
    private void _CancelIdolMode()
    {
        _RecoverTweenTime();
        _RecoverTweenTopBar();
        _RecoverActiveButtonList();
        _RecoverTweenEventBar();
        _RecoverTweenLDragTip();
        _RecoverTweenRDragTip();

        if (m_OnMainPageButtonBarTweenShow != null)
        {
            m_OnMainPageButtonBarTweenShow();
        }
    }

    /// <summary>
    /// The countdown runs only while idle mode is off, the content is visible and the page is
    /// flagged as the main page; leaving the main page holds the timer at zero.
    /// </summary>
    private void _UpdateIdleMode()
    {
        if (m_IsIdleMode)
        {
            return;
        }

        if (!m_Content.activeSelf)
        {
            return;
        }

        if (!m_IsInMainPage)
        {
            m_IdleModeTimer = 0.0f;
            return;
        }

        m_IdleModeTimer += Time.deltaTime;

        // After 30 seconds without a drag, page change or tracked click, the bars slide away once
        // and the flag stops further counting until idle mode is cancelled.
        if (m_IdleModeTimer >= 30.0f)
        {
            _PlayIdleMode();
            m_IsIdleMode = true;
        }
    }

    /// <summary>
    /// idleTime drives only the drag-hint fade, while m_IdleModeTimer drives the bar-hiding idle
    /// mode; many actions reset both.
    /// </summary>
    private float idleTime;
    private bool startPlayIdleAni;
    private bool m_IsIdleMode;
    private float m_IdleModeTimer;

    private void _UpdateAlertNew()
    {
        int idolID = m_IdolIDList[m_CurIdolIndex];

        //检测是否显示idolTalk 的New 提示
        bool bIdolTalkNew = false;

        // The talk badge shows when any talk record for this idol has a best new event the player
        // has not read.
        for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; ++i)
        {
            if (GameApp.Instance.SelfData.GetIdolTalk[i].GetId != idolID)
            {
                continue;
            }

            if (GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent() != null)
            {
                if (!GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent().GetPlayerRead)
                {
                    bIdolTalkNew = true;
                    break;
                }
            }
        }

        m_IdolTalkButtonAlertNew.gameObject.SetActive(bIdolTalkNew);

        //检测是否显示idolInfo 的New 提示
        bool bIdolInfoNew = false;

        // The info badge reads a JSON array of idol IDs saved per account; if the stored value
        // does not parse to a list, the badge stays hidden.
        List<object> NewPhotoIdolIDList = Json.Deserialize(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "NewPhotoIdolIDList", string.Empty)) as List<object>;

        if (NewPhotoIdolIDList != null)
        {
            for (int i = 0; i < NewPhotoIdolIDList.Count; ++i)
            {
                // Each element is converted through its string form, so any numeric type the JSON
                // parser produces is compared as an int.
                int tempID = int.Parse(NewPhotoIdolIDList[i].ToString());
                if (tempID == idolID)
                {
                    bIdolInfoNew = true;
                    break;
                }
            }
        }

        m_IdolInfoButtonAlertNew.gameObject.SetActive(bIdolInfoNew);
    }

    private void _LoadIdolPicture(int index, string path)
    {
        AssetModel.Instance.CheckBundleDownloadStatus("NewMainPagePanel");
        // Loads through AssetModel under this panel's name; OnDestroy cancels the download status
        // it checks here.
        AssetModel.Instance.LoadTexture(m_IdolPictureTextureList[index], path, "NewMainPagePanel");
    }
    
    /// <summary>
    /// Replaces the idol list with at most the first five IDs given. Texture slot i receives idol
    /// i's greeting picture, so m_IdolPictureTextureList needs at least that many entries.
    /// </summary>
    public void SetUp(List<int> idolIDList)
    {
        m_IdolIDList.Clear();
        m_IdolPictureNameList.Clear();

        int idolCount = idolIDList.Count > 5 ? 5 : idolIDList.Count;

        for (int i = 0; i < idolCount; ++i)
        {
            m_IdolIDList.Add(idolIDList[i]);
        }

        for (int i = 0; i < m_IdolIDList.Count; ++i)
        {
            _LoadIdolPicture(i, CommonData.Instance.boysDataTable.Data[m_IdolIDList[i]].m_HelloPic);
            // The same greeting picture name is recorded, so auto-play first sees this picture as
            // outside the viewable list.
            m_IdolPictureNameList.Add(CommonData.Instance.boysDataTable.Data[m_IdolIDList[i]].m_HelloPic);
        }

        _UpdateDragTip();


    }

    /// <summary>
    /// Reads five saved idol slots in which -1 means empty and keeps the non-empty ones in slot
    /// order, so slots [4, -1, 7, -1, -1] give [4, 7].
    /// </summary>
    public void SetUpFromPlayerData()
    {
        List<int> idolIDList = new List<int>();

        int idol0 = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol0", -1);
        int idol1 = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol1", -1);
        int idol2 = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol2", -1);
        int idol3 = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol3", -1);
        int idol4 = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserSelectIdol4", -1);

        // When every slot is empty, idol 1 is used as the only entry. The list therefore always
        // has at least one ID, which keeps the SetUpDisplayIdol call below from re-entering this
        // method.
        if (idol0 < 0 && idol1 <0 && idol2 < 0 && idol3 < 0 && idol4 < 0)
        {
            idol0 = 1;
        }

        if (idol0 >= 0)
        {
            idolIDList.Add(idol0);
        }

        if (idol1 >= 0)
        {
            idolIDList.Add(idol1);
        }

        if (idol2 >= 0)
        {
            idolIDList.Add(idol2);
        }

        if (idol3 >= 0)
        {
            idolIDList.Add(idol3);
        }

        if (idol4 >= 0)
        {
            idolIDList.Add(idol4);
        }

        int displayTimeFlag = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserDisplayTimeFlag", -1);

        // A missing clock or auto-play flag defaults to on and is written back, so later reads
        // find a stored value.
        if (displayTimeFlag == -1)
        {
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserDisplayTimeFlag", (int)DefinedCommon.FlagSwitch.FlagOn);
            displayTimeFlag = (int)DefinedCommon.FlagSwitch.FlagOn;
        }

        int autoPlayPictureFlag = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserAutoPlayPictureFlag", -1);

        if (autoPlayPictureFlag == -1)
        {
            PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserAutoPlayPictureFlag", (int)DefinedCommon.FlagSwitch.FlagOn);
            autoPlayPictureFlag = (int)DefinedCommon.FlagSwitch.FlagOn;
        }

        // Only an explicit off value hides the clock or stops photo auto-play; any other stored
        // value counts as on.
        m_TimeDisplayCtrl.SetActive(displayTimeFlag == (int)DefinedCommon.FlagSwitch.FlagOff ? false : true);
        m_EnableAutoPlayPicture = autoPlayPictureFlag == (int)DefinedCommon.FlagSwitch.FlagOff ? false : true;

        SetUp(idolIDList);

        int lastSelectIdol = PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "UserLastSelectIdol", -1);

        // A saved idol that is no longer in the list falls back to the first idol.
        if (lastSelectIdol >= 0 && m_IdolIDList.Contains(lastSelectIdol))
        {
            SetUpDisplayIdol(lastSelectIdol);
        }
        else
        {
            m_CurIdolIndex = 0;
            SetUpDisplayIdol(m_IdolIDList[m_CurIdolIndex]);
        }
    }

    /// <summary>
    /// Hiding or showing the content restarts the idle countdown, so returning from another page
    /// never drops straight into idle mode.
    /// </summary>
    public void EnableContent(bool enable)
    {
        m_Content.SetActive(enable);
        m_TopBar.SetActive(enable);
        m_IdleModeTimer = 0.0f;
    }

    public void OnTopBarBackButtonClick()
    {
        if (m_OnBackButtonClick != null)
        {
            m_OnBackButtonClick();
        }
    }

    void OnAbilityRankButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("OnAbilityRankButtonClick");
        int idolID = m_IdolIDList[m_CurIdolIndex];
        if (m_OnOpenAbilityRankPage != null)
        {
            m_OnOpenAbilityRankPage(idolID);
        }
    }

    /// <summary>
    /// The content is hidden only when a listener actually opened the info page.
    /// </summary>
    void OnIdolInfoButtonClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Click");
        int idolID = m_IdolIDList[m_CurIdolIndex];
        
        if (m_OnOpenIdolInfoPage != null)
        {
            m_OnOpenIdolInfoPage(idolID);
            EnableContent(false);
        }
    }

    void OnConfirmOpenIdolSelectPage()
    {
        if (m_OnOpenIdolSelectPage != null)
        {
            m_OnOpenIdolSelectPage();
        }
    }

    /// <summary>
    /// Opens the talk page when the idol has any talk record. Otherwise it shows a dialog whose
    /// confirm handler opens the idol selection page.
    /// </summary>
    void OnUpdateButtonClick()
    {
        int idolID = m_IdolIDList[m_CurIdolIndex];

        //如果没对话记录则弹出提示，否则直接跳转
        bool bHasEvent = false;
        for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; ++i)
        {
            if (GameApp.Instance.SelfData.GetIdolTalk[i].GetId == idolID)
            {
                bHasEvent = true;
                break;
            }
        }



        if (bHasEvent)
        {
            if (m_OnOpenTalkPage != null)
            {
                m_OnOpenTalkPage(m_IdolIDList[m_CurIdolIndex]);
                EnableContent(false);
            }
        }
        else
        {
            CDaemon<CUIManager>.Instance.UIDialog(transform, CommonData.Instance.uiContentTable.Data[88].m_Content, CommonData.Instance.uiContentTable.Data[89].m_Content,
                CommonData.Instance.uiContentTable.Data[48].m_Content,
                new CUIMessageBox.OKEventHandler(OnConfirmOpenIdolSelectPage));
        }

        // Counts as activity only outside idle mode; in idle mode the timer is left as it is.
        if (!m_IsIdleMode)
        {
            m_IdleModeTimer = 0.0f;
        }
    }

    /// <summary>
    /// Updates the head, name and title and refreshes the arrows once a slide finishes, using the
    /// index that was already changed when the slide started.
    /// </summary>
    void OnCtrlPointTweenEnd()
    {
        _SelectIdol(m_IdolIDList[m_CurIdolIndex]);
        _UpdateDragTip();
    }

    void OnSettingButtonClick()
    {
        if (m_OnOpenSettingPage != null)
        {
            GameAudioManager.PlaySound("Sound/SE/Click");
            m_OnOpenSettingPage();
            EnableContent(false);
        }
    }

    /// <summary>
    /// Only leaves idle mode; a click while idle mode is off does nothing.
    /// </summary>
    void OnIdleCheckClick()
    {
        if (m_IsIdleMode)
        {
            _CancelIdolMode();
            m_IdleModeTimer = 0.0f;
            m_IsIdleMode = false;
        }
    }

    /// <summary>
    /// Toggles idle mode either way and restarts its countdown.
    /// </summary>
    void OnDragBoundClick()
    {
        if (m_IsIdleMode)
        {
            _CancelIdolMode();
            m_IdleModeTimer = 0.0f;
            m_IsIdleMode = false;
        }
        else
        {
            _PlayIdleMode();
            m_IdleModeTimer = 0.0f;
            m_IsIdleMode = true;
        }
    }

    public void UpdateEventInfoContentLabel()
    {
        _UpdateEventInfoContentLabel();
    }

    /// <summary>
    /// Fills the list from saved data first if it is empty. An ID not in the list is ignored and
    /// leaves the current page unchanged.
    /// </summary>
    public void SetUpDisplayIdol(int idolID)
    {
        if (m_IdolIDList.Count == 0)
        {
            SetUpFromPlayerData();
        }

        int curIdolIndex = -1;

        for (int i = 0; i < m_IdolIDList.Count; ++i)
        {
            if (m_IdolIDList[i] == idolID)
            {
                curIdolIndex = i;
                break;
            }
        }

        if (curIdolIndex < 0)
        {
            return;
        }

        SetUpDisplayIdolByIndex(curIdolIndex);
    }

    /// <summary>
    /// Jumps straight to the page without a slide by placing the control point at -1136 * index,
    /// then saves the selection.
    /// </summary>
    public void SetUpDisplayIdolByIndex(int index)
    {
        m_CurIdolIndex = index;
        _SelectIdol(m_IdolIDList[m_CurIdolIndex]);
        m_CtrlPointTween.gameObject.transform.localPosition = new Vector3(-1136.0f * m_CurIdolIndex, 0.0f, 0.0f);
        _UpdateDragTip();
        PlayerPrefs.SetInt(GameApp.Instance.SelfData.AccountID + "UserLastSelectIdol", m_IdolIDList[m_CurIdolIndex]);
    }

    public int GetDisplayIdolID()
    {
        return m_IdolIDList[m_CurIdolIndex];
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // _UpdateDragBound runs before _UpdateIdleMode, so a page change that restarts
        // m_IdleModeTimer is in effect before this frame's time is added.
        _UpdateTimeDisplay();
        _UpdateDateDisplay();
        _UpdateDragBound();
        _UpdateDragBtnState();
        _UpdateIdleMode();
        AutoHideBar();
       
        _UpdateAutoPlayPicture();
        _UpdateAlertNew();
    }

    void AutoHideBar()
    {
        // Counts only until the first 30-second mark; the flag set there is not cleared anywhere
        // in this class, so this fires once per instance.
        if (!_AutoHideTopAndButtomBar && !_HideTopAndButtomBar)
        {
            _TimePass += Time.deltaTime;

            if (_TimePass >= 30.0f)
            {
                MoveTopAndButtom();
                _AutoHideTopAndButtomBar = true;
                _TimePass = 0.0f;
            }
        }
    }

    void MoveTopAndButtom()
    {
    }
    public delegate void starBtnClick();
    public starBtnClick OnStarBtnClick;
    void StarBtnClick()
    {
        GameAudioManager.PlaySound("Sound/SE/Return");
        if (OnStarBtnClick != null)
        {
            OnStarBtnClick();
        }
    }

    /// <summary>
    /// Setting this to false holds the idle-mode countdown at zero until it is set back to true.
    /// </summary>
    public bool IsInMainPage
    {
        get
        {
            return m_IsInMainPage;
        }

        set
        {
            m_IsInMainPage = value;
        }
    }

    private void OnDestroy()
    {
        // Pairs with the CheckBundleDownloadStatus call made for each greeting picture loaded in
        // _LoadIdolPicture.
        AssetModel.Instance.CancelBundleDownloadStatus();
    }
}
