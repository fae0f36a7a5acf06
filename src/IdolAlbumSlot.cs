/*
 * Loads one album picture into m_Texture through DownloadAgent and reports through IsReady whether
 * the load has completed. IsReady stays false after an error, which keeps the panel's save and
 * reload options unavailable. The loaded asset is unloaded by name when the slot's object is
 * destroyed.
 */
using UnityEngine;

public class IdolAlbumSlot : MonoBehaviour
{
    public UITexture m_Texture;
    public DownloadAgent m_DownloadAgent;
    string m_TextureName = string.Empty;
    bool m_IsReady = false;
    public string TextureName
    {
        get { return m_TextureName; }
    }
    public bool IsReady
    {
        get { return m_IsReady;  }
    }
    public void SetUp(string textureName)
    {

        m_TextureName = textureName;
        m_IsReady = false;
        m_DownloadAgent.DownloadWithTexture(m_Texture, textureName, OnDownloadTextureComplete, OnDownloadTextureError,WebAsync.DType.Jpg,"IdolAlbumSlot");
    }

    public void ReloadTexture()
    {
        // Requires a name from SetUp and a completed earlier load.
        if (m_TextureName.Length == 0)
        {
            return;
        }
        if (m_IsReady == false)
        {
            return;
        }
        m_DownloadAgent.ReDownload(m_Texture, m_TextureName, OnDownloadTextureComplete, OnDownloadTextureError,WebAsync.DType.Jpg,"IdolAlbumSlot");
    }
    void OnDownloadTextureComplete(string fileName)
    {
        m_IsReady = true;
        Debug.Log("DownloadWithTexture:" + fileName);
    }
    void OnDownloadTextureError(string msg)
    {
        Debug.Log("DownloadWithTextureError:" + msg);
    }
    void OnDestroy()
    {
        AssetModel.Instance.UnloadAsset(new string[] { m_TextureName });
    }
}
