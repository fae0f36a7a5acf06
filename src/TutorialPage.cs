/*
 * Drives two NGUI tutorial overlays. TalkListTutorialController fills three tip labels on Start
 * and removes itself when its background is clicked. TalkwindowTutorialController steps through
 * numbered pages: ShowInfo creates a TeachingInfoBox, and each ChangePage increments Nowpage and
 * calls SetPage. SetPage toggles the highlights, masks and pointer, and rewires the info box's
 * UIButtonMessage to ChangePage, ShowGift or ClickLove. Pages 3 and 10 set runEnd, so the
 * ChangePage after either one destroys the overlay. Page 9 requests the newbie gift and waits for
 * the reward popup's OK before advancing.
 */
using UnityEngine;

public class TalkListTutorialController : MonoBehaviour
{
    public UILabel Tip1;
    public UILabel Tip2;
    public UILabel Tip3;

    void Start()
    {
        // Each text is looked up by numeric id in the shared uiContentTable once, when the
        // component starts.
        Tip1.text = CommonData.Instance.uiContentTable.FindString(1027);
        Tip2.text = CommonData.Instance.uiContentTable.FindString(1028);
        Tip3.text = CommonData.Instance.uiContentTable.FindString(1029);
    }

    void Update()
    {

    }

    public void OnBackgroundClick()
    {
        Destroy(gameObject);
    }
}

public class TalkwindowTutorialController : MonoBehaviour
{
    //照片
    public GameObject Heart;//愛心
    public GameObject Energy;//體力
    public GameObject Teach;//說明框
    public GameObject HandSmile;//笑臉
    public GameObject HandLove;//愛心研討會
    public GameObject sfxFinger;//指標
    public GameObject BlockGeneral;//遮罩
    public GameObject BlockSmile;//笑臉遮罩
    public GameObject BlockLove;//愛心研討會
    public GameObject GiftPanel;//單獨的送禮
    public GameObject LovePanel;//愛心研討會
    public GameObject SmileTarget;//笑臉按鈕
    public GameObject LoveTarget;//愛心按鈕
    public UISprite InputBackGround;
    //資料
    public int Nowpage = 1;
    /// <summary>
    /// Set after a drag advances a page and cleared by OnClick.
    /// </summary>
    bool Lock;
    private BoxCollider bCollider;
    /// <summary>
    /// When true, the next SetPage call destroys this object instead of showing a page. ShowInfo's
    /// second branch clears it.
    /// </summary>
    private bool runEnd;
    //變數
    public int NOWPAGE
    {
        get { return Nowpage; }
        set { Nowpage = value; }
    }
    public int Idolid;
    public UnityEngine.GameObject FavorNotEnoughRewardPrefab;

    void Start()
    {

    }

    #region 教學方式

