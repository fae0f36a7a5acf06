/*
 * Loads skill level rows and groups them by skill id, with one list per skill in file order.
 * Instead of overriding _MakeEntry, SkillLvTable installs ParseRow as OnEntryUpdate, so a repeated
 * skill id adds a level rather than being rejected. GetLvInfo maps a level to a list position,
 * while GetMaxLvInfo and GetSkillMaxLv scan the stored m_Level values.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	public sealed class SkillLvInfo : GUtEntry
	{
		public enum CoditionType	/* 發動條件類型 */
		{
			AllPass = 0,			/* 無條件 */
			HP25PCBelow = 10,		/* 血量25%以下 */
			HP100PCOver = 20,		/* 血量100%以上 */
			HP80PCOver = 21,		/* 血量80%以上 */
			HP60PCOver = 22,		/* 血量60%以上 */
			Combo50 = 30,			/* ContinueHit >= 50 */
			Combo = 31,				/* ContinueHit == other */
			AtkDamage = 40,			/* 遭到攻擊 */
			AtkEnemy = 41,			/* 敵方攻擊 */
			ChangePC = 50,			/* 更換PC */
			Guts = 60,				/* 發動Guts */
			SceneDayTime = 70,		/* 某場景之特定時間 */
			SceneCondition = 71,	/* 某場景某條件 */
			SceneLocation = 72,		/* 某場景某位置 */
			HPBelow = 80,			/* HP低於特定值 */
		};
		
		/// <summary>
		/// One skill effect: an id plus three parameters, read from four consecutive columns.
		/// </summary>
		public class Function
		{
			public int id;	/* 技能效果id */
			public int[] parameter; /* 參數 */
		};


		public int m_ID;				/* 技能編號 */
		public int m_Level;				/* 技能等級 */
		public int m_EnergyCost;		/* 技能消耗 */
		public int m_CooldownTime;		/* 技能冷卻回合 */
		public int m_Type;				/* 0: 攻擊技能, 1:輔助技能 */
		public Function[] m_Function;	/* 技能效果類型 */
		public int m_Target;			/* 0:自己, 1:隊友, 2:敵方全體, 3:敵方單體 */
		public int m_Cover;				/* 0:不受影響 1. 受隊長掩護影響 */
		public int[] m_Codition;		/* 0:發動條件 1:額外條件 */
		public int m_NameID;			/* 技能名稱 */
		public int m_TipID1;			/* 提示1 */
		public int m_TipID2;			/* 提示2 */
		public string m_PoseName = string.Empty;	/* 發動動作名稱 */
		public int m_LvUpExp;			/* 升級所需經驗值 */
		public int m_FeedExp;			/* 被吃掉時回應經驗值 */

		public SkillLvInfo(){}

        public override void Serialize(string[] row)
        {
			int iBase = -1;
			m_ID = _ToInt32(row, ++iBase, 0);
            m_Level = _ToInt32(row, ++iBase, 0);
			m_EnergyCost = _ToInt32(row, ++iBase, 0);
			m_CooldownTime = _ToInt32(row, ++iBase, 0);
			m_Type = _ToInt32(row, ++iBase, 0);

			// The two effects occupy columns 5 to 12. After them come target and cover (13 and
			// 14), the two condition codes (15 and 16), the three text ids (17 to 19), the pose
			// name (20) and the two experience values (21 and 22).
			m_Function = new Function[2];
			for (int i = 0; i < m_Function.Length; i++)
			{
				m_Function[i] = new Function();
				m_Function[i].id = _ToInt32(row, ++iBase, 0);
				m_Function[i].parameter = new int[3];
				for (int j = 0; j < m_Function[i].parameter.Length; j++)
				{
					m_Function[i].parameter[j] = _ToInt32(row, ++iBase, 0);
				}
			}

			m_Target = _ToInt32(row, ++iBase, 0);
			m_Cover = _ToInt32(row, ++iBase, 0);
			m_Codition = new int[2];
			for (int i = 0; i != m_Codition.Length; ++i)
				m_Codition[i] = _ToInt32(row, ++iBase, 0);
			m_NameID = _ToInt32(row, ++iBase, 0);
			m_TipID1 = _ToInt32(row, ++iBase, 0);
			m_TipID2 = _ToInt32(row, ++iBase, 0);
			m_PoseName = row[++iBase];

			m_LvUpExp = _ToInt32(row, ++iBase, 0);
			m_FeedExp = _ToInt32(row, ++iBase, 0);
		}
    }

    public class SkillLvTable : GUtTable
    {
        private Dictionary<int, List<SkillLvInfo>> m_Data;

        public SkillLvTable(string fn)
            : base(fn)
        {
            m_Data = new Dictionary<int, List<SkillLvInfo>>();
            OnEntryUpdate = ParseRow;
        }

        /// <summary>
        /// A single static empty list handed out for every unknown skill, so callers must not add
        /// to it.
        /// </summary>
        private static List<SkillLvInfo> DUMMY_LIST = new List<SkillLvInfo>();

		/// <summary>
		/// Indexes the skill's list by lv - 1 without checking m_Level, so it relies on a skill's
		/// rows arriving in ascending level order from 1 with no gaps. For a skill with three rows,
		/// lv 3 returns the third row, while lv 0 or 4 returns null, as does an unknown skill.
		/// </summary>
		public SkillLvInfo GetLvInfo(int skillID, int lv)
		{
			List<SkillLvInfo> kList;
			if (!m_Data.TryGetValue(skillID, out kList))
				return null;

			if (lv > 0 && lv <= kList.Count)
			{
				return kList[lv - 1];
			}

			return null;
		}


        /* Function */

        public List<SkillLvInfo> GetAllLvInfo(int skillID)
        {
			List<SkillLvInfo> kList;
            return m_Data.TryGetValue(skillID, out kList) ? kList : DUMMY_LIST;
        }

        /// <summary>
        /// Compares m_Level, not list position, so row order doesn't matter. On equal levels the
        /// earlier row wins, and an unknown skill gives null through the empty list.
        /// </summary>
        public SkillLvInfo GetMaxLvInfo(int skillID)
        {
            List<SkillLvInfo> kList = GetAllLvInfo(skillID);

            SkillLvInfo maxInfo = null;
            foreach (var info in kList)
			{
                if (maxInfo == null || maxInfo.m_Level < info.m_Level)
                    maxInfo = info;
			}

            return maxInfo;
        }

		public int GetSkillMaxLv(int skillID)
		{
            SkillLvInfo maxInfo = GetMaxLvInfo(skillID);
            return maxInfo != null ? maxInfo.m_Level : 0;
		}

       
        /* private */

        private bool ParseRow(string[] row)
        {
            // Column 0 is the skill id, the same column SkillLvInfo reads as m_ID. The first row
            // for a key also creates that key's list.
            int key = ReadInt32(row[0], 0);

            List<SkillLvInfo> kList;
            if (m_Data.TryGetValue(key, out kList))
            {
				SkillLvInfo skillInfo = new SkillLvInfo();
				skillInfo.Serialize(row);
				kList.Add(skillInfo);
            }
            else
            {
                kList = new List<SkillLvInfo>();
                SkillLvInfo skillInfo = new SkillLvInfo();
                skillInfo.Serialize(row);

                kList.Add(skillInfo);
                m_Data.Add(key, kList);
            }

			return true;
        }
    }

}
