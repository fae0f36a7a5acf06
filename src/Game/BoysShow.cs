/*
 * One row of a table with an id, an opening time and two numbers. The strings start empty and the
 * numbers start at -1 until Serialize reads them in column order.
 */
using GLib;
namespace Game
{
    public class BoysShow : GUtEntry
    {
        public string m_ID = string.Empty;
        public string m_OpenTime = string.Empty;
        public int m_PayType = -1;
        public int m_Amount = -1;

        public BoysShow()
        {

        }

        public override void Serialize(string[] row)
        {
            int rowIndex = -1;
            m_ID = row[++rowIndex];
            m_OpenTime = row[++rowIndex];
            m_PayType = _ToInt32(row, ++rowIndex);
            m_Amount = _ToInt32(row, ++rowIndex);
        }
    }
}
