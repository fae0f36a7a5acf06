/*
 * Holds one player's profile, currencies, stamina, cards, mail and idol chat and call state, and
 * keeps much of the idol data on the device. SerializeFromJson fills the basic values from a
 * server JSON object. The idol call list, talk history, gifts, favourite idols and new-photo
 * markers are written to and read back from Unity PlayerPrefs under keys that begin with
 * AccountID, so Account must be set before any of those methods run. Several methods read or write
 * through GameApp.Instance.SelfData rather than this object, so they act on this object's lists
 * only when it is that shared instance. Card, voice, audio and photo rewards enter through
 * AddCards or AddPlayerAttrByItemId, which update the call list and recompute the daily call
 * limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GLib;
using MiniJSON;

namespace Game
{
    /// <summary>
    /// アバターDataModelとして使用されているクラスです。
    /// </summary>
    public sealed class PlayerData
    {
        // playerdata唯一
        private int m_Account = 0;
        //--------------------------

        private int m_Level = 0;
        /// <summary>
        /// Raw stamina as last set from the server or SetStamina; the Stamina getter adds hourly
        /// recovery on top of it, and RawStamina returns it unchanged.
        /// </summary>
        private int m_Stamina = 0;
        private string m_Name = string.Empty;
        private int m_Exp = 0;
        /// <summary>
        /// Stamina cap used by the Stamina getter, SetStamina and FullStaminaTime; neither branch
        /// of SerializeFromJson reads it, so it stays at 3 unless MaxStamina is assigned.
        /// </summary>
        private int m_MaxStamina = 3;
        /// <summary>
        /// StaminaRecovered counts whole hours elapsed since this value, and treats zero or less as
        /// no recovery at all.
        /// </summary>
        private long m_StaminaUpdateTime = 0;               // 体力の更新時間
        private int m_FriendNumExtension = 0;
        /// <summary>
        /// Only a starting value; both branches of SerializeFromJson overwrite it, using 0 when the
        /// server sends no goldCoin field.
        /// </summary>
        private int m_GoldCoin = 999999;                    // RMB価格で購想するgold , stone
        /// <summary>
        /// Only a starting value; SerializeFromJson overwrites it, defaulting to 0 in the short
        /// read and to 9999999 in the full read.
        /// </summary>
        private int m_SilverCoin = 999999;                  // ゴールド ,coin
        private int m_FriendshipValue = 0;                  // 友好度
        private int m_NextLvExp = 0;
        private int m_CardCapacityExtension = 0;
        private string m_CharacterID = string.Empty;
        private int m_GMLevel = 0;
        private int m_BornType = 0;
        private int m_CareProduct = 0;
        private int m_BrandProduct = 0;
        private int m_DrinkProduct = 0;
        private int m_CarProduct = 0;
        private int m_ActivityTicket = 0;
        private int m_IdolFragments = 0;
        private int m_Gift0 = 0;
        private int m_Gift1 = 0;
        private int m_Gift2 = 0;
        private int m_Gift3 = 0;
        private int m_Gift4 = 0;
        private int m_Gift5 = 0;
        private int m_Gift6 = 0;
        private int m_Gift7 = 0;
        private int m_BuyStoneTotalAmount = 0;
        private int m_GatherCount = 0;
        public bool IsStartCountDown = false;

        private bool m_IsSelf = false;
        private Dictionary<string, Card> m_CardAlbum = null;
        private Dictionary<int, Mail> m_MailInbox = null;
        private int m_SimulationMailCount = 0;
        /// <summary>
        /// ResetMailGotTime puts this back to the same starting value of -30.
        /// </summary>
        private float m_MailLastGotTime = -30f;

        private long m_PromotionTime = 0;                   // 予約宣伝時間
        private int m_CurrentGroupID = 0;

        private long m_OnlineGiftTimeStamp = 0;             // オンラインギフトタイムスタンプ　0はオンラインギフトプレゼント中です
        private int m_OnlineGiftIndex = 0;                  // オンラインギフトIndex

        private bool m_OnlineGiftNewGot = false;            // オンラインギフトゲット可能

        private List<bool> m_LoginRewardGotItemList = null;

        private bool m_NewbieGachaRecord = true;            // 新人ガチャ回数

        /// <summary>
        /// Starts empty for every new player object; the Flags property can swap in a whole new
        /// set.
        /// </summary>
        private HashSet<string> m_Flags = new HashSet<string>();

        /// <summary>
        /// Number of favourite-idol slots in PlayerPrefs, keys AccountID + "UserSelectIdol" + 0 up
        /// to this count minus one; every focus-idol method loops exactly this many slots, so
        /// lowering it hides slots already written above the new count.
        /// </summary>
        private int m_MaxCountFavor = 40;
        private DateTime m_GiftCountDownStartTime = DateTime.Now;
        private DateTime m_GiftCountDownEndTime = DateTime.Now;

        /// <summary>
        /// Its order matters: _getTalkList builds the talk list in this order, and GetCheckChatData
        /// pairs the i-th talk entry with the i-th id here.
        /// </summary>
        private List<int> m_unlockIdolList = new List<int>();

        public bool IsNewPlayer = true;
        public string m_CountDownStr = string.Empty;

        private int m_NightNotificationStartTime = -1;
        private int m_NightNotificationEndTime = -1;

        private int m_Energy = 2;

        private string m_RaffleWebURL = "https://www.promo-site.example/f4-raffle.html";
        private string m_ActivityWebURL = "https://www.promo-site.example/f4-raffle.html";
        private string m_AnnouncementWebURL = "https://www.promo-site.example/f4.html";
        public bool SaveChatToServer = true;
        public bool CheckChat = true;

        public bool OfficialActive = true;

        /// <summary>
        /// Marks the official entry: Officialinit gives m_Official this id, IdolDelayTimeEnd never
        /// makes it reply, and AddOfficialToIdolList looks it up in the talk list.
        /// </summary>
        public int OfficialId = -1000;

        //------------------------idol


        public IdolTalkData GetOfficial
        {
            get { return m_Official; }
            set { m_Official = value; }
        }


        /// <summary>
        /// Creates the card album, mail inbox, ability list, talk list, call list, official entry
        /// and bought-photo list; FreeGachaTime and LoginRewardGotItemList stay null until
        /// assigned.
        /// </summary>
        public PlayerData()
        {
            m_CardAlbum = new Dictionary<string, Card>();
            m_MailInbox = new Dictionary<int, Mail>();
            m_AbilityidolData = new List<idolAbilityInfo>();
            m_IdolTalk = new List<IdolTalkData>();
            m_IdolCall = new List<IdolCallData>();
            m_Official = new IdolTalkData();

            m_BuyedPhotoIDList = new List<string>();
        }


        // Account
        public int Account
        {
            get
            {
                return m_Account;
            }
            set
            {
                m_Account = value;
            }
        }
        // login reward list
        public List<bool> LoginRewardGotItemList
        {
            get
            {
                return m_LoginRewardGotItemList;
            }
            set
            {
                m_LoginRewardGotItemList = value;
            }
        }
        public List<int> UnlockIdolList
        {
            get
            {
                return m_unlockIdolList;
            }
            set
            {
                m_unlockIdolList = value;
            }
        }

        public void Officialinit()
        {
            // Gives the official entry its fixed id and icon name and a name taken from the UI
            // string table, then copies the app's mail switch into OfficialActive.
            m_Official.GetId = OfficialId;
            m_Official.GetIcon = "OfficialIcon";
            m_Official.GetName = CommonData.Instance.uiContentTable.FindString(1275);

            // OfficialActive is read only once here, so a later change to
            // GameApp.Instance.MailSwitch is not reflected until Officialinit runs again.
            OfficialActive = GameApp.Instance.MailSwitch;
        }

        public int GetMaxCountFavor
        {
            get { return m_MaxCountFavor; }
            set { m_MaxCountFavor = value; }
        }


        public List<idolAbilityInfo> GetAbilityidolData
        {
            get { return m_AbilityidolData; }
            set { m_AbilityidolData = value; }
        }


        /// <summary>
        /// 获取玩家拥有的邮件中发送时间最新的邮件
        /// </summary>
        public int GetBestNewMail()
        {
            // Scans the inbox for the mail with the largest m_SendTime and returns its key. The
            // comparison is strict, so on a tie the first mail met keeps the slot, and an empty
            // inbox or one whose send times are all zero or less returns 0.
            int nLatestSimulation = 0;
            long nLatestMail = 0;

            foreach (var item in m_MailInbox)
            {
                if (item.Value.m_SendTime > nLatestMail)
                {
                    nLatestMail = item.Value.m_SendTime;
                    nLatestSimulation = item.Key;
                }
            }

            return nLatestSimulation;
        }

        public string RaffleWebURL
        {
            get
            {
                return m_RaffleWebURL;
            }

            set
            {
                m_RaffleWebURL = value;
            }
        }
        public string ActivityWebURL
        {
            get
            {
                return m_ActivityWebURL;
            }

            set
            {
                m_ActivityWebURL = value;
            }
        }
        public string AnnouncementWebURL
        {
            get
            {
                return m_AnnouncementWebURL;
            }

            set
            {
                m_AnnouncementWebURL = value;                
            }
        }



        /// <summary>
        /// 活动体力值
        /// </summary>
        public int GetEnergy
        {
            get
            {
                return m_Energy;
            }
            set
            {
                m_Energy = value;
            }
        }

        /// <summary>
        /// 获取免费剩余时间
        /// </summary>
        public string GetFreeTime(int id)
        {
            // Reads the free gacha end time from GameApp.Instance.SelfData, not from this object.
            // An unknown id gives "99:99:99", a time already passed gives an empty string, and
            // otherwise the remaining time comes back as hours:minutes:seconds.
            if (!GameApp.Instance.SelfData.FreeGachaTime.ContainsKey(id))
            {
                return "99:99:99";
            }

            long EndTime = GameApp.Instance.SelfData.FreeGachaTime[id].FreeGachaTime;
            long CurrTime = GLib.GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);


            long XiangChain = EndTime - CurrTime;

            if (XiangChain > 0)
            {
                TimeSpan xx = GLib.GUtTime.TimeStampToLocalTime(EndTime) - ServerTime.Now.DateTime;
                // Days are folded into the hours and nothing is zero-padded, so 1 day 2 hours 5
                // minutes 9 seconds becomes "26:5:9".
                string returnT = (xx.Days * 24 + xx.Hours) + ":" + xx.Minutes + ":" + xx.Seconds;
                return returnT;
            }

            return string.Empty;//当前时间大于免费时间。
        }

        /// <summary>
        /// 获取免费剩余时间
        /// </summary>
        public Dictionary<int, GetFreeGachaTimeMsg.FreeGachaTimeInfo> FreeGachaTime
        {
            get
            {
                return m_FreeGachaTime;
            }

            set
            {
                m_FreeGachaTime = value;
            }
        }

        public int MaxCallingTimes
        {
            set { m_MaxCallingTimes = value; }
            get { return m_MaxCallingTimes; }
        }

        public int TodayCalledTimes
        {
            set { m_TodayCalledTimes = value; }
            get { return m_TodayCalledTimes; }
        }

        public int TodayCalledTimesByDiamond
        {
            set { m_TodayCalledTimesByDiamond = value; }
            get { return m_TodayCalledTimesByDiamond; }
        }

        public List<IdolCallData> IdolCallDataList
        {
            set { m_IdolCall = value; }
            get { return m_IdolCall; }
        }


        /// <summary>
        /// 增加新的IdolCall
        /// </summary>
        /// <param name="data">ID, Name, ・・・</param>
        public void AddIdolCallData(IdolCallData data)
        {
            // Adds a call entry only if no entry has the same IdolID; otherwise the existing entry
            // is left untouched and the new one is dropped. After adding, SetIdolCallTimes
            // recomputes the call limit and writes the counters to PlayerPrefs.
            foreach (IdolCallData nowData in m_IdolCall)
            {
                if (nowData.IdolID == data.IdolID)
                {
                    return;
                }
            }

            m_IdolCall.Add(data);
            SetIdolCallTimes();

        }

        /// <summary>
        /// 给播放器使用的API，在相同IDOL的情况下，如果不应该被重写。
        /// </summary>
        /// <param name="data">ID, Name, ・・・</param>
        public void InitialAddIdolCallData(IdolCallData data)
        {
            // Same duplicate check as AddIdolCallData but without recomputing call times, so
            // AddCards can add many entries and recompute once at the end.
            foreach (IdolCallData nowData in m_IdolCall)
            {
                if (nowData.IdolID == data.IdolID)
                {
                    return;
                }
            }

            m_IdolCall.Add(data);

        }


        /// <summary>
        /// 已购买的写真的ID列表
        /// </summary>
        public List<string> BuyedPhotoIDList
        {
            set { m_BuyedPhotoIDList = value; }
            get { return m_BuyedPhotoIDList; }
        }

        /// <summary>
        /// 增加新的已购买PhotoID
        /// </summary>
        /// <param name="photoID">PhotoID</param>
        public void AddBuyedPhotoIDList(string photoID)
        {
            // Linear duplicate check by string equality; an id already in the list is not added
            // twice.
            foreach (string nowData in m_BuyedPhotoIDList)
            {
                if (nowData == photoID)
                {
                    return;
                }
            }

            m_BuyedPhotoIDList.Add(photoID);
        }

        /// <summary>
        /// 获取一个IdolCallData
        /// </summary>
        public IdolCallData GetIdolCallDataByID(int id)
        {
            // Returns the first call entry with this IdolID, or null when none matches.
            foreach (IdolCallData nowData in IdolCallDataList)
            {
                if (nowData.IdolID == id) { return nowData; }
            }
            return null;
        }



        public List<IdolTalkData> GetIdolTalk
        {
            get { return m_IdolTalk; }
            set { m_IdolTalk = value; }
        }

        public IdolTalkData SelectIdol(int id)
        {
            // Returns the first talk entry whose GetId equals id, or null; the per-idol load and
            // save methods below depend on it and so need the entry to be in the list first.
            foreach (IdolTalkData item in GetIdolTalk)
            {
                if (item.GetId == id)
                {
                    return item;
                }
            }
            return null;
        }

        public bool IsSelectIdol(int id)
        {
            // True only when id appears in UnlockIdolList; it does not look at the talk list.
            foreach (int Data in UnlockIdolList)
            {
                if (Data == id)
                {
                    return true;
                }
            }


            return false;
        }


        //idol做出反应
        public void IdolDelayTimeEnd()
        {
            // For each idol in the talk list, adds the pending idol reply once its delay has
            // ended. One TalkEvenVoiceCheck is shared by every idol in this pass, and voice checks
            // run before and after the reply step with opposite time comparisons.
            TalkEvenVoiceCheck m_TalkEvenVoiceCheck = new TalkEvenVoiceCheck();
            for (int i = 0; i < m_IdolTalk.Count; i++)
            {

                // Runs the voice check before any new reply is added, when the voice pass time is
                // later than the reply delay end.
                if (m_IdolTalk[i].GetVoicePassTime > m_IdolTalk[i].GetDelayEnd)
                {
                    m_TalkEvenVoiceCheck.Check(m_IdolTalk[i]);
                }

                if (m_IdolTalk[i].GetBestNewTalkEvent() == null)
                {
                    continue;
                }

                // A next chat id of 0 means nothing is queued, and the official entry never
                // replies on its own, so both are skipped; the loop goes on with the next idol.
                if (m_IdolTalk[i].GetBestNewTalkEvent().GetNextChatId == 0
                    || m_IdolTalk[i].GetId == OfficialId)
                {
                    continue;
                }

                // A type 2 message needs a heart level of at least the table's minimum favour.
                // Below it this idol is skipped, and the idols after it are still handled.
                if (m_IdolTalk[i].GetBestNewTalkEvent().GetNextChatId != -1
                    && CommonData.Instance.talkDataTable.Get_Type(m_IdolTalk[i].GetBestNewTalkEvent().GetNextChatId) == 2   // 这条信息的类型是2
                    && m_IdolTalk[i].GetHeartLv < CommonData.Instance.talkDataTable.Get_MinFavor(m_IdolTalk[i].GetBestNewTalkEvent().GetNextChatId))   // ハートlvが下回れば
                {
                    continue;
                }

                //点击完毕，Idol开始伦家。(一定时间无反应后，Idol会发送伦家专用气泡)
                if (m_IdolTalk[i].GetDelayEnd < ServerTime.Now.DateTime && m_IdolTalk[i].GetBestNewTalkEvent().GetNextChatId != -1)
                {
                    // A reply is added only when the delay end is already past server time and the
                    // next chat id is not -1.
                    m_IdolTalk[i].ReadAllMsg();     // 每次idol发言时，所有聊天标记为已读

                    TalkEvent talkevent = new TalkEvent();
                    talkevent.GetChatId = m_IdolTalk[i].GetBestNewTalkEvent().GetNextChatId;

                    // The reply is stamped with the delay end rather than the current time, so a
                    // reply that fell due while the game was closed keeps the time it became due.
                    talkevent.GetCreatTime = m_IdolTalk[i].GetDelayEnd;
                    talkevent.GetEventType = CommonData.Instance.talkDataTable.Get_Type(talkevent.GetChatId);
                    m_IdolTalk[i].AddTalkEvent(talkevent);
                    // Each reply added is saved to the server at once, so one pass can send one
                    // save per idol that replied.
                    m_IdolTalk[i].SaveChatToServer(IdolTalkData.SaveType.Idol);
                }
                // This second voice check uses the reverse comparison of the first.
                if (m_IdolTalk[i].GetDelayEnd > m_IdolTalk[i].GetVoicePassTime)
                {
                    m_TalkEvenVoiceCheck.Check(m_IdolTalk[i]);
                }
            }
        }

        public void IdolDelayTimeEnd(int idolid)
        {
            // Single-idol form of the loop above. The id must be in the talk list, since the
            // result of SelectIdol is used without a null check. Unlike the loop, it does not mark
            // earlier messages read before adding the reply.
            TalkEvenVoiceCheck m_TalkEvenVoiceCheck = new TalkEvenVoiceCheck();
            IdolTalkData idolData = SelectIdol(idolid);
            if (idolData.GetVoicePassTime > idolData.GetDelayEnd)
            {
                m_TalkEvenVoiceCheck.Check(idolData);
            }

            if (idolData.GetBestNewTalkEvent() == null)
            {
                return;
            }

            if (idolData.GetBestNewTalkEvent().GetNextChatId == 0
                || idolData.GetId == OfficialId)
            {
                return;
            }

            if (idolData.GetBestNewTalkEvent().GetNextChatId != -1
                && CommonData.Instance.talkDataTable.Get_Type(idolData.GetBestNewTalkEvent().GetNextChatId) == 2   // 这条信息的类型是2
                && idolData.GetHeartLv < CommonData.Instance.talkDataTable.Get_MinFavor(idolData.GetBestNewTalkEvent().GetNextChatId))   // ハートlvが下回れば
            {
                return;
            }

            //点击完毕，Idol开始伦家。(一定时间无反应后，Idol会发送伦家专用气泡)
            if (idolData.GetDelayEnd < ServerTime.Now.DateTime && idolData.GetBestNewTalkEvent().GetNextChatId != -1)
            {
                // Builds the reply the same way as the loop: chat id from the latest event's next
                // id, time from the delay end, type from the talk table.
                TalkEvent talkevent = new TalkEvent();
                talkevent.GetChatId = idolData.GetBestNewTalkEvent().GetNextChatId;

                talkevent.GetCreatTime = idolData.GetDelayEnd;
                talkevent.GetEventType = CommonData.Instance.talkDataTable.Get_Type(talkevent.GetChatId);
                idolData.AddTalkEvent(talkevent);
                idolData.SaveChatToServer(IdolTalkData.SaveType.Idol);
            }
            if (idolData.GetDelayEnd > idolData.GetVoicePassTime)
            {
                m_TalkEvenVoiceCheck.Check(idolData);
            }
        }


        public void AddOfficialToIdolList()
        {
            // Outside Standalone mode, and only when the official data, its event list and a talk
            // entry with OfficialId all exist, sorts the official events by chat id in ascending
            // order.
            if (GameApp.Instance.Mode != "Standalone")
            {
                if (GameApp.Instance.SelfData.GetOfficial != null)
                {
                    if (GameApp.Instance.SelfData.GetOfficial.GetTalkEventList != null)
                    {
                        if (GameApp.Instance.SelfData.SelectIdol(GameApp.Instance.SelfData.OfficialId) != null)
                        {
                            //排序
                            GameApp.Instance.SelfData.GetOfficial.GetTalkEventList.Sort(
                                (TalkEvent x, TalkEvent y) =>
                                {
                                    return x.GetChatId.CompareTo(y.GetChatId);
                                }
                            );
                            // The talk entry is given the very same list object as m_Official, so
                            // later changes made through either one show in both.
                            GameApp.Instance.SelfData.SelectIdol(GameApp.Instance.SelfData.OfficialId).GetTalkEventList = GameApp.Instance.SelfData.GetOfficial.GetTalkEventList;
                        }
                    }
                }
            }
        }


        // 投放時間
        public long PromotionTime
        {
            get
            {
                return m_PromotionTime;
            }
            set
            {
                m_PromotionTime = value;
            }
        }
        // アクションID（ Account群 ） 
        public string AccountID
        {
            get
            {
                // Every PlayerPrefs key in this class starts with this string; with the default
                // account of 0 the keys all begin with "0", so data saved before Account is set
                // lands under that prefix.
                return m_Account.ToString();
            }
        }
        // オンラインギフトタイムスタンプ
        public long OnlineGiftTimeStamp
        {
            get
            {
                return m_OnlineGiftTimeStamp;
            }
            set
            {
                m_OnlineGiftTimeStamp = value;
            }
        }
        // オンラインギフトIndex
        public int OnlineGiftIndex
        {
            get
            {
                return m_OnlineGiftIndex;
            }
            set
            {
                m_OnlineGiftIndex = value;
            }
        }
        // オンラインギフトゲット可能
        public bool OnlineGiftNewGot
        {
            get
            {
                return m_OnlineGiftNewGot;
            }
            set
            {
                m_OnlineGiftNewGot = value;
            }
        }

        // レベル 
        public int Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        // ユーザー名 
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        // EXP 
        public int Exp
        {
            get
            {
                return m_Exp;
            }
            set
            {
                m_Exp = value;
            }
        }
        // stamina値
        public int Stamina
        {
            get
            {
                // A raw value above the cap is returned as it stands, clamped to 0 to 99, with no
                // hourly recovery added; with a cap of 3, a raw 120 reads as 99.
                if (m_Stamina > MaxStamina)
                {
                    int enableStamina = m_Stamina;

                    int newStamina = (int)Mathf.Clamp(enableStamina, 0, 99);
                    return newStamina;
                }
                else
                {
                    // Stamina = 現在なランク（StaminaRecovered） + 本当サーバかもらうスタミナ値　全ランクの最大値　をかぶる　
                    int Stamina = StaminaRecovered + m_Stamina;                      
                    // Below the cap, recovered hours are added and the sum is clamped to the cap:
                    // with a cap of 3, raw 1 and 2 recovered hours, this returns 3; raw 1 and 0
                    // hours returns 1.
                    int MyStamina = (int)Mathf.Clamp(Stamina, 0, MaxStamina);
                    return MyStamina;
                }
            }
        }
        public int RawStamina
        {
            get
            {
                return m_Stamina;
            }
        }
        //体力设置
        public void SetStamina(int stamina, long time)
        {
            // Sets raw stamina and the recovery timestamp together; the server's stamina reply
            // comes in through this overload.
            m_Stamina = stamina;
            m_StaminaUpdateTime = time;            
        }
        //体力设置
        public void SetStamina(int stamina)
        {
            // When the old raw value was already at or above the cap, the recovery clock restarts
            // at the current server time, so time spent full does not count toward recovery later;
            // below the cap the old timestamp is kept.
            if (m_Stamina >= MaxStamina)
            {
                
                m_Stamina = stamina;
                m_StaminaUpdateTime = GLib.GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime);
            }
            else
            {
                m_Stamina = stamina;
            }
            
        }

        // 最大stamina 
        public int MaxStamina
        {
            get
            {
                return m_MaxStamina;
            }
            set
            {
                m_MaxStamina = value;
            }
        }

        // 体力の更新時間
        public long StaminaUpdateTime
        {
            get
            {
                return m_StaminaUpdateTime;
            }
            set
            {
                m_StaminaUpdateTime = value;
            }
        }

        // 追加満員友達の数
        public int FriendNumExtension
        {
            get
            {
                return m_FriendNumExtension;
            }
            set
            {
                m_FriendNumExtension = value;
            }
        }

        // Silver Coin 
        public int SilverCoin
        {
            get
            {
                return m_SilverCoin;
            }
            set
            {
                m_SilverCoin = value;
            }
        }

        // 速度下一レベルのEXP
        public int NextLvExp
        {
            get
            {
                return m_NextLvExp;
            }
            set
            {
                m_NextLvExp = value;
            }
        }

        // 追加満員カード数
        public int CardCapacityExtension
        {
            get
            {
                return m_CardCapacityExtension;
            }
            set
            {
                m_CardCapacityExtension = value;
            }
        }

        // Gold Coin
        public int GoldCoin
        {
            get
            {
                return m_GoldCoin;
            }
            set
            {
                m_GoldCoin = value;
            }
        }
        // 好感度
        public int FriendshipValue
        {
            get
            {
                return m_FriendshipValue;
            }
            set
            {
                m_FriendshipValue = value;
            }
        }
        // キャラクターID
        public string CharacterID
        {
            get
            {
                return m_CharacterID;
            }
            set
            {
                m_CharacterID = value;
            }
        }
        // キャラクター属性(0光  1闇)
        public int BornType
        {
            get
            {
                return m_BornType;
            }
            set
            {
                m_BornType = value;
            }
        }
        // GMレベル
        public int GMLevel
        {
            get
            {
                return m_GMLevel;
            }
            set
            {
                m_GMLevel = value;
            }
        }

        public bool IsSelf
        {
            get
            {
                return m_IsSelf;
            }
            set
            {
                m_IsSelf = value;
            }
        }

        /// <summary>
        /// Careアイテム
        /// </summary>
        public int CareProduct
        {
            get
            {
                return m_CareProduct;
            }
            set
            {
                m_CareProduct = value;
            }
        }
        /// <summary>
        /// Brandアイテム
        /// </summary>
        public int BrandProduct
        {
            get
            {
                return m_BrandProduct;
            }
            set
            {
                m_BrandProduct = value;
            }
        }
        /// <summary>
        /// Dringアイテム
        /// </summary>
        public int DrinkProduct
        {
            get
            {
                return m_DrinkProduct;
            }
            set
            {
                m_DrinkProduct = value;
            }
        }
        /// <summary>
        /// Carアイテム
        /// </summary>
        public int CarProduct
        {
            get
            {
                return m_CarProduct;
            }
            set
            {
                m_CarProduct = value;
            }
        }
        /// <summary>
        /// Activity券
        /// </summary>
        public int ActivityTicket
        {
            get
            {
                return m_ActivityTicket;
            }
            set
            {
                m_ActivityTicket = value;
            }
        }
        /// <summary>
        /// ぬいぐるみ
        /// </summary>
        public int IdolFragments
        {
            get
            {
                return m_IdolFragments;
            }
            set
            {
                m_IdolFragments = value;
            }
        }
        public int Gift0
        {
            get
            {
                return m_Gift0;
            }
            set
            {
                m_Gift0 = value;
            }
        }
        public int Gift1
        {
            get
            {
                return m_Gift1;
            }
            set
            {
                m_Gift1 = value;
            }
        }
        public int Gift2
        {
            get
            {
                return m_Gift2;
            }
            set
            {
                m_Gift2 = value;
            }
        }
        public int Gift3
        {
            get
            {
                return m_Gift3;
            }
            set
            {
                m_Gift3 = value;
            }
        }
        public int Gift4
        {
            get
            {
                return m_Gift4;
            }
            set
            {
                m_Gift4 = value;
            }
        }
        public int Gift5
        {
            get
            {
                return m_Gift5;
            }
            set
            {
                m_Gift5 = value;
            }
        }
        public int Gift6
        {
            get
            {
                return m_Gift6;
            }
            set
            {
                m_Gift6 = value;
            }
        }
        public int Gift7
        {
            get
            {
                return m_Gift7;
            }
            set
            {
                m_Gift7 = value;
            }
        }
        /// <summary>
        /// 贝壳抽卡的计数开始事件
        /// </summary>
        public DateTime GiftCountDownStartTime
        {
            get
            {
                return m_GiftCountDownStartTime;
            }
            set
            {
                m_GiftCountDownStartTime = value;
            }
        }
        /// <summary>
        /// 贝壳抽卡的计数结束时间
        /// </summary>
        public DateTime GiftCountDownEndTime
        {
            get
            {
                return m_GiftCountDownEndTime;
            }
            set
            {
                m_GiftCountDownEndTime = value;
            }
        }

        /// <summary>
        /// 贝壳总购买数
        /// </summary>
        public int BuyStoneTotalAmount
        {
            get
            {
                return m_BuyStoneTotalAmount;
            }
            set
            {
                m_BuyStoneTotalAmount = value;
            }
        }

        /// <summary>
        /// 本日让你哈收集的次数(从服务区得到的信息)
        /// </summary>
        public int GatherCount
        {
            get
            {
                return m_GatherCount;
            }
            set
            {
                m_GatherCount = value;
            }
        }
        public int GachaTicket { set; get; }            // ガチャチケット
        public int GoldenGachaTicket { get; set; }      // ゴールデンガチャチケット
        public int GachaGift { get; set; }              // ガチャギフト　shell

        // --------------------------------
        public int DailyShareCount { get; set; }
        public int DailyIdolCallCount { get; set; }        // 购买通话次数
        // --------------------------------------------

        public int NewbieTutorialStep { get; set; }       // 新手教程进度
        public int NewbieTutorialIdol { get; set; }       // 新手教程idol
        public string Birthday { get; set; }            // 生日
        public string BloodType { get; set; }           // 血型

        /// <summary>
        /// 卡片一览
        /// </summary>
        public Dictionary<string, Card> CardAlbum
        {
            get
            {
                return m_CardAlbum;
            }
            set
            {
                m_CardAlbum = value;
            }
        }
        /// <summary>
        /// メールINBOX	
        /// </summary>
        public Dictionary<int, Mail> Inbox
        {
            get
            {
                return m_MailInbox;
            }
            set
            {
                m_MailInbox = value;
            }
        }
        public int SimulationMailCount
        {
            get
            {
                return m_SimulationMailCount;
            }
        }
        public void ResetMailGotTime(int simulationCount = 0)
        {
            // Puts the last-got time back to its starting value and adds simulationCount to the
            // simulation mail counter; with the default of 0 only the time is reset.
            m_MailLastGotTime = -30f;
            m_SimulationMailCount += simulationCount;
        }
        public void ResetSimulationMailCount()
        {
            m_SimulationMailCount = 0;
        }
        public bool NewbieGachaRecord
        {
            get
            {
                return m_NewbieGachaRecord;
            }
            set
            {
                m_NewbieGachaRecord = value;
            }
        }

        //==================================
        /// <summary>
        /// 背包中增加卡牌
        /// </summary>
        /// <param name="cards"></param>
        public void AddCards(List<Card> cards)
        {
            // Sorts each card by kind: items go into the album, voice and audio cards add unlocked
            // entries to the idol call list, and pictures go to the bought-photo list. Null cards
            // are skipped. The call counters are then reloaded, recomputed and merged with the
            // local call cache.
            foreach (Card cardInfo in cards)
            {
                if (cardInfo == null)
                {
                    continue;
                }

                if (cardInfo.IsItem())
                {
                    // Items replace any album entry with the same ID instead of adding to its
                    // Amount, unlike AddCard.
                    m_CardAlbum[cardInfo.ID] = cardInfo;
                }
                else if (cardInfo.IsIdolVoice())
                {
                    // Voice and audio card IDs are turned into numbers with Convert.ToInt32, so
                    // they must be numeric strings, and the gift table maps each one to an item
                    // name and an idol id.
                    string Name = CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID));
                    int IdolID = CommonData.Instance.GiftListTable.Get_IdolItem(Convert.ToInt32(cardInfo.ID));

                    if (GetIdolCallDataByID(IdolID) == null)
                    {
                        IdolCallData newIdolCalldata = new IdolCallData();
                        newIdolCalldata.IdolID = IdolID;
                        newIdolCalldata.CanCatchCall = true;
                        newIdolCalldata.InitialAddUnLockVoice(CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID)));

                        // A new call entry is added with InitialAddIdolCallData, which skips the
                        // call-limit recompute; that recompute happens once after the loop.
                        InitialAddIdolCallData(newIdolCalldata);
                    }
                    else
                    {
                        IdolCallData newIdolCalldata = GetIdolCallDataByID(IdolID);
                        newIdolCalldata.InitialAddUnLockVoice(CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID)));

                    }
                }
                else if (cardInfo.IsIdolAudio())
                {
                    string Name = CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID));
                    int IdolID = CommonData.Instance.GiftListTable.Get_IdolItem(Convert.ToInt32(cardInfo.ID));

                    if (GetIdolCallDataByID(IdolID) == null)
                    {
                        IdolCallData newIdolCalldata = new IdolCallData();
                        newIdolCalldata.IdolID = IdolID;
                        newIdolCalldata.CanCatchCall = true;
                        newIdolCalldata.InitialAddUnLockAudio(CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID)));

                        InitialAddIdolCallData(newIdolCalldata);
                    }
                    else
                    {
                        IdolCallData newIdolCalldata = GetIdolCallDataByID(IdolID);
                        newIdolCalldata.InitialAddUnLockAudio(CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID)));

                    }
                }
                else if (cardInfo.IsIdolPicture())
                {
                    // When BuyedPhotoIDList is set, photoList is that same list, so photoList.Add
                    // already stores the id and AddBuyedPhotoIDList then finds it and adds nothing
                    // more.
                    List<string> photoList = BuyedPhotoIDList;

                    if (photoList == null)
                    {
                        photoList = new List<string>();
                    }
                    string photoID = CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID));

                    bool isNew = true;
                    foreach (object photoIDInList in photoList)
                    {
                        if (photoIDInList.ToString() == photoID)
                        {
                            isNew = false;
                            break;
                        }
                    }

                    if (isNew)
                    {
                        photoList.Add(CommonData.Instance.GiftListTable.Get_ItemName(Convert.ToInt32(cardInfo.ID)));
                        AddBuyedPhotoIDList(photoID);
                    }
                }
            }

            // The order matters: reading the counters first keeps today's call counts,
            // SetIdolCallTimes then recomputes the limit from the new list size and writes all
            // three back, and only then is the cached CanCatchCall and new voice and audio state
            // applied.
            GetIdolCallTimes();
            SetIdolCallTimes();
            GetLocalIdolCallInfo();
        }

        /// <summary>
        /// 将卡牌加入到玩家持有的所有卡片列表中
        /// </summary>
        /// <param name="card">要加入列表的卡片信息</param>
        public void AddCard(Card card)
        {
            // Null is ignored. A card whose ID is already in the album adds its Amount to the
            // stored card; otherwise this card object itself is stored.
            if (card != null)
            {
                if (FindCard(card.ID) != null)
                {
                    m_CardAlbum[card.ID].Amount += card.Amount;
                }
                else
                {
                    m_CardAlbum[card.ID] = card;
                }
            }
        }

        public void AddCard(string id, int amount)
        {
            // Builds the card through the gift table from id and amount, then merges it the same
            // way as the other overload: Amount is added to an existing card, or the new card is
            // stored.
            Game.CreateCardInfo cardInfo = new CreateCardInfo(id, amount);
            Game.Card card = CommonData.Instance.GiftListTable.CreateCard(cardInfo);
            if (FindCard(card.ID) != null)
            {
                m_CardAlbum[card.ID].Amount += card.Amount;
            }
            else
            {
                m_CardAlbum[card.ID] = card;
            }
        }


        /// <summary>
        /// 查找玩家拥有的卡片信息
        /// </summary>
        /// <param name="id">卡的ID</param>
        /// <returns>对应id的卡片信息</returns>
        public Card FindCard(string id)
        {
            Card ret;
            // Returns null for an unknown id rather than throwing.
            return m_CardAlbum.TryGetValue(id, out ret) ? ret : null;
        }

        public int GetCardAmount(int id)
        {
            Card ret;
            // Turns the number into the album's string key; an id not in the album counts as 0.
            return m_CardAlbum.TryGetValue(id.ToString(), out ret) ? ret.Amount : 0;
        }
        public int GetCardAmount(string id)
        {
            Card ret;
            return m_CardAlbum.TryGetValue(id, out ret) ? ret.Amount : 0;
        }

        // 玩家信息初始化
        public void SerializeFromJson(JSONObject jso, int detail)
        {
            // A detail value of 1 refreshes only level, stamina, exp, stamina time, both coins and
            // friendship value; any other value reads the full profile, saves the tutorial step
            // locally and reports the player to analytics.
            GUtJsSerializeRead read = new GUtJsSerializeRead(jso);
            if (detail == 1)
            {
                // Missing fields fall back to the defaults given here, so a missing level reads as
                // 1 and a missing stamina as 1.
                m_Level = read.ReadInteger("level", 1);
                m_Stamina = read.ReadInteger("stamina", 1);
                m_Exp = read.ReadInteger("exp", 0);
                m_StaminaUpdateTime = read.ReadLong("staminaLastUpdateTime", 0);
                m_SilverCoin = read.ReadInteger("silverCoin", 0);
                m_GoldCoin = read.ReadInteger("goldCoin", 0);
                m_FriendshipValue = read.ReadInteger("friendshipValue", 0);
            }
            else
            {
                m_Level = read.ReadInteger("level", 1);
                // Account is set only in the full read, and every PlayerPrefs key used later
                // depends on it.
                m_Account = read.ReadInteger("account", 0);

                string hexStr = string.Empty;
                hexStr = read.ReadString("name", string.Empty);
                // The name arrives as hex-encoded UTF-8 text and is decoded here.
                m_Name = GUtJsSerializeRead.HexUTF8Decode(hexStr, false);


                m_Stamina = read.ReadInteger("stamina", 1);
                m_Exp = read.ReadInteger("exp", 0);
                m_StaminaUpdateTime = read.ReadLong("staminaLastUpdateTime", 0);
                m_FriendNumExtension = read.ReadInteger("maxFriend", 10);
                m_SilverCoin = read.ReadInteger("silverCoin", 9999999);
                m_CardCapacityExtension = read.ReadInteger("maxCard", 10);
                m_GoldCoin = read.ReadInteger("goldCoin", 0);
                m_FriendshipValue = read.ReadInteger("friendshipValue", 0);
                m_BornType = read.ReadInteger("elementType", 0);
                m_PromotionTime = read.ReadLong("promotionTime", 0);
                m_CurrentGroupID = read.ReadInteger("cardGroupID", 0);
                m_OnlineGiftTimeStamp = read.ReadLong("onlineGiftReceiveTime", 0);
                m_OnlineGiftIndex = read.ReadInteger("onlineGiftStep", 0);
                m_GatherCount = read.ReadInteger("realGachaCount", 0);

                DailyShareCount = read.ReadInteger("dailyShareCount", 0);
                DailyIdolCallCount = read.ReadInteger("dailyIdolCallCount", 0);

                NewbieTutorialStep = read.ReadInteger("newbieTutorialStep", 0);
                NewbieTutorialIdol = read.ReadInteger("newbieTutorialIdol", 0);
                Birthday = read.ReadString("birthday", "19900101");
                BloodType = read.ReadString("bloodType", "A");

                // The tutorial step is copied into the PlayerPrefs key that _getTalkList reads to
                // decide whether to load idol talk data.
                PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, NewbieTutorialStep);

                //玩家年龄
                int age = _CalculateAge();

                #region Analytics
                // Sends the account id of GameApp.Instance.SelfData, an unknown gender, the age
                // just computed and the channel name to the analytics SetUserInfo call.
                UMGameAnalyticsFunction.SetUserInfo(GameApp.Instance.SelfData.AccountID, UMGameAnalyticsFunction.Gender.Unknown, age,
                    CDaemon<UnityMediator>.Instance.ChannelName);
                #endregion
            }
        }


        /// <summary>
        /// 计算玩家年龄
        /// </summary>
        int _CalculateAge()
        {
            // Birthday is read as a yyyymmdd number and divided by 10000 to get the year, so
            // "19900101" gives 1990 and the age is the current year minus 1990; month and day are
            // ignored, and a non-numeric Birthday makes int.Parse throw.
            int nBirthday = int.Parse(Birthday);
            int nBirthYear = nBirthday / 10000;

            return DateTime.Now.Year - nBirthYear;
        }


        /// <summary>
        /// 根据IdolCall列表确定最大CallingTime
        /// </summary>
        public void SetIdolCallTimes()
        {
            // Maps the number of call entries to a daily call limit: 1 or 2 entries give 1, 3 or 4
            // give 2, 5 or 6 give 3, 7 or 8 give 4, and 9 or more give 5. With no entries the
            // limit keeps its previous value.
            if (m_IdolCall.Count >= 1 && m_IdolCall.Count <= 2)
            {
                m_MaxCallingTimes = 1;
            }
            else if (m_IdolCall.Count >= 3 && m_IdolCall.Count <= 4)
            {
                m_MaxCallingTimes = 2;
            }
            else if (m_IdolCall.Count >= 5 && m_IdolCall.Count <= 6)
            {
                m_MaxCallingTimes = 3;
            }
            else if (m_IdolCall.Count >= 7 && m_IdolCall.Count <= 8)
            {
                m_MaxCallingTimes = 4;
            }
            else if (m_IdolCall.Count >= 9)
            {
                m_MaxCallingTimes = 5;
            }
            // Writes the limit and both of today's counters under account-prefixed keys;
            // GetIdolCallTimes and SetDefaultCallData read these keys.
            PlayerPrefs.SetInt(AccountID + "MaxCallingTimes", m_MaxCallingTimes);
            PlayerPrefs.SetInt(AccountID + "TodayCalledTimes", m_TodayCalledTimes);
            PlayerPrefs.SetInt(AccountID + "TodayCalledTimesByDiamond", m_TodayCalledTimesByDiamond); // PlayerPrefs最初化
        }

        public void GetIdolCallTimes()
        {
            // Reads back the three counters written by SetIdolCallTimes, using 0 for any key not
            // yet saved.
            m_MaxCallingTimes = PlayerPrefs.GetInt(AccountID + "MaxCallingTimes", 0);
            m_TodayCalledTimes = PlayerPrefs.GetInt(AccountID + "TodayCalledTimes", 0);
            m_TodayCalledTimesByDiamond = PlayerPrefs.GetInt(AccountID + "TodayCalledTimesByDiamond", 0);
        }

        /// <summary>
        /// 从Local中读取IdolCall信息
        /// </summary>
        public void GetLocalIdolCallInfo()
        {
            // Applies the cached call data under AccountID + "IdolCall" to call entries that
            // already exist; cached idols with no entry are skipped, and an empty or missing cache
            // does nothing.
            string LocalCache = PlayerPrefs.GetString(AccountID + "IdolCall", string.Empty);

            if (LocalCache != string.Empty)
            {
                JSONObject jsonRoot = new JSONObject(LocalCache);

                foreach (JSONObject idol in jsonRoot.list)
                {
                    GUtJsSerializeRead read = new GUtJsSerializeRead(idol);

                    int idolID = read.ReadInteger("ID", 0);
                    if (GetIdolCallDataByID(idolID) != null)
                    {
                        // A missing CanCatchCall field defaults to 1, so the idol can take calls.
                        GetIdolCallDataByID(idolID).CanCatchCall = Convert.ToBoolean(read.ReadInteger("CanCatchCall", 1));
                    }

                    //初始化新获得的voice数组
                    JSONObject jsonVoice = idol.GetField("NewVoiceList");
                    if (jsonVoice != null)
                    {
                        for (int i = 0; i < jsonVoice.list.Count; i++)
                        {
                            GUtJsSerializeRead readVoice = new GUtJsSerializeRead(jsonVoice[i]);
                            // Each array element is parsed back from its JSON text to a plain
                            // string before being added to the idol's new-voice list.
                            string str = Json.Deserialize(readVoice.JasonData.ToString()).ToString();
                            if (GetIdolCallDataByID(idolID) != null)
                            {
                                GetIdolCallDataByID(idolID).AddNewVoice(str);

                            }
                        }
                    }

                    JSONObject jsonAudio = idol.GetField("NewAudioList");
                    if (jsonAudio != null)
                    {
                        for (int i = 0; i < jsonAudio.list.Count; i++)
                        {
                            GUtJsSerializeRead readCV = new GUtJsSerializeRead(jsonAudio[i]);
                            string str = Json.Deserialize(readCV.JasonData.ToString()).ToString();
                            if(GetIdolCallDataByID(idolID) != null)
                            {
                                GetIdolCallDataByID(idolID).AddNewAudio(str);

                            }
                        }
                    }
                }
            }

        }
        public void _setIdolCallData()
        {
            // Writes the whole call list as one JSON array under AccountID + "IdolCall": the idol
            // ID, CanCatchCall as 1 or 0, and the unlocked and new voice and audio name lists.
            // GetLocalIdolCallInfo and _getIdolCallData read this same layout.
            JSONObject root = new JSONObject(JSONObject.Type.ARRAY);

            for (int i = 0; i < m_IdolCall.Count; i++)
            {
                JSONObject jtransfer = new JSONObject();
                jtransfer.AddField("ID", m_IdolCall[i].IdolID);
                jtransfer.AddField("CanCatchCall", m_IdolCall[i].CanCatchCall ? 1 : 0);

                JSONObject arrayVoice = new JSONObject(JSONObject.Type.ARRAY);
                foreach (string voice in m_IdolCall[i].UnLockVoiceList)
                {
                    arrayVoice.AddField(voice);
                }
                jtransfer.AddField("UnLockVoiceList", arrayVoice);

                JSONObject newVoice = new JSONObject(JSONObject.Type.ARRAY);
                foreach (string voice in m_IdolCall[i].NewVoiceList)
                {
                    newVoice.AddField(voice);
                }
                jtransfer.AddField("NewVoiceList", newVoice);

                JSONObject arrayCV = new JSONObject(JSONObject.Type.ARRAY);
                foreach (string CV in m_IdolCall[i].UnLockAudioList)
                {
                    arrayCV.AddField(CV);
                }
                jtransfer.AddField("UnLockAudioList", arrayCV);

                JSONObject newCV = new JSONObject(JSONObject.Type.ARRAY);
                foreach (string CV in m_IdolCall[i].NewAudioList)
                {
                    newCV.AddField(CV);
                }
                jtransfer.AddField("NewAudioList", newCV);
                root.Add(jtransfer);
            }

            PlayerPrefs.SetString(AccountID + "IdolCall", root.ToString());

        }
        public void _getIdolCallData()
        {
            // Reloads the counters, then uses the call cache in one of two ways chosen by whether
            // GameApp.Instance.SelfData already has call entries, and finally recomputes and saves
            // the limit.
            GetIdolCallTimes();
            string _data = PlayerPrefs.GetString(AccountID + "IdolCall", string.Empty);

            // With entries already present, only the new voice and audio names are merged in;
            // unlocked lists and CanCatchCall from the cache are not applied in this branch.
            if (_data != string.Empty && GameApp.Instance.SelfData.IdolCallDataList.Count != 0)
            {
                //加载新获得的信息
                JSONObject jsonRoot = new JSONObject(_data);
                foreach (JSONObject idol in jsonRoot.list)
                {
                    GUtJsSerializeRead read = new GUtJsSerializeRead(idol);

                    int idolID = read.ReadInteger("ID", 0);

                    JSONObject jsonVoice = idol.GetField("NewVoiceList");
                    if (jsonVoice != null)
                    {
                        for (int i = 0; i < jsonVoice.list.Count; i++)
                        {

                            GUtJsSerializeRead readVoice = new GUtJsSerializeRead(jsonVoice[i]);
                            string str = Json.Deserialize(readVoice.JasonData.ToString()).ToString();
                            if (GetIdolCallDataByID(idolID) != null)
                            {
                                GetIdolCallDataByID(idolID).AddNewVoice(str);

                            }
                        }
                    }

                    JSONObject jsonAudio = idol.GetField("NewAudioList");
                    if (jsonAudio != null)
                    {
                        for (int i = 0; i < jsonAudio.list.Count; i++)
                        {
                            GUtJsSerializeRead readCV = new GUtJsSerializeRead(jsonAudio[i]);
                            string str = Json.Deserialize(readCV.JasonData.ToString()).ToString();
                            if (GetIdolCallDataByID(idolID) != null)
                            {
                                GetIdolCallDataByID(idolID).AddNewAudio(str);

                            }
                        }
                    }
                }

            }

            // With no entries, the list is rebuilt from the cache with all four name lists. This
            // test runs after the merge branch, which adds no entries, so at most one of the two
            // branches runs.
            if (_data != string.Empty && GameApp.Instance.SelfData.IdolCallDataList.Count == 0)
            {
                //重新建立新的idol list 和整个信息
                JSONObject jsonRoot = new JSONObject(_data);
                foreach (JSONObject idol in jsonRoot.list)
                {
                    GUtJsSerializeRead read = new GUtJsSerializeRead(idol);
                    IdolCallData data = new IdolCallData();
                    data.IdolID = read.ReadInteger("ID", 0);
                    data.CanCatchCall = Convert.ToBoolean(read.ReadInteger("CanCatchCall", 1));

                    JSONObject jsonVoice = idol.GetField("UnLockVoiceList");
                    if (jsonVoice != null)
                    {
                        for (int i = 0; i < jsonVoice.list.Count; i++)
                        {
                            GUtJsSerializeRead readVoice = new GUtJsSerializeRead(jsonVoice[i]);
                            string voice = Json.Deserialize(readVoice.JasonData.ToString()).ToString();
                            data.UnLockVoiceList.Add(voice);
                        }
                    }


                    JSONObject jsonNewVoice = idol.GetField("NewVoiceList");
                    if (jsonNewVoice != null)
                    {
                        for (int i = 0; i < jsonNewVoice.list.Count; i++)
                        {
                            GUtJsSerializeRead readVoice = new GUtJsSerializeRead(jsonNewVoice[i]);
                            string voice = Json.Deserialize(readVoice.JasonData.ToString()).ToString();
                            data.NewVoiceList.Add(voice);
                        }
                    }

                    JSONObject jsonCV = idol.GetField("UnLockAudioList");
                    if (jsonCV != null)
                    {
                        for (int i = 0; i < jsonCV.list.Count; i++)
                        {
                            GUtJsSerializeRead readCV = new GUtJsSerializeRead(jsonCV[i]);
                            string CV = Json.Deserialize(readCV.JasonData.ToString()).ToString();
                            data.UnLockAudioList.Add(CV);
                        }
                    }

                    JSONObject jsonNewCV = idol.GetField("NewAudioList");
                    if (jsonNewCV != null)
                    {
                        for (int i = 0; i < jsonNewCV.list.Count; i++)
                        {
                            GUtJsSerializeRead readCV = new GUtJsSerializeRead(jsonNewCV[i]);
                            string CV = Json.Deserialize(readCV.JasonData.ToString()).ToString();
                            data.NewAudioList.Add(CV);
                        }
                    }

                    m_IdolCall.Add(data);
                }
            }
            // Runs even when the cache is empty, so the three counter keys are always written
            // back.
            SetIdolCallTimes();

        }

        public void CheckUnlockVoiceList()
        {
            // Reads the per-idol talk cache under AccountID + "IdolTalk" and gives every idol
            // whose highest heart level so far is 2 or more a call entry if it has none yet, then
            // saves the whole call list.
            string LocalCache = PlayerPrefs.GetString(AccountID + "IdolTalk", string.Empty);
            if (LocalCache != string.Empty)
            {
                JSONObject jsonRoot = new JSONObject(LocalCache);

                foreach (JSONObject idol in jsonRoot.list)
                {
                    GUtJsSerializeRead read = new GUtJsSerializeRead(idol);
                    // A missing HeartMaxLvInHistory counts as 1, which does not reach the
                    // threshold of 2.
                    if (read.ReadInteger("HeartMaxLvInHistory", 1) >= 2)
                    {
                        bool isFind = false;
                        for (int i = 0; i < m_IdolCall.Count; i++)
                        {
                            if (m_IdolCall[i].IdolID == read.ReadInteger("Id", 0))
                            {
                                isFind = true;
                            }
                        }
                        if (!isFind)
                        {
                            IdolCallData idolcall = new IdolCallData();
                            idolcall.IdolID = read.ReadInteger("Id", 0);
                            idolcall.CanCatchCall = true;
                            // The first unlocked voice is named from the idol id with "-1" added,
                            // so idol 5 starts with "5-1".
                            idolcall.AddUnLockVoice(idolcall.IdolID + "-1");
                            AddIdolCallData(idolcall);
                            SetIdolCallTimes();

                        }
                    }
                }
                // The call list is saved whenever the talk cache exists, even when no entry was
                // added.
                _setIdolCallData();
            }
        }

        /// <summary>
        /// 给最开始的用户提供默认的Voice方式
        /// </summary>
        public void SetDefaultCallData()
        {
            // Runs only while the saved call limit is 0, which is true before any limit has been
            // saved; after idol 3 is added the limit becomes 1, so later calls do nothing.
            if (PlayerPrefs.GetInt(AccountID + "MaxCallingTimes", 0) == 0)
            {
                IdolCallData idolcall = new IdolCallData();
                idolcall.IdolID = 3;
                idolcall.CanCatchCall = true;
                idolcall.AddUnLockVoice(idolcall.IdolID + "-1");
                AddIdolCallData(idolcall);
                SetIdolCallTimes();
                _setIdolCallData();

            }
        }


        public void _setTalkList()
        {
            GUtTimer ss = new GUtTimer();
            // Resets IdolTalk to an empty JSON array, then saves each idol's profile, talk events
            // and gifts under their own account-prefixed PlayerPrefs keys.
            IdolTalk = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < m_IdolTalk.Count; i++)
            {
                JSONObject jtransfer = new JSONObject();

                _setIdolData(m_IdolTalk[i].GetId);
                for (int j = 0; j < m_IdolTalk[i].GetTalkEventList.Count; j++)
                {
                    _setIdolTalkListData(m_IdolTalk[i].GetId);
                }

                _setIdolTalkGiftData(m_IdolTalk[i].GetId);
            }
        }
        public void _getTalkList()
        {
            if (m_unlockIdolList != null)
            {
                // Talk data is loaded only once the tutorial step saved by SerializeFromJson
                // reaches 18 or more; a missing key reads as 0.
                if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey) >= 18)
                {
                    GUtTimer ss = new GUtTimer();
                    for (int i = 0; i < UnlockIdolList.Count; i++)
                    {
                        IdolTalkData data = _getIdolData(UnlockIdolList[i]);
                        // Each idol is added to GameApp.Instance.SelfData's talk list before its
                        // events and gifts are loaded, because those loaders find it through
                        // SelectIdol on this object's list.
                        GameApp.Instance.SelfData.GetIdolTalk.Add(data);


                        if (data.GetDelayEnd > ServerTime.Now.DateTime && data.GetOnQuick == true)
                        {
                            // A delay still in the future on an idol marked OnQuick is cleared to
                            // DateTime.MinValue, so the next delay check treats that reply as due
                            // at once.
                            data.GetDelayEnd = DateTime.MinValue;
                        }

                        _getIdolTalkListData(data.GetId);
                        _getIdolTalkGiftData(data.GetId);
                    }
                    Main.AddNewIdol = false;
                    // After every idol is loaded, pending replies are processed and idols with a
                    // high enough heart level get call entries.
                    IdolDelayTimeEnd();

                    CheckUnlockVoiceList();
                }

            }

        }

        public string GetCheckChatData()
        {
            // When CheckChat is on, returns a JSON object that maps each unlocked idol id to its
            // latest chat id, such as {"5":{"chatid":12}}; otherwise returns an empty string.
            if (GameApp.Instance.SelfData.CheckChat)
            {
                Dictionary<string, Dictionary<string, object>> ListIdolChatData = new Dictionary<string, Dictionary<string, object>>();
                for (int i = 0; i < GameApp.Instance.SelfData.GetIdolTalk.Count; i++)
                {
                    Dictionary<string, object> ListChatData = new Dictionary<string, object>();
                    ListChatData.Add("chatid", (int)GameApp.Instance.SelfData.GetIdolTalk[i].GetBestNewTalkEvent().GetChatId);
                    // The i-th talk entry is keyed by the i-th unlock id, so both lists must be in
                    // the same order, as _getTalkList builds them. The ids must also be distinct,
                    // because Dictionary.Add throws on a repeated key.
                    ListIdolChatData.Add(UnlockIdolList[i].ToString(), ListChatData);
                }

                string js = Json.Serialize(ListIdolChatData);
                return js;
            }
            return string.Empty;

        }
        public void LoadChatData(WebMsg msg)
        {
            LoadChat LC = (LoadChat)msg;

        }

        public void _setIdolData(int idolID)
        {

            GUtTimer ss = new GUtTimer();
            // Saves one idol's heart values, hex-encoded name, icon, delay and voice times,
            // OnQuick flag and talk voice list under AccountID + "IdolData" + id; the idol must be
            // in the talk list.
            IdolTalkData data = SelectIdol(idolID);
            JSONObject jtransfer = new JSONObject(JSONObject.Type.ARRAY);

            jtransfer.AddField("Id", data.GetId);

            jtransfer.AddField("Heart", data.GetHeart);
            jtransfer.AddField("HeartLv", data.GetHeartLv);
            jtransfer.AddField("HeartMaxLvInHistory", data.GetHeartMaxLvInHistory);

            jtransfer.AddField("Name", GUtJsSerializeRead.UTF8HexEncode(data.GetName));
            jtransfer.AddField("Icon", data.GetIcon);
            // Dates and the flag are stored with ToString and read back with DateTime.Parse and
            // Convert.ToBoolean, so loading expects the same culture format that was used to save.
            jtransfer.AddField("DelayEnd", data.GetDelayEnd.ToString());
            jtransfer.AddField("OnQuick", data.GetOnQuick.ToString());
            jtransfer.AddField("VoicePassTime", data.GetVoicePassTime.ToString());

            string a = Json.Serialize(data.GetTalkVoiceList);

            jtransfer.AddField("TalkVoice", new JSONObject(a));

            PlayerPrefs.SetString(AccountID + "IdolData" + idolID.ToString(), jtransfer.ToString());

        }
        public IdolTalkData _getIdolData(int idolID)
        {
            GUtTimer ss = new GUtTimer();
            // Rebuilds an idol's talk profile from the key written by _setIdolData; the talk voice
            // list is filled only when the stored value parses as a list.
            string _data = PlayerPrefs.GetString(AccountID + "IdolData" + idolID.ToString(), string.Empty);
            if (_data != string.Empty)
            {
                IdolTalkData returnData = new IdolTalkData();
                JSONObject jsonRoot = new JSONObject(_data);
                GUtJsSerializeRead read = new GUtJsSerializeRead(jsonRoot);

                returnData.GetId = read.ReadInteger("Id", 0);
                returnData.GetHeart = read.ReadInteger("Heart", 0);
                returnData.GetHeartLv = read.ReadInteger("HeartLv", 0);
                returnData.GetHeartMaxLvInHistory = read.ReadInteger("HeartMaxLvInHistory", 0);
                returnData.GetName = GUtJsSerializeRead.HexUTF8Decode(read.ReadString("Name", string.Empty), false);

                returnData.GetIcon = read.ReadString("Icon", string.Empty);

                returnData.GetDelayEnd = DateTime.Parse(read.ReadString("DelayEnd", DateTime.MinValue.ToString()));
                returnData.GetVoicePassTime = DateTime.Parse(read.ReadString("VoicePassTime", DateTime.MinValue.ToString()));

                returnData.GetOnQuick = Convert.ToBoolean(read.ReadString("OnQuick", string.Empty));

                JSONObject j = jsonRoot.GetField("TalkVoice");

                List<object> a = Json.Deserialize(j.ToString()) as List<object>;

                if (a != null)
                {
                    for (int i = 0; i < a.Count; i++)
                    {
                        returnData.GetTalkVoiceList.Add((string)a[i]);
                    }
                }

                return returnData;
            }

            // With nothing saved, returns a fresh entry whose icon and name come from the idol
            // table, with default heart values and times.
            return new IdolTalkData()
            {
                GetId = idolID,
                GetIcon = CommonData.Instance.boysDataTable.Get_HeadPic(idolID),
                GetName = CommonData.Instance.boysDataTable.Get_Name(idolID),
            };
        }

        public void _setIdolTalkListData(int idolID)
        {

            GUtTimer ss = new GUtTimer();

            // Saves every talk event of the idol as a JSON array under AccountID +
            // "IdolTalkListData" + id; player answers are hex-encoded, and the flag fields are
            // saved as text.
            List<TalkEvent> list = SelectIdol(idolID).GetTalkEventList;

            JSONObject root = new JSONObject(JSONObject.Type.ARRAY);

            for (int i = 0; i < list.Count; i++)
            {


                JSONObject jtransfer = new JSONObject();

                jtransfer.AddField("ChatId", list[i].GetChatId);
                jtransfer.AddField("CreatTime", list[i].GetCreatTime.ToString());
                jtransfer.AddField("PlayerAnsTime", list[i].GetPlayerAnsTime.ToString());
                jtransfer.AddField("IndexId", list[i].GetIndexId);
                jtransfer.AddField("NextChatId", list[i].GetNextChatId);
                jtransfer.AddField("PlayerAns", GUtJsSerializeRead.UTF8HexEncode(list[i].GetPlayerAns));
                jtransfer.AddField("EventType", list[i].GetEventType);
                jtransfer.AddField("Readed", list[i].GetReaded.ToString());
                jtransfer.AddField("PlayerReaded", list[i].GetPlayerRead.ToString());

                jtransfer.AddField("Heart", list[i].GetHeart);
                jtransfer.AddField("HeartLv", list[i].GetHeartLv);

                root.Add(jtransfer);
            }
            PlayerPrefs.SetString(AccountID.ToString() + "IdolTalkListData" + idolID.ToString(), root.ToString());
        }

        public void _getIdolTalkListData(int idolID)
        {

            GUtTimer ss = new GUtTimer();
            // Appends the saved events to the idol's talk entry, which must already be in the talk
            // list. The player-read flag comes from the "PlayerReaded" field written by
            // _setIdolTalkListData.
            IdolTalkData OB = SelectIdol(idolID);
            string _data = PlayerPrefs.GetString(AccountID.ToString() + "IdolTalkListData" + idolID.ToString(), string.Empty);
            if (_data != string.Empty)
            {
                JSONObject jsonRoot = new JSONObject(_data);
                for (int i = 0; i < jsonRoot.list.Count; i++)
                {
                    GUtJsSerializeRead read = new GUtJsSerializeRead(jsonRoot[i]);
                    TalkEvent event1 = new TalkEvent();



                    event1.GetChatId = read.ReadInteger("ChatId", 0);



                    event1.GetCreatTime = DateTime.Parse(read.ReadString("CreatTime", DateTime.MinValue.ToString()));
                    event1.GetPlayerAnsTime = DateTime.Parse(read.ReadString("PlayerAnsTime", DateTime.MinValue.ToString()));

                    event1.GetIndexId = read.ReadInteger("IndexId", 0);
                    event1.GetEventType = read.ReadInteger("EventType", 0);
                    event1.GetNextChatId = read.ReadInteger("NextChatId", 0);
                    event1.GetPlayerAns = GUtJsSerializeRead.HexUTF8Decode(read.ReadString("PlayerAns", string.Empty), false);
                    event1.GetPlayerRead = Convert.ToBoolean(read.ReadString("PlayerReaded", string.Empty));
                    event1.GetReaded = Convert.ToBoolean(read.ReadString("Readed", string.Empty));

                    event1.GetHeart = read.ReadInteger("Heart", 0);
                    event1.GetHeartLv = read.ReadInteger("HeartLv", 0);

                    OB.AddTalkEvent(event1);
                }
            }
            else
            {
                // With no saved events, the idol starts with one event: the idol table's opening
                // chat, created at the current server time, with its type taken from the talk
                // table.
                TalkEvent event1 = new TalkEvent();

                event1.GetChatId = CommonData.Instance.boysDataTable.Get_BeginTalk(idolID);
                event1.GetCreatTime = ServerTime.Now.DateTime;
                event1.GetEventType = CommonData.Instance.talkDataTable.Get_Type(event1.GetChatId);
                OB.AddTalkEvent(event1);
            }
        }

        public void _setIdolTalkGiftData(int idolID)
        {
            GUtTimer ss = new GUtTimer();
            IdolTalkData OB = SelectIdol(idolID);
            JSONObject jtransfer = new JSONObject(JSONObject.Type.ARRAY);
            // Each gift is stored under its key as a JSON object with Before, After and Creat
            // lists. The reader parses the key back with int.Parse.
            foreach (KeyValuePair<int, TalkGift> a in OB.GetTalkGift)
            {
                Dictionary<string, List<string>> giftData = new Dictionary<string, List<string>>();
                giftData.Add("Before", a.Value.GetBeforPlayerAns);
                giftData.Add("After", a.Value.GetAfterPlayerAns);
                giftData.Add("Creat", a.Value.GetCreatTime);

                string transfer = Json.Serialize(giftData);
                jtransfer.AddField(a.Key.ToString(), new JSONObject(transfer));

            }
            // Saved under AccountID + "IdolTalkGiftData" + id, the key that _getIdolTalkGiftData
            // reads.
            PlayerPrefs.SetString(AccountID.ToString() + "IdolTalkGiftData" + idolID, jtransfer.ToString());

        }

        public void _getIdolTalkGiftData(int idolID)
        {
            GUtTimer ss = new GUtTimer();
            // For each saved gift key, parses the Before, After and Creat lists back and stores
            // the gift under the key parsed as an int; nothing is done when no gift data is saved.
            IdolTalkData OB = SelectIdol(idolID);
            string _data = PlayerPrefs.GetString(AccountID.ToString() + "IdolTalkGiftData" + idolID, string.Empty);
            if (_data != string.Empty)
            {
                JSONObject jsonRoot = new JSONObject(_data);
                for (int i = 0; i < jsonRoot.keys.Count; i++)
                {
                    TalkGift data = new TalkGift();
                    string giftid = jsonRoot.GetField(jsonRoot.keys[i].ToString()).ToString();

                    Dictionary<string, object> ga = Json.Deserialize(giftid) as Dictionary<string, object>;

                    data.SetBeforePlayerAns(ga["Before"] as List<object>);
                    data.SetAfterPlayerAns(ga["After"] as List<object>);
                    data.SetCreatTime(ga["Creat"] as List<object>);

                    OB.SetTalkGift(int.Parse(jsonRoot.keys[i].ToString()), data);
                }
            }
        }

        //------------------idol-------------

        //========================================

        /// <summary>
        /// 从收到的0点更新时间算起，到现在一共应该补多少体力。
        /// </summary>
        /// <value>The stamina recovered.</value>
        public int StaminaRecovered
        {
            get
            {
                // Counts one point for each whole hour between GUtTime.TimeStamp and the saved
                // update time; a saved time of zero or less gives 0.
                if (m_StaminaUpdateTime > 0)
                {
                    // 現時点での時間とクライアントに保存される時間は秒数として差分として使用　=　　差分
                    long time = GUtTime.TimeStamp - m_StaminaUpdateTime;   
                    time = Math.Max(time, 0);
                    // Negative differences are raised to 0 first, and the division truncates, so
                    // 7300 seconds give 2 points and 3599 give 0.
                    return 1 * (int)(time / 3600L);
                }
                else
                {
                    return 0;
                }

            }
        }
        /// <summary>		
        /// 1時間ごとに回復する前提で、すべての回復時間の計算を取得します。
        /// </summary>
        /// <param name="stamin">Stamin.</param>
        public long FullStaminaTime(int stamin)
        {
            // Seconds left until stamina reaches the cap, assuming one point per hour and counting
            // from the current server time: with a cap of 3, stamin 1 and 5400 seconds since the
            // update, this is 2 × 3600 − 1800 = 5400; at or above the cap the result is clamped to
            // 0.
            int needfull = MaxStamina - stamin;
            long s = GUtTime.DateTimeToTimeStamp(ServerTime.Now.DateTime) - m_StaminaUpdateTime;
            long fulltime = 0;
            fulltime = needfull * (3600L) - s % (3600L);
            return fulltime >= 0 ? fulltime : 0;

        }




        /// <summary>
        /// 1時間おき回復（テスト用）
        /// </summary>
        public void updateLastStaminaRecoveryTime()
        {
        }


        /// <summary>
        /// 作業イベントフラグ
        /// </summary>
        public HashSet<string> Flags
        {
            get
            {
                return m_Flags;
            }
            set
            {
                m_Flags = value;
            }
        }



        public int NightNotificationStartTime
        {
            get { return m_NightNotificationStartTime; }
            set { m_NightNotificationStartTime = value; }
        }

        public int NightNotificationEndTime
        {
            get { return m_NightNotificationEndTime; }
            set { m_NightNotificationEndTime = value; }
        }

        /// <summary>
        /// 通过道具的ItemId增加玩家钱币，体力，卡片等
        /// </summary>
        /// <param name="itemId">玩家将道具兑换成体力 => 1：ゴールド  2 ：コイン  3: 体力  4 - 9999 ：卡片   剩余参照	GiftList.bytes,格式: XXYZZZZ -> X:大类=各类别ID  5:固定=0  Z:编号  标准：大小评论在1之后为1，2位素别，3位编号】</param>
        /// <param name="amount">数量</param>
        public void AddPlayerAttrByItemId(int itemId, int amount)
        {           
            // The id range picks the effect: 1 adds silver, 2 adds gold and 3 asks the server for
            // stamina; 4 to 9999 add a card; 1000001 to 1999999 unlock a voice; 2000001 to 2999999
            // unlock audio; 3000001 to 4999999 add a photo. Ids at exactly 1000000, 2000000 or
            // 3000000, ids from 10000 to 999999, and ids of 0 or less do nothing.
            if (itemId > 0 && itemId < 4)
            {
                switch (itemId)
                {
                    case 1:
                        // Coins are added to GameApp.Instance.SelfData, not to this object, and
                        // the amount may be negative.
                        GameApp.Instance.SelfData.SilverCoin += amount;
                        break;

                    case 2:
                        GameApp.Instance.SelfData.GoldCoin += amount;
                        break;

                    case 3:
                        // Only a positive amount sends a request. The listener is pointed at this
                        // object's IncreaseStaminaEX first, so the server reply sets this object's
                        // stamina and recovery time.
                        if (amount > 0)
                        {
                            GameApp.Instance.MsgHandler.Listener.OnIncreaseStaminaEX = IncreaseStaminaEX;
                            GameApp.Instance.MsgHandler.IncreaseStaminaEX(amount);
                        }                      

                        break;
                }
            }
            else if (itemId >= 4 && itemId < 10000)
            {
                // 10000 以下なら、　 カードアイテムコードです。（音声アイテム　　指定領域　1000000  ～ 1999999　）
                GameApp.Instance.SelfData.AddCard(itemId.ToString(), amount);
            }
            else if (itemId > 1000000 && itemId < 2000000)
            {
                _addIdolVoice(itemId , amount);
            }
            else if (itemId > 2000000 && itemId < 3000000)
            {
                _addIdolAudio(itemId , amount);
            }
            else if (itemId > 3000000 && itemId < 5000000)
            {
                #region 照片

                // An amount of 0 adds nothing; any other amount, including a negative one, adds
                // the photo once, because photos are tracked by id rather than counted.
                if (amount == 0) { return; }

                List<string> photoList = BuyedPhotoIDList;

                if (photoList == null)
                {
                    photoList = new List<string>();
                }
                string photoID = CommonData.Instance.GiftListTable.Get_ItemName(itemId);
                bool isNew = true;

                foreach (object photoIDInList in photoList)
                {
                    if (photoIDInList.ToString() == photoID)
                    {
                        isNew = false;
                        break;
                    }
                }

                if (isNew)
                {
                    AddBuyedPhotoIDList(photoID);
                }


                //将最新获得的图片ID缓存，出现在写真中
                List<object> newPhotoIDList = Json.Deserialize(PlayerPrefs.GetString(AccountID + "NewPhotoIDList", string.Empty)) as List<object>;
                // Photo ids not yet viewed are kept as a JSON list under AccountID +
                // "NewPhotoIDList"; a missing or unreadable value starts a new list, and the list
                // is saved only when the id is new.
                if (newPhotoIDList == null)
                {
                    newPhotoIDList = new List<object>();
                }

                isNew = true;
                foreach (object ID in newPhotoIDList)
                {
                    if (ID.ToString() == photoID)
                    {
                        isNew = false;
                        break;
                    }
                }
                if (isNew)
                {
                    newPhotoIDList.Add(photoID);
                    PlayerPrefs.SetString(AccountID + "NewPhotoIDList", Json.Serialize(newPhotoIDList));
                }



                //将Idol图片与IdolID映射
                int idolID = CommonData.Instance.GiftListTable.Get_IdolItem(itemId);

                // A second JSON list under AccountID + "NewPhotoIdolIDList" records which idols
                // have unviewed photos; HasNewPhoto reads it and RemvoeNewPhotoIdolID removes from
                // it.
                List<object> newPhotoIdolIDList = Json.Deserialize(PlayerPrefs.GetString(AccountID + "NewPhotoIdolIDList", string.Empty)) as List<object>;
                if (newPhotoIdolIDList == null)
                {
                    newPhotoIdolIDList = new List<object>();
                }

                isNew = true;
                foreach (object id in newPhotoIdolIDList)
                {
                    if (Convert.ToInt32(id) == idolID)
                    {
                        isNew = false;
                        break;
                    }
                }
                if (isNew)
                {
                    newPhotoIdolIDList.Add(idolID);
                    PlayerPrefs.SetString(AccountID + "NewPhotoIdolIDList", Json.Serialize(newPhotoIdolIDList));
                }
                #endregion
            }

        }

        /// <summary>
        /// 获取声优CV
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="amount"></param>
        private void _addIdolVoice(int itemId , int amount)
        {
            // Unlocks a voice for the idol that the gift table maps this item to. The call entry
            // is found in, or added to, GameApp.Instance.SelfData's list. Only an amount of
            // exactly 0 is ignored.
            if (amount == 0)
            {
                return;
            }

            string _itm = CommonData.Instance.GiftListTable.Get_ItemName(itemId);
            int itemId2 = CommonData.Instance.GiftListTable.Get_IdolItem(itemId);

            IdolCallData addToData = null;
            bool isFind = false;

            foreach (IdolCallData idolCallData in GameApp.Instance.SelfData.IdolCallDataList)
            {
                if (itemId2 == idolCallData.IdolID)
                {
                    addToData = idolCallData;
                    break;
                }
            }

            if (addToData == null)
            {
                addToData = new IdolCallData();
                isFind = true;
            }

            // These are set on an existing entry too, so receiving a voice turns CanCatchCall back
            // on for an idol that had it off.
            addToData.IdolID = itemId2;
            addToData.CanCatchCall = true;
            addToData.AddUnLockVoice(CommonData.Instance.GiftListTable.Get_ItemName(itemId));

            // isFind is set only when a new entry was made, and only then is the entry added
            // through AddIdolCallData, which also recomputes the call limit.
            if (isFind)
            {
                GameApp.Instance.SelfData.AddIdolCallData(addToData);
            }


            // The whole call list is saved on every unlock, whether the entry is new or old.
            _setIdolCallData();
        }

        /// <summary>
        /// 获取音声CD
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="amount"></param>
        private void _addIdolAudio(int itemId , int amount)
        {
            // Same steps as _addIdolVoice, but the item's name is added to the unlocked audio list
            // instead.
            if (amount == 0)
            {
                return;
            }

            string _itm = CommonData.Instance.GiftListTable.Get_ItemName(itemId);
            int itemId2 = CommonData.Instance.GiftListTable.Get_IdolItem(itemId);

            IdolCallData addToData = null;
            bool isFind = false;

            foreach (IdolCallData idolCallData in GameApp.Instance.SelfData.IdolCallDataList)
            {
                if (itemId2 == idolCallData.IdolID)
                {
                    addToData = idolCallData;
                    break;
                }
            }

            if (addToData == null)
            {
                addToData = new IdolCallData();
                isFind = true;
            }

            addToData.IdolID = itemId2;
            addToData.CanCatchCall = true;
            addToData.AddUnLockAudio(CommonData.Instance.GiftListTable.Get_ItemName(itemId));

            if (isFind)
            {
                GameApp.Instance.SelfData.AddIdolCallData(addToData);
            }


            _setIdolCallData();
        }



        /// <summary>
        /// 获取当前用户特别喜欢的Idol数
        /// </summary>
        /// <returns></returns>
        public int GetForcusIdolAmount()
        {
            int idolAmount = 0;
            List<int> userSelectIdolList = new List<int>();
            // Counts the favourite slots that hold an id of 0 or more; each call reads all
            // m_MaxCountFavor keys from PlayerPrefs.
            for (int i = 0; i < m_MaxCountFavor; i++)
            {
                userSelectIdolList.Add(PlayerPrefs.GetInt(AccountID + "UserSelectIdol" + i.ToString(), -1));
                if (userSelectIdolList[i] >= 0)
                {
                    idolAmount++;
                }
            }
            return idolAmount;
        }


        /// <summary>
        /// 查询当前玩家是否特别喜欢某个Idol
        /// </summary>
        /// <param name="idolID"></param>
        /// <returns></returns>
        public bool ContainsFocusIdol(int idolID)
        {
            List<int> userSelectIdolList = new List<int>();
            // Stops at the first slot that holds idolID; an empty slot, stored as -1, never
            // matches a real id.
            for (int i = 0; i < m_MaxCountFavor; i++)
            {
                userSelectIdolList.Add(PlayerPrefs.GetInt(AccountID + "UserSelectIdol" + i.ToString(), -1));
                if (userSelectIdolList[i] == idolID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添加一个当前玩家特别喜欢的Idol   成功返回true ，失败返回false
        /// </summary>
        public bool AddFocusIdol(int idolID)
        {
            List<int> userSelectIdolList = new List<int>();
            // Writes idolID into the first empty slot and returns true, or returns false when all
            // slots are in use. It does not check whether the id is already stored, so adding the
            // same id twice fills two slots.
            for (int i = 0; i < m_MaxCountFavor; i++)
            {
                userSelectIdolList.Add(PlayerPrefs.GetInt(AccountID + "UserSelectIdol" + i.ToString(), -1));
                if (userSelectIdolList[i] == -1)
                {
                    PlayerPrefs.SetInt(AccountID + "UserSelectIdol" + i.ToString(), idolID);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 删除一个当前玩家特别喜欢的Idol
        /// </summary>
        /// <param name="idolID"></param>
        public void DeleteForcusIdol(int idolID)
        {
            List<int> userSelectIdolList = new List<int>();
            // Clears every slot holding idolID, moves the remaining ids to the front in their old
            // order, fills the rest with -1 and rewrites all slots, so AddFocusIdol's
            // first-empty-slot search never lands in a gap.
            for (int i = 0; i < m_MaxCountFavor; i++)
            {
                userSelectIdolList.Add(PlayerPrefs.GetInt(AccountID + "UserSelectIdol" + i.ToString(), -1));
                if (userSelectIdolList[i] == idolID)
                {
                    userSelectIdolList[i] = -1;
                }
            }

            List<int> newIdolLit = new List<int>();
            for (int i = 0; i < userSelectIdolList.Count; i++)
            {
                if (userSelectIdolList[i] >= 0)
                {
                    newIdolLit.Add(userSelectIdolList[i]);
                }
            }

            // With slots 4, 7, 9 and the rest empty in 40 slots, deleting 7 leaves 4 and 9, and 38
            // slots are filled with -1.
            int toAddEmptyAmount = (m_MaxCountFavor - newIdolLit.Count);
            for (int i = 0; i < toAddEmptyAmount; i++)
            {
                newIdolLit.Add(-1);
            }

            for (int i = 0; i < m_MaxCountFavor; i++)
            {
                PlayerPrefs.SetInt(AccountID + "UserSelectIdol" + i.ToString(), newIdolLit[i]);
            }
        }

        /// <summary>
        /// 查询当前玩家是否特别喜欢某个Idol
        /// </summary>
        /// <param name="idolID"></param>
        /// <returns></returns>
        public bool FindForcusIdol(int idolID)
        {
            List<int> userSelectIdolList = new List<int>();
            // Same search as ContainsFocusIdol; AnyFavoriteIdolHasNewPhotoOrVoiceOrAudio uses this
            // one.
            for (int i = 0; i < m_MaxCountFavor; i++)
            {
                userSelectIdolList.Add(PlayerPrefs.GetInt(AccountID + "UserSelectIdol" + i.ToString(), -1));
                if (userSelectIdolList[i] == idolID)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 当前玩家是否有来自某个idol的未读写真
        /// </summary>
        /// <param name="idolID"></param>
        /// <returns></returns>
        public bool HasNewPhoto(int idolID)
        {
            // True only when the idol's id is in the saved list of idols with unviewed photos; a
            // missing or unreadable list gives false.
            List<object> newPhotoIdolIDList = Json.Deserialize(PlayerPrefs.GetString(AccountID + "NewPhotoIdolIDList", string.Empty)) as List<object>;

            if (newPhotoIdolIDList != null)
            {
                foreach (object id in newPhotoIdolIDList)
                {
                    if (Convert.ToInt32(id) == idolID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 移除来自某个Idol的未查看写真ID
        /// </summary>
        /// <param name="idolID"></param>
        public void RemvoeNewPhotoIdolID(int idolID)
        {
            // Removes only the first matching id, and writes the list back only when something was
            // removed.
            List<object> newPhotoIdolIDList = Json.Deserialize(PlayerPrefs.GetString(AccountID + "NewPhotoIdolIDList", string.Empty)) as List<object>;
            object setToRemvoe = null;
            if (newPhotoIdolIDList != null)
            {
                foreach (object id in newPhotoIdolIDList)
                {
                    if (Convert.ToInt32(id) == idolID)
                    {
                        setToRemvoe = id;
                        break;
                    }
                }
                if (setToRemvoe != null)
                {
                    newPhotoIdolIDList.Remove(setToRemvoe);
                    PlayerPrefs.SetString(AccountID + "NewPhotoIdolIDList", Json.Serialize(newPhotoIdolIDList));
                }
            }
        }

        /// <summary>
        /// 检查是否有特别喜欢的Idol，其未读的写真或语音
        /// </summary>
        public bool AnyFavoriteIdolHasNewPhotoOrVoiceOrAudio()
        {
            // Walks every idol id in the idol table and returns true at the first favourite idol
            // that has an unviewed photo or a call entry with new voice or audio.
            foreach (int key in CommonData.Instance.boysDataTable.Data.Keys)
            {
                if (FindForcusIdol(key))
                {
                    if (HasNewPhoto(key))
                    {
                        return true;
                    }
                    if (GetIdolCallDataByID(key) != null)
                    {
                        if (GetIdolCallDataByID(key).HasNewVoiceOrAudio())
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }


        private void IncreaseStaminaEX(WebMsg Msg)
        {
            // Server reply for the stamina request sent by AddPlayerAttrByItemId; it sets raw
            // stamina to the reply's Stamin and uses the reply's diff as the new recovery
            // timestamp.
            IncreaseStaminaEX retMsg = (IncreaseStaminaEX)Msg;
            SetStamina(retMsg.Stamin, retMsg.diff);

        }

        /// <summary>
        /// Daily call limit and today's used counts; SetIdolCallTimes and GetIdolCallTimes keep
        /// them in step with PlayerPrefs.
        /// </summary>
        private int m_MaxCallingTimes = 0;          //可以Call次数
        private int m_TodayCalledTimes = 0;
        private int m_TodayCalledTimesByDiamond = 0;    //钻石购买

        private bool m_CallDataIsInit = false;

        List<idolAbilityInfo> m_AbilityidolData;

        private Dictionary<int, GetFreeGachaTimeMsg.FreeGachaTimeInfo> m_FreeGachaTime;

        public JSONObject IdolTalk = null;

        /// <summary>
        /// Starting values are 1 × 60 × 60 = 3600 and 1 × 60 × 60 × 24 × 3 = 259200.
        /// </summary>
        private long m_SilverCoinFreeGachaTime = 1 * 60L * 60L;
        private long m_GoldCoinFreeGachaTime = 1 * 60L * 60L * 24L * 3L;



        /// <summary>
        /// Orders talk events by creation time in ascending order, so earlier events sort first.
        /// </summary>
        static Comparison<TalkEvent> kv = new Comparison<TalkEvent>
        (
            (TalkEvent te1, TalkEvent te2) =>
            {
                return te1.GetCreatTime.Ticks.CompareTo(te2.GetCreatTime.Ticks);
            }
        );


        /// <summary>
        /// Talk entries for unlocked idols; SelectIdol and the per-idol save and load methods look
        /// idols up here by GetId.
        /// </summary>
        List<IdolTalkData> m_IdolTalk;

        /// <summary>
        /// Call entries with at most one entry per IdolID; its size sets the daily call limit in
        /// SetIdolCallTimes.
        /// </summary>
        List<IdolCallData> m_IdolCall;


        List<string> m_BuyedPhotoIDList;

        /// <summary>
        /// Official talk entry, kept apart from the talk list; AddOfficialToIdolList gives the talk
        /// list's official entry this entry's event list.
        /// </summary>
        IdolTalkData m_Official;
    }
}
