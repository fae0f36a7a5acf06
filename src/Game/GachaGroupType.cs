namespace Game
{
    /// <summary>
    /// The lottery a gacha/getGacha request draws from, sent as its integer "gachatype". The values
    /// are the ids of the CashaponGroup table, so no kind is named here.
    /// </summary>
    public enum GachaGroupType
    {
    }
}
