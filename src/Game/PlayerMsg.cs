using UnityEngine;
using System;
using GLib;

namespace Game
{
	/// <summary>
	/// 获取玩家信息
	/// </summary>
	public class GetPlayerMsg : WebMsg
	{
// 		
// 		 参数           类型说明
// 		exists          boolean 玩家是否存在，true/false
// 		param           如果玩家不存在则返回玩家id
// 		                如果玩家存在则 param是对象，param里面包含的信息有
// 		                id              string      玩家id
// 		                name            string      玩家昵称
// 		                card            int         卡片id
// 		                createtime      int         玩家创建时间
// 		                timestamp       int         timestamp
// 		                superpoint      int         super point
// 		                coin            int         coin
// 		                level           int         玩家等级
// 		                exp             int         玩家经验
// 		                deckmax         int         卡组上限
// 		                stamina         int         最大体力 Stamina
// 		                lib             int         库中剩余卡片数
// 		                decks           string      当前卡组数
		// 
		//是否获取玩家信息，0获取概要信息，1获取详细信息，2获取特定类型的信息如果只是要取一项的数据只有第二种有效
		//将detail设为2的时候，要根据heroine_type选择对应idol的玩家信息
		//如果idol_type是0或者不传的时候，heroine_type也不起作用，从heroine_type获取的数据，都是取自一个字段
		//对应关系
		//idol_type      heroine_type        取的参数                  是否有效
		//0,null         0,9,都行            GetPlayerMission detail=2  对
		//1              0                   GetPlayerMission detail=2  对
		//1              3                   GetPlayerMission heroine_type=3 detail=2  对
		//1              所有                GetPlayerMission heroine_type=所有 detail=2  对
		//2              0                   GetPlayerMission detail=2  错
		//2              1                   GetPlayerMission heroine_type=3 detail=2  对
		//2              所有                GetPlayerMission heroine_type=所有 detail=2  对
		//3              0                   GetPlayerMission detail=2  错
		//3              1                   GetPlayerMission heroine_type=1 detail=2  对
		//3              所有                GetPlayerMission heroine_type=所有 detail=2  对
		
		public int detail;
		
		public JSONObject m_Data;
		public bool m_Exists;
		public int m_ID;
		
