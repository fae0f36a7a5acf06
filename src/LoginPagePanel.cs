/*
 * Login screen panel that turns button clicks into calls on public callback delegates that other
 * code assigns. Each click handler returns at once while isLock is true; otherwise it plays the
 * click sound and invokes its delegate if one is set. Start adjusts which buttons are visible on
 * one platform. It also reads a channel-name metadata value and rewrites one button label found by
 * scene path. Fast login may first show a confirmation dialog and continues through
 * _OnConfirmFastLogin.
 */
using UnityEngine;

using Game;

public class LoginPagePanel : MonoBehaviour
{
    public GameObject IDLabel;
    public GameObject PWDLabel;

    /// <summary>
    /// Each login button has its own parameterless delegate type and public field. Handlers
    /// null-check the field, so a click on an unassigned button does nothing beyond the click
    /// sound.
    /// </summary>
    public delegate void NormalLogin();
    public NormalLogin OnNormalLogin;
    public delegate void FastLogin();
    public FastLogin OnFastLogin;
    public delegate void WeiboLogin();
    public WeiboLogin OnWeiboLogin;
    public delegate void WasinLogin();
    public WasinLogin OnWasinLogin;
    public delegate void BaiduLogin();
    public BaiduLogin OnBaiduLogin;
    public GameObject[] ParticleRef;
    public GameObject[] ParticleObj;

    public GameObject WeiboLoginBtn; //微博登录按钮
    public GameObject FastLoginBtn; //快速登录
    public GameObject QH360LoginBtn; //360登录按钮
    public delegate void QH360Login();
    public QH360Login OnQH360Login;

    public GameObject UCLoginBtn;//UC登录按钮
    public delegate void UCLogin();
    public UCLogin OnUCLogin;

    public GameObject UnityLoginBtn;//Unity账号登录按钮
    public delegate void UnityLogin();
    public UnityLogin OnUnityLogin;

    /// <summary>
    /// When true, every click handler and the fast-login confirm step return before doing anything,
    /// including playing the sound. It is public and nothing in this class sets it.
    /// </summary>
    public bool isLock = false;

    void Start()
    {
        // Only this platform changes visibility: the fast button is shown and the other account
        // button hidden. Other platforms keep the scene's defaults.
        if (GameApp.Instance.Platform == PlatformKind.GooglePlay)
        {
            this.FastLoginBtn.SetActive(true);
            this.UnityLoginBtn.SetActive(false);
        }


        // If the metadata lookup throws, the exception is only logged and channelName stays empty.
        // The label is then left with its scene text.
        string channelName = string.Empty;
        try
        {
            channelName = AndroidCommonMethod.GetMetadata("SILKCLOUD_CHANNEL_NAME");
        }
        catch (System.Exception e)
        {
            Debug.Log("failed to get name, msg = " + e.Message);
        }

        // The lookup depends on this exact hierarchy path. If the scene objects are renamed or
        // moved, Find returns null and only a log line is written.
        GameObject btnObj = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/LoginPagePanel/Unity Image Button/Label");
        if (btnObj != null)
        {
            if (!string.IsNullOrEmpty(channelName))
            {
                // The label's current text is the default, so an unrecognised channel name writes
                // the same text back. Every comparison is exact and case-sensitive, and the names
                // differ, so at most one branch changes str.
                string str = btnObj.GetComponent<UILabel>().text;
                if (channelName == "BAIDU")
                {
                    str = "百度账号登录";
                }

                if (channelName == "QIHOO360")
                {
                    str = "360账号登录";
                }

                if (channelName == "DOWNJOY")
                {
                    str = "当乐账号登录";
                }

                if (channelName == "WANDOUJIA")
                {
                    str = "豌豆荚账号登录";
                }

                if (channelName == "OPPO")
                {
                    str = "账号登录";
                }
                
                if (channelName == "UC")
                {
                    str = "UC九游账号登录";
                }

                if (channelName == "XIAOMI")
                {
                    str = "小米账号登录";
                }

                if (channelName == "OURPALM")
                {
                    str = "掌趣账号登录";
                }

                btnObj.GetComponent<UILabel>().text = str;
            }

            Debug.Log("<color=red>find btnObj!!</color>");
        }
        else
        {
            Debug.Log("<color=red>can't find btnObj</color>");
        }

    }

    void CreateNewPlayer()
    {

    }

    public void OnNormalBtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        if (this.OnNormalLogin != null)
            this.OnNormalLogin();

    }


    /// <summary>
    /// This is the target for both the direct path and the dialog's confirm callback. isLock is
    /// checked again here because a confirm can arrive after the lock was set while the dialog was
    /// open.
    /// </summary>
    private void _OnConfirmFastLogin()
    {
        if (isLock == true) return;

        if (this.OnFastLogin != null)
            this.OnFastLogin();
    }
    public void OnFastBtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        // The key is the account ID followed by "fristLogin", for example 42 gives "42fristLogin".
        // GetInt returns 0 for a missing key, so any account without a stored 1 takes the
        // first-login branch. Nothing in this class writes the key.
        if (PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "fristLogin") != 1)
        {
            // Only when this flag is present does a dialog appear, built from offlineContentTable
            // strings 6, 7 and 5. Fast login then proceeds only through the dialog's callback.
            if (GameApp.Instance.Flags.Contains("WeiboLogin") == true)
            {
                CDaemon<CUIManager>.Instance.UIDialog(transform,
                                                          CommonData.Instance.offlineContentTable.FindString(6),
                                                          CommonData.Instance.offlineContentTable.FindString(7),
                                                          CommonData.Instance.offlineContentTable.FindString(5),
                                                          _OnConfirmFastLogin);
            }
            else
            {
                _OnConfirmFastLogin();
            }
        }
        else
        {
            _OnConfirmFastLogin();
        }
    }
    public void OnWeiboBtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("Weibo Btn Click!");
        if (this.OnWeiboLogin != null)
            this.OnWeiboLogin();
    }

    public void OnWasinBtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("Wasin Btn Click!");
        if (this.OnWasinLogin != null)
            this.OnWasinLogin();
    }

    public void OnBaiduBtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("Baidu Btn Click!");
        if (this.OnBaiduLogin != null)
            this.OnBaiduLogin();
    }

    public void OnQH360BtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("QH360 Btn Click!");
        if (this.OnQH360Login != null)
            this.OnQH360Login();
    }

    public void OnUCBtnClick()
    {
        if (isLock == true) return;

        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("UC Btn Click!");
        if (this.OnUCLogin != null)
            this.OnUCLogin();
    }

    public void OnUnityBtnClick()
    {
        if (isLock == true) return; 
        
        GameAudioManager.PlaySound("Sound/SE/Click");
        Debug.Log("Unity Btn Click!");
        if (this.OnUnityLogin != null)
            this.OnUnityLogin();
    }

    public void ClearParticle()
    {
        // Only the first element is destroyed, so ParticleObj needs at least one entry; later
        // elements are untouched. Clearing the slot afterwards keeps a destroyed object from
        // staying referenced.
        DestroyImmediate(ParticleObj[0]);
        ParticleObj[0] = null;
    }


}
