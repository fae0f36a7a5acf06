/*
 * Drives the login screen from startup to the first game page. It can first ask a portal for
 * maintenance state and server URLs, then loads data tables, then picks a login path from saved
 * PlayerPrefs keys or from panel buttons. Every login path ends in AuthByGame, which posts to
 * "login/login" and, on success, sets the server clock and hands control to QueryPlayerData. The
 * player-enter reply and the outside call to runSCFun meet through initOK and PlayerEnterMsg, so
 * whichever arrives second runs RunPlayerEnter. That starts every request in taskMap, and
 * RunTaskDone waits for all of them before routing by the stored tutorial progress value.
 */
using UnityEngine;
using Game;
using System.Collections;
using System.Collections.Generic;
using System;

public class LoginPage : UIPageManager.UIPage
{
    /// <summary>
    /// Set by Initialize. Nearly every method uses it for waiting boxes, message boxes and the page
    /// stack, so Initialize must run before Show or any login path.
    /// </summary>
    public UIPageManager manager;
    private MainPage mainPage = null;
    private MenuPage menuPage = null;
    private CreateRolePage createRolePage = null;
    private LoginGiftPage loginGiftPage = null;
    private AnnouncementPage announcementPage = null;
    
    /// <summary>
    /// panel is the instantiated LoginPagePanel prefab and contents is a child built on each Show.
    /// Hide destroys panel and CleanUp nulls both, so the next Show rebuilds them.
    /// </summary>
    private GameObject panel;
    private GameObject contents;
    private UILabel loadingLabel;
    private GameObject getObj;

    private ArrayList mobilePlatforms = new ArrayList() { RuntimePlatform.IPhonePlayer, RuntimePlatform.Android };

    /// <summary>
    /// initOK becomes true only in runSCFun. Until then OnPlayerEnter and OnTaskDone only store
    /// their message in PlayerEnterMsg or TaskDoneMsg and do not act on it.
    /// </summary>
    private bool initOK;
    private WebMsg PlayerEnterMsg = null;

    /// <summary>
    /// Maps each request's action URL to its Task. RunTaskDone finds the entry through
    /// msg.ActionUrl, so a key must equal the ActionUrl of the reply it waits for. SetupTasks
    /// rebuilds the map for each login attempt, and RunTaskDone sets it to null after success.
    /// </summary>
    private Dictionary<String, Task> taskMap = null;
    private bool useTaskDone = false;
    private WebMsg TaskDoneMsg = null;

    private string urlLogin = "https://oauth.example/login_webpage.html?client_id=YOUR_CLIENT_ID&response_type=code&redirect_uri=";
    private string urlRelogin = "https://oauth.example/login_relogin_json.html";

    private static object _taskLock = new object();

    /// <summary>
    /// Pairs a request method that takes a response callback with the callback to hand it. Status
    /// starts Undefined and is changed only through the Status setter by RunTaskDone and
    /// ResetAllTasks. For example, new Task(msgHandler.GetSettings, OnTaskDone).Work() calls
    /// msgHandler.GetSettings(OnTaskDone).
    /// </summary>
    internal class Task
    {
        public enum StatusKind
        {
            Undefined,
            Succeeded,
            Failed,
        }

        private StatusKind status = StatusKind.Undefined;

        private System.Action<System.Action<WebMsg>> request = null;
        private System.Action<WebMsg> onResponse = null;

        public Task(System.Action<System.Action<WebMsg>> s, System.Action<WebMsg> cb)
        {
            request = s;
            onResponse = cb;
        }

        public StatusKind Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Work does not touch Status. For the task to leave Undefined, the reply callback must end
        /// up in RunTaskDone.
        /// </summary>
        public void Work()
        {
            request.Invoke(onResponse);
        }
    }


    public override string Name
    {
        get { return "LoginPage"; }
    }

    public override UIPanel PagePanel
    {
        get
        {
            // Only valid after SetupUI has assigned panel; before the first Show, panel is null.
            return panel.GetComponent<UIPanel>() as UIPanel;
        }
    }

    // Get/set last login kind.
    private LoginKind UserLoginKind
    {
        // Stored as the enum name under the current AccountID followed by "OnNetLoginKind", so the
        // value is kept per account; with AccountID 42 the key is "42OnNetLoginKind". A missing
        // key yields "Undefined", and a stored string that is not a LoginKind name makes
        // Enum.Parse throw.
        get
        {
            return (LoginKind)Enum.Parse(typeof(LoginKind), 
                PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "OnNetLoginKind", LoginKind.Undefined.ToString()));
        }

