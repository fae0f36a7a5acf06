/// <summary>
/// Ids of texts the login page shows before any data is downloaded, rows of the OfflineContent
/// table.
/// </summary>
public enum OfflineID
{
    LOGINPAGE_LABEL_CONTACT_SERVER = 2,     // contacting the server (dots are added after it)
}
