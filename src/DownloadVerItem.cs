/// <summary>
/// One bundle of a version table: its name, version and MD5.
/// </summary>
public class DownloadVerItem
{
    public string Name;
    public int Version;
    public string Md5;
}
