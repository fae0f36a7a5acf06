/// <summary>
/// Result of a server request, as WebMsg.ErrorCode holds it. The server sends it as the integer
/// "errorcode" of every reply (0, or no key at all, is success). Network is never sent: the client
/// sets it when the request itself fails. OK and Success are other names for None.
/// </summary>
public enum ErrorCode
{
    None = 0,
    OK = 0,
    Success = 0,

    Session = 1,
    Logical = 2,
    Version = 3,
    Unknown = 4,

    Network = -1,
}
