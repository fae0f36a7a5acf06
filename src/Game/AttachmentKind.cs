namespace Game
{
    /// <summary>
    /// What a mail's attachment holds ("attachmenttype" of mail/inbox). The chat window shows kind
    /// 3 as coins and kind 4 as diamonds, and any other kind as the gift list item of the
    /// attachment's id (TalkwindowPage.AfterGetAttachment). It also picks the SystemMailInfo
    /// content format, kind 1 being the first.
    /// </summary>
    public enum AttachmentKind
    {
        Card = 1,
        SilverCoin = 3,
        GoldCoin = 4,
    }
}
