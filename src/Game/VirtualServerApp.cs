using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GLib;
using LitJson;
using WebService;

namespace Game
{
    /// <summary>
    /// 单机模式用的本地服务器。
    /// In Standalone mode MessageHandler sends every message here instead of to the game server. The
    /// message writes its request with its own Serialize, Handle computes the reply the real server
    /// would give from the player's record and the game's tables, and the reply is handed back on a
    /// later frame as a CWebServiceResult whose userData[0] is the message, so that the message's
    /// own reader and MessageHandler's handler take it as they take a server reply.
    /// Each player's record is kept in "VirtualServer/&lt;account&gt;.json" under
    /// Application.persistentDataPath, and what the players share (event totals, the marquee) in
    /// "VirtualServer/world.json", so a player who starts again finds what was left.
    /// </summary>
    public partial class VirtualServerApp : CDaemon<VirtualServerApp>
    {
        /// <summary>
        /// A reply waiting for its frame. It is delivered only on a frame after the one it was
        /// queued on, never inside handleMsg.
        /// </summary>
        private class PendingReply
        {
            public WebMsg m_Msg;
            public string m_Reply;
            public Action<CWebServiceResult> m_Callback;
            public int m_Frame;
        }

        private delegate int ActionHandler(AccountRecord account, JsonData request, JsonData reply);

        private bool m_Initialized = false;
        private string m_RootPath = string.Empty;
        private int m_DeviceAccount = 0;
        private WorldRecord m_World = null;
        private Dictionary<int, AccountRecord> m_Accounts = new Dictionary<int, AccountRecord>();
        private Dictionary<string, ActionHandler> m_Handlers = new Dictionary<string, ActionHandler>();
        private List<PendingReply> m_Replies = new List<PendingReply>();

        /// <summary>
        /// Prepares the folder, the shared record and the action table. It may be called more than
        /// once; only the first call does the work. The device's own account (the one Standalone
        /// plays, since no login reaches this server) is read from "VirtualServer/account.txt", or
        /// a new one is opened and written there.
        /// </summary>
        public void Initialize()
        {
            if (m_Initialized)
            {
                return;
            }
            m_Initialized = true;

            m_RootPath = Path.Combine(Application.persistentDataPath, "VirtualServer");
            Directory.CreateDirectory(m_RootPath);

            m_World = _LoadWorld();
            _SetupHandlers();

            string accountFile = Path.Combine(m_RootPath, "account.txt");
            if (File.Exists(accountFile) == false || int.TryParse(File.ReadAllText(accountFile).Trim(), out m_DeviceAccount) == false)
            {
                m_DeviceAccount = NewAccount();
                File.WriteAllText(accountFile, m_DeviceAccount.ToString());
            }
        }

        /// <summary>
        /// Ends the session: the records are written and dropped from memory, and replies not yet
        /// delivered are discarded, as a logged-out session gets no more answers. The next message
        /// reads the records again.
        /// </summary>
        public void Logout()
        {
            foreach (AccountRecord account in m_Accounts.Values)
            {
                _SaveAccount(account);
            }
            m_Accounts.Clear();
            m_Replies.Clear();
        }

        /// <summary>
        /// Takes a message as the game server would take it: its request is written with its own
        /// Serialize, answered now against the device's account, and the reply is queued for a
        /// later frame.
        /// </summary>
        public void handleMsg(WebMsg msg, Action<CWebServiceResult> callback)
        {
            Initialize();

            GUtJsSerializeWrite serialWriter = new GUtJsSerializeWrite();
            msg.Serialize(serialWriter);

            PendingReply pending = new PendingReply();
            pending.m_Msg = msg;
            pending.m_Reply = Handle(m_DeviceAccount, msg.ActionUrl, serialWriter.JasonData.print());
            pending.m_Callback = callback;
            pending.m_Frame = Time.frameCount;
            m_Replies.Add(pending);
        }

