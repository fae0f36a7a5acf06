/// <summary>
/// Ids of general texts, rows of the OfflineContent table.
/// </summary>
public enum GeneralConstString
{
    OK = 4,                 // the OK button
    MAINTAIN_SERVICE = 12,  // the server is under maintenance
}
