// Stand-in for the Umeng game analytics plug-in (Umeng.Analytics, Umeng.GA and its enums). Nothing
// is sent anywhere: each event it is given is written as one line of text to Analytics.Events,
// the call's name followed by its arguments, e.g. "Pay 6 Source9 60".
using System.Collections.Generic;
using System.Globalization;

namespace Umeng
{
    public class Analytics
    {
        /// <summary>
        /// Every event given, in order.
        /// </summary>
        public static List<string> Events = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("StartWithAppKeyAndChannelId", appKey, channelId);
        }

        public static void Event(string eventId)
        {
            Record("Event", eventId);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Record("Event", eventId, MiniJSON.Json.Serialize(attributes));
        }

        protected static void Record(params object[] parts)
        {
            string[] texts = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                texts[i] = System.Convert.ToString(parts[i], CultureInfo.InvariantCulture);
            }
            Events.Add(string.Join(" ", texts));
        }
    }

    public class GA : Analytics
    {
        public enum Gender
        {
            Unknown = 0,
            Male = 1,
            Female = 2
        }

        /// <summary>
        /// The SDK's payment channel codes.
        /// </summary>
        public enum PaySource
        {
            AppStore = 1,
            支付宝 = 2,
            网银 = 3,
            财付通 = 4,
            移动 = 5,
            联通 = 6,
            电信 = 7,
            Paypal = 8,
            Source9 = 9,
            Source10 = 10,
            Source11 = 11,
            Source12 = 12,
            Source13 = 13,
            Source14 = 14,
            Source15 = 15,
            Source16 = 16,
            Source17 = 17,
            Source18 = 18,
            Source19 = 19,
            Source20 = 20
        }

        /// <summary>
        /// The SDK's bonus source codes.
        /// </summary>
        public enum BonusSource
        {
            玩家赠送 = 1,
            Source2 = 2,
            Source3 = 3,
            Source4 = 4,
            Source5 = 5,
            Source6 = 6,
            Source7 = 7,
            Source8 = 8,
            Source9 = 9,
            Source10 = 10
        }

        public static void Pay(double cash, PaySource source, double coin)
        {
            Record("Pay", cash, source, coin);
        }

        public static void Pay(double cash, PaySource source, string item, int amount, double price)
        {
            Record("Pay", cash, source, item, amount, price);
        }

        public static void Buy(string item, int amount, double price)
        {
            Record("Buy", item, amount, price);
        }

        public static void Use(string item, int amount, double price)
        {
            Record("Use", item, amount, price);
        }

        public static void StartLevel(string level)
        {
            Record("StartLevel", level);
        }

        public static void FinishLevel(string level)
        {
            Record("FinishLevel", level);
        }

        public static void FailLevel(string level)
        {
            Record("FailLevel", level);
        }

        public static void SetUserLevel(string level)
        {
            Record("SetUserLevel", level);
        }

        public static void SetUserInfo(string userId, Gender gender, int age, string platform)
        {
            Record("SetUserInfo", userId, gender, age, platform);
        }

        public static void Bonus(double coin, BonusSource source)
        {
            Record("Bonus", coin, source);
        }

        public static void Bonus(string item, int amount, double price, BonusSource source)
        {
            Record("Bonus", item, amount, price, source);
        }
    }
}
