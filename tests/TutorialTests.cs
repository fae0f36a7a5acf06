using System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tutorial after the event hints (EventTests has those): the lottery, the second story,
    /// the login gifts, the talk list and the chat window, its end, and where a player who
    /// starts the game again goes on.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>The second story's first answer, once its question is shown.</summary>
        const string FirstAnswer = "tap MeetEventPagePanel/OnSelectOption0\nwait 2\ntap MeetEventPagePanel/OnNextContentButtonClick\nwait 1";

        const string SecondStory = "m_DialogContentLabel  label=\"A week later, Kai Morita calls you to the studio.\\n\"I've got something to show you. Ready?\"";

        /// <summary>The script with a show before the tap of each of the given parts.</summary>
        static string ShowBefore(string script, params string[] parts)
        {
            foreach (string part in parts)
                script = script.Replace(part, part.Insert(part.IndexOf("tap "), "show\n"));
            return script;
        }

        [Fact]
        public void TutorialLeadsThroughTheLotteryTheStoryAndTheChatToItsEnd()
        {
            HostRun host = new HostRun();
            string[] screens = HostRun.Screens(host.Run(HostRun.NewPlayerScript + "\n" + ShowBefore(HostRun.TutorialScript,
                "tap LotteryTeach", "tap LotteryShowOneTeach", FirstAnswer, "tap LoginGiftPagePanel",
                "tap TalkObjectBlank", "tap TalkListTeachTalkWindow", "wait 3\ntap TalkwindowTutorial") + "\nshow"));

            Assert.Contains("infoLabel  label=\"Your first draw is free! Tap here to open the lottery.\"", screens[0]);
            // The free draw of the coin lottery.
            Assert.Matches("LotteryShowOne\\(Clone\\)[\\s\\S]*ItemName  label=\"[^\"]+\"", screens[1]);
            Assert.Contains("infoLabel  label=\"Here is your prize! Tap here to close it.\"", screens[1]);
            Assert.Contains(SecondStory, screens[2]);
            Assert.Contains("LoginGiftPagePanel", screens[3]);
            Assert.Contains("TalkListTeachAddidol(Clone)", screens[4]);
            Assert.Contains("infoLabel  label=\"Your idol sent you a message! Tap to read it.\"", screens[5]);
            Assert.Contains("infoLabel  label=\"This is your idol's chat window.\"", screens[6]);
            Assert.Contains("TalkwindowPagePanel(Clone)", screens[7]);
            Assert.DoesNotContain("TalkwindowTutorial(Clone)", screens[7]);
            Assert.Equal(21, (int)host.Account()["NewbieTutorialStep"]);

            // Past the tutorial, the game starts on the main page with no hint.
            string again = host.Run(HostRun.LoginScript + "\nshow");
            Assert.Contains("MenuPagePanel", again);
            Assert.DoesNotContain("Teach", again);
        }

        [Fact]
        public void TutorialGoesOnAfterARestartFromTheLastStepTheServerKnows()
        {
            HostRun host = HostRun.WithPlayer();
            string tutorial = HostRun.TutorialScript;
            int draw = tutorial.IndexOf("tap LotteryShowOneTeach");
            int story = tutorial.IndexOf("tap MeetEventPagePanel");
            int gifts = tutorial.IndexOf("tap LoginGiftPagePanel");

            // Quit once the free draw is shown: the game starts again with the second story.
            host.Run(HostRun.LoginScript + "\n" + tutorial.Substring(0, draw));
            Assert.Equal(14, (int)host.Account()["NewbieTutorialStep"]);
            string second = host.Run(HostRun.LoginScript + "\n" + ShowBefore(tutorial.Substring(story, gifts - story), FirstAnswer));
            Assert.Contains(SecondStory, HostRun.Screens(second)[0]);
            Assert.Equal(18, (int)host.Account()["NewbieTutorialStep"]);

            // Quit after the story: the game starts on the main page and the talk list has its hint.
            string list = host.Run(HostRun.LoginScript + @"
show
tap MainPagePanel(Clone)/TalkBtnClick
wait 2
show");
            string[] screens = HostRun.Screens(list);
            Assert.DoesNotContain("MeetEventPagePanel", screens[0]);
            Assert.Contains("MenuPagePanel", screens[0]);
            Assert.Contains("TalkListTeachAddidol(Clone)", screens[1]);
        }
    }
}
