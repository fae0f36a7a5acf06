/*
 * Message for vote/GetIdolSupportInfo. It sends no fields and reads a resultCode plus a list of
 * per-idol support records into m_IdolSupportInfoList. Each list entry is an object whose numeric
 * fields are cast to int.
 */
using GLib;
using System.Collections.Generic;
using MiniJSON;

namespace Game
{
    public class GetIdolSupportInfo : WebMsg
    {
        public int resultCode;

        /// <summary>
        /// Created with the object and only added to, so reading twice into one instance keeps the
        /// first batch as well.
        /// </summary>
        public List<IdolSupportInfo> m_IdolSupportInfoList = new List<IdolSupportInfo>();
        private JSONObject idolList;

        public GetIdolSupportInfo()
            : base("vote/GetIdolSupportInfo")
        {
        }

        //--------------------------------------------
        // 序列化消息
        //--------------------------------------------
        public override bool Serialize(GUtJsSerializer serializer)
        {
            if (serializer.WriteMode)
            {
            }
            else
            {
                serializer.Serialize("resultCode", ref resultCode);

                serializer.Serialize("list", ref idolList);
                // The null check sits in the loop condition, so a missing list reads no entries
                // and leaves m_IdolSupportInfoList unchanged.
                for (int i = 0; idolList != null && i < idolList.list.Count; i++)
                {
                    IdolSupportInfo info = new IdolSupportInfo();
                    // Fields are read from the numeric form and cast to int, which drops any
                    // fraction toward zero: 12.9 becomes 12 and -3.5 becomes -3.
                    info.IdolID = (int)idolList[i].GetField("idolId").n;
                    info.SupportValue = (int)idolList[i].GetField("supportValue").n;
                    info.TotalGiftSent = (int)idolList[i].GetField("giftSent").n;
                    info.TotalGoldSpent = (int)idolList[i].GetField("goldSpent").n;
                    info.GatherCount = (int)idolList[i].GetField("gatherCount").n;
                    info.SupportRank = (int)idolList[i].GetField("supportRank").n;
                    m_IdolSupportInfoList.Add(info);
                }
            }

            return true;
        }

        // 支持值数据
        public class IdolSupportInfo
        {
            // 偶像ID
            public int IdolID
            {
                get;
                set;
            }

            // 支持值
            public int SupportValue
            {
                get;
                set;
            }

            // 赠送礼物总数
            public int TotalGiftSent
            {
                get;
                set;
            }

            // 赠送礼物总共花费的金币数
            public int TotalGoldSpent
            {
                get;
                set;
            }

            //偶像被赠送礼物的次数
            public int GatherCount
            {
                get;
                set;
            }

            // 排名
            public int SupportRank
            {
                get;
                set;
            }
        }
    }
}
