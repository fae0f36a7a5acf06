using UnityEngine;

/// <summary>
/// Phone services the pages call on Android, through the game's Java plug-in.
/// </summary>
public static class AndroidCommonMethod
{
    private static string mClassName = "com.QualeZa.UnityPlugin.CommonMethod";

    /// <summary>
    /// A meta-data value of the app's manifest, e.g. the channel name "SILKCLOUD_CHANNEL_NAME".
    /// </summary>
    public static string GetMetadata(string key)
    {
        AndroidJavaClass jc = new AndroidJavaClass(mClassName);
        return jc.CallStatic<string>("GetMetadata", key);
    }

    /// <summary>
    /// Asks the media scanner to add a saved picture to the gallery.
    /// </summary>
    public static void NotifyGalleryScanFile(string fileName)
    {
        AndroidJavaClass jc = new AndroidJavaClass(mClassName);
        jc.CallStatic("NotifyGalleryScanFile", fileName);
    }

    /// <summary>
    /// Routes sound to the loudspeaker (true) or the earpiece (false).
    /// </summary>
    public static void SetSpeakerOn(bool on)
    {
        AndroidJavaClass jc = new AndroidJavaClass(mClassName);
        jc.CallStatic("SetSpeakerOn", on);
    }

    /// <summary>
    /// Shows a native message; objectName is the object the plug-in answers to.
    /// </summary>
    public static void ShowDialog(string objectName, string text)
    {
        AndroidJavaClass jc = new AndroidJavaClass(mClassName);
        jc.CallStatic("ShowDialog", objectName, text);
    }

    /// <summary>
    /// Whether the phone has a network connection.
    /// </summary>
    public static bool WebConnect()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
