using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Idol calls (settings, "call me now", the call record, scheduled calls, the call tutorial)
    /// and the local notifications that reach the phone.
    /// </summary>
    public class CallTests
    {
        /// <summary>
        /// From the main page into the call settings, through the tutorial's seven steps, its demo
        /// call (answered, over with its voice's 5 seconds) and the two notes after it, back on the
        /// settings page.
        /// </summary>
        const string Tutorial = @"
tap MainPagePanel(Clone)/IdolCallButtonClick
wait 1
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
wait 1
tap IdolCallPagePanel(Clone)/OKClick
wait 5
tap IdolCallTutorial0(Clone)/TeachingInfoBox(Clone)
tap IdolCallTutorial0(Clone)/TeachingInfoBox(Clone)
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background";

        const string Ringing = "IdolName  label=\"(Kai Morita|Leo Hayashi)\"\\s+IdolCallState  label=\"Ring";

        /// <summary>
        /// Yuki, past the tutorial, who has drawn Leo's and Kai's night calls in the voice lottery:
        /// both idols may call.
        /// </summary>
        static HostRun PlayerWithCalls()
        {
            HostRun host = HostRun.PastTutorial();
            DrawCallVoices(host);
            return host;
        }

        /// <summary>
        /// The voice lottery's free draw and one for 30 diamonds, whose rolls are repeatable: Leo's
        /// night call, then Kai's.
        /// </summary>
        static void DrawCallVoices(HostRun host)
        {
            host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/SidePurchaseGiftButtonClick
wait 2
tap LotteryObj(Clone)#4/Buy
wait 1
tap InLotteryPagePanel(Clone)/buyoneclick
wait 4
tap LotteryShowBatter(Clone)/cancel
tap LotteryShowOne(Clone)/buyonebuynextbtn
wait 4
tap LotteryShowBatter(Clone)/cancel");
        }

        [Fact]
        public void ChosenCallersAndHoursAreKeptAfterRestart()
        {
            HostRun host = HostRun.PastTutorial();
            string locked = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/IdolCallButtonClick
show");
            Assert.Contains("label=\"Unlock an idol with calls first.\"", locked);
            Assert.DoesNotContain("IdolCallSettingPagePanel", locked);

            DrawCallVoices(host);
            string chosen = host.Run(HostRun.LoginScript + Tutorial + @"
tap IdolCallSettingPagePanel(Clone)/TimeSettingClick
drag IdolCallTimeSettingPagePanel(Clone)/TimeList1/DragPanel 0 2000
tap IdolCallTimeSettingPagePanel(Clone)/BackBtnClick
show
tap UIMessageBox(Clone)/OnOK
drag IdolCallTimeSettingPagePanel(Clone)/TimeList2/DragPanel 0 -600
tap IdolCallTimeSettingPagePanel(Clone)/BackBtnClick
tap IdolCallSettingPagePanel(Clone)/CallingListClick
tap IdolCallListPagePanel(Clone)/CheckBtnClick(CallList/3)
tap CallList/3
tap IdolCallListPagePanel(Clone)/CheckBtnCheck(false)
tap CallIdolCheckTipBox(Clone)/OKClick
tap IdolCallListPagePanel(Clone)/CheckBtnClick(CallList/2)
tap CallList/2
tap IdolCallListPagePanel(Clone)/CheckBtnCheck(false)
tap IdolCallListPagePanel(Clone)/BackBtnClick
show
tap UIMessageBox(Clone)/OnOK
tap IdolCallListPagePanel(Clone)/CheckBtnClick(CallList/2)
tap CallList/2
tap IdolCallListPagePanel(Clone)/CheckBtnCheck(true)
tap IdolCallListPagePanel(Clone)/BackBtnClick
show");
            string[] shows = chosen.Split("> show");
            Assert.DoesNotContain("Exception", chosen);
            // Ten rows up turn the start from 22:00 to 08:00, the end's hour: refused, the page stays.
            Assert.Contains("label=\"Start and end time cannot be the same.\"", shows[1]);
            Assert.Contains("IdolCallTimeSettingPagePanel", shows[1]);
            Assert.Contains("CallPeopleNumber  label=\"来电人数0人\"", chosen);
            Assert.Contains("label=\"Choose at least one idol.\"", chosen);
            Assert.Contains("CallPeopleNumber  label=\"1人\"", chosen);
            Assert.DoesNotContain("IdolCallTimeSettingPagePanel", shows[2]);

            string again = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/IdolCallButtonClick
show");
            Assert.Contains("CallPeopleNumber  label=\"1人\"", again);
            Assert.Contains("Time1  label=\"08:00\"", again);
            Assert.Contains("Time2  label=\"05:00\"", again);
            Assert.Contains("label=\"Set the time when your idols may call you.\"", again);
            Assert.DoesNotContain("label=\"Idols can call you on the phone!\"", again);
        }

        [Fact]
        public void AnsweredCallPlaysItsVoiceAndEndsWithIt()
        {
            HostRun host = PlayerWithCalls();
            string answer = "tap IdolCallPagePanel(Clone)/OKClick";
            string[] shows = HostRun.Screens(host.Run(HostRun.LoginScript + Tutorial.Substring(0, Tutorial.IndexOf(answer) + answer.Length) + @"
show
wait 4
show
wait 1
show"));
            // The demo call's voice comes from the asset server stand-in and lasts 5 seconds.
            Assert.Matches("IdolCallState  label=\"00:00\"[\\s\\S]*_ManagerMusicPlayer  audio=[23]-1 volume=[0-9.]+ playing", shows[0]);
            Assert.Matches("IdolCallState  label=\"00:04\"[\\s\\S]*audio=[23]-1 volume=[0-9.]+ playing", shows[1]);
            Assert.DoesNotContain("IdolCallState", shows[2]);
            Assert.Matches("audio=[23]-1 volume=[0-9.]+ stopped", shows[2]);
        }

        [Fact]
        public void CallMeNowRingsForItsPriceUntilTheDiamondsRunOut()
        {
            HostRun host = PlayerWithCalls();
            string output = host.Run(HostRun.LoginScript + Tutorial + @"
tap IdolCallSettingPagePanel(Clone)/CallMeNowClick
show
tap UIMessageBox(Clone)/OnOK
wait 1
show
tap IdolCallPagePanel(Clone)/CancelClick
tap IdolCallSettingPagePanel(Clone)/CallMeNowClick
tap UIMessageBox(Clone)/OnOK
wait 1
show");
            string[] shows = output.Split("> show");
            Assert.Contains("label=\"Have an idol call you right now?\"", shows[1]);
            Assert.Matches(Ringing, shows[2]);
            // The 10 diamonds left after the draw buy one call at 10; the next is refused before
            // anything is sent.
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", shows[3]);
            Assert.DoesNotMatch(Ringing, shows[3]);
            Assert.Equal(0, (int)host.Account()["GoldCoin"]);
        }

        [Fact]
        public void MissedCallIsRecordedAndCalledBackForDiamonds()
        {
            HostRun host = PlayerWithCalls();
            string output = host.Run(HostRun.LoginScript + Tutorial + @"
tap IdolCallSettingPagePanel(Clone)/SettingDone
wait 12
tap IdolCallPagePanel(Clone)/CancelClick
tap IdolCallSettingPagePanel(Clone)/CallingRecordClick
show
tap IdolCallRecordPagePanel(Clone)/RecallBtnClick(Grid/2/4RecallButton)
tap IdolCallRecordPagePanel(Clone)/RecallBtnClick(Grid/3/4RecallButton)
show
tap UIMessageBox(Clone)/OnOK
wait 1
show");
            string[] shows = output.Split("> show");
            // The demo calls (the tutorial's and the settings') were answered, the scheduled one
            // declined: one row still to call back.
            Assert.Contains("sprite=F4_p200\n", shows[1]);
            Assert.Matches("sprite=F4_p200_b\\s+IdolName  label=\"[^\"]+\"\\s+GetCallDate  label=\"[0-9/]+\"\\s+GetCallTime  label=\"[0-9:]+\"\\s+4RecallButton  \\[tap\\]", shows[1]);
            // Today's one call is used, so calling back costs 5 of the 10 diamonds left.
            Assert.Contains("label=\"Call him back for diamonds?\"", shows[2]);
            Assert.Matches(Ringing, shows[3]);
            // The called-back row shows no recall button.
            Assert.Matches("sprite=F4_p200_c\\s+IdolName  label=\"[^\"]+\"\\s+GetCallDate  label=\"[0-9/]+\"\\s+GetCallTime  label=\"[0-9:]+\"\\s+HideingCallTimeInfo", shows[3]);
            Assert.DoesNotContain("F4_p200_b", shows[3]);
            Assert.Equal(5, (int)host.Account()["GoldCoin"]);
        }

        [Fact]
        public void ScheduledCallRingsAndAnUnansweredOneIsRecordedAsMissed()
        {
            HostRun host = PlayerWithCalls();
            string output = host.Run(HostRun.LoginScript + Tutorial.Replace("tap IdolCallPagePanel(Clone)/OKClick", "wait 31") + @"
tap IdolCallSettingPagePanel(Clone)/SettingDone
wait 8
show
wait 4
show
tap IdolCallPagePanel(Clone)/OKClick
wait 1
tap IdolCallSettingPagePanel(Clone)/CallingRecordClick
show");
            string[] shows = output.Split("> show");
            // The first call after the tutorial comes 10 seconds after the settings are saved.
            Assert.DoesNotMatch(Ringing, shows[1]);
            Assert.Matches(Ringing, shows[2]);
            // The demo call rang 30 seconds unanswered: missed; the scheduled one was answered.
            Assert.Matches("sprite=F4_p200_b[^\n]*\n[^\n]*IdolName[\\s\\S]*sprite=F4_p200\n", shows[3]);
        }

        [Fact]
        public void TutorialRunsOnceWithItsDemoCall()
        {
            HostRun host = PlayerWithCalls();
            string first = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/IdolCallButtonClick
wait 1
show
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
show
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
tap IdolCallSettingPagePanel(Clone)/TeachingInfoBox(Clone)/Background
wait 1
show
tap IdolCallPagePanel(Clone)/OKClick
wait 5
show");
            string[] shows = first.Split("> show");
            Assert.Contains("infoLabel  label=\"Idols can call you on the phone!\"", shows[1]);
            Assert.Contains("infoLabel  label=\"Set the hours for calls.\"", shows[2]);
            Assert.Matches("label  label=\"Your idol will call you between [0-9]+:00 and [0-9]+:00.\"", shows[2]);
            Assert.Contains("infoLabel  label=\"All set! Wait for his call.\"", shows[3]);
            Assert.Matches(Ringing, shows[3]);
            Assert.Contains("infoLabel  label=\"That was your first idol call!\"", shows[4]);

            string again = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/IdolCallButtonClick
show");
            Assert.Contains("IdolCallSettingPagePanel(Clone)", again);
            Assert.DoesNotContain("label=\"Idols can call you on the phone!\"", again);
        }

        [Fact]
        public void RemindersReachThePhoneWhenThePlayerLeavesAndAreCancelledOnReturn()
        {
            HostRun host = PlayerWithCalls();
            string output = host.Run(HostRun.LoginScript + @"
wait 1
pause" + Tutorial + @"
tap IdolCallSettingPagePanel(Clone)/SettingDone
tap IdolCallSettingPagePanel(Clone)/SwitchClick
tap IdolCallSettingPagePanel(Clone)/BackBtnClick
tap MainPagePanel(Clone)/GameSettingButtonClick
tap GameSettingPagePanel/OnAutoNotificationPressOff
pause");
            string sender = "android: com.QualeZa.UnityPlugin.LocalPushNotification.Sender.";
            int pause = output.IndexOf("> pause");
            // The main page's reminders wait until the player leaves; on return they are cancelled
            // (and sent again with their new times).
            Assert.True(output.IndexOf(sender + "Send(650900)") > pause);
            Assert.Contains(sender + "SetText(\"Today's idol battle has begun. Come and vote!\")", output);
            Assert.True(output.IndexOf(sender + "Cancel(650900)") > output.IndexOf(sender + "Send(650900)"));
            // Saving the call settings tells the phone at once of the first call, in 10 + 5 seconds;
            // switching calls off cancels it.
            Match call = Regex.Match(output, Regex.Escape(sender) + "SetText\\(\"(Kai Morita|Leo Hayashi) is calling you!\"\\)\n"
                + Regex.Escape(sender) + "SetTimer\\(15\\)\n" + Regex.Escape(sender) + "Send\\((9110[23])\\)");
            Assert.True(call.Success, output);
            Assert.Contains(sender + "Cancel(" + call.Groups[2].Value + ")", output.Substring(call.Index));
            // With notifications turned off in the game settings, every reminder is cancelled and
            // leaving the game sends none.
            string off = output.Substring(output.IndexOf("> tap GameSettingPagePanel/OnAutoNotificationPressOff"));
            Assert.Contains(sender + "Cancel(650900)", off);
            Assert.DoesNotContain(sender + "Send(", off);
        }
    }
}