        /// <summary>
        /// Answers one request: the action URL (for example "player/getPlayer") and the request
        /// JSON text of the account given, and returns the reply JSON text: one flat object with
        /// "errorcode" and the fields the message reads. An action this server does not know gets
        /// ErrorCode.Unknown. The records are written after every request.
        /// </summary>
        public string Handle(int accountID, string action, string request)
        {
            Initialize();

            JsonData requestData = string.IsNullOrEmpty(request) ? null : JsonMapper.ToObject(request);
            if (requestData == null || requestData.IsObject == false)
            {
                requestData = _NewObject();
            }
            JsonData reply = _NewObject();

            AccountRecord account = GetAccount(accountID);
            _ResetDaily(account);

            int errorcode = (int)ErrorCode.Unknown;
            ActionHandler handler;
            if (m_Handlers.TryGetValue(action, out handler))
            {
                errorcode = handler(account, requestData, reply);
            }
            else
            {
                Debug.LogWarning("VirtualServerApp: unknown action " + action);
            }
            reply["errorcode"] = errorcode;

            _SaveAccount(account);
            _SaveWorld();

            return reply.ToJson();
        }

        /// <summary>
        /// The account Standalone plays.
        /// </summary>
        public int DeviceAccount
        {
            get
            {
                Initialize();
                return m_DeviceAccount;
            }
        }

        /// <summary>
        /// Opens a new account number. Its record is written when a request first uses it.
        /// </summary>
        public int NewAccount()
        {
            Initialize();
            m_World.LastAccount++;
            _SaveWorld();
            return m_World.LastAccount;
        }

        /// <summary>
        /// The record of an account, read from its file on first use, or a new empty record (no
        /// player yet) when there is no file.
        /// </summary>
        public AccountRecord GetAccount(int accountID)
        {
            Initialize();

            AccountRecord account;
            if (m_Accounts.TryGetValue(accountID, out account))
            {
                return account;
            }

            string file = _AccountFile(accountID);
            if (File.Exists(file))
            {
                account = JsonMapper.ToObject<AccountRecord>(File.ReadAllText(file));
            }
            else
            {
                account = new AccountRecord();
            }
            account.Account = accountID;
            m_Accounts.Add(accountID, account);
            return account;
        }

        /// <summary>
        /// Delivers the replies queued on earlier frames, in the order their messages came. A
        /// message sent from a reply's handler is queued for a later frame in turn.
        /// </summary>
        void Update()
        {
            if (m_Replies.Count == 0)
            {
                return;
            }

            // Each reply leaves the queue just before its handler runs, so that the ones after it
            // still come (on the next frame) if a handler throws, and none comes after a handler
            // has logged out.
            List<PendingReply> ready = m_Replies.FindAll(delegate(PendingReply pending) { return pending.m_Frame < Time.frameCount; });
            foreach (PendingReply pending in ready)
            {
                if (m_Replies.Remove(pending) == false)
                {
                    continue;
                }
                CWebServiceResult result = new CWebServiceResult(pending.m_Reply, string.Empty, new object[] { pending.m_Msg });
                if (pending.m_Callback != null)
                {
                    pending.m_Callback(result);
                }
            }
        }

