/// <summary>
/// Ids of the message box button texts, rows of the OfflineContent table.
/// </summary>
public enum ContentIndex
{
    CI_BUTTON_OK = 4,       // OK
    CI_BUTTON_CANCEL = 5,   // Cancel
}
