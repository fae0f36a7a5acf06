using System;
using System.Diagnostics;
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

        public HostRun()
        {
            PersistentPath = Path.Combine(Path.GetTempPath(), "idol-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PersistentPath);
        }

        public static string RepoRoot
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "Client.sln")))
                        return dir.FullName;
                }
                throw new DirectoryNotFoundException("Client.sln not found");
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
