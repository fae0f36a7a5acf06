namespace DataProcessing
{
    /// <summary>
    /// What a stored talk-window record is, by its tag: "S" a gift the player sent, "IS" a gift
    /// the idol sent, "IV" a voice of the idol, "L" a quick reply of the player.
    /// </summary>
    public enum TalkWindowDataType
    {
        Gift,
        IdolGift,
        Voice,
        Quick,
    }
}
