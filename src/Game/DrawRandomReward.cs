using GLib;

using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Request to vote/DrawRandomReward: opens drawCount gift boxes. The reply lists what came out
    /// under "rewardList", one row per reward, with the same numeric-string "id" and "amount" as
    /// GetRandomReward; the ids are gift list ids.
    /// </summary>
    public class DrawRandomReward : WebMsg
    {
        public int drawCount;
        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public DrawRandomReward()
            : base("vote/DrawRandomReward")
        {
        }

        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
                serializer.Serialize("drawCount", ref drawCount);
            }
            else
            {
                rewardList = new JSONObject(JSONObject.Type.ARRAY);
                serializer.Serialize("rewardList", ref rewardList);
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
