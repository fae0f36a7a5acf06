using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Plays the part of Unity and of the game's first scene: builds the scene, steps the loop and
    /// reads typed commands from standard input, or from the script file named on the command
    /// line (see Commands and Settings).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.Parse(args);
            Scene.Build(settings);
            Commands commands = new Commands(Console.Out);
            Commands.Frames(Commands.FramesAfterCommand);

            TextReader input = settings.ScriptFile != null ? new StreamReader(settings.ScriptFile) : Console.In;
            int deviceCalls = 0;
            int analytics = 0;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (settings.ScriptFile != null)
                    Console.WriteLine("> " + line);
                bool more = commands.Execute(line);
                deviceCalls = ShowDeviceCalls(deviceCalls);
                analytics = ShowAnalytics(analytics);
                if (!more)
                    break;
                // The game asked to quit (Application.Quit, as the exit dialog's OK does).
                if (Application.isQuitting)
                {
                    Console.WriteLine("the game has quit");
                    break;
                }
            }
            // The player leaves the game: the phone puts it in the background before it ends.
            Engine.Pause(true);
            Engine.Quit();
            ShowDeviceCalls(deviceCalls);
            ShowAnalytics(analytics);
            return 0;
        }

        /// <summary>
        /// Prints what the game asked of the phone since the last look (the Android stand-in's
        /// record: notifications, video and the like), one "android: " line a call.
        /// </summary>
        static int ShowDeviceCalls(int shown)
        {
            for (; shown < AndroidJavaObject.Calls.Count; shown++)
                Console.WriteLine("android: " + AndroidJavaObject.Calls[shown]);
            return shown;
        }

        /// <summary>
        /// Prints the events the game gave the analytics plug-in (Umeng's stand-in) since the last
        /// look, one "umeng: " line an event.
        /// </summary>
        static int ShowAnalytics(int shown)
        {
            for (; shown < Umeng.Analytics.Events.Count; shown++)
                Console.WriteLine("umeng: " + Umeng.Analytics.Events[shown]);
            return shown;
        }
    }
}
