/*
 * Message for chat/HeartUnLock. It sends an idol id with a heart value and a heart level, and
 * reads back a single photo id into m_PhotoId.
 */
using GLib;



namespace Game
{
    public class HeartUnLock : WebMsg
    {
        public int m_IdolID;
        public int m_Heart;
        public int m_HeartLv;
        public int m_PhotoId;

        public HeartUnLock() : base("chat/HeartUnLock")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("idolid", ref m_IdolID);
                serializer.Serialize("heard", ref m_Heart);
                serializer.Serialize("heardlv", ref m_HeartLv);
            }
            else
            {
                // Only photoID is read; the idol and heart fields keep the values they had when
                // written.
                serializer.Serialize("photoID", ref m_PhotoId);
            }
 
            return true;
        }
    }
}
