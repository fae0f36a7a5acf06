using UnityEngine;

/// <summary>
/// 綁定在 ShareBtn.prefab 上
/// </summary>
public class ShareBtn : MonoBehaviour {
    public delegate void Click();
    public Click Share; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnClick()
    {
        // With no Share delegate set, a click does nothing.
        if (Share != null)
            Share();
    }
}
