namespace Game
{
    /// <summary>
    /// What a mail's attachment holds ("attachmenttype" of mail/inbox). It also picks the
    /// SystemMailInfo content format, kind 1 being the first.
    /// </summary>
    public enum AttachmentKind
    {
        SilverCoin = 1,
        GoldCoin = 2,
        Card = 3,
    }
}
