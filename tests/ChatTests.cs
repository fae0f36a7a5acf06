using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Chatting with Kai, the idol the new player picks at the start, along his story (Chat102):
    /// three chats, a story event that needs heart level 1 (another, after the answer "Maybe
    /// not.", needs level 2), and a last chat that ends the story. The player starts with 50
    /// diamonds, 1100 coins, 3 energy, one rose and one chocolate.
    /// </summary>
    public class ChatTests
    {
        const string OpenTalkList = HostRun.LoginScript + @"
tap MainPagePanel(Clone)/TalkBtnClick
wait 3";

        const string OpenChat = OpenTalkList + @"
tap TalkObject2/OnTalk
wait 3";

        /// <summary>Ren joins the talk list for the idol card that the test gives.</summary>
        const string AddRen = @"
tap TalkObjectBlank/OnSelectNewIdol
wait 2
tap m_AreaIdolParentList0/Ele0/OnToggleClick
tap IdolSelectPagePanel/OnConfirmButtonClick
wait 2
tap UIMessageBox(Clone)/OnOK
wait 3";

        /// <summary>Through the two pages of a story event to its options.</summary>
        const string ReadEvent = @"
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1";

        const string OpenGifts = @"
tap TalkwindowPagePanel(Clone)/GiveGift";

        /// <summary>The first gift of the row (the rose) is shown, then given or offered for sale.</summary>
        const string TapRoseTwice = @"
tap picture(Clone)
tap picture(Clone)
wait 2";

        /// <summary>Picks an answer and sends it, then waits for the idol's reply (3 to 8 s).</summary>
        static string Answer(int option, int wait = 12)
        {
            return "\ntap TalkwindowPagePanel(Clone)/InputClick\ntap TalkwindowPagePanel(Clone)/Ans" + option
                + "\ntap TalkwindowPagePanel(Clone)/EnterClick\nwait " + wait;
        }

        static string[] SavedChatGifts(JsonNode player)
        {
            return player["ChatGifts"].AsArray().Select(gift => (string)gift["Data"]).ToArray();
        }

        /// <summary>A player past the tutorial with an idol card, for Ren.</summary>
        static HostRun PastTutorialWithAnIdolCard()
        {
            HostRun host = HostRun.PastTutorial();
            JsonNode account = host.Account();
            account["Cards"]["9"] = 1;
            host.SetAccount(account);
            return host;
        }

        /// <summary>Sets one of an idol's times saved on the device; returns the file.</summary>
        static string SetIdolTime(HostRun host, int idol, string field, System.DateTime time)
        {
            string prefs = Path.Combine(host.PersistentPath, "PlayerPrefs.txt");
            File.WriteAllText(prefs, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(prefs),
                "(IdolData" + idol + "\t[^\n]*\"" + field + "\":\")[^\"]*", "${1}" + time));
            return prefs;
        }

        [Fact]
        public void TalkListShowsTheIdolAndMarksHisReplyAsUnread()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenTalkList + @"
