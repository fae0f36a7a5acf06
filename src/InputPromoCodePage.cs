/*
 * Builds and runs a promo-code entry page. Show instantiates the panel prefab under the parent
 * page and wires the panel's Pass delegate to this page. A submitted code is sent to the server,
 * and the redeem reply picks a success or failure message box. On success the personal inbox is
 * fetched again so the main page's message count updates.
 */
using UnityEngine;
using Game;

public class InputPromoPage : UIPageManager.UIPage
{
    GameObject panel;
    UIPageManager manager;
    InputPromoPagePanel inputPromoPagePanel;

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    public override UIPanel PagePanel
    {
        get
        {
            return panel.transform.GetComponent<UIPanel>();
        }
    }

    public override string Name
    {
        get
        {
            return "InputPromoPage";
        }
    }

    /// <summary>
    /// Returns early while a panel exists, so repeated Show calls never stack a second copy; Hide
    /// clears the field so the next Show rebuilds.
    /// </summary>
    public override void Show(UIPageManager.UIPage p)
    {
        if (panel != null)
        {
            return;
        }
        SetupUI(p.PagePanel.gameObject);

    }

    public override void Hide()
    {
        GameObject.DestroyImmediate(panel);
        CleanUp();
    }

    /// <summary>
    /// Destroys only the panel's Contents and leaves the panel field set, so a later Show still
    /// returns early.
    /// </summary>
    public void FakeHiding()
    {
        GameObject.DestroyImmediate(inputPromoPagePanel.Contents);
    }

    void CleanUp()
    {
        panel = null;
    }

    /// <summary>
    /// Switches the main page to the old heading with title entry 336 and the main menu on, then
    /// loads the panel at z = -50 in front of the parent.
    /// </summary>
    void SetupUI(GameObject parent)
    {

        manager.mainPage.HeadingEnable(false);
        manager.mainPage.OldHeadingEnable(true);
        manager.mainPage.SetTitleString(336);
        manager.mainPage.SetMainMenuEnble(true);
        GameObject go = Resources.Load("UI/Prefabs/InputPromoPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, go);
        panel.transform.localPosition = new Vector3(0, 0, -50);
        panel.name = ("InputPromoPagePanel");
        inputPromoPagePanel = panel.GetComponent<InputPromoPagePanel>();

        inputPromoPagePanel.Pass = new InputPromoPagePanel.Eve(Pass);
    }

    /// <summary>
    /// An empty code sends no request. The redeem callback is set before the request goes out, so
    /// the reply reaches CallBack.
    /// </summary>
    public void Pass(string Code)
    {
        Debug.Log(Code);
        if (Code != string.Empty)
        {
            GameApp.Instance.MsgHandler.Listener.OnRedeemReward = new MsgListener.Callback(CallBack);
            GameApp.Instance.MsgHandler.GetPromoCodeReward(Code);
        }
        else
        {
        }
    }

    /// <summary>
    /// A result of 0 means the code was redeemed; any other value goes to Failed.
    /// </summary>
    public void CallBack(WebMsg Msg)
    {
        PromoCodeRedeemMsg msg = (PromoCodeRedeemMsg)Msg;
        if (msg.m_iResult == 0)
        {
            Success();
        }
        else
        {
            Failed(msg.m_iResult);
        }
    }

    /// <summary>
    /// Results 2, 3 and 4 pick table strings 364, 365 and 366; any other nonzero result, including
    /// negative ones, falls back to 363. The box uses title 341 and names this object's "Colse"
    /// method as its target.
    /// </summary>
    void Failed(int type)
    {
        string str = string.Empty;
        if (type == 2)
        {
            str = CommonData.Instance.uiContentTable.FindString(364);
        }
        else if (type == 3)
        {
            str = CommonData.Instance.uiContentTable.FindString(365);
        }
        else if (type == 4)
        {
            str = CommonData.Instance.uiContentTable.FindString(366);
        }
        else
        {
            str = CommonData.Instance.uiContentTable.FindString(363);
        }
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(341), str, this.gameObject, "Colse");
    }

    void Success()
    {
        // The inbox reply is only used to refresh the main page's message count in GetMail.
        GameApp.Instance.MsgHandler.GetPersonalInbox(new System.Action<WebMsg>(GetMail));
        CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString(339), CommonData.Instance.uiContentTable.FindString(340), this.gameObject, "Colse");
    }

    void Colse()
    {
        
    }

    void GetMail(WebMsg Msg)
    {
        this.manager.mainPage.SetMessageCount();
    }


}




public class InputPromoPagePanel : MonoBehaviour
{
    /// <summary>
    /// 普通方法的委托
    /// </summary>
    public delegate void Click();

    public delegate void Eve(string s);

    public GameObject Contents;
    public UILabel PlayerInput;
    public UILabel Title;
    /// <summary>
    /// 关闭按钮回调
    /// </summary>
    public Click Cancel;
    /// <summary>
    /// 完成按钮回调
    /// </summary>
    public Eve Pass;

    /// <summary>
    /// Forwards the label text only when it is non-empty and a handler is set, so blank input never
    /// reaches the page.
    /// </summary>
    void PassPromoCode()
    {
        if (PlayerInput.text!= string.Empty && Pass != null)
        {
            Pass(PlayerInput.text);
        }
    }
}
