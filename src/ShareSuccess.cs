using UnityEngine;

/// <summary>
/// 綁定在 ShareSuccess.prefab 上
/// 刪除 時機: Start 後秒數
/// </summary>
public class ShareSuccess : MonoBehaviour {
    public UILabel Text;
    public float DeleteTime = 1f;

	// Use this for initialization
	void Start () {
        // DeleteTime must be set before Start to change the delay; Cancel can also be called
        // earlier.
        Invoke("Cancel", DeleteTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Cancel()
    {
        DestroyImmediate(gameObject);
    }
}
