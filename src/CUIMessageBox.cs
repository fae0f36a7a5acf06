/*
 * Drives a modal NGUI dialog with optional OK and Cancel buttons. The creator calls one of the
 * Init overloads to set the labels, title, visible buttons and a payload. Start then uses a
 * screen-sized collider and lays out the buttons, moving them down when a CUIMessageBox_autoScale
 * has grown the box. The *TweenEnd methods play a sound, shrink the body, and when the shrink
 * finishes they run OnClose, OnOK or OnCancel. Each of those notifies CloseEventReceiver by method
 * name, sends a ResultPacket with the button ID and payload to ResultEventReceiver, and then
 * destroys m_instance.
 */
using UnityEngine;

public class CUIMessageBox : MonoBehaviour
{
    /// <summary>
    /// Bit flags combined with | for the buttonKind argument of Init, for example IDOK | IDCANCEL
    /// (3) shows both buttons and IDOK (1) shows only OK. Init never tests IDCLOSE; it appears only
    /// as the ID that OnClose reports.
    /// </summary>
    public const int IDOK     = 0x00000001;
    public const int IDCANCEL = 0x00000002;
    public const int IDCLOSE  = 0x00000004;

    private const int ModalColliderZOrder = -10;             // 绝对不能使用正数，因为MessageBox里面的子Panel的Depth只能在MessageBox的Depth基础上递增分配

    public delegate void CloseEventHandler();
    public delegate void OKEventHandler();
    public CloseEventHandler closeEventHandler = null;
    public OKEventHandler okEventHandler = null;

    /// <summary>
    /// Receivers are called through SendMessage with the method names held in CallWhenClose and
    /// CallWhenResult. A null receiver is skipped, and a receiver without that method is ignored
    /// because of DontRequireReceiver.
    /// </summary>
    public GameObject CloseEventReceiver;
    public string CallWhenClose;
    public GameObject ResultEventReceiver;
    public string CallWhenResult;

    public bool     bBlock = false;
    /// <summary>
    /// Only the eight-argument Init overload switches this on or off, so it must be assigned before
    /// that overload runs.
    /// </summary>
    public GameObject Blocker;

    // MessageBox对话框标题栏对应的背景图
    public GameObject TitleBackground;

    private GameObject m_parent;
    /// <summary>
    /// The object destroyed when the dialog resolves. It is set back to null after destruction,
    /// which stops a later OnClose, OnOK or OnCancel from notifying the receivers again.
    /// </summary>
    protected GameObject m_instance;
    private BoxCollider m_modalCollider;
    private UILabel m_lblMessage;
    private UILabel m_lblTitle;
    private GameObject m_goOK;
    private GameObject m_goCancel;
    /// <summary>
    /// Opaque payload from Init, returned unchanged in every ResultPacket.
    /// </summary>
    protected object m_objData;
    private BoxCollider m_modalForceClickCollider;
    private GameObject m_goArrowSFX = null;
    private UILabel    m_lblOK;
    private UILabel    m_lblCancel;

    public string TitleString = string.Empty;
    private string m_sOK = string.Empty;
    private string m_sCancel = string.Empty;
    /// <summary>
    /// Horizontal distance of each button from the centre when both buttons are shown; Start sets
    /// it to 0 when either button is hidden.
    /// </summary>
    public float MoveCenter = 100f;

    /// <summary>
    /// Looks up fixed child names, so the prefab must contain MessageBox with children 2Message,
    /// 5Title, 3OK and 4Cancel, and each button needs a child named Label. A missing child makes
    /// the chained access throw.
    /// </summary>
    void Awake()
    {
        // 获得部件
        GameObject messageBoxBody = gameObject.transform.FindChild("MessageBox").gameObject;
        m_lblMessage = messageBoxBody.transform.FindChild("2Message").GetComponent<UILabel>();
        m_lblTitle = messageBoxBody.transform.FindChild("5Title").GetComponent<UILabel>();
        m_goOK = messageBoxBody.transform.FindChild("3OK").gameObject;
        m_goCancel = messageBoxBody.transform.FindChild("4Cancel").gameObject;
        this.m_lblOK = this.m_goOK.transform.FindChild("Label").GetComponent<UILabel>();
        this.m_lblCancel = this.m_goCancel.transform.FindChild("Label").GetComponent<UILabel>();

        m_modalCollider = null;
        m_objData = null;
    }

    public void Init(GameObject parent, GameObject instance, int buttonKind)
    {
        Init(parent, instance, string.Empty, string.Empty, buttonKind, null);
    }

    public void Init(GameObject parent, GameObject instance, int buttonKind, System.Object objData)
    {
        Init(parent, instance, string.Empty, string.Empty, buttonKind, objData);
    }

