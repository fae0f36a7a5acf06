using UnityEngine;
using System.Collections;
/// <summary>
///  防止双击创建组件的类
/// </summary>
public class DoubleClickPreventer : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }

    /// <summary>
    /// Disables the collider and the NGUI click forwarders on the first click, so one press cannot
    /// trigger the button twice.
    /// </summary>
    void OnClick()
    {
        if (gameObject.activeSelf)
            StartCoroutine(BtnDelayEnable(gameObject));
    }

    /// <summary>
    /// Does nothing unless the button is active. Components the button lacks are skipped.
    /// </summary>
    private IEnumerator BtnDelayEnable(GameObject btn)
    {
        if (btn.activeSelf && btn != null)
        {
            if (btn.GetComponent<BoxCollider> () != null)
                btn.GetComponent<BoxCollider> ().enabled = false;

            if (btn.GetComponent<UIButtonKeyBinding>() != null)
                btn.GetComponent<UIButtonKeyBinding>().enabled = false;

            if (btn.GetComponent<UIButtonMessage>() != null)
                btn.GetComponent<UIButtonMessage>().enabled = false;

            if (btn.GetComponent<UIButtonMessageEx>() != null)
                btn.GetComponent<UIButtonMessageEx>().enabled = false;
        }

        //等待秒数（可更改）
        yield return new WaitForSeconds(0.3f);

        if (btn != null)
        {
            if (btn.GetComponent<BoxCollider> () != null)
                btn.GetComponent<BoxCollider> ().enabled = true;

            if (btn.GetComponent<UIButtonKeyBinding>() != null)
                btn.GetComponent<UIButtonKeyBinding>().enabled = true;

            if (btn.GetComponent<UIButtonMessage>() != null)
                btn.GetComponent<UIButtonMessage>().enabled = true;

            if (btn.GetComponent<UIButtonMessageEx>() != null)
                btn.GetComponent<UIButtonMessageEx>().enabled = true;
        }
    }

	void OnDestroy()
	{
		StopAllCoroutines();
	}

}