        /// <summary>
        /// The action URLs this server answers, with their handlers. A handler fills the reply and
        /// returns its errorcode.
        /// </summary>
        private void _SetupHandlers()
        {
            m_Handlers.Clear();

            m_Handlers.Add("player/getPlayer", _GetPlayer);
            m_Handlers.Add("player/createPlayer", _CreatePlayer);
            m_Handlers.Add("player/getStamina", _GetStamina);
            m_Handlers.Add("player/DecreaseStamina", _DecreaseStamina);
            m_Handlers.Add("player/RefreshStamina", _RefreshStaminaAction);
            m_Handlers.Add("player/RecoverAllStamina", _RecoverAllStamina);
            m_Handlers.Add("player/IncreaseStaminaEX", _IncreaseStaminaEX);
            m_Handlers.Add("player/getCardAlbum", _GetCardAlbum);
            m_Handlers.Add("player/getSettings", _GetSettings);
            m_Handlers.Add("player/GetLoginReward", _GetLoginReward);
            m_Handlers.Add("player/SetLoginRewardGotUntake", _SetLoginRewardGotUntake);
            m_Handlers.Add("player/GetNewbieGift", _GetNewbieGift);
            m_Handlers.Add("player/UpdatePlayerTutorialStep", _UpdatePlayerTutorialStep);
            m_Handlers.Add("player/getPromotionGift", _GetPromotionGift);
            m_Handlers.Add("login/GetAntiAddictionTime", _AntiAddictionTime);
            m_Handlers.Add("login/UpdateAddictionTime", _UpdateAddictionTime);
            m_Handlers.Add("activity/timeZone", _TimeZone);

            m_Handlers.Add("chat/UnlockIdol", _UnlockIdol);
            m_Handlers.Add("chat/GetUnlockIdolList", _GetUnlockIdolList);
            m_Handlers.Add("chat/getFavorability", _GetChatFavorability);
            m_Handlers.Add("chat/setFavorability", _SetChatFavorability);
            m_Handlers.Add("chat/HeartUnLock", _HeartUnLock);
            m_Handlers.Add("chat/SaveNewChat", _SaveNewChat);
            m_Handlers.Add("chat/SaveChatPlayerAns", _SaveChatPlayerAns);
            m_Handlers.Add("chat/UseQuick", _UseChatGift);
            m_Handlers.Add("chat/UseGiftIdol", _UseChatGift);
            m_Handlers.Add("chat/UseGift", _UseGift);
            m_Handlers.Add("chat/CheckChat", _CheckChat);
            m_Handlers.Add("chat/LoadChat", _LoadChat);

            m_Handlers.Add("mail/inbox", _GetInbox);
            m_Handlers.Add("mail/read", _ReadMail);
            m_Handlers.Add("mail/attachment", _GetAttachment);
            m_Handlers.Add("mail/delete", _DeleteMail);
            m_Handlers.Add("mail/sendMail", _SendMail);
            m_Handlers.Add("promo/redeemReward", _RedeemPromoCode);
            m_Handlers.Add("promo/getPromoteCode", _GetPromoCode);
            m_Handlers.Add("promo/getPromoReward", _GetPromoReward);

            m_Handlers.Add("gacha/getGacha", _GetGacha);
            m_Handlers.Add("gacha/getFreeGachaTime", _GetFreeGachaTime);
            m_Handlers.Add("store/purchaseProduct", _PurchaseProduct);
            m_Handlers.Add("store/purchaseStoreProduct", _PurchaseStoreProduct);
            m_Handlers.Add("store/itemlist", _GetStoreItemList);
            m_Handlers.Add("store/itemListPurchaseMoney", _GetItemListPurchaseMoney);
            m_Handlers.Add("store/purchaseMoney", _PurchaseMoney);
            m_Handlers.Add("store/verify", _VerifyIAP);
            m_Handlers.Add("store/verifyFeedback", _VerifyFeedback);
            m_Handlers.Add("vote/DrawRouletteReward", _DrawRouletteReward);
            m_Handlers.Add("vote/GetRandomReward", _GetRandomReward);
            m_Handlers.Add("vote/DrawRandomReward", _DrawRandomReward);

            m_Handlers.Add("activity_vote/get", _GetActivities);
            m_Handlers.Add("activity_vote/getGatherMarquee", _GetGatherMarquee);
            m_Handlers.Add("vote/GetCompetitorAvg", _GetCompetitorAvg);
            m_Handlers.Add("vote/SendScore", _SendScore);
            m_Handlers.Add("vote/GetCompetitorSup", _GetCompetitorSup);
            m_Handlers.Add("vote/SendSupportValue", _SendSupportValue);
            m_Handlers.Add("vote/GetPredictionIdolData", _GetPredictionIdolData);
            m_Handlers.Add("vote/GetPredictionOnlineNum", _GetPredictionOnlineNum);
            m_Handlers.Add("vote/SelectPredictionItem", _SelectPredictionItem);
            m_Handlers.Add("vote/GetCompetitorAbility", _GetCompetitorAbility);
            m_Handlers.Add("vote/GetCompetitorAbility_Newbie", _GetCompetitorAbilityNewbie);
            m_Handlers.Add("vote/SendMultiGift", _SendMultiGift);
            m_Handlers.Add("vote/SendGift", _SendGift);
            m_Handlers.Add("vote/GetIdolSupportInfo", _GetIdolSupportInfo);
            m_Handlers.Add("activity/getVoteActivity", _GetVoteActivity);
            m_Handlers.Add("vote/getRanking", _GetVoteRanking);
            m_Handlers.Add("vote/getVoteRanking", _GetVoteRanking);
            m_Handlers.Add("vote/voteGather", _VoteGather);
        }

