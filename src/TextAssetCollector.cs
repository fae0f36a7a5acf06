/*
 * Holds text assets assigned in the editor and drops the array reference when destroyed.
 */
using UnityEngine;

public class TextAssetCollector : MonoBehaviour {
	//file lists:
    public TextAsset[] textCollects;

    void OnDestroy()
    {
        textCollects = null;
    }
}
