/// <summary>
/// What the client tells the servers about itself.
/// </summary>
public static class ServerInterface
{
    /// <summary>
    /// The client's revision: sent as "revision" to status/publicInfo and shown in the about box.
    /// </summary>
    public static string Version()
    {
        return "1.0.0";
    }
}