        #region records

        private string _AccountFile(int accountID)
        {
            return Path.Combine(m_RootPath, accountID.ToString() + ".json");
        }

        private void _SaveAccount(AccountRecord account)
        {
            File.WriteAllText(_AccountFile(account.Account), JsonMapper.ToJson(account));
        }

        private WorldRecord _LoadWorld()
        {
            string file = Path.Combine(m_RootPath, "world.json");
            if (File.Exists(file))
            {
                return JsonMapper.ToObject<WorldRecord>(File.ReadAllText(file));
            }
            return new WorldRecord();
        }

        private void _SaveWorld()
        {
            File.WriteAllText(Path.Combine(m_RootPath, "world.json"), JsonMapper.ToJson(m_World));
        }

        /// <summary>
        /// Daily counters start again on a new day.
        /// </summary>
        private void _ResetDaily(AccountRecord account)
        {
            string today = DateTime.Now.ToString("yyyyMMdd");
            if (account.DailyDate != today)
            {
                account.DailyDate = today;
                account.DailyShareCount = 0;
                account.DailyIdolCallCount = 0;
                account.PlayedSeconds = 0;
            }
        }

        #endregion

        #region request and reply helpers

        /// <summary>
        /// Reads an integer field of the request, or the default when it is absent. Numbers that
        /// arrive as text or as floating point are taken too.
        /// </summary>
        private static long _ReadLong(JsonData data, string key, long defaultVal)
        {
            if (data == null || data.IsObject == false || data.ContainsKey(key) == false || data[key] == null)
            {
                return defaultVal;
            }
            return _ToLong(data[key], defaultVal);
        }

        private static int _ReadInt(JsonData data, string key, int defaultVal)
        {
            return (int)_ReadLong(data, key, defaultVal);
        }

        private static long _ToLong(JsonData value, long defaultVal)
        {
            if (value == null)
            {
                return defaultVal;
            }
            switch (value.GetJsonType())
            {
                case JsonType.Int:
                    return (int)value;
                case JsonType.Long:
                    return (long)value;
                case JsonType.Double:
                    return (long)(double)value;
                case JsonType.Boolean:
                    return (bool)value ? 1 : 0;
                case JsonType.String:
                    double number;
                    return double.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? (long)number : defaultVal;
            }
            return defaultVal;
        }

        private static string _ReadString(JsonData data, string key, string defaultVal)
        {
            if (data == null || data.IsObject == false || data.ContainsKey(key) == false || data[key] == null)
            {
                return defaultVal;
            }
            if (data[key].IsString)
            {
                return (string)data[key];
            }
            return data[key].ToJson();
        }

        /// <summary>
        /// An array field of the request, or null.
        /// </summary>
        private static JsonData _ReadArray(JsonData data, string key)
        {
            if (data == null || data.IsObject == false || data.ContainsKey(key) == false || data[key] == null || data[key].IsArray == false)
            {
                return null;
            }
            return data[key];
        }

        private static JsonData _NewArray()
        {
            JsonData array = new JsonData();
            array.SetJsonType(JsonType.Array);
            return array;
        }

        private static JsonData _NewObject()
        {
            JsonData obj = new JsonData();
            obj.SetJsonType(JsonType.Object);
            return obj;
        }

        /// <summary>
        /// One entry of a "rewardList": id and amount as text, as the readers parse them with
        /// int.Parse.
        /// </summary>
        private static JsonData _RewardListJson(List<RewardRecord> rewards)
        {
            JsonData list = _NewArray();
            foreach (RewardRecord reward in rewards)
            {
                JsonData entry = new JsonData();
                entry["id"] = reward.ID.ToString();
                entry["amount"] = reward.Amount.ToString();
                list.Add(entry);
            }
            return list;
        }

