/// <summary>
/// Ids of messages shared by several pages, rows of the OfflineContent table.
/// </summary>
public enum CommonMsg
{
    CONNECT_FAIL = 3,   // the connection to the server failed
}
