using System;
using System.Collections.Generic;
using LitJson;

namespace Game
{
    /// <summary>
    /// Everything that moves coins or rolls prizes: gacha, the product purchases, the daily store,
    /// the bank, the roulette, the gift box and the random rewards. Store verification answers
    /// unpaid: nobody pays this server, so no stones are ever credited for money.
    /// </summary>
    public partial class VirtualServerApp
    {
        /// <summary>
        /// The gift box item; DrawRandomReward opens these.
        /// </summary>
        private const int GiftBoxItemID = 18;
        /// <summary>
        /// The roulette ticket item; DrawRouletteReward spends one.
        /// </summary>
        private const int RouletteTicketItemID = 19;
        /// <summary>
        /// The day's shares that earn a reward, as ShareView counts them down ("ShareGiftPerDay").
        /// </summary>
        private const int SharesPerDay = 10;

        /// <summary>
        /// One product of the bank: what the real server's product list held.
        /// </summary>
        private class ProductEntry
        {
            public string m_ID;
            public int m_Number;
            public int m_Price;
            public string m_Icon;
            public int m_SaleState;

            public ProductEntry(string id, int number, int price, string icon, int saleState)
            {
                m_ID = id;
                m_Number = number;
                m_Price = price;
                m_Icon = icon;
                m_SaleState = saleState;
            }
        }

        /// <summary>
        /// Stone packs sold for real money (number of stones, price in yuan). Every store sells the
        /// same packs; the stones come only through a paid store verification, which this server
        /// never sees.
        /// </summary>
        private static readonly ProductEntry[] StoneProducts = new ProductEntry[]
        {
            new ProductEntry("f4.stone.60", 60, 6, "F4_p139", 0),
            new ProductEntry("f4.stone.300", 300, 30, "F4_p139", 0),
            new ProductEntry("f4.stone.680", 680, 68, "F4_p139", 0),
            new ProductEntry("f4.stone.1280", 1280, 128, "F4_p139", 1),
            new ProductEntry("f4.stone.3280", 3280, 328, "F4_p139", 2),
            new ProductEntry("f4.stone.6480", 6480, 648, "F4_p139", 2),
        };

        /// <summary>
        /// Silver packs sold for stones (number of silver, price in stones).
        /// </summary>
        private static readonly ProductEntry[] MoneyProducts = new ProductEntry[]
        {
            new ProductEntry("f4.money.1000", 1000, 10, "F4_p140", 0),
            new ProductEntry("f4.money.5500", 5500, 50, "F4_p140", 0),
            new ProductEntry("f4.money.12000", 12000, 100, "F4_p140", 1),
            new ProductEntry("f4.money.40000", 40000, 300, "F4_p140", 2),
        };

        #region gacha/getGacha, gacha/getFreeGachaTime

        /// <summary>
        /// The prizes of a lottery, item id to rate: the Prizes column of its CashaponGroup row,
        /// "itemID:rate" joined by ';'.
        /// </summary>
        private static Dictionary<int, int> _GachaPool(int lotteryID)
        {
            Dictionary<int, int> pool = new Dictionary<int, int>();
            foreach (string prize in CommonData.Instance.cashaponGroup.Data[lotteryID].m_Prizes.Split(';'))
            {
                string[] itemRate = prize.Split(':');
                pool[int.Parse(itemRate[0])] = int.Parse(itemRate[1]);
            }
            return pool;
        }

        /// <summary>
        /// True when an idol voice, audio or photo is already held, which the client turns into
        /// gold instead (InLotteryPage.CheckCashaBeGet).
        /// </summary>
        private static bool _IsHeldMedia(AccountRecord account, int itemID)
        {
            return itemID > 1000000 && itemID <= 5000000 && _CardAmount(account, itemID) > 0;
        }

