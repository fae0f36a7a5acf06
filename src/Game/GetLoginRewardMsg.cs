/*
 * Reply to the player/GetLoginReward call: Read turns each element of the data array into a bool,
 * e.g. 1 to true and 0 to false.
 */
using System;
using System.Collections.Generic;

namespace Game {
    public class GetLoginRewardMsg : WebMsg
    {
        public List<bool> m_GotItemList = new List<bool>();

        public GetLoginRewardMsg() : base("player/GetLoginReward") { }
        public override bool Read(CJsonValue value)
        {
            List<object> items = value.Get<List<object>>("data");

            foreach (var item in items)
            {
                m_GotItemList.Add(System.Convert.ToBoolean(item));
            }
            return true;
        }

        public override bool UseJsonValue { get { return true; } }

    }
}
