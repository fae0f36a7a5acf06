/*
 * Builds modal message boxes from a prefab with zero, one or two buttons. A static Show overload
 * instantiates the prefab under a parent, picks the layout from how many callbacks it gets, and
 * wraps those callbacks so the box is destroyed after the caller's action runs. Unity's Start then
 * fills the labels from the stored UIMessageBoxInfo, applies the shared colors, attaches the enter
 * and leave clips and plays the enter animation through UIPageControl. The info must be stored
 * before Start runs, and Show ensures this by calling the layout method right after instantiation.
 */
using UnityEngine;

/// <summary>
/// Holds the text settings for one box. An empty title hides the title object, and infoPivot sets
/// the anchor of the main text.
/// </summary>
public class UIMessageBoxInfo
{
    public string title = string.Empty;
    public string infomation = string.Empty;
    public UIWidget.Pivot infoPivot=UIWidget.Pivot.Top;
    public string chechInfo = string.Empty;
    public string warningInfo = string.Empty;
    public string okString = string.Empty;
    public string cancelBtnstring = string.Empty;
}

public class UIMessageBox : UIPageControl
{
    /// <summary>
    /// Keeps the caller's callbacks together with the box, so a button press runs the caller's
    /// action first and then destroys the box's GameObject.
    /// </summary>
    class MsgTempObject
    {
        public System.Action OK;
        public System.Action Cancel;
        public UIMessageBox msgBox;

        public void OKDelegate()
        {
            if (OK != null)
                OK.Invoke();

            // msgBox is cleared after Destroy, so a second press through the same wrapper reruns
            // only the callback and never destroys again.
            if (msgBox != null && msgBox.gameObject != null)
                Destroy(msgBox.gameObject);
            msgBox = null;
        }

        public void CancelDelegate()
        {
            if (Cancel != null)
                Cancel.Invoke();

            if (msgBox != null && msgBox.gameObject != null)
                Destroy(msgBox.gameObject);
            msgBox = null;
        }
    }

	//Script用
    UIMessageBoxInfo info;
    bool hasBtn = true;
    bool isSingle;

    //Game Object
    public GameObject sBtnPoint;
    public GameObject dBtnOKPoint;
    public GameObject dBtnCancelPoint;
    public GameObject title;
    public GameObject titleLabel;
    public GameObject infomationLabel;
    public GameObject checkInfoLabel;
    public GameObject warningInfoLabel;
    public GameObject okButton;
    public GameObject okLabel;
    public GameObject cancelButton;
    public GameObject cancelLabel;
    public GameObject contentBG;
    public GameObject contentBottomBG;
    public GameObject tweenObject;
    
    public System.Action OKFunction;
    public System.Action CancelFunction;
    public System.Action SingleBtnFunction;

    string catagory = "UIMsgBox";
    string[] names = new string[] { "OK", "Cancel" };
    /// <summary>
    /// Offset used when there are no buttons. With -40, a background y scale of 200 becomes 160 and
    /// the bottom piece's y is lowered by 40.
    /// </summary>
    float nonBtnBGSizeAdd = -40f;

    //Preplay animation
    public AnimationClip pageIn;
    public AnimationClip pageOut;
    /// <summary>
    /// Names under which pageIn and pageOut are registered on the Animation; StartFunction and
    /// LeaveFunction play the clips by these names.
    /// </summary>
    string pageInName = "PageIn";
    string pageOutName = "PageOut";
    /// <summary>
    /// Used both as the enter wait in Start and as the leave wait in the one-argument
    /// LeaveFunction.
    /// </summary>
    float animationDuration = 0.25f;

    

