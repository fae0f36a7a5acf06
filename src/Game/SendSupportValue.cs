/*
 * Message for vote/SendSupportValue. It sends a support value and its cost for one competitor in
 * an activity, then reads a resultCode and any rewards. The cost is sent from the caller's field
 * as it is; nothing here computes it.
 */
using GLib;
using System.Collections.Generic;
using MiniJSON;

namespace Game
{
    public class SendSupportValue : WebMsg
    {
        public int activityId;
        public int competitorId;
        public int supportValue;
        public int cost;               // 送出支持值的价格

        public int resultCode;

        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public SendSupportValue()
            : base("vote/SendSupportValue")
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
                serializer.Serialize("supportValue", ref supportValue);
                serializer.Serialize("cost", ref cost);
            }
            else
            {
                serializer.Serialize("resultCode", ref resultCode);

                serializer.Serialize("rewardList", ref rewardList);
                // A missing rewardList leaves m_RewardList as it was. Otherwise each entry's
                // string id and amount are parsed with int.Parse and added.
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
