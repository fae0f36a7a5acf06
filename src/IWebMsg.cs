/// <summary>
/// A request the web API can send: its action path and how its fields go to and from JSON.
/// </summary>
public interface IWebMsg
{
    string ActionUrl { get; }

    bool Serialize(GLib.GUtJsSerializer serial);
}