    public static UIMessageBox Show(UIMessageBoxInfo info, UIPanel parentPanel, params System.Action[] okCancelDelegate)
    {
        // The prefab is loaded from Resources on every call. The added UIPanel gives the box its
        // own panel, and its local z is set to -49.
        GameObject msgBoxObject = NGUITools.AddChild(parentPanel.gameObject, Resources.Load("UI/Prefabs/UIMessageBox") as GameObject);
        msgBoxObject.AddComponent<UIPanel>();
        msgBoxObject.transform.localPosition = new Vector3(0f, 0f, -49f);

        MsgTempObject temp = new MsgTempObject();
        temp.msgBox = msgBoxObject.GetComponent<UIMessageBox>();

		// The callback count picks the layout. None or null gives a box without buttons, one gives
		// a single button, and two or more give OK and Cancel; any callbacks past the second are
		// ignored.
		if(okCancelDelegate==null || okCancelDelegate.Length==0)
		{
			temp.msgBox.ShowNonBtnMesageBox(info);
		}
		else if(okCancelDelegate.Length==1)
		{
			temp.OK = okCancelDelegate[0];
			temp.msgBox.ShowSingleBtnMesageBox(info,temp.OKDelegate);	
		}
		else
		{
			temp.OK = okCancelDelegate[0];
            temp.Cancel = okCancelDelegate[1];
            temp.msgBox.ShowDoubleBtnMesageBox(info,temp.OKDelegate,temp.CancelDelegate);
		}

        return temp.msgBox;
    }

    public static UIMessageBox Show(UIMessageBoxInfo info, GameObject parent, params System.Action[] okCancelDelegate)
    {
        GameObject msgBoxObject = NGUITools.AddChild(parent, Resources.Load("UI/Prefabs/UIMessageBox") as GameObject);
        msgBoxObject.AddComponent<UIPanel>();
        msgBoxObject.transform.localPosition = new Vector3(0f, 0f, -49f);

        MsgTempObject temp = new MsgTempObject();
        temp.msgBox = msgBoxObject.GetComponent<UIMessageBox>();

		if(okCancelDelegate==null || okCancelDelegate.Length==0)
		{
			temp.msgBox.ShowNonBtnMesageBox(info);
		}
		else if(okCancelDelegate.Length==1)
		{
			temp.OK = okCancelDelegate[0];
			temp.msgBox.ShowSingleBtnMesageBox(info,temp.OKDelegate);	
		}
		else
		{
			temp.OK = okCancelDelegate[0];
            temp.Cancel = okCancelDelegate[1];
            temp.msgBox.ShowDoubleBtnMesageBox(info, temp.OKDelegate, temp.CancelDelegate);
		}

        return temp.msgBox;
    }

    public static UIMessageBox Show(UIPanel parentPanel, string title, string information, string okBtn, System.Action ok)
    {
        // One-button shortcut: packs the strings into a UIMessageBoxInfo and passes ok as the only
        // callback.
        var info=new UIMessageBoxInfo{title = title, infomation = information, okString = okBtn};
        UIMessageBox msgBox=Show(info,parentPanel, ok);
        return msgBox;
    }

    public static UIMessageBox Show(UIPanel parentPanel, string title, string information, string okBtn, System.Action ok,string cancellBtn,System.Action cancel)
    {
        var info = new UIMessageBoxInfo { title = title, infomation = information, okString = okBtn,cancelBtnstring = cancellBtn};
        UIMessageBox msgBox = Show(info, parentPanel, ok,cancel);
        return msgBox;
    }

    public static UIMessageBox Show(UIPanel parentPanel, int title, int information, int okBtn, System.Action ok)
    {
        // A title of 0 hides the title object, because ShowStringInfo deactivates it for an empty
        // string; any other value shows the fixed title text.
        var msgtitle = title == 0 ? string.Empty : "00000001";

        var msgBox =Show(parentPanel, msgtitle, "00000001", "00000OK", ok);
        return msgBox;
    }

    public static UIMessageBox Show(UIPanel parentPanel, int title, int information, int okBtn, System.Action ok, int cancelBtn, System.Action cancel)
    {
        var msgtitle = title == 0 ? string.Empty : "00000001";

        var msgBox = Show(parentPanel, msgtitle, "00000001", "00000OK", ok, "00000cancel", cancel);
        return msgBox;
    }

    /// <summary>
    /// Start runs after Show has stored info and the callbacks, so every label can be filled here.
    /// Colors are applied after the texts are set, and the Animation must be attached before
    /// StartFunction tries to play it.
    /// </summary>
    void Start()
    {
        ShowStringContent();
        SetButtonProperty();
        ShowStringInfo();
        SetButtonSoundPlayer();
        InitializeLabelColor();
        AddPageAnimation();
        StartFunction(null, animationDuration);

    }

