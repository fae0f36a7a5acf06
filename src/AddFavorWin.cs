using UnityEngine;

/// <summary>
/// Holds a reference to its info object; no behaviour of its own.
/// </summary>
public class AddFavorWin : MonoBehaviour {
	public GameObject info;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
