namespace Game
{
    /// <summary>
    /// What a store/purchaseProduct request buys. It is sent, and read back, as its integer value.
    /// </summary>
    public enum ProductType
    {
        None = 0,
        ChatHurry = 1,            // skip the wait for the idol's reply
        ChatOption = 2,           // a paid answer option
        ChatPic = 3,              // gift pictures bought in the chat window
        ChatRecoverBattery = 4,   // recover the chat battery
        ChatReplayStory = 5,      // replay a story
        ChatReplayChapter = 6,    // replay a chapter
        UnlockIdolInfo = 7,       // unlock a new idol
        UnlockIdolPic = 8,        // unlock an idol photo
        IdolCallNow = 9,          // an idol calls now
        IdolCallBack = 10,        // call back a missed call
    }
}