        /// <summary>
        /// Draws num prizes (1, or 11 for the ten-draw) from a lottery on sale in the CashaponGroup
        /// table. A single draw is free once the lottery's free time has come, as the client
        /// judges it; the free time then moves Countdown seconds on. Otherwise the price is
        /// Diamond_1/Diamond_10 in gold when the lottery has no silver price (Gold_1 0), else
        /// Gold_1/Gold_10 in silver, as InLotteryPage charges. The prizes are credited here as the
        /// client credits them: a media item already held becomes Diamond_1 / 3 gold, anything
        /// else goes into the album, and every prize brings one of the lottery's Item. A short
        /// balance is refused with ErrorCode.Logical and nothing drawn.
        /// </summary>
        private int _GetGacha(AccountRecord account, JsonData request, JsonData reply)
        {
            int lotteryID = _ReadInt(request, "gachatype", 0);
            int num = _ReadInt(request, "num", 1);
            CashaponGroupTable table = CommonData.Instance.cashaponGroup;

            reply["silverCoinCharge"] = 0;
            reply["goldCoinCharge"] = 0;
            reply["gachaList"] = _NewArray();

            if (table.Get_OnLineLottery().Contains(lotteryID) == false || table.Get_DTStartTime(lotteryID) > DateTime.Now || (num != 1 && num != 10 && num != 11))
            {
                return (int)ErrorCode.Logical;
            }

            long now = _Now;
            bool free = num == 1 && _FreeGachaTime(account, lotteryID) <= now;
            bool priceInGold = table.Get_Gold_1(lotteryID) == 0;
            int price = 0;
            if (free == false)
            {
                if (priceInGold)
                {
                    price = num == 1 ? table.Get_Diamond_1(lotteryID) : table.Get_Diamond_10(lotteryID);
                }
                else
                {
                    price = num == 1 ? table.Get_Gold_1(lotteryID) : table.Get_Gold_10(lotteryID);
                }
            }

            if (_TakeCoins(account, priceInGold ? GoldCostType : 0, price) == false)
            {
                return (int)ErrorCode.Logical;
            }
            if (free)
            {
                account.FreeGachaTimes[lotteryID.ToString()] = now + table.Get_Countdown(lotteryID);
            }
            // The tutorial's draw comes after its gift (step 7) and shows the prize at step 14: a
            // player who starts again from there goes on as LoginPage resumes steps 14 to 16.
            if (account.NewbieTutorialStep == 7)
            {
                account.NewbieTutorialStep = 14;
            }

            Dictionary<int, int> pool = _GachaPool(lotteryID);
            List<int> prizes = new List<int>(pool.Keys);
            List<int> weights = new List<int>(pool.Values);
            JsonData gachaList = _NewArray();
            for (int i = 0; i < num; ++i)
            {
                int index = _RollWeighted(weights);
                if (index < 0)
                {
                    break;
                }
                int prize = prizes[index];
                gachaList.Add(prize);

                if (_IsHeldMedia(account, prize))
                {
                    account.GoldCoin += table.Get_Diamond_1(lotteryID) / 3;
                }
                else
                {
                    _AddItem(account, prize, 1);
                }
            }
            _AddItem(account, table.Get_Item(lotteryID), gachaList.Count);

            reply["silverCoinCharge"] = priceInGold ? 0 : price;
            reply["goldCoinCharge"] = priceInGold ? price : 0;
            reply["gachaList"] = gachaList;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// For every lottery on sale, when its next draw is free (0: now).
        /// </summary>
        private int _GetFreeGachaTime(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData list = _NewArray();
            foreach (int lotteryID in CommonData.Instance.cashaponGroup.Get_OnLineLottery())
            {
                JsonData entry = new JsonData();
                entry["gachaId"] = lotteryID;
                entry["freeGachaTime"] = _FreeGachaTime(account, lotteryID);
                list.Add(entry);
            }
            reply["list"] = list;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// When the free draw of a lottery opens again; 0 (open now) before the first one.
        /// </summary>
        private static long _FreeGachaTime(AccountRecord account, int lotteryID)
        {
            long time = 0;
            account.FreeGachaTimes.TryGetValue(lotteryID.ToString(), out time);
            return time;
        }

        #endregion

        #region store/purchaseProduct

        /// <summary>
        /// Pays for something in the game with gold or silver and gives it. The price is the
        /// table's where a table sets it (GameSettings Hurry, ReStory, ReChapter, ReCharge, Card,
        /// CallNow, CallBack; FavorPic; BoysShow), else (a chat option, priced by the chat's own
        /// row) the Cost the client sends, in its CostType (1000 gold, anything else silver). result Success, Duplicated (a photo already bought,
        /// nothing taken) or Error (balance short or nothing to buy); param is the CostType and
        /// coin the new balance of that currency, as MessageHandler sets it.
        /// </summary>
        /// <summary>
        /// The products priced in gold by a GameSettings key.
        /// </summary>
        private static readonly Dictionary<ProductType, string> SettingPrices = new Dictionary<ProductType, string>
        {
            { ProductType.ChatHurry, "Hurry" },
            { ProductType.ChatReplayStory, "ReStory" },
            { ProductType.ChatReplayChapter, "ReChapter" },
            { ProductType.ChatRecoverBattery, "ReCharge" },
            { ProductType.UnlockIdolInfo, "Card" },
            { ProductType.IdolCallNow, "CallNow" },
            { ProductType.IdolCallBack, "CallBack" },
        };

        private int _PurchaseProduct(AccountRecord account, JsonData request, JsonData reply)
        {
            ProductType type = (ProductType)_ReadInt(request, "type", 0);
            JsonData parameter = request.ContainsKey("parameter") ? request["parameter"] : null;
            int cost = _ReadInt(parameter, "Cost", 0);
            int costType = _ReadInt(parameter, "CostType", GoldCostType);

            PurchaseProductResult result = PurchaseProductResult.Success;
            switch (type)
            {
                case ProductType.ChatPic:
                    cost = _ChatPicCost(_ReadInt(parameter, "GiftId", 0), _ReadInt(parameter, "Amount", 0));
                    costType = GoldCostType;
                    if (cost <= 0)
                    {
                        result = PurchaseProductResult.Error;
                    }
                    break;
                case ProductType.UnlockIdolPic:
                    string photoID = _ReadString(parameter, "PhotoID", string.Empty);
                    costType = GoldCostType;
                    if (CommonData.Instance.boysShowTable.CanOpen(photoID) == false || CommonData.Instance.boysShowTable.Get_PayType(photoID) != 2)
                    {
                        result = PurchaseProductResult.Error;
                    }
                    else if (account.Photos.Contains(photoID))
                    {
                        result = PurchaseProductResult.Duplicated;
                        cost = 0;
                    }
                    else
                    {
                        cost = CommonData.Instance.boysShowTable.Get_Amount(photoID);
                    }
                    break;
                case ProductType.ChatOption:
                    break;
                default:
                    string setting;
                    if (SettingPrices.TryGetValue(type, out setting))
                    {
                        cost = _SettingOr(setting, cost);
                        costType = GoldCostType;
                    }
                    else
                    {
                        result = PurchaseProductResult.Error;
                    }
                    break;
            }

            if (result == PurchaseProductResult.Success && _TakeCoins(account, costType, cost) == false)
            {
                result = PurchaseProductResult.Error;
            }

            if (result == PurchaseProductResult.Success)
            {
                switch (type)
                {
                    case ProductType.ChatRecoverBattery:
                        account.Stamina = Math.Max(account.Stamina, account.MaxStamina);
                        account.StaminaLastUpdateTime = _Now;
                        break;
                    case ProductType.ChatReplayStory:
                        _ReplayStory(account, _ReadInt(parameter, "IdolId", 0));
                        break;
                    case ProductType.ChatReplayChapter:
                        _ReplayChapter(account, _ReadInt(parameter, "IdolId", 0));
                        break;
                    case ProductType.UnlockIdolInfo:
                        _AddCard(account, (int)RewardType.IdolFragment, 1);
                        break;
                    case ProductType.ChatPic:
                        _AddItem(account, _ReadInt(parameter, "GiftId", 0), _ReadInt(parameter, "Amount", 0));
                        break;
                    case ProductType.UnlockIdolPic:
                        account.Photos.Add(_ReadString(parameter, "PhotoID", string.Empty));
                        // The photo's card goes into the album too: GetCardAlbum is where the
                        // client finds its bought photos again (PlayerData.AddCards).
                        foreach (GiftList item in CommonData.Instance.GiftListTable.Data.Values)
                        {
                            if (item.m_ID > 3000000 && item.m_ItemName == _ReadString(parameter, "PhotoID", string.Empty))
                            {
                                _AddCard(account, item.m_ID, 1);
                            }
                        }
                        break;
                    case ProductType.IdolCallNow:
                    case ProductType.IdolCallBack:
                        account.DailyIdolCallCount++;
                        break;
                }
            }

            reply["result"] = (int)result;
            reply["type"] = (int)type;
            reply["price"] = result == PurchaseProductResult.Error ? 0 : cost;
            reply["param"] = costType;
            reply["coin"] = costType == GoldCostType ? account.GoldCoin : account.SilverCoin;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// A number of GameSettings, or the default when the setting is missing.
        /// </summary>
        private static int _SettingOr(string key, int defaultVal)
        {
            JSONObject setting = CommonData.Instance.GameSettings.Get(key);
            return setting != null ? (int)setting.n : defaultVal;
        }

        /// <summary>
        /// The gold price of gift pictures bought in chat: the FavorPic row that sells the gift
        /// costs its Cost each, and five come for the price of four (TalkwindowPage's buy box).
        /// 0 when no row sells the gift or no amount is asked.
        /// </summary>
        private static int _ChatPicCost(int giftID, int amount)
        {
            foreach (FavorPicEntry entry in CommonData.Instance.favorpicTable.Data.Values)
            {
                if (entry.m_GiftId == giftID && amount > 0)
                {
                    return entry.m_Cost * 4 * (amount / 5) + entry.m_Cost * (amount % 5);
                }
            }
            return 0;
        }

        #endregion

        #region daily store (PurchaseStoreProduct)

        /// <summary>
        /// Buys amount of a daily store row: type 1 rows cost GoldPrice silver each, the others
        /// StonePrice gold each, at Discount tenths while the row's dated window holds, as
        /// DailyLotteryStoreSlot prices them. Purchase_Success takes the coins (iCharge) and gives
        /// the items; Purchase_Failed when the balance is short; Purchase_Discount_Timeout when the
        /// client's unit price is no longer the price (the discount ended).
        /// </summary>
        private int _PurchaseStoreProduct(AccountRecord account, JsonData request, JsonData reply)
        {
            int storeID = _ReadInt(request, "storeId", 0);
            int amount = _ReadInt(request, "amount", 0);
            int clientPrice = _ReadInt(request, "price", 0);

            reply["charge"] = 0;
            StoreEntry entry;
            if (CommonData.Instance.StoreTable.GetData().TryGetValue(storeID, out entry) == false || entry.m_IsHide || amount <= 0 || amount > 99)
            {
                reply["resultCode"] = (int)PurchaseStoreProduct.eResultCode.Purchase_Failed;
                return (int)ErrorCode.None;
            }

            bool silver = entry.m_Type == 1;
            int price = silver ? entry.m_GoldPrice : entry.m_StonePrice;
            DateTime now = DateTime.Now;
            if (entry.m_Discount != 0 && entry.m_HasDate && now > entry.m_StartTime && now < entry.m_EndTime)
            {
                price = price * entry.m_Discount / 10;
            }

            if (clientPrice != price)
            {
                reply["resultCode"] = (int)PurchaseStoreProduct.eResultCode.Purchase_Discount_Timeout;
                return (int)ErrorCode.None;
            }

            int charge = price * amount;
            if (_TakeCoins(account, silver ? 0 : GoldCostType, charge) == false)
            {
                reply["resultCode"] = (int)PurchaseStoreProduct.eResultCode.Purchase_Failed;
                return (int)ErrorCode.None;
            }
            _AddItem(account, entry.m_ItemID, amount);

            reply["resultCode"] = (int)PurchaseStoreProduct.eResultCode.Purchase_Success;
            reply["charge"] = charge;
            return (int)ErrorCode.None;
        }

        #endregion

        #region store/itemlist, store/itemListPurchaseMoney, store/purchaseMoney

        /// <summary>
        /// The stone packs, listed once for every store this game sells through: each payment
        /// kind that GameSettings "OperatorPayments" names, for any operator and platform. The
        /// bank page shows the whole list, so a store is listed once.
        /// </summary>
        private int _GetStoreItemList(AccountRecord account, JsonData request, JsonData reply)
        {
            List<PaymentKind> kinds = new List<PaymentKind>();
            foreach (JSONObject platforms in CommonData.Instance.GameSettings.Get("OperatorPayments").list)
            {
                foreach (JSONObject payments in platforms.list)
                {
                    foreach (JSONObject payment in payments.list)
                    {
                        PaymentKind kind = (PaymentKind)Enum.Parse(typeof(PaymentKind), payment.str, true);
                        if (kinds.Contains(kind) == false)
                        {
                            kinds.Add(kind);
                        }
                    }
                }
            }

            JsonData list = _NewArray();
            foreach (PaymentKind kind in kinds)
            {
                foreach (ProductEntry product in StoneProducts)
                {
                    JsonData entry = _ProductJson(product);
                    entry["type"] = (int)kind;
                    list.Add(entry);
                }
            }
            reply["list"] = list;
            return (int)ErrorCode.None;
        }

        private static JsonData _ProductJson(ProductEntry product)
        {
            JsonData entry = new JsonData();
            entry["ProductID"] = product.m_ID;
            entry["number"] = product.m_Number;
            entry["price"] = product.m_Price;
            entry["icon"] = product.m_Icon;
            entry["saleState"] = product.m_SaleState;
            return entry;
        }

        private int _GetItemListPurchaseMoney(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData list = _NewArray();
            foreach (ProductEntry product in MoneyProducts)
            {
                list.Add(_ProductJson(product));
            }
            reply["list"] = list;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Changes stones for silver: the pack's price in gold is taken and its silver given. The
        /// client judges the purchase by the error code, so an unknown pack or a short balance is
        /// refused with ErrorCode.Logical (result Error) and changes nothing.
        /// </summary>
        private int _PurchaseMoney(AccountRecord account, JsonData request, JsonData reply)
        {
            string productID = _ReadString(request, "productId", string.Empty);
            ProductEntry product = Array.Find(MoneyProducts, delegate(ProductEntry x) { return x.m_ID == productID; });

            reply["productId"] = productID;
            reply["type"] = (int)PaymentKind.None;
            if (product == null || _TakeCoins(account, GoldCostType, product.m_Price) == false)
            {
                reply["result"] = (int)PurchaseMoneyResult.Error;
                reply["number"] = 0;
                reply["price"] = 0;
                return (int)ErrorCode.Logical;
            }
            account.SilverCoin += product.m_Number;

            reply["result"] = 0;
            reply["number"] = product.m_Number;
            reply["price"] = product.m_Price;
            return (int)ErrorCode.None;
        }

        #endregion

        #region store/verify, store/verifyFeedback

        /// <summary>
        /// No store receipt reaches this server and nobody has paid: the purchase is refused
        /// (ErrorCode.Logical, as the bank pages read a refusal) and no stones are credited.
        /// </summary>
        private int _VerifyIAP(AccountRecord account, JsonData request, JsonData reply)
        {
            reply["success"] = false;
            reply["number"] = 0;
            reply["productID"] = string.Empty;
            reply["basicNum"] = 0;
            return (int)ErrorCode.Logical;
        }

        /// <summary>
        /// Unpaid, as store/verify: status Failed, no gold.
        /// </summary>
        private int _VerifyFeedback(AccountRecord account, JsonData request, JsonData reply)
        {
            reply["status"] = (int)VerifyFeedbackMsg.Result.Failed;
            reply["number"] = 0;
            reply["goldcoins"] = account.GoldCoin;
            reply["productID"] = string.Empty;
            reply["basicNum"] = 0;
            return (int)ErrorCode.None;
        }

        #endregion

        #region vote/DrawRouletteReward, vote/GetRandomReward, DrawRandomReward

        /// <summary>
        /// Spends one roulette ticket (item 19) and rolls a Roulette row by its Probability; the
        /// row's item (Count of ItemID) is credited here, as the client credits nothing, and the
        /// row's id returned. Row 9 is the empty slot. Without a ticket, ErrorCode.Logical.
        /// </summary>
        private int _DrawRouletteReward(AccountRecord account, JsonData request, JsonData reply)
        {
            if (_CardAmount(account, RouletteTicketItemID) <= 0)
            {
                return (int)ErrorCode.Logical;
            }

            List<RouletteInfo> rows = new List<RouletteInfo>(CommonData.Instance.RouletteTable.Data.Values);
            List<int> weights = rows.ConvertAll(delegate(RouletteInfo x) { return x.m_Probability; });
            int index = _RollWeighted(weights);
            if (index < 0)
            {
                return (int)ErrorCode.Logical;
            }

            _AddCard(account, RouletteTicketItemID, -1);
            RouletteInfo row = rows[index];
            if (row.m_ItemID == 3)
            {
                _RefreshStamina(account);
                account.Stamina += row.m_Count;
            }
            else if (row.m_Count > 0)
            {
                _AddItem(account, row.m_ItemID, row.m_Count);
            }
            reply["rouletteid"] = row.m_ID;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// One roll of the RandomReward row asked for (3 sharing, 11 a duplicate voice), credited
        /// here as the client credits the first entry. A share counts toward the day's shares;
        /// once they are used up a share gets nothing, ErrorCode.Logical.
        /// </summary>
        private int _GetRandomReward(AccountRecord account, JsonData request, JsonData reply)
        {
            int rewardID = _ReadInt(request, "rewardID", 0);
            List<RewardRecord> rewards = new List<RewardRecord>();
            RewardRecord reward = rewardID == 3 && account.DailyShareCount >= SharesPerDay ? null : _RollRandomReward(rewardID);
            if (reward == null)
            {
                reply["rewardList"] = _RewardListJson(rewards);
                return (int)ErrorCode.Logical;
            }

            _AddItem(account, reward.ID, reward.Amount);
            rewards.Add(reward);
            if (rewardID == 3)
            {
                account.DailyShareCount++;
            }
            reply["rewardList"] = _RewardListJson(rewards);
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Opens the gift box: hands out every event reward waiting in it, and opens up to
        /// drawCount gift boxes (item 18) the player holds, each a roll of RandomReward row 18 (or
        /// row 1 when there is no row 18). Everything handed out is credited here, as the client
        /// credits the list.
        /// </summary>
        private int _DrawRandomReward(AccountRecord account, JsonData request, JsonData reply)
        {
            int drawCount = _ReadInt(request, "drawCount", 0);
            int boxes = Math.Min(Math.Max(0, drawCount), _CardAmount(account, GiftBoxItemID));
            int rewardRow = CommonData.Instance.RandomRewardTable.FindEntry(GiftBoxItemID) != null ? GiftBoxItemID : 1;

            List<RewardRecord> rewards = new List<RewardRecord>(account.PendingRewards);
            account.PendingRewards.Clear();

            _AddCard(account, GiftBoxItemID, -boxes);
            for (int i = 0; i < boxes; ++i)
            {
                RewardRecord reward = _RollRandomReward(rewardRow);
                if (reward != null)
                {
                    rewards.Add(reward);
                }
            }

            foreach (RewardRecord reward in rewards)
            {
                _AddItem(account, reward.ID, reward.Amount);
            }
            reply["rewardList"] = _RewardListJson(rewards);
            return (int)ErrorCode.None;
        }

        #endregion
    }
}
