/*
 * Holds chat dialogue rows: a message plus up to three replies, each with cost, amount, favor and
 * follow-up values. TalkDataTable keeps one active dictionary, m_TalkData, which _MakeEntry fills
 * and every getter reads, plus AllTable, which maps an idol id to that idol's dictionary. Each
 * Get_ method first calls CheckTable, which derives the idol id from digits of the chat id. When
 * the active dictionary lacks the chat id, CheckTable swaps in the idol's dictionary. AddAllTable
 * and Callback register dictionaries on the shared CommonData.Instance.talkDataTable.
 */
using System;
using System.Collections.Generic;

namespace Game
{

    public class TalkData : GUtEntry
    {
        public int m_ID;
        public int m_Type;
        /// <summary>
        /// These -1 defaults last only until Serialize, which assigns every field from its column.
        /// </summary>
        public int m_Idol = -1;
        public int m_MinFavor = -1;
        public string m_TimeZone = string.Empty;
        public int m_Scene = -1;
        public int m_IsNameTag = -1;
        public int m_Emotion = -1;
        public int m_MinSec = -1;
        public int m_MaxSec = -1;
        public string m_Massage = string.Empty;
        public string m_Reply01 = string.Empty;
        public int m_Cost01 = -1;
        public int m_Amount01 = -1;
        public int m_Favor01 = -1;
        public int m_Continue01 = -1;
        public string m_Reply02 = string.Empty;
        public int m_Cost02 = -1;
        public int m_Amount02 = -1;
        public int m_Favor02 = -1;
        public int m_Continue02 = -1;
        public string m_Reply03 = string.Empty;
        public int m_Cost03 = -1;
        public int m_Amount03 = -1;
        public int m_Favor03 = -1;
        public int m_Continue03 = -1;
		public int m_Best = -1;
		public int m_Bad = -1;
        /// <summary>
        /// Reads 28 columns: ten fields up to m_MaxSec, the message, three reply groups of five
        /// columns each, then the best and bad values.
        /// </summary>
        public override void Serialize(string[] row)
        {
            int iBase = -1;
            m_ID = _ToInt32(row, ++iBase, 0);
            m_Type = _ToInt32(row, ++iBase, 0);
            m_Idol = _ToInt32(row, ++iBase, 0);
            m_MinFavor = _ToInt32(row, ++iBase, 0);
            m_TimeZone = row[++iBase];
            m_Scene = _ToInt32(row, ++iBase, 0);
            m_IsNameTag = _ToInt32(row, ++iBase, 0);
            m_Emotion = _ToInt32(row, ++iBase, 0);
            m_MinSec = _ToInt32(row, ++iBase, 0);
            m_MaxSec = _ToInt32(row, ++iBase, 0);
            m_Massage = row[++iBase];
            m_Reply01 = row[++iBase];
            m_Cost01 = _ToInt32(row, ++iBase, 0);
            m_Amount01 = _ToInt32(row, ++iBase, 0);
            m_Favor01 = _ToInt32(row, ++iBase, 0);
            m_Continue01 = _ToInt32(row, ++iBase, 0);
            m_Reply02 = row[++iBase];
            m_Cost02 = _ToInt32(row, ++iBase, 0);
            m_Amount02 = _ToInt32(row, ++iBase, 0);
            m_Favor02 = _ToInt32(row, ++iBase, 0);
            m_Continue02 = _ToInt32(row, ++iBase, 0);
            m_Reply03 = row[++iBase];
            m_Cost03 = _ToInt32(row, ++iBase, 0);
            m_Amount03 = _ToInt32(row, ++iBase, 0);
            m_Favor03 = _ToInt32(row, ++iBase, 0);
            m_Continue03 = _ToInt32(row, ++iBase, 0);
			m_Best = _ToInt32(row, ++iBase, 0);
			m_Bad = _ToInt32(row, ++iBase, 0);
        }
    }


    public class TalkDataTable : GUtTable
    {
        private Dictionary<int, TalkData> m_TalkData = new Dictionary<int, TalkData>();
        /// <summary>
        /// Filled through Dictionary.Add in every path, so registering the same idol id twice
        /// throws ArgumentException.
        /// </summary>
        public Dictionary<int, Dictionary<int,TalkData>> AllTable = new Dictionary<int,Dictionary<int,TalkData>>();


        public TalkDataTable(string fileName)
            : base(fileName)
        { }

        /// <summary>
        /// Looks only in the active dictionary and skips CheckTable. TryGetValue assigns the out
        /// variable in both outcomes, so an unknown id returns null and the preallocated TalkData
        /// is never returned.
        /// </summary>
        public TalkData FindTalkData(int id)
        {
            TalkData m_TDate = new TalkData();
            
            Data.TryGetValue(id, out m_TDate);
            
            return m_TDate;
        }
        /// <summary>
        /// New entries go into whichever dictionary is active at that moment, since CheckTable and
        /// Callback reassign m_TalkData. A repeated key yields null.
        /// </summary>
        protected override GUtEntry _MakeEntry(int iKey)
        {
            if (m_TalkData.ContainsKey(iKey))
                return null;
            var talkData = new TalkData();
            m_TalkData.Add(iKey, talkData);
            return talkData;
        }

        public Dictionary<int, TalkData> Data
        {
            get { return m_TalkData; }
        }


