/*
 * Handles the activity_vote/get reply from its JSON value. Each row in "data" becomes an
 * ActivityInfo through SerializeFromServer. The "times" and "ids" arrays are copied into their own
 * lists.
 */
using System.Collections.Generic;

namespace Game
{
    public class GetActivateActivitiesMsg : WebMsg
    {
        public List<int> m_ActivityIDs;
        public List<long> m_Times;
        public List<ActivityInfo> m_ActivityInfoList;
        public GetActivateActivitiesMsg()
            :base("activity_vote/get")
        {
        }

        public override bool Read(CJsonValue value)
        {
            // Any of the three keys that is missing or of another shape makes the reads below
            // fail.
            var datas = value.Get<List<object>>("data");
            m_ActivityInfoList = new List<ActivityInfo>(datas.Count);
            foreach (var data in datas)
            {
                List<object> raws = (List<object>)data;
                string[] row = new string[raws.Count];
                for (int index = 0; index < raws.Count; ++index)
                {
                    // A cell that is not a string becomes null in the row.
                    row[index] = raws[index] as string;
                }
                var item = new ActivityInfo();
                item.SerializeFromServer(row);
                m_ActivityInfoList.Add(item);
            }

            var times = value.Get<List<object>>("times");
            m_Times = new List<long>(times.Count);
            foreach (var time in times)
            {
                // Unboxing requires each element to be a boxed long; any other numeric type throws
                // InvalidCastException.
                m_Times.Add((long)time);
            }

            var ids = value.Get<List<object>>("ids");
            m_ActivityIDs = new List<int>(ids.Count);
            foreach (var id in ids)
            {
                // The id is unboxed as a long and then narrowed to int.
                m_ActivityIDs.Add((int)(long)id);
            }

            return true;
        }

        public override bool UseJsonValue
        {
            get
            {
                return true;
            }
        }
    }
}
