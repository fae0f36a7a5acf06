using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// What the local server keeps. The records are written with LitJson as they stand, so every
    /// field is public and every list and map starts empty rather than null.
    /// </summary>
    public partial class VirtualServerApp
    {
        /// <summary>
        /// CostType of a price taken from the gold balance; any other CostType is silver.
        /// </summary>
        public const int GoldCostType = 1000;

        /// <summary>
        /// One player's record, "VirtualServer/&lt;account&gt;.json".
        /// </summary>
        public class AccountRecord
        {
            public int Account;
            /// <summary>
            /// False until player/createPlayer; getPlayer answers exists:false until then.
            /// </summary>
            public bool Exists;
            public long CreateTime;
            public string Name = string.Empty;
            public string Birthday = string.Empty;
            public string BloodType = string.Empty;
            public int Type;

            public int Level = 1;
            public int Exp;
            public int Stamina;
            public int MaxStamina = 3;
            public long StaminaLastUpdateTime;
            public int SilverCoin;
            public int GoldCoin;
            public int FriendshipValue;
            public int RealGachaCount;
            public int NewbieTutorialStep;
            public int NewbieTutorialIdol;
            public bool NewbieGiftTaken;

            public string DailyDate = string.Empty;
            public int DailyShareCount;
            public int DailyIdolCallCount;
            /// <summary>
            /// Seconds played today before the current stretch of play, and when that stretch
            /// began (0 while the game is in the background): the anti-addiction play time.
            /// </summary>
            public long PlayedSeconds;
            public long PlaySince;

            /// <summary>
            /// The card album: item id (as text) to amount. Items 4 to 9999, voices, audio and
            /// photos; silver, gold and stamina are the balances above.
            /// </summary>
            public Dictionary<string, int> Cards = new Dictionary<string, int>();
            /// <summary>
            /// Idol pictures bought with UnlockIdolPic (BoysShow ids).
            /// </summary>
            public List<string> Photos = new List<string>();

            public List<int> UnlockIdols = new List<int>();
            public List<IdolRecord> Idols = new List<IdolRecord>();
            public List<ChatRecord> Chats = new List<ChatRecord>();
            public List<ChatGiftRecord> ChatGifts = new List<ChatGiftRecord>();

            public List<MailRecord> Mails = new List<MailRecord>();
            public int LastMailIndex;
            /// <summary>
            /// The promotion codes this player has redeemed.
            /// </summary>
            public List<string> PromoCodes = new List<string>();

            /// <summary>
            /// The six weekday stamps (Monday to Saturday) of the week that began on LoginWeekStart.
            /// </summary>
            public List<bool> LoginWeek = new List<bool>();
            public string LoginWeekStart = string.Empty;
            public string LastLoginDay = string.Empty;
            /// <summary>
            /// Today's login reward was given and not yet reported to the client.
            /// </summary>
            public bool LoginRewardPending;

            /// <summary>
            /// Lottery id (as text) to the time stamp from which its free draw is open again.
            /// </summary>
            public Dictionary<string, long> FreeGachaTimes = new Dictionary<string, long>();

            /// <summary>
            /// Event rewards waiting in the gift box until DrawRandomReward hands them out.
            /// </summary>
            public List<RewardRecord> PendingRewards = new List<RewardRecord>();

            /// <summary>
            /// This player's part in each event, by activity id (as text).
            /// </summary>
            public Dictionary<string, EventRecord> Events = new Dictionary<string, EventRecord>();
            /// <summary>
            /// This player's gather support, by idol id (as text).
            /// </summary>
            public Dictionary<string, SupportRecord> Support = new Dictionary<string, SupportRecord>();
            /// <summary>
            /// Predictions that came true in a row.
            /// </summary>
            public int PredictionWins;

            public List<string> Flags = new List<string>();
        }

        public class IdolRecord
        {
            public int IdolID;
            public int HeartLv = 1;
            public int HeartExp;
        }

        /// <summary>
        /// One talk event as LoadChat hands it back.
        /// </summary>
        public class ChatRecord
        {
            public int IdolID;
            public int ChatID;
            public int HeartLv = 1;
            public int Heart;
            public string PlayerAns = string.Empty;
            public long CreatTime;
            public long PlayerAnsTime;
        }

        /// <summary>
        /// One sticker, voice or quick line sent into a chat.
        /// </summary>
        public class ChatGiftRecord
        {
            public int IdolID;
            public int ChatID;
            public string Data = string.Empty;
            public long PassTime;
        }

        /// <summary>
        /// One mail. The texts are kept plain and hex-encoded on the way out, as the inbox reader
        /// decodes them. AttachmentGot is 0 (not taken) or 2 (taken).
        /// </summary>
        public class MailRecord
        {
            public int Index;
            public int SenderID;
            public string Sender = string.Empty;
            public string Receiver = string.Empty;
            public string Title = string.Empty;
            public string Context = string.Empty;
            public long TimeSend;
            public long TimeRead;
            public int AttachmentGot;
            public int AttachmentType;
            public int AttachmentID;
            public int Attachment;
        }

        public class RewardRecord
        {
            public int ID;
            public int Amount;
        }

        /// <summary>
        /// A player's part in one event: per idol (id as text), and the count of actions that
        /// earns the event's rewards.
        /// </summary>
        public class EventRecord
        {
            public Dictionary<string, EventIdolRecord> Idols = new Dictionary<string, EventIdolRecord>();
            public int Actions;
            /// <summary>
            /// The prediction of this event has been judged into PredictionWins.
            /// </summary>
            public bool WinsCounted;
        }

        public class EventIdolRecord
        {
            public bool Scored;
            public int Score;
            public int Support;
            public int Cost;
            public bool Predicted;
            public int PredictionItem1 = -1;
            public int PredictionItem2 = -1;
        }

        public class SupportRecord
        {
            public int SupportValue;
            public int GiftSent;
            public int GoldSpent;
            public int GatherCount;
        }

        /// <summary>
        /// What the players of this server share, "VirtualServer/world.json".
        /// </summary>
        public class WorldRecord
        {
            /// <summary>
            /// The last account number given out.
            /// </summary>
            public int LastAccount = 10000;
            /// <summary>
            /// Totals per event (activity id as text) and idol (id as text).
            /// </summary>
            public Dictionary<string, Dictionary<string, EventTotalRecord>> Events = new Dictionary<string, Dictionary<string, EventTotalRecord>>();
            /// <summary>
            /// Gather abilities per idol over every gather event.
            /// </summary>
            public Dictionary<string, AbilityRecord> Abilities = new Dictionary<string, AbilityRecord>();
            /// <summary>
            /// Gather support per idol (id as text), then per account (as text).
            /// </summary>
            public Dictionary<string, Dictionary<string, int>> Supporters = new Dictionary<string, Dictionary<string, int>>();
            /// <summary>
            /// Player names, by account (as text), for the marquee.
            /// </summary>
            public Dictionary<string, string> Names = new Dictionary<string, string>();
            public List<MarqueeRecord> Marquee = new List<MarqueeRecord>();
        }

        public class EventTotalRecord
        {
            public int Support;
            public int Cost;
            public int TotalScores;
            public int ScoredCount;
            public AbilityRecord Ability = new AbilityRecord();
            public int PredictionTotals;
            public List<int> PredictionOptions = new List<int>();
            /// <summary>
            /// The option that came true once the prediction closed; 0 before.
            /// </summary>
            public int PredictionResult;
        }

        public class AbilityRecord
        {
            public int Beauty;
            public int Fashion;
            public int Vital;
            public int Action;
        }

        /// <summary>
        /// One gather gift for the marquee: the goods (1 to 4), the idol and who sent it.
        /// </summary>
        public class MarqueeRecord
        {
            public int Goods;
            public int IdolID;
            public int Account;
            public int Count;
            public long Time;
        }
    }
}
