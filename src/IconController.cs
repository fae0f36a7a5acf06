/*
 * Shows the Icon sprite only while this object is held pressed. While the tutorial's TeachID is
 * 11, the icon is kept hidden whatever the press state.
 */
using UnityEngine;

public class IconController : MonoBehaviour {

    public UISprite Icon;
    bool IsPress;

	// Use this for initialization
	void Start () {
	
	}

    void OnClick()
    {
    }

    void OnPress(bool press)
    {
        IsPress = press;
    }

	// Update is called once per frame
	void Update () {

        if (TeachScript.teachScript.TeachID != 11)
        {
            // SetActive is called only when the visible state differs from IsPress.
            if (IsPress && !Icon.gameObject.activeSelf)
                Icon.gameObject.SetActive(true);
            else if (!IsPress && Icon.gameObject.activeSelf)
                Icon.gameObject.SetActive(false);
        }
        else
            Icon.gameObject.SetActive(false);
	}
}
