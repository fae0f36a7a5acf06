/*
 * These tests drive the game through HostRun. Each builds a host with a player and runs a script
 * of taps, waits and shows, starting from the login script. It then checks two things: the printed
 * screen dumps and the saved account JSON. The script constants are concatenated to reach a page,
 * and the helpers patch the account, count cards and keep only the last shown screen. Several
 * tests call Run more than once on one host, so the account saved by one run is what the next run
 * loads.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Lotteries, the lottery shop, the roulette, the gift box and the daily login gift.
    /// </summary>
    public class LotteryTests
    {
        /// <summary>
        /// Opens the lottery list from the main page's side purchase button; CoinLottery and the
        /// tests append their own steps after it.
        /// </summary>
        const string Lotteries = @"
tap MainPagePanel(Clone)/SidePurchaseGiftButtonClick
wait 2";

        /// <summary>
        /// Builds on Lotteries, so it only works after the list is open; the tests treat the page
        /// this Buy tap opens as the coin lottery.
        /// </summary>
        const string CoinLottery = Lotteries + @"
tap LotteryObj(Clone)/Buy
wait 1";

        /// <summary>The voice lottery, as the idol profile's "buy" button opens it.</summary>
        const string VoiceLottery = @"
tap MainPagePanel(Clone)/TalkBtnClick
wait 2
tap TalkObject2/ToIdolInfo
wait 2
tap IdolInfoPage(Clone)/OnBuyButtonClick
wait 1";

        /// <summary>
        /// Reads the whole account, changes one top-level key and writes the whole account back, so
        /// the other keys survive; call it before host.Run so the next run loads the change.
        /// </summary>
        static void SetAccount(HostRun host, string key, JsonNode value)
        {
            JsonNode account = host.Account();
            account[key] = value;
            host.SetAccount(account);
        }

        /// <summary>
        /// Returns 0 for an id missing from Cards, so before/after differences also work for cards
        /// the player never had.
        /// </summary>
        static int Card(JsonNode account, string id)
        {
            JsonNode amount = account["Cards"][id];
            return amount == null ? 0 : (int)amount;
        }

        /// <summary>
        /// Keeps the output from the last "&gt; show" echo on, so assertions only see the final
        /// screen; the output must contain a show, or LastIndexOf gives -1 and Substring throws.
        /// </summary>
        static string LastScreen(string output)
        {
            return output.Substring(output.LastIndexOf("> show"));
        }

        [Fact]
        public void LotteryListShowsPricesAndTheFreeDrawCountdownKeptAfterRestart()
        {
            HostRun host = HostRun.WithPlayer();
            string first = host.Run(HostRun.LoginScript + Lotteries + @"
show
tap LotteryObj(Clone)/Buy
wait 1
tap InLotteryPagePanel(Clone)/buyoneclick
wait 3
tap LotteryShowOne(Clone)/cancel
tap InLotteryPage(Clone)/BackBtn
wait 1
show");
            // The slice runs from the first show to the echo of the first tap on LotteryObj, i.e.
            // the list before any draw; no "Free in" there means no countdown runs until the free
            // draw is used.
            string list = first.Substring(first.IndexOf("> show"), first.IndexOf("> tap LotteryObj") - first.IndexOf("> show"));
            Assert.Matches("BuyGiftName  label=\"Coin lottery\"[\\s\\S]*?Cost  label=\"300\"", list);
            Assert.Matches("BuyGiftName  label=\"Diamond lottery\"[\\s\\S]*?Cost  label=\"30\"", list);
            Assert.Contains("BuyGiftName  label=\"Voice lottery\"", list);
            Assert.DoesNotContain("Free in", list);
            // After the free draw, the countdown starts just under a day, at 23:59 and some
            // seconds.
            Assert.Contains("FreeTime  label=\"Free in 23:59:", LastScreen(first));

            // A second run restarts the client on the same saved account; the countdown still
            // showing means it was kept across the restart.
            string again = host.Run(HostRun.LoginScript + Lotteries + @"
show");
            Assert.Contains("FreeTime  label=\"Free in 23:59:", LastScreen(again));
        }

        [Fact]
        public void DrawsTakeThePriceAndGiveTheLotterysPrizes()
        {
            HostRun host = HostRun.WithPlayer();
            // Coins for the ten-draw: twice 1000, bought in the bank for 10 diamonds each.
            host.Run(HostRun.LoginScript + @"
tap MenuPagePanel/StoreBtnClick
wait 1
tap BankMainPagePanel/OnButton1Click
wait 2
tap Slot0/OnBuyButtonClick
wait 2
tap UIMessageBox(Clone)/OnOK
tap Slot0/OnBuyButtonClick
wait 2
tap UIMessageBox(Clone)/OnOK");
            // Taken after the bank purchases, so the differences below count only the lottery
            // draws.
            JsonNode before = host.Account();
            string output = host.Run(HostRun.LoginScript + CoinLottery + @"
tap InLotteryPagePanel(Clone)/buyoneclick
wait 3
show
tap LotteryShowOne(Clone)/cancel
tap InLotteryPagePanel(Clone)/buytenclick
wait 12
show");
            // The free draw costs nothing; the ten-draw costs Gold_10 in silver and gives 11.
            Match one = Regex.Match(output, "ItemName  label=\"([^\"]+)\"");
            // The first ItemName in the whole output comes from the free single draw's result
            // screen.
            Assert.True(one.Success);
            // A prize can appear once with an amount above 1, so the X amounts are summed rather
            // than the matches counted.
            MatchCollection ten = Regex.Matches(LastScreen(output), "(Teddy bear|Scarf|Watch|Perfume|Headphones|Sneakers|Silver ring)  X(\\d+)");
            int drawn = 0;
            foreach (Match prize in ten)
                drawn += int.Parse(prize.Groups[2].Value);
            Assert.Equal(11, drawn);
            // In the label, each prize is followed by a literal backslash and n; the four
            // backslashes in the C# string become the regex's escaped backslash.
            Assert.Matches("InfoLabel  label=\"((Teddy bear|Scarf|Watch|Perfume|Headphones|Sneakers|Silver ring)  X\\d+\\\\n)+\"", LastScreen(output));

            JsonNode after = host.Account();
            // Only the ten-draw's 2700 may leave the balance, which holds only if the single draw
            // was free.
            Assert.Equal((int)before["SilverCoin"] - 2700, (int)after["SilverCoin"]);
            int added = 0;
            foreach (string id in new[] { "11", "12", "13", "14", "15", "16", "17" })
                added += Card(after, id) - Card(before, id);
            // 12 = 1 card from the free draw + 11 from the ten-draw, over the seven prize ids.
            Assert.Equal(12, added);

            string again = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show");
            // A fresh run shows the saved balance in the sidebar. 400 fits a starting balance of
            // 1100: 1100 + 2000 from the bank - 2700 = 400.
            Assert.Contains("SidebarCoinLabel  label=\"400\"", again);
        }

        [Fact]
        public void TenDrawRefusedWhenCoinsAreShort()
        {
            HostRun host = HostRun.WithPlayer();
            JsonNode before = host.Account();
            string output = host.Run(HostRun.LoginScript + CoinLottery + @"
tap InLotteryPagePanel(Clone)/buytenclick
wait 2
show");
            // This new player has no bank coins, so the ten-draw must show the refusal message
            // instead of a result screen.
            Assert.Contains("2Message  label=\"金币不足!请购买!\"", LastScreen(output));
            Assert.DoesNotContain("LotteryShowTen", LastScreen(output));
            JsonNode after = host.Account();
            Assert.Equal((int)before["SilverCoin"], (int)after["SilverCoin"]);
            // Comparing the whole Cards object as JSON text shows that the refused draw handed out
            // no card at all.
            Assert.Equal(before["Cards"].ToJsonString(), after["Cards"].ToJsonString());
        }

        [Fact]
        public void VoicesLandInTheAlbumAndARepeatTurnsIntoDiamonds()
        {
            HostRun host = HostRun.WithPlayer();
            // 1000 diamonds pay for the six paid draws at 30 each.
            SetAccount(host, "GoldCoin", 1000);
            // The free draw and six paid ones: seven draws from the six voices and songs.
            string draws = HostRun.LoginScript + VoiceLottery + @"
tap InLotteryPagePanel(Clone)/buyoneclick
wait 4
tap LotteryShowBatter(Clone)/cancel";
            // Each repeat buys the next draw from the result screen and then closes the
            // LotteryShowBatter screen that follows it.
            for (int i = 0; i < 6; i++)
                draws += @"
tap LotteryShowOne(Clone)/buyonebuynextbtn
wait 4
tap LotteryShowBatter(Clone)/cancel";
            string output = host.Run(draws + @"
show");
            // Each ShowBox(Clone) on the final screen is one repeat. Seven draws from six items
            // must repeat at least once, hence the check below.
            int repeats = Regex.Matches(LastScreen(output), "ShowBox\\(Clone\\)\\n").Count;
            Assert.True(repeats >= 1);
            Assert.Contains("Title  label=\"Already yours\"", LastScreen(output));
            Assert.Contains("Amount  label=\"10\"", LastScreen(output));

            JsonNode after = host.Account();
            // For example, with 2 repeats: 1000 - 180 + 20 = 840.
            Assert.Equal(1000 - 6 * 30 + repeats * 10, (int)after["GoldCoin"]);
            int media = 0;
            foreach (string id in new[] { "1000012", "1000022", "1000032", "2000001", "2000002", "2000003" })
                media += Card(after, id);
            // With 2 repeats, 5 of the seven draws are owned media cards.
            Assert.Equal(7 - repeats, media);
        }

        [Fact]
        public void ShopSellsAnItemForItsPriceAndRefusesWhenCoinsAreShort()
        {
            HostRun host = HostRun.WithPlayer();
            // Slot4 opens with a quantity of 1, so five adds make 6, i.e. 6 × 200 = 1200 coins,
            // more than the player has. After the refusal, four subtracts bring it to 2, which
            // costs 400.
            string output = host.Run(HostRun.LoginScript + Lotteries + @"
tap DailyLotteryPagePanel/OnTabStoreClick
tap Slot4/OnSlotClick
wait 1
tap m_SubWindowPrefab(Clone)/OnAddButtonClick
tap m_SubWindowPrefab(Clone)/OnAddButtonClick
tap m_SubWindowPrefab(Clone)/OnAddButtonClick
tap m_SubWindowPrefab(Clone)/OnAddButtonClick
tap m_SubWindowPrefab(Clone)/OnAddButtonClick
show
tap m_SubWindowPrefab(Clone)/OnBuyButtonClick
wait 2
show
tap UIMessageBox(Clone)/OnCancel
tap m_SubWindowPrefab(Clone)/OnSubButtonClick
tap m_SubWindowPrefab(Clone)/OnSubButtonClick
tap m_SubWindowPrefab(Clone)/OnSubButtonClick
tap m_SubWindowPrefab(Clone)/OnSubButtonClick
tap m_SubWindowPrefab(Clone)/OnBuyButtonClick
wait 2
show");
            Assert.Contains("m_TotalCostLabel  label=\"1200\"", output);
            Assert.Contains("2Message  label=\"Not enough coins. Buy more?\"", output);
            Assert.Contains("2Message  label=\"You bought Roulette ticket x2!\"", LastScreen(output));
            // 700 after paying 400 fits the same starting balance of 1100.
            Assert.Contains("m_PlayerInfoMoneyAmount  label=\"700\"", LastScreen(output));
            JsonNode after = host.Account();
            Assert.Equal(700, (int)after["SilverCoin"]);
            Assert.Equal(2, Card(after, "19"));
        }

        [Fact]
        public void RouletteNeedsATicketTakesOneAndGivesThePrizeItStopsOn()
        {
            // The first spin has no ticket and must show the prompt. Then one ticket is bought at
            // the default quantity of 1, and the wheel is spun again with a long wait so the spin
            // can finish.
            HostRun host = HostRun.WithPlayer();
            JsonNode before = host.Account();
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/RouletteButtonClick
wait 1
tap Roulette(Clone)/StartBtnClick
wait 1
show
tap UIMessageBox(Clone)/OnCancel
tap MainPagePanel(Clone)/SideStoreButtonClick
wait 2
tap Slot4/OnSlotClick
wait 1
tap m_SubWindowPrefab(Clone)/OnBuyButtonClick
wait 2
tap DailyLotteryPagePanel/OnBackButtonClick
wait 1
tap MainPagePanel(Clone)/RouletteButtonClick
wait 1
tap Roulette(Clone)/StartBtnClick
wait 20
show");
            Assert.Contains("2Message  label=\"You have no roulette tickets. Open your gifts to find one?\"", output);
            string result = LastScreen(output);
            JsonNode after = host.Account();
            // The one ticket bought is spent by the spin.
            Assert.Equal(0, Card(after, "19"));

            // What changed besides the ticket bought for 200 coins is the prize shown.
            Dictionary<string, int> gained = new Dictionary<string, int>();
            // The 200 coins paid for the ticket are taken out, so only a coin prize is left.
            gained["Coins"] = (int)after["SilverCoin"] - ((int)before["SilverCoin"] - 200);
            gained["Diamonds"] = (int)after["GoldCoin"] - (int)before["GoldCoin"];
            gained["Energy"] = (int)after["Stamina"] - (int)before["Stamina"];
            gained["Rose"] = Card(after, "20") - Card(before, "20");
            gained["Chocolate"] = Card(after, "10") - Card(before, "10");
            gained["Teddy bear"] = Card(after, "11") - Card(before, "11");
            gained["Gather star"] = Card(after, "18") - Card(before, "18");
            gained["Idol card"] = Card(after, "9") - Card(before, "9");
            // The name in the tip must match a dictionary key exactly; any other name makes the
            // lookup below throw.
            Match won = Regex.Match(result, "Tip  label=\"You won (.+) x(\\d+)!\"");
            if (won.Success)
            {
                Assert.Equal(int.Parse(won.Groups[2].Value), gained[won.Groups[1].Value]);
                gained.Remove(won.Groups[1].Value);
            }
            else if (result.Contains("First prize!"))
            {
                // A first prize shows no tip and must be worth exactly 50 diamonds.
                Assert.Equal(50, gained["Diamonds"]);
                gained.Remove("Diamonds");
            }
            else
            {
                Assert.Contains("2Message  label=\"Better luck next time!\"", result);
            }
            // Every resource the prize did not name must be unchanged.
            foreach (KeyValuePair<string, int> other in gained)
                Assert.Equal(0, other.Value);
        }

        [Fact]
        public void GiftBoxOpensTheGiftsGathered()
        {
            // Each of the two draws adds one gift box, so two gifts wait when the box page opens.
            HostRun host = HostRun.WithPlayer();
            // Each draw brings a gift box: the coin lottery's free draw and one for 300 coins.
            host.Run(HostRun.LoginScript + CoinLottery + @"
tap InLotteryPagePanel(Clone)/buyoneclick
wait 3
tap LotteryShowOne(Clone)/cancel
tap InLotteryPagePanel(Clone)/buyoneclick
wait 3");
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/GiftButtonClick
wait 1
show
tap AcceptGiftPage(Clone)/GiftOpen
wait 6
show");
            // Before opening, the page counts 2 gifts.
            Assert.Matches("Count  label=\"2\"\\s+Title  label=\"Gifts are waiting for you!\"", output);
            string opened = LastScreen(output);
            // After opening, the count drops to 0 and the empty title shows.
            Assert.Matches("Count  label=\"0\"\\s+Title  label=\"No gifts right now. Come back later!\"", opened);
            // The first InfoLabel after GiftListBox holds the opened contents.
            Match list = Regex.Match(opened, "GiftListBox\\(Clone\\)[\\s\\S]*?InfoLabel  label=\"([^\"]+)\"");
            Assert.True(list.Success);
            // Every entry in the contents ends with " x n " and a literal backslash-n.
            Assert.Matches("^(.+ x \\d+ \\\\n)+$", list.Groups[1].Value);
            // Opening the gifts used up every card 18.
            Assert.Equal(0, Card(host.Account(), "18"));
        }

        [Fact]
        public void DailyLoginGiftAndMissedDaysBoughtForDiamonds()
        {
            HostRun host = HostRun.WithPlayer();
            // A new day: yesterday's login was the last one.
            SetAccount(host, "LastLoginDay", "");
            // 50 diamonds is less than the 100 that even one missed day costs, so the first
            // purchase is refused.
            SetAccount(host, "GoldCoin", 50);
            string today = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/DailyAttendanceButtonClick
wait 3
show
tap m_LoginGiftPageSubWindowPrefab(Clone)/OnConfirmButtonClick
tap LoginGiftPagePanel/OnGotUntakeButtonClick
wait 1
show
tap UIMessageBox(Clone)/OnOK
wait 2
show");
            // Monday's entry is 1, Saturday's 6; Sunday gives entry 7's everyday reward.
            string[] gifts = { "sprite=money\\s+m_Amount  label=\"X100\"", "sprite=money\\s+m_Amount  label=\"X500\"",
                "sprite=stone\\s+m_Amount  label=\"X5\"", "sprite=rose\\s+m_Amount  label=\"X1\"", "sprite=money\\s+m_Amount  label=\"X800\"",
                "sprite=chocolate\\s+m_Amount  label=\"X1\"", "sprite=stone\\s+m_Amount  label=\"X10\"" };
            // The expected values depend on the weekday the test runs on.
            DayOfWeek day = DateTime.Now.DayOfWeek;
            // Indexed by DayOfWeek, so Sunday picks gifts[0]; on a Wednesday, gifts[3] (rose X1).
            Assert.Matches("m_LoginGiftPageSubWindowPrefab\\(Clone\\)[\\s\\S]*?m_Icon  " + gifts[(int)day], today);
            // The missed days are the weekdays before today, counted from Monday: Wednesday gives
            // 2, Sunday gives 6.
            int missed = day == DayOfWeek.Sunday ? 6 : (int)day - 1;
            Assert.Contains("m_LoginRewardUntakeAmountLabel  label=\"" + missed + "\"", today);
            // On a Monday no day is missed, so there is nothing to buy.
            if (missed == 0)
                return;
            // Diamonds in the gifts of Monday to Saturday.
            int[] diamonds = { 0, 5, 0, 0, 0, 10 };
            // 100 diamonds per missed day; on a Wednesday the price is 200.
            Assert.Contains("Spend " + missed * 100 + " diamonds to collect the login gifts of the " + missed + " days you missed?", today);
            Assert.Contains("2Message  label=\"Not enough diamonds. Buy more?\"", LastScreen(today));
            // The balance is 50 plus today's collected gift. diamonds[missed] is today's entry, so
            // a Tuesday gives 55 and a Sunday adds nothing.
            Assert.Equal(50 + (day == DayOfWeek.Sunday ? 0 : diamonds[missed]), (int)host.Account()["GoldCoin"]);

            // Enough diamonds now for any count of missed days, at most 600.
            SetAccount(host, "GoldCoin", 1000);
            string bought = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/DailyAttendanceButtonClick
wait 3
tap LoginGiftPagePanel/OnGotUntakeButtonClick
wait 1
tap UIMessageBox(Clone)/OnOK
wait 2
show");
            Assert.Contains("m_LoginRewardUntakeAmountLabel  label=\"0\"", LastScreen(bought));
            JsonNode after = host.Account();
            int expected = 1000 - missed * 100;
            // Each missed day is marked in LoginWeek and credits its own gift. A Sunday gives 1000
            // - 600 + 5 + 10 = 415.
            for (int i = 0; i < missed; i++)
            {
                Assert.True((bool)after["LoginWeek"][i]);
                expected += diamonds[i];
            }
            Assert.Equal(expected, (int)after["GoldCoin"]);
        }

        /// <summary>
        /// The first time a story event needs more heart than the idol has ("Maybe not." leads to
        /// one that needs level 2), the chat window's tutorial shows the gifts and brings the
        /// newbie gift: five kinds of gift, in the album at once.
        /// </summary>
        [Fact]
        public void FavorNotEnoughTutorialBringsTheNewbieGift()
        {
            // Answering Ans3 twice reaches the story event that needs more heart. The four
            // background taps step through the tutorial, and OK accepts the newbie gift.
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/TalkBtnClick
wait 3
tap TalkObject2/OnTalk
wait 3
tap TalkwindowPagePanel(Clone)/InputClick
tap TalkwindowPagePanel(Clone)/Ans3
tap TalkwindowPagePanel(Clone)/EnterClick
wait 12
tap TalkwindowPagePanel(Clone)/InputClick
tap TalkwindowPagePanel(Clone)/Ans3
tap TalkwindowPagePanel(Clone)/EnterClick
wait 12
show
tap TalkwindowTutorial(Clone)/TeachingInfoBox(Clone)/Background
tap TalkwindowTutorial(Clone)/TeachingInfoBox(Clone)/Background
tap TalkwindowTutorial(Clone)/TeachingInfoBox(Clone)/Background
tap TalkwindowTutorial(Clone)/TeachingInfoBox(Clone)/Background
wait 1
tap FavorNotEnoughRewardPrefab(Clone)/OnOKClick
wait 1
show");
            // screens[0] is the text before the first show, so screens[1] and screens[2] are the
            // two shown screens.
            string[] screens = output.Split("> show");
            Assert.Contains("infoLabel  label=\"His heart level is too low for this story.\"", screens[1]);
            Assert.Contains("infoLabel  label=\"Tap the heart to give him a teddy bear.\"", screens[2]);
            // The tutorial's gift panel shows three teddy bears.
            Assert.Matches("CountText  label=\"X3\"\\s+GiftIcon  sprite=teddy", screens[2]);
            JsonNode account = host.Account();
            // Card counts in the order 16, 11, 15, 13, 14.
            Assert.Equal(new int[] { 5, 3, 3, 2, 2 }, new int[] { Card(account, "16"), Card(account, "11"), Card(account, "15"), Card(account, "13"), Card(account, "14") });
        }

        /// <summary>
        /// An empty code is not sent, an unknown code is refused as not valid, and a code of
        /// Table/PromoCode is rewarded once, by a mail of diamonds.
        /// </summary>
        [Fact]
        public void PromoCodeIsRefusedWhenUnknownAndRewardedByMailOnce()
        {
            HostRun host = HostRun.WithPlayer();
            // The first tap sends the empty field. Then come an unknown code, a known one, and the
            // same known code again.
            string output = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/OnInputPromoPageClick
wait 1
tap InputPromoPagePanel/PassPromoCode
wait 1
show
type PlayerInput SPRING2014
tap InputPromoPagePanel/PassPromoCode
wait 1
show
tap UIMessageBox_large(Clone)/OnOK
type PlayerInput IDOLSTART
tap InputPromoPagePanel/PassPromoCode
wait 1
show
tap UIMessageBox_large(Clone)/OnOK
tap InputPromoPagePanel/PassPromoCode
wait 1
show");
            string[] screens = output.Split("> show");
            // An empty code opens no dialog.
            Assert.DoesNotContain("UIMessageBox_large(Clone)", screens[1]);
            Assert.Contains("PlayerInput  label=\"SPRING2014\"", screens[2]);
            Assert.Contains("2Message  label=\"This code is not valid.\"", screens[2]);
            Assert.Contains("5Title  label=\"Promo code\"", screens[2]);
            Assert.Contains("2Message  label=\"Your reward has been sent to your mailbox.\"", screens[3]);
            Assert.Contains("2Message  label=\"This code has already been used.\"", screens[4]);
            // The reward mail is expected as the second entry in Mails.
            JsonNode mail = host.Account()["Mails"][1];
            Assert.Equal("IDOLSTART", (string)mail["Context"]);
            Assert.Equal(30, (int)mail["Attachment"]);
        }

        [Fact]
        public void ScoreSharedOnWeiboBringsItsRewardOnlyWhenTheShareGoesThrough()
        {
            // This player is past the tutorial, so the vote pages can be reached.
            HostRun host = HostRun.PastTutorial();
            // Reaches a competitor's score page and taps LScoreBtn 40 times, repeated through
            // Enumerable.Repeat, before sending and confirming the score.
            string scoreLeo = @"
tap MenuPagePanel/VoteBtnClick
wait 3
tap VoteListBtn00/OnBtnClick
wait 3
tap 02CompetitorPic
wait 2" + string.Concat(System.Linq.Enumerable.Repeat("\ntap LScoreBtn", 40)) + @"
tap ScendBtn
wait 1
tap ScoreCheckBox(Clone)/OKBtn
wait 7";
            // The score page's share icon calls ShowShareView; the phone's Weibo answers as typed.
            string output = host.Run(HostRun.LoginScript + scoreLeo + @"
tap CompetitorScorePage(Clone)/ShowShareView
wait 1
tap ShareView(Clone)/OnWeibo
wait 1
android #Daemon ShareRequest CANCEL
wait 2
show
tap ShareView(Clone)/OnWeibo
wait 1
android #Daemon ShareRequest OK
wait 2
show", "--flag", "WeiboShare");
            // screens[0] is the screen after the cancelled share, screens[1] the one after the
            // share that went through.
            string[] screens = HostRun.Screens(output);
            // The share request carries the share text, which the output records.
            Assert.Contains("WeiboShare(\"#Daemon\", \"Share with your friends:", output);
            // A cancelled share leaves the count at 10 and adds no accept button.
            Assert.Contains("GiftCount  label=\"10\"", screens[0]);
            Assert.DoesNotContain("AcceptGiftBtn(Clone)", screens[0]);
            // A share that went through lowers the count to 9 and shows the gift to accept.
            Assert.Contains("GiftCount  label=\"9\"", screens[1]);
            Assert.Contains("AcceptGiftBtn(Clone)", screens[1]);
        }
    }
}
