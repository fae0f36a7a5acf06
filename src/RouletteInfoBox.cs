using UnityEngine;

/// <summary>
/// 綁定在 RouletteInfoBox.prefab 上。
/// </summary>
public class RouletteInfoBox : MonoBehaviour {
    public UISprite TitleIcon;

    public UILabel Tip;

    public UISprite ItemIcon;

    public delegate void SetBackFunc();
    public SetBackFunc OnSetBackFunc;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CloseBtnClick()
    {
        // The callback runs before the box is destroyed, so the owner can rebind the back key.
        if (OnSetBackFunc != null)
            OnSetBackFunc();
        DestroyImmediate(gameObject); 
    }
}
