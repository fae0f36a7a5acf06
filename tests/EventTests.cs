/*
 * Drives a scripted game host through the vote events and checks both the printed screens and the
 * saved account. Each test gets a HostRun, runs a script of tap, wait, show and back commands, and
 * splits the output on each "> show" with Screen to look at single screens. It also reads the
 * account JSON through Account. Scripts are built by joining the shared constants and Taps, and
 * each step relies on the page the step before it left open. A second Run on the same host sees
 * what the first one saved, such as a gift given before the ranking is read.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The vote events: the event list, the ability ranking and its gifts, the versus, score and
    /// prediction events, the support summary, the gift news and the event tutorials.
    /// </summary>
    public class EventTests
    {
        /// <summary>
        /// The tutorial from the menu's first hint to the lottery hint: the ranking, the gift, the
        /// way back, the rank-up and the way back again.
        /// </summary>
        const string Tutorial = @"
tap GatherTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap RankTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap GiveGiftTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 2
tap GiftInfoBox(Clone)/GiftBtn
wait 4
tap GiveGiftResultBox(Clone)/CloseInfoBox
wait 1
tap BackTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap RankUpTeaching(Clone)/PlateClick
wait 1
tap BackTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 3";

        /// <summary>
        /// Opens the event list from the menu, so it must follow the login script while the menu is
        /// on screen.
        /// </summary>
        const string Events = @"
tap MenuPagePanel/VoteBtnClick
wait 3";

        /// <summary>
        /// Opens the ability ranking from the menu in the same way.
        /// </summary>
        const string Ranking = @"
tap MenuPagePanel/RankBtnClick
wait 3";

        /// <summary>
        /// Element 0 of the split is everything before the first show, so index 1 is the first
        /// shown screen. A negative index counts from the end: three shows give four pieces, and -1
        /// maps to 4 + -1 = 3, the last screen.
        /// </summary>
        static string Screen(string output, int index)
        {
            string[] screens = output.Split(new string[] { "> show" }, StringSplitOptions.None);
            return screens[index < 0 ? screens.Length + index : index];
        }

        /// <summary>
        /// Each repeat starts with a newline, so the result can go straight after a script line,
        /// and a count of 0 adds nothing. For example, Taps("RScoreBtn", 2) gives "\ntap
        /// RScoreBtn\ntap RScoreBtn", with no wait between the taps.
        /// </summary>
        static string Taps(string path, int count)
        {
            return string.Concat(Enumerable.Repeat("\ntap " + path, count));
        }

        [Fact]
        public void EventListShowsTheOpenEventsAndTheMenuOpensTheNews()
        {
            HostRun host = HostRun.PastTutorial();
            // The first show comes right after login, before ActivityBtn000 is tapped. The second
            // comes on the event list.
            string output = host.Run(HostRun.LoginScript + @"
show
tap ActivityBtn000/BtnClick
wait 2" + Events + @"
show
tap VoteListBtn04/OnBtnClick
wait 2");
            Assert.Contains("InfoLabel  label=\"News from the agency.\"", Screen(output, 1));
            string list = Screen(output, 2);
            // The lazy [\s\S]*? lets a match run across lines from a button's name to its labels
            // while stopping at the nearest title that follows.
            Assert.Matches("VoteListBtn00[\\s\\S]*?dateLabel  label=\"Now open\"[\\s\\S]*?Title  label=\"Score festival\"", list);
            Assert.Matches("VoteListBtn01[\\s\\S]*?Title  label=\"Idol versus\"", list);
            Assert.Matches("VoteListBtn02[\\s\\S]*?Title  label=\"Winner prediction\"", list);
            Assert.Matches("VoteListBtn04[\\s\\S]*?Title  label=\"Event news\"", list);
            // The news opens its page in the web view, from the menu and from the list.
            Assert.Equal(2, output.Split("connect to: http://127.0.0.1/event/index.html").Length - 1);
        }

        [Fact]
        public void AbilityRankingRanksTheIdolsByEachTab()
        {
            HostRun host = HostRun.PastTutorial();
            // This run only prepares the account by giving a fashion gift from the first ranking
            // row. Its output is thrown away.
            host.Run(HostRun.LoginScript + Ranking + @"
tap RankContent/1
wait 3
tap giftItem1/OnGiftItemBtnClick
wait 1
tap GiftInfoBox(Clone)/GiftBtn
wait 4
tap MainPagePanel(Clone)/BackBtn
wait 3");
            // The three screens are taken after the left tap, after two right taps, and after a
            // third right tap.
            string output = host.Run(HostRun.LoginScript + Ranking + @"
tap LeftTabBtn
wait 1
show
tap RightTabBtn
tap RightTabBtn
wait 2
show
tap RightTabBtn
wait 2
show");
            // The first tab ranks by total (ties by id, the higher first); a move left of it is
            // ignored. The first row was Kai's, with the tutorial's beauty gift (5, not doubled);
            // this one was a fashion one.
            Assert.Matches("Name  label=\"Kai Morita\"\\s+Fance  label=\"Total: 15\"\\s+Lose  label=\"\"\\s+Rank  label=\"TOP1\"", Screen(output, 1));
            // Hiro, at 0, ranks second behind Kai's 15.
            Assert.Matches("Name  label=\"Hiro Tanaka\"\\s+Fance  label=\"Total: 0\"\\s+Lose  label=\"\"\\s+Rank  label=\"TOP2\"", Screen(output, 1));
            Assert.Matches("Name  label=\"Kai Morita\"\\s+Fance  label=\"Fashion: 10\"\\s+Lose  label=\"\"\\s+Rank  label=\"TOP1\"", Screen(output, 2));
            Assert.Matches("Name  label=\"Hiro Tanaka\"\\s+Fance  label=\"Vitality: 0\"\\s+Lose  label=\"\"\\s+Rank  label=\"TOP1\"", Screen(output, 3));
        }

        [Fact]
        public void GivingAGiftRaisesTheIdolAndSendsTheRewards()
        {
            // The account is read before the run so the gift box count can be compared afterwards.
            HostRun host = HostRun.PastTutorial();
            JsonNode before = host.Account();
            // The fashion gift (giftItem1) is given first. The talent gift (giftItem3) is then
            // tried with the diamonds that remain.
            string output = host.Run(HostRun.LoginScript + Ranking + @"
tap RankContent/2
wait 3
tap giftItem1/OnGiftItemBtnClick
wait 1
show
tap GiftInfoBox(Clone)/GiftBtn
wait 4
tap giftItem3/OnGiftItemBtnClick
wait 1
tap GiftInfoBox(Clone)/GiftBtn
wait 1
show
tap MainPagePanel(Clone)/BackBtn
wait 3");
            // Screen 1 is the confirmation box, shown before GiftBtn is tapped.
            Assert.Contains("Info  label=\"Give him a fashion gift?\\nIt costs 20 diamonds.\"", Screen(output, 1));
            // Screen 2 is taken after both gift attempts.
            string given = Screen(output, 2);
            Assert.Contains("TotalValue  label=\"Total value: 10\"", given);
            Assert.Matches("Title  label=\"Fashion\"\\s+Value  label=\"10\"", given);
            // The talent gift costs 40 and 20 are left: refused, nothing given.
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", given);
            Assert.Matches("Title  label=\"Talent\"\\s+Value  label=\"0\"", given);

            JsonNode account = host.Account();
            // 40 diamonds minus the 20 for the fashion gift leaves 20.
            Assert.Equal(20, (int)account["GoldCoin"]);
            Assert.Equal(10, (int)account["Support"]["5"]["SupportValue"]);
            Assert.Equal(1, (int)account["Support"]["5"]["GiftSent"]);
            // Each goods brings 20 gift boxes.
            Assert.Equal((int)before["Cards"]["18"] + 20, (int)account["Cards"]["18"]);
        }

        /// <summary>
        /// Opens the versus event, picks the left idol, taps support once, then ticks the check box
        /// and confirms the message box. That first tap already counts as one support.
        /// </summary>
        const string Versus = Events + @"
tap VoteListBtn01/OnBtnClick
wait 3
tap CompetitorBattlePagePanel/LIdolPicClick
wait 2
tap ButtonSupportPage(Clone)/SupportBtnClick
wait 1
tap UICheckMessageBox(Clone)/OnCheckBtnClick
tap UICheckMessageBox(Clone)/OnOkBtnClick";

        [Fact]
        public void VersusSupportsOneSideForADiamondATap()
        {
            HostRun host = HostRun.PastTutorial();
            // One support inside Versus plus two more makes 3, which costs 3 diamonds: 40 - 3 =
            // 37.
            string output = host.Run(HostRun.LoginScript + Versus + Taps("ButtonSupportPage(Clone)/SupportBtnClick", 2) + @"
wait 1
show
tap MainPagePanel(Clone)/BackBtn
wait 3
show");
            // The left idol picked in Versus is the P side, Ren Aoki, with all 3 supports.
            Assert.Matches("PSupportValue  label=\"3\"\\s+OSupportValue  label=\"0\"\\s+PName  label=\"Ren Aoki\"\\s+OName  label=\"Kai Morita\"", Screen(output, 1));
            // Back on the event page, the same 3 shows under SupportValue0.
            Assert.Matches("SupportValue0  label=\"3\"\\s+SupportValue1  label=\"0\"", Screen(output, 2));

            JsonNode account = host.Account();
            Assert.Equal(37, (int)account["GoldCoin"]);
            // Ren's entry is idol "1" of event "2".
            Assert.Equal(3, (int)account["Events"]["2"]["Idols"]["1"]["Support"]);
        }

        /// <summary>
        /// Holding the button supports at the press and again every quarter second until the
        /// release, which supports once more: a hold of 0.65 s is four diamonds.
        /// </summary>
        [Fact]
        public void HoldingSupportRepeatsEveryQuarterSecondAfterThePress()
        {
            HostRun host = HostRun.PastTutorial();
            // The one tap inside Versus costs a diamond before the hold starts.
            host.Run(HostRun.LoginScript + Versus + @"
tap ButtonSupportPage(Clone)/SupportBtnPress
wait 0.4
tap ButtonSupportPage(Clone)/SupportBtnClick
wait 1
tap MainPagePanel(Clone)/BackBtn
wait 3");
            // 40 - 35 = 5 spent: one for the tap inside Versus and four for the hold and its
            // release.
            Assert.Equal(35, (int)host.Account()["GoldCoin"]);
        }

        [Fact]
        public void VersusSupportIsRefusedWhenTheDiamondsRunOut()
        {
            // The 40 diamonds left after the tutorial buy 40 taps; the next is refused.
            HostRun host = HostRun.PastTutorial();
            // With the tap inside Versus, these make 41 taps, so only the last one added here is
            // refused.
            string output = host.Run(HostRun.LoginScript + Versus + Taps("ButtonSupportPage(Clone)/SupportBtnClick", 40) + @"
wait 1
show
tap MainPagePanel(Clone)/BackBtn
wait 3");
            // Past the first taps, fever counts a tap twice.
            JsonNode account = host.Account();
            JsonNode ren = account["Events"]["2"]["Idols"]["1"];
            // Fever makes the support total vary, so the expected label is read from the saved
            // account.
            Assert.Contains("PSupportValue  label=\"" + (int)ren["Support"] + "\"", Screen(output, 1));
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", Screen(output, 1));
            Assert.Equal(0, (int)account["GoldCoin"]);
            // Cost counts diamonds spent, one for each accepted tap, while Support can be higher
            // than it.
            Assert.Equal(40, (int)ren["Cost"]);
        }

        [Fact]
        public void ScoreEventTakesOneScoreAnIdolAndItsDiamondsAboveAHundred()
        {
            HostRun host = HostRun.PastTutorial();
            // Screen 1 is the list of the event's idols. The 90 taps raise the score to 150, which
            // is refused. The 40 taps that follow lower it to 110, which is confirmed. The score
            // therefore starts at 60, with one point for each tap.
            string output = host.Run(HostRun.LoginScript + Events + @"
tap VoteListBtn00/OnBtnClick
wait 3
show
tap 02CompetitorPic
wait 2" + Taps("RScoreBtn", 90) + @"
tap ScendBtn
wait 1
show
tap UIMessageBox(Clone)/OnCancel
wait 1" + Taps("LScoreBtn", 40) + @"
tap ScendBtn
wait 1
show
tap ScoreCheckBox(Clone)/OKBtn
wait 7
show
tap 02CompetitorPic
wait 1
show");
            Assert.Matches("CName  label=\"Leo Hayashi\"\\s+BottomBg\\s+RankValue  label=\"第3名\"", Screen(output, 1));
            // 150 costs 50 diamonds of the 40 there are.
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", Screen(output, 2));
            // The cost is the score minus 100: 110 gives 10.
            Assert.Matches("Score  label=\"110\"\\s+diamondCost  label=\"Cost: 10 diamonds\"", Screen(output, 3));
            string scored = Screen(output, 4);
            Assert.Contains("AverageScore  label=\"110\"", scored);
            Assert.Contains("MyScore  label=\"110\"", scored);
            // After scoring, Leo's rank label moves from third to first.
            Assert.Matches("CName  label=\"Leo Hayashi\"\\s+BottomBg\\s+RankValue  label=\"第1名\"", scored);
            // Tapping the same idol again after scoring brings up the already-scored notice.
            Assert.Contains("label=\"You have already scored this idol.\\nThank you for taking part!\"", Screen(output, 5));

            JsonNode account = host.Account();
            // 40 - 10 = 30.
            Assert.Equal(30, (int)account["GoldCoin"]);
            // The score is saved under idol "3" of event "1".
            Assert.Equal(110, (int)account["Events"]["1"]["Idols"]["3"]["Score"]);

            // The summer festival, with its five idols, takes its own score.
            string summer = host.Run(HostRun.LoginScript + Events + @"
tap VoteListBtn03/OnBtnClick
wait 3
tap 02CompetitorPic
wait 2" + Taps("RScoreBtn", 10) + @"
tap ScendBtn
wait 1
tap ScoreCheckBox(Clone)/OKBtn
wait 7
show");
            // 60 + 10 = 70 stays below 100, so it costs nothing. It is saved under event "5",
            // apart from event "1".
            Assert.Contains("MyScore  label=\"70\"", summer);
            Assert.Equal(70, (int)host.Account()["Events"]["5"]["Idols"]["3"]["Score"]);
        }

        [Fact]
        public void PredictionIsMadeOnceAnIdolAndKeptAfterRestart()
        {
            HostRun host = HostRun.PastTutorial();
            // Screen 1 is taken after OK is tapped with no idol picked. Screen 2 is taken after
            // item 0 is picked and OK is tapped.
            string output = host.Run(HostRun.LoginScript + Events + @"
tap VoteListBtn02/OnBtnClick
wait 3
tap 02CompetitorPic
wait 2
tap IdolPredictionPagePanel(Clone)/OKClick
wait 1
show
tap IdolPredictionPagePanel(Clone)/OnItem0Click
tap IdolPredictionPagePanel(Clone)/OKClick
wait 3
show");
            // The whole output is checked, so an exception printed at any step fails the test.
            Assert.DoesNotContain("Exception", output);
            // OK with nothing picked does nothing.
            Assert.Contains("PredictTip1  label=\"Who will win? Make your prediction!\"", Screen(output, 1));
            Assert.Contains("FTypeTitle  label=\"Your prediction: Leo Hayashi takes first place!\"", Screen(output, 2));
            // The only prediction made is this one, so the picked item shows 100%.
            Assert.Contains("FTypePercent0  label=\"100%\"", Screen(output, 2));

            JsonNode account = host.Account();
            Assert.True((bool)account["Events"]["3"]["Idols"]["3"]["Predicted"]);
            Assert.Equal(1, (int)account["Events"]["3"]["Idols"]["3"]["PredictionItem1"]);

            // A fresh login on the same host stands for the restart. The saved prediction shows as
            // soon as the event opens.
            string again = host.Run(HostRun.LoginScript + Events + @"
tap VoteListBtn02/OnBtnClick
wait 3
show");
            Assert.Contains("FTypeTitle  label=\"Your prediction: Leo Hayashi takes first place!\"", again);
        }

        [Fact]
        public void InvestmentShowsEachSupportedIdolsSupportAndRank()
        {
            HostRun host = HostRun.PastTutorial();
            // Gives the beauty gift (giftItem0) from the second ranking row, then goes through My
            // page to the bank. Screen 1 is the support summary. Screen 2 is taken after the first
            // investment row is tapped.
            string output = host.Run(HostRun.LoginScript + Ranking + @"
tap RankContent/2
wait 3
tap giftItem0/OnGiftItemBtnClick
wait 1
tap GiftInfoBox(Clone)/GiftBtn
wait 4
tap MainPagePanel(Clone)/BackBtn
wait 3
tap MainPagePanel(Clone)/MyPageBtnClick
wait 3
tap MyPagePanel(Clone)/BankButtonClick
wait 3
show
tap InvestmentBtn(Clone)/BtnClick
wait 3
show");
            string summary = Screen(output, 1);
            // The beauty gift counts double on the bonus day of the data.
            Assert.Contains("IdolNameLabel  label=\"Hiro Tanaka\"", summary);
            Assert.Contains("RankLabel  label=\"Weekly rank: 1\"", summary);
            Assert.Contains("FansInfo  label=\"Fan title: New fan\\nFan rank: 1\\nSupport points: 10\"", summary);
            Assert.Contains("GiftValue  label=\"Gifts sent: 1\"", summary);
            // The first row, Kai's, opens his gift page: the tutorial's gift, not doubled.
            Assert.Contains("TotalValue  label=\"Total value: 5\"", Screen(output, 2));
        }

        [Fact]
        public void MarqueeOnTheMenuTellsOfTheGiftsGiven()
        {
            HostRun host = HostRun.PastTutorial();
            string before = host.Run(HostRun.LoginScript + @"
show");
            // The tutorial's gift to Kai is the news so far.
            Assert.Matches("MarqueeLabel  label=\"[^\"]*(Kai Morita[^\"]*Yuki|Yuki[^\"]*Kai Morita)[^\"]*\"", before);
            Assert.DoesNotContain("Hiro Tanaka", before);
            // Gives a beauty gift from the second ranking row so that Hiro appears in the news.
            host.Run(HostRun.LoginScript + Ranking + @"
tap RankContent/2
wait 3
tap giftItem0/OnGiftItemBtnClick
wait 1
tap GiftInfoBox(Clone)/GiftBtn
wait 4
tap MainPagePanel(Clone)/BackBtn
wait 3");
            string after = host.Run(HostRun.LoginScript + @"
show");
            Assert.Matches("MarqueeLabel  label=\"[^\"]*(Hiro Tanaka[^\"]*Yuki|Yuki[^\"]*Hiro Tanaka)[^\"]*\"", after);
        }

        [Fact]
        public void EventTutorialsLeadThroughTheRankingTheGiftAndTheRankUp()
        {
            // A new HostRun, not PastTutorial, so the player starts from the new-player script and
            // goes through the tutorial.
            HostRun host = new HostRun();
            // The Replace calls put a show before three taps. Screens 2, 3 and 4 are taken just
            // before RankTeaching, GiftInfoBox and RankUpTeaching. Screen 1 comes before the back
            // key, and -1 is the final show.
            string output = host.Run(HostRun.NewPlayerScript + @"
show
back
wait 1" + Tutorial.Replace("tap RankTeaching", "show\ntap RankTeaching").Replace("tap GiftInfoBox", "show\ntap GiftInfoBox")
                .Replace("tap RankUpTeaching", "show\ntap RankUpTeaching") + @"
show");
            Assert.Contains("infoLabel  label=\"Gather points with your idols and trade them for prizes here.\"", Screen(output, 1));
            // The back key does nothing in the tutorial.
            Assert.Contains("infoLabel  label=\"See how your idols rank against each other.\"", Screen(output, 2));
            Assert.Contains("infoLabel  label=\"Give a gift to raise your idol's abilities.\"", Screen(output, 3));
            Assert.Contains("Info  label=\"Give him a beauty gift?\\nIt costs 10 diamonds.\"", Screen(output, 3));
            string rankUp = Screen(output, 4);
            Assert.Contains("infoLabel  label=\"Your idol moved up in the ranking!\"", rankUp);
            // On the rank-up step Kai leads the first tab with a total of 135.
            Assert.Matches("Name  label=\"Kai Morita\"\\s+Fance  label=\"Total: 135\"\\s+Lose  label=\"\"\\s+Rank  label=\"TOP1\"", rankUp);
            Assert.Contains("infoLabel  label=\"Tap here to visit the lottery!\"", Screen(output, -1));
            // The tutorial ends with the same 40 diamonds the other tests start from.
            Assert.Equal(40, (int)host.Account()["GoldCoin"]);

            // The score and versus pages teach themselves on the first visit only.
            HostRun player = HostRun.PastTutorial();
            // Four GoNextStep taps step through the score page's teaching. The page is then left
            // and opened again, and screen 2 is taken on that second visit.
            string pages = player.Run(HostRun.LoginScript + Events + @"
tap VoteListBtn00/OnBtnClick
wait 3
show
tap CompetitorScorePageTeaching(Clone)/GoNextStep
tap CompetitorScorePageTeaching(Clone)/GoNextStep
tap CompetitorScorePageTeaching(Clone)/GoNextStep
tap CompetitorScorePageTeaching(Clone)/GoNextStep
tap MainPagePanel(Clone)/BackBtn
wait 2
tap VoteListBtn00/OnBtnClick
wait 3
show");
            Assert.Contains("infoLabel  label=\"Welcome to the score event!\"", Screen(pages, 1));
            Assert.DoesNotContain("CompetitorScorePageTeaching", Screen(pages, 2));
        }
    }
}
