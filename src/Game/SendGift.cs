/*
 * Message for vote/SendGift. It sends an activity, a competitor, an item and a count, then reads a
 * resultCode and a list of rewards, adding one RewardInfo per entry to m_RewardList.
 */
using GLib;

using System.Collections.Generic;

namespace Game
{
	public class SendGift : WebMsg
	{
        public int activityId;
        public int competitorId;
        public int itemId;
        public int itemCount;

        public int resultCode;

        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public SendGift():base("vote/SendGift")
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
                serializer.Serialize("itemId", ref itemId);
                // itemCount goes out under the key count, not itemCount.
                serializer.Serialize("count", ref itemCount);
            }
            else
            {
                serializer.Serialize("resultCode", ref resultCode);

                serializer.Serialize("rewardList", ref rewardList);
                // A null rewardList ends the loop at once. Otherwise ids and amounts are parsed
                // from strings with int.Parse.
                for(int i = 0; rewardList != null && i < rewardList.list.Count; i++)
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