        set
        {
            PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "OnNetLoginKind", value.ToString());
        }
    }

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
        // The UnityMediator is initialized first so that the later Unity login, SubmitGameInfo and
        // channel lookups find it ready. runWaitBox also registers OnStart as the retry handler.
        // When the portal is enabled, its check must finish before _StartProcess so that the asset
        // and game URLs it returns apply to the downloads.
        if (GameApp.Instance.Platform == PlatformKind.Unity)
        {
            CDaemon<UnityMediator>.Instance.Initialize();
        }

        CommonData.Instance.LoadStaticTable();
        runWaitBox();
        
        if (GameApp.Instance.PortalEnable)
        {
            CheckServerStatus();
        }
        else
        {
            _StartProcess();
        }
    }
    public void _LoadTable()
    {
        // The callback is assigned before LoadDataFromCache starts, so OnLoadAssetBundleTable is
        // in place whenever the load reports completion, even during the call itself.
        CommonData.Instance.OnLoadTableFinish = OnLoadAssetBundleTable;
        CommonData.Instance.LoadDataFromCache();

        GameAudioManager.FadeTo(1f, "Sound/Music/Main");
  }

    public void runWaitBox()
    {
        // OnDealWithFailConnect is pointed at OnStart, so the manager's failed-connection handling
        // can restart the portal check or start process from the top.
        manager.ShowLongWaitingBox();
        manager.OnDealWithFailConnect = OnStart;
    }

    public void runCloseBox()
    {
        manager.CloseWaitingBox();
    }

    private void OnStart()
    {
        // Retry entry. It repeats the tail of Start without reloading the static table or
        // reinitializing the mediator.
        runWaitBox();
        if (GameApp.Instance.PortalEnable)
        {
            CheckServerStatus();
        }
        else
        {
            _StartProcess();
        }
    }

    private void OnLoadAssetBundleTable()
    {
        // AppStoreManager is initialized whether or not the device is online.
        AppStoreManager.Instance.Initialize();

        // With no network, _autoLogin is not called directly. Its name is handed with gameObject
        // to UIWarning as the target of the confirm button.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CDaemon<CUIManager>.Instance.UIWarning(null, CommonData.Instance.offlineContentTable.FindString((int)(NonConnectID.NIC_OFF_MUST_UPDATE_DATA)),
                                                         CommonData.Instance.offlineContentTable.FindString((int)(NonConnectID.NIC_OFF_NEED_DOWNLOAD)),
                                                         CommonData.Instance.offlineContentTable.FindString((int)(GeneralConstString.OK)),
                                                         gameObject, "_autoLogin");
        }
        else
        {
            _autoLogin();
        }



    }

    private void _StartProcess()
    {
        // Initial downloads are kicked off first, then _LoadTable. The login path continues only
        // from the table-load callback.
        DownLoadManager.Instance.StartDownloadInitial();
        this._LoadTable();
    }
    
    private void _autoLogin()
    {
        // The three checks are separate ifs, not else-ifs, so a device holding saved keys for more
        // than one kind starts each of those logins in turn. With none of the keys present nothing
        // starts, and the player uses the panel buttons. The offline warning below is shown in
        // addition to any of these.
        if (PlayerPrefs.HasKey("username") && PlayerPrefs.HasKey("password"))
        {
            WeiboLoginFunction();
        }
        if (PlayerPrefs.HasKey("Username_Guest"))
        {
            FastLoginFunction();
        }
        if (PlayerPrefs.HasKey("UnityLogin"))
        {
            UnityLoginFunction();
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CDaemon<CUIManager>.Instance.UIWarning(null, CommonData.Instance.offlineContentTable.FindString((int)(NonConnectID.NIC_OFF_MUST_UPDATE_DATA)),
                                                         CommonData.Instance.offlineContentTable.FindString((int)(NonConnectID.NIC_OFF_NEED_DOWNLOAD)),
                                                         CommonData.Instance.offlineContentTable.FindString((int)(GeneralConstString.OK)));
        }
    }

    private IEnumerator afterGetGameObject(float wt)
    {
        // Wait until waiting time passed
        yield return new WaitForSeconds(wt);
        // After wt seconds, copies the GUITexture texture from getObj onto the UITexture of the
        // scene object named "Test". If either object is missing, the copy is skipped.
        if (getObj != null)
        {
            Debug.Log("getObj not null");
            
            GameObject findGo = GameObject.Find("Test");
            if (findGo != null)
            {
                Debug.Log("findgo not null");
                GUITexture getGuiTexture = (GUITexture)getObj.GetComponent(typeof(GUITexture));
                Texture2D getTexture = (Texture2D)getGuiTexture.texture;
                findGo.GetComponent<UITexture>().mainTexture = getTexture;
            }
        }
    }

    public void finishLoad()
    {
        Debug.Log("================== finishLoad ====================");

        Debug.Log("mailSwitch:" + GameApp.Instance.MailSwitch);
        // Runs Officialinit on the player data and flags the manager as being on the login page;
        // Hide clears that flag again.
        GameApp.Instance.SelfData.Officialinit();

        Debug.Log("Game.GameApp.Instance.SelfData.OfficialActive:" + GameApp.Instance.SelfData.OfficialActive);
        manager.IsLoginPage = true;
    }

    void OnDestroy()
    {
        // GameApp may already be gone during teardown, hence the null checks. RunTaskDone clears
        // the same flag on success; this covers a page destroyed before that point.
        if (GameApp.Instance != null && GameApp.Instance.MsgHandler != null)
        {
            GameApp.Instance.MsgHandler.HandleErrorByCallback = false;
        }


        MRelease.ClearAllObjectPoint(this);
    }

    public override void Show(UIPageManager.UIPage topPage)
    {
        // A non-null contents means the page is already shown, so repeated Show calls do nothing.
        // The panel is built once under the top page's panel and is kept across FakeHiding.
        if (contents != null)
            return;

        if (panel == null)
            SetupUI(topPage.PagePanel.gameObject);

        contents = NGUITools.AddChild(panel);
        contents.name = "LoginPagePanelContents";
        contents.transform.localPosition = Vector3.zero;

        // Registers no back action (null function, empty name) while the login page is up.
        manager.SetBackFunction(null, string.Empty);
    }

    public override void Hide()
    {
        // Particles are cleared before the panel is destroyed. CleanUp then nulls panel and
        // contents so that Show builds a fresh panel next time.
        manager.IsLoginPage = false;

        panel.GetComponent<LoginPagePanel>().ClearParticle();
        if (panel != null)
            DestroyImmediate(panel);

        CleanUp();
    }

    public override void Initialize(UIPageManager manager)
    {
        this.manager = manager;
    }

    private void CleanUp()
    {
        panel = null;
        contents = null;
    }

    private void FakeHiding()
    {
        panel.GetComponent<LoginPagePanel>().ClearParticle();
        // Unlike Hide, keeps panel and destroys only contents. Once Unity completes the destroy,
        // contents compares equal to null, so a later Show adds new contents under the same panel.
        Destroy(contents);
    }

    private void SetupUI(GameObject parent)
    {
        // The prefab must carry a LoginPagePanel component. Each button callback on it is wired to
        // a method here, so pressing a button leads into the matching login function.
        GameObject prefab = Resources.Load("UI/Prefabs/LoginPagePanel") as GameObject;
        panel = NGUITools.AddChild(parent, prefab);
        panel.name = "LoginPagePanel";
        panel.AddComponent<UIPanel>();
        
        panel.GetComponent<LoginPagePanel>().OnNormalLogin = NormalLoginFunction;
        panel.GetComponent<LoginPagePanel>().OnFastLogin = FastLoginFunction;
        panel.GetComponent<LoginPagePanel>().OnWeiboLogin = WeiboLoginFunction;
        panel.GetComponent<LoginPagePanel>().OnBaiduLogin = BaiduLoginFunction;
        panel.GetComponent<LoginPagePanel>().OnQH360Login = QH360LoginFunction;
        panel.GetComponent<LoginPagePanel>().OnUCLogin = UCLoginFunction;
        panel.GetComponent<LoginPagePanel>().OnUnityLogin = UnityLoginFunction;
        AddParticle();

        // Only WeiboLoginBtn is switched both on and off. The QH360, UC and Unity buttons are only
        // turned on for their platform and otherwise keep the prefab's state.
        if (GameApp.Instance.Flags.Contains("WeiboLogin"))      // Weibo account function
        {
            panel.GetComponent<LoginPagePanel>().WeiboLoginBtn.SetActive(true);
        }
        else
        {
            panel.GetComponent<LoginPagePanel>().WeiboLoginBtn.SetActive(false);
        }

        if (GameApp.Instance.Platform == PlatformKind.QH360)
        {
            Debug.Log("QH360LoginBtn active");
            panel.GetComponent<LoginPagePanel>().QH360LoginBtn.SetActive(true);
        }
        
        if (GameApp.Instance.Platform == PlatformKind.UC)
        {
            Debug.Log("UCLoginBtn active");
            panel.GetComponent<LoginPagePanel>().UCLoginBtn.SetActive(true);
        }

        if (GameApp.Instance.Platform == PlatformKind.Unity)
        {
            panel.GetComponent<LoginPagePanel>().UnityLoginBtn.SetActive(true);
        }
    }

    private void ShowMainPage()
    {
        // Used as the LoginGiftPage close callback. It pops the top page, then stacks MainPage
        // with MenuPage above it.
        manager.PopPage();
        mainPage = manager.PushPage("MainPage") as MainPage;
        menuPage = manager.PushPage("MenuPage") as MenuPage;
    }

    private void NormalLoginFunction()
    {
        // Each button handler goes through ProceedLogin, so taskMap is rebuilt before the chosen
        // login starts.
        ProceedLogin(NormalLogin);
    }

    private void OnCloseOnCloseGotUntakePage()
    {
        ProceedLogin(GuestLogin);
    }

    private void FastLoginFunction()
    {

        StartCoroutine("finishLoad");

        ProceedLogin(GuestLogin);
    }

    private void WeiboLoginFunction()
    {
        // In "Standalone" mode this does nothing. Otherwise it runs finishLoad and goes through
        // GetWeiboID, which uses saved credentials when they are present.
        if (GameApp.Instance.Mode == "Standalone")
        {
        }
        else
        {
            StartCoroutine("finishLoad");

            ProceedLogin(GetWeiboID);
        }
    }

    private void BaiduLoginFunction()
    {
        if (GameApp.Instance.Mode == "Standalone")
        {
        }
        else
        {
            // login to baidu
            ProceedLogin(BaiduLogin);
        }
    }

