/*
 * Drives the running game through HostRun scripts of taps, waits, back-key presses, pauses and
 * `show` commands, then checks the captured screens, raw output, saved PlayerPrefs text and
 * downloaded files. Each test builds its host as a fresh install, a new player still in the
 * tutorial or a player past it. HostRun.Screens turns the output into one entry per `show` that
 * actually ran, so screens[0] is the first captured screen. Several `host.Run` calls on the same
 * host stand for restarts, because the game's saved state stays under PersistentPath between them.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The home screens and the background systems: the main page and its menus, the game
    /// settings, the announcements and links, the back key, the anti-addiction reminders, the
    /// sound, the downloads, the analytics and the player's photo.
    /// </summary>
    public class HomeTests
    {
        [Fact]
        public void MainPageShowsThePlayerAndItsButtonsOpenTheirPagesAndComeBack()
        {
            HostRun host = HostRun.WithPlayer();
            // The script opens the side bar, goes to Options and its settings page, backs out
            // twice, then visits the new main page and the bank. It leaves each one by its own
            // back button before the last heading tap.
            string[] screens = HostRun.Screens(host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show
tap MainPagePanel(Clone)/HideSideBar
tap MenuPagePanel/OtherBtnClick
wait 2
tap OptionPagePanel(Clone)/SettingBtnClick
wait 2
show
tap NewMainSettingPagePanel/OnBackButtonClick
wait 1
tap OptionPagePanel(Clone)/OnTitleBackButtonClick
wait 2
tap MenuPagePanel/NewMainPageBtnClick
wait 2
show
tap NewMainPagePanel/OnTopBarBackButtonClick
wait 2
tap MenuPagePanel/StoreBtnClick
wait 1
tap BankMainPagePanel/OnTopBarBackButtonClick
wait 2
show
tap MainPagePanel(Clone)/OnTopHeadingButton1Click
tap MainPagePanel(Clone)/OnTopHeadingPositionBarTweenEnd
wait 2
show"));

            // These are the starting account values of WithPlayer's player, shown in the side bar.
            Assert.Contains("SidebarPlayerNameLabel  label=\"Yuki\"", screens[0]);
            Assert.Contains("SidebarPlayerIDLabel  label=\"ID: 10001\"", screens[0]);
            Assert.Contains("SidebarDiamondLabel  label=\"50\"", screens[0]);
            Assert.Contains("SidebarCoinLabel  label=\"1100\"", screens[0]);

            Assert.Contains("OptionPagePanel(Clone)", screens[1]);
            Assert.Contains("label=\"Options\"", screens[1]);
            Assert.Contains("NewMainSettingPagePanel", screens[1]);

            Assert.Contains("NewMainPagePanel", screens[2]);

            // After leaving the bank, none of the pages opened earlier may linger under the menu,
            // which would show that a back button had failed to close its page.
            Assert.Contains("MenuPagePanel", screens[3]);
            Assert.DoesNotContain("OptionPagePanel", screens[3]);
            Assert.DoesNotContain("NewMainPagePanel", screens[3]);
            Assert.DoesNotContain("BankMainPagePanel", screens[3]);

            // The heading's second tab is the player's own page.
            Assert.Contains("MyPagePanel(Clone)", screens[4]);
        }

        [Fact]
        public void GameSettingsAreKeptAfterARestart()
        {
            HostRun host = HostRun.WithPlayer();
            // The leading `pause` leaves and reenters the game while notifications are still on,
            // so reminders are sent before the settings change.
            string first = host.Run(HostRun.LoginScript + @"
pause
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/GameSettingButtonClick
wait 1
show
tap GameSettingPagePanel/OnShowHideMusicPressOff
tap GameSettingPagePanel/OnAutoNotificationPressOff
tap GameSettingPagePanel/OnBackButtonClick
wait 1
show");
            string[] screens = HostRun.Screens(first);
            Assert.Contains("GameSettingPagePanel", screens[0]);
            Assert.DoesNotContain("GameSettingPagePanel", screens[1]);
            Assert.Contains("MenuPagePanel", screens[1]);
            // Leaving the game sends the reminders while notifications are on, and none once
            // they are off.
            int quit = first.IndexOf("> quit", StringComparison.Ordinal);
            // Only the text before the first "> quit" marker may hold sends. After notifications
            // are switched off, the quit that ends the run must send none.
            Assert.Contains("Sender.Send(", first.Substring(0, quit));
            Assert.DoesNotContain("Sender.Send(", first.Substring(quit));

            // Starting a second run on the same host reloads the saved prefs. Because
            // notifications stay off, logging in and opening the settings sends nothing.
            string again = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/GameSettingButtonClick
wait 1");
            Assert.DoesNotContain("Sender.Send(", again);
            string prefs = File.ReadAllText(Path.Combine(host.PersistentPath, "PlayerPrefs.txt"));
            // Only the music switch was pressed, so the sound flag stays at 1. The notification
            // flag's key is prefixed with the player's ID, 10001.
            Assert.Contains("UserSetMusicFlag\t0", prefs);
            Assert.Contains("UserSetSoundFlag\t1", prefs);
            Assert.Contains("10001UserAutoNotificationPresseFlag\t0", prefs);
        }

        [Fact]
        public void AnnouncementsAboutBoxAndLinksOpen()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/AnoucementButtonClick
wait 1
show
tap NewAnnouncementPage(Clone)/OnOkClick
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/AboutButtonClick
wait 1
show
tap AboutGameInfoBox(Clone)/OnAboutInfoBoxClose
wait 1
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/OfficialWebsiteButtonClick
wait 1
tap OfficialWebsitePagePanel/OnItem2Click
wait 1
show
tap OfficialWebsitePagePanel/OnItem4Click
wait 1
show
tap BackBtn
wait 2
tap DefultWebSiteBar
wait 1");
            // The About box's credits and version appear in screens[1] only after the announcement
            // page has been closed with OK.
            string[] screens = HostRun.Screens(output);
            Assert.Contains("Title  label=\"Announcements\"", screens[0]);
            Assert.DoesNotContain("NewAnnouncementPage", screens[1]);
            Assert.Contains("Label  label=\"Idol Agency Sound Team\"", screens[1]);
            Assert.Contains("Version  label=\"Version 1.0.0\"", screens[1]);
            Assert.Contains("OfficialWebsitePagePanel", screens[2]);
            Assert.Contains("RaffleView(Clone)", screens[2]);
            // The output logs each link's load as a "connect to:" line. The last two taps have no
            // `show`, so their official-site load is checked only in that raw log.
            Assert.Contains("WebViewObject  url=\"http://127.0.0.1/weibo\"", screens[2]);
            Assert.Contains("connect to: http://127.0.0.1/weibo", output);
            Assert.Contains("WebViewObject  url=\"http://127.0.0.1/help\"", screens[3]);
            Assert.Contains("connect to: http://127.0.0.1/official", output);
        }

        [Fact]
        public void BackKeyAsksToLeaveOnTheLoginPageAndWaitsDuringTheTutorial()
        {
            HostRun fresh = new HostRun();
            // The fresh host has no player, so the game stays on the login page. The first back
            // opens the quit box and the second dismisses it.
            string[] screens = HostRun.Screens(fresh.Run(@"wait 2
back
wait 1
show
back
wait 1
show"));
            Assert.Contains("2Message  label=\"Quit the game?\"", screens[0]);
            Assert.DoesNotContain("Quit the game?", screens[1]);
            Assert.Contains("LoginPagePanel", screens[1]);

            // Yuki is still in the tutorial: the back key leaves the bank open.
            HostRun host = HostRun.WithPlayer();
            // While the tutorial runs, the back key is ignored, so the bank page stays open.
            string tutorial = host.Run(HostRun.LoginScript + @"
tap MenuPagePanel/StoreBtnClick
wait 1
back
wait 2
show");
            Assert.Contains("BankMainPagePanel", HostRun.Screens(tutorial)[0]);
        }

        [Fact]
        public void BackKeyClosesTheTopPageAndOnTheMenuAsksToQuit()
        {
            HostRun host = HostRun.PastTutorial();
            // ShowSideBarCheckbox opens the side bar. Its Blocks are the first thing the back key
            // removes, before any quit prompt.
            string output = host.Run(HostRun.LoginScript + @"
tap ShowSideBarCheckbox
wait 1
show
back
wait 1
show
tap MenuPagePanel/StoreBtnClick
wait 1
back
wait 2
show
back
wait 1
show
tap UIMessageBox(Clone)/OnOK
wait 1
show");
            string[] screens = HostRun.Screens(output);
            // The open side bar's Blocks go with it on the first back, which asks nothing.
            Assert.Contains("Blocks", screens[0]);
            Assert.DoesNotContain("Blocks", screens[1]);
            Assert.DoesNotContain("Quit the game?", screens[1]);
            Assert.Contains("MenuPagePanel", screens[2]);
            Assert.DoesNotContain("BankMainPagePanel", screens[2]);
            Assert.Contains("2Message  label=\"Quit the game?\"", screens[3]);
            // OK quits the game: nothing after it runs.
            Assert.Contains("the game has quit", output);
            // The script has five `show` commands, but the fifth comes after OK quits the game, so
            // only four screens are captured.
            Assert.Equal(4, screens.Length);
        }

        [Fact]
        public void ANewDayWhilePlayingBringsItsNoticeAndResetsTheDailyShares()
        {
            HostRun host = HostRun.PastTutorial();
            // The game's day is the clock at login and the time played since: it stays open past
            // midnight.
            int toMidnight = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            // With 3600 s left the wait is 3600 + 60 = 3660. With 20 s left it becomes 20 + 86400
            // + 60 = 86480, which passes the following midnight by a minute.
            int wait = toMidnight + (toMidnight < 30 ? 86400 : 0) + 60;
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/TalkBtnClick
wait 2
show
tap TalkListPagePanel(Clone)/BackBtnClick
wait " + wait + @"
tap MainPagePanel(Clone)/TalkBtnClick
wait 2
show
tap UIMessageBox(Clone)/OnOK
wait 1");
            string[] screens = HostRun.Screens(output);
            Assert.DoesNotContain("DayPassPage", screens[0]);
            Assert.Contains("DayPassPagePanel", screens[1]);
            Assert.Contains("2Message  label=\"A new day has begun! Your daily rewards are ready.\"", screens[1]);
            string prefs = File.ReadAllText(Path.Combine(host.PersistentPath, "PlayerPrefs.txt"));
            // The daily share counter, keyed by player ID, is back at 10 after the new day.
            Assert.Contains("10001ShareGiftPerDay\t10", prefs);
        }

        [Fact]
        public void AnHourOfPlayBringsTheFirstRestReminder()
        {
            HostRun host = HostRun.WithPlayer();
            // The wait is split so the one-hour mark falls inside the second part, between 3500 s
            // and 3650 s. The reminder can then be placed on one side of the "> wait 150" marker.
            string output = host.Run(HostRun.LoginScript + @"
wait 3500
wait 150");
            int shown = output.IndexOf("> wait 150", StringComparison.Ordinal);
            Assert.DoesNotContain("You have played for one hour", output.Substring(0, shown));
            Assert.Contains("ToastMessage: You have played for one hour. Take a break!", output.Substring(shown));
        }

        [Fact]
        public void TheMainPagePlaysItsMusicAndTheSettingsSwitchSoundOffAndOn()
        {
            HostRun host = HostRun.WithPlayer();
            string[] screens = HostRun.Screens(host.Run(HostRun.LoginScript + @"
show
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/GameSettingButtonClick
wait 1
tap GameSettingPagePanel/OnShowHideMusicPressOff
tap GameSettingPagePanel/OnShowHideSoundPressOff
wait 1
show
tap GameSettingPagePanel/OnShowHideMusicPressOn
wait 1
show"));
            // The main page fades its music in; a click is a short effect (the side bar's checkbox
            // reports its closed start, which clicks).
            Assert.Contains("_ManagerMusicPlayer  audio=Main volume=0.285 playing", screens[0]);
            // The sound player still holds the checkbox click at full effect volume, already
            // finished.
            Assert.Contains("_ManagerSoundPlayer  audio=Click03 volume=0.3 stopped", screens[0]);
            // Switching music off sets its volume to 0 without stopping the track. Switching sound
            // off zeroes the effect player as well.
            Assert.Contains("_ManagerMusicPlayer  audio=Main volume=0 playing", screens[1]);
            Assert.Contains("_ManagerSoundPlayer  audio=Click volume=0 stopped", screens[1]);
            // Turning music back on restores the full 0.3 volume rather than restarting the fade.
            Assert.Contains("_ManagerMusicPlayer  audio=Main volume=0.3 playing", screens[2]);
        }

        [Fact]
        public void PicturesComeFromTheAssetServerAndAreKeptOnTheDevice()
        {
            HostRun host = HostRun.PastTutorial();
            // Deleting the Pngs cache forces the head picture to come from the asset server, not
            // from the device.
            Directory.Delete(Path.Combine(host.PersistentPath, "Pngs"), true);
            string[] screens = HostRun.Screens(host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/TalkBtnClick
show
wait 2
show"));
            // The idol's head waits for its download, then shows it.
            Assert.Contains("UIWaiting  label=\"Loading\"", screens[0]);
            Assert.DoesNotContain("icon  texture=head00002", screens[0]);
            Assert.DoesNotContain("UIWaiting", screens[1]);
            Assert.Contains("icon  texture=head00002", screens[1]);
            // The cached file must be byte-for-byte the stub CDN bundle, which shows that the
            // download was written to disk unchanged.
            Assert.Equal(File.ReadAllBytes(Path.Combine(HostRun.RepoRoot, "stubs", "cdn", "Android", "head00002.unity3d")),
                File.ReadAllBytes(Path.Combine(host.PersistentPath, "Pngs", "head00002.unity3d")));
        }

        [Fact]
        public void LoggingInReportsThePlayerToTheAnalytics()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(HostRun.LoginScript);
            // Login sends the player's ID to the analytics before it starts the session with its
            // app key and channel.
            Assert.Contains("umeng: SetUserInfo 10001 Unknown ", output);
            Assert.Contains("umeng: StartWithAppKeyAndChannelId UMENG_APP_KEY", output);
        }

        [Fact]
        public void APhotoFromTheGalleryBecomesThePlayersPortrait()
        {
            HostRun host = HostRun.WithPlayer();
            // The gallery callback receives a file name relative to the persistent path, so the
            // photo is placed there first.
            File.Copy(Path.Combine(HostRun.RepoRoot, "stubs", "cdn", "pictures", "hello00001.jpg"), Path.Combine(host.PersistentPath, "photo.jpg"));
            // The gallery answers with the file it saved under the persistent path; first with
            // one that is not there.
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/PlayerIconClick
wait 2
tap UpDatePhotoBtn
android CreateRolePagePanel(Clone) GetPhotoCallback missing.jpg
wait 1
show
android CreateRolePagePanel(Clone) GetPhotoCallback photo.jpg
wait 1
show
tap OKBtn
tap UIMessageBox(Clone)/OnOK
wait 2
tap MainPagePanel(Clone)/ShowSideBar(true)
show");
            string[] screens = HostRun.Screens(output);
            // The upload button asks the Android activity to take a photo, naming the role page as
            // the object that receives the callback.
            Assert.Contains("android: com.unity3d.player.UnityPlayer.currentActivity().TakePhoto(\"takeSave\", \"CreateRolePagePanel(Clone)\"", output);
            // A callback naming a file that is not there leaves the default portrait unchanged.
            Assert.Contains("HeadIcon  texture=PlayerIcon01", screens[0]);
            Assert.Contains("HeadIcon  texture=photo", screens[1]);
            Assert.DoesNotContain("CreateRolePagePanel", screens[2]);
            // After OK and the confirmation, the role page is gone and the side bar's player icon
            // uses the chosen photo.
            Assert.Contains("PlayerIcon  texture=photo", screens[2]);
        }
    }
}
