/*
 * A popup box whose close and OK buttons both dismiss it. Close raises OnCloseFunc first, then
 * plays the Contents scale tween in reverse. It destroys the whole object just after that tween
 * ends.
 */
using UnityEngine;
using Game;

public class GiftListBox : MonoBehaviour {

    public GameObject Contents;
    public UILabel Title;
    public GameObject CloseBtn;
    public GameObject OkBtn;
    public UILabel InfoLabel;

    public delegate void CloseFunc();
    public CloseFunc OnCloseFunc;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void CloseBtnClick()
    {
        Close();
    }

    void OkBtnClick()
    {
        Close();
    }

    public void Close()
    {
        if (OnCloseFunc != null)
            OnCloseFunc();

        Contents.GetComponent<TweenScale>().Play(false);
        // The 0.1 s margin makes the destroy happen after the reverse tween finishes. For example,
        // a 0.3 s tween is destroyed at 0.4 s.
        Invoke("SelfObjectDestory", Contents.GetComponent<TweenScale>().duration + 0.1f);
    }

    void SelfObjectDestory()
    {
        DestroyImmediate(gameObject);
    }

    public void SetLocalPosition(Vector3 V3)
    {
        gameObject.transform.localPosition = V3;
    }
}
