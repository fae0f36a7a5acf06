/*
 * Promotion messages. Each one sends a single string (platform, promo code or activity ID) and
 * reads at most one value back, either a result code or the issued promo code.
 */
using GLib;

namespace Game
{
	/// <summary>
	/// 领取推广礼品包 ProcessGetPromotionGift
	/// </summary>
	public class GetPromotionGiftMsg : WebMsg
	{
// 		
// 		输入
// target_ platform		_推广目标评台   1:iphone   2:android  3:WII   4:Web
// Code
// 0 正常
// 1 礼品包已经领取
// 2 该推广并非这个评台
// Code {0，1}
// Value 
		
		public string m_Platform = string.Empty;
		
		public GetPromotionGiftMsg()
			: base("player/getPromotionGift") //领取推广礼品包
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
				// The read branch is empty, so nothing from the response is stored on this
				// message.
				serializer.Serialize("target_platform", ref m_Platform);
			}
			else
			{
			}
			
			return true;
		}
	}

	/// <summary>
	/// 兑换优惠码发奖励
	/// </summary>
	public class PromoCodeRedeemMsg : WebMsg
	{
		public string m_sPromoCode = string.Empty;

		/// <summary>
		/// Holds the raw integer from "result"; no enum is applied to it.
		/// </summary>
		public int m_iResult;

		public PromoCodeRedeemMsg() : base("promo/redeemReward")
		{

		}

		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("promotecode", ref m_sPromoCode);
			}
			else
			{
				serializer.Serialize("result", ref m_iResult);
			}

			return true;
		}
	}

	/// <summary>
	/// 获取优惠码
	/// </summary>
	public class GetPromoCodeMsg : WebMsg
	{
		public string m_sPromoCode = string.Empty;
		/// <summary>
		/// Sent as "activity"; m_sPromoCode is filled only from the response.
		/// </summary>
		public string m_sActivity = string.Empty;

		public GetPromoCodeMsg()
			: base("promo/getPromoteCode")
		{

		}

		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("activity", ref m_sActivity);
			}
			else
			{
				serializer.Serialize("promocode", ref m_sPromoCode);
			}

			return true;
		}
	}

	/// <summary>
	/// 获取推广活动信息
	/// </summary>
	public class GetPromoReward : WebMsg
	{
		/// <summary>
		/// Result codes read from "result", numbered from 0: Succeed, Already, Expired, NoActivity.
		/// </summary>
		public enum eActivityReward
		{
			Succeed = 0,
			Already,
			Expired,
			NoActivity,
		}

		//活动ID
		public string m_sActivityID = string.Empty;
		//获取结果
		public eActivityReward eResult = eActivityReward.NoActivity;
		
		public GetPromoReward()
			: base("promo/getPromoReward")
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
				serializer.Serialize("activityID", ref m_sActivityID);
			}
			else
			{
				// Starts at NoActivity, so a response missing "result" reads as no activity. Any
				// other integer is cast unchecked; for example, 7 yields an unnamed value.
				int result = (int)eActivityReward.NoActivity;
				serializer.Serialize("result", ref result);
				eResult = (eActivityReward)result;
			}
			
			return true;
		}
	}
}
