/*
 * Three vote messages about predictions for an activity. GetPredictionOnlineNum sends activityId
 * and reads it back together with num. GetPredictionIdolData sends activityId, then reads a
 * ranking array of per-competitor prediction counts plus participants and continueWins.
 * SelectPredictionItem sends the chosen competitor and two item ids and reads a success flag and a
 * list of rewards. The prediction and reward lists are created with the object and reads only add
 * to them.
 */
using GLib;

using System;
using System.Collections.Generic;
using MiniJSON;

namespace Game
{
    public class GetPredictionOnlineNum : WebMsg
    {
        public int activityId;
        public int num;

        public GetPredictionOnlineNum()
            : base("vote/GetPredictionOnlineNum")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("activityId", ref activityId);
            }
            else
            {
                // activityId is read back into the same field that was sent.
                serializer.Serialize("activityId", ref activityId);
                serializer.Serialize("num", ref num);
            }

            return true;
        }
    }

    // 获取玩家的竞猜信息
    public class GetPredictionIdolData : WebMsg
    {
        public int activityId;
        public bool isPredicted;
        public int num;
        public int[] predictionCounts = new int[5];
        /// <summary>
        /// Added to on every read and never cleared here.
        /// </summary>
        public List<CompetitorPredictionInfo> m_PredictionInfo = new List<CompetitorPredictionInfo>();
        public int continueWins;
        public int participants;

        public int playerPredictionItemId1 = -1;
        public int playerPredictionItemId2 = -1;

        public GetPredictionIdolData()
            : base("vote/GetPredictionIdolData")
        {
        }

        // object 序列化
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("activityId", ref activityId);
            }
            else
            {
                // ranking holds the raw array; each element is cast to JSONObject and read by
                // field name.
                serializer.Serialize("ranking", ref ranking);
                
                for (int i = 0; ranking != null && i < ranking.list.Count; i++)
                {
                    JSONObject obj = ranking.list[i] as JSONObject;

                    CompetitorPredictionInfo info = new CompetitorPredictionInfo();

                    // All values are taken from the string form. Convert.ToInt32 returns 0 for a
                    // null string and throws FormatException for text such as "abc".
                    info.ID = System.Convert.ToInt32(obj.GetField("id").str);
                    // Any nonzero number counts as predicted: "0" gives false, while "1" or "2"
                    // gives true.
                    info.IsPredicted = System.Convert.ToInt32(obj.GetField("isPredicted").str) == 0 ? false : true;
                    // Read from the key predictionTotals, with a trailing s, into PredictionTotal.
                    info.PredictionTotal = System.Convert.ToInt32(obj.GetField("predictionTotals").str);
                    info.PredictionOption1 = System.Convert.ToInt32(obj.GetField("predictionOption1").str);
                    info.PredictionOption2 = System.Convert.ToInt32(obj.GetField("predictionOption2").str);
                    info.PredictionOption3 = System.Convert.ToInt32(obj.GetField("predictionOption3").str);
                    info.PredictionOption4 = System.Convert.ToInt32(obj.GetField("predictionOption4").str);
                    info.PredictionOption5 = System.Convert.ToInt32(obj.GetField("predictionOption5").str);
                    info.PredictionItem1 = System.Convert.ToInt32(obj.GetField("predictionItem1").str);
                    info.PredictionItem2 = System.Convert.ToInt32(obj.GetField("predictionItem2").str);
                    info.PredictionResultItem = System.Convert.ToInt32(obj.GetField("predictionResultItem").str);
                    m_PredictionInfo.Add(info);
                }

                // participants and continueWins are read after the ranking loop, straight from the
                // same serializer.
                serializer.Serialize("participants", ref participants);
                serializer.Serialize("continueWins", ref continueWins);
            }

            return true;
        }

        // 偶像竞猜信息
        public class CompetitorPredictionInfo
        {
            // 偶像ID
            public int ID
            {
                get;
                set;
            }

            // 是否已经竞猜过了
            public bool IsPredicted
            {
                get;
                set;
            }

            // 总和
            public int PredictionTotal
            {
                get;
                set;
            }

            // 各个选项人数
            public int PredictionOption1
            {
                get;
                set;
            }

            public int PredictionOption2
            {
                get;
                set;
            }

            public int PredictionOption3
            {
                get;
                set;
            }

            public int PredictionOption4
            {
                get;
                set;
            }

            public int PredictionOption5
            {
                get;
                set;
            }


            public int PredictionItem1
            {
                get;
                set;
            }

            public int PredictionItem2
            {
                get;
                set;
            }

            public int PredictionResultItem
            {
                get;
                set;
            }
        }

        private JSONObject ranking;
    }

    public class SelectPredictionItem : WebMsg
    {
        public int activityId;
        public int competitorId;

        /// <summary>
        /// Both item ids default to -1 and are sent as -1 unless set before writing.
        /// </summary>
        public int playerPredictionItemId1 = -1;
        public int playerPredictionItemId2 = -1;

        public bool IsSuccess;

        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public SelectPredictionItem()
            : base("vote/SelectPredictionItem")
        {
        }

        //--------------------------------------------
        // 序列化消息
        //--------------------------------------------
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("activityId", ref activityId);
                serializer.Serialize("competitorId", ref competitorId);

                serializer.Serialize("playerPredictionItemId1", ref playerPredictionItemId1);
                serializer.Serialize("playerPredictionItemId2", ref playerPredictionItemId2);
            }
            else
            {
                // The result field is read as a bool into IsSuccess.
                serializer.Serialize("result", ref IsSuccess);                

                serializer.Serialize("rewardList", ref rewardList);
                // The reward list is optional; when it is absent, m_RewardList keeps whatever it
                // already held.
                for (int i = 0; rewardList != null && i < rewardList.list.Count; i++)
                {
                    RewardInfo info = new RewardInfo();
                    // Each reward's id and amount come from the string form through int.Parse,
                    // which throws on non-numeric text. For example, {"id":"3001","amount":"5"}
                    // adds ID 3001 with Amount 5.
                    info.ID = int.Parse(rewardList[i].GetField("id").str);
                    info.Amount = int.Parse(rewardList[i].GetField("amount").str);
                    m_RewardList.Add(info);
                }
            }

            return true;
        }
    }
}
