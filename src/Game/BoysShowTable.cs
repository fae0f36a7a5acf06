using System;
using System.Collections.Generic;
using System.Globalization;

namespace Game
{
    /// <summary>
    /// How each idol photo opens, keyed by the photo name (the pictures of BoysData). A row is a
    /// BoysShow: name, open time ("yyyy-MM-dd HH:mm", empty when always open), pay type (1 hearts,
    /// 2 bought with gold, other free) and amount (for hearts level*100+hearts, e.g. 325; for gold
    /// the price). The Get_ accessors index the map directly, so an unknown photo throws
    /// KeyNotFoundException; CanOpen does not.
    /// </summary>
    public class BoysShowTable : GUtTable
    {
        private Dictionary<string, BoysShow> m_Data = new Dictionary<string, BoysShow>();

        public BoysShowTable(string fileName)
            : base(fileName)
        {
            OnEntryUpdate = ParseRow;
        }

        /// <summary>
        /// The first row for a photo wins.
        /// </summary>
        private bool ParseRow(string[] row)
        {
            BoysShow show = new BoysShow();
            show.Serialize(row);
            if (!m_Data.ContainsKey(show.m_ID))
                m_Data.Add(show.m_ID, show);

            return true;
        }

        /// <summary>
        /// True when the photo is in the table and its open time has come (server time).
        /// </summary>
        public bool CanOpen(string id)
        {
            if (!m_Data.ContainsKey(id))
                return false;

            return Get_OpenTime(id) <= ServerTime.Now.DateTime;
        }

        /// <summary>
        /// DateTime.MinValue when the photo has no open time.
        /// </summary>
        public DateTime Get_OpenTime(string id)
        {
            if (m_Data[id].m_OpenTime.Length == 0)
                return DateTime.MinValue;

            return DateTime.ParseExact(m_Data[id].m_OpenTime, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        public int Get_PayType(string id)
        {
            return m_Data[id].m_PayType;
        }

        public int Get_Amount(string id)
        {
            return m_Data[id].m_Amount;
        }
    }
}