show
tap TalkObject2/OnTalk
wait 3" + Answer(1, 0) + @"
tap TalkwindowPagePanel(Clone)/BackBtnClick
wait 12
pause
show
tap TalkObjectBlank/OnSelectNewIdol
wait 2
tap Ele0/OnToggleClick
tap IdolSelectPagePanel/OnConfirmButtonClick
wait 3
show");
            string[] screens = output.Split("> show");
            Assert.Contains("NameLabel  label=\"Kai Morita\"", screens[1]);
            Assert.Contains("TalkLabel  label=\"I was practising new moves all morning.\"", screens[1]);
            Assert.DoesNotContain("Quantity", screens[1]);
            // The reply came while the list was shown: it is the latest line, and unread.
            Assert.Contains("TalkLabel  label=\"Do you like the sea?\"", screens[2]);
            Assert.Contains("Quantity", screens[2]);
            Assert.Contains("Tipcount  label=\"1\"", screens[2]);
            // Adding an idol needs an idol card, which the new player does not have.
            Assert.Contains("label=\"You have no idol card.\"", screens[3]);
            Assert.Equal(new int[] { 2 }, host.Account()["UnlockIdols"].AsArray().Select(id => (int)id));
            // Leaving the game and coming back on the list, with the chat window closed.
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void GoodAnswerRaisesFavorAndTheIdolRepliesWithTheChatItLeadsTo()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + @"
tap TalkwindowPagePanel(Clone)/InputClick
show" + Answer(1) + @"
show");
            string[] screens = output.Split("> show");
            Assert.Contains("Text  label=\"It was great!\"", screens[1]);
            Assert.Contains("Text  label=\"Why do you ask?\"", screens[1]);
            Assert.Contains("HeartText  label=\"0%\"", screens[1]);
            Assert.Contains("HeartText  label=\"20%\"", screens[2]);
            Assert.Contains("Text  label=\"The beach was amazing today.\"", screens[2]);
            Assert.Contains("Text  label=\"Do you like the sea?\"", screens[2]);
            Assert.Contains("NowTime  label=\"Energy 3\"", screens[2]);
            JsonNode player = host.Account();
            Assert.Equal(3, (int)player["Stamina"]);
            Assert.Equal(1, (int)player["Idols"][0]["HeartExp"]);
        }

        [Fact]
        public void BadAnswerCostsEnergyAndTheLogIsKeptAfterRestart()
        {
            HostRun host = HostRun.WithPlayer();
            string first = host.Run(OpenChat + Answer(3) + @"
show");
            Assert.Contains("NowTime  label=\"Next energy in ", first);
            Assert.Equal(2, (int)host.Account()["Stamina"]);

            string again = host.Run(OpenChat + @"
show");
            string log = again.Substring(again.LastIndexOf("> show"));
            Assert.Contains("Text  label=\"Why do you ask?\"", log);
            Assert.Contains("Text  label=\"Do you like the sea?\"", log);
            Assert.Contains("NowTime  label=\"Next energy in ", log);
        }

        [Fact]
        public void SkippingTheWaitTakesGoldAndPostsAQuickLine()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + Answer(1, 0) + @"
tap TalkwindowPagePanel(Clone)/InputClick
show
tap TalkwindowPagePanel(Clone)/Ans1
tap TalkwindowPagePanel(Clone)/EnterClick
wait 3
show");
            string[] screens = output.Split("> show");
            Assert.Contains("label=\"Waiting for his reply...\"", screens[1]);
            Assert.Contains("Cost  label=\"5\"", screens[1]);
            Assert.Contains("Text  label=\"Do you like the sea?\"", screens[2]);
            JsonNode player = host.Account();
            Assert.Equal(45, (int)player["GoldCoin"]);
            Assert.StartsWith("L,", Assert.Single(SavedChatGifts(player)));
        }

        /// <summary>
        /// The player leaves the game and comes back every quarter second while Kai types (a
        /// pause takes a quarter second): his reply is posted once.
        /// </summary>
        [Fact]
        public void ComingBackToTheGameWhileTheIdolTypesPostsHisReplyOnce()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + Answer(1, 0) + string.Concat(Enumerable.Repeat("\npause", 32)) + @"
wait 12
show");
            string log = output.Substring(output.LastIndexOf("> show"));
            Assert.Equal(2, log.Split("Text  label=\"Do you like the sea?\"").Length);
        }

        [Fact]
        public void GivingAGiftRaisesFavorAndTheIdolSendsAStickerBack()
        {
            HostRun host = HostRun.WithPlayer();
            string first = host.Run(OpenChat + OpenGifts + TapRoseTwice + @"
show" + Answer(1) + @"
show");
            string[] screens = first.Split("> show");
            Assert.Contains("GiftSprite  label=\"\"  sprite=rose", screens[1]);
            Assert.Contains("HeartText  label=\"40%\"", screens[1]);
            Assert.Contains("GiftSprite  label=\"\"  sprite=teddy", screens[2]);
            Assert.Contains("HeartText  label=\"60%\"", screens[2]);
            JsonNode player = host.Account();
            Assert.Equal(0, (int)player["Cards"]["20"]);
            Assert.Equal(new string[] { "S,rose", "IS,teddy" }, SavedChatGifts(player));

            // The chocolate, given last before a restart, raises him to level 2; the favor is
            // saved on the device and on the server.
            string again = host.Run(OpenChat + OpenGifts + @"
tap picture(Clone)#2
tap picture(Clone)#2
wait 2
show");
            string log = again.Substring(again.LastIndexOf("> show"));
            Assert.Contains("GiftSprite  label=\"\"  sprite=rose", log);
            Assert.Contains("GiftSprite  label=\"\"  sprite=teddy", log);
            Assert.Contains("HeartText  label=\"10%\"", log);
            Assert.Contains("IdolData2\t{\"Id\":2,\"Heart\":1,\"HeartLv\":2,", File.ReadAllText(Path.Combine(host.PersistentPath, "PlayerPrefs.txt")));
            string restarted = host.Run(OpenChat + @"
show");
            Assert.Contains("HeartText  label=\"10%\"", restarted);
            Assert.Contains("HeartLevel  label=\"LV2\"", restarted);
        }

        [Fact]
        public void BuyingFiveGiftsLeavesTooLittleGoldForAPaidAnswer()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + OpenGifts + TapRoseTwice + OpenGifts + OpenGifts + TapRoseTwice + @"
show
tap BuyBox(Clone)/buyFour
wait 2
show" + Answer(1) + Answer(1) + @"
tap TalkwindowPagePanel(Clone)/InputClick
tap TalkwindowPagePanel(Clone)/Ans3
tap TalkwindowPagePanel(Clone)/EnterClick
wait 2
show");
            string[] screens = output.Split("> show");
            Assert.Contains("BouFoureText  label=\"40 diamonds\"", screens[1]);
            Assert.Contains("CountText  label=\"X5\"", screens[2]);
            Assert.Contains("NoCostText  label=\"Not enough diamonds\"", screens[3]);
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", screens[3]);
            JsonNode player = host.Account();
            Assert.Equal(10, (int)player["GoldCoin"]);
            Assert.Equal(5, (int)player["Cards"]["20"]);
            JsonNode chat = player["Chats"].AsArray().Last();
            Assert.Equal(10200030, (int)chat["ChatID"]);
            Assert.Equal(string.Empty, (string)chat["PlayerAns"]);
        }

        [Fact]
        public void ReplayingAChapterAfterAFailedEventRewindsTheLog()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + Answer(1) + Answer(3) + @"
tap TalkwindowPagePanel(Clone)/InputClick
wait 1
show
tap UIMessageBox(Clone)/OnOK
wait 3
show
tap TalkObject2/OnTalk
wait 3
show");
            string[] screens = output.Split("> show");
            Assert.Contains("label=\"Replay this chapter for 5 diamonds?\"", screens[1]);
            Assert.DoesNotContain("WaitingBox(Clone)", screens[2]);
            Assert.Contains("Text  label=\"I was practising new moves all morning.\"", screens[3]);
            Assert.DoesNotContain("Text  label=\"Maybe not.\"", screens[3]);
            JsonNode player = host.Account();
            Assert.Equal(45, (int)player["GoldCoin"]);
            JsonNode chat = Assert.Single(player["Chats"].AsArray());
            Assert.Equal(10200010, (int)chat["ChatID"]);
            Assert.Equal(string.Empty, (string)chat["PlayerAns"]);
        }

        [Fact]
        public void ReplayingAFinishedStoryStartsItAgain()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + Answer(1) + Answer(1) + Answer(1, 3) + ReadEvent + @"
tap MeetEventPagePanel/OnSelectOption0
wait 5" + Answer(1) + @"
tap TalkwindowPagePanel(Clone)/InputClick
wait 1
show
tap UIMessageBox(Clone)/OnOK
wait 3
tap TalkObject2/OnTalk
wait 3
show");
            string[] screens = output.Split("> show");
            Assert.Contains("Text  label=\"Good night!\"", screens[1]);
            Assert.Contains("label=\"Replay this story for 10 diamonds?\"", screens[1]);
            Assert.Contains("Text  label=\"Yo! Kai here. Nice to meet you!\"", screens[2]);
            Assert.DoesNotContain("Text  label=\"Good night!\"", screens[2]);
            JsonNode player = host.Account();
            Assert.Equal(40, (int)player["GoldCoin"]);
            Assert.Equal(10200010, (int)Assert.Single(player["Chats"].AsArray())["ChatID"]);
        }

        [Fact]
        public void EmptyEnergyIsRefilledForGoldAndTheStoryIsNotReplayedWithoutGold()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + Answer(3) + Answer(2) + Answer(3, 3) + ReadEvent + @"
