using System;
using System.Collections.Generic;
using GLib;
using LitJson;

namespace Game
{
    /// <summary>
    /// The player: creation and profile, stamina, the album, settings, the daily login reward, the
    /// newbie gift and the tutorial step.
    /// </summary>
    public partial class VirtualServerApp
    {
        /// <summary>
        /// Seconds for one stamina point to come back, as PlayerData.StaminaRecovered counts.
        /// </summary>
        private const int StaminaRecoverSeconds = 3600;

        /// <summary>
        /// The gifts of GetNewbieGift, as TutorialPage.ReturnGetGift credits them on the client:
        /// album id, amount.
        /// </summary>
        private static readonly int[,] NewbieGifts = new int[,] { { 16, 5 }, { 11, 3 }, { 15, 3 }, { 13, 2 }, { 14, 2 } };

        /// <summary>
        /// The diamonds attached to the welcome mail of a new player.
        /// </summary>
        private const int WelcomeGold = 10;

        #region player/getPlayer, player/createPlayer

        /// <summary>
        /// exists:false and the account id before the player is created; afterwards exists:true
        /// and the profile, with the name hex-encoded as SerializeFromJson decodes it.
        /// </summary>
        private int _GetPlayer(AccountRecord account, JsonData request, JsonData reply)
        {
            if (account.Exists == false)
            {
                reply["exists"] = false;
                reply["param"] = account.Account;
                return (int)ErrorCode.None;
            }

            _RefreshStamina(account);

            JsonData param = new JsonData();
            param["account"] = account.Account;
            param["name"] = GUtJsSerializeRead.UTF8HexEncode(account.Name);
            param["level"] = account.Level;
            param["exp"] = account.Exp;
            param["stamina"] = account.Stamina;
            param["staminaLastUpdateTime"] = account.StaminaLastUpdateTime;
            param["silverCoin"] = account.SilverCoin;
            param["goldCoin"] = account.GoldCoin;
            param["friendshipValue"] = account.FriendshipValue;
            param["maxFriend"] = 10;
            param["maxCard"] = 10;
            param["elementType"] = account.Type;
            param["promotionTime"] = 0;
            param["cardGroupID"] = 0;
            param["onlineGiftReceiveTime"] = 0;
            param["onlineGiftStep"] = 0;
            param["realGachaCount"] = account.RealGachaCount;
            param["dailyShareCount"] = account.DailyShareCount;
            param["dailyIdolCallCount"] = account.DailyIdolCallCount;
            param["newbieTutorialStep"] = account.NewbieTutorialStep;
            param["newbieTutorialIdol"] = account.NewbieTutorialIdol;
            // A birthday or blood type the player never gave is left out, so that the client keeps
            // its own defaults ("19900101", "A").
            if (account.Birthday.Length != 0)
            {
                param["birthday"] = account.Birthday;
            }
            if (account.BloodType.Length != 0)
            {
                param["bloodType"] = account.BloodType;
            }

            reply["exists"] = true;
            reply["param"] = param;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Creates the player once, with the stamina, coins and cards of the GameSettings entry
        /// named by initType (PlayerInitialData) and tutorial step 1. A birthday not of eight
        /// digits (yyyymmdd) and a blood type other than A, B, O and AB count as not given. A second
        /// creation or an empty name is refused with error1 set.
        /// </summary>
        private int _CreatePlayer(AccountRecord account, JsonData request, JsonData reply)
        {
            string name = _ReadString(request, "name", string.Empty).Trim();
            if (account.Exists)
            {
                reply["error1"] = "exists";
                reply["error2"] = string.Empty;
                return (int)ErrorCode.Logical;
            }
            if (name.Length == 0)
            {
                reply["error1"] = "name";
                reply["error2"] = string.Empty;
                return (int)ErrorCode.Logical;
            }

            string birthday = _ReadString(request, "birthday", string.Empty);
            long birthdayNumber;
            if (birthday.Length != 8 || long.TryParse(birthday, out birthdayNumber) == false)
            {
                birthday = string.Empty;
            }
            string bloodType = _ReadString(request, "bloodType", string.Empty);
            if (bloodType != "A" && bloodType != "B" && bloodType != "O" && bloodType != "AB")
            {
                bloodType = string.Empty;
            }

            account.Exists = true;
            account.CreateTime = _Now;
            account.Name = name;
            account.Birthday = birthday;
            account.BloodType = bloodType;
            account.Type = _ReadInt(request, "type", 0);
            account.NewbieTutorialStep = 1;
            account.StaminaLastUpdateTime = _Now;

            string initType = _ReadString(request, "initType", "PlayerInitialData");
            JSONObject initialData = CommonData.Instance.GameSettings.Get(initType);
            account.Level = _SettingInt(initialData, "level", 1);
            account.MaxStamina = _SettingInt(initialData, "maxStamina", account.MaxStamina);
            account.Stamina = _SettingInt(initialData, "stamina", account.MaxStamina);
            account.SilverCoin = _SettingInt(initialData, "silverCoin", 0);
            account.GoldCoin = _SettingInt(initialData, "goldCoin", 0);

            // The card groups of PlayerInitialData; the player type picks the group, and each id
            // in it is one card.
            if (initialData != null && initialData.GetField("card") != null)
            {
                List<List<int>> groups = CommonData.Instance.GameSettings.GetCreatPlayerCards();
                if (account.Type >= 0 && account.Type < groups.Count)
                {
                    foreach (int cardID in groups[account.Type])
                    {
                        _AddItem(account, cardID, 1);
                    }
                }
            }

            m_World.Names[account.Account.ToString()] = name;

            // The official account's welcome mail, with a gift of diamonds. Its title and text are
            // keys of the UI content table; the client shows their texts (Mail.UpdateText).
            SendMail(account, 0, CommonData.Instance.uiContentTable.FindString(1275), "1281", "1282", (int)AttachmentKind.GoldCoin, 0, WelcomeGold);

            reply["error1"] = string.Empty;
            reply["error2"] = string.Empty;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// A number field of a GameSettings entry, or the default when the entry or the field is
        /// missing.
        /// </summary>
        private static int _SettingInt(JSONObject setting, string field, int defaultVal)
        {
            if (setting == null)
            {
                return defaultVal;
            }
            JSONObject value = setting.GetField(field);
            if (value == null)
            {
                return defaultVal;
            }
            return (int)value.n;
        }

        #endregion

        #region stamina

        /// <summary>
        /// Brings the stored stamina up to date: below the maximum one point comes back for every
        /// full hour since the last update, as the client counts it, and the part of an hour
        /// already run is kept. At the maximum the clock stops; at or above it nothing is added.
        /// </summary>
        private void _RefreshStamina(AccountRecord account)
        {
            long now = _Now;
            if (account.Stamina >= account.MaxStamina)
            {
                return;
            }
            if (account.StaminaLastUpdateTime <= 0)
            {
                account.StaminaLastUpdateTime = now;
                return;
            }

            long points = Math.Max(0L, now - account.StaminaLastUpdateTime) / StaminaRecoverSeconds;
            if (points <= 0)
            {
                return;
            }
            if (account.Stamina + points >= account.MaxStamina)
            {
                account.Stamina = account.MaxStamina;
                account.StaminaLastUpdateTime = now;
            }
            else
            {
                account.Stamina += (int)points;
                account.StaminaLastUpdateTime += points * StaminaRecoverSeconds;
            }
        }

        private static void _StaminaReply(AccountRecord account, JsonData reply)
        {
            reply["stamina"] = account.Stamina;
            reply["diff"] = account.StaminaLastUpdateTime;
        }

        private int _GetStamina(AccountRecord account, JsonData request, JsonData reply)
        {
            _RefreshStamina(account);
            _StaminaReply(account, reply);
            reply["rec"] = StaminaRecoverSeconds;
            return (int)ErrorCode.None;
        }

        private int _RefreshStaminaAction(AccountRecord account, JsonData request, JsonData reply)
        {
            _RefreshStamina(account);
            _StaminaReply(account, reply);
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// A bad answer costs one point. When stamina was full, recovery starts counting now.
        /// Stamina never goes below 0.
        /// </summary>
        private int _DecreaseStamina(AccountRecord account, JsonData request, JsonData reply)
        {
            _RefreshStamina(account);
            if (account.Stamina >= account.MaxStamina)
            {
                account.StaminaLastUpdateTime = _Now;
            }
            account.Stamina = Math.Max(0, account.Stamina - 1);
            _StaminaReply(account, reply);
            return (int)ErrorCode.None;
        }

        private int _RecoverAllStamina(AccountRecord account, JsonData request, JsonData reply)
        {
            account.Stamina = Math.Max(account.Stamina, account.MaxStamina);
            account.StaminaLastUpdateTime = _Now;
            _StaminaReply(account, reply);
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Adds the amount even past the maximum (a stamina item). A negative amount is refused.
        /// </summary>
        private int _IncreaseStaminaEX(AccountRecord account, JsonData request, JsonData reply)
        {
            int amount = _ReadInt(request, "amount", 0);
            _RefreshStamina(account);
            if (amount < 0)
            {
                _StaminaReply(account, reply);
                return (int)ErrorCode.Logical;
            }
            account.Stamina += amount;
            _StaminaReply(account, reply);
            return (int)ErrorCode.None;
        }

        #endregion

        #region login/GetAntiAddictionTime, login/UpdateAddictionTime, activity/timeZone

        /// <summary>
        /// The time played today. The game asks when the main page is built and when it comes
        /// back from the background, where a stretch of play begins; it reminds the player to
        /// rest at 1, 3, 3.5, 4, 4.5 and 5 hours of play (UIPageManager.SetAllAntiAddicitionQuery).
        /// </summary>
        private int _AntiAddictionTime(AccountRecord account, JsonData request, JsonData reply)
        {
            // The main page asks this first: a player at the AVG tutorial (step 2) has finished
            // it, and the client goes on from step 3, which it never sends.
            if (account.NewbieTutorialStep == 2)
            {
                account.NewbieTutorialStep = 3;
            }
            account.PlaySince = _Now;
            reply["antiaddictiontime"] = account.PlayedSeconds;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// The game goes to the background: the stretch of play ends and counts to today's time.
        /// </summary>
        private int _UpdateAddictionTime(AccountRecord account, JsonData request, JsonData reply)
        {
            if (account.PlaySince != 0)
            {
                account.PlayedSeconds += _Now - account.PlaySince;
                account.PlaySince = 0;
            }
            reply["antiaddictiontime"] = account.PlayedSeconds;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// The zone of this server is the device's own.
        /// </summary>
        private int _TimeZone(AccountRecord account, JsonData request, JsonData reply)
        {
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            reply["zoneName"] = TimeZoneInfo.Local.Id;
            reply["utfOffset"] = (int)offset.TotalSeconds;
            return (int)ErrorCode.None;
        }

        #endregion

        #region player/getCardAlbum

        /// <summary>
        /// Every album entry held, as {id (text), amount}.
        /// </summary>
        private int _GetCardAlbum(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData cardlist = _NewArray();
            foreach (KeyValuePair<string, int> card in account.Cards)
            {
                if (card.Value <= 0)
                {
                    continue;
                }
                JsonData entry = new JsonData();
                entry["id"] = card.Key;
                entry["amount"] = card.Value;
                cardlist.Add(entry);
            }
            reply["total"] = cardlist.Count;
            reply["cardlist"] = cardlist;
            return (int)ErrorCode.None;
        }

        #endregion

        #region player/getSettings

        /// <summary>
        /// The keys asked for that this server has: the flags (the features this server runs on
        /// both platforms: the roulette and the side bar's announcement, activity, coupon, about
        /// and website entries; and the player's own), an empty Weibo text and the IAP ratio 10
        /// (no discount). No Weibo flags: no Weibo account reaches this server.
        /// </summary>
        private int _GetSettings(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData keys = _ReadArray(request, "keys");
            List<string> asked = new List<string>();
            if (keys != null)
            {
                for (int i = 0; i < keys.Count; ++i)
                {
                    if (keys[i] != null && keys[i].IsString)
                    {
                        asked.Add((string)keys[i]);
                    }
                }
            }

            if (asked.Contains("Flags"))
            {
                JsonData flags = _NewArray();
                flags.Add("AndroidRoulette");
                flags.Add("IOSRoulette");
                flags.Add("AndroidAmoucement");
                flags.Add("IOSAmoucement");
                flags.Add("AndroidActivity");
                flags.Add("IOSActivity");
                flags.Add("AndroidCoupon");
                flags.Add("IOSCoupon");
                flags.Add("AndroidAbout");
                flags.Add("IOSAbout");
                flags.Add("AndroidWebsite");
                flags.Add("IOSWebsite");
                foreach (string flag in account.Flags)
                {
                    flags.Add(flag);
                }
                reply["Flags"] = flags;
            }
            if (asked.Contains("WeiboFeedContent"))
            {
                reply["WeiboFeedContent"] = string.Empty;
            }
            if (asked.Contains("IAPRatio"))
            {
                reply["IAPRatio"] = 10;
            }
            return (int)ErrorCode.None;
        }

        #endregion

        #region player/GetLoginReward, player/SetLoginRewardGotUntake

        /// <summary>
        /// Starts a new week on Monday, and on the first request of a day stamps the day and gives
        /// its rewards, as LoginGiftPagePanel.ShowSFXInStart credits them on the client: on a
        /// weekday both rewards of entry (weekday), on Sunday the everyday reward of entry 7, and
        /// the week bonus (entry 7's first reward) once all six weekdays are stamped.
        /// </summary>
        private void _StampLoginDay(AccountRecord account)
        {
            DateTime today = DateTime.Now.Date;
            int weekday = ((int)today.DayOfWeek + 6) % 7;   // Monday 0 ... Sunday 6
            string weekStart = today.AddDays(-weekday).ToString("yyyyMMdd");
            if (account.LoginWeekStart != weekStart || account.LoginWeek.Count != 6)
            {
                account.LoginWeekStart = weekStart;
                account.LoginWeek = new List<bool>(new bool[6]);
            }

            string day = today.ToString("yyyyMMdd");
            if (account.LastLoginDay == day)
            {
                return;
            }
            account.LastLoginDay = day;
            account.LoginRewardPending = true;

            LoginRewardTable table = CommonData.Instance.LoginRewardTable;
            if (weekday < 6)
            {
                account.LoginWeek[weekday] = true;
                LoginRewardEntry entry = table.FindEntry(weekday + 1);
                if (entry != null)
                {
                    _AddItem(account, entry.m_RewardID0, entry.m_RewardAmount0);
                    _AddItem(account, entry.m_RewardID1, entry.m_RewardAmount1);
                }
            }
            else
            {
                LoginRewardEntry entry = table.FindEntry(7);
                if (entry != null)
                {
                    _AddItem(account, entry.m_RewardID1, entry.m_RewardAmount1);
                }
            }
            if (account.LoginWeek.Contains(false) == false)
            {
                LoginRewardEntry bonus = table.FindEntry(7);
                if (bonus != null)
                {
                    _AddItem(account, bonus.m_RewardID0, bonus.m_RewardAmount0);
                }
            }
        }

        /// <summary>
        /// The eight flags LoginGiftPagePanel reads: Monday to Saturday stamped, today is Sunday,
        /// today's reward not yet shown.
        /// </summary>
        private static JsonData _LoginRewardData(AccountRecord account)
        {
            JsonData data = _NewArray();
            foreach (bool stamped in account.LoginWeek)
            {
                data.Add(stamped);
            }
            data.Add(DateTime.Now.DayOfWeek == DayOfWeek.Sunday);
            data.Add(account.LoginRewardPending);
            return data;
        }

        private int _GetLoginReward(AccountRecord account, JsonData request, JsonData reply)
        {
            if (account.Exists == false)
            {
                return (int)ErrorCode.Logical;
            }
            _StampLoginDay(account);
            reply["data"] = _LoginRewardData(account);
            // Today's reward is reported once; the client shows it then.
            account.LoginRewardPending = false;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Buys the missed days of this week: the GameSettings "Login" price in gold per day. On a
        /// weekday the missed days are those before today; on Sunday every unstamped weekday.
        /// Each bought day gives the first reward of its entry, and the week bonus is given once
        /// the whole week lies behind (Saturday or Sunday), as LoginGiftPagePanel.SetUpGotUntake
        /// credits it. resultCode 1 is done; 0 (nothing to buy) or 2 (gold short) changes nothing.
        /// </summary>
        private int _SetLoginRewardGotUntake(AccountRecord account, JsonData request, JsonData reply)
        {
            if (account.Exists == false)
            {
                return (int)ErrorCode.Logical;
            }
            _StampLoginDay(account);

            bool sunday = DateTime.Now.DayOfWeek == DayOfWeek.Sunday;
            int lastDay = sunday ? 6 : account.LoginWeek.LastIndexOf(true);
            List<int> missed = new List<int>();
            for (int i = 0; i < lastDay && i < account.LoginWeek.Count; ++i)
            {
                if (account.LoginWeek[i] == false)
                {
                    missed.Add(i);
                }
            }

            JSONObject loginSetting = CommonData.Instance.GameSettings.Get("Login");
            int pricePerDay = loginSetting != null ? (int)loginSetting.n : 0;
            int charge = pricePerDay * missed.Count;

            int resultCode = 1;
            if (missed.Count == 0)
            {
                resultCode = 0;
                charge = 0;
            }
            else if (_TakeCoins(account, GoldCostType, charge) == false)
            {
                resultCode = 2;
                charge = 0;
            }
            else
            {
                LoginRewardTable table = CommonData.Instance.LoginRewardTable;
                foreach (int day in missed)
                {
                    account.LoginWeek[day] = true;
                    LoginRewardEntry entry = table.FindEntry(day + 1);
                    if (entry != null)
                    {
                        _AddItem(account, entry.m_RewardID0, entry.m_RewardAmount0);
                    }
                }
                if (lastDay >= 5)
                {
                    LoginRewardEntry bonus = table.FindEntry(7);
                    if (bonus != null)
                    {
                        _AddItem(account, bonus.m_RewardID0, bonus.m_RewardAmount0);
                    }
                }
            }

            reply["resultCode"] = resultCode;
            reply["charge"] = charge;
            reply["data"] = _LoginRewardData(account);
            return (int)ErrorCode.None;
        }

        #endregion

        #region player/GetNewbieGift, tutorial step

        /// <summary>
        /// The newbie gifts, once per player: resultCode 0 when given, 1 when already taken.
        /// </summary>
        private int _GetNewbieGift(AccountRecord account, JsonData request, JsonData reply)
        {
            if (account.NewbieGiftTaken)
            {
                reply["resultCode"] = 1;
                return (int)ErrorCode.None;
            }
            account.NewbieGiftTaken = true;
            for (int i = 0; i < NewbieGifts.GetLength(0); ++i)
            {
                _AddItem(account, NewbieGifts[i, 0], NewbieGifts[i, 1]);
            }
            reply["resultCode"] = 0;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Keeps the tutorial step the client reached; getPlayer gives it back.
        /// </summary>
        private int _UpdatePlayerTutorialStep(AccountRecord account, JsonData request, JsonData reply)
        {
            account.NewbieTutorialStep = _ReadInt(request, "newbieTutorialStep", account.NewbieTutorialStep);
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// No promotion gifts run on this server: code 2, not for this platform.
        /// </summary>
        private int _GetPromotionGift(AccountRecord account, JsonData request, JsonData reply)
        {
            reply["Code"] = 2;
            return (int)ErrorCode.None;
        }

        #endregion
    }
}
