/*
 * Runs a gift button that shows a pending-gift count badge, sends a claim request, and animates
 * and credits the rewards that come back. OnBtnClick shows the blocking plate, starts a 15-second
 * timeout coroutine and calls OnSendInfoToServer. ShowGiftBoxOpen then asks MsgHandler to draw
 * rewards, and GetGiftRewardFinish handles the reply. On success that callback stops the timeout
 * and tallies the rewards into manager.mainPage.GiftInfoDic. It credits the player through
 * SetFreeItem, then ShowGiftItem queues drop animations and schedules closePlate to reveal the
 * reward list. GiftInfoDic entries are zeroed before tallying and again after display, and an
 * empty count label stands for zero pending gifts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AcceptGiftBtn : MonoBehaviour {
    public delegate void GiftBtnClick();
    public delegate void OpenGiftFinish();
    public delegate void SendInfoToServer();
    public delegate void SetBackFuncDel();

    public UIPageManager manager;
    public GameObject GiftBtn;
    /// <summary>
    /// Its text is the pending gift count, where empty means zero; AddGiftCount parses and
    /// increments it.
    /// </summary>
    public UILabel count;
    public UILabel CountDown;
    public DropItemBox dropItemBox;
    public GameObject ParticleGiftBoxOpenRef;

    public GiftBtnClick OnGiftBtnClick;

    /// <summary>
    /// Overlay shown while a claim request is outstanding; hidden by the timeout or by closePlate.
    /// </summary>
    public GameObject plate;
    public GameObject NumberBG;

    /// <summary>
    /// When true, a click proceeds even with no pending count, and a successful reward adds a bonus
    /// to GiftInfoDic entry 1.
    /// </summary>
    public bool CountDownFinish;

    private GiftListBox giftListBox;
    public SendInfoToServer OnSendInfoToServer;
    public SetBackFuncDel OnSetBackFuncDel;
    public OpenGiftFinish OnOpenGiftFinish;

    /// <summary>
    /// Holds entry 18's amount across the draw request in ShowGiftBoxOpen(int).
    /// </summary>
    private int UseRewardNum;

    void Start() {
        gameObject.transform.localPosition = new Vector3(0f, 0f, -550f);
        plate.SetActive(false);

        if (NumberBG != null) {
            NumberBG.SetActive(false);
            if (count.text != string.Empty) {
                NumberBG.SetActive(true);
            }
        }

        // 載入贈禮物禮盒圖檔
        manager.SetGiftItemAtlas();
    }

    void Update() {
        // Turns a literal "0" into empty every frame, so the badge below hides whenever the count
        // reaches zero.
        count.text = count.text == "0" ? string.Empty : count.text;
        if (NumberBG != null) {
            if (count.text == string.Empty) {
                NumberBG.SetActive(false);
            }
            else {
                NumberBG.SetActive(true);
            }
        }
    }

    public void BtnIconEnable(bool enable) {
        GiftBtn.SetActive(enable);
    }
    public void ShowAddAnimation() {
        if (count.text != string.Empty) {
            if (NumberBG != null)
                NumberBG.SetActive(true);
        }

        // Reuses an existing TweenScale or adds one, so repeated calls don't stack tweens; the
        // ping-pong grows the button between scale 1 and 1.2.
        TweenScale ts = GiftBtn.GetComponent<TweenScale>();
        if (ts == null)
            ts = GiftBtn.AddComponent<TweenScale>();
        if (ts != null) {
            Vector3 from = new Vector3(1f, 1f, 1f);
            Vector3 to = new Vector3(1.2f, 1.2f, 1.2f);
            ts.from = from;
            ts.to = to;
            ts.style = UITweener.Style.PingPong;
            ts.Play(true);
            ts.duration = 0.5f;
        }
    }

    public void OnBtnClick() {
        // Proceeds only with a pending count or a finished countdown, and only if a send handler
        // is attached.
        if (count.text != string.Empty || CountDownFinish) {
            if (OnSendInfoToServer != null) {
                plate.SetActive(true);
                // Started by name so GetGiftRewardFinish can cancel it with
                // StopCoroutine("failConnect"); it is stopped only on a successful reply.
                StartCoroutine("failConnect", 15f);
                OnSendInfoToServer();
            }
        }
    }

    private System.Collections.IEnumerator failConnect(float time) {
        yield return new WaitForSeconds(time);
        // on failed.
        plate.SetActive(false);
        // Runs only if no successful reply arrived within the wait: it clears the plate and shows
        // message 212 from the content table.
        CDaemon<CUIManager>.Instance.UIMessage(manager.GUI2Panel.transform, CommonData.Instance.uiContentTable.FindString(212), null, string.Empty);
    }
    public void ShowGiftBoxOpen() {
        Game.GameApp.Instance.MsgHandler.Listener.OnDrawRandomReward = GetGiftRewardFinish;
        Game.GameApp.Instance.MsgHandler.DrawRandomReward(manager.mainPage.GiftInfoDic[18].amount);
    }

    public void ShowGiftBoxOpen(int num) {
        // Saves entry 18's amount before the draw request; if positive, it is written back
        // afterward with count 1 and mirrored into GiftItemCount and the label.
        UseRewardNum = manager.mainPage.GiftInfoDic[18].amount;
        Game.GameApp.Instance.MsgHandler.Listener.OnDrawRandomReward = GetGiftRewardFinish;
        Game.GameApp.Instance.MsgHandler.DrawRandomReward(num);

        if (UseRewardNum > 0) {
            manager.mainPage.GiftInfoDic[18].amount = UseRewardNum;
            manager.mainPage.GiftInfoDic[18].count = 1;
            manager.mainPage.GiftItemCount = UseRewardNum;
            count.text = UseRewardNum.ToString();
            UseRewardNum = 0;
        }
    }

    void GetGiftRewardFinish(WebMsg msg) {
        // Every other error code leaves the plate up until the failConnect timeout fires.
        if (msg.ErrorCode == ErrorCode.Success) {
            StopCoroutine("failConnect");
            if (NumberBG != null) {
                NumberBG.SetActive(false);
            }
            GameAudioManager.PlaySound("Sound/SE/Get");

            Game.DrawRandomReward info = msg as Game.DrawRandomReward;

            // Zeroes every entry so only this reply's rewards are tallied below.
            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in manager.mainPage.GiftInfoDic) {
                info_pair.Value.count = 0;
                info_pair.Value.amount = 0;
            }
            // Rewards with the same ID accumulate: two rewards of ID 5 with amounts 3 and 2 leave
            // entry 5 at amount 5, count 2. Every reward ID must already be a key, or the indexer
            // throws KeyNotFoundException.
            for (int i = 0; i < info.m_RewardList.Count; i++) {
                manager.mainPage.GiftInfoDic[info.m_RewardList[i].ID].amount += info.m_RewardList[i].Amount;
                manager.mainPage.GiftInfoDic[info.m_RewardList[i].ID].count++;
            }
            manager.mainPage.GiftItemCount += info.m_RewardList.Count;

            // The opening particle is parented under the particle camera and removed by its
            // SelfDestroy after 10.
            GameObject obj = NGUITools.AddChild(manager.ParticleCamera, ParticleGiftBoxOpenRef);
            obj.transform.localPosition = new Vector3(0, -0.45f, 0);
            obj.GetComponent<SelfDestroy>().timeToDestroy = 10;

            if (CountDownFinish) {
                manager.mainPage.GiftInfoDic[1].count++;
                manager.mainPage.GiftInfoDic[1].amount += 100;
            }

            // Credits the player before ShowGiftItem, because ShowGiftItem zeroes amounts as it
            // queues drops. Entries with amount 0 are passed too.
            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in manager.mainPage.GiftInfoDic) {
                SetFreeItem(info_pair.Value.id, info_pair.Value.amount);
            }
            ShowGiftItem(manager.mainPage.GiftInfoDic);

            // ShowGiftItem leaves partial counts behind, so everything is zeroed again to leave no
            // pending gifts.
            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in manager.mainPage.GiftInfoDic) {
                info_pair.Value.count = 0;
                info_pair.Value.amount = 0;
            }
            count.text = string.Empty;
            manager.mainPage.GiftItemCount = 0;
            manager.mainPage.GiftCountDownAdd = 0;


            if (OnOpenGiftFinish != null) {
                OnOpenGiftFinish();
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke from ShowGiftItem, so giftListBox already exists; it restarts
    /// the list's scale tween from its start.
    /// </summary>
    private void closePlate() {
        plate.SetActive(false);

        giftListBox.gameObject.SetActive(true);
        giftListBox.Contents.GetComponent<TweenScale>().Reset();
        giftListBox.Contents.GetComponent<TweenScale>().Play(true);
    }

    public void AddGiftCount() {
        if (count.text == string.Empty) {
            count.text = "1";
        }
        else {
            // int.Parse throws FormatException if the label holds anything but an integer.
            count.text = (int.Parse(count.text) + 1).ToString();
        }
    }

    /// <summary>
    /// Queues drop animations for the tallied rewards, capped near 20 drops. Delays start at 1 s
    /// and grow by 0.2 s per drop. The method consumes the count and amount fields of mInfo as it
    /// goes. It then schedules closePlate after the last drop.
    /// </summary>
    public void ShowGiftItem(Dictionary<int, MainPage.GiftItemInfo> mInfo) {
        int itemCount = 20;
        float delayTime = 1f;
        float delayIncTime = 0.2f;

        dropItemBox.gameObject.transform.localPosition = new Vector3(0, -165, -50);
        // Moves the drop box, all of its descendants and the plate onto the GUI2 layer so they
        // render with that panel.
        dropItemBox.gameObject.layer = LayerMask.NameToLayer("GUI2");

        foreach (Transform trans in dropItemBox.gameObject.GetComponentsInChildren<Transform>()) {
            trans.gameObject.layer = dropItemBox.gameObject.layer;
        }

        plate.layer = LayerMask.NameToLayer("GUI2");

        int totalCount = 0;

        // The list box prefab is loaded and added only once, kept inactive until closePlate, and
        // given a back handler that calls its Close.
        if (giftListBox == null) {
            Object x = Resources.Load("UI/Prefabs/GiftListBox") as GameObject;
            giftListBox = NGUITools.AddChild(manager.GUI2Panel, x as GameObject).GetComponent<GiftListBox>();

            giftListBox.gameObject.transform.localPosition = new Vector3(0, 0, -750);
            giftListBox.gameObject.SetActive(false);
            manager.SetBackFunction(giftListBox.gameObject, "Close");
        }

        foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in mInfo) {
            totalCount += info_pair.Value.count;
        }
        giftListBox.InfoLabel.text = string.Empty;
        foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in mInfo) {
            // Lists only entries with both a count and an amount, one line each as the
            // content-table string for UIC, then " x " and the amount.
            if (info_pair.Value.count > 0 && info_pair.Value.amount > 0) {
                giftListBox.InfoLabel.text += CommonData.Instance.uiContentTable.FindString(info_pair.Value.UIC) + " x " + info_pair.Value.amount + " \n";
            }
        }
        // Under the cap, every item is dropped. The first pass drops once per entry carrying the
        // whole amount. The second pass drops each remaining count with amount 0.
        if (totalCount < itemCount) {

            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in mInfo) {
                if (info_pair.Value.count > 0 && info_pair.Value.amount > 0) {
                    dropItemBox.AddTask(info_pair.Value.id, info_pair.Value.amount, delayTime);

                    info_pair.Value.count--;
                    info_pair.Value.amount = 0;
                    delayTime += delayIncTime;
                }
            }

            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in mInfo) {
                if (info_pair.Value.count > 0) {
                    for (int i = 0; i < info_pair.Value.count; i++) {
                        dropItemBox.AddTask(info_pair.Value.id, info_pair.Value.amount, delayTime);
                        delayTime += delayIncTime;
                    }
                    info_pair.Value.count = 0;
                }
            }
        }
        else {
            // Over the cap, the first pass spends one drop per entry from the budget of 20. The
            // remaining counts are then scaled to the leftover budget.
            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in mInfo) {
                if (info_pair.Value.count > 0 && info_pair.Value.amount > 0) {
                    dropItemBox.AddTask(info_pair.Value.id, info_pair.Value.amount, delayTime);
                    info_pair.Value.amount = 0;
                    info_pair.Value.count--;
                    itemCount--;
                    delayTime += delayIncTime;
                }
            }

            foreach (KeyValuePair<int, MainPage.GiftItemInfo> info_pair in mInfo) {
                if (info_pair.Value.count > 0) {
                    // Rounds count/totalCount times the leftover budget. Example: totalCount 40
                    // and three first-pass drops leave a budget of 17; a remaining count of 19
                    // gives 19/40*17+0.5 = 8.575, which becomes 8 drops spaced 0.05 s apart.
                    info_pair.Value.count = (int)((float)info_pair.Value.count / (float)totalCount * itemCount + 0.5);
                    for (int i = 0; i < info_pair.Value.count; i++) {
                        dropItemBox.AddTask(info_pair.Value.id, info_pair.Value.amount, delayTime);
                        delayTime += 0.05f;
                    }
                    info_pair.Value.count = 0;
                }
            }
        }

        // Closes at least 3 s in, otherwise 1 s after the last drop. Two drops end at delayTime
        // 1.4, and 1+1.4 < 3, so closePlate runs at 3 s.
        if (1 + delayTime < 3f) {
            delayTime = 3f;
        }
        else {
            delayTime += 1;
        }

        Invoke("closePlate", delayTime);
    }
    /// <summary>
    /// An attached delegate takes precedence; otherwise the manager's back action calls popPage on
    /// this object by name.
    /// </summary>
    public void SetBackFunc() {
        if (OnSetBackFuncDel != null) {
            OnSetBackFuncDel();
        }
        else {
            manager.SetBackFunction(gameObject, "popPage");
        }
    }
    public void popPage() {
        manager.PopPage();
    }

    /// <summary>
    /// Fills an empty dictionary with one zeroed entry per GiftListTable row, keyed by m_ID. A
    /// non-empty dictionary is left untouched. A duplicate ID makes Add throw ArgumentException,
    /// and a non-numeric m_UIC makes int.Parse throw.
    /// </summary>
    public void GetGiftInfo(Dictionary<int, MainPage.GiftItemInfo> mInfo) {
        if (mInfo.Count <= 0) {
            MainPage.GiftItemInfo new_info;
            foreach (KeyValuePair<int, Game.GiftList> iter in CommonData.Instance.GiftListTable.Data) {
                new_info = new MainPage.GiftItemInfo();
                new_info.count = 0;
                new_info.amount = 0;
                new_info.id = iter.Value.m_ID;
                new_info.UIC = int.Parse(iter.Value.m_UIC);
                new_info.PicName = iter.Value.m_PicName;
                mInfo.Add(new_info.id, new_info);
            }
        }
    }

    public int GetFreeItemCount(int itemID) {
        // Returns 0 when the player has no card with this ID; otherwise it returns the album's
        // Amount under the ID's string form.
        if (Game.GameApp.Instance.SelfData.FindCard(itemID.ToString()) == null) {
            return 0;
        }
        return Game.GameApp.Instance.SelfData.CardAlbum[itemID.ToString()].Amount;
    }

    public void SetFreeItem(int itemID, int amount) {
        Game.GameApp.Instance.SelfData.AddPlayerAttrByItemId(itemID, amount);
    }
}
