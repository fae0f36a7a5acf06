/*
 * Defines the store messages for product lists, purchases and receipt verification. The list
 * messages read a "list" array and keep only products whose fields are all present, logging the
 * rest. The verify messages carry a store name plus a Base64 string of UTF-8 text, filled by one
 * Setup method per channel before the message is written. The purchase messages send an ID or type
 * and read back a result enum with amounts, which defaults to Error when "result" is missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GLib;

namespace Game
{
	/// <summary>
	/// 取得产品列表
	/// @param productType The Payment method.
	/// </summary>
	public class AppStoreProductsMsg : WebMsg
	{
		/// <summary>
		/// Keyed by payment kind. After reading, it holds a list, possibly empty, for every kind
		/// from AppStore up to but not including Max.
		/// </summary>
		public Dictionary<PaymentKind, List<AppStore.Product>> m_mapProductList;

		public AppStoreProductsMsg()
			: base("store/itemlist") //取得产品列表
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
				JSONObject jsonProductList = new JSONObject(JSONObject.Type.ARRAY);
				serializer.Serialize("list", ref jsonProductList);

				m_mapProductList = new Dictionary<PaymentKind, List<AppStore.Product>>();
				// Creating a list for each kind up front lets callers index any of these kinds
				// without checking for a missing key.
				for (PaymentKind i = PaymentKind.AppStore; i < PaymentKind.Max; ++i)
				{
					m_mapProductList.Add(i, new List<AppStore.Product>());
				}

				GUtJsSerializeRead reader = new GUtJsSerializeRead();
				foreach (JSONObject jsonProduct in jsonProductList.list)
				{
					string sID = string.Empty;
					string icon = string.Empty;

					int amount = 0;
					int price = 0;
					int type = (int)(PaymentKind.None);
					
					int saleState = 0;

					reader.JasonData = jsonProduct;

					// The && chain stops at the first missing key, so a product that lacks any of
					// the six fields is logged and skipped rather than added with defaults.
					if (reader.Serialize("ProductID", ref sID) && reader.Serialize("number", ref amount) &&
					    reader.Serialize("price", ref price) && reader.Serialize("type", ref type) && 
					    reader.Serialize("icon", ref icon) &&reader.Serialize("saleState", ref saleState))
					{
						List<AppStore.Product> listTarget;
						// A type that was not filled in up front gets its own list here, so
						// products with unexpected type codes are still kept.
						if (!m_mapProductList.TryGetValue((PaymentKind)type, out listTarget))
						{
							listTarget = new List<AppStore.Product>();
							m_mapProductList.Add((PaymentKind)type, listTarget);
						}

						listTarget.Add(new AppStore.Product(sID, amount, price, (PaymentKind)type, icon, saleState));
					}
					else
					{
						// The ID may still be empty if "ProductID" itself was the missing field.
						Debug.LogWarning("A product failed to serialize!!! id:" + sID.ToString());
					}
				}
			}

			return true;
		}
	}

	/// <summary>
	/// IOS内购验证
	/// </summary>
	public class VerifyIAPMsg : WebMsg
	{
		public long m_TimeStamp;
		public bool m_Success;
		public int m_Number;
		public int m_BasicNum; // 不走折扣之内的基础数量

		/// <summary>
		/// Holds the encoded payload sent as "code"; each Setup method overwrites it.
		/// </summary>
		public string m_Data = string.Empty;
		/// <summary>
		/// Defaults to "apple", so a message on which no Setup method is called is sent with this
		/// store name.
		/// </summary>
		public string m_sStoreName = "apple";
		public string m_sign = string.Empty;

		public string m_ProductID = string.Empty;

		public VerifyIAPMsg()
			: base("store/verify") // BP_商品结算验证
		{
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			// The request carries only these four values, so each channel's data has to fit into
			// code and sign.
			if (serializer.WriteMode)
			{
				serializer.Serialize("timeStamp", ref m_TimeStamp);
				serializer.Serialize("code", ref m_Data);
				serializer.Serialize("storeName", ref m_sStoreName);
				serializer.Serialize("sign", ref m_sign);
			}
			else
			{
				// Success and product ID are reset before reading, so a response without them
				// reads as failed with no product.
				m_Success = false;
				serializer.Serialize("success", ref m_Success);
				serializer.Serialize("number", ref m_Number);

				m_ProductID = string.Empty;
				serializer.Serialize("productID", ref m_ProductID);

				serializer.Serialize("basicNum", ref m_BasicNum);
			}

			return true;
		}

		public void SetupGooglePlay(string data, string sign)
		{
			m_sStoreName = "googleplay";
			// The raw Google Play data is Base64-encoded from its UTF-8 bytes (for example, "ab"
			// becomes "YWI="), while the signature is sent unchanged.
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));
			m_sign = sign;
		}

		/// <summary>
		/// Packs the transaction and product IDs into a JSON object, then Base64-encodes its UTF-8
		/// bytes; m_sign is left untouched.
		/// </summary>
		public void SetupTWM(string tid, string pid)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			map.Add("productId", pid);
			map.Add("transID", tid);

			string str = MiniJSON.Json.Serialize(map);

			m_sStoreName = "twm";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		}

		/// <summary>
		/// Uses the same packing as SetupTWM with receipt and sandbox fields added; all four values
		/// go in as strings.
		/// </summary>
		public void SetupCHT(string tid, string pid, string authReceipt, string sandbox)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			map.Add("productId", pid);
			map.Add("transID", tid);
			map.Add("authReceipt", authReceipt);
			map.Add("sandbox", sandbox);

			string str = MiniJSON.Json.Serialize(map);

			m_sStoreName = "cht";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		}

		/// <summary>
		/// The signature travels separately in m_sign, outside the encoded JSON.
		/// </summary>
		public void SetupTStore(string txid, string pid, string appid, string sign, string mode)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			map.Add("mode", mode);
			map.Add("productId", pid);
			map.Add("txid", txid);
			map.Add("appid", appid);

			string str = MiniJSON.Json.Serialize(map);
			m_sStoreName = "tstore";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
			m_sign = sign;
		}

		/// <summary>
		/// Clears code and sign, so the only product information left on the message is
		/// m_ProductID.
		/// </summary>
		public void SetupStandalone(string pid)
		{
			m_sStoreName = "standalone";
			m_ProductID = pid;
			m_Data = string.Empty;
			m_sign = string.Empty;
		}

		public void SetupEditor(Dictionary<string, string> data)
		{
			// The input is copied first so that removing "store" does not change the caller's
			// dictionary; Remove does nothing when the key is absent.
			Dictionary<string, string> params1 = new Dictionary<string, string>(data);
			params1.Remove("store");

			m_sStoreName = "editor";

			string str = MiniJSON.Json.Serialize(params1);
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		}

		/// <summary>
		/// Sends an empty code and does not reset m_sign.
		/// </summary>
		public void SetupQH360()
		{
			m_sStoreName = "QH360";
			m_Data = string.Empty;
		}
	}

	/// <summary>
	/// 购买商品
	/// </summary>
	public class PurchaseProductMsg : WebMsg
	{
		/// <summary>
		/// Written as an int under "type" and read back with ProductType.None as the fallback.
		/// </summary>
		public ProductType m_Type;
		public long m_Timestamp;
		public PurchaseProductResult m_Result = PurchaseProductResult.Error;

		public int m_idolid;
		public int m_Price;
		public long m_Param;
		public int m_Coin;

		public string m_Parameter = string.Empty;

		public PurchaseProductMsg()
			: base("store/purchaseProduct") // BP_商品结算验证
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
				int type = (int)m_Type;
				serializer.Serialize("type", ref type);
				// m_Parameter is parsed as JSON text and sent as a nested value rather than as a
				// quoted string.
				JSONObject jsonParameter = new JSONObject(m_Parameter);
				serializer.Serialize("parameter", ref jsonParameter);
				serializer.Serialize("timestamp", ref m_Timestamp);
				serializer.Serialize("idolid", ref m_idolid);
			}
			else
			{
				// ReadEnum keeps the fallbacks (Error and None) when a key is missing, so an
				// absent result reads as failure.
				m_Result = MsgHelper.ReadEnum(serializer, "result", PurchaseProductResult.Error);
				m_Type = MsgHelper.ReadEnum(serializer, "type", ProductType.None);
				m_Price = 0;
				m_Param = 0;
				m_Coin = 0;
				serializer.Serialize("price", ref m_Price);
				serializer.Serialize("param", ref m_Param);
				serializer.Serialize("coin", ref m_Coin);
			}

			return true;
		}
	}

	/// <summary>
	/// 取得商人的基于充值金额的产品列表
	/// @param productType The Payment method.
	/// </summary>
	public class GetItemListPurchaseMoneyMsg : WebMsg
	{
		/// <summary>
		/// Every entry gets PaymentKind.None, because this list has no "type" field.
		/// </summary>
		public List<AppStore.Product> m_ProductList;

		public GetItemListPurchaseMoneyMsg()
			: base("store/itemListPurchaseMoney") //取得产品列表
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
				JSONObject jsonProductList = new JSONObject(JSONObject.Type.ARRAY);
				serializer.Serialize("list", ref jsonProductList);

				m_ProductList = new List<AppStore.Product>(jsonProductList.list.Count);

				GUtJsSerializeRead reader = new GUtJsSerializeRead();
				foreach (JSONObject jsonProduct in jsonProductList.list)
				{
					string sID = string.Empty;
					string icon = string.Empty;

					int amount = 0;
					int price = 0;
					
					int saleState = 0;

					reader.JasonData = jsonProduct;

					// Uses the same all-or-nothing check as AppStoreProductsMsg, here over five
					// fields.
					if (reader.Serialize("ProductID", ref sID) && reader.Serialize("number", ref amount) &&
						reader.Serialize("price", ref price) && reader.Serialize("icon", ref icon) &&
					    reader.Serialize("saleState", ref saleState))
					{
						m_ProductList.Add(new AppStore.Product(sID, amount, price, PaymentKind.None, icon, saleState));
					}
					else
					{
						Debug.LogWarning("A money shop product failed to serialize!!! id:" + sID.ToString());
					}
				}
			}

			return true;
		}
	}
	
	
	/// <summary>
	/// 直接充值
	/// </summary>
	public class PurchaseMoneyMsg : WebMsg
	{
		public int m_Type;
		public PurchaseMoneyResult m_Result = PurchaseMoneyResult.Error;
		
		public int m_Price;
		
		public long m_Number;

		public string m_sProductID = string.Empty;

	
		public PurchaseMoneyMsg()
			: base("store/purchaseMoney") // BP_商品结算验证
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
				serializer.Serialize("productId", ref m_sProductID);
			}
			else
			{
				// A missing result stays Error, and the other fields are reset before reading so
				// they do not keep values from an earlier use.
				m_Result = MsgHelper.ReadEnum(serializer, "result", PurchaseMoneyResult.Error);

				m_sProductID = string.Empty;
				m_Type = 0;
				m_Number = 0;
				m_Price = 0;
				serializer.Serialize("productId", ref m_sProductID);
				serializer.Serialize("type", ref m_Type);
				serializer.Serialize("number", ref m_Number);
				serializer.Serialize("price", ref m_Price);
			}
			
			return true;
		}
	}

	/// <summary>
	/// 越狱反馈
	/// </summary>
	public class VerifyFeedbackMsg : WebMsg
	{
		/// <summary>
		/// Status codes read from "status", numbered from 0: Success 0, Wait 1, Failed 2, Already
		/// 3, UnknowFault 4.
		/// </summary>
		public enum Result
		{
			Success = 0,
			Wait,
			Failed,
			Already,
			UnknowFault,
		}

		public long m_TimeStamp;
		public Result m_Result = Result.UnknowFault;

		public int m_Number;
		public int m_GoldCoins;
		public int m_BasicNum; // 不走折扣之内的基础数量

		public string m_Data = string.Empty;
		public string m_sStoreName = string.Empty;
		public string m_sign = string.Empty;

		/// <summary>
		/// Stays -1 until the response supplies "payWayId".
		/// </summary>
		public int m_PayWayId = -1;
		public string m_ProductID = string.Empty;
	
		public VerifyFeedbackMsg()
			: base("store/verifyFeedback")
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
				serializer.Serialize("timeStamp", ref m_TimeStamp);
				serializer.Serialize("code", ref m_Data);
				serializer.Serialize("storeName", ref m_sStoreName);
				serializer.Serialize("sign", ref m_sign);
			}
			else
			{
				// Defaults to UnknowFault when "status" is absent; any other integer is cast
				// straight to Result, even one outside 0–4.
				int result = (int)Result.UnknowFault;
				serializer.Serialize("status", ref result);
				m_Result = (Result)result;

				serializer.Serialize("number", ref m_Number);
				serializer.Serialize("goldcoins", ref m_GoldCoins);

				m_ProductID = string.Empty;
				serializer.Serialize("productID", ref m_ProductID);

				serializer.Serialize("basicNum", ref m_BasicNum);
				serializer.Serialize("payWayId", ref m_PayWayId);
			}
			
			return true;
		}

		/// <summary>
		/// All five arguments become string fields of one JSON object, which is Base64-encoded into
		/// m_Data; m_sign is not set.
		/// </summary>
		public void SetupUC(string orderId, string orderAmount, string payWayId, string payWayName, string mode)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			map.Add("mode", mode);
			map.Add("orderId", orderId);
			map.Add("orderAmount", orderAmount);
			map.Add("payWayId", payWayId);
			map.Add("payWayName", payWayName);

			string str = MiniJSON.Json.Serialize(map);

			m_sStoreName = "UC";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		}

		public void SetupBaidu(string orderId, string amount, string mode)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			map.Add("mode", mode);
			map.Add("orderId", orderId);
			map.Add("amount", amount);
			
			string str = MiniJSON.Json.Serialize(map);
			
			m_sStoreName = "baidu";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		} 

		/// <summary>
		/// The caller's map is serialized as given, so its keys decide the JSON the server
		/// receives.
		/// </summary>
		public void SetupQH360(Dictionary<string, string> mapParams)
		{
			string str = MiniJSON.Json.Serialize(mapParams);
			m_sStoreName = "QH360";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		}

		/// <summary>
		/// Uses the same encoding as SetupQH360 under the store name "Unity".
		/// </summary>
		public void SetupUnity(Dictionary<string, string> mapParams)
		{
			string str = MiniJSON.Json.Serialize(mapParams);
			m_sStoreName = "Unity";
			m_Data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
		}
	}
}
