namespace Game
{
    /// <summary>
    /// The success code of a money purchase reply, by the name the bank window gives it. It is
    /// the one success value of every reply, ErrorCode.None.
    /// </summary>
    public static class PURCHASE_ERRORCODE
    {
        public const ErrorCode SUCCESS = ErrorCode.None;
    }
}
