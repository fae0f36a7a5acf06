namespace Game
{
    /// <summary>
    /// What GiftListTable.CreateCard needs to make a card. Fields, since the reader fills them by
    /// ref.
    /// </summary>
    public class CreateCardInfo
    {
        public string CardID = string.Empty;
        public int Amount;

        public CreateCardInfo()
        {
        }

        public CreateCardInfo(string cardID, int amount)
        {
            CardID = cardID;
            Amount = amount;
        }
    }
}
