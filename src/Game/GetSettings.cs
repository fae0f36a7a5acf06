/*
 * Fetches key/value settings from "player/getSettings" by sending the names in m_Keys as a JSON
 * array. Responses are parsed in one of two ways: Serialize reads Flags and the night-notification
 * window from the serializer, while Read, paired with UseJsonValue returning true, pulls Flags,
 * WeiboFeedContent and IAPRatio from a CJsonValue. Both store flags in the m_Flags set, so
 * duplicate flags collapse into one entry.
 */
using System;
using System.Collections.Generic;
using GLib;

namespace Game
{
	/// <summary>
	/// 取得Key_Value型设置数据
	/// </summary>
	public class GetSettings : WebMsg
	{
// 
// 
// 输入
// 
// keys: array()
// Flags _标志位
// NightNotification //推送夜间接收时间区间
// WeiboFeedContent
// 
// 
// 输出
// 返回列表实列：
// [Flags][0,1,22,33][NightNotification][23,6][WeiboFeedContent][新浪微博内容]
// 返回json串：
// {
// 	"result":{
// 		"Flags":[0,1,22,33],
// 		"NightNotification":[23,6],
// 		"WeiboFeedContent":"新浪微博内容"
// 	}
// }
		public string[] m_Keys = new string[] { "Flags", "NightNotification", "WeiboFeedContent", "IAPRatio" };
		
		public HashSet<string> m_Flags = new HashSet<string>();
		public string m_WeiboFeedContent = string.Empty;// 不要在这里面改变设置
		public string m_AnnoucementURL = string.Empty;
		public string m_LimitGiftURL = string.Empty;
		public string m_ActivityGiftURL = string.Empty;
				//推送通知使用的参数
		int m_NightNotificationStartTime = -1;
		int m_NightNotificationEndTime = -1;
		//IAP折扣活动的参数
		public int m_IAPRatio = 10;

		public GetSettings()
			: base("player/getSettings") //取得Key_Value型设置数据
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
				JSONObject jsonKeys = new JSONObject(JSONObject.Type.ARRAY);
				
				foreach (string keyname in m_Keys)
				{
					jsonKeys.AddField(keyname);
				}
				
				serializer.Serialize("keys", ref jsonKeys);
			}
			else
			{
				JSONObject jsonArray = new JSONObject();
				//Flags
				if (serializer.Serialize("Flags", ref jsonArray))
				{
					// Flags is cleared only when the key is present, so a response without it
					// keeps the previous set.
					m_Flags.Clear();
					
					if (jsonArray.IsArray())
					{
						foreach (JSONObject pflag in jsonArray.list)
						{
							m_Flags.Add(pflag.str);
						}
					}
				}

				//NightNotification
				JSONObject jsonNight = new JSONObject();
				if (serializer.Serialize("NightNotification", ref jsonNight))
				{
					// Both times are reset to -1 whenever the key is present and set only when the
					// array has at least two entries; for example, [23,6] gives start 23 and end
					// 6.
					m_NightNotificationStartTime = -1;
					m_NightNotificationEndTime = -1;

					if (jsonNight.IsArray() && jsonNight.list.Count > 1)
					{
						m_NightNotificationStartTime = Convert.ToInt32(jsonNight[0].n);
						m_NightNotificationEndTime = Convert.ToInt32(jsonNight[1].n);
					}
				}
			}

			return true;
		}

		public override bool UseJsonValue { get { return true; } }
		public override bool Read(CJsonValue value)
		{
			// When Flags is absent, the null default leaves m_Flags as it was.
			var flags = value.Get<List<object>>("Flags", null);
			if(null != flags)
			{
				m_Flags.Clear();
				
				foreach(var f in flags)
				{
					// Numeric entries are kept as their invariant text form. A null entry stays
					// null.
					m_Flags.Add(f != null ? Convert.ToString(f, System.Globalization.CultureInfo.InvariantCulture) : null);
				}
			}

			m_WeiboFeedContent = value.Get<string>("WeiboFeedContent", string.Empty);
			// Missing keys fall back to defaults: empty feed text and a ratio of 10.
			m_IAPRatio = value.Get<int>("IAPRatio", 10);

			return true;
		}
	}
}