    /// <summary>
    /// Sets the title and blocker before delegating, because the main Init reads TitleString. The
    /// Cancel label always falls back to its default text through this overload.
    /// </summary>
    public void Init(GameObject parent, GameObject instance, string sok, int buttonKind, System.Object objData, bool single, bool block, string sTitle)
    {
        TitleString = sTitle;               //对话框的标题栏所要显示的字符串

        Blocker.SetActive(block);           //Active the ModalBlocker

        Init(parent, instance, sok, string.Empty, buttonKind, objData);
    }

    /// <summary>
    /// An empty sOK or sCancel falls back to the button text from the offline content table, and
    /// only a non-empty string also forces the label active. A non-empty title switches
    /// TitleBackground on, but nothing here switches it off.
    /// </summary>
    public void Init(GameObject parent, GameObject instance, string sOK, string sCancel, int buttonKind, System.Object objData)
    {
        m_parent = parent;
        m_instance = instance;
        m_sOK = sOK;
        m_sCancel = sCancel;

        if (m_sOK != string.Empty)
        {
            this.m_lblOK.gameObject.SetActive(true);
            this.m_lblOK.text = m_sOK;
        }
        else
        {
            this.m_lblOK.text = CommonData.Instance.offlineContentTable.FindString((int)ContentIndex.CI_BUTTON_OK);
        }

        if (m_sCancel != string.Empty)
        {
            this.m_lblCancel.gameObject.SetActive(true);
            this.m_lblCancel.text = m_sCancel;
        }
        else
        {
            this.m_lblCancel.text = CommonData.Instance.offlineContentTable.FindString((int)ContentIndex.CI_BUTTON_CANCEL);
        }

        if (TitleString != string.Empty)       //给当前对话框设置标题栏所要显示的字符串
        {
            m_lblTitle.text = TitleString;
            TitleBackground.SetActive(true);
        }
        else
        {
            m_lblTitle.text = string.Empty;
        }

        m_objData = objData;

        // Each flag is tested on its own; buttonKind 2, for example, hides OK and shows Cancel.
        if ((buttonKind & CUIMessageBox.IDOK) == CUIMessageBox.IDOK)
        {
            m_goOK.SetActive(true);
        }
        else
        {
            m_goOK.SetActive(false);
        }

        if ((buttonKind & CUIMessageBox.IDCANCEL) == CUIMessageBox.IDCANCEL)
        {
            m_goCancel.SetActive(true);
        }
        else
        {
            m_goCancel.SetActive(false);
        }

    }

    /// <summary>
    /// Reads the button visibility that Init set, so Init must be called before this first Start.
    /// </summary>
    void Start()
    {
        CreateModalCollider();

        float Addtionalhight = 0;
        CUIMessageBox_autoScale autoscale = this.gameObject.GetComponent<CUIMessageBox_autoScale>();
        if (autoscale != null)
        {
            autoscale.OnLabelSizeChanged();
            // Each unit of ScaleHight moves the buttons 30 down, so with ScaleHight 4 a button at
            // y -100 ends at -220.
            Addtionalhight = autoscale.ScaleHight * 30;
        }

        // With one button hidden, the remaining one is centred at x 0. With both shown and
        // MoveCenter 100, Cancel goes to x -100 and OK to x 100.
        if (this.m_goOK.activeSelf == false || this.m_goCancel.activeSelf == false)
        {
            this.MoveCenter = 0;
        }
        if (this.m_goCancel.activeSelf == true)
        {
            this.m_goCancel.transform.localPosition = new Vector3(-(this.MoveCenter), this.m_goCancel.transform.localPosition.y - Addtionalhight, 0);
        }
        if (this.m_goOK.activeSelf == true)
        {
            this.m_goOK.transform.localPosition = new Vector3(this.MoveCenter, this.m_goOK.transform.localPosition.y - Addtionalhight, 0);
        }
    }

    /// <summary>
    /// Reuses the BoxCollider already on this GameObject instead of adding one, so the prefab must
    /// carry it. The collider is resized to the screen's width and height in pixels.
    /// </summary>
    private void CreateModalCollider()
    {
        if (m_modalCollider == null)
        {
            m_modalCollider = gameObject.GetComponent<BoxCollider>();
            m_modalCollider.size = new Vector3(Screen.width, Screen.height, 1);
            m_modalCollider.center = new Vector3(0, 0, 0);
        }
    }

    private void DestroyModalCollider()
    {
        if (m_modalCollider != null)
        {
            Destroy(m_modalCollider);
            m_modalCollider = null;
        }
    }

    public string Message
    {
        set
        {
            m_lblMessage.text = value;
        }
    }

    public void PivotCenter()
    {
        m_lblMessage.pivot = UIWidget.Pivot.Center;
    }

