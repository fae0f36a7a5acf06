namespace Game
{
    /// <summary>
    /// "result" of mail/attachment. 1 is the plain failure; the other codes the server lists
    /// (0 got, 2 already got, 3 wrong index, 4 no attachment) are not named by the client.
    /// </summary>
    public enum AttachmentResult
    {
        OtherFault = 1,
    }
}
