/*
 * Reply to player/SetLoginRewardGotUntake: Read copies resultCode and charge, then appends each
 * element of data as a bool to m_GotItemList.
 */
using System;
using System.Collections.Generic;

namespace Game {
    public class SetLoginRewardGotUntakeMsg : WebMsg
    {
        public int m_ResultCode = 0;
        public int m_Charge;
        public List<bool> m_GotItemList = new List<bool>();

        public SetLoginRewardGotUntakeMsg() : base("player/SetLoginRewardGotUntake") { }
        public override bool Read(CJsonValue value)
        {
            m_ResultCode = value.Get<int>("resultCode");
            m_Charge = value.Get<int>("charge");

            List<object> items = value.Get<List<object>>("data");

            // The list is appended to, not cleared, so it grows if Read runs more than once on the
            // same message.
            foreach (var item in items)
            {
                m_GotItemList.Add(System.Convert.ToBoolean(item));
            }
            return true;
        }

        public override bool UseJsonValue { get { return true; } }

    }
}
