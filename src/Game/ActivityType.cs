namespace Game
{
    /// <summary>
    /// Kind of an activity, column 3 of the Vote table (ActivityInfo). Num is the count of kinds.
    /// </summary>
    public enum ActivityType
    {
        Reserved = 0,
        Topic = 1,
        Score = 2,              // give scores to idols
        Versus = 3,             // support one of two idols
        Predict = 4,            // predict the winner
        Gather = 5,             // ability ranking
        GatherUp = 6,           // gift bonus for some idols
        WebView = 7,            // a web page
        SpecialScore = 8,
        SpecialVersus = 9,
        MenuWebsite = 10,       // banner on the menu page
        StoreAdvertising = 11,  // banner in the daily store
        Num
    }
}
