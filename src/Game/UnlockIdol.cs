/*
 * Four chat messages about idols. UnlockIdol sends an idol id and reads a resultCode.
 * GetUnlockIdolList sends nothing and reads a numeric list of unlocked idol ids.
 * GetChatFavorability sends nothing and keeps the idols field as a raw JSONObject in a private
 * field. SetChatFavorability sends an idol id and a chat id, then reads back the idol id, favor
 * level and favorability.
 */
using GLib;

using System.Collections.Generic;

namespace Game
{
    public class UnlockIdol : WebMsg
    {
        public int m_IdolID;
        public int m_ResultCode;

        public UnlockIdol()
            : base("chat/UnlockIdol")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolID", ref m_IdolID);
            }
            else
            {
                serializer.Serialize("resultCode", ref m_ResultCode);
            }

            return true;
        }
    }

    public class GetUnlockIdolList : WebMsg
    {
        public int m_IdolID;
        public int m_ResultCode;

        /// <summary>
        /// Created with the object and only added to, so repeated reads build up ids.
        /// </summary>
        public List<int> m_UnlockIdolList = new List<int>();
        private JSONObject m_jUnlockIdolList;

        public GetUnlockIdolList() : base("chat/GetUnlockIdolList")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                serializer.Serialize("list", ref m_jUnlockIdolList);

                for (int i = 0; m_jUnlockIdolList != null && i < m_jUnlockIdolList.list.Count; i++)
                {
                    JSONObject obj = m_jUnlockIdolList.list[i] as JSONObject;
                    // Each list element is read as a number and cast to int, so 5.0 becomes 5 and
                    // any fraction is dropped.
                    m_UnlockIdolList.Add((int)obj.n);
                }
            }

            return true;
        }
    }

    public class GetChatFavorability : WebMsg
    {
        private Dictionary<int, int> m_idolToFavorability;
        JSONObject json = new JSONObject();

        public GetChatFavorability() : base("chat/getFavorability")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                // The idols field is stored in the private json field and not parsed any further
                // here.
                serializer.Serialize("idols", ref json);
            }

            return true;
        }
    }

    public class SetChatFavorability : WebMsg
    {
        public int m_IdolID;
        /// <summary>
        /// Starts at 1 before any read.
        /// </summary>
        public int m_FavorLv = 1;
        public int m_ChatID;
        public int m_Favorability;

        public SetChatFavorability() : base("chat/setFavorability")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolID", ref m_IdolID);
                serializer.Serialize("chatID", ref m_ChatID);
            }
            else
            {
                // The read side overwrites m_IdolID with the idol id it receives.
                serializer.Serialize("idolID", ref m_IdolID);
                serializer.Serialize("favorLv", ref m_FavorLv);
                serializer.Serialize("favorability", ref m_Favorability);
            }

            return true;
        }
    }
}
