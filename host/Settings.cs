using System;
using System.Collections.Generic;
using System.IO;

namespace Host
{
    /// <summary>
    /// What the first scene gives Main, and where the host reads its commands from, taken from
    /// the command line:
    /// --mode Standalone|Online, --game-url URL, --asset-url URL, --portal-url URL, --portal,
    /// --bundles, --mail, --flag NAME (a feature flag of GameApp.Flags; may repeat), --persistent DIR,
    /// and the name of a script file.
    /// </summary>
    public class Settings
    {
        public string Mode = "Standalone";
        public string GameURL = string.Empty;
        public string AssetURL = null;
        public string PortalURL = string.Empty;
        public bool PortalEnable = false;
        public bool BundleSwitch = false;
        public bool MailSwitch = false;
        public List<string> Flags = new List<string>();
        public string PersistentPath = null;
        public string ScriptFile = null;

        public static Settings Parse(string[] args)
        {
            Settings settings = new Settings();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--mode": settings.Mode = args[++i]; break;
                    case "--game-url": settings.GameURL = args[++i]; break;
                    case "--asset-url": settings.AssetURL = args[++i]; break;
                    case "--portal-url": settings.PortalURL = args[++i]; break;
                    case "--portal": settings.PortalEnable = true; break;
                    case "--bundles": settings.BundleSwitch = true; break;
                    case "--mail": settings.MailSwitch = true; break;
                    case "--flag": settings.Flags.Add(args[++i]); break;
                    case "--persistent": settings.PersistentPath = args[++i]; break;
                    default:
                        if (args[i].StartsWith("--"))
                            throw new ArgumentException("unknown option " + args[i]);
                        settings.ScriptFile = args[i];
                        break;
                }
            }
            return settings;
        }

        /// <summary>
        /// The asset URL, by default the file:// URL of stubs/cdn/, found by looking up from the
        /// working directory. It ends with '/'.
        /// </summary>
        public string GetAssetURL()
        {
            if (AssetURL != null)
                return AssetURL;
            for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string cdn = Path.Combine(dir.FullName, "stubs", "cdn");
                if (Directory.Exists(cdn))
                    return new Uri(cdn + Path.DirectorySeparatorChar).AbsoluteUri;
            }
            throw new DirectoryNotFoundException("stubs/cdn not found above " + Directory.GetCurrentDirectory());
        }
    }
}
