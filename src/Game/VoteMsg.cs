/*
 * Vote and ranking messages. Most of them echo their ID both ways: the same key is written on send
 * and read back from the response. GetCompetitorSup also turns the "ranking" array into
 * CompetitorSupInfo records whose ID, support and cost are parsed from strings.
 */
using System.Collections;
using System.Collections.Generic;
using GLib;

namespace Game
{
	/// <summary>
	/// 获取投群情报
	/// </summary>
	public class GetVoteActivity : WebMsg
	{
// 输入 无
// 
// 输出 1 投票：进行中的投票活动id，没有的话，赋值0；
// 2 群组活动：进行中的群组投票活动id，没有的话，活动结束的话，赋值-1；进行中-2；
// 3 根据策划安排的迭代顺序展示并存储框内相应过的选手
// 4 如果群组活动关闭，下一次群聚时间
		
		public GetVoteActivity()
			: base("activity/getVoteActivity")
		{
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			// Both branches are empty, so nothing is sent and nothing from the response is kept.
			if (serializer.WriteMode)
			{
			}
			else
			{
				
			}
			
			return true;
		}
		
	}
	
	public class GetRanking : WebMsg
	{    // 输入
		// voteId: (int) 投票id必须参数
		
		// 输出
		// null
		//{
		//		成功的话：raning实列
		//	}
		public int m_VoteId;

	
		public GetRanking() : base("vote/getRanking")  { }

		public override bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("voteId", ref m_VoteId);
			}
			else
			{
				// The response's voteId overwrites the one that was sent; nothing else is read.
				serializer.Serialize("voteId", ref m_VoteId);
			}

			return true;
		}
		
	}

	public class GetVoteRanking : WebMsg
	{    // 输入
	   // voteId: (int) 投票id必须参数
	   // type: （int）角色参数 角色参数只能是1，如果不传或者值不对，返回false

	   // 输出
		// null
		//{
		//		成功的话：raning实列
		//	}
		public int m_VoteId;
		/// <summary>
		/// Kept as the raw JSON from "ranking" with no parsing; it starts out null.
		/// </summary>
		public JSONObject m_Ranking;


		public GetVoteRanking() : base("vote/getVoteRanking")  { }

		public override bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("voteId", ref m_VoteId);
			}
			else
			{
				serializer.Serialize("voteId", ref m_VoteId);
				serializer.Serialize("ranking", ref m_Ranking);
			}

			return true;
		}

	}

	public class VoteGather : WebMsg
	{
		public int gatherCount;

		 

		public VoteGather() : base("vote/voteGather")  { }
		
		public override bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				// The count is sent, then replaced by the server's "GatherCount" when the response
				// is read.
				serializer.Serialize("GatherCount", ref gatherCount);
			}
			else
			{
				serializer.Serialize("GatherCount", ref gatherCount);
			}
			
			return true;
		}
		
	}


	public class GetCompetitorSup : WebMsg
	{
		/// <summary>
		/// One competitor row; all three values come from string fields in a ranking entry.
		/// </summary>
		public class CompetitorSupInfo
		{
			public CompetitorSupInfo() { }
			
			public int ID { get; set; }

			public int Support { get; set; }
			public int SupportCost { get; set; }
			
		}

		
		public GetCompetitorSup() : base("vote/GetCompetitorSup")  { }

		 
		// Activity ID
		public int m_ActivityId;
		
		// Result Flag
		// 0    success
		// 1 	activity not exist
		// 2    candidate Back To Poster
		public int m_ResultCode;

		public List<CompetitorSupInfo> m_CompetitorInfo;
		/// <summary>
		/// Private holder for the raw "ranking" array, reused by each read.
		/// </summary>
		private JSONObject ranking;

		public override bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("activityId", ref m_ActivityId);
			}
			else
			{
				serializer.Serialize("activityId", ref m_ActivityId);
				serializer.Serialize("resultCode", ref m_ResultCode);
				serializer.Serialize("ranking", ref ranking);
				
				// When ranking is null the result is still an empty list rather than null, so
				// callers can iterate m_CompetitorInfo after any read.
				if (ranking == null)
				{
					this.m_CompetitorInfo = new List<CompetitorSupInfo>();
					return true;
				}
				
				ArrayList data = ranking.list;
				
				this.m_CompetitorInfo = new List<CompetitorSupInfo>();
				for(int i = 0; i < data.Count; i++)
				{
					CompetitorSupInfo tmp = new CompetitorSupInfo();
					//支持人数
					tmp.ID = int.Parse(((JSONObject)data[i]).GetField("id").str);
					// Each field is read as a JSON string and parsed with int.Parse, so "12" gives
					// 12; entries are appended in array order.
					tmp.Support = int.Parse(((JSONObject)data[i]).GetField("support").str);
					tmp.SupportCost = int.Parse(((JSONObject)data[i]).GetField("cost").str);
					this.m_CompetitorInfo.Add(tmp);
				}
			}
			
			return true;
		}
		
	}
	
}