    //顯示讀入的設定資料
    #region 一開始顯示的值
    void ShowStringContent()
    {
        if (info != null)
        {
            // The button's label is looked up among its children, so the button object itself need
            // not carry the UILabel.
            if (okButton != null && okButton.GetComponentInChildren<UILabel>()!=null)
            {
                okButton.GetComponentInChildren<UILabel>().text = info.okString;
            }

            if (cancelButton != null && cancelButton.GetComponentInChildren<UILabel>()!=null)
            {
                cancelButton.GetComponentInChildren<UILabel>().text = info.cancelBtnstring;
            }
        }
    }

    void SetButtonProperty()
    {
    }

    void SetButtonSoundPlayer()
    {
        if (okButton != null)
        {
            Debug.Log("MainUIGeneral.AddUIButtonSoundPlayer");
        }

        if (cancelButton != null)
        {
            Debug.Log("MainUIGeneral.AddUIButtonSoundPlayer");
        }
    }

    void ShowStringInfo()
    {
        if (info != null)
        {
            // A null or empty title deactivates the whole title object instead of leaving an empty
            // header.
            if (info.title == null || info.title == string.Empty)
            {
                NGUITools.SetActive(title, false);
            }
            else if (titleLabel != null && titleLabel.GetComponent<UILabel>() != null)
            {
                titleLabel.GetComponent<UILabel>().text = info.title;
            }

            if (infomationLabel != null)
            {
                UILabel infolabel = infomationLabel.GetComponent<UILabel>();
                if (infolabel != null)
                {
                    // infoPivot defaults to Top unless the caller changed it in UIMessageBoxInfo.
                    infolabel.pivot = info.infoPivot;
                    infolabel.text =info.infomation;
                }
            }

            if (checkInfoLabel != null && checkInfoLabel.GetComponent<UILabel>() != null)
            {
                checkInfoLabel.GetComponent<UILabel>().text = info.chechInfo;
            }

            if (warningInfoLabel != null && warningInfoLabel.GetComponent<UILabel>() != null)
            {
                warningInfoLabel.GetComponent<UILabel>().text = info.warningInfo;
            }
        }
    }

    void InitializeLabelColor()
    {
        if (titleLabel != null && titleLabel.GetComponent<UILabel>() != null)
        {
            titleLabel.GetComponent<UILabel>().color = MainUIGeneral.TitleColor;
        }

        if (infomationLabel != null && infomationLabel.GetComponent<UILabel>() != null)
        {
            infomationLabel.GetComponent<UILabel>().color = MainUIGeneral.ContentColor;
        }

        if (checkInfoLabel != null && checkInfoLabel.GetComponent<UILabel>() != null)
        {
            checkInfoLabel.GetComponent<UILabel>().color = MainUIGeneral.ContentColor;
        }

        if (warningInfoLabel != null && warningInfoLabel.GetComponent<UILabel>() != null)
        {
            warningInfoLabel.GetComponent<UILabel>().color = MainUIGeneral.WarningColor;
        }

        if (okButton != null && okButton.GetComponentInChildren<UILabel>() != null)
        {
            okButton.GetComponentInChildren<UILabel>().color = MainUIGeneral.NormalBtnColor;
        }

        if (cancelButton != null && cancelButton.GetComponentInChildren<UILabel>() != null)
        {
            cancelButton.GetComponentInChildren<UILabel>().color = MainUIGeneral.NormalBtnColor;
        }
    }

    void AddPageAnimation()
    {
        // An Animation is added only when the root object has none and both clips are assigned. It
        // goes on tweenObject, with the clips registered as PageIn and PageOut; otherwise nothing
        // is added here.
        if (gameObject.animation == null && pageIn != null && pageOut != null)
        {
            Animation animation=tweenObject.AddComponent<Animation>();
            animation.AddClip(pageIn, pageInName);
            animation.AddClip(pageOut, pageOutName);
        }
    }
    #endregion

