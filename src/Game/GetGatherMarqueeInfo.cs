using GLib;

using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Request to activity_vote/getGatherMarquee: the latest gifts players gave idols, for the
    /// scrolling news. Nothing is sent; the reply has five lists "rank0" to "rank4", one per gift
    /// rank (rank 1 to 4 being gift list items 4 to 7), of rows {"idolId", "playerName"}. A missing
    /// list stays null.
    /// </summary>
    public class GetGatherMarqueeInfo : WebMsg
    {
        public List<GatherInfo> m_Rank0;
        public List<GatherInfo> m_Rank1;
        public List<GatherInfo> m_Rank2;
        public List<GatherInfo> m_Rank3;
        public List<GatherInfo> m_Rank4;

        public GetGatherMarqueeInfo()
            : base("activity_vote/getGatherMarquee")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                m_Rank0 = _ReadRank(serializer, "rank0");
                m_Rank1 = _ReadRank(serializer, "rank1");
                m_Rank2 = _ReadRank(serializer, "rank2");
                m_Rank3 = _ReadRank(serializer, "rank3");
                m_Rank4 = _ReadRank(serializer, "rank4");
            }

            return true;
        }

        private static List<GatherInfo> _ReadRank(GUtJsSerializer serializer, string name)
        {
            JSONObject jsonRank = null;
            if (!serializer.Serialize(name, ref jsonRank))
                return null;

            List<GatherInfo> rank = new List<GatherInfo>();
            GUtJsSerializeRead reader = new GUtJsSerializeRead();
            foreach (JSONObject jsonGather in jsonRank.list)
            {
                GatherInfo info = new GatherInfo();
                reader.JasonData = jsonGather;
                reader.Serialize("idolId", ref info.IdolID);
                reader.Serialize("playerName", ref info.PlayerName);
                rank.Add(info);
            }
            return rank;
        }

        /// <summary>
        /// One gift a player gave an idol.
        /// </summary>
        public class GatherInfo
        {
            public int IdolID;
            public string PlayerName = string.Empty;
        }
    }
}
