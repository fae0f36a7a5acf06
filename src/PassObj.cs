using UnityEngine;

/// <summary>
/// Holds references for one entry; the empty Start and Update do nothing.
/// </summary>
public class PassObj : MonoBehaviour {
	public UILabel Label;
	public UISprite Sprite;

	public UITexture uiTexture;
    public UISprite NewTip;
	public int Id;
    public GameObject DownloadObj;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
