namespace Game
{
    /// <summary>
    /// The success code of a store verify reply, by the name the bank page gives it. It is the one
    /// success value of every reply, ErrorCode.None.
    /// </summary>
    public static class EGameError
    {
        public const ErrorCode EC_OK = ErrorCode.None;
    }
}
