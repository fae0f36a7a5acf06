/*
 * On Start, fills a UILabel from the UI content table using stringID. It falls back to the label
 * on the same object when none is assigned, and a stringID of −1 leaves the text untouched.
 */
using UnityEngine;

public class StringLoader : MonoBehaviour {

    public UILabel uiLabel;

    public bool IsStartShow = true;

    public int stringID = -1;

	// Use this for initialization
    void Start()
    {
        if (uiLabel == null)
        {
            uiLabel = this.gameObject.GetComponent<UILabel>();
        }

        if (IsStartShow)
        {
            ShowString(stringID);
        }
	}
	

    void ShowString(int id)
    {
        if (stringID == -1)
        {
            return;
        }

        uiLabel.text = CommonData.Instance.uiContentTable.FindString(id);
    }
	// Update is called once per frame
    void Update()
    {
	    
	}
}
