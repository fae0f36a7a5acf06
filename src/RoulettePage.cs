/*
 * Runs the quick-draw roulette page, which uses ticket card "19". Show builds the panel and a
 * Roulette, then wires the Roulette callbacks. A spin goes from SetReWardID through a server draw
 * request, then StartRunRoulette, which maps the reply to a wheel slot and starts the spin.
 * ShowGetItemInfo runs when the wheel stops and shows the prize box or message. The back action is
 * re-pointed through manager.SetBackFunction at each step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 快速抽獎
/// </summary>
public class RoulettePage : UIPageManager.UIPage {

    /// <summary>
    /// After StartRunRoulette, holds a 1-based wheel slot; RouletteList[RewardID - 1] reads back
    /// the server's prize kind.
    /// </summary>
    public int RewardID = 2;

    /// <summary>
    /// The page's instantiated panel; null before Show and after Hide.
    /// </summary>
    private GameObject panel;
    private UIPageManager manager;  // 頁面管理器，負責翻頁
    private RoulettePagePanel RPPanel;
    private Roulette roulette;
    private RaffleView raffleView;

    public enum GetItemType
    {
        FirstPrize      = 0,
        NotGetAnything  = 1,
        Normal          = 2
    }

    void Update()
    {
        
    }

    // 傳入該元件的Manager
    public override void Initialize(UIPageManager manager)
    {
        // Must run before Show, because SetupUI and every callback use manager.
        this.manager = manager;
    }

    // 取得PagePanel
    public override UIPanel PagePanel
    {
        get
        {
            // Valid only between Show and Hide, while panel is set.
            return panel.GetComponent<UIPanel>();
        }
    }

    // 取得PageContents
    public override GameObject PageContents
    {
        get
        {
            return panel.GetComponent<RoulettePagePanel>().Contents;
        }
    }

    // 取得此頁面名稱
    public override string Name
    {
        get
        {
            // Also forms the prefab path "UI/Prefabs/RoulettePagePanel" and the panel's object
            // name.
            return "RoulettePage";
        }
    }

    // 切換至此頁所要顯示的資訊
    public override void Show(UIPageManager.UIPage p)
    {
        // Destroys an earlier panel so repeated Show calls don't stack copies under the parent
        // page.
        if (panel != null)
        {
            DestroyImmediate(panel);
        }
        SetupUI(p.PagePanel.gameObject);
    }

    // 設置此頁所擁有之物件
    private void SetupUI(GameObject parent)
    {
        // When a main page exists, it gets the heading, back and info handlers, and its menu is
        // disabled.
        if (manager.mainPage != null)
        {
            manager.mainPage.SetHeading(MainPage.HeadingType.Info, 9101);
            manager.mainPage.OnBackBtnClick = this.OnBackBtnClick;
            manager.SetBackFunction(gameObject, "OnBackBtnClick");
            manager.mainPage.OnInfoBtnClick = ShowTipInfoBox;
            manager.mainPage.SetMainMenuEnble(false);
        }

        var go = Resources.Load("UI/Prefabs/" + Name + "Panel") as GameObject;
        panel = NGUITools.AddChild(parent, go);
        panel.name = Name + "Panel";

        RPPanel = panel.GetComponent<RoulettePagePanel>();

        var load = Resources.Load("UI/Prefabs/Roulette") as GameObject;
        roulette = NGUITools.AddChild(RPPanel.Contents, load).GetComponent<Roulette>();
        // GatherCount above 990 gives 100. Above 0, it gives 1 + 0.1 * count, so 50 gives 6 and
        // 990 gives 100. Otherwise it gives 1. init displays the same value.
        roulette.RewardProbability = (Game.GameApp.Instance.SelfData.GatherCount > 990) ? 100f : (Game.GameApp.Instance.SelfData.GatherCount > 0) ? (float)(1 + Game.GameApp.Instance.SelfData.GatherCount * 0.1) : 1f;
        roulette.OnRotationFinish = ShowGetItemInfo;
        roulette.OnGetRewardID = SetReWardID;
        roulette.manager = manager;
        manager.SetGiftItemAtlas();
        init();
    }

    private void init()
    {
        RPPanel.SetNumValue((Game.GameApp.Instance.SelfData.GatherCount > 990) ? 100f : (Game.GameApp.Instance.SelfData.GatherCount > 0) ? (float)(1 + Game.GameApp.Instance.SelfData.GatherCount * 0.1) : 1f);
        RPPanel.CountInfo.text = CommonData.Instance.uiContentTable.FindString(9102) ;
        int num = 0;

        // The || short-circuits, so CardAlbum["19"] is read only when FindCard found the card.
        if (Game.GameApp.Instance.SelfData.FindCard("19") == null || Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount == 0)
        {
            RPPanel.NormalTitle.SetActive(false);
            RPPanel.NoTicketTitle.SetActive(true);
            RPPanel.GoToGiftPage.target = gameObject;
            RPPanel.GoToGiftPage.functionName = "GoToOpenGift";
            num = 0;
        }
        else
        {
            RPPanel.NormalTitle.SetActive(true);
            RPPanel.NoTicketTitle.SetActive(false);
            num = Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount;
            RPPanel.CountInfo.text = RPPanel.CountInfo.text.Replace("<$t>", num.ToString());
        }

         // A tap on the heading bar opens the raffle view through ShowRaffle.
         RPPanel.Headingbar.GetComponent<UIButtonMessage>().target = gameObject;
         RPPanel.Headingbar.GetComponent<UIButtonMessage>().functionName = "ShowRaffle";
    }
    
    private void ShowTipInfoBox()
    {
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(545));
    }

    private void ShowRaffle()
    {
        GameAudioManager.PlaySound("Sound/SE/Click07");
        var go = Resources.Load("UI/Prefabs/RaffleView") as GameObject;
        // Placed on GUI2Panel at z -650 with its own raffle button hidden. The web view opens only
        // when the RouletteGift setting holds a non-empty link.
        raffleView = NGUITools.AddChild(manager.GUI2Panel, go).GetComponent<RaffleView>();
        raffleView.RaffleBtn.SetActive(false);
        raffleView.gameObject.transform.localPosition = new Vector3(0f, 0f, -650f);

        JSONObject settingObject = CommonData.Instance.GameSettings.Get("RouletteGift");
        string WebViewLink = settingObject.GetField("RouletteGift").str;

        if (WebViewLink.Length != 0)
            raffleView.OpenWebView(WebViewLink);
        
        manager.SetBackFunction(raffleView.gameObject, "OnBackClick");
    }

    /// <summary>
    /// Runs when the Roulette asks for a result. With no card or a zero count, it shows the same
    /// dialog, whose answer goes to messagerecall. Otherwise it shows the waiting box and asks the
    /// server for a draw, with StartRunRoulette as the reply handler.
    /// </summary>
    private void SetReWardID()
    {
        GameAudioManager.PlaySound("Sound/SE/slot01");
        if (Game.GameApp.Instance.SelfData.FindCard("19") == null)
        {
            GameObject TempObj1 = CDaemon<CUIManager>.Instance.UIDialog(manager.GUI2Panel.transform, CommonData.Instance.uiContentTable.FindString(9505), CommonData.Instance.uiContentTable.FindString(547), CommonData.Instance.uiContentTable.FindString(26), gameObject, "messagerecall").gameObject;
        }
        else if (Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount > 0)
        {
            manager.ShowWaitingBox();
            Game.GameApp.Instance.MsgHandler.Listener.OnDrawRouletteReward = StartRunRoulette;
            Game.GameApp.Instance.MsgHandler.DrawRouletteReward();
        }
        else
        {
            GameObject TempObj2 = CDaemon<CUIManager>.Instance.UIDialog(manager.GUI2Panel.transform, CommonData.Instance.uiContentTable.FindString(9505), CommonData.Instance.uiContentTable.FindString(547), CommonData.Instance.uiContentTable.FindString(26), gameObject, "messagerecall").gameObject;
        }
    }

    private void messagerecall(ResultPacket packet)
    {
        // Only a result id of 1 leads to the gift page; any other id does nothing.
        if(packet.m_id == 1)
        {
            GoToOpenGift();
            return;
        }
        else
        {

        }

    }

    private void GoToOpenGift()
    {
        // Hides the current top page's contents before pushing the gift page over it.
        if (manager.GetTopPage().PageContents != null)
        {
            manager.GetTopPage().PageContents.SetActive(false);
        }
        manager.PushPage("AcceptGiftPage");
    }

    private void playSoundRun()
    {
        GameAudioManager.PlaySound("Sound/SE/slot02");
    }

    private void StartRunRoulette(WebMsg msg)
    {
        // Only a zero ErrorCode starts the spin.
        if (msg.ErrorCode == 0)
        {
            manager.CloseWaitingBox();
            // Clears the back action during the spin; ShowGetItemInfo restores it.
            manager.SetBackFunction((gameObject), "");
            RPPanel.Plate.SetActive(true);
            Invoke("playSoundRun", 1f);
            // The local count drops by one for the used ticket, and the title is recomputed from
            // the new count.
            Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount = Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount - 1;
            if (Game.GameApp.Instance.SelfData.FindCard("19") == null || Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount == 0)
            {
                RPPanel.NormalTitle.SetActive(false);
                RPPanel.NoTicketTitle.SetActive(true);
                RPPanel.GoToGiftPage.target = gameObject;
                RPPanel.GoToGiftPage.functionName = "GoToOpenGift";
            }
            else
            {
                RPPanel.CountInfo.text = CommonData.Instance.uiContentTable.FindString(9102);
                int num = Game.GameApp.Instance.SelfData.CardAlbum["19"].Amount;
                RPPanel.CountInfo.text = RPPanel.CountInfo.text.Replace("<$t>", num.ToString());
            }
            Game.DrawRouletteReward RDMsg = (Game.DrawRouletteReward)msg;
            RewardID = RDMsg.m_RouletteID;
            Debug.Log("GetID = " + RewardID);
            // Server id 1 picks a random entry of FirstPrizeID, and 9 a random entry of
            // NotGetAnythingID. Random.Range excludes its max, so the index stays in range, and
            // the +1 makes the entry 1-based. Any other id n maps to 2n - 1, so 3 gives slot 5.
            if (RewardID == 1)
            {
                int index = UnityEngine.Random.Range(0, roulette.FirstPrizeID.Count);
                RewardID = roulette.FirstPrizeID[index] + 1;
            }
            else if (RewardID == 9)
            {
                int index = UnityEngine.Random.Range(0, roulette.NotGetAnythingID.Count);
                RewardID = roulette.NotGetAnythingID[index] + 1;
            }
            else
            {
                RewardID = RewardID * 2 - 1;
            }
            roulette.RewardID = RewardID;
            roulette.OnStartBtnClick();
        }
    }

    private void ShowGetItemInfo()
    {
        manager.SetBackFunction(gameObject, "OnBackBtnClick");
        RPPanel.Plate.SetActive(false);
        
        // The slot's RouletteList value gives the prize kind: 1 for the first prize, 9 for
        // nothing, anything else for a normal prize.
        if (roulette.RouletteList[RewardID - 1] == 1)
        {
            GameAudioManager.PlaySound("Sound/SE/Complete");
            GetItemInfo(GetItemType.FirstPrize);
        }
        else if (roulette.RouletteList[RewardID - 1] == 9)
        {
            GameAudioManager.PlaySound("Sound/SE/slot03");
            GetItemInfo(GetItemType.NotGetAnything);
        }
        else
        {
            GameAudioManager.PlaySound("Sound/SE/slot03");
            GetItemInfo(GetItemType.Normal);
        }
    }

    private void GetItemInfo(GetItemType type)
    {
        List<string> pathlist = new List<string>();
        // Atlases searched when the box's current atlas lacks the icon sprite.
        pathlist.Add("F4_RankIconAtlas");

        if (type == GetItemType.FirstPrize)
        {
            var RLoad = Resources.Load("UI/Prefabs/RouletteInfoBox") as GameObject;
            RouletteInfoBox info = NGUITools.AddChild(manager.GUI2Panel, RLoad).GetComponent<RouletteInfoBox>();
            info.TitleIcon.spriteName = "F4_08";
            info.OnSetBackFunc = SetBackFunc;
            manager.SetBackFunction(info.gameObject, "CloseBtnClick");
            // The first prize always shows the item of RouletteTable entry 1.
            if (!manager.IsSpriteInAtlas(info.ItemIcon.atlas ,CommonData.Instance.RouletteTable.Data[1].m_ItemIconName))
            {
                string path = manager.SearchAtlas(CommonData.Instance.RouletteTable.Data[1].m_ItemIconName, pathlist);
                info.ItemIcon.GetComponent<UISprite>().atlas = manager.SetAtlasReference(path);
            }
            info.ItemIcon.spriteName = CommonData.Instance.RouletteTable.Data[1].m_ItemIconName;
            info.Tip.text = CommonData.Instance.uiContentTable.FindString("9106");
        }
        else if (type == GetItemType.NotGetAnything)
        {
            CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(9108));
        }
        else if (type == GetItemType.Normal)
        {
            var RLoad = Resources.Load("UI/Prefabs/RouletteInfoBox") as GameObject;
            RouletteInfoBox info = NGUITools.AddChild(manager.GUI2Panel, RLoad).GetComponent<RouletteInfoBox>();
            info.TitleIcon.spriteName = "F4_07";
            info.OnSetBackFunc = SetBackFunc;
            manager.SetBackFunction(info.gameObject, "CloseBtnClick");
            // (RewardID + 1) / 2 undoes 2n - 1 with integer division, so slot 5 gives entry 3.
            if (!manager.IsSpriteInAtlas(info.ItemIcon.atlas, CommonData.Instance.RouletteTable.Data[(RewardID + 1) / 2].m_ItemIconName))
            {
                string path = manager.SearchAtlas(CommonData.Instance.RouletteTable.Data[(RewardID + 1) / 2].m_ItemIconName, pathlist);
                info.ItemIcon.GetComponent<UISprite>().atlas = manager.SetAtlasReference(path);
            }
            info.ItemIcon.spriteName = CommonData.Instance.RouletteTable.Data[(RewardID + 1) / 2].m_ItemIconName;
            info.Tip.text = CommonData.Instance.uiContentTable.FindString("9107");
            // <$item> gets the gift's name through GiftListTable, and <$t> gets the count of the
            // entry the slot's RouletteList value points to.
            int id = CommonData.Instance.RouletteTable.Data[(RewardID + 1) / 2].m_ItemID;
            string StringTemp = CommonData.Instance.uiContentTable.FindString(CommonData.Instance.GiftListTable.Data[id].m_UIC);
            info.Tip.text = info.Tip.text.Replace("<$item>", StringTemp);
            info.Tip.text = info.Tip.text.Replace("<$t>", CommonData.Instance.RouletteTable.Data[roulette.RouletteList[RewardID - 1]].m_Count.ToString());
        }
    }

    private void SetBackFunc()
    {
        // Runs when the prize box closes, so back then returns to the menu through the manager.
        manager.SetBackFunction(manager.gameObject, "BackToMenuPageFunc");
    }

    /// <summary>
    /// 隱藏頁面
    /// </summary>
    public override void Hide()
    {
        // Destroys the panel, then CleanUp nulls the reference so PagePanel and PageContents can't
        // be used on a destroyed object.
        DestroyImmediate(panel);
        CleanUp();
    }
    
    // 清除過場所殘留之物件
    private void CleanUp()
    {
        panel = null;
    }

    // 藉由將所有物件關掉，造成頁面消失的效果。
    private void FakeHiding()
    {
        // Destroys only the Contents child, leaving the panel itself in place.
        DestroyImmediate(RPPanel.Contents);
        CleanPart();
    }

    // 清除物件之參考位置
    private void CleanPart()
    {
    }
    
    private void BackLeaveAniDone()
    {
        manager.PopPage();
    }

    private void OnBackBtnClick()
    {
        manager.PopPage();
     }
}
