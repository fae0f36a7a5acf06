/*
 * Requests the player's card album from "player/getCardAlbum". On reading, it stores the total
 * count and turns each entry of "cardlist" into a Card through MsgHelper.SerializeCard.
 */
using UnityEngine;
using System.Collections.Generic;
using GLib;

namespace Game
{
	/// <summary>
	/// 获取卡片相册
	/// </summary>
	public class GetCardAlbumMsg : WebMsg
	{
		public List<Card> m_CardList;
		public int m_TotalSize;

		public GetCardAlbumMsg()
			: base("player/getCardAlbum") //卡片相册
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
				m_TotalSize = 0;
				serializer.Serialize("total", ref m_TotalSize);

				JSONObject cards = new JSONObject();
				serializer.Serialize("cardlist", ref cards);
				m_CardList = new List<Card>(cards.list.Count);

				GUtJsSerializeRead reader = new GUtJsSerializeRead();
				foreach (JSONObject jsonCard in cards.list)
				{
					// One reader is reused and pointed at each entry in turn. Cards the helper
					// returns as null are dropped, so m_CardList can be shorter than the JSON
					// list.
					reader.JasonData = jsonCard;
					Card card = MsgHelper.SerializeCard(reader);
					if(card != null)
					{
						m_CardList.Add(card);
					}
				}
			}

			return true;
		}
	}
}
