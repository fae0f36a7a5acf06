using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Runs the program as a user runs it: the host, with its first scene, reading a script of
    /// typed commands, in a persistent folder of the test's own. Returns what it printed.
    /// </summary>
    public class HostRun
    {
        public readonly string PersistentPath;

        /// <summary>
        /// Runs the tests, and the hosts and servers that they start, at noon: in the zone whose
        /// local time now reads 12:xx, whatever the machine's. The game sets its calls, its days
        /// and its weeks by the local clock, so the tests would go another way near 22:00.
        /// </summary>
        [ModuleInitializer]
        internal static void AtNoon()
        {
            int offset = 12 - DateTime.UtcNow.Hour;
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            TimeZoneInfo.ClearCachedData();
        }

        public HostRun()
        {
            PersistentPath = Path.Combine(Path.GetTempPath(), "idol-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PersistentPath);
        }

        /// <summary>
        /// From a fresh device to the main page: guest login, a role named Yuki, the first idol,
        /// the story introduction, the newbie gift.
        /// </summary>
        public const string NewPlayerScript = @"wait 2
tap LoginPagePanel/OnFastBtnClick
wait 2
type InputName Yuki
tap BirthBtn
tap DragPanel(Clone)/BtnClick
tap BloodBtn
tap DragPanel(Clone)/BtnClick
tap OKBtn
tap UIMessageBox_large(Clone)/OnOK
wait 10
tap FirstSelectIdolPagePanel(Clone)/StartClick
tap m_AreaIdolParentList1/Ele0/OnToggleClick
tap FirstSelectIdolSelectPagePanel/OnConfirmButtonClick
tap FirstSelectIdolPagePanel(Clone)/IdolSelectDone
wait 3
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnSelectOption2
wait 2
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnSelectOption0
wait 2
tap m_NewPlayerRewardPrefab(Clone)/OnOKClick
wait 3";

        /// <summary>
        /// The rest of the tutorial, from the main page where NewPlayerScript leaves the player
        /// (step 3) to its end (step 21), in the same session: the ranking, a gift and the rank-up,
        /// the idol's demo call, a free draw in the lottery, the second story, the login gifts,
        /// the talk list and the chat window's tips.
        /// </summary>
        public const string TutorialScript = @"tap GatherTeaching(Clone)/TeachingInfoBox(Clone)/Background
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
wait 3
tap IdolCallPagePanel(Clone)/OKClick
wait 10
tap TeachToLottery(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap LotteryTeach(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap InLotteryTeach(Clone)/TeachingInfoBox(Clone)/Background
wait 4
tap LotteryShowOneTeach(Clone)/TeachingInfoBox(Clone)/Background
wait 2
tap BackTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 2
tap BackTeaching(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnSelectOption0
wait 2
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnNextContentButtonClick
wait 1
tap MeetEventPagePanel/OnSelectOption0
wait 2
tap MeetEventPagePanel/OnNextContentButtonClick
wait 3
tap LoginGiftPagePanel/OnComfirmButtonClick
wait 3
tap MainPagePanel(Clone)/TalkBtnClick
wait 2
tap TalkObjectBlank/OnSelectNewIdol
wait 2
tap IdolSelectPagePanel/click
wait 2
tap TalkListTeachTalkWindow(Clone)/TeachingInfoBox(Clone)/Background
wait 3
tap TalkwindowTutorial(Clone)/ChangePage
tap TalkwindowTutorial(Clone)/ChangePage
tap TalkwindowTutorial(Clone)/ChangePage
wait 1";

        /// <summary>A returning player's start: guest login, straight to the main page.</summary>
        public const string LoginScript = @"wait 2
tap LoginPagePanel/OnFastBtnClick
wait 3";

        static readonly object s_TemplateLock = new object();
        static string s_Template;
        static string s_PastTutorialTemplate;

        /// <summary>
        /// A device on which the player Yuki has been created and has reached the main page once
        /// (made once per test run, then copied). Run LoginScript first to reach the main page.
        /// </summary>
        public static HostRun WithPlayer()
        {
            return Copy(ref s_Template, NewPlayerScript);
        }

        /// <summary>
        /// A device on which Yuki has played the whole tutorial through (made once per test run,
        /// then copied): LoginScript brings him to the main page as a player who is no longer new.
        /// </summary>
        public static HostRun PastTutorial()
        {
            return Copy(ref s_PastTutorialTemplate, NewPlayerScript + "\n" + TutorialScript);
        }

        /// <summary>
        /// A copy of the device that the script makes from a fresh one, made the first time.
        /// </summary>
        static HostRun Copy(ref string template, string script)
        {
            lock (s_TemplateLock)
            {
                if (template == null)
                {
                    HostRun first = new HostRun();
                    first.Run(script);
                    first.TakeBackWeekdayGift();
                    template = first.PersistentPath;
                }
            }
            HostRun run = new HostRun();
            foreach (string file in Directory.GetFiles(template, "*", SearchOption.AllDirectories))
            {
                if (Path.GetFileName(file).StartsWith("script-"))
                    continue;
                string target = Path.Combine(run.PersistentPath, Path.GetRelativePath(template, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return run;
        }

        /// <summary>
        /// Takes back the first gift of the day's login reward, which Monday to Saturday give on
        /// top of the 100 coins that every day gives, so that a template holds the same on any day.
        /// </summary>
        void TakeBackWeekdayGift()
        {
            int weekday = ((int)DateTime.Now.DayOfWeek + 6) % 7;   // Monday 0 ... Sunday 6
            if (weekday == 6)
                return;
            string[] entry = File.ReadAllLines(Path.Combine(RepoRoot, "src", "Resources", "Table", "LoginReward.txt"))[weekday].Split(',');
            int amount = int.Parse(entry[2]);
            JsonNode account = Account();
            if (entry[1] == "1")
                account["SilverCoin"] = (int)account["SilverCoin"] - amount;
            else if (entry[1] == "2")
                account["GoldCoin"] = (int)account["GoldCoin"] - amount;
            else if ((int)account["Cards"][entry[1]] == amount)
                account["Cards"].AsObject().Remove(entry[1]);
            else
                account["Cards"][entry[1]] = (int)account["Cards"][entry[1]] - amount;
            SetAccount(account);
        }

        public static string RepoRoot
        {
            get { return Path.GetDirectoryName(SourceFolder()); }
        }

        static string SourceFolder([CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>The local server's saved record of the device's player.</summary>
        public JsonNode Account()
        {
            return JsonNode.Parse(File.ReadAllText(AccountFile()));
        }

        /// <summary>Writes the player's record back: for what no repeatable play reaches.</summary>
        public void SetAccount(JsonNode account)
        {
            File.WriteAllText(AccountFile(), account.ToJsonString());
        }

        public string AccountFile()
        {
            return Directory.GetFiles(Path.Combine(PersistentPath, "VirtualServer"), "1*.json")[0];
        }

        /// <summary>The output of each show, in order.</summary>
        public static string[] Screens(string output)
        {
            string[] parts = output.Split(new string[] { "> show\n", "> show\r\n" }, StringSplitOptions.None);
            string[] screens = new string[parts.Length - 1];
            Array.Copy(parts, 1, screens, 0, screens.Length);
            return screens;
        }

        /// <summary>
        /// Runs the host online on the script, against the stand-in game server keeping its data in
        /// the folder, and stops the server after it.
        /// </summary>
        public string RunOnline(string data, string script, params string[] options)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
            info.ArgumentList.Add("--port");
            info.ArgumentList.Add("0");
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(data);
            info.WorkingDirectory = RepoRoot;
            info.RedirectStandardOutput = true;
            using (Process server = Process.Start(info))
            {
                try
                {
                    string url = server.StandardOutput.ReadLine().Split(' ')[3];
                    string[] online = { "--mode", "Online", "--portal", "--portal-url", url };
                    string[] all = new string[online.Length + options.Length];
                    online.CopyTo(all, 0);
                    options.CopyTo(all, online.Length);
                    return Run(script, all);
                }
                finally
                {
                    server.Kill();
                    server.WaitForExit();
                }
            }
        }

        /// <summary>Runs the host on the given commands, one a line, and returns its output.</summary>
        public string Run(string script, params string[] options)
        {
            string scriptFile = Path.Combine(PersistentPath, "script-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(scriptFile, script.Replace("\r", string.Empty) + "\nquit\n");
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            info.ArgumentList.Add("--persistent");
            info.ArgumentList.Add(PersistentPath);
            foreach (string option in options)
                info.ArgumentList.Add(option);
            info.ArgumentList.Add(scriptFile);
            info.WorkingDirectory = RepoRoot;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.StandardOutputEncoding = Encoding.UTF8;
            StringBuilder output = new StringBuilder();
            using (Process process = new Process())
            {
                process.StartInfo = info;
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                if (!process.WaitForExit(240000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the host did not end:\n" + output);
                }
                process.WaitForExit();
            }
            return output.ToString();
        }
    }
}
