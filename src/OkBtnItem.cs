using UnityEngine;

/// <summary>
/// Has no logic of its own.
/// </summary>
public class OKBtnItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
