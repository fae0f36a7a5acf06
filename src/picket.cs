/*
 * Loads an image from a local file path into two UITextures and remembers it per account in
 * PlayerPrefs. onImageSelect starts the GetWebPic coroutine for a path, while onGetPath only
 * records the path without loading anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class picket : MonoBehaviour {

    public UITexture testPic;
    public UITexture PlayerIcon;

    public delegate void GetSavePhoto();
    public GetSavePhoto OnGetSavePhoto;

    IEnumerator GetWebPic(string URL)
    {
        WWW www = new WWW("file://" + URL);
        yield return www;

        // Nothing is stored and the callback does not run unless the load finishes with no error.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            testPic.mainTexture = www.texture;
            PlayerIcon.mainTexture = testPic.mainTexture;

            // Both keys start with the account ID, so each account keeps its own saved photo
            // marker and URL.
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhoto", "iOSPlayerPhoto");
            PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhotoURL", "file://" + URL);

            if (OnGetSavePhoto != null)
            {
                OnGetSavePhoto();
            }
        }
    }
    // Update is called once per frame 
    void Update()
    {

    }


    void onImageSelect(string path)
    {
        // The coroutine is started by name, which also lets it be stopped by name.
        StartCoroutine("GetWebPic", path);
        Debug.Log(path);
    }

    void onGetPath(string path)
    {
        PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "UserSavePhotoURL", "file://" + path);
        Debug.Log(path);
    }
}
