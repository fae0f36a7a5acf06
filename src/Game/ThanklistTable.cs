/*
 * Holds the rows of a thanks table loaded through the GUtTable base. _MakeEntry creates one entry
 * per key, each entry fills itself from a string row in Serialize, and the lookups by ID read the
 * resulting dictionary.
 */
namespace Game
{
	public class Thanklist : GUtEntry
	{
		public int m_ID;
		public int m_Type;
		public string m_Company = string.Empty;
        public int m_CompanyID;

		public Thanklist()
		{
			;
		}
		
		public override void Serialize(string[] row)
		{
			// Columns are read in the order ID, type, company name, company ID. l starts at -1 so
			// the first ++l yields column 0; the name column is taken as the raw string.
			int l = -1;
			m_ID = _ToInt32(row, ++l, 0);
			m_Type = _ToInt32(row, ++l, 0);
			m_Company = row[++l];
            m_CompanyID = _ToInt32(row, ++l, 0);
		}
	}

	public class ThanklistTable : GUtTable
	{
        System.Collections.Generic.Dictionary<int, Thanklist> m_Thanklist = new System.Collections.Generic.Dictionary<int, Thanklist>();

        public ThanklistTable(string fileName) : base(fileName)
        {
        }

        public Thanklist FindThanklist(int id)
        {
            Thanklist u = new Thanklist();
            // When id is absent, TryGetValue sets u to null, so the new instance is discarded and
            // the caller gets null.
            Data.TryGetValue(id, out u);
            return u;
        }

        protected override GUtEntry _MakeEntry(int iKey)
        {
            // A repeated key returns null instead of replacing the first entry stored for it.
            if (m_Thanklist.ContainsKey(iKey)) return null;
            Thanklist u = new Thanklist();
            m_Thanklist.Add(iKey, u);
            return (GUtEntry)u;
        }
        
        public System.Collections.Generic.Dictionary<int, Thanklist> Data
        {
            get { return m_Thanklist; }
        }

        public int Get_Type(int id)
        {
            return m_Thanklist[id].m_Type;
        }

        public string Get_Company(int id)
        {
            return m_Thanklist[id].m_Company;
        }

        public int Get_CompanyID(int id)
        {
            return m_Thanklist[id].m_CompanyID;
        }
	}
}
