/// <summary>
/// The success code of a reply, by the names the bank and support pages give it. Both are the one
/// success value of every reply, ErrorCode.None.
/// </summary>
public static class WebErrorCode
{
    public const ErrorCode NoError = ErrorCode.None;
    public const ErrorCode SERVER_RESPONSED_SUCCESS = ErrorCode.None;
}