tap MeetEventPagePanel/OnSelectOption0
wait 5" + Answer(3) + @"
tap TalkwindowPagePanel(Clone)/InputClick
wait 1
show
tap UIMessageBox(Clone)/OnOK
wait 2
tap TalkwindowPagePanel(Clone)/InputClick
wait 1
tap UIMessageBox(Clone)/OnOK
wait 2
show");
            string[] screens = output.Split("> show");
            Assert.Contains("label=\"Refill your energy for 20 diamonds?\"", screens[1]);
            Assert.Contains("NowTime  label=\"Energy 3\"", screens[2]);
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", screens[2]);
            Assert.Contains("Text  label=\"Talk tomorrow.\"", screens[2]);
            JsonNode player = host.Account();
            Assert.Equal(0, (int)player["GoldCoin"]);
            Assert.Equal(3, (int)player["Stamina"]);
        }

        [Fact]
        public void MeetEventPaidOptionTakesCoinsAndShortGoldOpensTheBank()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(OpenChat + Answer(1) + Answer(1) + Answer(1, 3) + ReadEvent + @"
show
tap MeetEventPagePanel/OnSelectOption2
wait 2
show
tap MeetEventPagePanel/OnCloseBuyStoneWindow
wait 1
tap MeetEventPagePanel/OnSelectOption1
wait 5
show");
            string[] screens = output.Split("> show");
            Assert.Contains("m_OptionLabel  label=\"Buy us both a drink (100 coins)\"", screens[1]);
            Assert.Contains("m_CostAnimationLabel  label=\"Not enough diamonds\"", screens[1]);
            Assert.Contains("m_BuyStoneWindowPrefab(Clone)", screens[2]);
            Assert.Contains("Text  label=\"Story event 1\"", screens[3]);
            Assert.Contains("Text  label=\"That was fun. See you tomorrow!\"", screens[3]);
            JsonNode player = host.Account();
            Assert.Equal(1000, (int)player["SilverCoin"]);
            Assert.Equal(50, (int)player["GoldCoin"]);
            // The answer that led into the event is saved under its own chat, which LoadChat hands back.
            Assert.Equal("1", (string)player["Chats"].AsArray().Single(chat => (int)chat["ChatID"] == 10200030)["PlayerAns"]);
        }

        /// <summary>
        /// An event option whose hearts fill level 1 raises Kai by one level, and the level is saved.
        /// </summary>
        [Fact]
        public void MeetEventOptionThatFillsTheLevelRaisesItByOne()
        {
            HostRun host = HostRun.WithPlayer();
            JsonNode account = host.Account();
            account["GoldCoin"] = 100;
            host.SetAccount(account);
            string output = host.Run(OpenChat + Answer(1) + Answer(1) + Answer(1, 3) + ReadEvent + @"
tap MeetEventPagePanel/OnSelectOption2
wait 5
show");
            Assert.Contains("HeartLevel  label=\"LV2\"", output.Substring(output.LastIndexOf("> show")));
            Assert.Contains("IdolData2\t{\"Id\":2,\"Heart\":0,\"HeartLv\":2,", File.ReadAllText(Path.Combine(host.PersistentPath, "PlayerPrefs.txt")));
        }

        /// <summary>
        /// Heart level 2 with a heart over it opens Kai's voices: he schedules his voice, and once
        /// its time has come it is in the chat log. The player is past the tutorial (Kai at 4 of
        /// the 5 hearts of level 1), as the game keeps its own log over a restart only then; the
        /// voice's time, hours ahead on the real clock, is moved to a minute ago on the device.
        /// </summary>
        [Fact]
        public void HeartLevelTwoOpensTheIdolsVoiceAndItComesIntoTheLog()
        {
            HostRun host = HostRun.PastTutorial();
            string prefs = Path.Combine(host.PersistentPath, "PlayerPrefs.txt");
            string levelUp = host.Run(OpenChat + Answer(1) + @"
show");
            Assert.Contains("HeartLevel  label=\"LV2\"", levelUp);
            Assert.Contains("label=\"A new photo of him is unlocked!\"", levelUp);
            Assert.Contains("\"TalkVoice\":[]", File.ReadAllText(prefs));

            host.Run(OpenChat + Answer(1));
            string saved = File.ReadAllText(prefs);
            Assert.Contains("\"TalkVoice\":[\"2-a1\"]", saved);
            File.WriteAllText(prefs, System.Text.RegularExpressions.Regex.Replace(saved, "\"VoicePassTime\":\"[^\"]*\"",
                "\"VoicePassTime\":\"" + System.DateTime.Now.AddMinutes(-1) + "\""));

            string again = host.Run(OpenChat + @"
show");
            Assert.Contains("TalkLine_Voice(Clone)", again.Substring(again.LastIndexOf("> show")));
        }

        /// <summary>
        /// A reply that came due while the game was closed is added at login, also when an idol
        /// before it in the list waits for a heart level: Kai, at level 1, is answered "Maybe
        /// not.", whose event needs level 2; Ren, added with an idol card, is answered and the
        /// game closed before he replies. His reply time is moved to a minute ago on the device.
        /// </summary>
        [Fact]
        public void ReplyDueWhileAwayComesAtLoginPastAnIdolWaitingForALevel()
        {
            HostRun host = PastTutorialWithAnIdolCard();
            host.Run(OpenTalkList + AddRen + @"
tap TalkObject2/OnTalk
wait 3" + Answer(2) + Answer(3) + @"
tap TalkwindowPagePanel(Clone)/BackBtnClick
wait 3
tap TalkObject1/OnTalk
wait 3" + Answer(1, 0));
            SetIdolTime(host, 1, "DelayEnd", System.DateTime.Now.AddMinutes(-1));

            string list = host.Run(OpenTalkList + @"
show");
            Assert.Contains("TalkLabel  label=\"Maybe not.\"", list);
            Assert.Contains("TalkLabel  label=\"Will you come and cheer for me?\"", list);
        }

        /// <summary>
        /// Kai's voice timer, started when his chat opens, ends while the talk list is shown after
        /// Ren's chat: the voice is saved on the device under Kai. His voice time is moved to half
        /// a minute ahead on the device.
        /// </summary>
        [Fact]
        public void VoiceThatComesOnTheTalkListIsSavedUnderItsIdol()
        {
            HostRun host = PastTutorialWithAnIdolCard();
            host.Run(OpenTalkList + AddRen + @"
tap TalkObject2/OnTalk
wait 3" + Answer(1));
            host.Run(OpenChat + Answer(1));
            string prefs = SetIdolTime(host, 2, "VoicePassTime", System.DateTime.Now.AddSeconds(30));

            host.Run(OpenChat + @"
tap TalkwindowPagePanel(Clone)/BackBtnClick
wait 2
tap TalkObject1/OnTalk
wait 3
tap TalkwindowPagePanel(Clone)/BackBtnClick
wait 40");
            Assert.Contains("TalkGiftData2\t{\"10200030\":{\"Before\":[\"IV,2-a1\"]", File.ReadAllText(prefs));
        }

        /// <summary>
        /// Online with the mail switch on, the official account joins the talk list when an idol
        /// card adds a new idol, and shows the welcome mail the server sent at creation: it is
        /// marked read, and its diamonds are taken once.
        /// </summary>
        [Fact]
        public void OfficialAccountShowsTheWelcomeMailAndItsDiamondsAreTakenOnce()
        {
            HostRun host = new HostRun();
            string data = Path.Combine(host.PersistentPath, "server");
            host.RunOnline(data, HostRun.NewPlayerScript, "--mail");
            string file = Directory.GetFiles(Path.Combine(data, "VirtualServer"), "1*.json")[0];
            JsonNode account = JsonNode.Parse(File.ReadAllText(file));
            account["Cards"]["9"] = 1;
            File.WriteAllText(file, account.ToJsonString());

            string[] screens = host.RunOnline(data, OpenTalkList + @"
tap TalkObjectBlank/OnSelectNewIdol
wait 2
tap m_AreaIdolParentList0/Ele0/OnToggleClick
tap IdolSelectPagePanel/OnConfirmButtonClick
wait 2
tap UIMessageBox(Clone)/OnOK
wait 3
show
tap TalkObject-1000/OnTalk
wait 3
tap TalkwindowPagePanel(Clone)/TalkLineClick(TalkLine_Mail(Clone)/BCollider)
wait 2
show
tap ShowBox(Clone)/OnOkClick
tap TalkwindowPagePanel(Clone)/TalkLineClick(TalkLine_Mail(Clone)/BCollider)
wait 2
show", "--mail").Split("> show");
            Assert.Contains("NameLabel  label=\"Official\"", screens[1]);
            Assert.Contains("TalkLabel  label=\"Welcome to the agency!\"", screens[1]);
            Assert.Contains("Text  label=\"Welcome to the agency!\\n\\nWe're glad you're here.", screens[2]);
            Assert.Contains("Child0  label=\"Gift attached\"", screens[2]);
            Assert.Contains("Message  label=\"Diamonds x 10\"", screens[2]);
            Assert.DoesNotContain("ShowBox(Clone)", screens[3]);
            JsonNode player = JsonNode.Parse(File.ReadAllText(file));
            JsonNode mail = Assert.Single(player["Mails"].AsArray());
            Assert.True((long)mail["TimeRead"] > 0);
            Assert.Equal(2, (int)mail["AttachmentGot"]);
            Assert.Equal(60, (int)player["GoldCoin"]);

            string again = host.RunOnline(data, OpenTalkList + @"
show", "--mail");
            Assert.Contains("NameLabel  label=\"Official\"", again);
            Assert.Contains("TalkLabel  label=\"Welcome to the agency!\"", again);
            // Its mail is read: its entry, up to the blank one, shows no count.
            string official = again.Substring(again.IndexOf("TalkObject-1000"));
            Assert.DoesNotContain("Quantity", official.Substring(0, official.IndexOf("TalkObjectBlank")));
        }
    }
}
