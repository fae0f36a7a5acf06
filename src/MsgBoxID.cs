/// <summary>
/// The answer a message box sends back in ResultPacket.m_id (CUIMessageBox.IDOK).
/// </summary>
public enum MsgBoxID
{
    YES = CUIMessageBox.IDOK,
}
