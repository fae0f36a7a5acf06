/*
 * Drives a prediction page with two parts: a sprite-digit counter and a draggable row of idol
 * pictures. The counter alternates between the online count and the CWin count in a timed fade
 * loop. setNum starts the loop, and Invoke chains HideOnlineShow, CallShowOnlineInfo and then
 * StartShowCWin or StartShowOnlineNum. Every frame, Update re-centres the picture row when it is
 * dragged past half a cell and rotates the pictures' dark-overlay alphas to fake an endless
 * carousel. It then scales the pictures by how far the row is from centre.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 綁定在 PredictionPagePanel.prefab 上。
/// </summary>
public class PredictionPagePanel : MonoBehaviour {
    public GameObject Contents;

    public GameObject Marquee;

    public UILabel Tip;

    public int num;

    public GameObject IdolPicPanel;

    public GameObject OnlineObj;

    public UIGrid NumGrid;

    public UIGrid IdolGrid;

    public UIGrid ResultTypeGrid;

    /// <summary>
    /// Ten digit sprites, from the billions place at index 0 to the units at index 9; SetNumPos
    /// reads indices 0 to 9.
    /// </summary>
    public List<GameObject> numList;

    /// <summary>
    /// Ordered pictures of the carousel; ResetBtn treats the element at (Count - 1) / 2 as the
    /// centre, so an odd count gives equal sides.
    /// </summary>
    public List<GameObject> idolPicList;

    public List<GameObject> DataBarList;

    public UILabel FirstLabel;

    public UILabel LastLabel;

    // DataBar 顏色
    public Color[] DataBarColor = { new Color(1.0f, 0.427f, 0.698f, 1f), new Color(0.494f, 0.427f, 1.0f, 1f), new Color(0f, 0.7137f, 1.0f, 1f), new Color(0.4f, 0.8901f, 0.3333f, 1.0f), new Color(1.0f, 0.6431f, 0f, 1) };

    // 不規則數 顏色
    public Color[] DataNumColor = { new Color(0.8588f, 0.2588f, 0.5451f, 1f), new Color(0.3529f, 0.2745f, 0.9333f, 1f), new Color(0f, 0.4941f, 0.7294f, 1f), new Color(0.2392f, 0.6039f, 0.1921f, 1f), new Color(0.7882f, 0.4235f, 0.0941f, 1f) };

    /// <summary>
    /// Base scale of the centre picture, set to 1 in Start; neighbours scale from it.
    /// </summary>
    private float BtnPicSizeX;
    private float BtnPicSizeY;

    /// <summary>
    /// Indexed by TipType value, so it needs at least three entries.
    /// </summary>
    public GameObject[] TipInfoType;

    public enum TipType
    {
        TipPage     = 0,
        FinishPage  = 1,
        ResultPage  = 2
    }

    public GameObject[] SelectFTypeItem;
    public UILabel FTypeTitle;
    public UISprite[] FTypeIcon;
    public UILabel[] FTypePercent;

    public UIButtonMessage LookResultBtn;
    public delegate void ResetInfo(int t);
    /// <summary>
    /// Called with 1 after the row wraps one cell to the right and with -1 after it wraps to the
    /// left.
    /// </summary>
    public ResetInfo OnResetInfo;

    /// <summary>
    /// Seconds each number stays visible before it fades out.
    /// </summary>
    private float OnlineShowTime = 2.5f;
    public int OnlineNum;
    public int CWinNum;
    /// <summary>
    /// Guards every step of the fade loop; clearing it stops the loop at its next scheduled step.
    /// Only setNum with cwin 0 clears it.
    /// </summary>
    private bool IsStartShowOnlineInfo;
    private delegate void ShowOnlineInfo();
    /// <summary>
    /// Next display to run after a fade-out; the two display methods swap it back and forth.
    /// </summary>
    private ShowOnlineInfo OnShowOnlineInfo;

    void Start () {
        BtnPicSizeX = 1f;
        BtnPicSizeY = 1f;
    }
	
	void Update () {
        if (Contents != null)
        {
            // Wrapping runs before scaling, so ResetBtn sees the already re-centred position.
            ResetDragPanel();
            ResetBtn();        
        }
    }

    /// <summary>
    /// Always shows the online number at once. A cwin of 1 neither starts nor stops the loop. A
    /// call while the loop is running stores the new values, which the loop's later steps read, and
    /// schedules no second Invoke.
    /// </summary>
    public void setNum(int num, int cwin)
    {
        OnlineNum = num;
        CWinNum = cwin;
        FirstLabel.text = string.Empty;
        LastLabel.text = CommonData.Instance.uiContentTable.FindString(528);
        SetNumPos(num);
        if (cwin == 0)
        {
            IsStartShowOnlineInfo = false;
        }
        if (cwin > 1 && !IsStartShowOnlineInfo)
        {
            IsStartShowOnlineInfo = true;
            OnShowOnlineInfo = new ShowOnlineInfo(StartShowCWin);
            // The first switch after this fade goes to the CWin display.
            Invoke("HideOnlineShow", OnlineShowTime);
        }
    }

    // 開始初始化在線人數
    private void StartShowOnlineNum()
    {
        if (IsStartShowOnlineInfo)
        {
            OnlineObj.GetComponent<TweenPanel>().PlayAlpha(true);
            FirstLabel.text = string.Empty;
            LastLabel.text = CommonData.Instance.uiContentTable.FindString(528);
            SetNumPos(OnlineNum);
            OnShowOnlineInfo = new ShowOnlineInfo(StartShowCWin);
            Invoke("HideOnlineShow", OnlineShowTime);
        }
    }

    // 開始初始化最高人氣。
    private void StartShowCWin()
    {
        if (IsStartShowOnlineInfo)
        {
            OnlineObj.GetComponent<TweenPanel>().PlayAlpha(true);
            FirstLabel.text = CommonData.Instance.uiContentTable.FindString(534);
            // The <$t> placeholder is stripped, so only the digit sprites show the value.
            LastLabel.text = CommonData.Instance.uiContentTable.FindString(535).Replace("<$t>", string.Empty);
            SetNumPos(CWinNum);
            OnShowOnlineInfo = new ShowOnlineInfo(StartShowOnlineNum);
            Invoke("HideOnlineShow", OnlineShowTime);
        }
    }

    // 結束初始化在線人數
    private void HideOnlineShow()
    {
        if (IsStartShowOnlineInfo)
        {
            OnlineObj.GetComponent<TweenPanel>().PlayAlpha(false);
            // Waits one second for the fade-out before the stored delegate shows the other number.
            Invoke("CallShowOnlineInfo", 1f);
        }
    }

    private void CallShowOnlineInfo()
    {
        if (OnShowOnlineInfo != null)
        {
            OnShowOnlineInfo();
        }
    }

    // 在線人數Grid位置改變
    private void SetNumPos(int num)
    {
        // The divisor runs from 10^9 down to 1, one step per sprite. For 305, indices 0 to 6 are
        // hidden, and indices 7, 8 and 9 get "03", "00" and "05", so numLength is 3.
        int integer = 1000000000;
        int idx = 0;
        int numLength = 0;
        bool IsFirstNumber = true;
        Vector3 localPos = NumGrid.gameObject.transform.localPosition;
        Vector3 FirstLabelPos = FirstLabel.gameObject.transform.localPosition;
        Vector3 LastLabelPos = LastLabel.gameObject.transform.localPosition;

        for (; integer > 0; integer /= 10)
        {
            if (num / integer == 0 && IsFirstNumber)
            {
                numList[idx].SetActive(false);
            }
            else
            {
                numList[idx].SetActive(true);
                numList[idx].GetComponent<UISprite>().spriteName = "0" + (num / integer).ToString();
                IsFirstNumber = false;
                num %= integer;
                numLength++;
            }
            idx++;
        }

        // With 0, no digit passes the loop, so the units sprite is forced to "00". The grid is
        // then placed as if it held one digit, the same as numLength 1 below.
        if (numLength == 0)     // 為減少運算.做此簡單的補0
        {
            numList[9].SetActive(true);
            numList[9].GetComponent<UISprite>().spriteName = "00";
            localPos.x = LastLabelPos.x - LastLabel.text.Length * LastLabel.transform.localScale.x - NumGrid.cellWidth / 2 - 15;
        }
        else
        {
            // Ends the digits left of LastLabel, using text length times label scale as its width.
            // With a label at x 100, 4 chars, scale 10, cellWidth 20 and 3 digits: 100 - 40 - 60 +
            // 10 - 15 = -5.
            localPos.x = LastLabelPos.x - LastLabel.text.Length * LastLabel.transform.localScale.x - numLength * NumGrid.cellWidth + NumGrid.cellWidth / 2 - 15;
        }

        NumGrid.gameObject.transform.localPosition = localPos;
        NumGrid.Reposition();

        // FirstLabel sits half a cell plus 5 left of the grid's position.
        FirstLabelPos.x = localPos.x - NumGrid.cellWidth / 2 - 5;
        FirstLabel.gameObject.transform.localPosition = FirstLabelPos;
    }

    /// <summary>
    /// Hides all three tip objects, then shows only the one matching tipType; a value outside the
    /// enum leaves all of them hidden.
    /// </summary>
    public void SetTipInfo(TipType tipType)
    {
        for (int i = 0; i < 3; ++i)
        {
            TipInfoType[i].SetActive(false);
        }

        if (tipType == TipType.TipPage)
        {
            TipInfoType[0].SetActive(true);
        }
        else if (tipType == TipType.FinishPage)
        {
            TipInfoType[1].SetActive(true);
        }
        else if (tipType == TipType.ResultPage)
        {
            TipInfoType[2].SetActive(true);
        }
    }
    
    // IdolPicPanel 位置重設
    private void ResetDragPanel()
    {
        // When the row passes half a cell either way, the overlay alphas rotate one place. The row
        // jumps one cell back, and the clip range and spring target shift with it, so the view
        // looks unchanged.
        Vector3 temp = IdolPicPanel.transform.localPosition;
        GameObject CheckObj;

        if (temp.x > IdolGrid.cellWidth / 2)
        {
            GameAudioManager.PlaySound("Sound/SE/Slide");
            CheckObj = idolPicList[idolPicList.Count - 1];
            float checkAlpha = CheckObj.GetComponent<CompetitorPic>().black.alpha;
            for (int i = idolPicList.Count - 1; i > 0; --i)
            {
                idolPicList[i].GetComponent<CompetitorPic>().black.alpha = idolPicList[i - 1].GetComponent<CompetitorPic>().black.alpha;
            }
            idolPicList[0].GetComponent<CompetitorPic>().black.alpha = checkAlpha;

            temp.x = temp.x - IdolGrid.cellWidth;
            Vector4 clip = IdolPicPanel.GetComponent<UIPanel>().clipRange;
            // The clip offset moves opposite to the panel, keeping the clipped area fixed on
            // screen.
            clip.x = clip.x + IdolGrid.cellWidth;
            IdolPicPanel.transform.localPosition = temp;
            IdolPicPanel.GetComponent<UIPanel>().clipRange = clip;
            // The spring target shifts by the same cell, so a running spring ends at the matching
            // spot and does not pull the row back across the threshold.
            temp = IdolPicPanel.GetComponent<SpringPanel>().target;
            temp.x = temp.x - IdolGrid.cellWidth;
            IdolPicPanel.GetComponent<SpringPanel>().target = temp;

            if (OnResetInfo != null)
                OnResetInfo(1);
        }
        else if (temp.x < -IdolGrid.cellWidth / 2)
        {
            GameAudioManager.PlaySound("Sound/SE/Slide");
            CheckObj = idolPicList[0];
            float checkAlpha = CheckObj.GetComponent<CompetitorPic>().black.alpha;
            for (int i = 0; i < idolPicList.Count - 1; ++i)
            {
                idolPicList[i].GetComponent<CompetitorPic>().black.alpha = idolPicList[i + 1].GetComponent<CompetitorPic>().black.alpha;
            }
            idolPicList[idolPicList.Count - 1].GetComponent<CompetitorPic>().black.alpha = checkAlpha;
            
            temp.x = temp.x + IdolGrid.cellWidth;
            Vector4 clip = IdolPicPanel.GetComponent<UIPanel>().clipRange;
            clip.x = clip.x - IdolGrid.cellWidth;
            IdolPicPanel.transform.localPosition = temp;
            IdolPicPanel.GetComponent<UIPanel>().clipRange = clip;
            temp = IdolPicPanel.GetComponent<SpringPanel>().target;
            temp.x = temp.x + IdolGrid.cellWidth;
            IdolPicPanel.GetComponent<SpringPanel>().target = temp;

            if (OnResetInfo != null)
                OnResetInfo(-1);
        }
    }

    private void ResetBtn()
    {
        Vector3 temp =  IdolPicPanel.transform.localPosition;
        // Runs every frame. With x as the row offset, the centre picture scales to 1 - 0.25 * |x|
        // / cellWidth, and its overlay alpha is |x| / cellWidth. At x = cellWidth / 2, that gives
        // scale 0.875 and alpha 0.5.
        int mid = (idolPicList.Count - 1) / 2;
        Vector3 btnTemp = idolPicList[mid].transform.localPosition;

        float ratio = 0.75f;
        float size = 0.4f;
        float par = 0;

        par = (1 - ratio) * temp.x / IdolGrid.cellWidth;

        if (par < 0)
        {
            par = -par;
        }
        btnTemp = new Vector3(BtnPicSizeX * (1 - par), BtnPicSizeY * (1 - par), 1);
        idolPicList[mid].transform.localScale = btnTemp;    // 中間一定要最大

        if (temp.x / IdolGrid.cellWidth >= 0)
        {
            idolPicList[mid].GetComponent<CompetitorPic>().black.alpha = temp.x / IdolGrid.cellWidth;
        }
        else
        {
            idolPicList[mid].GetComponent<CompetitorPic>().black.alpha = -temp.x / IdolGrid.cellWidth;
        }
        
        // For each ring i, the signed par shrinks the right-hand picture and grows the left one as
        // x rises. The base ratio squares each ring: 0.75, 0.5625, and so on. At x = 0, a
        // five-picture row scales to 0.5625, 0.75, 1, 0.75 and 0.5625.
        for (int i = 1; i < (idolPicList.Count - 1) / 2 + 1; ++i)
        {
            par = (1 - ratio) * temp.x / IdolGrid.cellWidth;

            btnTemp = new Vector3(BtnPicSizeX * (ratio - par), BtnPicSizeY * (ratio - par), 1);
            idolPicList[mid + i].transform.localScale = btnTemp;
            btnTemp = new Vector3(BtnPicSizeX * (ratio + par), BtnPicSizeY * (ratio + par), 1);
            idolPicList[mid - i].transform.localScale = btnTemp;
            ratio *= ratio;
            size *= size;
        }
    }

}
