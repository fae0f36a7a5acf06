/*
 * Message for vote/SendScore. It sends a score for one competitor in an activity, then reads a
 * resultCode and a reward list. Rewards go into m_RewardList, which is created with the object.
 */
using GLib;

using System.Collections.Generic;
using MiniJSON;

namespace Game
{
    public class SendScore : WebMsg
    {
        public int activityId;
        public int competitorId;
        public int score;
        public int resultCode;
        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public SendScore()
            : base("vote/SendScore")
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
                serializer.Serialize("score", ref score);
            }
            else
            {
                serializer.Serialize("resultCode", ref resultCode);

                serializer.Serialize("rewardList", ref rewardList);
                // Each reward entry's id and amount strings are parsed with int.Parse and added,
                // so repeated reads into one instance build up rewards.
                for (int i = 0; rewardList != null && i < rewardList.list.Count; i++)
                {
                    RewardInfo info = new RewardInfo();
                    info.ID = int.Parse(rewardList[i].GetField("id").str);
                    info.Amount = int.Parse(rewardList[i].GetField("amount").str);
                    m_RewardList.Add(info);
                }
            }

            return true;
        }
    }
}