		public GetPlayerMsg()
			: base("player/getPlayer") //玩家信息
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			 // The request sends only the detail level, whose values are described in the comments
			 // above.
			 if (serializer.WriteMode)
			 {
			     serializer.Serialize("detail", ref detail);
			 }
			 else
			 {
			     // If "exists" is absent, m_Exists stays false and neither m_Data nor m_ID is
			     // touched, so both keep their earlier values.
			     m_Exists = false;
			     if (serializer.Serialize("exists", ref m_Exists))
			     {
			         // "param" changes shape with "exists": an object of player fields when the
			         // player exists, a bare id when it does not.
			         if (m_Exists)
			         {
			             m_Data = new JSONObject(JSONObject.Type.OBJECT);
			             serializer.Serialize("param", ref m_Data);
			         }
			         else
			         {
			             m_ID = 0;
			             serializer.Serialize("param", ref m_ID);
			         }
			     }
			 }
			return true;
		}
	}

	/// <summary>
	/// 创建玩家
	/// </summary>
	public class CreatePlayerMsg : WebMsg
	{
// 		
// 		
// 		输入
// 		name        string      玩家昵称
// 		type        int         	玩家类型编号
// 		
// 		birthday  string	GF11.03.31 GF11.03.32 不是这个格式的话，当作空串处理
// 		bloodType  string	A,B,O,AB  不是这四者中当作空串处理
// 		
// 		输出
// 		playerid    玩家编号
// 		stamina     初始stamina
		
		/// <summary>
		/// 创建玩家时服务器需要返回玩家内容ID字符串
		/// </summary>
		public int m_Type;                          // 玩家类型编号
		public string m_Username = string.Empty;    // 玩家昵称

		/// <summary>
		/// 玩家内容ID字符串，之后服务器返回玩家相关内容配置时用
		/// </summary>
		public string m_InitType = "PlayerInitialData";
		
		public string m_Error1 = string.Empty;
		public string m_Error2 = string.Empty;
		
		public string m_Birthday = string.Empty;
		public string m_BloodType = string.Empty;
		
		public CreatePlayerMsg()
			: base("player/createPlayer") // 创建玩家
		{
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			// Sends nickname, type, init type, birthday and blood type. Only the two error strings
			// are read back.
			if (serializer.WriteMode)
			{
				serializer.Serialize("name", ref m_Username);
				serializer.Serialize("type", ref m_Type);
				serializer.Serialize("initType", ref m_InitType);
				serializer.Serialize("birthday", ref m_Birthday);
				serializer.Serialize("bloodType", ref m_BloodType);
			}
			else
			{
				// Both errors stay empty when the server omits them.
				serializer.Serialize("error1", ref m_Error1);
				serializer.Serialize("error2", ref m_Error2);
			}

			return true;
		}
	}
	
	/// <summary>
	/// 玩家体力信息
	/// </summary>
	public class GetStaminaMsg : WebMsg
	{
// 		输入
// 		无
// 		
// 		输出
// 		参数          类型说明
// 		stamina      体力值
// 		rec          体力回复速度
// 		diff         体力时光差 相对于Timestamp
		
		public int Stamin;
		public int rec;
		public long diff;

		public GetStaminaMsg()
			: base("player/getStamina") // 获取体力信息
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
			}
			else
			{
				// Fields are not reset first, so a missing key leaves the value from an earlier
				// reply in place.
				serializer.Serialize("stamina", ref Stamin);
				serializer.Serialize("rec", ref rec);
				serializer.Serialize("diff", ref diff);
			}

			return true;
		}
	}
	
	/// <summary>
	/// 体力值消耗扣减
	/// </summary>
	public class DecreaseStamina : WebMsg
	{
		// 减少体力值
// 		输入
// 		amount
// 		
// 		输出
// 		STAMINA
		
		public int Stamin;
		public int rec;
		public long diff;

		public DecreaseStamina()
			: base("player/DecreaseStamina") // 获取体力信息
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
			}
			else
			{
				serializer.Serialize("stamina", ref Stamin);
				serializer.Serialize("diff", ref diff);
			}

			return true;
		}
	}
	
	/// <summary>
	/// 刷新体力值
	/// </summary>
	public class RefreshStamina : WebMsg
	{
// 		输入
// 		
// 		输出
// 		STAMINA
		
		public int Stamin;
		public long diff;

		public RefreshStamina()
			: base("player/RefreshStamina") // 刷新体力值
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
			}
			else
			{
				serializer.Serialize("stamina", ref Stamin);
				serializer.Serialize("diff", ref diff);
			}

			return true;
		}
	}
	
	/// <summary>
	/// 恢复体力到上限
	/// </summary>
	public class RecoverAllStamina : WebMsg
	{
		public int Stamin;
		public long diff;


		public RecoverAllStamina()
			: base("player/RecoverAllStamina") // 恢复体力到上限
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
			}
			else
			{
				serializer.Serialize("stamina", ref Stamin);
				serializer.Serialize("diff", ref diff);
			}

			return true;
		}
	}

	/// <summary>
	/// 上限之内增加一定的体力值
	/// </summary>
	public class IncreaseStaminaEX : WebMsg
	{
		// 上限之内 增加一定的体力值
		// 输入
		// int amount _恢复数量
		//
		// 输出
		// Int Stamine_当前增加完毕后的体力值
		// Long Diff_和server的时间差

		public int amount;
		public int Stamin;
		public long diff;


		public IncreaseStaminaEX()
			: base("player/IncreaseStaminaEX") // 上限之内 增加一定的体力值
		{
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			// Only this stamina message sends an amount; the server applies it within the cap.
			if (serializer.WriteMode)
			{
				serializer.Serialize("amount", ref amount);
			}
			else
			{
				serializer.Serialize("stamina", ref Stamin);
				serializer.Serialize("diff", ref diff);
			}

			return true;
		}
	}
	
	
	/// <summary>
	/// 获取防沉迷时间
	/// </summary>
	public class AntiAddictionTime : WebMsg
	{
		// 获取防沉迷时间
		// 输入
		//无
		// 
		// 输出
		// 1正常 2提醒 3禁止
		
		public long m_ntiaddictiontime;

		public AntiAddictionTime()
			: base("login/GetAntiAddictionTime") // 获取防沉迷时间
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
			}
			else
			{
				// The raw value is stored as is; this class does not interpret it.
				serializer.Serialize("antiaddictiontime", ref m_ntiaddictiontime);
			}

			return true;
		}
	}
	
	/// <summary>
	/// 更新防沉迷时间
	/// </summary>
	public class UpdateAddictionTime : WebMsg
	{
		// 更新防沉迷时间
		// 
		// 输入
		// time	必须参数--当前客户端的剩余时间
		// int retcode	非必需---3
		// int PopupType	非必需---服务器在工作时，用户弹出
		// int message id	非必需---弹出内容
		// 
		// 输出
		// 防沉剩余时间。
		
		public long m_ntiaddictiontime;

		public UpdateAddictionTime()
			: base("login/UpdateAddictionTime") // 更新防沉迷时间
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
			}
			else
			{
				serializer.Serialize("antiaddictiontime", ref m_ntiaddictiontime);
			}

			return true;
		}
	}
}
