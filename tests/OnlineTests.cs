using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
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
            string data = Path.Combine(host.PersistentPath, "server");
            string first = host.RunOnline(data, HostRun.NewPlayerScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show");
            Assert.Contains("SidebarPlayerNameLabel  label=\"Yuki\"", first);

            // A returning player; the second draw of the coin lottery costs 300 coins.
            JsonNode account = JsonNode.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(data, "VirtualServer"), "1*.json")[0]));
            string again = host.RunOnline(data, HostRun.LoginScript + @"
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
show");
            Assert.DoesNotContain("CreateRolePagePanel", again);
            Assert.Contains("SidebarCoinLabel  label=\"" + ((int)account["SilverCoin"] - 300) + "\"", again);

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
