/*
 * A news ticker with two modes. In HorizontalMove, Update refetches gift ranking messages from the
 * server every 60 s and turns them into text entries. Each time the previous scroll ends, it picks
 * one entry at random, tweens it across from right to left, and moves a gift icon to where the
 * "<icon>" marker sat. It then removes that entry. An empty list shows defultInfo at a fixed spot
 * instead. In verticalDrag, a button or a drag on the plate toggles the label between one line and
 * up to 32 lines.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

public class Marquee : MonoBehaviour
{

    public UIPageManager manager;

    public enum MarqueeType
    {
        HorizontalMove = 0,
        verticalDrag = 1,
    }

    public MarqueeType Mtype;

    public UILabel MarqueeLabel;
    public GameObject ShowAllBtn;
    public GameObject PointLabel;
    public GameObject ArrowIcon;
    public GameObject Plate;

    public bool ShowAllState;
    public Vector3 RMarqueeLabelPos;
    public Vector3 CMarqueeLabelPos;
    public Vector3 LMarqueeLabelPos;
    public GameObject GetItemPic;

    float LabelSizeY;
    public float HdurationTime;

    /// <summary>
    /// Seconds since the current text was shown. Update compares it with GetMarqueeDurationTime,
    /// which starts at 0 so the first text appears as soon as a list exists.
    /// </summary>
    float showMarqueeTime = 0.0f;
    float GetMarqueeDurationTime = 0.0f;
    /// <summary>
    /// Refresh period in seconds for the server fetch. MarqueeRunTime counts toward it from Start,
    /// so without an outside call the first fetch happens after 60 s.
    /// </summary>
    float GetMarqueeFromServerTime = 60.0f;
    float MarqueeRunTime = 0.0f;

    private class MarqueeInfoClass
    {
        public string info = string.Empty;
        public string itemName = string.Empty;
    }

    List<MarqueeInfoClass> MarqueeInfoList;
    public GameObject InfoBg;
    public UIPanel MarqueePanel;
    public string defultInfo = string.Empty;
    public Vector3 DefultInfoPos = new Vector3(0.0f, 0.0f, 0.0f);

    // Use this for initialization
    void Start()
    {
        ShowAllState = false;
        GetItemPic.SetActive(false);

        Plate.GetComponent<TweenScale>().Reset();
        Plate.GetComponent<TweenScale>().enabled = false;

        ArrowIcon.GetComponent<TweenRotation>().enabled = false;

        MarqueeLabel.GetComponent<TweenPosition>().Reset();
        MarqueeLabel.GetComponent<TweenPosition>().enabled = false;

        // Scroll start (R), scroll end reference (L) and the resting position used in verticalDrag
        // mode (C).
        RMarqueeLabelPos = new Vector3(600, 480, -5);
        CMarqueeLabelPos = new Vector3(-325, 480, -5);
        LMarqueeLabelPos = new Vector3(-500, 480, -5);

        MarqueeLabel.maxLineCount = 1;
        if (Mtype == MarqueeType.HorizontalMove)
        {
            ShowAllBtn.SetActive(false);
        }
        else if (Mtype == MarqueeType.verticalDrag)
        {
            ArrowIcon.transform.localEulerAngles = new Vector3(0, 0, -90);

            MarqueeLabel.lineWidth = 610;
            // Expands to 32 lines only to measure the full height, then collapses again. A height
            // above 1 means the text wraps past one line, so only then are the drag and the
            // show-all button kept.
            ShowAllMarqueeInfo();
            LabelSizeY = MarqueeLabel.relativeSize.y;
            HideSubMarqueeInfo();
            MarqueeLabel.gameObject.transform.localPosition = CMarqueeLabelPos;

            if (LabelSizeY > 1.0f)
                Plate.GetComponent<Drag>().Getpoint = OnPlateDrag;
            else
                ShowAllBtn.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Mtype == MarqueeType.HorizontalMove)
        {
            showMarqueeTime += Time.deltaTime;
            MarqueeRunTime += Time.deltaTime;

            if (MarqueeRunTime >= GetMarqueeFromServerTime)
            {
                GetGatherMarqueeInfoList();
                MarqueeRunTime = 0.0f;
            }

            // MarqueeInfoList stays null until the first server reply, so until then nothing is
            // shown, not even the default text.
            if (showMarqueeTime > GetMarqueeDurationTime && MarqueeInfoList != null)
            {
                if (MarqueeInfoList.Count > 0)
                {
                    MarqueeLabel.GetComponent<TweenPosition>().enabled = true;

                    // Integer Random.Range excludes the maximum, so infoIndex runs from 0 to Count
                    // - 1.
                    int infoIndex = Random.Range(0, MarqueeInfoList.Count);
                    ShowNews(MarqueeInfoList[infoIndex].info);

                    manager.SetGiftItemAtlas();
                    GetItemPic.GetComponent<UISprite>().atlas = manager.SetAtlasReference("F4_RankIconAtlas");
                    GetItemPic.GetComponent<UISprite>().spriteName = MarqueeInfoList[infoIndex].itemName;

                    // Must come after ShowNews, because it reads the label tween's from, to and
                    // duration that ShowHorizontalMoveMarquee just set.
                    SetItemIconPos(MarqueeInfoList[infoIndex].info, "<icon>");
                    // The next pick waits for the scroll duration plus 0.1 s.
                    GetMarqueeDurationTime = HdurationTime + 0.1f;

                    // Each entry is shown once per fetch. When the list empties, the default text
                    // is shown until the next refresh refills it.
                    MarqueeInfoList.Remove(MarqueeInfoList[infoIndex]);
                }
                else
                {
                    // ShowNews still starts a tween and sets HdurationTime, so the wait matches
                    // the default text's length. The tween is then disabled and the label is
                    // pinned at DefultInfoPos.
                    GetMarqueeDurationTime = HdurationTime + 0.1f;
                    ShowNews(defultInfo);
                    MarqueeLabel.GetComponent<TweenPosition>().enabled = false;
                    MarqueeLabel.transform.localPosition = DefultInfoPos;
                }

                showMarqueeTime = 0.0f;
            }
        }
    }

    public void GetGatherMarqueeInfoList()
    {
        // The listener callback is replaced on each call, so the reply is handled by this
        // instance's OnGetGatherMarqueeInfoList.
        GameApp.Instance.MsgHandler.Listener.OnGetGatherMarqueeInfo = new MsgListener.Callback(OnGetGatherMarqueeInfoList);
        GameApp.Instance.MsgHandler.GetGatherMarqueeInfo();
    }

    private void OnGetGatherMarqueeInfoList(WebMsg msg)
    {
        GetGatherMarqueeInfo rmsg = (GetGatherMarqueeInfo)msg;

        // Each reply replaces the whole list, dropping entries that have not been shown yet.
        if (MarqueeInfoList == null)
            MarqueeInfoList = new List<MarqueeInfoClass>();
        else
            MarqueeInfoList.Clear();

        // maxCount is the length of the longest of the five rank lists, with a null list counted
        // as empty. If all are empty, the list stays empty.
        int maxCount = 0;
        if (rmsg.m_Rank0 != null)
            maxCount = rmsg.m_Rank0.Count;
        if ((rmsg.m_Rank1 != null) && (maxCount < rmsg.m_Rank1.Count))
            maxCount = rmsg.m_Rank1.Count;
        if ((rmsg.m_Rank2 != null) && (maxCount < rmsg.m_Rank2.Count))
            maxCount = rmsg.m_Rank2.Count;
        if ((rmsg.m_Rank3 != null) && (maxCount < rmsg.m_Rank3.Count))
            maxCount = rmsg.m_Rank3.Count;
        if ((rmsg.m_Rank4 != null) && (maxCount < rmsg.m_Rank4.Count))
            maxCount = rmsg.m_Rank4.Count;

        if (maxCount > 0)
        {
            // Entries are interleaved by row: each row adds one entry from each rank list that is
            // long enough, in rank order 0 to 4. For example, lengths 2 and 1 give Rank0[0],
            // Rank1[0], Rank0[1].
            for (int row = 0; row < maxCount; row++)
            {
                int RandomNum;
                if ((rmsg.m_Rank0 != null) && (row < rmsg.m_Rank0.Count))
                {
                    MarqueeInfoClass M = new MarqueeInfoClass();
                    // Picks one of five consecutive content string ids, 367 to 371; each rank uses
                    // its own block of five. The <idol> and <player> placeholders are filled from
                    // the entry, with IdolID used as the key into boysDataTable.
                    RandomNum = Random.Range(367, 372);
                    M.info = CommonData.Instance.uiContentTable.FindString(RandomNum);
                    M.info = M.info.Replace("<idol>", CommonData.Instance.boysDataTable.Data[rmsg.m_Rank0[row].IdolID].m_Name);
                    M.info = M.info.Replace("<player>", rmsg.m_Rank0[row].PlayerName);
                    // Rank0 entries carry no item icon. Ranks 1 to 4 take their picture names from
                    // GiftListTable entries 4 to 7.
                    M.itemName = string.Empty;
                    MarqueeInfoList.Add(M);
                }

                if ((rmsg.m_Rank1 != null) && (row < rmsg.m_Rank1.Count))
                {
                    MarqueeInfoClass M = new MarqueeInfoClass();
                    RandomNum = Random.Range(372, 377);
                    M.info = CommonData.Instance.uiContentTable.FindString(RandomNum);
                    M.info = M.info.Replace("<idol>", CommonData.Instance.boysDataTable.Data[rmsg.m_Rank1[row].IdolID].m_Name);
                    M.info = M.info.Replace("<player>", rmsg.m_Rank1[row].PlayerName);
                    M.itemName = CommonData.Instance.GiftListTable.Data[4].m_PicName;
                    MarqueeInfoList.Add(M);
                }

                if ((rmsg.m_Rank2 != null) && (row < rmsg.m_Rank2.Count))
                {
                    MarqueeInfoClass M = new MarqueeInfoClass();
                    RandomNum = Random.Range(377, 382);
                    M.info = CommonData.Instance.uiContentTable.FindString(RandomNum);
                    M.info = M.info.Replace("<idol>", CommonData.Instance.boysDataTable.Data[rmsg.m_Rank2[row].IdolID].m_Name);
                    M.info = M.info.Replace("<player>", rmsg.m_Rank2[row].PlayerName);
                    M.itemName = CommonData.Instance.GiftListTable.Data[5].m_PicName;
                    MarqueeInfoList.Add(M);
                }

                if ((rmsg.m_Rank3 != null) && (row < rmsg.m_Rank3.Count))
                {
                    MarqueeInfoClass M = new MarqueeInfoClass();
                    RandomNum = Random.Range(382, 387);
                    M.info = CommonData.Instance.uiContentTable.FindString(RandomNum);
                    M.info = M.info.Replace("<idol>", CommonData.Instance.boysDataTable.Data[rmsg.m_Rank3[row].IdolID].m_Name);
                    M.info = M.info.Replace("<player>", rmsg.m_Rank3[row].PlayerName);
                    M.itemName = CommonData.Instance.GiftListTable.Data[6].m_PicName;
                    MarqueeInfoList.Add(M);
                }

                if ((rmsg.m_Rank4 != null) && (row < rmsg.m_Rank4.Count))
                {
                    MarqueeInfoClass M = new MarqueeInfoClass();
                    RandomNum = Random.Range(387, 392);
                    M.info = CommonData.Instance.uiContentTable.FindString(RandomNum);
                    M.info = M.info.Replace("<idol>", CommonData.Instance.boysDataTable.Data[rmsg.m_Rank4[row].IdolID].m_Name);
                    M.info = M.info.Replace("<player>", rmsg.m_Rank4[row].PlayerName);
                    M.itemName = CommonData.Instance.GiftListTable.Data[7].m_PicName;
                    MarqueeInfoList.Add(M);
                }
            }
        }
    }

    void OnShowAllBtnClick()
    {
        // Collapsing plays the plate and arrow tweens backward and cuts the label to one line
        // after 0.2 s. Expanding plays them forward and allows 32 lines after 0.2 s.
        if (ShowAllState)
        {
            Plate.GetComponent<TweenScale>().Play(false);
            ArrowIcon.GetComponent<TweenRotation>().Play(false);
            PointLabel.SetActive(true);
            ShowAllState = false;
            Invoke("HideSubMarqueeInfo", 0.2f);
        }
        else
        {
            Plate.GetComponent<TweenScale>().Play(true);
            ArrowIcon.GetComponent<TweenRotation>().Play(true);
            PointLabel.SetActive(false);
            ShowAllState = true;
            Invoke("ShowAllMarqueeInfo", 0.2f);
        }
    }

    /// <summary>
    /// A positive value collapses an expanded box, and a negative value expands a collapsed one.
    /// Any other case is ignored.
    /// </summary>
    void OnPlateDrag(float d)
    {
        if ((d > 0 && ShowAllState) || (d < 0 && !ShowAllState))
        {
            OnShowAllBtnClick();
        }
    }

    public void ShowNews(string s)
    {
        MarqueeLabel.text = s;
        ShowHorizontalMoveMarquee();
    }

    void ShowHorizontalMoveMarquee()
    {
        Vector2 MarqueeLablSize;
        Vector3 V3 = LMarqueeLabelPos;

        // Printed text width, converted to local units by the label's x scale.
        MarqueeLablSize = MarqueeLabel.font.CalculatePrintedSize(MarqueeLabel.text, false, UIFont.SymbolStyle.None) * MarqueeLabel.gameObject.transform.localScale.x;
        // The end x is L minus the text width, so the whole text leaves the left edge. Speed is
        // fixed at 200 units per second. For example, width 300 gives an end x of -800, a distance
        // of 1400 and a duration of 7 s.
        V3.x -= MarqueeLablSize.x;

        TweenPosition tp = MarqueeLabel.gameObject.GetComponent<TweenPosition>();
        tp.from = RMarqueeLabelPos;
        tp.to = V3;
        tp.duration = (RMarqueeLabelPos.x - V3.x) * 0.005f;
        tp.Reset();
        tp.Play(true);

        // Update uses HdurationTime to time the next pick.
        HdurationTime = tp.duration;
    }

    public void SetItemIconPos(string MarqueeString, string IconString)
    {
        // IndexOf must be greater than 0, so the icon is placed only when the marker exists and is
        // not at the very start.
        if (MarqueeString.IndexOf(IconString) > 0)
        {
            GetItemPic.SetActive(true);
            // The label is set to the text before the marker only to measure that width. The
            // icon's x is the label x plus that width.
            MarqueeLabel.text = MarqueeString.Substring(0, MarqueeString.IndexOf(IconString));

            Vector2 MarqueeLablSize;
            MarqueeLablSize = MarqueeLabel.relativeSize * MarqueeLabel.gameObject.transform.localScale.x;

            Vector3 V3 = MarqueeLabel.transform.localPosition;
            V3.x = V3.x + MarqueeLablSize.x;
            GetItemPic.transform.localPosition = V3;

            GetItemPic.GetComponent<TweenPosition>().Reset();
            // The icon tween copies the label's duration and shifts its from and to by the same
            // width, so the icon moves in step with the text.
            GetItemPic.GetComponent<TweenPosition>().duration = MarqueeLabel.GetComponent<TweenPosition>().duration;
            GetItemPic.GetComponent<TweenPosition>().from = V3;

            Vector3 V3b = MarqueeLabel.GetComponent<TweenPosition>().to;
            V3b.x = V3b.x + MarqueeLablSize.x;
            GetItemPic.GetComponent<TweenPosition>().to = V3b;

            // The marker becomes a run of spaces, which leaves a gap in the scrolling text where
            // the icon sits.
            MarqueeLabel.text = MarqueeString.Replace(IconString, "          ");

            GetItemPic.GetComponent<TweenPosition>().Play(true);
        }
    }

    public void SetMenuMarqueeType()
    {
        // Switches to hard clipping inside a 580 by 80 region centred at (60, 490), hides the
        // background and turns the text white.
        MarqueePanel.clipping = UIDrawCall.Clipping.HardClip;
        InfoBg.SetActive(false);
        MarqueeLabel.color = Color.white;

        MarqueePanel.clipRange = new Vector4(60.0f, 490.0f, 580.0f, 80.0f);
    }

    void ShowAllMarqueeInfo()
    {
        MarqueeLabel.maxLineCount = 32;
    }

    void HideSubMarqueeInfo()
    {
        MarqueeLabel.maxLineCount = 1;
    }
}
