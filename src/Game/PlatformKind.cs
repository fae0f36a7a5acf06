namespace Game
{
    /// <summary>
    /// The store and sign-in channel the build runs on (GameApp.Platform). Its name is sent as the
    /// "operator" of status/publicInfo and looked up in GameSettings "OperatorPayments".
    /// </summary>
    public enum PlatformKind
    {
        GooglePlay = 0,
        QH360,
        UC,
        Unity,
    }
}
