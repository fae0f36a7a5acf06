/*
 * Message for vote/SendMultiGift that sends several gift items at once for one competitor and
 * reads a resultCode plus rewards. itemId and itemCount are parallel lists: entry i of each
 * describes one item and its count.
 */
using GLib;

using System;
using System.Collections.Generic;
using MiniJSON;

namespace Game
{
    public class SendMultiGift : WebMsg
    {
        public int activityId;
        public int competitorId;

        public List<int> itemId = new List<int>();
        public List<int> itemCount = new List<int>();

        public int resultCode;

        public List<RewardInfo> m_RewardList = new List<RewardInfo>();
        private JSONObject rewardList;

        public SendMultiGift()
            : base("vote/SendMultiGift")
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

                Dictionary<string, List<int>> itemData = new Dictionary<string, List<int>>()
                {
                    { "idList", itemId },
                    { "countList", itemCount }
                };

                string json = MiniJSON.Json.Serialize(itemData);

                // itemList is sent as an object with two arrays. For example, itemId [101,102] and
                // itemCount [3,1] give {"idList":[101,102],"countList":[3,1]}.
                JSONObject itemDataObj = new JSONObject();
                JSONObject idList = new JSONObject(JSONObject.Type.ARRAY);
                JSONObject countList = new JSONObject(JSONObject.Type.ARRAY);
                // The loop runs over itemId.Count, so itemCount needs at least as many entries or
                // its indexer throws ArgumentOutOfRangeException; any extra counts are not sent.
                for (int i = 0; i < itemId.Count; i++)
                {
                    idList.Add(new JSONObject(itemId[i]));
                    countList.Add(new JSONObject(itemCount[i]));
                }
                itemDataObj.AddField("idList", idList);
                itemDataObj.AddField("countList", countList);

                serializer.Serialize("itemList", ref itemDataObj);
            }
            else
            {
                serializer.Serialize("resultCode", ref resultCode);

                serializer.Serialize("rewardList", ref rewardList);
                // Rewards are added one RewardInfo per entry, with id and amount parsed from
                // strings.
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
