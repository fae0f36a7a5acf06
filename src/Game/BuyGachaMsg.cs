/*
 * Builds the "gacha/getGacha" web request. In write mode it sends the gacha type and count; in
 * read mode it fills the coin charges and the list of returned gacha IDs from the response.
 */
using UnityEngine;
using System.Collections.Generic;
using GLib;

namespace Game
{
	/// <summary>
	/// 购买扭蛋
	/// </summary>
	public class BuyGachaMsg : WebMsg
	{
		public int m_Num;  // 扭蛋个数
		public int m_GachaGroupType;    // 扭蛋类型。0为免费扭蛋1单极扭蛋，2多级扭蛋，3金币扭蛋
		public int m_SilverCoinCharge;  // 扣银币
		public int m_GoldCoinCharge;    // 扣金币
		public List<int> m_gachaList;

		public BuyGachaMsg()
			: base("gacha/getGacha") //获取扭蛋
		{
			m_Num = 0;
			m_GachaGroupType = 0;
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("gachatype", ref m_GachaGroupType);
				serializer.Serialize("num", ref m_Num);
			}
			else
			{

				// Charges are zeroed first, so a response without these keys reports no deduction
				// instead of values left from an earlier read.
				m_SilverCoinCharge = 0;
				m_GoldCoinCharge = 0;
				serializer.Serialize("silverCoinCharge", ref m_SilverCoinCharge);
				serializer.Serialize("goldCoinCharge", ref m_GoldCoinCharge);

				JSONObject gachas = new JSONObject(JSONObject.Type.ARRAY);
				serializer.Serialize("gachaList", ref gachas);
				m_gachaList = new List<int>(gachas.list.Count);

				GUtJsSerializeRead reader = new GUtJsSerializeRead();
				foreach (JSONObject jsonCard in gachas.list)
				{
					// Each array entry's numeric value is cast to int, which truncates toward
					// zero, so 3.0 becomes 3.
					m_gachaList.Add((int)(jsonCard.n));
				}
			}

			return true;
		}
	}
}
