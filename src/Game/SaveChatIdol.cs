/*
 * Two write-only chat messages that save chat progress. SaveChatIdol sends an idol id, a chat id
 * and a long creation time to chat/SaveNewChat. SaveChatPlayer sends the player's answer and its
 * time, plus heart and heart level, to chat/SaveChatPlayerAns. Neither reads any field back.
 */
using GLib;



namespace Game
{
    public class SaveChatIdol : WebMsg
    {
        public int m_idolid;
        public int m_Chatid;
        /// <summary>
        /// Stored as long, so it can hold values beyond the int range.
        /// </summary>
        public long m_Creattime;

        public SaveChatIdol() : base("chat/SaveNewChat")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolid", ref m_idolid);
                serializer.Serialize("chatid", ref m_Chatid);
                serializer.Serialize("creattime", ref m_Creattime);
            }
            else
            {

            }

            return true;
        }
    }

    public class SaveChatPlayer : WebMsg
    {
        public int m_idolid;
        public int m_Chatid;
        public int m_heartlv;
        public int m_heart;
        /// <summary>
        /// Starts as an empty string rather than null, so an answer that was never set is written
        /// as empty text.
        /// </summary>
        public string m_playerans = string.Empty;
        public long m_playeranstime;

        public SaveChatPlayer()
            : base("chat/SaveChatPlayerAns")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolid", ref m_idolid);
                serializer.Serialize("chatid", ref m_Chatid);
                serializer.Serialize("heartlv", ref m_heartlv);
                serializer.Serialize("heart", ref m_heart);
                serializer.Serialize("playerans", ref m_playerans);
                serializer.Serialize("playeranstime", ref m_playeranstime);

            }
            else
            {

            }

            return true;
        }
    }
}
