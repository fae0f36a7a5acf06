/*
 * Holds the widgets and idol ID of one idol slot on the selected-idol page, and logs drag deltas.
 */
using UnityEngine;

public class MainPageIdolItem : MonoBehaviour {
	public UILabel InitialName;
	public UILabel Name;

	public UISprite IdolSprite;

	public GameObject Message;
	public GameObject Plus;

	public UISprite m_AlertNewSprite;

	public int m_IdolID;

	private void OnDrag(Vector2 V2) {
		Debug.Log ("x : " + V2.x);
		Debug.Log ("y : " + V2.y);
	}

}
