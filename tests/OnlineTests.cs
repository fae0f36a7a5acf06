using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The client online: the portal check, the login and every later message over HTTP, against
    /// the stand-in game server on loopback.
    /// </summary>
    public class OnlineTests
    {
        [Fact]
        public void LoginAndPlayOverHttpAndADeadPortShowsTheRetryDialog()
        {
            HostRun host = new HostRun();
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
            info.ArgumentList.Add("--port");
            info.ArgumentList.Add("0");
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(Path.Combine(host.PersistentPath, "server"));
            info.WorkingDirectory = HostRun.RepoRoot;
            info.RedirectStandardOutput = true;
            using (Process server = Process.Start(info))
            {
                try
                {
                    string url = server.StandardOutput.ReadLine().Split(' ')[3];
                    string[] online = { "--mode", "Online", "--portal", "--portal-url", url };
                    string first = host.Run(HostRun.NewPlayerScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show", online);
                    Assert.Contains("SidebarPlayerNameLabel  label=\"Yuki\"", first);

                    // A returning player; the second draw of the coin lottery costs 300 coins.
                    string again = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/SidePurchaseGiftButtonClick
wait 2
tap LotteryObj(Clone)/Buy
wait 1
tap InLotteryPagePanel(Clone)/buyoneclick
wait 3
tap LotteryShowOne(Clone)/cancel
tap InLotteryPagePanel(Clone)/buyoneclick
wait 3
tap LotteryShowOne(Clone)/cancel
tap InLotteryPage(Clone)/BackBtn
wait 1
tap MainPagePanel(Clone)/ShowSideBar(true)
show", online);
                    Assert.DoesNotContain("CreateRolePagePanel", again);
                    Assert.Contains("SidebarCoinLabel  label=\"800\"", again);
                }
                finally
                {
                    server.Kill();
                }
            }

            // A port where nothing listens.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string dead = new HostRun().Run("wait 81\nshow", "--mode", "Online", "--portal", "--portal-url", "http://127.0.0.1:" + port + "/");
            Assert.Contains("label=\"The connection failed. Please try again.\"", dead);
        }
    }
}