        /// <summary>
        /// Returns the whole active dictionary after CheckTable has possibly switched it, not just
        /// the row for id.
        /// </summary>
        public Dictionary<int, TalkData> GetData(int id)
        {
            CheckTable(id);
            return m_TalkData;
        }
        /// <summary>
        /// Like every getter below, this throws KeyNotFoundException if the id is still absent
        /// after CheckTable.
        /// </summary>
        public int Get_Type(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Type;
        }
        public int Get_Idol(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Idol;
        }
        public int Get_MinFavor(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_MinFavor;
        }
        /// <summary>
        /// "0" gives null. Any other text is split on '-', so "8-12" gives ["8", "12"], and text
        /// without a dash gives a one-element array.
        /// </summary>
        public string[] Get_TimeZone(int id)
        {
            CheckTable(id);
			if (m_TalkData[id].m_TimeZone == "0")
				return null;
			return m_TalkData[id].m_TimeZone.Split('-');
        }
        public int Get_Scene(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Scene;
        }
        public int Get_IsNameTag(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_IsNameTag;
        }
        public int Get_Emotion(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Emotion;
        }
        public int Get_MinSec(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_MinSec;
        }
        public int Get_MaxSec(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_MaxSec;
        }
        public string Get_Massage(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Massage;
        }
        public string Get_Reply01(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Reply01;
        }
        public int Get_Cost01(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Cost01;
        }
        public int Get_Amount01(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Amount01;
        }
        public int Get_Favor01(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Favor01;
        }
        public int Get_Continue01(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Continue01;
        }
        public string Get_Reply02(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Reply02;
        }
        public int Get_Cost02(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Cost02;
        }
        public int Get_Amount02(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Amount02;
        }
        public int Get_Favor02(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Favor02;
        }
        public int Get_Continue02(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Continue02;
        }
        public string Get_Reply03(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Reply03;
        }
        public int Get_Cost03(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Cost03;
        }
        public int Get_Amount03(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Amount03;
        }
        public int Get_Favor03(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Favor03;
        }
        public int Get_Continue03(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Continue03;
        }
        public int Get_Best(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Best;
        }
        public int Get_Bad(int id)
        {
            CheckTable(id);
            return m_TalkData[id].m_Bad;
        }
        /// <summary>
        /// Maps answer 1, 2 or 3 to that reply's continue value; any other answer returns -1.
        /// </summary>
        public int Get_PlayerAnsContinue(int id, int PlayerAns)
        {
            CheckTable(id);
            if (PlayerAns == 1)
                return Get_Continue01(id);
            if (PlayerAns == 2)
                return Get_Continue02(id);
            if (PlayerAns == 3)
                return Get_Continue03(id);
            return -1;//error
                
        }

        public Dictionary<int, Dictionary<int, TalkData>> GetAllData
        {
            get { return AllTable; }
        }



        private void ReturnLoadTableCBack(int idolid, Dictionary<int, TalkData> m_Data)
        {

            DebugLog.Log("ReturnLoadTableCBack");
            DebugLog.Log("getId:" + idolid);
            AllTable.Add(idolid, m_Data);
        }

        /// <summary>
        /// Does nothing when the active dictionary already holds the chat id. Otherwise the derived
        /// idol id picks the replacement. AllTable must already contain that idol, because both
        /// branches index it directly and a missing idol throws KeyNotFoundException.
        /// </summary>
        private void CheckTable(int chatid)
        {
            int idolid = GetChatIdolid(chatid);
            Dictionary<int, TalkData> TalkData = Data;
            if (!TalkData.ContainsKey(chatid))
            {
                if (AllTable.ContainsKey(idolid))
                {
                    m_TalkData = AllTable[idolid];
                }
                else
                {
                    m_TalkData = AllTable[idolid];
                }
            }
        }

        /// <summary>
        /// Registers on the shared CommonData table, which need not be this instance. It then calls
        /// ChatLoadDone when the number of stored idols equals the StoryCount setting. The test is
        /// equality, so the signal fires on the call that brings the count to exactly that number.
        /// </summary>
        public void AddAllTable(int idolid, Dictionary<int, TalkData> m_Data)
        {
            CommonData.Instance.talkDataTable.AllTable.Add(idolid, m_Data);
            int i = (int)CommonData.Instance.GameSettings.Get("StoryCount").n;
            if (CommonData.Instance.talkDataTable.AllTable.Count == i)
            {
                CommonData.Instance.ChatLoadDone();
            }
        }

        /// <summary>
        /// Stores the shared table's active dictionary under idolid, then reads idolid from this
        /// instance's AllTable. That second step finds the new entry only when this object is the
        /// shared table.
        /// </summary>
        public void Callback(int idolid)
        {
            CommonData.Instance.talkDataTable.AllTable.Add(idolid, CommonData.Instance.talkDataTable.Data);
            m_TalkData = AllTable[idolid];
        }

        /// <summary>
        /// Takes the two digits above the lowest five: 31204005 / 100000 = 312, and 312 % 100 = 12,
        /// giving idol 12. Zero or negative chat ids give idol 0.
        /// </summary>
        private int GetChatIdolid(int chatid)
        {
            int idol = 0;
            if (chatid > 0)
            {
                int o = chatid / 100000;
                o %= 100;  //第二、三碼偶像ID
                idol = o;
            }
            return idol;
        }
    }
}
