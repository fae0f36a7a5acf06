using System.Collections.Generic;

namespace DataProcessing
{
    /// <summary>
    /// Reads the records the talk window keeps per chat (Game.TalkGift): "tag,value" texts such as
    /// "S,gift01" or "L,1203".
    /// </summary>
    public static class m_DataProcessing
    {
        /// <summary>
        /// "IV,voice05" gives Voice with value "voice05". Only the first comma splits.
        /// </summary>
        public static TalkWindowDataClass TalkWindowGetGiftAndQuictData(string data)
        {
            TalkWindowDataClass result = new TalkWindowDataClass();
            string[] parts = data.Split(new char[] { ',' }, 2);
            switch (parts[0])
            {
                case "S":
                    result.GetType = TalkWindowDataType.Gift;
                    break;
                case "IS":
                    result.GetType = TalkWindowDataType.IdolGift;
                    break;
                case "IV":
                    result.GetType = TalkWindowDataType.Voice;
                    break;
                case "L":
                    result.GetType = TalkWindowDataType.Quick;
                    break;
            }
            result.GetValue = parts.Length > 1 ? parts[1] : string.Empty;
            return result;
        }

        /// <summary>
        /// The sprite of the gift the idol sends back when the chat's line arrives, for the last
        /// gift the player sent in this chat before answering: that gift's idol item (GiftList),
        /// shown by its chat-window picture (FavorPic). Empty when the player sent none, the idol
        /// has already sent one back after it, or the gift has no idol item with a picture.
        /// </summary>
        public static string CheckPlayerPassSprite(int idolID, int chatID)
        {
            Game.TalkGift talkGift;
            if (!Game.GameApp.Instance.SelfData.SelectIdol(idolID).GetTalkGift.TryGetValue(chatID, out talkGift))
            {
                return string.Empty;
            }

            List<string> records = talkGift.GetBeforPlayerAns;
            for (int i = records.Count - 1; i >= 0; --i)
            {
                TalkWindowDataClass record = TalkWindowGetGiftAndQuictData(records[i]);
                if (record.GetType == TalkWindowDataType.IdolGift)
                {
                    return string.Empty;
                }
                if (record.GetType == TalkWindowDataType.Gift)
                {
                    return _IdolItemSprite(record.GetValue);
                }
            }
            return string.Empty;
        }

        private static string _IdolItemSprite(string giftSprite)
        {
            Dictionary<int, Game.GiftList> giftList = CommonData.Instance.GiftListTable.Data;
            Dictionary<int, Game.FavorPicEntry> pictures = CommonData.Instance.favorpicTable.Data;

            int idolItem = 0;
            foreach (Game.FavorPicEntry picture in pictures.Values)
            {
                Game.GiftList gift;
                if (picture.m_SpriteName == giftSprite && giftList.TryGetValue(picture.m_GiftId, out gift))
                {
                    idolItem = gift.m_IdolItem;
                    break;
                }
            }

            if (idolItem == 0)
            {
                return string.Empty;
            }
            foreach (Game.FavorPicEntry picture in pictures.Values)
            {
                if (picture.m_GiftId == idolItem)
                {
                    return picture.m_SpriteName;
                }
            }
            return string.Empty;
        }
    }
}
