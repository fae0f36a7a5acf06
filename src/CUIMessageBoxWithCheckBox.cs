/*
 * Shows a one-button notice with a checkbox. If the box is ticked on closing, a PlayerPrefs flag
 * is stored under the key given to Init. Start places OK and the tip below the grown message area.
 * Both the close path and the OK path shrink the body, notify CloseEventReceiver, hide the blocker
 * and destroy the object one second later.
 */
using UnityEngine;

public class CUIMessageBoxWithCheckBox : MonoBehaviour 
{
    public GameObject m_goOK;
    public GameObject m_goTip;
    public GameObject m_goBlock;

    public UILabel m_lblTitle;
    public UILabel m_lblMessage;
    public UILabel m_lblTip;

    public UICheckbox m_chkBox;

    public GameObject CloseEventReceiver;
    public string CallWhenClose;

    private string _RememberID;

    void Start()
    {
        float Addtionalhight = 0;
        CUIMessageBox_autoScale autoscale = this.gameObject.GetComponent<CUIMessageBox_autoScale>();
        if (autoscale != null)
        {
            autoscale.OnLabelSizeChanged();
            Addtionalhight = autoscale.ScaleHight * 30;
        }

        // Fixed y positions moved down 30 per ScaleHight unit, so ScaleHight 4 puts OK at -310 and
        // the tip at -130.
        this.m_goOK.transform.localPosition = new Vector3(this.m_goOK.transform.localPosition.x, -190.0f - Addtionalhight, 0.0f);
        this.m_goTip.transform.localPosition = new Vector3(this.m_goTip.transform.localPosition.x, -10.0f - Addtionalhight, 0.0f);
    }

    public void Init(string TitleString, string MessageString, string Tip, string rememberID)
    {
        m_lblTitle.text = TitleString;
        m_lblMessage.text = MessageString;
        m_lblTip.text = Tip;
        _RememberID = rememberID;
    }

    void OnCloseTweenEnd()
    {
        GameObject messageBoxBody = gameObject.transform.FindChild("MessageBox").gameObject;
        TweenScale.Begin(messageBoxBody, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
        messageBoxBody.GetComponent<TweenScale>().onFinished = delegate(UITweener tween)
       {
           OnClose();
       };
    }

    /// <summary>
    /// OK takes the same path as close; no separate OK result is sent.
    /// </summary>
    void OnOKTweenEnd()
    {
        GameObject messageBoxBody = gameObject.transform.FindChild("MessageBox").gameObject;
        TweenScale.Begin(messageBoxBody, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
        messageBoxBody.GetComponent<TweenScale>().onFinished = delegate(UITweener tween)
        {
            OnClose();
        };
    }
    
    void OnClose()
    {
        if (CloseEventReceiver != null)
        {
            CloseEventReceiver.SendMessage(CallWhenClose, SendMessageOptions.DontRequireReceiver);
        }

        //设置是否永久不提示
        if (m_chkBox.isChecked)
        {
            PlayerPrefs.SetInt(_RememberID, 1);
        }

        m_goBlock.SetActive(false);
        // Invoke calls the method by name one second later, so the method must stay named
        // DestroySelf.
        Invoke("DestroySelf", 1f);
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
