using System.IO;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void NewPlayerReachesMainPageAndReturnsStraightThere()
        {
            HostRun host = new HostRun();
            string mistakes = @"tap OKBtn
show
tap UIMessageBox_large(Clone)/OnOK
type InputName admin
tap OKBtn
show
tap UIMessageBox_large(Clone)/OnOK
type InputName Yuki";
            string first = host.Run(HostRun.NewPlayerScript.Replace("type InputName Yuki", mistakes) + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show");
            Assert.Contains("label=\"Please enter a name.\"", first);
            Assert.Contains("That name cannot be used", first);
            Assert.Contains("SidebarPlayerNameLabel  label=\"Yuki\"", first);
            Assert.Contains("SidebarCoinLabel  label=\"1000\"", first);

            string again = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show");
            Assert.DoesNotContain("CreateRolePagePanel", again);
            Assert.DoesNotContain("MeetEventPagePanel", again);
            Assert.Contains("SidebarPlayerNameLabel  label=\"Yuki\"", again);
        }

        [Fact]
        public void NewPlayerReachesMainPageWithTablesFromAssetServer()
        {
            HostRun host = new HostRun();
            string output = host.Run("wait 10\n" + HostRun.NewPlayerScript + "\nshow", "--bundles");
            // The leading wait gives the bundles time to arrive from the asset server before the
            // new-player steps start.
            Assert.Contains("MarqueeLabel  label=\"Welcome to the idol club!\"", output);
            Assert.True(File.Exists(Path.Combine(host.PersistentPath, "Tables", "UI_content.unity3d")));
        }
    }
}
