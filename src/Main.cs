using UnityEngine;
using System.Collections.Generic;
using Game;

/// <summary>
/// Sits in the first scene and starts the game. It holds the scene's settings, makes GameApp from
/// them in Awake, and in Start sets up the page manager with the root panel and pushes the login
/// page, whose Start then loads the tables and logs in.
/// </summary>
public class Main : MonoBehaviour
{
    public static Main Instance;

    // When true, picking an idol on the idol pages adds it to the player's idols instead of
    // opening it.
    public static bool AddNewIdol = false;

    // Settings of the scene.
    public string Mode = "Standalone";
    public PlatformKind Platform = PlatformKind.GooglePlay;
    public string GameURL = string.Empty;
    public string AssetURL = string.Empty;
    public string PortalURL = string.Empty;
    public bool PortalEnable = false;
    public bool BundleSwitch = false;
    public bool IsAssetBundleEnabled = false;
    public bool MailSwitch = false;
    public string[] Flags = new string[0];

    // Objects of the scene.
    public UIPageManager PageManager;
    public UIPanel RootPanel;

    public LoginPage myLogin;

    private void Awake()
    {
        Instance = this;

        GameApp app = new GameApp(Mode, Platform, GameURL, AssetURL, PortalURL);
        app.PortalEnable = PortalEnable;
        app.BundleSwitch = BundleSwitch;
        app.IsAssetBundleEnabled = IsAssetBundleEnabled;
        app.MailSwitch = MailSwitch;
        foreach (string flag in Flags)
            app.Flags.Add(flag);
        app.MsgHandler.ShowErrorDialog = ShowErrorDialog;
    }

    /// <summary>
    /// The network error dialog of the message handler, on the root panel.
    /// </summary>
    private UIMessageBox ShowErrorDialog(UIMessageBoxInfo info, params System.Action[] callbacks)
    {
        return UIMessageBox.Show(info, RootPanel, callbacks);
    }

    private void Start()
    {
        PageManager.Initialize(new string[] { "LoginPage" }, RootPanel);
        myLogin = PageManager.PushPage("LoginPage") as LoginPage;
    }

    /// <summary>
    /// Parses each downloaded table from the text asset the download agent stored under the
    /// table's bare name ("Table/Favor" is stored as "Favor").
    /// </summary>
    public void RunParseText(List<GUtTable> tables)
    {
        foreach (GUtTable t in tables)
        {
            TextAsset content;
            if (DownLoadManager.Instance.TableDic.TryGetValue(t.FileName.Split('/')[1], out content))
            {
                t.ParseText(content.text);
            }
            else
            {
                Debug.Log("Failed to load table " + t.FileName);
            }
        }
    }

    /// <summary>
    /// Called each time tables have been read: from then on the game may talk to the server.
    /// </summary>
    public void RunCansExitFun()
    {
        GameApp.Instance.Initialized = true;
    }

    /// <summary>
    /// Logs out and shows the login page again, over the root page alone. Dialogs send this
    /// message with a ResultPacket, closing message boxes send it bare, and the channel SDKs call
    /// it with a string.
    /// </summary>
    public void BackToLoginPage()
    {
        GameApp.Instance.MsgHandler.Logout();
        GameApp.Instance.SelfData = new PlayerData();
        PageManager.CloseWaitingBox();
        while (PageManager.Peek().Name != "_ROOT_")
        {
            PageManager.PopPage();
        }
        myLogin = PageManager.PushPage("LoginPage") as LoginPage;
    }

    public void BackToLoginPage(ResultPacket packet)
    {
        BackToLoginPage();
    }

    public void BackToLoginPage(string msg)
    {
        BackToLoginPage();
    }

    public void DoWhenApplicationQuit()
    {
        GameApp.Instance.MsgHandler.Logout();
        PlayerPrefs.Save();
    }
}