    /// <summary>
    /// Plays the close sound, shrinks the body to near zero over 0.3 s, and calls OnClose from the
    /// tween's onFinished. Assigning onFinished replaces any earlier handler on that TweenScale.
    /// OnOKTweenEnd and OnCancelTweenEnd follow the same steps with their own sound and handler.
    /// </summary>
    void OnCloseTweenEnd()
    {
        // 增加音效:关闭信息框
        GameAudioManager.PlaySound("Sound/SE/Return");

        GameObject messageBoxBody = gameObject.transform.FindChild("MessageBox").gameObject;

        TweenScale.Begin(messageBoxBody, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
        messageBoxBody.GetComponent<TweenScale>().onFinished = delegate(UITweener tween)
        {
            OnClose();
        };
    }

    void OnOKTweenEnd()
    {
        // 音效:OK按钮
        GameAudioManager.PlaySound("Sound/SE/Click07");

        GameObject messageBoxBody = gameObject.transform.FindChild("MessageBox").gameObject;

        TweenScale.Begin(messageBoxBody, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
        messageBoxBody.GetComponent<TweenScale>().onFinished = delegate(UITweener tween)
        {
            OnOK();
        };
    }

    void OnCancelTweenEnd()
    {
        // 音效:close对话框
        GameAudioManager.PlaySound("Sound/SE/Return");

        GameObject messageBoxBody = gameObject.transform.FindChild("MessageBox").gameObject;

        TweenScale.Begin(messageBoxBody, 0.3f, new Vector3(0.001f, 0.001f, 0.001f));
        messageBoxBody.GetComponent<TweenScale>().onFinished = delegate(UITweener tween)
        {
            OnCancel();
        };
    }

    /// <summary>
    /// The m_instance check lets the notifications run only once. CloseEventReceiver hears first,
    /// then ResultEventReceiver gets a packet with IDCLOSE, and only then is the instance
    /// destroyed.
    /// </summary>
    private void OnClose()
    {
        if (m_instance != null)
        {
            if (CloseEventReceiver != null)
            {
                CloseEventReceiver.SendMessage(CallWhenClose, SendMessageOptions.DontRequireReceiver);
            }

            if (ResultEventReceiver != null)
            {
                // ResultPacket is a value type, so its fields are filled in place with no
                // constructor call.
                ResultPacket packet;
                packet.m_id = CUIMessageBox.IDCLOSE;
                packet.m_objData = m_objData;
                ResultEventReceiver.SendMessage(CallWhenResult, packet, SendMessageOptions.DontRequireReceiver);
            }

            Destroy(m_instance);
            m_instance = null;
        }
    }

    // 对话框的虚函数，使得CUIMessageBox可以被继承并在子类对话框中改变其处理流程
    public virtual void OnOK()
    {
        if (m_instance != null)
        {
            if (CloseEventReceiver != null)
            {
                CloseEventReceiver.SendMessage(CallWhenClose, SendMessageOptions.DontRequireReceiver);
            }

            if (ResultEventReceiver != null)
            {
                ResultPacket packet;
                packet.m_id = CUIMessageBox.IDOK;
                packet.m_objData = m_objData;
                ResultEventReceiver.SendMessage(CallWhenResult, packet, SendMessageOptions.DontRequireReceiver);
            }

            Destroy(m_instance);
            m_instance = null;
        }
    }

    /// <summary>
    /// Same sequence as OnClose, but the packet carries IDCANCEL.
    /// </summary>
    private void OnCancel()
    {
        if (m_instance != null)
        {
            if (CloseEventReceiver != null)
            {
                CloseEventReceiver.SendMessage(CallWhenClose, SendMessageOptions.DontRequireReceiver);
            }

            if (ResultEventReceiver != null)
            {
                ResultPacket packet;
                packet.m_id = CUIMessageBox.IDCANCEL;
                packet.m_objData = m_objData;
                ResultEventReceiver.SendMessage(CallWhenResult, packet, SendMessageOptions.DontRequireReceiver);
            }

            Destroy(m_instance);
            m_instance = null;
        }

    }

    void OnDestroy()
    {

        DestroyModalCollider();
    }

    /// <summary>
    /// Adds a fixed 1366 by 768 collider on obj, moved to z -10 by ModalColliderZOrder. While one
    /// exists, further calls do nothing.
    /// </summary>
    private void CreateForceClickModalCollider(GameObject obj)
    {
        if (m_modalForceClickCollider == null)
        {
            m_modalForceClickCollider = obj.AddComponent<BoxCollider>();

            m_modalForceClickCollider.size = new Vector3(1366, 768, 0);

            m_modalForceClickCollider.center = new Vector3(0, 0, CUIMessageBox.ModalColliderZOrder);
        }
    }

    private void DestroyForceClickModalCollider()
    {
        if (m_modalForceClickCollider != null)
        {
            // DestroyImmediate removes the collider before this method returns rather than at the
            // end of the frame.
            DestroyImmediate(m_modalForceClickCollider);

            m_modalForceClickCollider = null;
        }
    }
}
