/// <summary>
/// Ids of the texts for a session that cannot go on, rows of the OfflineContent table.
/// </summary>
public enum NonConnect
{
    NIC_RETURN_NO = 10,         // title: the game cannot go on
    NIC_RETURN_TO_LOGIN = 11,   // return to the login page
}
