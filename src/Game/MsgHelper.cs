/*
 * Shared JSON helpers. ReadEnum reads an int-backed enum field with a fallback value, and
 * SerializeCard builds a Card from "id" and "amount" through the gift list table.
 */
using GLib;

namespace Game
{
	/// <summary>
	/// JSON 消息序列化解析的帮助函数
	/// </summary>
	public static class MsgHelper
	{
		public static T ReadEnum<T>(GUtJsSerializer stream, string name, T defaultVal)
		{
			int val = (int)(object)defaultVal;
			return stream.Serialize(name, ref val) ? (T)(object)val : defaultVal;
		}

		public static Card SerializeCard(GUtJsSerializer stream)
		{
			CreateCardInfo cardInfo = new CreateCardInfo();
			stream.Serialize("id", ref cardInfo.CardID);
			stream.Serialize("amount", ref cardInfo.Amount);

			Card card = CommonData.Instance.GiftListTable.CreateCard(cardInfo);
			return card;
		}
	}
}
