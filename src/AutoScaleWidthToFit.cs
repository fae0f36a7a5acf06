using UnityEngine;

/// <summary>
/// 按屏幕高度自动适配 缩放比例x
/// </summary>

public class AutoScaleWidthToFit : MonoBehaviour 
{
    public float m_fBaseWidth = 720f;
    public float m_fBaseHeight = 1280f;
    private void _UpdateScale()
    {
        float fScaleH = Screen.height / m_fBaseHeight;
        float shouldBaseWidth = fScaleH * m_fBaseWidth;

        Vector3 scale = transform.localScale;
        // Example: at 1080×2400, the height ratio 1.875 gives a base width of 1350, so the x scale
        // is 1080/1350 = 0.8.
        scale.x = Screen.width / shouldBaseWidth;
        transform.localScale = scale;
    }



	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
    void Update()
    {
        _UpdateScale();
    }  
}