    //UI
    #region Recive call from ui
    public void ShowNonBtnMesageBox(UIMessageBoxInfo boxInfo)
    {
        // Stores the info for Start and marks the box as having no buttons. The resizing below
        // happens at once, not in Start.
        info = boxInfo;
        hasBtn = false;

        //Resize contentbg size
        if (contentBG != null)
        {
            Vector3 size = contentBG.transform.localScale;
            size.y += nonBtnBGSizeAdd;
            contentBG.transform.localScale = size;
        }

        if (contentBottomBG != null)
        {
            Vector3 pos = contentBottomBG.transform.localPosition;
            pos.y += nonBtnBGSizeAdd;
            contentBottomBG.transform.localPosition = pos;
        }

        if (infomationLabel != null)
        {
            Vector3 pos = infomationLabel.transform.localPosition;
            pos.y = 0f;
            infomationLabel.transform.localPosition = pos;
        }
    }

    public void ShowSingleBtnMesageBox(UIMessageBoxInfo boxInfo, System.Action okBtnFn)
    {
        info = boxInfo;
        // The single button calls SingleBtnFunction through OnSingleBtnClick; OKFunction and
        // CancelFunction stay unset.
        SingleBtnFunction = okBtnFn;
        hasBtn = true;
        isSingle = true; 
    }

    public void ShowDoubleBtnMesageBox(UIMessageBoxInfo boxInfo, System.Action okBtnFn, System.Action cancelBtnFn)
    {
        info = boxInfo;
        // OK and Cancel are reached through OnOKClick and OnCancelClick. Both wrappers passed in
        // by Show destroy the box after running the caller's action.
        OKFunction = okBtnFn;
        CancelFunction = cancelBtnFn;
        hasBtn = true;
        isSingle = false;
    }

    public void EnableAllButton(bool enable)
    {
        // Only buttons that carry a UIImageButton are toggled; any others are left as they are.
        if (okButton != null && okButton.GetComponent<UIImageButton>()!=null)
        {
            okButton.GetComponent<UIImageButton>().isEnabled = enable;
        }

        if (cancelButton != null && cancelButton.GetComponent<UIImageButton>() != null)
        {
            cancelButton.GetComponent<UIImageButton>().isEnabled = enable;
        }
    }

    public void SetContentPivot(UIWidget.Pivot pivot)
    {
        if (infomationLabel != null)
        {
            // Changes the pivot after creation. ShowStringInfo writes info.infoPivot when Start
            // runs, so calling this before Start gets overwritten.
            UILabel info = infomationLabel.GetComponent<UILabel>();
            info.pivot = pivot;
        }
    }
    #endregion

    #region UIPageEvent

    public override void StartFunction(UIPageEventHandler fn, float durationTime)
    {
        // Plays the enter clip if tweenObject has an Animation, then lets the base class wait
        // durationTime and call fn.
        if (tweenObject.animation != null)
        {
            tweenObject.animation.Play(pageInName);
        }
        base.StartFunction(fn, durationTime);
    }

    public override void LeaveFunction(UIPageEventHandler fn, float durationTime)
    {
        if (tweenObject.animation != null)
        {
            tweenObject.animation.Play(pageOutName);
        }
        // The base then waits durationTime before calling fn, so PageOut has that long to play.
        base.LeaveFunction(fn, durationTime);
    }

    public override void LeaveFunction(UIPageEventHandler fn)
    {
        // Replaces the base zero-delay leave, so the box always waits animationDuration (0.25 s)
        // for the leave clip.
        LeaveFunction(fn, animationDuration);
    }

    void OnOKClick()
    {
        // For a box made by Show, OKFunction is the wrapper that runs the caller's OK action and
        // then destroys the box.
        if (OKFunction != null)
            OKFunction();
    }

    void OnCancelClick()
    {
        if (CancelFunction != null)
            CancelFunction();
    }

    void OnSingleBtnClick()
    {
        if (SingleBtnFunction != null)
            SingleBtnFunction();
    }
    #endregion
    
    //Clear
    void OnDestroy()
    {
        // Passes this component to MRelease.ClearAllObjectPoint when the box is destroyed.
        MRelease.ClearAllObjectPoint(this);
    }
}
