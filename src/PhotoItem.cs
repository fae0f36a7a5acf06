/*
 * When its object is destroyed, unloads the asset named by the texture on child "0Texture".
 */
using UnityEngine;

public class PhotoItem : MonoBehaviour
{
	void OnDestroy()
	{
		string texName = gameObject.transform.FindChild("0Texture").GetComponent<UITexture>().mainTexture.name;
		AssetModel.Instance.UnloadAsset(new string[] { texName });
	}
}
