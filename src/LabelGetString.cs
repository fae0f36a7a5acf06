using UnityEngine;

public class LabelGetString : MonoBehaviour {

    public UILabel StringLabel;

    public int SetID;

	// Use this for initialization
	void Start () {

        if (StringLabel != null)
        {
            // Text is read once here; later SetID changes are not applied.
            StringLabel.text = CommonData.Instance.uiContentTable.FindString(SetID);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
