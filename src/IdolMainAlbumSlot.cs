/*
 * Album slot that shows either a downloaded thumbnail or an add placeholder, and passes its
 * texture name to m_OnClick when tapped. SetUp downloads the texture name with an "_s" suffix, and
 * OnDestroy unloads that same asset name.
 */
using UnityEngine;

public class IdolMainAlbumSlot : MonoBehaviour
{
    public delegate void OnClick( string textureName );
    public OnClick m_OnClick;
    public UITexture m_Texture;
    public UIDragObject m_DragObject;
    public DownloadAgent m_DownloadAgent;
    public GameObject m_AddMode;

    private string m_TextureName = string.Empty;
    public string TextureName { get { return m_TextureName; } }
    private bool m_IsAddMode;
    public bool IsAddMode { get { return m_IsAddMode; } }

    /// <summary>
    /// In add mode, the name passed on is whatever the last SetUp stored, or empty if SetUp never
    /// ran.
    /// </summary>
    private void OnSlotClick()
    {
        GameAudioManager.PlaySound( "Sound/SE/Click" );

        if ( m_OnClick != null )
        {
            m_OnClick( m_TextureName );
        }
    }

    public void SetUp( string textureName )
    {
        m_TextureName = textureName;

        m_Texture.gameObject.SetActive( true );
        m_DownloadAgent.DownloadWithTexture( m_Texture, textureName + "_s", OnDownloadTextureComplete, OnDownloadTextureError, WebAsync.DType.Png, "IdolMainAlbumSlot" );

        m_IsAddMode = false;
        m_AddMode.SetActive( false );
    }

    public void SetUpUseAddMode()
    {
        m_Texture.gameObject.SetActive( false );

        m_IsAddMode = true;
        m_AddMode.SetActive( true );
    }

    private void OnDownloadTextureComplete( string fileName )
    {
        Debug.Log( "DownloadWithTexture:" + fileName );

        // After download, only a band of the texture is shown, from 33% to 99% of its height.
        m_Texture.uvRect = new Rect( 0.0f, 0.33f, 1f, 0.66f );
    }

    private void OnDownloadTextureError( string msg )
    {
        Debug.Log( "DownloadWithTextureError:" + msg );
    }

    void OnDestroy()
    {
        AssetModel.Instance.UnloadAsset( new string[] { m_TextureName + "_s" });
    }
}
