namespace Game
{
    /// <summary>
    /// Where an activity's picture comes from (column 1 of the Vote table): none, or the URL in the
    /// picture column.
    /// </summary>
    public enum PicType
    {
        None = 0,
        Url = 1,
    }
}
