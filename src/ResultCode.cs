/// <summary>
/// The success code of a reply, by the name the idol info page gives it. It is the one success
/// value of every reply, ErrorCode.None.
/// </summary>
public static class ResultCode
{
    public const ErrorCode Success = ErrorCode.None;
}
