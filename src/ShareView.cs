/*
 * Share panel for one idol. InfoInit fills the share text and icon, the button handlers forward to
 * caller callbacks, and OnWeibo starts a Weibo share with result handlers attached. A successful
 * share appends the idol to a per-account PlayerPrefs list and requests a random reward, which
 * _GetGift shows through an AcceptGiftBtn while decrementing a per-account daily counter that
 * starts at 10. CheckBoxStat reflects that counter on the gift icon and hides Center once the idol
 * has been shared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShareView : MonoBehaviour {

    public delegate void On();
    public On Cancel;
    public On Weibo;
    public On Wasin;
    public On WasinFriend;

    public Camera camera;
    public GameObject Center;
    public GameObject ShareObject;
    public GameObject GiftCountSwitch;
    public UITexture m_IdolIcon;
    public UISprite m_GiftIcon;
    public UILabel GiftCount;
    public UILabel m_ShareTxt;
    public UILabel m_UItext;
    public UILabel m_ShareGifrCount;
    /// <summary>
    /// Maps gift ID to gift info for the reward being shown. _GetGift rebuilds it, and GetGift
    /// empties and nulls it after showing it.
    /// </summary>
    Dictionary<int, MainPage.GiftItemInfo> TempGift;
    AcceptGiftBtn AGBtn;
    public int Data_GiftCunt = 0;
    /// <summary>
    /// Reward table ID sent with GetRandomReward after a successful share; it defaults to 3 and can
    /// be changed through GetGiftTableID.
    /// </summary>
    int GiftTableID = 3;
    int IdolID = 0;
    public int GetGiftTableID {
        get { return GiftTableID; }
        set { GiftTableID = value; }
    }
    /// <summary>
    /// Set through SetUIPageManager. OnGiftIcon and the reward display dereference it, so it must
    /// be set before they run.
    /// </summary>
    UIPageManager manager;
    public UIPageManager SetUIPageManager {
        set { manager = value; }
    }
    GameObject acceptGiftBtn;

    void Start()
    {
        TempGift = new Dictionary<int, MainPage.GiftItemInfo>();
    }

    public enum InfoType
    {
        Score,
        Battle,
        Prediction

    };
    /// <summary>
    /// The Prediction type has no text of its own, so ShareContent stays empty, the replacements do
    /// nothing, and only the header line reaches m_ShareTxt.
    /// </summary>
    public void InfoInit(int idolID, int giveValue, InfoType type)
    {
        AssetModel.Instance.LoadTexture(m_IdolIcon, CommonData.Instance.boysDataTable.Data[idolID].m_HeadPic, WebAsync.DType.Png, null);
        IdolID = idolID;
        string ShareContent = string.Empty;
        switch (type)
        {
            case InfoType.Score:
                ShareContent = CommonData.Instance.uiContentTable.FindString(6106);
                break;
            case InfoType.Battle:
                ShareContent = CommonData.Instance.uiContentTable.FindString(6107);
                break;
        }

        // <Player> becomes the URL-unescaped name stored for this account, or a fixed fallback.
        // <Idol> becomes the idol's name and <$t> becomes giveValue, so 50 gives "50".
        if (PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "UserName"))
        {
            ShareContent = ShareContent.Replace("<Player>", WWW.UnEscapeURL(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "UserName")));
        }
        else
        {
            ShareContent = ShareContent.Replace("<Player>", "玩家");
        }

       ShareContent = ShareContent.Replace("<Idol>", CommonData.Instance.boysDataTable.Data[idolID].m_Name);
       ShareContent = ShareContent.Replace("<$t>", giveValue.ToString());
       m_ShareTxt.text = CommonData.Instance.uiContentTable.FindString(6006) + "\n" + ShareContent;
       
       m_ShareGifrCount.text = string.Empty;

        CheckBoxStat();
    }

    public void OnCancel()
    {
        if (Cancel != null)
        {
            Cancel();
        }
    }

    public void OnGiftIcon()
    {
        // Opens a message box under this panel, registers its OnCancel as the back action, then
        // sets its z to -10 while keeping x and y.
        CUIMessageBox box = CDaemon<CUIManager>.Instance.UIMessage(gameObject.GetComponent<UIPanel>().transform
                                                                , CommonData.Instance.uiContentTable.FindString(6010), CommonData.Instance.uiContentTable.FindString(6604)
                                                                , gameObject, string.Empty, true, CommonData.Instance.uiContentTable.FindString(6009), true);
        manager.SetBackFunction(box.gameObject, "OnCancel");
        box.gameObject.transform.localPosition = new Vector3(box.gameObject.transform.localPosition.x,
                                                                    box.gameObject.transform.localPosition.y, -10);
    }

    public void OnWeibo()
    {
        // Uses the camera of the first child of UI Root (2D) when it has one; otherwise the
        // inspector-assigned camera is passed.
        if (GameObject.Find("UI Root (2D)").transform.GetChild(0).camera != null)
        {
            camera = GameObject.Find("UI Root (2D)").transform.GetChild(0).camera;
        }
        CDaemon<WeiboAPI>.Instance.WeiboShare(camera, m_ShareTxt.text, ShareObject);
        
        // These handlers on the shared WeiboAPI instance are overwritten on every call, so the
        // most recent ShareView to share receives the results.
        CDaemon<WeiboAPI>.Instance.OK = ShareRequesrOK;
        CDaemon<WeiboAPI>.Instance.CANCEL = ShareRequesrCANCEL;
        CDaemon<WeiboAPI>.Instance.AppNotSupport = ShareRequesrAppNotSupport;
        CDaemon<WeiboAPI>.Instance.NotApp = NotApp;
        CDaemon<WeiboAPI>.Instance.FAIL = Fail;

        if (Weibo != null)
        {
            Weibo();
        }
    }

    public void OnWasin()
    {
        if (Wasin != null)
        {
            Wasin();
        }
    }

    public void OnWasinFriend()
    {
        if (WasinFriend != null)
        {
            WasinFriend();
        }
    }

    void ShareRequesrOK()
    {
        // The stored value is a JSON array of idol ID strings. When nothing usable is stored, a
        // new list starts, and repeat shares append duplicates, which the Contains check in
        // CheckBoxStat tolerates.
        List<object> dicShareIdol = MiniJSON.Json.Deserialize(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "ShareIdolID", string.Empty)) as List<object>;
        if(dicShareIdol == null){
            dicShareIdol = new List<object>();
        }
        dicShareIdol.Add(IdolID.ToString());
        string shareIdol = MiniJSON.Json.Serialize(dicShareIdol);

        PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "ShareIdolID", shareIdol);

        // The listener is assigned before the request so that the reply is routed to _GetGift.
        Game.GameApp.Instance.MsgHandler.Listener.OnGetShareGift = _GetGift;
        Game.GameApp.Instance.MsgHandler.GetRandomReward(GiftTableID);
    }

    void ShareRequesrCANCEL()
    {
        Debug.Log("UNITY ShareRequesrCANCEL");        
    }

    void ShareRequesrAppNotSupport()
    {
        Debug.Log("UNITY ShareRequesrAppNotSupport");
        GameObject shareSuccess = Resources.Load("UI/Prefabs/ShareSuccess") as GameObject;
        GameObject Childs = NGUITools.AddChild(gameObject, shareSuccess);
        Childs.transform.localPosition = new Vector3(0, 0, -50);
        Childs.GetComponent<ShareSuccess>().Text.text = CommonData.Instance.uiContentTable.FindString(6013);
    }

    void NotApp()
    {
    }

    void Fail()
    {
        Debug.Log("UNITY Fail");
        GameObject shareSuccess = Resources.Load("UI/Prefabs/ShareSuccess") as GameObject;
        GameObject Childs = NGUITools.AddChild(gameObject, shareSuccess);
        Childs.transform.localPosition = new Vector3(0, 0, -50);
        Childs.GetComponent<ShareSuccess>().Text.text = CommonData.Instance.uiContentTable.FindString(6108);
    }

    /// <summary>
    /// Public entry that shows the pending gift; _GetGift calls it right after filling the gift
    /// dictionary.
    /// </summary>
    public void OnGetGift()
    {
        GetGift();
    }
    void GetGift()
    {
        // Runs only with a pending gift. It plays the sound, spawns the open-box particle under
        // the particle camera with its SelfDestroy time set to 10, and shows the items. It then
        // clears and nulls TempGift, so a second call does nothing.
        if (TempGift != null && TempGift.Count > 0)
        {
            GameAudioManager.PlaySound("Sound/SE/Get");
            GameObject particle = NGUITools.AddChild(manager.ParticleCamera, AGBtn.ParticleGiftBoxOpenRef);
            particle.transform.localPosition = new Vector3(0, -0.45f, 0);
            particle.GetComponent<SelfDestroy>().timeToDestroy = 10.0f;
            AGBtn.ShowGiftItem(TempGift);
            CheckBoxStat();
            TempGift.Clear();
            TempGift = null;
        }
        else
        {
        }
        
    }

    void NontThing()
    {
    }

    public void _GetGift(WebMsg msg)
    {
        GameObject shareSuccess = Resources.Load("UI/Prefabs/ShareSuccess") as GameObject;
        GameObject Childs = NGUITools.AddChild(gameObject, shareSuccess);
        Childs.transform.localPosition = new Vector3(0, 0, -50);
        Childs.GetComponent<ShareSuccess>().Text.text = CommonData.Instance.uiContentTable.FindString(6011);



        // The daily counter defaults to 10 when absent. At 0 or below, the reply does nothing
        // beyond the success popup.
        if (PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay",10) > 0)
        {
            Game.GetRandomReward rv = (Game.GetRandomReward)msg;
            if (rv.m_RewardList.Count > 0)
            {
                GiftCountSwitch.SetActive(true);
                if (TempGift == null)
                {
                    TempGift = new Dictionary<int, MainPage.GiftItemInfo>();
                }
                if (acceptGiftBtn == null)
                {
                    GameObject agb = Resources.Load("UI/Prefabs/AcceptGiftBtn") as GameObject;
                    acceptGiftBtn = NGUITools.AddChild(gameObject, agb);
                    agb = null;
                }
                // GetGiftInfo must leave an entry for the reward ID in TempGift, because the
                // dictionary indexer below throws KeyNotFoundException for an absent key.
                AGBtn = acceptGiftBtn.GetComponent<AcceptGiftBtn>();
                AGBtn.GiftBtn.SetActive(false);
                AGBtn.manager = manager;
                AGBtn.GetGiftInfo(TempGift);
                // Only the first entry of m_RewardList is applied: its count rises by one and its
                // amount is overwritten.
                TempGift[rv.m_RewardList[0].ID].count++;
                TempGift[rv.m_RewardList[0].ID].amount = rv.m_RewardList[0].Amount;
                OnGetGift();
                Center.SetActive(false);
            }
            // The counter drops once per reply even when the reward list is empty, for example
            // from 10 to 9, and CheckBoxStat then updates the label to match.
            int newShareCount = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay");
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay", newShareCount - 1);
            CheckBoxStat();
        } 



    }

    void SetGiftCount()
    {
        GiftCount.text = Data_GiftCunt.ToString();
    }

    void IncrementGiftCount()
    {
        Data_GiftCunt++;
        GiftCount.text = Data_GiftCunt.ToString();
    }

    void ResetGiftCount()
    {
        Data_GiftCunt = 0;
        GiftCount.text = Data_GiftCunt.ToString();
    }

    void CheckBoxStat()
    {
        // Seeds the per-account counter with 10 the first time, so the reads below always find the
        // key.
        if (!PlayerPrefs.HasKey(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay"))
        {
            PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay", 10);
        }

        // At zero or below, the icon gets a grey tint and the count is hidden; otherwise the icon
        // is white and shows the remaining shares.
        if (PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay") <= 0)
        {
            m_GiftIcon.color = new Color(0.678431388f, 0.678431388f, 0.678431388f, 1);
            GiftCountSwitch.SetActive(false);
        }
        else
        {
            m_GiftIcon.color = Color.white;
            GiftCountSwitch.SetActive(true);
            GiftCount.text = PlayerPrefs.GetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay").ToString();
        }


        // Hides Center once this idol's ID is in the stored share list; nothing in this class
        // shows it again.
        List<object> dicShareIdol = MiniJSON.Json.Deserialize(PlayerPrefs.GetString(Game.GameApp.Instance.SelfData.AccountID + "ShareIdolID", string.Empty)) as List<object>;
        
        if(dicShareIdol != null && dicShareIdol.Count > 0 && dicShareIdol.Contains(IdolID.ToString()))
        {
            Center.SetActive(false);
        }
    }
}
