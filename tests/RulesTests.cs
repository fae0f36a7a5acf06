using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Game;
using GLib;
using UnityEngine;
using WebService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the jobs rest on, in process, through the game's own classes: the table text,
    /// a message's text there and back, the compressed ranking, the session cookie, the local
    /// server's rolls, the day's shares and the tutorial's gift. They share the engine's statics,
    /// so they stay in this one class (xunit runs the tests of a class one after another).
    /// </summary>
    public class RulesTests
    {
        static bool s_TablesLoaded;

        /// <summary>
        /// A fresh device: a clean engine on a new persistent folder, with the game's tables read
        /// into CommonData as the stand-in game server reads them.
        /// </summary>
        static void NewDevice()
        {
            Environment.SetEnvironmentVariable("UNITY_RESOURCES", Path.Combine(HostRun.RepoRoot, "src", "Resources"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "idol-tests", Guid.NewGuid().ToString("N")));
            UnityEngine.Engine.Reset();
            if (s_TablesLoaded)
                return;
            foreach (PropertyInfo property in typeof(CommonData).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                GUtTable table = property.GetValue(CommonData.Instance, null) as GUtTable;
                TextAsset content = table == null ? null : Resources.Load(table.FileName) as TextAsset;
                if (content != null)
                    table.ParseText(content.text);
            }
            s_TablesLoaded = true;
        }

        /// <summary>
        /// Steps the loop until done says so (at most 10 s of real time).
        /// </summary>
        static void StepUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                UnityEngine.Engine.Step(UnityEngine.Engine.FrameTime);
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Sends the messages to the local server as MessageHandler does in Standalone, waits for
        /// the replies and reads each into its message as MessageHandler's _ProcessReceiveMsg does;
        /// every reply must be without error.
        /// </summary>
        static void Send(params WebMsg[] msgs)
        {
            List<CWebServiceResult> replies = new List<CWebServiceResult>();
            foreach (WebMsg msg in msgs)
                VirtualServerApp.Instance.handleMsg(msg, delegate(CWebServiceResult reply) { replies.Add(reply); });
            StepUntil(delegate { return replies.Count == msgs.Length; });
            foreach (CWebServiceResult reply in replies)
            {
                GUtJsSerializeRead reader = new GUtJsSerializeRead(reply.jsonObject);
                WebMsg msg = (WebMsg)reply.userData[0];
                msg.Serialize(reader);
                Assert.Equal(0, reader.ReadInteger("errorcode", -1));
            }
        }

        [Fact]
        public void TableTextKeepsQuotedCellsWholeAndTheFirstRowOfAKey()
        {
            UIContentTable texts = new UIContentTable("Table/UI_content");
            texts.ParseText("// id,text\r\n1,\"Hello, \"\"Yuki\"\"!\"\r\n\r\n2,Line one<br>line two\n1,Again\n\n");
            Assert.Equal("Hello, \"Yuki\"!", texts.FindString(1));
            Assert.Equal("Line one\nline two", texts.FindString(2));
            Assert.Equal(2, texts.Data.Count);

            // A quoted cell inside a row leaves the cells after it in their columns.
            CashaponGroupTable lotteries = new CashaponGroupTable("Table/CashaponGroup");
            lotteries.ParseText("7,1,1,2,3,4,big,sml,\"a, \"\"b\"\"\",c,d,e,300,2700,0,0,18,86400,,11:25;12:75");
            Assert.Equal("a, \"b\"", lotteries.Get_Icon01(7));
            Assert.Equal("c", lotteries.Get_Icon02(7));
            Assert.Equal(300, lotteries.Get_Gold_1(7));
            Assert.Equal(86400, lotteries.Get_Countdown(7));
            Assert.Equal("11:25;12:75", lotteries.Data[7].m_Prizes);
        }

        [Fact]
        public void TextWithQuotesAndNonAsciiComesBackFromTheInboxAsWritten()
        {
            NewDevice();
            string name = "雪菜 Zoë";
            string content = "会いたい, \"今夜\" \\ 🎤";
            CreatePlayerMsg create = new CreatePlayerMsg();
            create.m_Username = name;
            create.m_Birthday = "19900101";
            create.m_BloodType = "A";
            SendMailMsg mail = new SendMailMsg();
            mail.m_ReceiverID = VirtualServerApp.Instance.DeviceAccount;
            mail.m_Content = content;
            GetPersonalInboxMsg inbox = new GetPersonalInboxMsg();
            Send(create, mail, inbox);

            // The inbox sends its texts as hex UTF-8; the reader decodes them. The mail is the
            // last, after the welcome mail.
            Mail written = inbox.m_List[inbox.m_List.Count - 1];
            Assert.Equal(name, written.m_Sender);
            Assert.Equal(name, written.m_Receiver);
            Assert.Equal(content, written.m_Content);
        }

        [Fact]
        public void CompressedRankingIsUnpackedBeforeItIsRead()
        {
            // Two rows of 19 numbers each: the id, then 1 to 18 (plus 100 on the second row).
            StringBuilder plain = new StringBuilder("{\"activityId\":7,\"resultCode\":1,\"ranking\":[");
            for (int row = 0; row < 2; row++)
            {
                plain.Append(row == 0 ? "[\"101\"" : ",[\"102\"");
                for (int i = 1; i <= 18; i++)
                    plain.Append(",\"" + (i + 100 * row) + "\"");
                plain.Append("]");
            }
            plain.Append("]}");
            byte[] text = Encoding.UTF8.GetBytes(plain.ToString());
            MemoryStream packed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
                zlib.Write(text, 0, text.Length);
            string reply = "{\"errorcode\":0,\"compressed\":\"" + Convert.ToHexString(packed.ToArray()) + "\",\"length\":" + text.Length + "}";

            GetCompetitorAbility msg = new GetCompetitorAbility();
            msg.Serialize(new GUtJsSerializeRead(new JSONObject(reply)));
            Assert.Equal(7, msg.m_ActivityId);
            Assert.Equal(1, msg.m_ResultCode);
            Assert.Equal(2, msg.m_CompetitorInfo.Count);
            Assert.Equal(101, msg.m_CompetitorInfo[0].ID);
            Assert.Equal(1, msg.m_CompetitorInfo[0].Beauty);
            Assert.Equal(18, msg.m_CompetitorInfo[0].RankChangTotalRankTotal);
            Assert.Equal(102, msg.m_CompetitorInfo[1].ID);
            Assert.Equal(104, msg.m_CompetitorInfo[1].Action);
            Assert.Equal(118, msg.m_CompetitorInfo[1].RankChangTotalRankTotal);
        }

        [Fact]
        public void SessionCookieIsSentBackReplacedByANewLoginAndForgottenWhenCleared()
        {
            NewDevice();
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The server: each login/login sets a new session cookie; every request's Cookie
            // header is noted.
            List<string> sent = new List<string>();
            Task server = Task.Run(delegate
            {
                int logins = 0;
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        lock (sent)
                            sent.Add(context.Request.Headers["Cookie"] ?? string.Empty);
                        if (context.Request.Url.AbsolutePath == "/login/login")
                            context.Response.AppendHeader("Set-Cookie", "sid=s" + ++logins + "; Path=/");
                        byte[] body = Encoding.UTF8.GetBytes("{\"errorcode\":0}");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            try
            {
                CWebService.BaseURL = "http://127.0.0.1:" + port + "/";
                string[] actions = { "login/login", "player/getPlayer", "login/login", "player/getPlayer", "player/getPlayer" };
                for (int i = 0; i < actions.Length; i++)
                {
                    if (i == 4)
                        CWebCommon.ClearCookies();
                    CWebServiceResult result = null;
                    CWebService.Request(actions[i], "{}", delegate(CWebServiceResult r) { result = r; });
                    StepUntil(delegate { return result != null; });
                    Assert.False(result.IsError, result.Error);
                }
                Assert.Equal(new[] { "", "sid=s1", "sid=s1", "sid=s2", "" }, sent.ToArray());

                // Three answers whose callbacks throw still make room for the request queued after them.
                for (int i = 0; i < 3; i++)
                    CWebService.Request("player/getPlayer", "{}", delegate(CWebServiceResult r) { throw new InvalidOperationException("callback"); });
                CWebServiceResult queued = null;
                CWebService.Request("player/getPlayer", "{}", delegate(CWebServiceResult r) { queued = r; });
                StepUntil(delegate { return queued != null; });
            }
            finally
            {
                listener.Stop();
                server.Wait();
            }
        }

        [Fact]
        public void RouletteAndGiftBoxRollsFollowTheirTablesRates()
        {
            NewDevice();
            const int Draws = 2000;
            VirtualServerApp.AccountRecord account = VirtualServerApp.Instance.GetAccount(VirtualServerApp.Instance.DeviceAccount);
            account.Cards["19"] = Draws;
            account.Cards["18"] = Draws;

            // The roulette: one ticket a spin, each landing on a row by its Probability.
            DrawRouletteReward[] spins = new DrawRouletteReward[Draws];
            for (int i = 0; i < Draws; i++)
                spins[i] = new DrawRouletteReward();
            Send(spins);
            Dictionary<int, int> landed = new Dictionary<int, int>();
            foreach (DrawRouletteReward spin in spins)
                landed[spin.m_RouletteID] = (landed.ContainsKey(spin.m_RouletteID) ? landed[spin.m_RouletteID] : 0) + 1;
            Dictionary<int, RouletteInfo> rows = CommonData.Instance.RouletteTable.Data;
            int total = 0;
            foreach (RouletteInfo row in rows.Values)
                total += row.m_Probability;
            foreach (KeyValuePair<int, int> count in landed)
                Assert.True(rows[count.Key].m_Probability > 0, "landed on row " + count.Key);
            foreach (RouletteInfo row in rows.Values)
                AssertNear(row.m_Probability / (double)total, landed.ContainsKey(row.m_ID) ? landed[row.m_ID] : 0, Draws, "roulette row " + row.m_ID);

            // The gift box: row 18 of RandomReward, item i's rate in column i + 2; silver (item 1)
            // comes in an amount between the row's minimum and maximum.
            string[] rates = null;
            foreach (string line in File.ReadAllLines(Path.Combine(HostRun.RepoRoot, "src", "Resources", "Table", "RandomReward.txt")))
                if (line.StartsWith("18,"))
                    rates = line.Split(',');
            DrawRandomReward open = new DrawRandomReward();
            open.drawCount = Draws;
            Send(open);
            Assert.Equal(Draws, open.m_RewardList.Count);
            int[] items = new int[19];
            foreach (RewardInfo reward in open.m_RewardList)
            {
                items[reward.ID]++;
                if (reward.ID == 1)
                    Assert.InRange(reward.Amount, int.Parse(rates[1]), int.Parse(rates[2]));
                else
                    Assert.Equal(1, reward.Amount);
            }
            int rateTotal = 0;
            for (int item = 1; item <= 18; item++)
                rateTotal += int.Parse(rates[item + 2]);
            for (int item = 1; item <= 18; item++)
                AssertNear(int.Parse(rates[item + 2]) / (double)rateTotal, items[item], Draws, "gift box item " + item);
        }

        [Fact]
        public void SharesEarnNothingOnceTheDaysTenAreUsedUpUntilANewDay()
        {
            NewDevice();
            VirtualServerApp.AccountRecord account = VirtualServerApp.Instance.GetAccount(VirtualServerApp.Instance.DeviceAccount);
            GetRandomReward[] shares = new GetRandomReward[11];
            for (int i = 0; i < shares.Length; i++)
            {
                shares[i] = new GetRandomReward();
                shares[i].rewardID = 3;
            }
            Send(shares[..10]);
            int coins = account.SilverCoin + account.GoldCoin;

            // The eleventh: refused, with the empty list the reader needs, and nothing credited.
            string reply = VirtualServerApp.Instance.Handle(account.Account, "vote/GetRandomReward", "{\"rewardID\":3}");
            Assert.Contains("\"errorcode\":2", reply);
            GetRandomReward refused = new GetRandomReward();
            refused.Serialize(new GUtJsSerializeRead(new JSONObject(reply)));
            Assert.Empty(refused.m_RewardList);
            Assert.Equal(coins, account.SilverCoin + account.GoldCoin);

            // A new day gives them back.
            account.DailyDate = "20000101";
            Send(shares[10]);
            Assert.Single(shares[10].m_RewardList);
        }

        [Fact]
        public void TheTutorialsBeautyGiftIsNotDoubledOnAGatherUpDay()
        {
            NewDevice();
            VirtualServerApp.AccountRecord account = VirtualServerApp.Instance.GetAccount(VirtualServerApp.Instance.DeviceAccount);
            account.GoldCoin = 20;
            // Every day doubles goods 1 (Vote row 7, GatherUp row 1); it is worth 5.
            SendMultiGift gift = new SendMultiGift();
            gift.activityId = 1;
            gift.competitorId = 1;
            gift.itemId.Add(1);
            gift.itemCount.Add(1);
            account.NewbieTutorialStep = 3;
            Send(gift);
            Assert.Equal(5, account.Support["1"].SupportValue);
            account.NewbieTutorialStep = 21;
            Send(gift);
            Assert.Equal(15, account.Support["1"].SupportValue);
        }

        /// <summary>
        /// count of draws within four standard deviations of what the probability gives; none
        /// when it is 0.
        /// </summary>
        static void AssertNear(double probability, int count, int draws, string what)
        {
            double expected = probability * draws;
            double deviation = Math.Sqrt(draws * probability * (1 - probability));
            Assert.True(Math.Abs(count - expected) <= 4 * deviation, what + ": " + count + " of " + draws + ", expected about " + expected);
        }
    }
}
