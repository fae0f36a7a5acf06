/*
 * Loads random-name rows, an integer id followed by three name strings, into RandomNameInfo
 * entries stored by row key. GetInfo returns null for unknown ids.
 */
using System.Collections.Generic;

namespace Game
{
	public class RandomNameInfo : GUtEntry
	{
		public int id;
		public string m_firstName=string.Empty;
		public string m_SecondName=string.Empty;
		public string m_LastName=string.Empty;
		
		public RandomNameInfo(){}

        public override void Serialize(string[] row)
        {
			int iBase = -1;
            id = _ToInt32(row, ++iBase, 0);
			m_firstName = row[++iBase];
			m_SecondName = row[++iBase];
			m_LastName = row[++iBase];
		}
	}

	public class RandomNameTable : GUtTable
	{
		private Dictionary<int, RandomNameInfo> m_Data = new Dictionary<int, RandomNameInfo>();

        public RandomNameTable(string fn)
            : base(fn)
        {

        }
		
        /// <summary>
        /// A key seen before yields null and the first entry stays; otherwise the new entry is
        /// stored before it is returned.
        /// </summary>
        protected override GUtEntry _MakeEntry(int iKey)
        {
			if (m_Data.ContainsKey(iKey))
                return null;

            RandomNameInfo kNew = new RandomNameInfo();
            m_Data.Add(iKey, kNew);
            return kNew;
        }



        public Dictionary<int, RandomNameInfo> Data
        {
            get { return m_Data; }
        }

        public RandomNameInfo GetInfo(int id)
        {
            RandomNameInfo Rinfo;

            if (m_Data.TryGetValue(id, out Rinfo))
                return Rinfo;

            return null;
        }

	}

}
