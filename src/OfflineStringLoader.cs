/*
 * Fills a UILabel with offline content string stringID at Start when IsStartShow is set, using
 * this object's own UILabel if none is assigned. A stringID of -1 leaves the label unchanged.
 */
using UnityEngine;
using Game;

public class OfflineStringLoader : MonoBehaviour {

    public UILabel uiLabel;
    public bool IsStartShow = true;
    public int stringID = -1;

	// Use this for initialization
	void Start () {
        if (null == uiLabel)
            uiLabel = gameObject.GetComponent<UILabel>();

        if(IsStartShow)
            ShowString(stringID);
	}

    void ShowString(int id)
    {
        // The guard tests the stringID field, not the id argument.
        if (-1 == stringID)
            return;

        uiLabel.text = CommonData.Instance.offlineContentTable.FindString(id);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
