using System.Collections.Generic;
using GLib;

namespace Game
{
    /// <summary>
    /// Request to gacha/getFreeGachaTime. Nothing is sent; the reply lists under "list", for every
    /// lottery on sale, its "gachaId" and "freeGachaTime", the time stamp (GUtTime, seconds) from
    /// which its next draw is free.
    /// </summary>
    public class GetFreeGachaTimeMsg : WebMsg
    {
        public Dictionary<int, FreeGachaTimeInfo> m_FreeGachaTimeData;

        public GetFreeGachaTimeMsg()
            : base("gacha/getFreeGachaTime")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
                serializer.Serialize("list", ref list);

                // A new map on every reply, since PlayerData keeps the map itself. A repeated id
                // keeps its last time.
                m_FreeGachaTimeData = new Dictionary<int, FreeGachaTimeInfo>();

                GUtJsSerializeRead reader = new GUtJsSerializeRead();
                foreach (JSONObject jsonTime in list.list)
                {
                    int gachaId = 0;
                    FreeGachaTimeInfo info = new FreeGachaTimeInfo();

                    reader.JasonData = jsonTime;
                    if (reader.Serialize("gachaId", ref gachaId) && reader.Serialize("freeGachaTime", ref info.FreeGachaTime))
                    {
                        m_FreeGachaTimeData[gachaId] = info;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// When a lottery's next draw is free. A class, since pages set the time in place.
        /// </summary>
        public class FreeGachaTimeInfo
        {
            public long FreeGachaTime;
        }
    }
}
