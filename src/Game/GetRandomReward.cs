/*
 * Message for vote/GetRandomReward. It sends rewardID, reads a rewardList of id and amount pairs,
 * and adds one RewardInfo per entry to m_RewardList.
 */
using GLib;

using System.Collections.Generic;
using MiniJSON;

namespace Game
{
    public class GetRandomReward : WebMsg
    {
        public int rewardID;
        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public GetRandomReward()
            : base("vote/GetRandomReward")
        {
        }

        //--------------------------------------------
        // 序列化消息
        //--------------------------------------------
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("rewardID", ref rewardID);
            }
            else
            {
                serializer.Serialize("rewardList", ref rewardList);
                // A missing rewardList adds nothing. Each entry's id and amount are strings parsed
                // with int.Parse, so "7" gives 7 and non-numeric text throws.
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
