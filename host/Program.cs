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
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (settings.ScriptFile != null)
                    Console.WriteLine("> " + line);
                if (!commands.Execute(line))
                    break;
            }
            PlayerPrefs.Save();
            return 0;
        }
    }
}
