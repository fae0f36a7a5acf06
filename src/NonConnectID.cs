/// <summary>
/// Ids of the warning shown when there is no network at start, rows of the OfflineContent table.
/// </summary>
public enum NonConnectID
{
    NIC_OFF_MUST_UPDATE_DATA = 8,   // title: the game data must be updated
    NIC_OFF_NEED_DOWNLOAD = 9,      // text: no network; connect to download the data
}