        /// <summary>
        /// Now, in the time stamps the client uses.
        /// </summary>
        private static long _Now
        {
            get { return GUtTime.TimeStamp; }
        }

        #endregion

        #region items and rolls

        /// <summary>
        /// Credits an item that the client credits too with AddPlayerAttrByItemId, so that both
        /// sides agree: 1 silver, 2 gold, anything above 3 into the album. Stamina (3) is not
        /// added here: for it the client sends player/IncreaseStaminaEX.
        /// </summary>
        private static void _AddItem(AccountRecord account, int itemID, int amount)
        {
            if (itemID == 1)
            {
                account.SilverCoin += amount;
            }
            else if (itemID == 2)
            {
                account.GoldCoin += amount;
            }
            else if (itemID > 3)
            {
                _AddCard(account, itemID, amount);
            }
        }

        private static void _AddCard(AccountRecord account, int itemID, int amount)
        {
            string key = itemID.ToString();
            int have = 0;
            account.Cards.TryGetValue(key, out have);
            account.Cards[key] = Math.Max(0, have + amount);
        }

        private static int _CardAmount(AccountRecord account, int itemID)
        {
            int have = 0;
            account.Cards.TryGetValue(itemID.ToString(), out have);
            return have;
        }

        /// <summary>
        /// Takes a cost from the balance it is priced in: 1000 is gold, anything else silver (the
        /// CostType convention of PurchaseProduct). Returns false, taking nothing, when the balance
        /// is short.
        /// </summary>
        private static bool _TakeCoins(AccountRecord account, int costType, int cost)
        {
            if (cost < 0)
            {
                return false;
            }
            if (costType == GoldCostType)
            {
                if (account.GoldCoin < cost)
                {
                    return false;
                }
                account.GoldCoin -= cost;
            }
            else
            {
                if (account.SilverCoin < cost)
                {
                    return false;
                }
                account.SilverCoin -= cost;
            }
            return true;
        }

        /// <summary>
        /// Picks an index by weight: index i is chosen with probability weights[i] / sum. Returns
        /// -1 when nothing has weight.
        /// </summary>
        private static int _RollWeighted(List<int> weights)
        {
            int total = 0;
            foreach (int weight in weights)
            {
                total += Math.Max(0, weight);
            }
            if (total <= 0)
            {
                return -1;
            }
            int roll = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < weights.Count; ++i)
            {
                int weight = Math.Max(0, weights[i]);
                if (roll < weight)
                {
                    return i;
                }
                roll -= weight;
            }
            return weights.Count - 1;
        }

        /// <summary>
        /// One roll of a RandomReward row. Its rates are kept cumulatively, slot i (1 to 18) being
        /// the item id i and slot 0 the total, so the item is the first filled slot whose running
        /// total passes the roll. Silver (item 1) comes in an amount between the row's minimum and
        /// maximum; any other item comes alone. Null when the row does not exist or has no rates.
        /// </summary>
        private static RewardRecord _RollRandomReward(int rewardID)
        {
            RandomRewardEntry entry = CommonData.Instance.RandomRewardTable.FindEntry(rewardID);
            if (entry == null || entry.m_CummulativeProb <= 0)
            {
                return null;
            }

            int roll = UnityEngine.Random.Range(0, entry.m_CummulativeProb);
            for (int i = 1; i < entry.m_RandomRewardRate.Length; ++i)
            {
                if (entry.m_RandomRewardRate[i] != 0 && roll < entry.m_RandomRewardRate[i])
                {
                    RewardRecord reward = new RewardRecord();
                    reward.ID = i;
                    reward.Amount = 1;
                    if (i == 1)
                    {
                        reward.Amount = UnityEngine.Random.Range(entry.m_MinSilverCoins, Math.Max(entry.m_MinSilverCoins, entry.m_MaxSilverCoins) + 1);
                    }
                    return reward;
                }
            }
            return null;
        }

        #endregion
    }
}
