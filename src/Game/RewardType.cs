namespace Game
{
    /// <summary>
    /// Card ids (GiftList) of rewards the client spends or grants by itself.
    /// </summary>
    public enum RewardType
    {
        IdolFragment = 9,   // one unlocks a new idol
    }
}
