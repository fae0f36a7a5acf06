/*
 * Two chat messages. LoadChat sends nothing and keeps three incoming sections as raw JSONObject
 * values for callers to parse. CheckChat turns its m_CheckData text into JSON, sends it as
 * checkdata, and reads back a bool result.
 */
using GLib;



namespace Game
{
    public class LoadChat : WebMsg
    {
        public JSONObject m_LoadChat = new JSONObject();
        public JSONObject m_LoadGift = new JSONObject();

        public JSONObject m_IdolData = new JSONObject();

        public LoadChat()
            : base("chat/LoadChat")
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
                // The sections are stored unparsed, so their layout is handled by whatever code
                // reads these fields.
                serializer.Serialize("chatdata", ref m_LoadChat);
                serializer.Serialize("chatgift", ref m_LoadGift);
                serializer.Serialize("idoldata", ref m_IdolData);

            }

            return true;
        }
    }

    public class CheckChat : WebMsg
    {
        public bool m_result;
        public string m_CheckData = string.Empty;

        public CheckChat()
            : base("chat/CheckChat")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                // m_CheckData must hold JSON text, because it is parsed into a JSONObject before
                // being written.
                JSONObject json = new JSONObject(m_CheckData);
                serializer.Serialize("checkdata", ref json);
            }
            else
            {
                serializer.Serialize("result", ref m_result);

            }

            return true;
        }
    }
}
