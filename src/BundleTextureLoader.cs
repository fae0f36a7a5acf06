/*
 * Loads the texture named FileName into this object's UITexture at startup through AssetModel.
 */
using UnityEngine;

public class BundleTextureLoader : MonoBehaviour
{
    public string FileName;

	void Start () 
    {
        AssetModel.Instance.LoadTexture(this.gameObject.GetComponent<UITexture>(), FileName);
	}
}
