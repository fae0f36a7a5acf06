using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// One file download of DownloadAgent: DownloadFile fetches fileName from the asset server folder
/// of its type into the local folder of that type (DownLoadManager's web URLs and local paths),
/// unless it is already there, records it in DownLoadManager.fileList, and then reports through
/// OnFinish or OnError. isFinish turns true when it has ended either way.
/// </summary>
public class WebAsync
{
    /// <summary>
    /// Jpg: "pictures/&lt;n&gt;.jpg"; the others: "Android/&lt;n&gt;.unity3d" bundles holding a
    /// texture, an audio clip, a prefab or a table text; Other has no loader.
    /// </summary>
    public enum DType
    {
        Jpg,
        Png,
        Voice,
        Obj,
        Other,
        Table,
    }

    public delegate void finishCallback(string fileName, GameObject uiWait);
    public delegate void errorCallback(string fileName, string msg, GameObject uiWait);

    public string fileName = string.Empty;
    public UITexture texture;
    public DType webType = DType.Jpg;
    public string pageName = string.Empty;
    public GameObject uiWaiting;
    public finishCallback OnFinish;
    public errorCallback OnError;

    public bool isFinish = false;
    public bool isComplete = false;
    public bool isError = false;
    public string errorMsg = string.Empty;

    /// <summary>
    /// name carries its extension, e.g. "body00001.jpg" or "Chat105.unity3d".
    /// </summary>
    public IEnumerator DownloadFile(string name)
    {
        string localFile = _LocalPath() + "/" + name;
        DownloadItem item = new DownloadItem(name, webType);
        bool recorded = DownLoadManager.Instance.CheckContainList(item, DownLoadManager.Instance.fileList);

        if (!recorded || !File.Exists(localFile))
        {
            WWW www = new WWW(_WebUrl() + name);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                isError = true;
                errorMsg = www.error;
                isFinish = true;
                if (OnError != null)
                {
                    OnError(name, errorMsg, uiWaiting);
                }
                yield break;
            }

            File.WriteAllBytes(localFile, www.bytes);
            if (!recorded)
            {
                DownLoadManager.Instance.fileList.Add(item);
            }
        }

        isComplete = true;
        isFinish = true;
        if (OnFinish != null)
        {
            OnFinish(name, uiWaiting);
        }
    }

    private string _WebUrl()
    {
        switch (webType)
        {
            case DType.Jpg:
                return DownLoadManager.jpgWebUrl;
            case DType.Png:
                return DownLoadManager.pngWebUrl;
            case DType.Voice:
                return DownLoadManager.voiceWebUrl;
            case DType.Obj:
                return DownLoadManager.objWebUrl;
            case DType.Table:
                return DownLoadManager.tabelWebUrl;
            default:
                return DownLoadManager.otherWebUrl;
        }
    }

    private string _LocalPath()
    {
        switch (webType)
        {
            case DType.Jpg:
                return DownLoadManager.localJpgPath;
            case DType.Png:
                return DownLoadManager.localPngPath;
            case DType.Voice:
                return DownLoadManager.localVoicePath;
            case DType.Obj:
                return DownLoadManager.localObjPath;
            case DType.Table:
                return DownLoadManager.localTablePath;
            default:
                return DownLoadManager.localOtherPath;
        }
    }
}
