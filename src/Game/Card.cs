using System;

namespace Game
{
    /// <summary>
    /// A card the player holds: an entry of the gift list and how many of it. The id ranges are
    /// those of PlayerData.AddPlayerAttrByItemId: below 10000 an item (1 to 3 being silver, gold
    /// and stamina, 4 and up the gift cards), 1000001 to 1999999 an idol voice, 2000001 to 2999999
    /// an idol audio, 3000001 to 4999999 an idol picture.
    /// </summary>
    public class Card
    {
        public string ID { get; set; }
        public int Amount { get; set; }
        public GiftList Info { get; set; }

        public bool IsItem()
        {
            return Convert.ToInt32(ID) < 10000;
        }

        public bool IsGift()
        {
            int id = Convert.ToInt32(ID);
            return id >= 4 && id < 10000;
        }

        public bool IsIdolVoice()
        {
            int id = Convert.ToInt32(ID);
            return id > 1000000 && id < 2000000;
        }

        public bool IsIdolAudio()
        {
            int id = Convert.ToInt32(ID);
            return id > 2000000 && id < 3000000;
        }

        public bool IsIdolPicture()
        {
            int id = Convert.ToInt32(ID);
            return id > 3000000 && id < 5000000;
        }
    }
}
