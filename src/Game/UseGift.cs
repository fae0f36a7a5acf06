/*
 * Three chat messages for giving items to an idol. UseGift sends the idol, a gift id, an amount
 * and an option string, then reads the idol, gift and amount back over the same fields along with
 * resultCode. UseQuick and UseGiftIdol share one layout: an idol id, a string sent under giftid, a
 * long pass time and a chat id, with an int read back from result. They differ only in path.
 */
using GLib;



namespace Game
{
    public class UseGift : WebMsg
    {
        public int m_IdolID;
        public string m_GiftID = string.Empty;
        public int m_Amount;
        /// <summary>
        /// Sent under the key option and not read back.
        /// </summary>
        public string m_OptionParam = string.Empty;

        public int resultCode;

        public UseGift()
            : base("chat/UseGift")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolID", ref m_IdolID);
                serializer.Serialize("giftID", ref m_GiftID);
                serializer.Serialize("amount", ref m_Amount);
                serializer.Serialize("option", ref m_OptionParam);
            }
            else
            {
                // Reading overwrites the values that were sent, so after a read these fields hold
                // the idol, gift and amount that came back.
                serializer.Serialize("idolID", ref m_IdolID);
                serializer.Serialize("giftID", ref m_GiftID);
                serializer.Serialize("amount", ref m_Amount);
                serializer.Serialize("resultCode", ref resultCode);
            }

            return true;
        }
    }

    public class UseQuick : WebMsg
    {
        public int m_IdolId;
        public string m_Str = string.Empty;
        public long m_PassTime;
        public int m_ChatId;
        public int m_resultCode;

        public UseQuick()
            : base("chat/UseQuick")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolid", ref m_IdolId);
                // m_Str is the value sent under the key giftid.
                serializer.Serialize("giftid", ref m_Str);
                serializer.Serialize("passtime", ref m_PassTime);
                serializer.Serialize("chatid", ref m_ChatId);
            }
            else
            {
                // The result field is read into an int here, while CheckChat reads its result as a
                // bool.
                serializer.Serialize("result", ref m_resultCode);
            }

            return true;
        }
    }

    public class UseGiftIdol : WebMsg
    {
        public int m_IdolId;
        public string m_Str = string.Empty;
        public long m_PassTime;
        public int m_ChatId;
        public int m_resultCode;

        public UseGiftIdol()
            : base("chat/UseGiftIdol")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolid", ref m_IdolId);
                // Same keys as UseQuick; only the path passed to the base constructor differs.
                serializer.Serialize("giftid", ref m_Str);
                serializer.Serialize("passtime", ref m_PassTime);
                serializer.Serialize("chatid", ref m_ChatId);
            }
            else
            {
                serializer.Serialize("result", ref m_resultCode);
            }

            return true;
        }
    }
}
