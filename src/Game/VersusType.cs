namespace Game
{
    /// <summary>
    /// Kind of a versus activity in the VS table (column 3, VersusActivityInfo). No kind is named
    /// by the client; the value is kept as the table gives it.
    /// </summary>
    public enum VersusType
    {
    }
}