#region QH360 Account Related
    private void QH360LoginFunction()
    {
        if (GameApp.Instance.Mode == "Standlone")
        {
            return;
        }

        // QH360Login registers its callbacks with QH360Mediator; the server login continues in
        // _OnQH360LoginSuccess.
        ProceedLogin(QH360Login);
    }
#endregion

    private void SetupUIWidget()
    {
        // Builds a holder under contents, anchored bottom-left with relative offset (0.08, 0.05),
        // holding a label that starts hidden; ShowLoadingText toggles it. contents must already
        // exist when this runs.
        GameObject contentBottomLefts = NGUITools.AddChild(contents);
        contentBottomLefts.name = "BottomLeft";
        UIAnchor uiBottomLeft = contentBottomLefts.AddComponent<UIAnchor>();
        uiBottomLeft.side = UIAnchor.Side.BottomLeft;
        uiBottomLeft.relativeOffset = new Vector2(0.08f, 0.05f);
        
        loadingLabel = NGUITools.AddChild(contentBottomLefts, Resources.Load("UILocal/Prefabs/SimpleLabel") as GameObject).GetComponent<UILabel>();
        loadingLabel.transform.localScale = new Vector3(26, 26, 1f);
        loadingLabel.pivot = UIWidget.Pivot.Left;
        loadingLabel.transform.localPosition = new Vector3(0, 0, -1);
        NGUITools.SetActive(loadingLabel.gameObject, false);
    }

    private void ShowLoadingText(bool show)
    {
        if (show)
        {
            // The activeSelf checks keep StartLoadingLabel to a single running copy. It starts
            // only on a hidden-to-shown change and stops only on the reverse.
            if (loadingLabel.gameObject.activeSelf == false)
            {
                NGUITools.SetActive(loadingLabel.gameObject, true);
                StartCoroutine("StartLoadingLabel");
            }
        }
        else
        {
            if (loadingLabel.gameObject.activeSelf == true)
            {
                NGUITools.SetActive(loadingLabel.gameObject, false);
                StopCoroutine("StartLoadingLabel");
            }
        }
    }

    /// <summary>
    /// Every 0.3 seconds, appends count % 4 dots to the text. The label cycles through 0, 1, 2 and
    /// 3 dots and repeats every 1.2 seconds; at count 6 it shows two dots. The loop has no exit and
    /// stops only through StopCoroutine in ShowLoadingText or when this component stops running.
    /// </summary>
    private IEnumerator StartLoadingLabel()
    {
        string text = CommonData.Instance.offlineContentTable.FindString((int)OfflineID.LOGINPAGE_LABEL_CONTACT_SERVER);
        string dots = "....";
        int count = 0;
        while (true)
        {
            loadingLabel.text = text;
            if (count % 4 > 0)
            {
                loadingLabel.text += dots.Substring(0, count % 4);
            }

            ++count;
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void AddParticle()
    {
        // Exactly one particle is created, from ParticleRef[0], under the manager's
        // ParticleCamera. The ParticleObj array holds it for ClearParticle, which Hide and
        // FakeHiding call.
        panel.GetComponent<LoginPagePanel>().ParticleObj = new GameObject[1];

        panel.GetComponent<LoginPagePanel>().ParticleObj[0] = NGUITools.AddChild(manager.ParticleCamera,
            panel.GetComponent<LoginPagePanel>().ParticleRef[0]);
    }

    private void ProceedLogin(System.Action loginFunction)
    {
        // SetupTasks must run before the login function, because the login chain ends in
        // WorkAllTasks and RunTaskDone, which read taskMap. It also discards task state left over
        // from an earlier attempt.
        SetupTasks();
        loginFunction();
    }

    private void NormalLogin()
    {
        // "Standalone" mode skips the server. Local time is formatted with a fixed +0800 suffix,
        // passed with an offset of 0, and player data is queried directly.
        if (GameApp.Instance.Mode == "Standalone")
        {
            string now_string = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss +0800");
            int offset = 0;
            SetupServerTime(now_string, offset);
            QueryPlayerData();
        }
        else
        {
            // Cookies from an earlier session are cleared before authenticating. The dev
            // credentials are read under keys prefixed with the current AccountID, and missing
            // keys give empty strings.
            CWebCommon.ClearCookies();

            // Get normal user from local user data.
            string username = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "Username_Dev");
            string password = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "Password_Dev");

            Debug.Log("username: " + username);
            AuthByGame(username, password, string.Empty, LoginKind.Normal, (bool ok, string msg) =>
                {
                    if (ok)
                    {
                        QueryPlayerData();
                    }
                    else
                    {
                        // On failure the waiting box is closed and a connect-failure message box
                        // is stored on the manager. The guest and WeiboAPI paths handle failure
                        // the same way.
                        manager.CloseWaitingBox();
                        manager.OpenCloseMsgBox = true;
                        manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.offlineContentTable.FindString((int)CommonMsg.CONNECT_FAIL), null);
                    }
                });


           
        }
    }

    private void GuestLogin()
    {
        // The guest name is shared by every account on the device under "Username_Guest". The
        // first guest login creates it as a GUID in "N" format: 32 hex digits without hyphens. The
        // password key is prefixed with AccountID and defaults to empty.
        manager.ShowLongWaitingBox();
        if (GameApp.Instance.Mode == "Standalone")
        {
            string now_string = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss +0800");
            int offset = 0;
            SetupServerTime(now_string, offset);
            QueryPlayerData();
        }
        else
        {
            CWebCommon.ClearCookies();

            string username = PlayerPrefs.GetString("Username_Guest");

            if (string.IsNullOrEmpty(username))
            {
                username = System.Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("Username_Guest", username);
            }

            string password = PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "Password_Guest", string.Empty);

            AuthByGame(username, password, string.Empty, LoginKind.Guest, (bool ok, string msg) =>
            {
                if (ok)
                {
                    // The login kind is recorded as Guest only on a successful online login while
                    // no kind is saved for this account yet, so an existing kind is never
                    // overwritten here.
                    if (GameApp.Instance.IsOnNet && UserLoginKind == LoginKind.Undefined)
                    {
                        UserLoginKind = LoginKind.Guest;
                    }

                    QueryPlayerData();
                }
                else
                {
                    manager.CloseWaitingBox();
                    manager.OpenCloseMsgBox = true;
                    manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.offlineContentTable.FindString((int)CommonMsg.CONNECT_FAIL), null);
                }
            });
        }

    }

    // Login to server.
    private void WeiboLoginToServer(string username, string password)
    {
        // Used by GetWeiboID when an earlier WeiboLogin saved credentials. It skips the WeiboAPI
        // step and authenticates straight away.
        Debug.Log("username: " + username);
        AuthByGame(username, password, string.Empty, LoginKind.Weibo, (bool ok, string msg) =>
        {
            if (ok)
            {
                QueryPlayerData();
            }
            else
            {
                manager.CloseWaitingBox();
                manager.OpenCloseMsgBox = true;
                manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.offlineContentTable.FindString((int)CommonMsg.CONNECT_FAIL), null);
            }
        });
    }

    private void GetWeiboID()
    {
        // Auto login check whether has account.
        if (PlayerPrefs.HasKey("username") && PlayerPrefs.HasKey("password"))
        {
            // Login to server.
            WeiboLoginToServer(PlayerPrefs.GetString("username"), PlayerPrefs.GetString("password"));
        }
        else
        {
            // Login to weibo, get account and password.
            CDaemon<WeiboAPI>.Instance.Login = this.WeiboLogin;
            // The WeiboAPI result comes back through the Login callback set just above, which must
            // be assigned before WeiboLogin is called.
            CDaemon<WeiboAPI>.Instance.WeiboLogin();
        }
    }

    private void WeiboLogin()
    {
        // A uid of 0 or an empty token counts as not logged in, and the method ends here without
        // any message.
        CWebCommon.ClearCookies();

        // Check login state.
        if (CDaemon<WeiboAPI>.Instance.uid == 0 || CDaemon<WeiboAPI>.Instance.token == string.Empty)
        {
            return;
        }

        // Get user name and password.
        string username = CDaemon<WeiboAPI>.Instance.uid + "@weibo.com";
        string password = CDaemon<WeiboAPI>.Instance.token;

        // Save to unity player setting(auto login using this one).
        PlayerPrefs.SetString("username", username);
        PlayerPrefs.SetString("password", password);        
        Debug.Log("username: " + username);

        AuthByGame(username, password, string.Empty, LoginKind.Weibo, (bool ok, string msg) =>
        {
            if (ok)
            {
                QueryPlayerData();
            }
            else
            {
                manager.CloseWaitingBox();
                manager.OpenCloseMsgBox = true;
                manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.offlineContentTable.FindString((int)CommonMsg.CONNECT_FAIL), null);
            }
        });
    }

    private void BaiduLogin()
    {
        // Baidu System login
        CDaemon<BDMediator>.Instance.Initialize();
        // BDMediator handlers: success goes to _OnBDLogin with a session id, failure to
        // _OnBDLoginFail, and an account change to Main's BackToLoginPage.
        CDaemon<BDMediator>.Instance.Login();
        CDaemon<BDMediator>.Instance.OnBDLoginSucceed = _OnBDLogin;
        CDaemon<BDMediator>.Instance.OnBDLoginFail = _OnBDLoginFail;
        CDaemon<BDMediator>.Instance.OnBDLoginChange = Main.Instance.BackToLoginPage;
    }

    private void _OnBDLogin(string sSid)
    {
        Debug.Log("Login Page._OnBDLogin");

        // An empty sid restarts BaiduLogin instead of failing. A non-empty one is sent as
        // userData, with the mediator's mode in the username slot and an empty password.
        if (!string.IsNullOrEmpty(sSid))
        {
            Debug.Log("Login Page._OnBDLogin : BD login sid received");
            CWebCommon.ClearCookies();
            AuthByGame(CDaemon<BDMediator>.Instance.mode, string.Empty, sSid, LoginKind.Baidu, (bool result, string msg) =>
                {
                    Debug.Log("Login Page._OnBDLogin : BD login result = " + result);
                    if (result)
                    {
                        QueryPlayerData();
                    }
                    else
                    {
                        Debug.Log("Login Page._OnBDLogin : Login Baidu fail");
                        CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.BD_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
                    }
                });
        }
        else
        {
            BaiduLogin();
        }
    }

    private void _OnBDLoginFail(string msg)
    {
        Debug.Log("Login Page._OnBDLoginFail");

        // An empty message is taken as the player cancelling and is only logged. Any other message
        // shows the failure dialog, which leads back through BackToLoginPage on Main.
        if (string.IsNullOrEmpty(msg))
            Debug.Log("Login Page._OnBDLoginFail : cancel");
        else
        {
            Debug.Log("Login Page._OnBDLoginFail : someerror");
            CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.BD_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
        }
    }

    // First step of 360 login.
    private void QH360Login()
    {
        if(Debug.isDebugBuild)
            Debug.Log("LoginPage.QH360Login");

        // QH360Mediator callbacks: success continues in _OnQH360LoginSuccess with an access token,
        // failure in _OnQH360LoginFailure, and an account change returns to the login page.
        CDaemon<QH360Mediator>.Instance.DoLogin();
        CDaemon<QH360Mediator>.Instance.OnLoginSucceed = _OnQH360LoginSuccess;
        CDaemon<QH360Mediator>.Instance.OnLoginFail = _OnQH360LoginFailure;
        CDaemon<QH360Mediator>.Instance.OnLoginChange = Main.Instance.BackToLoginPage;
    }

    // Second step of 360 login. 
    private void _OnQH360LoginSuccess(string access_token)
    {
        if (Debug.isDebugBuild)
            Debug.Log("qh360 login success");

        manager.ShowLongWaitingBox();

        // The access token goes in the userData slot and the mediator's Mode in the username slot,
        // as in the other SDK paths. On failure the waiting box is closed before the dialog opens.
        AuthByGame(CDaemon<QH360Mediator>.Instance.Mode, string.Empty, access_token, LoginKind.QH360, (bool result, string msg) =>
            {
                if (Debug.isDebugBuild)
                    Debug.Log("LoginPage._OnQH360LoginSuccess : QH360 login result = " + result);

                if (result)     // Success.
                {
                    QueryPlayerData();
                }
                else
                {
                    if (Debug.isDebugBuild)
                        Debug.Log("LoginPage._OnQH360LoginSuccess : QH360 login failed");

                    manager.CloseWaitingBox();
                    CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.QH360_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
                }
            });
    }

    // 360错误信息回调
    private void _OnQH360LoginFailure(string msg)
    {
        Debug.Log("QH360 login failure");
        Debug.Log("LoginPage._OnQH360LoginFailure msg = " + msg);
        manager.CloseWaitingBox();
        CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.QH360_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
    }

    private void AuthByGame(string username, string password, string userData, LoginKind kind, System.Action<bool, string> callback)
    {
        // Packs the LoginKind as an int plus username, password and userData, in that order. SDK
        // paths leave password empty and pass their token as userData.
        du<int, string, string, string> webServiceData = new du<int, string, string, string>((int)kind, username, password, userData);
        // Request login from server.
        WebService.CWebService.Request("login/login", webServiceData, delegate(WebService.CWebServiceResult result)
        {
            // Exactly one of four outcomes follows. Only the transport-error case and the normal
            // case call callback. A version mismatch or a frozen account shows its own message box
            // instead, and the caller's callback does not run.
            if (result.IsError)
            {
                Debug.LogError("AuthByGame Error: " + result.Error);
                callback(false, result.Error);
            }
            else if (!CheckVersion(result))
            {
                UpdateVersion();
            }
            else if (IsFreezed(result))
            {
                HandleFreezedUser();
            }
            else
            {
                // if login success, store login info
                bool success = result.jsonValue.Get<bool>("result", false);
                int accountId = result.jsonValue.Get<int>("account_id", 0);
                string playerCookie = result.jsonValue.Get<string>("msg", string.Empty);
                string account_cookie = result.jsonValue.Get<string>("accinfo", string.Empty);
                
                if (success)
                {
                    string now = result.jsonValue.Get<string>("now");
                    int utcOffset = result.jsonValue.Get<int>("utcOffset");
                    SetupServerTime(now, utcOffset);

                    if (account_cookie != string.Empty)
                        playerCookie = playerCookie + ";" + account_cookie;
                }
                else
                {
                    Debug.LogError("AuthByGame Error: " + playerCookie);
                }

                callback(success, playerCookie);
            }
        });
    }

    private void SetupServerTime(string time_string, int offset)
    {

        DateTimeOffset now;
        // When parsing fails, TryParse leaves now at default(DateTimeOffset), and ServerTime is
        // initialized with that value after the error log. offset is in whole hours, so 8 becomes
        // a TimeSpan of 8 hours.
        if (!DateTimeOffset.TryParse(time_string, out now))
        {
            Debug.LogError("Failed to parse server time!!!! " + time_string);
        }

        TimeSpan os = TimeSpan.FromHours(offset);
        ServerTime.Initialize(now, os);

        Debug.Log("Server Now : " + ServerTime.Now.ToString());
        Debug.Log("Client Now : " + ClientTime.Now.ToString());
    }

    private void UCLogin()
    {
        // Callbacks are set before UCMediator.Login, so a result is routed even if it arrives
        // during the call.
        CDaemon<UCMediator>.Instance.OnLoginSucceed = _UCLogin;
        CDaemon<UCMediator>.Instance.OnLoginFail = _UCLoginFail;
        CDaemon<UCMediator>.Instance.Login();
    }

    private void _UCLogin(string sSid)
    {
        // As in the BDMediator path, an empty sid restarts UCLogin. A non-empty sid authenticates
        // with the mediator's ModeString as the username.
        if (!string.IsNullOrEmpty(sSid))
        {
            Debug.Log("UC Sid received");
            CWebCommon.ClearCookies();
            AuthByGame(CDaemon<UCMediator>.Instance.ModeString, string.Empty, sSid, LoginKind.UC, (bool ok, string msg) =>
            {
                Debug.Log("AuthByGame ok = " + ok);
                if (ok)
                {
                    QueryPlayerData();
                }
                else
                {
                    manager.CloseWaitingBox();
                    CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.UC_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
                }
            });
        }
        else
        {
            UCLogin();
        }
    }

    private void _UCLoginFail(string errorMsg)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("UCLoginFail msg = " + errorMsg);
        }

        manager.CloseWaitingBox();
        CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.UC_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
    }

    public void runSCFun()
    {
        Debug.Log("================== runSCFun =============");
        // Called from outside this class to mark initialization as finished. It locks the panel
        // when a guest name is saved, sets initOK, queues PNG downloads, and then runs any stored
        // player-enter reply.
        if (PlayerPrefs.HasKey("Username_Guest") && panel != null)
        {
            panel.GetComponent<LoginPagePanel>().isLock = true;
        }

        initOK = true;

        DownloadAgent DA = gameObject.AddComponent<DownloadAgent>();
        List<string> pngList = new List<string>();
        // Seven names are queued: the rank atlas, F4_ItemAtlas_01 through _05 from i = 1 to 5, and
        // the menu title. Each is also registered in DownLoadManager's PNG dictionary.
        pngList.Add("F4_RankIconAtlas");
        for (int i = 1; i < 6; i++)
        {
            pngList.Add("F4_ItemAtlas_0" + i.ToString());
        }
        pngList.Add("F4_menu_title_02");

        for (int i = 0; i < pngList.Count; i++)
        {
            DA.Download(pngList[i], null, null, WebAsync.DType.Png, "LoginPage");
            DownLoadManager.Instance.addCatchPngDic(pngList[i]);
        }

        RunSCPlayerEnter();
    }

    public void RunSCPlayerEnter()
    {
        Debug.Log("RunSCPlayerEnter");
        // The coroutine runs RunPlayerEnter after its yield, even with a wait of 0. If
        // PlayerEnterMsg is still null, RunPlayerEnter does nothing, and OnPlayerEnter runs it
        // once the reply arrives.
        StartCoroutine(RunPlayerEnterProcess(0f));
    }

    private IEnumerator RunPlayerEnterProcess(float wt)
    {
        // Wait until waiting time passed
        yield return new WaitForSeconds(wt);
        RunPlayerEnter(PlayerEnterMsg);
    }

    private void OnPlayerEnter(WebMsg msg)
    {
        Debug.Log("================== OnPlayerEnter =============");        
        // Handshake with runSCFun: the reply is always stored, and acted on now only if initOK is
        // already set; otherwise runSCFun picks up PlayerEnterMsg later.
        PlayerEnterMsg = msg;
        if (initOK)
        {
            RunSCPlayerEnter();
        }
    }


    private void RunPlayerEnter(WebMsg msg)
    {
        Debug.Log("Player Enter");

        // A null message, or one that is not a GetPlayerMsg, is ignored. An error closes the
        // waiting box and shows a connect-failure box. A player whose m_Exists is false goes to
        // CreateRolePage. An existing player saves its AccountId key and starts every queued task.
        if (msg != null)
        {
            GetPlayerMsg player_msg = msg as GetPlayerMsg;
            if (player_msg != null)
            {
                if (player_msg.ErrorCode != ErrorCode.None)
                {
                    manager.CloseWaitingBox();
                    manager.OpenCloseMsgBox = true;
                    manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.offlineContentTable.FindString((int)CommonMsg.CONNECT_FAIL), null);
                    return;
                }

                if (player_msg.m_Exists == false)
                {
                    manager.PopPage();
                    createRolePage = manager.PushPage( "CreateRolePage") as CreateRolePage;
                }
                else
                {
                    if( GameApp.Instance.IsUnityGame )
                    {
                        // roleInfo is filled from SelfData with zone 1 and an empty zone name, and
                        // the same values are logged.
                        JSONObject roleInfo = new JSONObject();
                        roleInfo.AddField( "roldId" , GameApp.Instance.SelfData.AccountID.ToString() );    
                        roleInfo.AddField( "roleName" , GameApp.Instance.SelfData.Name );
                        roleInfo.AddField("roleLevel" , GameApp.Instance.SelfData.Level.ToString() );
                        roleInfo.AddField( "zoneId" , 1 );
                        roleInfo.AddField( "zoneName" , "" );
                        Debug.Log(String.Format("UC Login roldId:{0}, roleName:{1}, roleLevel:{2}" , GameApp.Instance.SelfData.AccountID , GameApp.Instance.SelfData.Name , GameApp.Instance.SelfData.Level) );
                    }
                    PlayerPrefs.SetString(GameApp.Instance.SelfData.AccountID + "AccountId", GameApp.Instance.SelfData.AccountID.ToString());
                    Debug.Log("accountID:" + PlayerPrefs.GetString(GameApp.Instance.SelfData.AccountID + "AccountId", string.Empty));
                    WorkAllTasks();
                }
            }
        }
    }

    private void SetupTasks()
    {
        // Seven requests are registered, each keyed by the action URL its reply carries. Only
        // "chat/GetUnlockIdolList" has a different callback, which can add the "chat/CheckChat"
        // and "chat/LoadChat" tasks later.
        MessageHandler msgHandler = GameApp.Instance.MsgHandler;
        LoginPage loginPage = this;
        taskMap = new Dictionary<String, Task>();

        taskMap.Add("player/getCardAlbum", 
            new Task(msgHandler.GetCardAlbum, OnTaskDone));

        taskMap.Add("activity_vote/get", 
            new Task(msgHandler.GetAvaliableActivities, OnTaskDone));

        taskMap.Add("mail/inbox", 
            new Task(msgHandler.GetPersonalInbox, OnTaskDone));

        taskMap.Add("player/getSettings",
            new Task(msgHandler.GetSettings, OnTaskDone));

        taskMap.Add("player/GetLoginReward",
            new Task(msgHandler.GetLoginReward, OnTaskDone));

        taskMap.Add("chat/GetUnlockIdolList",
            new Task(msgHandler.GetUnlockIdolList, OnGetUnlockIdolListTaskDone));

        taskMap.Add( "gacha/getFreeGachaTime" ,
            new Task( msgHandler.GetFreeGachaTime , OnTaskDone ) );
    }

    private void WorkAllTasks()
    {
        try
        {
            // A Dictionary enumerator throws InvalidOperationException if the map changes during
            // the loop. That happens if a callback runs inside Work and adds a chat task; the
            // exception is then logged and the loop ends.
            foreach (Task task in taskMap.Values)
            {
                task.Work();
            }
        }
        catch (System.InvalidOperationException e)
        {
            Debug.Log(e.ToString());
        }
    }

    private void ResetAllTasks()       
    {
        // Sets every task back to Undefined, so CheckAllTasks treats all of them as pending.
        foreach (Task task in taskMap.Values)
        {
            task.Status = Task.StatusKind.Undefined;
        }
    }

    /// <summary>
    /// Returns false at the first Undefined task, because a reply is still pending. error is
    /// meaningful only when the result is true, and then reports whether any task Failed. Statuses
    /// Succeeded, Failed, Undefined give false; Succeeded, Failed give true with error true.
    /// </summary>
    private bool CheckAllTasks(ref bool error)
    {
        error = false;

        bool isDone = true;
        foreach (Task task in taskMap.Values)
        {
            if (task.Status == Task.StatusKind.Undefined)
            {
                isDone = false;
                break;
            }

            if (task.Status == Task.StatusKind.Failed)
            {
                error = true;
            }
        }

        return isDone;
    }

    public void RunSCTaskDone()
    {
        Debug.Log("RunSCTaskDone");
         // Sets useTaskDone and, after one second, replays the last stored TaskDoneMsg through
         // RunTaskDone.
         useTaskDone = true;
        StartCoroutine(RunTaskDoneProcess(1f));
    }
    
    private IEnumerator RunTaskDoneProcess(float wt)
    {
        // Wait until waiting time passed
        yield return new WaitForSeconds(wt);
        RunTaskDone(TaskDoneMsg);
    }

    private void OnTaskDone( WebMsg msg )
    {
        Debug.Log("================== OnTaskDone =============");        
        // Only the most recent reply is kept in TaskDoneMsg. It is processed at once when initOK
        // is set.
        TaskDoneMsg = msg;
        if (initOK)
        {
            RunTaskDone(TaskDoneMsg);
        }
    }

    private void OnGetUnlockIdolListTaskDone(WebMsg msg)
    {
        Debug.Log("================== OnGetUnlockIdolListTaskDone =============");        
        MessageHandler msgHandler = GameApp.Instance.MsgHandler;

        // When SelfData.CheckChat is set, a "chat/CheckChat" task is added once and started. It is
        // added before RunTaskDone below, so CheckAllTasks sees a pending task and login cannot
        // complete until that reply also arrives.
        if (GameApp.Instance.SelfData.CheckChat)
        {
            try
            {
                Task checkChatTask = new Task(msgHandler.CheckChat, OnGetCheckChatDone);
                if (taskMap.ContainsKey("chat/CheckChat") == false)
                {
                    taskMap.Add("chat/CheckChat", checkChatTask);
                    checkChatTask.Work();
                }
            }
            catch (System.InvalidOperationException e)
            {
                Debug.Log(e.ToString());
            }
        }

        TaskDoneMsg = msg;
        if (initOK)
        {
            RunTaskDone(TaskDoneMsg);
        }
    }

    private void OnGetCheckChatDone(WebMsg msg)
    {
        Debug.Log("================== OnGetUnlockIdolListTaskDone =============");
        CheckChat checkChat = (CheckChat)msg;
        // The reply is cast directly to CheckChat. If m_result is false with no error,
        // "chat/LoadChat" is added and started before CheckChat is marked done, so completion also
        // waits for LoadChat, whose reply goes through OnTaskDone.
        if (!checkChat.m_result && checkChat.ErrorCode == ErrorCode.None)
        {
            try
            {
                MessageHandler msgHandler = GameApp.Instance.MsgHandler;
                Task getLoadChatTask = new Task(msgHandler.LoadChat, OnTaskDone);
                taskMap.Add("chat/LoadChat", getLoadChatTask);
                getLoadChatTask.Work();
            }
            catch (System.InvalidOperationException e)
            {
                Debug.Log(e.ToString());
            }
        }

        TaskDoneMsg = msg;
        if (initOK)
        {
            RunTaskDone(TaskDoneMsg);
        }
    }


    private void RunTaskDone(WebMsg msg)
    {
        Debug.Log("================== RunTaskDone =============");        
        // The reply's ActionUrl selects the task. Any error code marks it Failed, otherwise
        // Succeeded. Nothing more happens until every task has a status.
        taskMap[msg.ActionUrl].Status = msg.ErrorCode == ErrorCode.None ? Task.StatusKind.Succeeded : Task.StatusKind.Failed;

        bool isError = false;
        if (!CheckAllTasks(ref isError))
        {
            return;
        }        

        // When every task has answered but one failed, only a log is written and the page stays as
        // it is.
        if (isError)
        {
            Debug.Log("Error Msg: " + msg.MsgName);
            Debug.Log("OnTaskDone error");
        }
        else
        {
            // Success drops taskMap, turns off error-by-callback handling, fades in the main
            // music, and pops this page. The next page is chosen from the tutorial progress value
            // under PFKey, which defaults to 1.
            taskMap.Clear();
            taskMap = null;

            GameApp.Instance.MsgHandler.HandleErrorByCallback = false;
            Debug.Log("DayPassPage");

            GameAudioManager.FadeTo(1f, "Sound/Music/Main");
            manager.PopPage();

            // Ranges are tested in order, so 6 falls into the 3 to 6 branch. A value of 8 is
            // rewritten to 10 and starts the idol teaching; at the next login, 10 lands in the 10
            // to 13 branch and stays 10. Untested values such as 0, 17 or 19 reach the final else,
            // which also clears IsNewPlayer.
            if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) == 1)        // 剛開啟遊戲
            {
                // New teach.
                // Select the Idol with AVG.
                PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 1);
                manager.PushPage("FirstSelectIdolPage");
                DestroyImmediate(manager.LoadingObj);
                manager.CloseWaitingBox();
            }
            else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) == 2)   // 有第二次隨機發卡牌但沒跑完
            {
                // The AVG teaching mode receives the idol chosen earlier and AVGEnd, which sets
                // progress to 3 and opens the main and menu pages when it ends.
                TeachScript.teachScript.OpenAVGTeachMode(
                    manager,
                    PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol"),
                    this.AVGEnd
                    );
                manager.CloseWaitingBox();
            }
            else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) >= 3 && PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) <= 6)
            {
                VoiceAssetPreLoader.Instance.StartLoadIdolIntroduce(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0));
                PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 3);
                manager.PushPage("MainPage");
                manager.PushPage("MenuPage");
            }
            else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) >= 6 && PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) <= 9)
            {
                VoiceAssetPreLoader.Instance.StartLoadIdolIntroduce(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0));
                PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 10);
                manager.PushPage("MainPage");
                manager.PushPage("MenuPage");
                TeachScript.teachScript.CallIdolTeaching();
            }
            else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) >= 10 && PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) <= 13)
            {
                VoiceAssetPreLoader.Instance.StartLoadIdolIntroduce(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0));
                PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 10);
                manager.PushPage("MainPage");
                manager.PushPage("MenuPage");
            }
            else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) >= 14 && PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) <= 16)
            {
                VoiceAssetPreLoader.Instance.StartLoadIdolIntroduce(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0));
                PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 16);
                manager.PushPage("MainPage");
                manager.PushPage("MenuPage");
            }
            else if (PlayerPrefs.GetInt(TeachScript.teachScript.PFKey, 1) == 18)  // 社長機已經出現
            {
                TeachScript.teachScript.ClearTeachData(PlayerPrefs.GetInt(GameApp.Instance.SelfData.AccountID + "FirstSelectIdol", 0));
                // The entry at index 7 of LoginRewardGotItemList decides the next page. If it is
                // set, LoginGiftPage opens with ShowMainPage as its close callback; otherwise the
                // main and menu pages open directly.
                if (GameApp.Instance.SelfData.LoginRewardGotItemList[7])
                {
                    LoginGiftPage loginGiftPage = manager.PushPage("LoginGiftPage") as LoginGiftPage;
                    loginGiftPage.m_OnClosePage = ShowMainPage;
                }
                else
                {
                    manager.PushPage("MainPage");
                    manager.PushPage("MenuPage");
                }
            }
            else
            {
                if (GameApp.Instance.SelfData.LoginRewardGotItemList[7])
                {
                    LoginGiftPage loginGiftPage = manager.PushPage("LoginGiftPage") as LoginGiftPage;
                    loginGiftPage.m_OnClosePage = ShowMainPage;
                }
                else
                {
                    manager.PushPage("MainPage");
                    manager.PushPage("MenuPage");
                }

                GameApp.Instance.SelfData.IsNewPlayer = false;
            }

            // These steps run after whichever branch of the routing above was taken.
            DayPassPage.ResetCurrentDay();

            // Initialize idol call manager.
            CDaemon<IdolCallManager>.Instance.Initialize();

            if (GameApp.Instance.Platform == PlatformKind.Unity)
            {
                CDaemon<UnityMediator>.Instance.SubmitGameInfo();
            }

            _InitalizeUmegGameAnalytics();
        }
    }

    private void _InitalizeUmegGameAnalytics()
    {
        // The analytics channel is the fixed "AppStore" on iPhone players and the UnityMediator's
        // ChannelName everywhere else.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UMGameAnalyticsFunction.StartWithAppKeyAndChannelId("AppStore");
        }
        else
        {
            UMGameAnalyticsFunction.StartWithAppKeyAndChannelId(CDaemon<UnityMediator>.Instance.ChannelName);
        }
    }

    private void AVGEnd()
    {
        // End callback from OpenAVGTeachMode. Setting progress to 3 matches the 3 to 6 branch, so
        // later logins go straight to the main and menu pages.
        PlayerPrefs.SetInt(TeachScript.teachScript.PFKey, 3);
        manager.PushPage("MainPage");
        manager.PushPage("MenuPage");
    }

    private void QueryPlayerData()
    {
        // The listener is set before GetPlayer so that the reply reaches OnPlayerEnter.
        GameApp.Instance.MsgHandler.Listener.OnPlayerEnter = OnPlayerEnter;
        GameApp.Instance.MsgHandler.GetPlayer(0);

        // Each online lottery id gets a "LotteryFreeTime" key holding the current local time
        // string, but only when that key is empty or missing; existing times are kept.
        for (int i = 0; i < CommonData.Instance.cashaponGroup.Get_OnLineLottery().Count; i++)
        {
            if (PlayerPrefs.GetString("LotteryFreeTime" + CommonData.Instance.cashaponGroup.Get_OnLineLottery()[i]) == string.Empty)
            {
                PlayerPrefs.SetString("LotteryFreeTime" + CommonData.Instance.cashaponGroup.Get_OnLineLottery()[i], DateTime.Now.ToString());
            }
        }
    }

    /// <summary>
    /// Check version until login is successful.
    /// </summary>
    /// <param name="rslt">Rslt.</param>
    private bool CheckVersion(WebService.CWebServiceResult rslt)
    {
        // A missing errorcode reads as 0. Only an exact match with the VERSION code makes this
        // return false.
        int version_error_code = rslt.jsonValue.Get<int>("errorcode", 0);
        if (version_error_code == (int)WebProtocol.errorCode.VERSION)
        {
            return false;
        }

        return true;
    }

    private void UpdateVersion()
    {
        // Closes the waiting box and opens the update message box, whose action targets
        // ShowAppPage on this object by name.
        manager.CloseWaitingBox();
        string title = CommonData.Instance.uiContentTable.FindString((int)ConfirmText.UPDATE_TITLE);
        string info = CommonData.Instance.uiContentTable.FindString((int)ConfirmText.UPDATE_INFO);

        manager.OpenCloseMsgBox = true;
        manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, title, info, gameObject, "ShowAppPage", true);
    }
    
    private void ShowAppPage()
    {
        GameApp.Instance.ShowAppPage();
    }


    private bool IsFreezed(WebService.CWebServiceResult rslt)
    {
        string msg = rslt.jsonValue.Get<string>("msg", string.Empty);
        // Only the exact "msg" value "freezed" counts. AuthByGame then skips the caller's callback
        // and calls HandleFreezedUser.
        if ( msg == "freezed" )
        {
            return true;
        }

        return false;
    }

    private void HandleFreezedUser()
    {
        UIMessageBoxInfo info = new UIMessageBoxInfo();
        info.title = CommonData.Instance.offlineContentTable.FindString((int)NonConnect.NIC_RETURN_NO);
        info.infomation = CommonData.Instance.offlineContentTable.FindString((int)NonConnect.NIC_RETURN_TO_LOGIN);
        info.infoPivot = UIWidget.Pivot.Top;
        info.okString = CommonData.Instance.offlineContentTable.FindString((int)NonConnect.NIC_RETURN_TO_LOGIN);

        Debug.Log("HandleFreezedUser ");
        // The banned-account box uses BackToLoginPage on Main as its action, after the waiting box
        // is closed.
        manager.CloseWaitingBox();
        manager.OpenCloseMsgBox = true;
        manager.uiMessageBox = CDaemon<CUIManager>.Instance.UIMessage(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.ACCOUNT_BANNED), Main.Instance.gameObject, "BackToLoginPage");
    }

    private void RequestPublicInfo(System.Action<WebService.CWebServiceResult> callback)
    {
        // "revision" and "operator" are always sent; "channel" is added only when the mediator's
        // name is neither empty nor "unknown". The GET goes to PortalURL plus "status/publicInfo".
        // The reply text and error are wrapped in a CWebServiceResult, so the caller reads it like
        // other service results.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("revision", ServerInterface.Version());
        param.Add("operator", GameApp.Instance.Platform.ToString());
        if (!string.IsNullOrEmpty(CDaemon<UnityMediator>.Instance.ChannelName) && CDaemon<UnityMediator>.Instance.ChannelName != "unknown")
        {
            param.Add("channel", CDaemon<UnityMediator>.Instance.ChannelName);
        }

        string taskURL = GameApp.Instance.PortalURL + "status/publicInfo";
        
        WebProtocol.CHttp.Request(typeof(WebProtocol.CHttpImp_WWW)
            , taskURL
            , param
            , "GET"
            , "isbr"
            , true // autoDecode
            , (resp) =>
            {
                WebService.CWebServiceResult result = new WebService.CWebServiceResult(resp.respText, resp.error, null);
                callback(result) ;
            }
            , null
            , null);
    }

    private void DisplayMaintain(string maintain_time, string maintain_url)
    {
        manager.CloseWaitingBox();
        
        // The maintenance notice is a WaitingBox under panel with a blank title and the
        // maintenance text from the offline table, moved to z -1200.
        GameObject go = WaitingBox.UIWaiting(panel);

        go.GetComponent<WaitingBox>().Title.text = string.Empty;
        go.GetComponent<WaitingBox>().Info.text = CommonData.Instance.offlineContentTable.FindString((int)GeneralConstString.MAINTAIN_SERVICE);
        go.transform.localPosition = new Vector3(0, 0, -1200);
    }

    private void CheckServerStatus()
    {
        RequestPublicInfo((response) =>
        {
            // A failed request only logs a warning. _StartProcess is not called, so the login flow
            // does not continue from this call.
            if (response.IsError)
            {
                Debug.LogWarning("Failed to download public info. " + response.ToString());
            }
            else
            {
               bool is_maintain = response.jsonValue.Get<bool>("maintain", false);
                if (is_maintain)
                {
                   string maintain_time = response.jsonValue.Get<string>("maintain_time", string.Empty);
                   string maintain_url = response.jsonValue.Get<string>("maintain_url", string.Empty);
                    DisplayMaintain(maintain_time, maintain_url);
                }
                else
                {
                    // Empty or missing URLs leave the current asset and game URLs unchanged; the
                    // asset URL is also saved in OriAssetUrl. _StartProcess then starts the
                    // downloads with these URLs in place.
                    string assetURL = response.jsonValue.Get<string>("asset_url", string.Empty);
                    if (!string.IsNullOrEmpty(assetURL))
                    {
                        GameApp.Instance.SetAssetUrl(assetURL);
                        GameApp.Instance.OriAssetUrl = assetURL;
                    }

                    string gameURL = response.jsonValue.Get<string>("game_url", string.Empty);
                    if (!string.IsNullOrEmpty(gameURL))
                    {
                        GameApp.Instance.SetGameUrl(gameURL);
                    }

                    _StartProcess();
                }

            }
        });


    }

    private void UCLoginFunction()
    {
        if (GameApp.Instance.Mode == "Standlone")
        {
            return;
        }

        ProceedLogin(UCLogin);
    }

    private void UnityLoginFunction()
    {
        if (GameApp.Instance.Mode == "Standlone")
        {
            return;
        }

        ProceedLogin(UnityLogin);
    }

    private void UnityLogin()
    {
        CDaemon<UnityMediator>.Instance.OnLoginSucceed = _UnityLoginSuccess;
        CDaemon<UnityMediator>.Instance.OnLoginFail = _UnityLoginFailure;

        // When the SDK has no session, UnityMediator.Login starts and its result returns through
        // the callbacks above. With a session, the access token and channel name are serialized to
        // JSON and passed straight to _UnityLoginSuccess, as if the SDK had just answered.
        if (!CDaemon<UnityMediator>.Instance.IsLogin)
        {
            // Call sdk to login
            CDaemon<UnityMediator>.Instance.Login();
        }
        else
        {
            // Login to server.
            Dictionary<string , string> param = new Dictionary<string , string>();
            param.Add("sid", CDaemon<UnityMediator>.Instance.UserInfo.AccessToken);
            param.Add("channelName", CDaemon<UnityMediator>.Instance.ChannelName );

            string paramStr = MiniJSON.Json.Serialize(param);
            _UnityLoginSuccess(paramStr );
        }


    }

    private void _UnityLoginSuccess(string jsonStr)
    {
          Debug.Log("Verify unity login");

        // The JSON is sent as Base64 of its UTF-8 bytes; "{}" becomes "e30=". The first time,
        // "UnityLogin" is set to a flag so that _autoLogin tries this path on later starts.
        jsonStr = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(jsonStr));

        string forAuto = PlayerPrefs.GetString("UnityLogin");

        if(string.IsNullOrEmpty(forAuto))
        {
            PlayerPrefs.SetString( "UnityLogin" , "autoflag" );
        }

        manager.ShowLongWaitingBox();
        
        AuthByGame(CDaemon<UnityMediator>.Instance.ModeString
                    , string.Empty
                    , jsonStr
                    , LoginKind.Unity
                    , (bool result , string msg) => {
                        Debug.Log( "LoginPage._UnityLoginSuccess : result = " + result);
                        if( result ){
                            QueryPlayerData();
                        }else{
                            Debug.Log( "LoginPage._UnityLoginSuccess : login failed" );
                            // A rejected login goes through _UnityLoginFailure, which closes the
                            // waiting box and shows the failure dialog leading back to the login
                            // page.
                            _UnityLoginFailure("verify sid failed");
                        }
                    });
    }

    private void _UnityLoginFailure( string msg )
    {
        Debug.Log("_UnityLoginFailure.login failed msg = " + msg);
          manager.CloseWaitingBox();
        CDaemon<CUIManager>.Instance.UIDialog(panel.transform, CommonData.Instance.uiContentTable.FindString((int)ConfirmText.UC_LOGIN_FAIL), Main.Instance.gameObject, "BackToLoginPage");
    }
}
