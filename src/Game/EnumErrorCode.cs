namespace Game
{
    /// <summary>
    /// The success code of a vote reply, by the name the battle page gives it. It is the one
    /// success value of every reply, ErrorCode.None.
    /// </summary>
    public static class EnumErrorCode
    {
        public const ErrorCode ERROR_SUCCESS = ErrorCode.None;
    }
}
