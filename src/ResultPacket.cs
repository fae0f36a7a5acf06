/// <summary>
/// What a message box sends to its receiver when closed: the button (CUIMessageBox.IDOK,
/// IDCANCEL or IDCLOSE) and the data the box was opened with.
/// </summary>
public struct ResultPacket
{
    public int m_id;
    public object m_objData;
}
