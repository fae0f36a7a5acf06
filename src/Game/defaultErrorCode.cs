namespace Game
{
    /// <summary>
    /// The success code of a money purchase reply, by the name the bank page gives it. It is the
    /// one success value of every reply, ErrorCode.None.
    /// </summary>
    public static class defaultErrorCode
    {
        public const ErrorCode OK = ErrorCode.None;
    }
}
