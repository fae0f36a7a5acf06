/*
 * Loads gift rows into GiftList entries keyed by ID and answers lookups on them. The Get_
 * accessors read one field of a known ID, CreateCard wraps a found entry in a Card with the
 * requested amount, and GetItemNameUIC scans for a row by item name.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class GiftList : GUtEntry
    {
        public int m_ID;
        public string m_UIC = string.Empty;
        public string m_PicName = string.Empty;
        public int m_Star;
        public string m_ItemName = string.Empty;
        public int m_IdolItem;
        public int m_TipUICID;

        public GiftList()
        {
        }
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// Columns in order: ID, UIC, picture name, star, item name, idol item, tip UIC ID; text
        /// cells are taken as they are.
        /// </summary>
        public override void Serialize(string[] row)
        {
            int col = -1;
            this.m_ID = _ToInt32(row, ++col, 0);
            this.m_UIC = row[++col];
            this.m_PicName = row[++col];
            this.m_Star = _ToInt32(row, ++col, 0);
            this.m_ItemName = row[++col];
            this.m_IdolItem = _ToInt32(row, ++col, 0);
            this.m_TipUICID = _ToInt32(row, ++col, 0);
        }
    }

    public class GiftListTable : GUtTable
    {
        private Dictionary<int, GiftList> m_GiftList = new Dictionary<int,GiftList>();

        public GiftListTable(string fileName) : base(fileName)
        {
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_GiftList.ContainsKey(iKey))
            {
                return null;
            }

            GiftList newEntry = new GiftList();
            m_GiftList.Add(iKey, newEntry);
            return newEntry;
        }

        public Dictionary<int, GiftList> Data
        {
            get { return m_GiftList; }
        }

        /// <summary>
        /// Uses the dictionary indexer, so an ID never loaded throws KeyNotFoundException; the
        /// other Get_ methods behave the same way.
        /// </summary>
        public string Get_PicName(int id)
        {
            return this.m_GiftList[id].m_PicName;
        }

        public string Get_UIC(int id)
        {
            return this.m_GiftList[id].m_UIC;
        }

        public string Get_ItemName(int id)
        {
            return this.m_GiftList[id].m_ItemName;
        }

        public int Get_Star(int id)
        {
            return this.m_GiftList[id].m_Star;

        }

        public int Get_IdolItem(int id)
        {
            return this.m_GiftList[id].m_IdolItem;
        }

        public int Get_TipUICID(int id)
        {
            return this.m_GiftList[id].m_TipUICID;
        }

        /// <summary>
        /// Returns null when the card ID is not a loaded gift; otherwise the Card keeps the entry
        /// itself as its Info.
        /// </summary>
        public Card CreateCard(CreateCardInfo createInfo)
        {
            GiftList cardInfo = null;
            if (Data.TryGetValue(Convert.ToInt32(createInfo.CardID), out cardInfo))
            {
                Card card = new Card()
                {
                    ID = createInfo.CardID,
                    Amount = createInfo.Amount,
                    Info = cardInfo,
                };
                return card;
            }
            return null;
        }

        /// <summary>
        /// Linear search in dictionary order, returning the first row whose item name matches; its
        /// UIC text must parse as an integer or Convert.ToInt32 throws. No match gives 0.
        /// </summary>
        public int GetItemNameUIC(string ItemID)
        {
            foreach (var item in m_GiftList)
            {
                if (item.Value.m_ItemName == ItemID)
                {
                    return Convert.ToInt32(item.Value.m_UIC);
                }
            }
            return 0;
        }
    }
}
