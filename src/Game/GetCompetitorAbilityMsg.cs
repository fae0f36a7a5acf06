/*
 * Three message types that read per-competitor ranking data for an activity into typed lists. In
 * write mode each Serialize sends activityId. In read mode it reads activityId, resultCode and a
 * ranking array, then turns each array entry into a nested info object added to a list that is
 * rebuilt on every read. GetCompetitorAvg reads named fields from each entry. The two ability
 * messages read a fixed-position array of 19 numeric strings per entry. They also ask for
 * compression, and when a compressed field comes back they decode it and read every later field
 * from the decoded JSON.
 */
using GLib;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Holds the player's score and the pooled scoring for each competitor. Set m_ActivityId before
    /// writing; read m_ResultCode and m_CompetitorInfo after reading.
    /// </summary>
    public class GetCompetitorAvg : WebMsg
    {
        public int m_ActivityId;
        public int m_ResultCode;

        public List<CompetitorAvgInfo> m_CompetitorInfo;

        public GetCompetitorAvg()
            : base("vote/GetCompetitorAvg")
        {
        }

        // object 序列化 
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("activityId", ref m_ActivityId);
            }
            else
            {
                // activityId is read back into the same field that was sent.
                serializer.Serialize("activityId", ref m_ActivityId);

                serializer.Serialize("resultCode", ref m_ResultCode);

                // The raw ranking array is kept in a private field only to carry it from this call
                // into the loop below.
                serializer.Serialize("ranking", ref ranking);

                // A missing ranking yields an empty ArrayList, so m_CompetitorInfo ends up as an
                // empty list rather than null.
                ArrayList arr = ranking != null ? ranking.list as ArrayList : new ArrayList();
                // A new list on every read means a second read replaces earlier results instead of
                // adding to them.
                m_CompetitorInfo = new List<CompetitorAvgInfo>();

                for (int i = 0; i < arr.Count; i++)
                {
                    CompetitorAvgInfo info = new CompetitorAvgInfo();
                    // id, score, totalScores and scoredCount are taken from the string form and
                    // parsed with int.Parse, which throws on text that is not an integer, such as
                    // an empty string. isScored uses the numeric form instead.
                    info.ID = int.Parse((arr[i] as JSONObject).GetField("id").str);
                    // Any value above zero counts as scored: 1 gives true, while 0 or a negative
                    // value gives false.
                    info.IsScored = (arr[i] as JSONObject).GetField("isScored").n > 0 ? true : false;
                    info.Score = int.Parse((arr[i] as JSONObject).GetField("score").str);
                    info.TotalScores = int.Parse((arr[i] as JSONObject).GetField("totalScores").str);
                    info.ScoredCount = int.Parse((arr[i] as JSONObject).GetField("scoredCount").str);

                    m_CompetitorInfo.Add(info);
                }
            }

            return true;
        }

        /// <summary>
        /// Plain data holder filled only by GetCompetitorAvg.Serialize, one instance per ranking
        /// entry; its setters are public and do no checking.
        /// </summary>
        public class CompetitorAvgInfo
        {
            // 偶像ID
            public int ID
            {
                get;
                set;
            }

            // 玩家是否打过分
            public bool IsScored
            {
                get;
                set;
            }

            // 玩家打的分数
            public int Score
            {
                get;
                set;
            }

            // 该偶像收到的分数总和
            public int TotalScores
            {
                get;
                set;
            }

            // 该偶像被打分的次数
            public int ScoredCount
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Raw ranking array as read, kept between the read and the parsing loop.
        /// </summary>
        private JSONObject ranking;
    }

    /// <summary>
    /// Reads each competitor's ability values, total ranks and rank changes for an activity, and
    /// always asks for a compressed transfer.
    /// </summary>
    public class GetCompetitorAbility : WebMsg
    {
        public int m_ActivityId;
        public int m_ResultCode;

        public List<CompetitorAbilityInfo> m_CompetitorInfo;

        public GetCompetitorAbility()
            : base("vote/GetCompetitorAbility")
        {
        }

        // object 序列化 
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("activityId", ref m_ActivityId);

                // bCompress is a local only so that it can be passed by ref; the value written is
                // always true.
                bool bCompress = true;
                serializer.Serialize("compress", ref bCompress);
            }
            else
            {
                string compressed = string.Empty;
                // When this call returns true the compressed payload is decoded. Otherwise the
                // remaining fields are read from the original serializer.
                if (serializer.Serialize("compressed", ref compressed))
                {
                    int length = 0;
                    serializer.Serialize("length", ref length);

                    string jsonStr = GUtJsSerializeRead.HexUTF8Decode(compressed, true, length);
                    JSONObject data = new JSONObject(jsonStr);
                    // Reassigning the parameter only changes this method's local reference, so
                    // every following Serialize call reads from the decoded object while the
                    // caller's serializer is left as it was.
                    serializer = new GUtJsSerializeRead(data);
                }

                serializer.Serialize("activityId", ref m_ActivityId);

                serializer.Serialize("resultCode", ref m_ResultCode);

                serializer.Serialize("ranking", ref ranking);

                // A missing ranking gives an empty ArrayList and so an empty m_CompetitorInfo.
                ArrayList arr = ranking != null ? ranking.list as ArrayList : new ArrayList();
                m_CompetitorInfo = new List<CompetitorAbilityInfo>();

                for (int i = 0; i < arr.Count; i++)
                {
                    CompetitorAbilityInfo info = new CompetitorAbilityInfo();
                    // Each ranking entry is itself an array, not an object. Its values are read by
                    // position, so the order of the assignments below must match the order in
                    // which the data lists them.
                    ArrayList inArr = (arr[i] as JSONObject).list as ArrayList;

                    // n moves forward once per field, 19 reads in all over indexes 0 to 18. An
                    // entry with fewer than 19 values makes the ArrayList indexer throw
                    // ArgumentOutOfRangeException.
                    int n = 0;
                    // Example: an entry starting ["12","80","75",...] gives ID 12, Beauty 80 and
                    // Fashion 75. Indexes 5 to 8 fill the TotalRank values, 9 to 13 the RankChang
                    // values and 14 to 18 the RankChangTotalRank values.
                    info.ID = int.Parse((inArr[n++] as JSONObject).str);
                    info.Beauty = int.Parse((inArr[n++] as JSONObject).str);
                    info.Fashion = int.Parse((inArr[n++] as JSONObject).str);
                    info.Vital = int.Parse((inArr[n++] as JSONObject).str);
                    info.Action = int.Parse((inArr[n++] as JSONObject).str);
                    info.TotalRankBeauty = int.Parse((inArr[n++] as JSONObject).str);
                    info.TotalRankFashion = int.Parse((inArr[n++] as JSONObject).str);
                    info.TotalRankVital = int.Parse((inArr[n++] as JSONObject).str);
                    info.TotalRankAction = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangBeauty = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangFashion = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangVital = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangAction = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangTotal = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangTotalRankBeauty = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangTotalRankFashion = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangTotalRankVital = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangTotalRankAction = int.Parse((inArr[n++] as JSONObject).str);
                    info.RankChangTotalRankTotal = int.Parse((inArr[n++] as JSONObject).str);

                    m_CompetitorInfo.Add(info);
                }
            }

            return true;
        }

        /// <summary>
        /// Filled only by position from one ranking entry. Adding or reordering a property here
        /// changes nothing unless the index sequence in Serialize changes with it.
        /// </summary>
        public class CompetitorAbilityInfo
        {
            public int ID
            {
                get;
                set;
            }

            public int Beauty
            {
                get;
                set;
            }

            public int Fashion
            {
                get;
                set;
            }

            public int Vital
            {
                get;
                set;
            }

            public int Action
            {
                get;
                set;
            }

            public int TotalRankBeauty
            {
                get;
                set;
            }

            public int TotalRankFashion
            {
                get;
                set;
            }

            public int TotalRankVital
            {
                get;
                set;
            }

            public int TotalRankAction
            {
                get;
                set;
            }

            public int RankChangBeauty
            {
                get;
                set;
            }

            public int RankChangFashion
            {
                get;
                set;
            }

            public int RankChangVital
            {
                get;
                set;
            }

            public int RankChangAction
            {
                get;
                set;
            }

            public int RankChangTotal
            {
                get;
                set;
            }

            public int RankChangTotalRankBeauty
            {
                get;
                set;
            }

            public int RankChangTotalRankFashion
            {
                get;
                set;
            }

            public int RankChangTotalRankVital
            {
                get;
                set;
            }

            public int RankChangTotalRankAction
            {
                get;
                set;
            }

            public int RankChangTotalRankTotal
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Raw ranking array, held only between the read and the positional parsing loop.
        /// </summary>
        private JSONObject ranking;
    }

    /// <summary>
    /// Same request, compression handling and 19-value positional layout as GetCompetitorAbility,
    /// but sent to the vote/GetCompetitorAbility_Newbie path and filling its own nested
    /// CompetitorAbilityInfo type.
    /// </summary>
    public class GetCompetitorAbility_Newbie : WebMsg
    {
        public int m_ActivityId;

        public int m_ResultCode;

        public List<CompetitorAbilityInfo> m_CompetitorInfo;

        public GetCompetitorAbility_Newbie()
            : base("vote/GetCompetitorAbility_Newbie")
        {
        }

        // object 序列化 
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("activityId", ref m_ActivityId);

                bool bCompress = true;
                serializer.Serialize("compress", ref bCompress);
            }

            else
            {
                string compressed = string.Empty;

                // The compressed payload is optional. When it is decoded, the local serializer is
                // replaced, so the fields below come from the decoded JSON.
                if (serializer.Serialize("compressed", ref compressed))
                {
                    int length = 0;

                    serializer.Serialize("length", ref length);

                    string jsonStr = GUtJsSerializeRead.HexUTF8Decode(compressed, true, length);

                    JSONObject data = new JSONObject(jsonStr);

                    serializer = new GUtJsSerializeRead(data);
                }

                serializer.Serialize("activityId", ref m_ActivityId);

                serializer.Serialize("resultCode", ref m_ResultCode);

                serializer.Serialize("ranking", ref ranking);

                ArrayList arr = ranking != null ? ranking.list as ArrayList : new ArrayList();

                // Rebuilt on each read, so earlier results are dropped.
                m_CompetitorInfo = new List<CompetitorAbilityInfo>();

                for (int i = 0; i < arr.Count; i++)
                {
                    CompetitorAbilityInfo info = new CompetitorAbilityInfo();

                    ArrayList inArr = (arr[i] as JSONObject).list as ArrayList;

                    // m runs from 0 to 18 over the entry's values in the same order as in
                    // GetCompetitorAbility, so both parsers must follow the data layout in the
                    // same way.
                    int m = 0;

                    info.ID = int.Parse((inArr[m++] as JSONObject).str);
                    info.Beauty = int.Parse((inArr[m++] as JSONObject).str);
                    info.Fashion = int.Parse((inArr[m++] as JSONObject).str);
                    info.Vital = int.Parse((inArr[m++] as JSONObject).str);
                    info.Action = int.Parse((inArr[m++] as JSONObject).str);
                    info.TotalRankBeauty = int.Parse((inArr[m++] as JSONObject).str);
                    info.TotalRankFashion = int.Parse((inArr[m++] as JSONObject).str);
                    info.TotalRankVital = int.Parse((inArr[m++] as JSONObject).str);
                    info.TotalRankAction = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangBeauty = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangFashion = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangVital = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangAction = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangTotal = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangTotalRankBeauty = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangTotalRankFashion = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangTotalRankVital = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangTotalRankAction = int.Parse((inArr[m++] as JSONObject).str);
                    info.RankChangTotalRankTotal = int.Parse((inArr[m++] as JSONObject).str);

                    m_CompetitorInfo.Add(info);
                }
            }

            return true;
        }

        /// <summary>
        /// A separate type from GetCompetitorAbility.CompetitorAbilityInfo with the same
        /// properties, so an instance of one cannot be assigned to the other.
        /// </summary>
        public class CompetitorAbilityInfo
        {
            public int ID
            {
                get;
                set;
            }

            public int Beauty
            {
                get;
                set;
            }

            public int Fashion
            {
                get;
                set;
            }

            public int Vital
            {
                get;
                set;
            }

            public int Action
            {
                get;
                set;
            }

            public int TotalRankBeauty
            {
                get;
                set;
            }

            public int TotalRankFashion
            {
                get;
                set;
            }

            public int TotalRankVital
            {
                get;
                set;
            }

            public int TotalRankAction
            {
                get;
                set;
            }

            public int RankChangBeauty
            {
                get;
                set;
            }

            public int RankChangFashion
            {
                get;
                set;
            }

            public int RankChangVital
            {
                get;
                set;
            }

            public int RankChangAction
            {
                get;
                set;
            }

            public int RankChangTotal
            {
                get;
                set;
            }

            public int RankChangTotalRankBeauty
            {
                get;
                set;
            }

            public int RankChangTotalRankFashion
            {
                get;
                set;
            }

            public int RankChangTotalRankVital
            {
                get;
                set;
            }

            public int RankChangTotalRankAction
            {
                get;
                set;
            }

            public int RankChangTotalRankTotal
            {
                get;
                set;
            }
        }

        private JSONObject ranking;
    }
}
