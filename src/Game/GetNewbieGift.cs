/*
 * Message for player/GetNewbieGift that sends no fields and reads only resultCode. Its Serialize
 * names the GLib serializer type in full because only UnityEngine is imported.
 */
using UnityEngine;

namespace Game
{
    public class GetNewbieGift : WebMsg
    {
        public int resultCode;

        public GetNewbieGift()
            : base("player/GetNewbieGift")
        {
        }

        // object 序列化
        public override bool Serialize(GLib.GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                serializer.Serialize("resultCode", ref resultCode);
            }

            return true;
        }
    }
}
