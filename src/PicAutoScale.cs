/*
 * At Start, only on screens whose width-to-height ratio exceeds 0.68, this object is rescaled. Its
 * x scale becomes the screen width in UIRoot virtual pixels, and y is scaled to keep the original
 * x:y ratio.
 */
using UnityEngine;

public class PicAutoScale : MonoBehaviour {

    float width;
    float height;

	// Use this for initialization
	void Start () {
        if (((float)Screen.width / (float)Screen.height) > 0.68f)
        {
            PicAutoScaleFun();
        }
	}

    public void CalculateSize()
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        // Converts screen pixels to UIRoot units. For example, activeHeight 960 on a 1536 by 2048
        // screen gives a scale of 0.46875, a width of 720 and a height of 960.
        float scale = (float)root.activeHeight / Screen.height;
        width = Mathf.Ceil(Screen.width * scale);
        height = Mathf.Ceil(Screen.height * scale);
    }

    void PicAutoScaleFun()
    {
        CalculateSize();
        Vector3 V3 = gameObject.transform.localScale;
        Vector3 scaleV3 = new Vector3(1, 1, 1);

        scaleV3.x = width;
        // Keeps the aspect ratio. For example, an original scale of 640 by 1136 becomes 720 by
        // 1278.
        scaleV3.y = (scaleV3.x / V3.x) * V3.y;
        gameObject.transform.localScale = scaleV3;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
