namespace Game
{
    /// <summary>
    /// One reward of a reply's "rewardList": an item id (GiftList) and how many.
    /// </summary>
    public class RewardInfo
    {
        public int ID { get; set; }
        public int Amount { get; set; }
    }
}
