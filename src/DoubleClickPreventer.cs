/*
 * Makes each click disable the clicked object's collider and button components for 0.3 seconds,
 * then enable them again, so a second click inside that window finds nothing to react to. OnClick
 * starts the coroutine, which calls SetBtnEnable before and after the wait, and OnDestroy stops
 * any wait still pending.
 */
using UnityEngine;
using System.Collections;
/// <summary>
///  防止双击创建组件的类
/// </summary>
public class DoubleClickPreventer : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }

    void OnClick()
    {
        if (gameObject.activeSelf)
            StartCoroutine(BtnDelayEnable(gameObject));
    }

    private IEnumerator BtnDelayEnable(GameObject btn)
    {
        if (btn.activeSelf && btn != null)
        {
            SetBtnEnable(btn, false);
        }

        //等待秒数（可更改）
        yield return new WaitForSeconds(0.3f);

        if (btn != null)
        {
            SetBtnEnable(btn, true);
        }
    }

    /// <summary>
    /// Each component type is switched only if present, so objects lacking some of them still work.
    /// </summary>
    private void SetBtnEnable(GameObject btn, bool enable)
    {
        if (btn.GetComponent<BoxCollider> () != null)
            btn.GetComponent<BoxCollider> ().enabled = enable;

        if (btn.GetComponent<UIButtonKeyBinding>() != null)
            btn.GetComponent<UIButtonKeyBinding>().enabled = enable;

        if (btn.GetComponent<UIButtonMessage>() != null)
            btn.GetComponent<UIButtonMessage>().enabled = enable;

        if (btn.GetComponent<UIButtonMessageEx>() != null)
            btn.GetComponent<UIButtonMessageEx>().enabled = enable;
    }

	void OnDestroy()
	{
		StopAllCoroutines();
	}

}
