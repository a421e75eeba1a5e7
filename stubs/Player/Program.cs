// Stand-in for the engine's player: the console program that runs the game (or, with "editor",
// the level editor) from its first scene and takes input lines.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Frames run after each input line, so what it started can show.
        /// </summary>
        const int FramesPerLine = 10;

        public static int Main(string[] args)
        {
            Host.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "tactics-game"));
            bool editor = args.Contains("editor");
            Host.Start(editor ? "Editor" : "Intro");
            if (!editor)
            {
                // The intro and the splash play through to the main menu's first screen.
                Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu, 600);
                Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<EvteLio.SpaceHulk.GUI.GUIScreen>().Length > 0, 600);
            }
            Host.RunFrames(FramesPerLine);
            Console.WriteLine(ScreenPrinter.Describe());

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
                Console.WriteLine("> " + line);
                if (command == "quit")
                    break;
                if (!Run(command, argument))
                    Console.WriteLine("?? " + line);
                Console.WriteLine(ScreenPrinter.Describe());
                if (Application.QuitRequested)
                    break;
            }
            return 0;
        }

        static bool Run(string command, string argument)
        {
            switch (command)
            {
                case "click":
                    if (!Host.Click(argument))
                        return false;
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(argument, true, out key))
                        return false;
                    Host.Key(key);
                    break;
                case "pad":
                    Host.Pad(argument);
                    break;
                case "type":
                    Host.Type(argument);
                    break;
                case "wait":
                    int frames;
                    if (!int.TryParse(argument, out frames))
                        return false;
                    Host.RunFrames(frames);
                    return true;
                case "print":
                    return true;
                default:
                    return false;
            }
            Host.RunFrames(FramesPerLine);
            return true;
        }
    }
}
