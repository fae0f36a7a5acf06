using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The application: the settings the first scene gave Main (mode, platform, URLs, switches),
    /// the player's data, the activity data and the message handler every page sends through.
    /// Main creates it in Awake, before the first page is pushed.
    /// </summary>
    public sealed class GameApp
    {
        private static GameApp m_Instance = null;

        private string m_Mode;
        private PlatformKind m_Platform;
        private string m_AssetURL;
        private string m_OriAssetUrl;
        private string m_PortalURL;
        private bool m_PortalEnable;
        private bool m_BundleSwitch;
        private bool m_IsAssetBundleEnabled;
        private bool m_MailSwitch;
        private bool m_Initialized = false;

        private HashSet<string> m_Flags = new HashSet<string>();
        private PlayerData m_SelfData = new PlayerData();
        private ActivityData m_ActivityData = new ActivityData();
        private MessageHandler m_MsgHandler;

        /// <summary>
        /// The new instance replaces any earlier one as Instance. Errors go to the callbacks until
        /// the login finishes (LoginPage switches HandleErrorByCallback off then), so that a failed
        /// login step reaches the login page instead of an error dialog.
        /// </summary>
        public GameApp(string mode, PlatformKind platform, string gameURL, string assetURL, string portalURL)
        {
            m_Mode = mode;
            m_Platform = platform;
            m_AssetURL = assetURL;
            m_OriAssetUrl = assetURL;
            m_PortalURL = portalURL;
            m_MsgHandler = new MessageHandler(gameURL);
            m_MsgHandler.HandleErrorByCallback = true;

            m_Instance = this;
        }

        public static GameApp Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// "Standalone" sends every message to the local VirtualServerApp; anything else goes online.
        /// </summary>
        public string Mode
        {
            get { return m_Mode; }
        }

        public PlatformKind Platform
        {
            get { return m_Platform; }
        }

        public HashSet<string> Flags
        {
            get { return m_Flags; }
        }

        public PlayerData SelfData
        {
            get { return m_SelfData; }
            set { m_SelfData = value; }
        }

        public ActivityData ActivityData
        {
            get { return m_ActivityData; }
        }

        public MessageHandler MsgHandler
        {
            get { return m_MsgHandler; }
        }

        public bool IsOnNet
        {
            get { return m_Mode != "Standalone"; }
        }

        public bool IsUnityGame
        {
            get { return m_Platform == PlatformKind.Unity; }
        }

        /// <summary>
        /// True once the tables are read (Main.RunCansExitFun).
        /// </summary>
        public bool Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }

        /// <summary>
        /// The asset bundle base (assetMap.txt, bundleTable.txt), ending with '/'.
        /// </summary>
        public string AssetURL
        {
            get { return m_AssetURL; }
        }

        public string OriAssetUrl
        {
            set { m_OriAssetUrl = value; }
        }

        public string PortalURL
        {
            get { return m_PortalURL; }
        }

        public bool PortalEnable
        {
            get { return m_PortalEnable; }
            set { m_PortalEnable = value; }
        }

        /// <summary>
        /// True: the tables are downloaded; false: they come from the local resources.
        /// </summary>
        public bool BundleSwitch
        {
            get { return m_BundleSwitch; }
            set { m_BundleSwitch = value; }
        }

        public bool IsAssetBundleEnabled
        {
            get { return m_IsAssetBundleEnabled; }
            set { m_IsAssetBundleEnabled = value; }
        }

        public bool MailSwitch
        {
            get { return m_MailSwitch; }
            set { m_MailSwitch = value; }
        }

        /// <summary>
        /// The asset server's base, under which "pictures/" and "Android/" lie, ending with '/'.
        /// </summary>
        public string GetOriginAssetUrl()
        {
            return m_OriAssetUrl;
        }

        public void SetAssetUrl(string url)
        {
            m_AssetURL = url;
        }

        public void SetGameUrl(string url)
        {
            m_MsgHandler.BaseURL = url;
        }

        /// <summary>
        /// Ends the session and goes back to the login page.
        /// </summary>
        public void BackToLogin()
        {
            Main.Instance.BackToLoginPage();
        }

        /// <summary>
        /// Opens the store page of the game, where a newer version can be had.
        /// </summary>
        public void ShowAppPage()
        {
            Application.OpenURL(CommonData.Instance.GameSettings.Get("ReviewLink").GetField("DEFAULT").str);
        }
    }
}
