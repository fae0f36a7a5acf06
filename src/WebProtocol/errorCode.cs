namespace WebProtocol
{
    /// <summary>
    /// The reply's "errorcode" values by the names of the protocol; the same numbers as ErrorCode.
    /// </summary>
    public static class errorCode
    {
        public const ErrorCode VERSION = ErrorCode.Version;
    }
}
