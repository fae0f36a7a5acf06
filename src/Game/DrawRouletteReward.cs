/*
 * Message for the vote/DrawRouletteReward path. In write mode it sends no fields. In read mode it
 * fills m_RouletteID from the rouletteid field and returns true.
 */
using GLib;


namespace Game
{
    public class DrawRouletteReward : WebMsg
    {
        public int m_RouletteID;

        public DrawRouletteReward()
            : base("vote/DrawRouletteReward")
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
                // 轮盘ID
                serializer.Serialize("rouletteid", ref m_RouletteID);
            }

            return true;
        }
    }
}
