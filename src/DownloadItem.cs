/// <summary>
/// One downloaded file as DownLoadManager records it: the file name with its extension (e.g.
/// "body00001.jpg") and its kind, which names the local folder.
/// </summary>
public class DownloadItem
{
    public string NAME;
    public WebAsync.DType TYPE;

    public DownloadItem(string name, WebAsync.DType type)
    {
        NAME = name;
        TYPE = type;
    }
}
