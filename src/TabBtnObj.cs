using UnityEngine;

/// <summary>
/// Holds references for one tab; no behaviour of its own.
/// </summary>
public class TabBtnObj : MonoBehaviour {
	public UISprite RankIcon;
	public UILabel RankName;
	public int RankId;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