    //開啟說明
    public void ShowInfo()
    {
        // This path only creates the info box. The first drag or ChangePage then moves to page 2,
        // and runEnd set on page 3 ends the path after three pages.
        if (Nowpage == 1)
        {
            string text = CommonData.Instance.uiContentTable.FindString(1031);
            Debug.Log("info:" + text);
            GameObject PreTinfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
            Teach = NGUITools.AddChild(gameObject, PreTinfoBox);
            Teach.transform.localPosition = new Vector3(0f, -200f, -50f);
            Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1031);
            Teach.GetComponent<TeachingInfoBox>().Idolid = Idolid;
        }
        else
        {
            // TeachScript's shared useFavorTeach flag lets this tutorial start only while the flag
            // is false. Setting it true here blocks repeats until page 10 clears it.
            if (TeachScript.teachScript.useFavorTeach == false)
            {
                TeachScript.teachScript.useFavorTeach = true;
                GameObject PreTinfoBox = Resources.Load("UI/Prefabs/TeachingInfoBox") as GameObject;
                Teach = NGUITools.AddChild(gameObject, PreTinfoBox);
                Teach.transform.localPosition = new Vector3(0f, 100f, -100f);
                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1091);
                Teach.GetComponent<TeachingInfoBox>().Idolid = Idolid;

                // Clicks on the info box background are routed to this object's ChangePage. The
                // added BoxCollider lets the background receive them, and later pages change
                // functionName on this same component.
                GameObject dialog = Teach.GetComponent<TeachingInfoBox>().Background;
                UIButtonMessage uIButtonMessage = dialog.AddComponent<UIButtonMessage>();
                uIButtonMessage.target = gameObject;
                uIButtonMessage.functionName = "ChangePage";
                dialog.AddComponent<UnityEngine.BoxCollider>();

                HandSmile.SetActive(false);
                HandLove.SetActive(false);
                sfxFinger.SetActive(false);
                // Clearing runEnd lets SetPage show the next page instead of destroying the
                // overlay; for example, Nowpage 4 becomes page 5.
                runEnd = false;
                ChangePage();
            }
            // Stored under the account id plus a fixed suffix whenever this branch runs, even when
            // the tutorial was skipped because the flag was already set.
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "FavorNotEnoughTeach", 1);
        }
    }
    
    //滑動看說明
    void OnDrag(Vector2 V2)
    {
        // Advances on any drag whose y delta is above -10: a delta of 5 advances, while -20 does
        // not. Lock then blocks further advances until OnClick, so one gesture moves at most one
        // page.
        if (V2.y > -10 && Lock == false)
        {
            ChangePage();
            Lock = true;
        }
    }
    void OnClick()
    {
        Lock = false;
    }
    
    //換頁
    public void ChangePage()
    {
        Nowpage += 1;
        SetPage(Nowpage);
    }

    //點背景就關掉
    public void OnBackgroundClick()
    {
        Destroy(gameObject);
    }

    public void SetHeart(int id)
    {

    }



    //==================變化頁面==========================
    void SetPage(int page)
    {
        Debug.Log("setPage:" + page);

        // Each shown page starts from the same baseline: pointers hidden, general mask on, and
        // this object's collider enabled so drags and clicks reach it. The branches then override
        // parts of it.
        if (!runEnd)
        {
            HandSmile.SetActive(false);
            HandLove.SetActive(false);
            sfxFinger.SetActive(false);
            BlockGeneral.SetActive(true);
            BlockLove.SetActive(false);
            BlockSmile.SetActive(false);

            gameObject.GetComponent<BoxCollider>().enabled = true;

            // Only pages 5 and later use this background's UIButtonMessage, which exists only
            // after ShowInfo's second branch has added it.
            GameObject dialog = Teach.GetComponent<TeachingInfoBox>().Background;
            //===========第一頁===========
            if (page == 1)
            {
                InputBackGround.gameObject.SetActive(true);
                Heart.SetActive(false);
                Energy.SetActive(false);
            }

            //===========第二頁===========
            else if (page == 2)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(true);
                Energy.SetActive(false);
                Teach.transform.localPosition = new Vector3(0f, 100f, -50f);
                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1032);
            }

            //================第三頁===============
            else if (page == 3)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(true);
                Teach.transform.localPosition = new Vector3(0f, 200f, -50f);
                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1030);
                // Ends the path for pages 1 to 3; the next ChangePage destroys the overlay.
                runEnd = true;
            }

            //================第五頁（特效）===============
            else if (page == 5)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(false);
                UIButtonMessage messg = dialog.GetComponent<UIButtonMessage>();
                messg.functionName = "ChangePage";
            }

            //================第六頁（特效）===============
            else if (page == 6)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(false);
                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1092);
                UIButtonMessage messg = dialog.GetComponent<UIButtonMessage>();
                messg.functionName = "ChangePage";
            }

            //================第七頁===============
            else if (page == 7)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(false);
                BlockGeneral.SetActive(false);
                BlockSmile.SetActive(true);
                HandSmile.SetActive(true);
                // With this collider off, the overlay itself stops taking drags and clicks. The
                // info box click now calls ShowGift, which moves to page 8.
                gameObject.GetComponent<BoxCollider>().enabled = false;
                sfxFinger.transform.localPosition = new Vector3(-293.5f, -502.5f, -100f);
                sfxFinger.transform.localScale = new Vector3(300f, 300f, 300f);
                sfxFinger.SetActive(true);

                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1093);
                Teach.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);


                UIButtonMessage messg = dialog.GetComponent<UIButtonMessage>();
                messg.functionName = "ShowGift";

            }

            //================第八頁================= 
            else if (page == 8)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(false);
                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1094);
                Teach.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(true);
                

                UIButtonMessage messg = dialog.GetComponent<UIButtonMessage>();
                messg.functionName = "ChangePage";
            }

            else if (page == 9)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(false);
                // The info box is hidden here, so advancing depends on the reward popup's OK
                // button calling OnNewPlayerRewardConfirmed.
                Teach.SetActive(false);
                UIButtonMessage messg = dialog.GetComponent<UIButtonMessage>();
                messg.functionName = "ChangePage";

                _OpenFavorNotEnoughReward();
            }
            //================第十頁================= 
            else if (page == 10)
            {
                InputBackGround.gameObject.SetActive(false);
                Heart.SetActive(false);
                Energy.SetActive(false);
                BlockGeneral.SetActive(false);
                BlockLove.SetActive(true);
                HandLove.SetActive(true);
                gameObject.GetComponent<BoxCollider>().enabled = false;
                sfxFinger.transform.localPosition = new Vector3(0f, -175f, -100f);
                sfxFinger.transform.localScale = new Vector3(640f, 640f, 640f);
                sfxFinger.SetActive(true);
                Teach.SetActive(true);
                
                Teach.GetComponent<TeachingInfoBox>().infoLabel.text = CommonData.Instance.uiContentTable.FindString(1095);
                Teach.GetComponent<TeachingInfoBox>().NextBtnIcon.SetActive(false);


                UIButtonMessage messg = dialog.GetComponent<UIButtonMessage>();
                messg.functionName = "ClickLove";

                // Clearing the shared flag lets a later ShowInfo call run this tutorial again.
                if (TeachScript.teachScript.useFavorTeach == true)
                {
                    TeachScript.teachScript.useFavorTeach = false;
                }
                // The next ChangePage, from ClickLove, reaches the else branch and destroys the
                // overlay.
                runEnd = true;
            }
        }
        else
        {
            // DestroyImmediate removes the object within this call rather than at the end of the
            // frame.
            DestroyImmediate(gameObject);
        }
    }


    /// <summary>
    /// Response handler for the newbie gift request. It ignores msg and, when LovePanel is set,
    /// applies five fixed SetPlayerGift pairs and then calls ResetGiftCount.
    /// </summary>
    void ReturnGetGift(WebMsg msg)
    {
        if (LovePanel != null)
        {
            TalkwindowPage topage = LovePanel.GetComponent<TalkwindowPage>();
            topage.SetPlayerGift(8, 5);
            topage.SetPlayerGift(3, 3);
            topage.SetPlayerGift(7, 3);
            topage.SetPlayerGift(5, 2);
            topage.SetPlayerGift(6, 2);
            topage.ResetGiftCount();
        }
        Debug.Log("ReturnGetGift");
    }

    private void _OpenFavorNotEnoughReward()
    {
        // The listener is set before the request is sent, so the response reaches ReturnGetGift.
        Game.GameApp.Instance.MsgHandler.Listener.OnGetNewbieGift = ReturnGetGift;
        Game.GameApp.Instance.MsgHandler.GetNewbieGift();

        // The popup is created right after the request is sent, without waiting for the reply. It
        // is parented under this overlay with identity rotation and unit scale and moved to the
        // GUI2 layer, and its OK button advances to page 10.
        FavorNotEnoughReward tracelogin = ((GameObject)GameObject.Instantiate(FavorNotEnoughRewardPrefab)).GetComponent<FavorNotEnoughReward>();
        if (null != tracelogin)
        {
            tracelogin.OnOkBtnClick = this.OnNewPlayerRewardConfirmed;
            tracelogin.transform.parent = gameObject.transform;
            tracelogin.transform.localPosition = new Vector3(0f, 100f, -300f);
            tracelogin.transform.localRotation = new Quaternion(0, 0, 0, 1);
            tracelogin.transform.localScale = Vector3.one;
            NGUITools.SetLayer(tracelogin.gameObject, LayerMask.NameToLayer("GUI2"));
            tracelogin.m_NewPlayerTeachSprite.gameObject.SetActive(true);
        }
    }

    private void OnNewPlayerRewardConfirmed()
    {
        ChangePage();
    }

    //投食物
    public void ShowGift()
    {
        // Called from the info box on page 7. It gives the gift and moves to page 8; when
        // GiftPanel is unset it does nothing, and page 7 stays shown.
        if (GiftPanel != null)
        {
           
            GiftPanel.GetComponent<TalkwindowPagePanel>().GiveGift();
     
            ChangePage();
        }
        
    }

    public void ClickLove()
    {
        if (GiftPanel != null)
        {
            // Called from the info box on page 10. After GetGiftId(3), ChangePage finds runEnd set
            // and destroys the overlay.
            LovePanel.GetComponent<TalkwindowPage>().GetGiftId(3);
            ChangePage();
        }
    }

    void OnDestory()
    {
        Debug.Log("TalkwindowTutorialController destory");
    }



    #endregion

}
