/*
 * Asks the current Android activity for a photo, then loads the resulting image file from
 * persistent storage into an NGUI texture. ShowPhoto and ShowCamara call the activity's TakePhoto
 * with a mode string, this object's name and the persistent data path. GetPhotoCallback receives a
 * file name, stores it in PlayerPrefs under a per-account key, and loads it. GetSavePhoto reloads
 * that stored name later. LoadTexture does the load and raises OnFinishGetPhoto once the texture
 * is set.
 */
using UnityEngine;
using System.Collections;
using Game;

public class GetPhoto : MonoBehaviour {

    private Texture texture;
    public UITexture GetTexture = new UITexture();
    public delegate void FinishGetPhoto();

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "_GetGallery")]
    private static extern void _GetGallery();

    public FinishGetPhoto OnFinishGetPhoto;

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Passes the mode "takeSave" and the save folder; ShowCamara differs only by passing
    /// "takePhoto".
    /// </summary>
    public void ShowPhoto()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("TakePhoto", "takeSave", gameObject.name, Application.persistentDataPath);
    }

    public void ShowCamara()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("TakePhoto", "takePhoto", gameObject.name, Application.persistentDataPath);
    }


    /// <summary>
    /// str is a file name relative to persistentDataPath, since LoadTexture prefixes that folder.
    /// The key is AccountID plus "UserSavePhoto", so each account keeps its own photo name and a
    /// new call overwrites the old one.
    /// </summary>
    void GetPhotoCallback(string str)
    {
        PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "UserSavePhoto", str);
        StartCoroutine(LoadTexture(str));
    }

    public void GetSavePhoto()
    {
        // If no photo was ever stored for this account, nothing loads and OnFinishGetPhoto is not
        // raised.
        if (PlayerPrefs.HasKey(GameApp.Instance.SelfData.AccountID + "UserSavePhoto"))
            StartCoroutine(LoadTexture(PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "UserSavePhoto")));
    }

    IEnumerator LoadTexture(string name)
    {
        string path = "file://" + Application.persistentDataPath + "/" + name;
        WWW www = new WWW(path);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.texture;
            GetTexture.mainTexture = (Texture)www.texture;
            if (OnFinishGetPhoto != null)
                OnFinishGetPhoto();

            Debug.Log("SaveURL = " + Application.persistentDataPath);
        }
    }
}
