/*
 * Drives a two-sided comparison panel. SetIdolInfo wires the left and right picture, name, win
 * icon, support label and bar clip into two IdolInfo records, and it must run before any drag,
 * click or tween handler, because those handlers use LIdolInfo and RIdolInfo. A horizontal drag
 * starts a scale tween on both pictures. It then calls OnResetInfo after a delay and restores the
 * pictures later, and IsIdolTween blocks clicks and new drags in between. A tip object takes turns
 * with a tip point on a 5-second cycle, and each tween restarts that cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompetitorBattlePagePanel : MonoBehaviour {

    public Animation m_Animation;
    public GameObject Contents;
    public Texture2D DefultPic;
    public IdolInfo RIdolInfo;
    public IdolInfo LIdolInfo;
    public UITexture[] IdolPic;
    public UILabel[] IdolName;
    public GameObject[] WinIcon;
    public UILabel[] SupportValue;
    public UIPanel[] BarClip;
    public GameObject TipObj;
    public GameObject TipPointObj;
    public List<UISprite> PagePoint;

    public delegate void ResetInfo(int t);
    public ResetInfo OnResetInfo;
    public delegate void IdolPicClick(int id,bool IsclickLeft);
    public IdolPicClick OnIdolPicClick;
    public delegate void PlayVSAni(bool enable);
    public PlayVSAni OnPlayVSAni;
        
    public UILabel LeavingTime;
    
    /// <summary>
    /// The two clip ranges differ only in x, so a support bar spans x from -495 to -260.
    /// </summary>
    private Vector4 startClipPos = new Vector4(-495.0F, -550.0F,275.0F,100.0F);
    private Vector4 endClipPos = new Vector4(-260.0F,-550.0F,275.0F,100.0F);

    private bool IsIdolTween = false;

    /// <summary>
    /// This is the support value at which a bar reaches endClipPos.
    /// </summary>
    public int maxSupValue = 10000;
  
    public class IdolInfo
    {
        public int IdolID = -1;
        public UITexture m_IdolPic;
        public UILabel m_IdolName;
        public GameObject m_WinIcon;
        public UILabel m_SupportValue;
        public UIPanel m_BarClip;
    }

    void Start()
    {
        Resources.UnloadUnusedAssets();

        // Both tweens are stopped and reset so the pictures start unplayed.
        IdolPic[0].gameObject.GetComponent<TweenScale>().enabled = false;
        IdolPic[0].gameObject.GetComponent<TweenScale>().Reset();
        IdolPic[1].gameObject.GetComponent<TweenScale>().enabled = false;
        IdolPic[1].gameObject.GetComponent<TweenScale>().Reset();

        TipInfoEnable(false);
        StartCoroutine("ShowTipInfo", 5.0f);

    }

    public void SetIdolInfo()
    {
        LIdolInfo = new IdolInfo();
        LIdolInfo.m_IdolPic = IdolPic[0];
        LIdolInfo.m_IdolName = IdolName[0];
        LIdolInfo.m_WinIcon = WinIcon[0];
        LIdolInfo.m_SupportValue = SupportValue[0];
        LIdolInfo.m_BarClip = BarClip[0];
        // Both pictures share this handler, so dragging either one swipes the pair.
        LIdolInfo.m_IdolPic.gameObject.GetComponent<Drag>().OnGetDragVec2 = OnDragIdolPic;

        RIdolInfo = new IdolInfo();
        RIdolInfo.m_IdolPic = IdolPic[1];
        RIdolInfo.m_IdolName = IdolName[1];
        RIdolInfo.m_WinIcon = WinIcon[1];
        RIdolInfo.m_SupportValue = SupportValue[1];
        RIdolInfo.m_BarClip = BarClip[1];
        RIdolInfo.m_IdolPic.gameObject.GetComponent<Drag>().OnGetDragVec2 = OnDragIdolPic;
    }

    private void OnDragIdolPic(Vector2 v2)
    {
        if (!IsIdolTween)
        {
            // Example: v2.x = 15 sends turnTo 1, -15 sends -1, and anything between -10 and 10 is
            // ignored.
            if (v2.x > 10.0f)
            {
                StartCoroutine("RetInfo", 1);
                PicTween(true);
            }
            else if (v2.x < -10.0f)
            {
                StartCoroutine("RetInfo", -1);
                PicTween(true);
            }
        }
    }

    public void LIdolPicClick()
    {
        if (!IsIdolTween && OnIdolPicClick != null)
        {
            OnIdolPicClick(LIdolInfo.IdolID,true);
        }
    }

    public void RIdolPicClick()
    {
        if (!IsIdolTween && OnIdolPicClick != null)
        {
            OnIdolPicClick(RIdolInfo.IdolID, false);
        }
    }

    IEnumerator FinishIdolTween(float time)
    {
        yield return new WaitForSeconds(time);
        // Runs at six tween durations, after RetInfo fires at four, and snaps both pictures back
        // to their starting scale.
        LIdolInfo.m_IdolPic.gameObject.transform.localScale = LIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().from;
        RIdolInfo.m_IdolPic.gameObject.transform.localScale = RIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().from;
        PicTween(false);
    }

    private void PicTween(bool enable)
    {
        // Restarting by name puts the tip back to hidden for a fresh 5 seconds.
        StopCoroutine("ShowTipInfo");
        StartCoroutine("ShowTipInfo", 5.0f);
        TipInfoEnable(false);
        IsIdolTween = enable;

        if (enable)
        {
            // OnPlayVSAni and OnResetInfo are called without a null check, so both must be
            // assigned before a drag.
            OnPlayVSAni(false);

            LIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().Reset();
            RIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().Reset();

            // The left picture's duration times both pictures' timing.
            StartCoroutine("FinishIdolTween", (LIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().duration * 6.0f));
        }

        LIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().enabled = enable;
        RIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().enabled = enable;
    }

    IEnumerator RetInfo(int turnTo)
    {
        yield return new WaitForSeconds(LIdolInfo.m_IdolPic.gameObject.GetComponent<TweenScale>().duration * 4f);
        OnPlayVSAni(true);
        OnResetInfo(turnTo);
    }

    /// <summary>
    /// The tip stays hidden for time seconds, then shows for time seconds, then restarts itself; it
    /// is started and stopped by name so PicTween can cancel it.
    /// </summary>
    IEnumerator ShowTipInfo(float time)
    {
        yield return new WaitForSeconds(time);
        if (this.gameObject != null)
        {
            TipInfoEnable(true);
        }

        yield return new WaitForSeconds(time);
        StartCoroutine("ShowTipInfo", time);
        TipInfoEnable(false);
    }

    /// <summary>
    /// TipObj and TipPointObj are always set to opposite states.
    /// </summary>
    private void TipInfoEnable(bool enable)
    {
        if (TipObj != null)
        {
            TipObj.SetActive(enable);
        }
        if (TipPointObj != null)
        {
            TipPointObj.SetActive(!enable);
        }
    }
   
    public void SetBarLength(int supValue,UIPanel BarClipPanel)
    {
        Vector4 v4 = startClipPos;
       
        // Example: with supValue 5000 and max 10000, x = -495 + 0.5 * 235 = -377.5. Values above
        // max go past endClipPos, since nothing clamps them.
        v4.x = startClipPos.x + ((float)supValue /(float)maxSupValue )*(endClipPos.x- startClipPos.x);

        BarClipPanel.clipRange = v4;
    }
  
}
