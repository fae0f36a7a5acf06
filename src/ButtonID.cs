/// <summary>
/// The button a message box reports in ResultPacket.m_id (CUIMessageBox.IDOK).
/// </summary>
public enum ButtonID
{
    OK = CUIMessageBox.IDOK,
}
