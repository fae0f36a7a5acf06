/*
 * Loads one idol profile per table row and gives per-field lookups by id. BoysData parses the
 * fixed column order, and the last few columns are optional. BoysDataTable stores the rows by key.
 * Its getters index that dictionary directly, and some helpers parse the stored time and list
 * cells when they are called. The getters throw KeyNotFoundException for an id that has no row.
 */
using GLib;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Game
{
    public class BoysData : GUtEntry
    {
        public int m_ID;
        public string m_Name = string.Empty;
        public string m_HeadPic = string.Empty;
        public string m_BodyPic = string.Empty;
        public string m_HelloPic = string.Empty;
        public string m_JoinTime = string.Empty;
        public string m_OutTime = string.Empty;
        public int m_Zone;
        public string m_Tag = string.Empty;
        public string m_Born = string.Empty;
        public string m_Born2 = string.Empty;
        public string m_Birth = string.Empty;
        public int m_Age;
        public int m_Height;
        public float m_Weight;
        public string m_ThreeSize = string.Empty;
        public string m_Interest = string.Empty;
        public int m_BeginTalk;
        /// <summary>
        /// Cells separated by semicolons.
        /// </summary>
        public string[] m_Record;
        public string m_Pic01 = string.Empty;
        public string m_Pic02 = string.Empty;
        public string m_Pic03 = string.Empty;
        public string m_Pic04 = string.Empty;
        public string m_Pic05 = string.Empty;
        public string m_Pic06 = string.Empty;
        public string m_Mov = string.Empty;
        public string m_MovUrl1 = string.Empty;
        public string m_MovUrl2 = string.Empty;
        public string m_Date5 = string.Empty;
        public string m_Date6 = string.Empty;
        public string m_Date7 = string.Empty;
        public string m_Date8 = string.Empty;
        public string m_Date9 = string.Empty;
        public string m_Date10 = string.Empty;
        public string m_Date11 = string.Empty;
        public string m_Date12 = string.Empty;
        public string m_Date13 = string.Empty;
        public int m_Sort;
        public string m_DateCall = string.Empty;
        public string m_DatePick = string.Empty;
        /// <summary>
        /// -1 means the row had no column for this value, and Get_Choosen reads it as true.
        /// </summary>
        public int m_Choosen = -1;

        public BoysData()
        {
        }

        /// <summary>
        /// The first 38 cells are required, from m_ID at index 0 to m_Sort at index 37.
        /// </summary>
        public override void Serialize(string[] row)
        {
            int rowIndex = -1;

            m_ID = _ToInt32(row, ++rowIndex);
            m_Name = row[++rowIndex];
            m_HeadPic = row[++rowIndex];
            m_BodyPic = row[++rowIndex];
            m_HelloPic = row[++rowIndex];
            m_JoinTime = row[++rowIndex];
            m_OutTime = row[++rowIndex];
            m_Zone = _ToInt32(row, ++rowIndex);
            m_Tag = row[++rowIndex];
            m_Born = row[++rowIndex];
            m_Born2 = row[++rowIndex];
            m_Birth = row[++rowIndex];
            m_Age = _ToInt32(row, ++rowIndex);
            m_Height = _ToInt32(row, ++rowIndex);
            m_Weight = _ToFloat(row, ++rowIndex);
            m_ThreeSize = row[++rowIndex];
            m_Interest = row[++rowIndex];
            m_BeginTalk = _ToInt32(row, ++rowIndex);
            m_Record = row[++rowIndex].Split(';');
            m_Pic01 = row[++rowIndex];
            m_Pic02 = row[++rowIndex];
            m_Pic03 = row[++rowIndex];
            m_Pic04 = row[++rowIndex];
            m_Pic05 = row[++rowIndex];
            m_Pic06 = row[++rowIndex];
            m_Mov = row[++rowIndex];
            m_MovUrl1 = row[++rowIndex];
            m_MovUrl2 = row[++rowIndex];
            m_Date5 = row[++rowIndex];
            m_Date6 = row[++rowIndex];
            m_Date7 = row[++rowIndex];
            m_Date8 = row[++rowIndex];
            m_Date9 = row[++rowIndex];
            m_Date10 = row[++rowIndex];
            m_Date11 = row[++rowIndex];
            m_Date12 = row[++rowIndex];
            m_Date13 = row[++rowIndex];
            m_Sort = _ToInt32(row, ++rowIndex);
            
            // A row of 39 cells or fewer stops here, so a lone 39th cell is ignored.
            if (row.Length <= 39)
                return;

            m_DateCall = row[++rowIndex];
            m_DatePick = row[++rowIndex];

            // A 40-cell row gets the call and pick cells. A row of 41 or more cells also gets
            // m_Choosen, read with -1 as the extra argument, which matches the field's initial
            // value.
            if (row.Length < 41)
                return;

            m_Choosen = _ToInt32(row, ++rowIndex,-1);
        }
    }

    public class BoysDataTable : GUtTable
    {
        Dictionary<int, BoysData> m_BoysData = new Dictionary<int, BoysData>();

        public BoysDataTable(string fileName)
            : base(fileName)
        {
        }

        /// <summary>
        /// TryGetValue sets the out value to null for a missing id, so the new instance is
        /// discarded and the method returns null.
        /// </summary>
        public BoysData FindBoysData(int id)
        {
            BoysData NewBoysData = new BoysData();

            Data.TryGetValue(id, out NewBoysData);
            return NewBoysData;
        }
        protected override GUtEntry _MakeEntry(int iKey)
        {
            // A repeated key gets null, so only the first row for that key is stored.
            if (m_BoysData.ContainsKey(iKey) == true)
            {
                return null;
            }

            var Data = new BoysData();
            m_BoysData.Add(iKey, Data);

            return Data;
        }

        //公開tableBoysData; 
        public Dictionary<int, BoysData> Data
        {
            get
            {
                return m_BoysData;
            }
        }
        //取得偶像者姓名


        public string Get_Name(int id)
        {
            return m_BoysData[id].m_Name;
        }

        public string Get_HeadPic(int id)
        {
            return m_BoysData[id].m_HeadPic;
        }

        public string Get_BodyPic(int id)
        {
            return m_BoysData[id].m_BodyPic;
        }

        public string Get_HelloPic(int id)
        {
            return m_BoysData[id].m_HelloPic;
        }

        public DateTime Get_JoinTime(int id)
        {
            // Parsed with the invariant culture, so ':' and the year are read the same on every
            // device. Other shapes throw FormatException.
            return DateTime.ParseExact(m_BoysData[id].m_JoinTime, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "0" means no leave time, which gives DateTime.MinValue. Any other value must match the
        /// format that Get_JoinTime uses.
        /// </summary>
        public DateTime Get_OutTime(int id)
        {
            if (m_BoysData[id].m_OutTime != "0")
                return DateTime.ParseExact(m_BoysData[id].m_OutTime, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            return DateTime.MinValue;
        }

        public int Get_Zone(int id)
        {
            return m_BoysData[id].m_Zone;
        }

        public string Get_Tag(int id)
        {
            return m_BoysData[id].m_Tag;
        }

        public string Get_Born(int id)
        {
            return m_BoysData[id].m_Born;
        }

        public string Get_Birth(int id)
        {
            return m_BoysData[id].m_Birth;
        }

        public int Get_Height(int id)
        {
            return m_BoysData[id].m_Height;
        }

        public float Get_Weight(int id)
        {
            return m_BoysData[id].m_Weight;
        }

        public string Get_ThreeSize(int id)
        {
            return m_BoysData[id].m_ThreeSize;
        }

        public string Get_Interest(int id)
        {
            return m_BoysData[id].m_Interest;
        }

        public int Get_BeginTalk(int id)
        {
            return m_BoysData[id].m_BeginTalk;
        }

        public string[] Get_Record(int id)
        {
            return m_BoysData[id].m_Record;
        }

        public string Get_Pic01(int id)
        {
            return m_BoysData[id].m_Pic01;
        }

        public string Get_Pic02(int id)
        {
            return m_BoysData[id].m_Pic02;
        }

        public string Get_Pic03(int id)
        {
            return m_BoysData[id].m_Pic03;
        }

        public string Get_Pic04(int id)
        {
            return m_BoysData[id].m_Pic04;
        }

        public string Get_Pic05(int id)
        {
            return m_BoysData[id].m_Pic05;
        }

        public string Get_Pic06(int id)
        {
            return m_BoysData[id].m_Pic06;
        }

        public string Get_Mov(int id)
        {
            return m_BoysData[id].m_Mov;
        }

        public string Get_MovUrl1(int id)
        {
            return m_BoysData[id].m_MovUrl1;
        }

        public string Get_MovUrl2(int id)
        {
            return m_BoysData[id].m_MovUrl2;
        }

        /// <summary>
        /// The Get_DataN accessors return the matching m_DateN cells as raw strings.
        /// </summary>
        public string Get_Data5(int id)
        {
            return m_BoysData[id].m_Date5;
        }

        public string Get_Data6(int id)
        {
            return m_BoysData[id].m_Date6;
        }

        public string Get_Data7(int id)
        {
            return m_BoysData[id].m_Date7;
        }

        public string Get_Data8(int id)
        {
            return m_BoysData[id].m_Date8;
        }

        public string Get_Data9(int id)
        {
            return m_BoysData[id].m_Date9;
        }

        public string Get_Data10(int id)
        {
            return m_BoysData[id].m_Date10;
        }

        public string Get_Data11(int id)
        {
            return m_BoysData[id].m_Date11;
        }

        public string Get_Data12(int id)
        {
            return m_BoysData[id].m_Date12;
        }

        public string Get_Data13(int id)
        {
            return m_BoysData[id].m_Date13;
        }

        public int Get_Sort(int id)
        {
            return m_BoysData[id].m_Sort;
        }
        /// <summary>
        /// Falls back to the hello picture when the call cell is empty, either because it was blank
        /// or because the row had no such column. Get_Pick works the same way.
        /// </summary>
        public string Get_Call(int id)
        {
            if (m_BoysData[id].m_DateCall != string.Empty)
            {
                return m_BoysData[id].m_DateCall;
            }
            else
            {
                return Get_HelloPic(id);
            }
        }

        public string Get_Pick(int id)
        {
            if (m_BoysData[id].m_DatePick != string.Empty)
            {
                return m_BoysData[id].m_DatePick;
            }
            else
            {
                return Get_HelloPic(id);
            }
        }

        #region Get_PicList

        /// <summary>
        /// "None" or "none" gives an empty list. Any other value is split on commas, so "a,b" gives
        /// two items and an empty cell gives one empty item. The other list getters follow the same
        /// rule.
        /// </summary>
        public List<string> Get_Pic01List(int id)
        {
            if (m_BoysData[id].m_Pic01 == "None" || m_BoysData[id].m_Pic01 == "none")
            {
                return new List<string>();
            }
            return m_BoysData[id].m_Pic01.Split(',').ToList<String>();
        }

        public List<string> Get_Pic02List(int id)
        {
            if (m_BoysData[id].m_Pic02 == "None" || m_BoysData[id].m_Pic02 == "none")
            {
                return new List<string>();
            }
            return m_BoysData[id].m_Pic02.Split(',').ToList<String>();
        }

        public List<string> Get_Pic03List(int id)
        {
            if (m_BoysData[id].m_Pic03 == "None" || m_BoysData[id].m_Pic03 == "none")
            {
                return new List<string>();
            }
            return m_BoysData[id].m_Pic03.Split(',').ToList<String>();
        }

        public List<string> Get_Pic04List(int id)
        {
            if (m_BoysData[id].m_Pic04 == "None" || m_BoysData[id].m_Pic04 == "none")
            {
                return new List<string>();
            }
            return m_BoysData[id].m_Pic04.Split(',').ToList<String>();
        }

        public List<string> Get_Pic05List(int id)
        {
            if (m_BoysData[id].m_Pic05 == "None" || m_BoysData[id].m_Pic05 == "none")
            {
                return new List<string>();
            }
            return m_BoysData[id].m_Pic05.Split(',').ToList<String>();
        }

        public List<string> Get_Pic06List(int id)
        {
            if (m_BoysData[id].m_Pic06 == "None" || m_BoysData[id].m_Pic06 == "none")
            {
                return new List<string>();
            }
            return m_BoysData[id].m_Pic06.Split(',').ToList<String>();
        }
        #endregion

        /// <summary>
        /// Tags are separated by semicolons and compared as exact text with Type.ToString(). Tag
        /// "1;3" with Type 3 is true, while " 3" would not match.
        /// </summary>
        public bool IsInType(int id, int Type)
        {
            if (m_BoysData[id].m_Tag == "none")
                return false;

            string[] TypeArray = m_BoysData[id].m_Tag.Split(';');

            for (int i = 0; i < TypeArray.Count(); i++)
            {
                if (TypeArray[i] == Type.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public int Get_Count()
        {
            return m_BoysData.Count;
        }

        /// <summary>
        /// Compares against the device clock through DateTime.Now. The join time counts as in show,
        /// while the leave time does not. A leave time of "0" is never parsed.
        /// </summary>
        public bool IsIdolInShow(int id)
        {
            return (DateTime.Now >= Get_JoinTime(id) && ((m_BoysData[id].m_OutTime == "0") || DateTime.Now < Get_OutTime(id)));
        }

        /// <summary>
        /// Returns true at the first key in the zone that is in show. Parsing the join time can
        /// throw for any entry that is checked.
        /// </summary>
        public bool ThisZoneHasIdolInShow(int Zone)
        {
            foreach (int key in m_BoysData.Keys)
            {
                if (Zone == Get_Zone(key) && IsIdolInShow(key))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Convert.ToBoolean maps 0 to false and any other number to true.
        /// </summary>
        public bool Get_Choosen(int id)
        {
            if (m_BoysData[id].m_Choosen == -1)
            {
                return true;
            }
            return Convert.ToBoolean(m_BoysData[id].m_Choosen);
        }
    }
}
