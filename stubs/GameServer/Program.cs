// Stand-in for the game's online server (its portal and its game server), which is not available
// here: a loopback HTTP server that lets the client's online path run. It answers the portal's
// status/publicInfo and login/login itself, and hands every other action, with its request JSON,
// to the game's own local server logic (Game.VirtualServerApp), so that online and Standalone give
// the same answers from one implementation.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// Starts the stand-in: --port N (default 36111; 0 picks a free port), --data DIR (where the
    /// accounts, the sessions and the local server's records are kept; default
    /// ./persistent/GameServer), --asset-url URL (the asset URL publicInfo gives; default the
    /// file:// URL of stubs/cdn/). It prints the URL it listens on and serves until it is stopped.
    /// </summary>
    public static class Program
    {
        public const int DefaultPort = 36111;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent", "GameServer");
            string assetURL = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--data": dataPath = Path.GetFullPath(args[++i]); break;
                    case "--asset-url": assetURL = args[++i]; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            if (port == 0)
            {
                port = _FreePort();
            }
            if (assetURL == null)
            {
                assetURL = _CdnURL();
            }

            // The local server keeps its records under Application.persistentDataPath.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            _LoadTables();

            Server server = new Server(port, assetURL, dataPath);
            Console.WriteLine("GameServer listening on " + server.BaseURL);
            server.Run();
            return 0;
        }

        /// <summary>
        /// Reads every table CommonData holds from the game's Resources (Table/*.txt), as the
        /// client reads them when it plays without bundles, so that the local server logic finds
        /// the game's data.
        /// </summary>
        private static void _LoadTables()
        {
            foreach (PropertyInfo property in typeof(CommonData).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                GUtTable table = property.GetValue(CommonData.Instance, null) as GUtTable;
                if (table == null)
                {
                    continue;
                }
                TextAsset content = Resources.Load(table.FileName) as TextAsset;
                if (content == null)
                {
                    Console.WriteLine("Failed to load table " + table.FileName);
                    continue;
                }
                table.ParseText(content.text);
            }
        }

        private static int _FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The file:// URL of stubs/cdn/, found by looking up from the working directory, as the
        /// host finds it.
        /// </summary>
        private static string _CdnURL()
        {
            for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string cdn = Path.Combine(dir.FullName, "stubs", "cdn");
                if (Directory.Exists(cdn))
                {
                    return new Uri(cdn + Path.DirectorySeparatorChar).AbsoluteUri;
                }
            }
            return string.Empty;
        }
    }
}
